public class CoinsVase : Vase {
}
