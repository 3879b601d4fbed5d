// Stand-in for UnityEngine.SystemInfo: the machine's values, no graphics device.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine {
	public static class SystemInfo {
		public static string deviceModel => Environment.MachineName;
		public static string graphicsDeviceName => "Null Device";
		public static string graphicsDeviceVendor => "";
		public static string graphicsDeviceVersion => "NULL 1.0 [1.0]";
		public static int graphicsMemorySize => 0;
		public static string operatingSystem => RuntimeInformation.OSDescription;
		/// <summary>
		/// These three are fixed at false in this stub, while Unity reports true on a device that
		/// has the sensor or service.
		/// </summary>
		public static bool supportsAccelerometer => false;
		public static bool supportsGyroscope => false;
		public static bool supportsLocationService => false;
		internal static int? memorySize;

		// The machine's memory unless EngineHost.SetSystemMemorySize chose a device's.
		public static int systemMemorySize => memorySize ?? (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);

		public static string deviceUniqueIdentifier { get; } = Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(
			File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName)));
	}
}
