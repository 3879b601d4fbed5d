using System;
using UnityEngine;

public class UIObjectTransitionController : MonoBehaviour {
	public event Action<Vector2> OnEnter;
	public event Action<Vector2> OnExit;
}
