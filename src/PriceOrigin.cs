using UnityEngine;
using System.Collections;

//  Animates the local position of this object between two points
//  along a curve, after a delay
public class PriceOrigin : MonoBehaviour {
	[SerializeField]
	private float moveDelay;

	[SerializeField]
	//  The position that the object will animate from
	private Vector3 moveFrom = Vector3.zero;
	[SerializeField]
	//  The position that the object will animate to
	private Vector3 moveTo = Vector3.zero;
	[SerializeField]
	//  The time taken in seconds for the object to move between the two points
	private float moveTime = 1f;
	[SerializeField]
	//  Maps the elapsed fraction of the move time to the lerp amount between the two points
	private AnimationCurve moveCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	float t;

	void Start() {
		StartCoroutine(InternalMove());
	}

	IEnumerator InternalMove() {
		yield return new WaitForSeconds(moveDelay);

		// Reset on each run so elapsed time starts at zero after the delay.
		t = 0;

		//  Move instantly to the first location
		transform.localPosition = moveFrom;

		//  While t is less than the move time
		while (t < moveTime) {
			// With moveTime 1 and 60 fps, t grows by about 0.0167 per frame, so the move takes
			// about 60 frames. A moveTime of zero or less skips the loop and jumps straight to
			// moveTo.
			t += Time.deltaTime;
			//  Set the position of this transform to use the Lerp function to find a position inbetween the two stated positions
			transform.localPosition = Vector3.Lerp(moveFrom, moveTo, moveCurve.Evaluate(t/moveTime));

			yield return null;
		}

		//  Make sure that the transform is at the exact end position on completion
		transform.localPosition = moveTo;
	}
}
