public class GenieVasesStage : GenieStage {
}
