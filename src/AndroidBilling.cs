/// <summary>
/// In-app billing of the Android store. The store is set up with the app's public key and the payload that marks
/// this player's purchases; no purchase is made here, so nothing counts as paid.
/// </summary>
public class AndroidBilling
{
	private static AndroidBilling _instance = null;

	public static AndroidBilling GetInstance()
	{
		if (_instance == null)
		{
			_instance = new AndroidBilling();
		}

		return _instance;
	}

	private string _publicKey = string.Empty;
	private string _payload = string.Empty;

	public void InAppInit(string publicKey, string payload)
	{
		_publicKey = publicKey;
		_payload = payload;
	}

	/// <summary>
	/// Buys the store product; onResult gets the purchase's receipt, empty when nothing was paid, which is always here.
	/// </summary>
	public void Purchase(string productId, System.Action<string> onResult)
	{
		Log.Normal("billing " + productId + " not paid");
		onResult(string.Empty);
	}
}
