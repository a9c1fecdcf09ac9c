// Stands in for the Google Play Games plug-in's PlayGamesPlatform: activating it leaves Social's local user not signed in.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance { get; private set; }

		public static PlayGamesPlatform Activate()
		{
			if (Instance == null) Instance = new PlayGamesPlatform();
			return Instance;
		}
	}
}
