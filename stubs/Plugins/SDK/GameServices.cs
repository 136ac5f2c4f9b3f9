// Stand-in for the VoxelBusters native plugins: GameServices, the platform game service (Game Center / Google Play); no one signs in to it here.
namespace VoxelBusters.NativePlugins
{
	public class GameServices
	{
		public delegate void ReportProgressCompletion(bool success, string error);
		public delegate void GameServiceViewClosed(string error);

		// Reported by the calls that need a signed-in player.
		public const string NotSignedIn = "Not signed in to the game service.";

		readonly LocalUser _localUser = new LocalUser();

		public LocalUser LocalUser
		{
			get { return _localUser; }
		}

		public void ShowAchievementsUI(GameServiceViewClosed onCompletion)
		{
			if (onCompletion != null)
				onCompletion(NotSignedIn);
		}

		public void ReportProgressWithGlobalID(string globalID, double percentageCompleted, ReportProgressCompletion onCompletion)
		{
			if (onCompletion != null)
				onCompletion(false, NotSignedIn);
		}
	}
}
