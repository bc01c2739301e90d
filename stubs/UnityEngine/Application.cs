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

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo c = CultureInfo.CurrentUICulture;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "en": return SystemLanguage.English;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "it": return SystemLanguage.Italian;
                    case "ja": return SystemLanguage.Japanese;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "es": return SystemLanguage.Spanish;
                    case "zh":
                        string n = c.Name;
                        return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") || n.EndsWith("MO")
                            ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    default: return SystemLanguage.Unknown;
                }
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
