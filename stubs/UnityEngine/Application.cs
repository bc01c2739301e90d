// Stand-in for Unity's Application and SystemInfo: what this Android device reports, quitting and opening URLs.
using System;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.idleballs";
        public static string version => "2.0";
        public static string companyName => "Example";
        public static string productName => "Idle Balls";

        public static NetworkReachability internetReachability =>
            EngineHost.NetworkReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>From the current UI culture; Chinese is Traditional for zh-Hant, TW, HK and MO.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                int i = Array.IndexOf(new[] { "en", "fr", "de", "it", "ja", "pt", "ru", "es", "zh" }, c.TwoLetterISOLanguageName);
                SystemLanguage[] found = { SystemLanguage.English, SystemLanguage.French, SystemLanguage.German, SystemLanguage.Italian,
                    SystemLanguage.Japanese, SystemLanguage.Portuguese, SystemLanguage.Russian, SystemLanguage.Spanish, SystemLanguage.ChineseSimplified };
                bool hant = c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") || c.Name.EndsWith("MO");
                return i < 0 ? SystemLanguage.Unknown : i == 8 && hant ? SystemLanguage.ChineseTraditional : found[i];
            }
        }

        public static int targetFrameRate
        {
            get => World.targetFrameRate;
            set => World.targetFrameRate = value;
        }

        /// <summary>OnApplicationQuit to every active script after the current frame (at once between frames).</summary>
        public static void Quit()
        {
            if (World.inFrame)
            {
                World.pendingQuit = true;
            }
            else
            {
                World.Quit();
            }
        }

        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);

        /// <summary>This device has no advertising id: the callback is told so at once.</summary>
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            delegateMethod?.Invoke("", false, "No advertising identifier is available on this device.");
            return false;
        }
    }

    public static class SystemInfo
    {
        /// <summary>A stable hex id of this machine (SHA1 of /etc/machine-id, else of the machine name).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = Environment.MachineName;
                try
                {
                    if (File.Exists("/etc/machine-id"))
                    {
                        seed = File.ReadAllText("/etc/machine-id").Trim();
                    }
                }
                catch (Exception)
                {
                }
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }
}
