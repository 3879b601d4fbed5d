using System;

/// <summary>
/// Shows the height prize jar and lasts until it has been opened.
/// </summary>
public class GeniePrizeStage : GenieStage {
	private Action done;

	public override void Begin(Genie genie, Action done) {
		this.done = done;
		GameEventDispatcher.OnVaseOpened += OnVaseOpened;
		genie.vases.ShowVases(vase => vase is HeightVase);
	}

	public override void End() {
		GameEventDispatcher.OnVaseOpened -= OnVaseOpened;
	}

	private void OnVaseOpened(Vase vase) {
		if (vase is HeightVase) {
			GameEventDispatcher.OnVaseOpened -= OnVaseOpened;
			done();
		}
	}
}
