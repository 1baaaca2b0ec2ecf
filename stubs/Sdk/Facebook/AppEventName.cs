// Stand-in for the Facebook SDK for Unity (Facebook.Unity.AppEventName): names of the standard app events.
namespace Facebook.Unity
{
    public static class AppEventName
    {
        public const string CompletedTutorial = "fb_mobile_tutorial_completion";
    }
}
