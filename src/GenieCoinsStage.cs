using System;

/// <summary>
/// Shows the coin jar.
/// </summary>
public class GenieCoinsStage : GenieStage {
	public override void Begin(Genie genie, Action done) {
		genie.vases.ShowVases(vase => vase is CoinsVase);
		done();
	}
}
