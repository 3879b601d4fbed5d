// Stand-in for the Facebook SDK's Facebook.Unity.IGraphResult.
namespace Facebook.Unity {
	public interface IGraphResult : IResult { }
}
