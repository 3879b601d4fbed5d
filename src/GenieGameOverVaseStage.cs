public class GenieGameOverVaseStage : GenieStage {
}
