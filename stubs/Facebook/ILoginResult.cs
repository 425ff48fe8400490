// Stand-in for the Facebook SDK's login result: there is no sign-in service here.
namespace Facebook.Unity
{
    public interface ILoginResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }
}
