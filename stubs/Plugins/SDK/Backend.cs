// Stand-in for the BackEnd game-server SDK: it starts, and nobody signs in through it.
using System;

namespace BackEnd
{
	public static class Backend
	{
		public static bool IsInitialized { get; private set; }

		// No account is signed in on this stand-in.
		public static bool IsLogin
		{
			get { return false; }
		}

		public static void Initialize(Action callback)
		{
			IsInitialized = true;
			if (callback != null)
				callback();
		}
	}
}
