/*
 * Delegate signature taking a trigger, the game metrics and a data string.
 */
namespace TaldeDex {
	public delegate void CustomDimensionCallback(CustomDimensionTrigger trigger, IGameMetrics gameMetrics, string data);
}
