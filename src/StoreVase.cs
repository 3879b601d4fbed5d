/// <summary>
/// The store jar; CurrentVase is the one being shown.
/// </summary>
public class StoreVase : Vase {
	public static StoreVase CurrentVase { get; private set; }

	protected override void Start() {
		base.Start();
		CurrentVase = this;
	}

	protected override void OnDestroy() {
		base.OnDestroy();
		if (CurrentVase == this) {
			CurrentVase = null;
		}
	}
}
