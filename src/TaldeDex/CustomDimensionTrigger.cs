/*
 * The four occasions a CustomDimensionCallback's trigger argument can name.
 */
namespace TaldeDex {
	public enum CustomDimensionTrigger {
		Constructor,
		EnterScreen,
		LevelAchieved,
		RemoteParamsVersion
	}
}
