// Stand-in for the OneSignal SDK: OSNotificationOpenedResult, what the SDK hands over when the user opens a push notification; the game reads nothing of it.
public class OSNotificationOpenedResult
{
}
