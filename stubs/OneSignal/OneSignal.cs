// Stand-in for the OneSignal push notification SDK: OneSignal (init, tags, subscription, posting notifications).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The server is onesignal_players.txt in Application.persistentDataPath, one registered player a
/// line: "player-N TAB on|off TAB key=value TAB ...". The device remembers its own player id in
/// onesignal_device.txt, so a restart keeps the same player. Calls made before EndInit are
/// ignored, except SetSubscription, which is applied at EndInit. PostNotification reaches the
/// subscribed players whose tags match every "filters" entry ({"field":"tag","key":..,
/// "relation":"=","value":..}) and sends the "contents" texts (language prefix -> text).
/// </summary>
public static class OneSignal {

    public delegate void OnPostNotificationSuccess(Dictionary<string, object> response);
    public delegate void OnPostNotificationFailure(Dictionary<string, object> response);

    public class UnityBuilder {

        private string m_appId;

        internal UnityBuilder(string appId) {
            m_appId = appId;
        }

        public void EndInit() {
            if (string.IsNullOrEmpty(m_appId)) {
                throw new ArgumentException("OneSignal app id is blank");
            }
            Register();
        }
    }

    private class Player {
        public string Id;
        public bool Subscribed = true;
        public Dictionary<string, string> Tags = new Dictionary<string, string>();
    }

    private static string s_playerId;
    private static bool? s_subscription;

    public static UnityBuilder StartInit(string appId) {
        return new UnityBuilder(appId);
    }

    public static void SendTag(string key, string value) {
        if (s_playerId == null) {
            return;
        }
        var players = Load();
        Find(players, s_playerId).Tags[key] = value;
        Save(players);
        Console.WriteLine("[push] tag " + s_playerId + " " + key + "=" + value);
    }

    public static void SetSubscription(bool enable) {
        s_subscription = enable;
        if (s_playerId == null) {
            return;
        }
        var players = Load();
        Find(players, s_playerId).Subscribed = enable;
        Save(players);
        Console.WriteLine("[push] subscription " + s_playerId + " " + (enable ? "on" : "off"));
    }

    public static void PostNotification(Dictionary<string, object> data, OnPostNotificationSuccess onSuccess, OnPostNotificationFailure onFailure) {
        var contents = data.ContainsKey("contents") ? data["contents"] as IDictionary<string, string> : null;
        var filters = data.ContainsKey("filters") ? data["filters"] as IEnumerable<IDictionary<string, string>> : null;
        string error = null;
        if (s_playerId == null) {
            error = "OneSignal is not initialized";
        }
        else if (contents == null || contents.Count == 0) {
            error = "Notification contents must not be empty";
        }
        else if (filters == null || !filters.Any() || filters.Any(f => Get(f, "field") != "tag" || Get(f, "relation") != "=")) {
            // Only tag filters with '=' are handled in this stub; the OneSignal service also takes
            // other relations, player ids and segments.
            error = "Only tag filters with relation '=' are supported";
        }
        if (error != null) {
            if (onFailure != null) {
                // "errors" is one string in this stub; the OneSignal service answers with a list
                // of messages.
                onFailure(new Dictionary<string, object> { { "errors", error } });
            }
            return;
        }

        string target = string.Join(",", filters.Select(f => Get(f, "value")));
        var reached = Load().Where(p => p.Subscribed && filters.All(f => Get(p.Tags, Get(f, "key")) == Get(f, "value")))
            .Select(p => p.Id).ToList();
        string texts = string.Join(" | ", contents.Select(pair => pair.Key + "=" + pair.Value.Replace("\r", "").Replace("\n", "\\n")));
        Console.WriteLine("[push] notify " + target + " -> " + (reached.Count > 0 ? string.Join(",", reached) : "nobody") + ": " + texts);

        if (reached.Count == 0) {
            if (onFailure != null) {
                onFailure(new Dictionary<string, object> { { "errors", "All included players are not subscribed" } });
            }
        }
        else if (onSuccess != null) {
            // The success answer holds only the recipient count in this stub; the OneSignal
            // service also returns the notification's id.
            onSuccess(new Dictionary<string, object> { { "recipients", reached.Count } });
        }
    }

    private static void Register() {
        Directory.CreateDirectory(Application.persistentDataPath);
        var players = Load();
        string deviceFile = Path.Combine(Application.persistentDataPath, "onesignal_device.txt");
        s_playerId = File.Exists(deviceFile) ? File.ReadAllText(deviceFile).Trim() : string.Empty;
        if (!players.Any(p => p.Id == s_playerId)) {
            // The first free number, so a new device never takes an id already on the server.
            int number = players.Count + 1;
            while (players.Any(p => p.Id == "player-" + number)) {
                number++;
            }
            s_playerId = "player-" + number;
            players.Add(new Player { Id = s_playerId });
            File.WriteAllText(deviceFile, s_playerId);
        }
        if (s_subscription.HasValue) {
            Find(players, s_playerId).Subscribed = s_subscription.Value;
        }
        Save(players);
        Console.WriteLine("[push] registered " + s_playerId + " " + (Find(players, s_playerId).Subscribed ? "on" : "off"));
    }

    private static string PlayersFile {
        get { return Path.Combine(Application.persistentDataPath, "onesignal_players.txt"); }
    }

    private static List<Player> Load() {
        var players = new List<Player>();
        if (File.Exists(PlayersFile)) {
            foreach (string line in File.ReadAllLines(PlayersFile)) {
                string[] fields = line.Split('\t');
                if (fields.Length < 2) {
                    continue;
                }
                var player = new Player { Id = fields[0], Subscribed = fields[1] == "on" };
                foreach (string tag in fields.Skip(2)) {
                    int equals = tag.IndexOf('=');
                    if (equals > 0) {
                        player.Tags[tag.Substring(0, equals)] = tag.Substring(equals + 1);
                    }
                }
                players.Add(player);
            }
        }
        return players;
    }

    private static void Save(List<Player> players) {
        File.WriteAllLines(PlayersFile, players.Select(p =>
            string.Join("\t", new[] { p.Id, p.Subscribed ? "on" : "off" }.Concat(p.Tags.Select(t => t.Key + "=" + t.Value)))));
    }

    private static Player Find(List<Player> players, string id) {
        return players.First(p => p.Id == id);
    }

    private static string Get(IDictionary<string, string> values, string key) {
        string value;
        return key != null && values.TryGetValue(key, out value) ? value : null;
    }
}
