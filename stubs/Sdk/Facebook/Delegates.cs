// Stand-in for the Facebook SDK for Unity (Facebook.Unity delegates): the callback types of FB.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
