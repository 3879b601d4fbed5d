using System;
using UnityEngine;

public class Tween : MonoBehaviour {
	public float duration = 1f;

	protected Action finishAction;

	public void Play() {
		throw new NotImplementedException("[core]");
	}

	public void SetFinishActionFinish(Action action) {
		finishAction = action;
	}
}
