// Stand-in for the Android store's in-app billing: it keeps the app's public key and the payload that marks this player's purchases, and no purchase is paid unless a test's own call set the next one paid.
using System;
using System.Text.Json;
using UnityEngine;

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
	private bool _isNextPaid = false;

	public void InAppInit(string publicKey, string payload)
	{
		_publicKey = publicKey;
		_payload = payload;
	}

	/// <summary>
	/// The test switch: the next purchase, and that one only, is paid. No code of the game calls it.
	/// </summary>
	public void SetNextPurchasePaid()
	{
		_isNextPaid = true;
	}

	/// <summary>
	/// Buys the store product; onResult gets the purchase's receipt (the order, the product and the payload), empty
	/// when nothing was paid.
	/// </summary>
	public void Purchase(string productId, Action<string> onResult)
	{
		if (!_isNextPaid)
		{
			Debug.Log("billing " + productId + " not paid");
			onResult(string.Empty);
			return;
		}

		_isNextPaid = false;
		Debug.Log("billing " + productId + " paid");
		onResult(JsonSerializer.Serialize(new { orderId = Guid.NewGuid().ToString("N"), productId = productId, developerPayload = _payload }));
	}
}
