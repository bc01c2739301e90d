// Stand-in for the Tenjin attribution SDK: connects, events and transactions are printed, not sent.
using System;
using System.Collections.Generic;
using System.Globalization;

public class Tenjin
{
    private static readonly Dictionary<string, Tenjin> instances = new Dictionary<string, Tenjin>();
    private readonly string apiKey;

    private Tenjin(string apiKey)
    {
        this.apiKey = apiKey;
    }

    // One instance per API key.
    public static Tenjin getInstance(string apiKey)
    {
        string key = apiKey ?? string.Empty;
        if (!instances.TryGetValue(key, out Tenjin instance))
        {
            instance = new Tenjin(key);
            instances[key] = instance;
        }
        return instance;
    }

    /// <summary>
    /// Only prints the key; nothing is sent to Tenjin's servers here, unlike the SDK's connect.
    /// </summary>
    public void Connect()
    {
        Console.WriteLine("[Tenjin] Connect (API key \"" + apiKey + "\")");
    }

    public void SendEvent(string eventName)
    {
        Console.WriteLine("[Tenjin] SendEvent \"" + eventName + "\"");
    }

    public void SendEvent(string eventName, string eventValue)
    {
        Console.WriteLine("[Tenjin] SendEvent \"" + eventName + "\" value \"" + eventValue + "\"");
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        Console.WriteLine("[Tenjin] Transaction \"" + productId + "\" " + quantity + " x "
            + unitPrice.ToString(CultureInfo.InvariantCulture) + " " + currencyCode
            + " transactionId=" + (transactionId ?? "null") + " receipt=" + (receipt == null ? "null" : receipt.Length + " chars")
            + " signature=" + (signature == null ? "null" : signature.Length + " chars"));
    }
}
