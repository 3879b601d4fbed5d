public class GenieCoinsStage : GenieStage {
}
