using System;

/// <summary>
/// After a game over: shows the reward jar.
/// </summary>
public class GenieGameOverVaseStage : GenieStage {
	public override void Begin(Genie genie, Action done) {
		genie.vases.ShowVases(vase => vase is RewardVase);
		done();
	}
}
