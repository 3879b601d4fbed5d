public class GenieUnlockStage : GenieStage {
	readonly RegularGenie genie;

	public GenieUnlockStage(RegularGenie genie) { this.genie = genie; }
}
