// Stand-in for the UniAndroidPermission plugin: AndroidPermission, the Android permissions the game asks for.
public enum AndroidPermission
{
	READ_EXTERNAL_STORAGE,
}
