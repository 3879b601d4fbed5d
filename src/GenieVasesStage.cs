using System;

/// <summary>
/// The last stage: every vase is shown and stays until the genie leaves.
/// </summary>
public class GenieVasesStage : GenieStage {
	public override void Begin(Genie genie, Action done) {
		genie.vases.ShowVases(vase => true);
	}
}
