public class GenieFirstVaseStage : GenieStage {
}
