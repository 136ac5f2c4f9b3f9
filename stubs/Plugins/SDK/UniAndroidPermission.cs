// Stand-in for the UniAndroidPermission plugin: runtime permission checks; the desktop grants every permission.
using System;

public static class UniAndroidPermission
{
	public static bool IsPermitted(AndroidPermission permission)
	{
		return true;
	}

	// The permission is already granted, so the granted callback runs at once.
	public static void RequestPremission(AndroidPermission permission, Action onAllow = null, Action onDeny = null)
	{
		if (onAllow != null)
			onAllow();
	}
}
