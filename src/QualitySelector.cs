using UnityEngine;

public static class QualitySelector {
	// Devices sold with 2 GB report a little less, so they still take the high-detail settings.
	private const int HD_MEMORY_MB = 1500;

	public static bool IsHD() {
		return SystemInfo.systemMemorySize >= HD_MEMORY_MB;
	}
}
