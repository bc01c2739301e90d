/*
 * Sends events and purchases to the Tenjin SDK using the serialized API key. Start connects, and
 * each resume from pause connects again. Each call fetches the SDK object through
 * Tenjin.getInstance with that key instead of keeping a reference. The named Track methods go
 * through SendEvent, which in debug mode only logs the event name and sends nothing. The test
 * senders and the purchase methods always send, whatever the debug flag, and write what they send
 * to DebugText.
 */
using UnityEngine;

public class TenjinManager : MonoBehaviour
{
	[SerializeField] private string API_KEY;
	[SerializeField] private bool debug;

	public static TenjinManager Instance;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		Tenjin instance = Tenjin.getInstance(API_KEY);
		instance.Connect();
	}

	public void SendEventTest()
	{
		// Bypasses SendEvent, so this sends even with debug on.
		DebugText.Log("Tenjing SendEventTest");
		Tenjin instance = Tenjin.getInstance(API_KEY);
		instance.SendEvent("TestEvent2NoArgs");
		instance.SendEvent("TestEvent2", "100");
	}

	public void SendTransactionTest()
	{
		DebugText.Log("Tenjing SendTransactionTest");
		Tenjin instance = Tenjin.getInstance(API_KEY);
		instance.Transaction("9876432102", "EUR", 1, 0.99, null, null, null);
	}

	private void SendEvent(string name)
	{
		// With debug on, events are logged to the console and never reach the SDK.
		if (debug)
		{
			Debug.Log("[Debug] Tenjin: Sending Event: " + name);
		}
		else
		{
			Tenjin instance = Tenjin.getInstance(API_KEY);
			instance.SendEvent(name);
		}
	}

	public void Track10LevelAchieved()
	{
		SendEvent("10_level_achieved");
	}

	public void Track20LevelAchieved()
	{
		SendEvent("20_level_achieved");
	}

	public void Track40LevelAchieved()
	{
		SendEvent("40_level_achieved");
	}

	public void Track50LevelAchieved()
	{
		SendEvent("50_level_achieved");
	}

	public void Track100LevelAchieved()
	{
		SendEvent("100_level_achieved");
	}

	public void Track15FSShown()
	{
		SendEvent("15_fs_shown");
	}

	public void Track5RVShown()
	{
		SendEvent("5_rv_shown");
	}

	public void TrackAdClicked()
	{
		SendEvent("ad_clicked");
	}

	public void TrackNoAdsPurchased()
	{
		SendEvent("no_ads_purchased");
	}

	/// <summary>
	/// iOS purchases pass the transaction id and receipt, with null for the signature.
	/// </summary>
	public void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt)
	{
		DebugText.Log("CompleteIosPurchase:");
		DebugText.Log("ProductId:" + ProductId);
		DebugText.Log("CurrencyCode:" + CurrencyCode);
		DebugText.Log("Quantity:" + Quantity);
		DebugText.Log("UnitPrice:" + UnitPrice);
		DebugText.Log("TransactionId:" + TransactionId);
		DebugText.Log("Receipt:" + Receipt);
		Tenjin instance = Tenjin.getInstance(API_KEY);
		instance.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null);
	}

	/// <summary>
	/// Android purchases pass the receipt and signature, with null for the transaction id.
	/// </summary>
	public void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature)
	{
		DebugText.Log("CompleteAndroidPurchase:");
		DebugText.Log("ProductId:" + ProductId);
		DebugText.Log("CurrencyCode:" + CurrencyCode);
		DebugText.Log("Quantity:" + Quantity);
		DebugText.Log("UnitPrice:" + UnitPrice);
		DebugText.Log("Receipt:" + Receipt);
		DebugText.Log("Signature:" + Signature);
		Tenjin instance = Tenjin.getInstance(API_KEY);
		instance.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Only a resume reconnects here; the first connect happens in Start.
		if (pauseStatus == false)
		{
			Tenjin instance = Tenjin.getInstance(API_KEY);
			instance.Connect();
		}
	}

}
