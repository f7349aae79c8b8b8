// Stand-in for the Unity engine (UnityEngine): PlayerPrefs kept in a file, Resources, JsonUtility,
// and plain stand-ins for the platform services (social sign-in and leaderboards, local
// notifications) that print what they are asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        internal static bool loaded;
        static string file => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string> Values()
        {
            if (loaded) return values;
            loaded = true;
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Values()[key] = value.ToString();
        public static string GetString(string key, string defaultValue = "") => Values().TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values()[key] = value;
        public static void DeleteAll() => Values().Clear();

        /// <summary>
        /// Values reach the file only when this is called. Unity also writes them to disk when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(file, JsonSerializer.Serialize(Values()));
        }
    }

    public static class Resources
    {
        /// <summary>An asset the host registered, or a text file from the game's Resources folder.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Engine.TryGetResource(path, out var asset)) return asset as T;
            if (typeof(T) != typeof(TextAsset)) return null;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) as T;
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// With IncludeFields, System.Text.Json reads only public fields and properties. Unlike
        /// Unity's JsonUtility, it leaves private fields marked SerializeField unset.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class RectTransformUtility
    {
        /// <summary>On an overlay canvas a screen point is its own world point.</summary>
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
            return true;
        }
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    /// <summary>Sign-in and leaderboard stand-in: the user is always signed in.</summary>
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                Debug.Log("[social] signed in");
                callback(true);
            }
        }

        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[social] score " + score + " reported to " + board);
            callback(localUser.authenticated);
        }

        public static void ShowLeaderboardUI() => Debug.Log("[social] leaderboard shown");
    }
}

namespace UnityEngine.iOS
{
    public enum CalendarUnit { Minute, Hour, Day, Week }

    public class LocalNotification
    {
        public DateTime fireDate;
        public string alertBody;
        public CalendarUnit repeatInterval;
    }

    /// <summary>Local-notification stand-in: keeps and prints what is scheduled.</summary>
    public static class NotificationServices
    {
        static readonly List<LocalNotification> scheduled = new List<LocalNotification>();
        public static LocalNotification[] scheduledLocalNotifications => scheduled.ToArray();

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            scheduled.Add(notification);
            Debug.Log("[notification] \"" + notification.alertBody + "\" at " + notification.fireDate.ToString("yyyy-MM-dd HH:mm:ss") + ", repeats every " + notification.repeatInterval);
        }

        public static void CancelAllLocalNotifications() => scheduled.Clear();
    }
}
