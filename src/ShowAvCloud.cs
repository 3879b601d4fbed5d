public class ShowAvCloud : AvatarCloud {
}
