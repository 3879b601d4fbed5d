namespace TaldeDex {
	public interface IGameMetrics {
	}
}
