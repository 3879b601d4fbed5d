/// <summary>
/// Contract of three lifecycle hooks, two of which receive a firstTime flag.
/// </summary>
public interface IPoolable {
	void PoolAwake(bool firstTime);
	void PoolStart(bool firstTime);
	void PoolOnDestroy();
}
