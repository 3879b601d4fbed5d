/// <summary>
/// Serializable set of six flags edited in the inspector.
/// </summary>
[System.Serializable]
public class RequiredButtons {
	public bool currency;
	public bool store;
	public bool nextUnlock;
	public bool fusion;
	public bool settings;
	public bool progress;
}
