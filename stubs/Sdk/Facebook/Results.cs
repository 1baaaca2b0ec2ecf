// Stand-in for the Facebook SDK for Unity (Facebook.Unity IResult, IPayResult, IShareResult): the
// answers FB's calls give to their callbacks.
namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }

        bool Cancelled { get; }

        string RawResult { get; }
    }

    public interface IPayResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }
}
