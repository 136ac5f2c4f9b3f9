// Stand-in for the VoxelBusters native plugins: LocalUser, the player of the game service; sign-in always reports not signed in.
namespace VoxelBusters.NativePlugins
{
	public class LocalUser
	{
		public delegate void AuthenticationCompletion(bool success, string error);
		public delegate void SignOutCompletion(bool success, string error);

		public bool IsAuthenticated
		{
			get { return false; }
		}

		public string Identifier
		{
			get { return string.Empty; }
		}

		public void Authenticate(AuthenticationCompletion onCompletion)
		{
			if (onCompletion != null)
				onCompletion(false, GameServices.NotSignedIn);
		}

		// Nobody is signed in, so signing out is done at once.
		public void SignOut(SignOutCompletion onCompletion)
		{
			if (onCompletion != null)
				onCompletion(true, null);
		}
	}
}
