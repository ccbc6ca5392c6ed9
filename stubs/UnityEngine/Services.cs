// A plain stand-in for the Unity engine API: WWW (a real HTTP GET), PlayerPrefs (kept in a file
// under Application.persistentDataPath), and plain stand-ins for the ad service (every ad is ready
// and finishes at once) and the analytics service (events are written to the log).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Done when the answer or the failure is in; text is the body, "" on failure.
    public class WWW
    {
        public string text = "";
        readonly Task request;

        public WWW(string url)
        {
            request = Task.Run(async () =>
            {
                try
                {
                    using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
                    text = await client.GetStringAsync(url);
                }
                catch (Exception)
                {
                    text = "";
                }
            });
        }

        public bool isDone => request.IsCompleted;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values => values ??= File.Exists(FilePath)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
            : new Dictionary<string, string>();

        internal static void Reload() { values = null; }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>
        /// A key stored by SetFloat or SetString makes int.Parse throw here, where Unity returns
        /// the default for a key of another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;

        /// <summary>
        /// Only this call writes the file, while Unity also saves on a normal quit.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }
}

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => true;

        public static void Show(string placementId, ShowOptions options)
        {
            options.resultCallback?.Invoke(ShowResult.Finished);
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var parts = new List<string>();
            foreach (var pair in eventData)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            Debug.Log("Analytics event \"" + customEventName + "\": " + string.Join(", ", parts));
        }
    }
}
