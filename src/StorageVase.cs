/*
 * Store tweens every cloud to this jar, destroys them after half a second and empties the caller's
 * list, then fires the Store trigger and, half a second later, destroys the jar and calls
 * onFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The jar that takes the reward clouds away once a reward jar has shown them all.
/// </summary>
public class StorageVase : MonoBehaviour {
	private const float gatherTime = 0.5f;
	private const float closeTime = 0.5f;
	private static int storeHash = Animator.StringToHash("Store");

	[SerializeField]
	private Animator animator;

	public void Store(List<GameObject> clouds, Action onFinish) {
		StartCoroutine(Gather(clouds, onFinish));
	}

	private IEnumerator Gather(List<GameObject> clouds, Action onFinish) {
		foreach (GameObject cloud in clouds) {
			// Every cloud needs an AvatarCloud; disabling its follow leaves the tween alone moving
			// it.
			cloud.GetComponent<AvatarCloud>().smoothFollow.enabled = false;
			InterpolationController.CreateInterpolation<PositionInterpolation>().Init(cloud.transform, transform.position, InterpolationFunctions.EaseOutQuad, gatherTime);
		}
		yield return new WaitForSeconds(gatherTime);
		foreach (GameObject cloud in clouds) {
			Destroy(cloud);
		}
		clouds.Clear();
		animator.SetTrigger(storeHash);
		yield return new WaitForSeconds(closeTime);
		// Destroy waits until frame end, so onFinish still runs.
		Destroy(gameObject);
		onFinish();
	}
}
