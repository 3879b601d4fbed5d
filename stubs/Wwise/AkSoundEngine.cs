// Stand-in for Wwise's AkSoundEngine: events play nothing.
using UnityEngine;

public class AkSoundEngine {
	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) {
		return 0;
	}
}
