/*
 * Contract for a memory-info string and toggling a system exit dialog.
 */
namespace TaldeDex {
	public interface IHardware {
		string GetMemoryInfo();
		void EnableExitSystemDialog(bool enable);
	}
}
