// Stand-in for Firebase Remote Config and Firebase Cloud Messaging: the console is not rebuilt.
// FetchAsync reads the values from the JSON file named by the environment variable REMOTE_CONFIG
// (an object of key: value); no message or token ever arrives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        public string StringValue { get; internal set; }
    }

    public static class FirebaseRemoteConfig
    {
        static IDictionary<string, object> _defaults = new Dictionary<string, object>();
        static Dictionary<string, JsonElement> _fetched;
        static Dictionary<string, JsonElement> _active = new Dictionary<string, JsonElement>();

        public static void SetDefaults(IDictionary<string, object> defaults) => _defaults = defaults;

        public static Task FetchAsync()
        {
            string file = Environment.GetEnvironmentVariable("REMOTE_CONFIG");
            if (!File.Exists(file)) return Task.FromException(new FileNotFoundException("no remote config", file));
            _fetched = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file));
            return Task.CompletedTask;
        }

        // True once after a fetch that brought values.
        public static bool ActivateFetched()
        {
            if (_fetched == null) return false;
            (_active, _fetched) = (_fetched, null);
            return true;
        }

        public static ConfigValue GetValue(string key) => new ConfigValue
        {
            StringValue = _active.TryGetValue(key, out var value) ? value.ToString() : _defaults.TryGetValue(key, out var fallback) ? fallback.ToString() : string.Empty,
        };
    }
}

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs { }

    public class MessageReceivedEventArgs : EventArgs { }

    public static class FirebaseMessaging
    {
#pragma warning disable CS0067
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
#pragma warning restore CS0067
    }
}
