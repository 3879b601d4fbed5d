public class GeniePrizeStage : GenieStage {
}
