/*
 * Stateless helpers for waits, Unity-aware null checks, camera-to-canvas mapping, visibility,
 * shuffling, time text and random avatar choice, drawing on UnityEngine.Random.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Utils {
	public static IEnumerator WaitUnscaledTime(float time) {
		yield return new WaitForUnscaledSeconds(time);
	}

	public static IEnumerator DelayedExecute(System.Action action, float delay) {
		// This waits in scaled time, so while Time.timeScale is 0 the action stays pending.
		yield return new WaitForSeconds(delay);
		action();
	}

	// A destroyed Unity object equals null.
	public static bool IsOrEqualsNull(object obj) {
		return obj == null || obj.Equals(null);
	}

	public static Vector3 WorldToCanvas(Vector3 worldPosition, Canvas canvas) {
		// Viewport coordinates run 0..1 from the lower left, so (0.5, 0.25) on a 1920×1080 canvas
		// gives (960, 270).
		Vector3 viewport = Camera.main.WorldToViewportPoint(worldPosition);
		Vector2 size = canvas.pixelRect.size;
		return new Vector3(viewport.x * size.x, viewport.y * size.y, 0);
	}

	public static bool IsVisible(Camera camera, GameObject go) {
		Vector3 p = camera.WorldToViewportPoint(go.transform.position);
		// z > 0 drops points behind the camera; only the pivot position is tested.
		return p.z > 0 && p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
	}

	public static void KnuthShuffle<T>(T[] array) {
		for (int i = array.Length - 1; i > 0; i--) {
			// The int Range excludes its max, so j may equal i, which keeps every order equally
			// likely.
			int j = Random.Range(0, i + 1);
			T tmp = array[i];
			array[i] = array[j];
			array[j] = tmp;
		}
	}

	public static void AddTimeToStringBuilder(ref StringBuilder sb, int hours, int minutes, int seconds) {
		sb.AppendFormat("{0:00}:{1:00}:{2:00}", hours, minutes, seconds);
	}

	public static Avatar GetRandomAvatarOfRarity(Avatar[] avatars, Avatar.AvatarRarity rarity) {
		List<Avatar> found = new List<Avatar>();
		foreach (Avatar avatar in avatars) {
			if (AvatarSettings.GetSettings(avatar).rarity == rarity) found.Add(avatar);
		}
		return found.Count > 0 ? found[Random.Range(0, found.Count)] : null;
	}
}
