// Stand-in for the Facebook SDK's Facebook.Unity.InitDelegate.
namespace Facebook.Unity {
	public delegate void InitDelegate();
}
