// Stand-in for the Facebook SDK: AccessToken, the signed-in user's token; there is none here.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }

		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
		{
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = permissions;
		}
	}
}
