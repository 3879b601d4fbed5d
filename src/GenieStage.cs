public abstract class GenieStage {
}
