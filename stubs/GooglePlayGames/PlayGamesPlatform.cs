// Stand-in for the Google Play Games plug-in's sign-in: no sign-in service here. Activate does
// nothing; Social.localUser (in the engine stand-in) answers false to Authenticate.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Activate() { return new PlayGamesPlatform(); }
    }
}
