using System;

/// <summary>
/// One step of the genie's visit; it calls done when the genie may go on to the next.
/// </summary>
public abstract class GenieStage {
	public abstract void Begin(Genie genie, Action done);

	public virtual void End() { }
}
