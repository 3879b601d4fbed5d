public abstract class Interpolation {
}
