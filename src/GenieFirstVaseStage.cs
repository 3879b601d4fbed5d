using System;

/// <summary>
/// In the main menu: shows the vase of the first slot.
/// </summary>
public class GenieFirstVaseStage : GenieStage {
	public override void Begin(Genie genie, Action done) {
		Vase first = genie.vases.vaseSlots[0].vase;
		genie.vases.ShowVases(vase => vase == first);
		done();
	}
}
