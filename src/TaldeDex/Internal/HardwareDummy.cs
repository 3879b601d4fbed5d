/*
 * IHardware with an empty memory-info string and an ignored exit-dialog toggle.
 */
namespace TaldeDex.Internal {
	internal class HardwareDummy : IHardware {
		public string GetMemoryInfo() { return ""; }
		public void EnableExitSystemDialog(bool enable) { }
	}
}
