public class StoreVase : Vase {
	public static StoreVase CurrentVase { get; private set; }
}
