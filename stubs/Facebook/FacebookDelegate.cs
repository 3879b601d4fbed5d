// Stand-in for the Facebook SDK's Facebook.Unity.FacebookDelegate<T>.
namespace Facebook.Unity {
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
