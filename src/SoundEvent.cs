/*
 * Posts the event name stored at the given inspector index on this object.
 */
using UnityEngine;

public class SoundEvent : MonoBehaviour {
	[SerializeField] private string[] soundEvents;

	public void Play(int index) {
		AkSoundEngine.PostEvent(soundEvents[index], gameObject);
	}
}
