// Stand-in of the game's GameSparks server and its host side: answers requests and RT packets from data, on a later frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using UnityEngine;

namespace GameSparksHost
{
    public sealed class Received
    {
        internal Received(string kind, string key, string json)
        {
            Kind = kind;
            Key = key;
            Json = json;
        }

        public string Kind { get; private set; }
        public string Key { get; private set; }
        public string Json { get; private set; }

        public GSData Data
        {
            get { return new GSData((IDictionary<string, object>)GSJson.From(Json)); }
        }
    }

    public static class Server
    {
        const string UserIdPref = "gamesparks.userId";
        const string AuthTokenPref = "gamesparks.authToken";
        static readonly Dictionary<string, string> answers = new Dictionary<string, string>();
        static readonly List<Received> received = new List<Received>();
        static readonly List<Action> pending = new List<Action>();
        static List<Action> ready = new List<Action>();
        static readonly List<RTPacket> pushedPackets = new List<RTPacket>();
        static string directory;
        static int requestCount;
        static GameSparksRTUnity rt;
        static bool offline;
        static int rtGeneration;
        static List<GSData> matchPeers = new List<GSData>();

        public static IReadOnlyList<Received> Received
        {
            get { return received; }
        }

        public static string StoredUserId
        {
            get
            {
                string id = PlayerPrefs.GetString(UserIdPref, string.Empty);
                return string.IsNullOrEmpty(id) ? null : id;
            }
        }

        public static void Reset()
        {
            answers.Clear();
            received.Clear();
            pending.Clear();
            ready.Clear();
            pushedPackets.Clear();
            matchPeers = new List<GSData>();
            directory = null;
            requestCount = 0;
            rt = null;
            rtGeneration++;
            offline = false;
            GS.Available = false;
            GS.Authenticated = false;
            GS.GameSparksAvailable = null;
            GS.GameSparksAuthenticated = null;
            GSMessage.ClearListeners();
        }

        public static void UseDirectory(string dir)
        {
            directory = dir;
        }

        public static void Answer(string key, string json)
        {
            answers[Strip(key)] = json;
        }

        public static void StoreSession(string userId, string authToken = null)
        {
            PlayerPrefs.SetString(UserIdPref, userId);
            PlayerPrefs.SetString(AuthTokenPref, authToken ?? string.Empty);
            PlayerPrefs.Save();
        }

        public static void ClearSession()
        {
            PlayerPrefs.DeleteKey(UserIdPref);
            PlayerPrefs.DeleteKey(AuthTokenPref);
            PlayerPrefs.Save();
            GS.Authenticated = false;
        }

        public static void SetAvailable(bool available)
        {
            offline = !available;
            GS.Available = available;
            GS.GameSparksAvailable?.Invoke(available);
        }

        public static string Push(string json)
        {
            object root = GSJson.From(json);
            if (root is List<object> || (root as IDictionary<string, object>)?.ContainsKey("opCode") == true)
            {
                // Real-time packets, {opCode, sender, data} or a list of them: delivered once the session is ready.
                pushedPackets.AddRange(Packets(root));
                Enqueue(FlushPushedPackets);
                return "pushed RT packets";
            }
            var data = new GSData(root as IDictionary<string, object>);
            GSMessage message = GSMessage.Create(data);
            if (message == null)
            {
                throw new ArgumentException("Unknown server message class: " + data.GetString("@class"));
            }
            Enqueue(() =>
            {
                if (message is MatchFoundMessage)
                {
                    matchPeers = data.GetGSDataList("participants") ?? new List<GSData>();
                }
                message.Notify();
            });
            return "pushed " + data.GetString("@class");
        }

        public static void PushPacket(int opCode, string json)
        {
            pushedPackets.Add(new RTPacket(opCode, 0, RTData.FromDictionary(GSJson.From(json) as IDictionary<string, object>)));
            Enqueue(FlushPushedPackets);
        }

        /// <summary>
        /// In this stub no connection is made. On a later frame the service counts as available,
        /// and as authenticated exactly when PlayerPrefs holds a stored user id, whereas the real
        /// GameSparks SDK reaches the service over the network.
        /// </summary>
        internal static void Connect()
        {
            Enqueue(() =>
            {
                string userId = StoredUserId;
                GS.Available = true;
                GS.Authenticated = userId != null;
                GS.GameSparksAvailable?.Invoke(true);
                if (userId != null)
                {
                    GS.GameSparksAuthenticated?.Invoke(userId);
                }
            });
        }

        /// <summary>
        /// Unlike the real GameSparks service, this stub takes answers from Answer() entries or
        /// from &lt;key&gt;.json files in the chosen directory. A key with neither gets a NO_ANSWER
        /// error.
        /// </summary>
        internal static void Send(string kind, string key, string responseClass, GSData request, Action<GSData> deliver)
        {
            // Without the server nothing is sent: the request ends, on a later frame, in the SDK's time-out error.
            if (offline)
            {
                Enqueue(() => deliver(new GSData(new Dictionary<string, object>
                {
                    { "@class", responseClass },
                    { "error", new Dictionary<string, object> { { "error", "timeout" } } },
                })));
                return;
            }
            string json = request.JSON;
            var body = (IDictionary<string, object>)GSJson.From(json);
            received.Add(new Received(kind, key, json));
            Enqueue(() =>
            {
                var answer = Select(key, body) as IDictionary<string, object>;
                if (answer == null)
                {
                    Debug.LogWarning("[GameSparks server] no answer for " + key);
                    answer = new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "error", "NO_ANSWER" } } } };
                }
                answer["@class"] = responseClass;
                answer["requestId"] = (++requestCount).ToString(CultureInfo.InvariantCulture);
                var response = new GSData(answer);
                string userId = response.GetString("userId");
                bool authenticates = responseClass == ".AuthenticationResponse" || responseClass == ".RegistrationResponse";
                if (authenticates && !response.ContainsKey("error") && !string.IsNullOrEmpty(userId))
                {
                    StoreSession(userId, response.GetString("authToken"));
                    GS.Authenticated = true;
                    GS.GameSparksAuthenticated?.Invoke(userId);
                }
                // An answer that ends the player's session (a log-out) marks it with "endSession": the stored session goes.
                if (answer.Remove("endSession"))
                {
                    ClearSession();
                }
                deliver(response);
            });
        }

        /// <summary>
        /// Unlike a real RT session, this stub takes the peer id from the participant of the last
        /// pushed MatchFoundMessage whose id equals the stored user id, else 1. Every other listed
        /// participant is reported as connected.
        /// </summary>
        internal static void RtConnect(GameSparksRTUnity unity)
        {
            rt = unity;
            int generation = ++rtGeneration;
            Enqueue(() =>
            {
                if (rt != unity || generation != rtGeneration)
                {
                    return;
                }
                string userId = StoredUserId;
                GSData self = matchPeers.FirstOrDefault(x => x.GetString("id") == userId);
                int peerId = self == null ? 1 : self.GetInt("peerId") ?? 1;
                unity.Ready = true;
                unity.PeerId = peerId;
                unity.onReady?.Invoke(true);
                foreach (GSData peer in matchPeers.Where(x => x.GetInt("peerId") != null && x.GetInt("peerId") != peerId))
                {
                    unity.onPlayerConnect?.Invoke(peer.GetInt("peerId").Value);
                }
                Deliver(unity, Packets("RT_connect", new Dictionary<string, object>()));
                FlushPushedPackets();
            });
        }

        internal static void RtDisconnect(GameSparksRTUnity unity)
        {
            if (rt == unity)
            {
                rt = null;
                rtGeneration++;
            }
            unity.Ready = false;
            unity.PeerId = null;
        }

        /// <summary>
        /// Unlike a real RT session, which carries a packet to other peers, this stub records the
        /// packet and delivers back to the sender whatever packets are configured under the key
        /// RT_&lt;opCode&gt;.
        /// </summary>
        internal static int RtSend(GameSparksRTUnity unity, int opCode, RTData data)
        {
            if (!unity.Ready || rt != unity)
            {
                return 0;
            }
            string json = GSJson.To(data.ToDictionary());
            var body = (IDictionary<string, object>)GSJson.From(json);
            received.Add(new Received("RT", "RT_" + opCode, json));
            Enqueue(() => Deliver(unity, Packets("RT_" + opCode, body)));
            return json.Length;
        }

        static void FlushPushedPackets()
        {
            if (rt != null && rt.Ready)
            {
                var packets = pushedPackets.ToList();
                pushedPackets.Clear();
                Deliver(rt, packets);
            }
        }

        static void Deliver(GameSparksRTUnity unity, List<RTPacket> packets)
        {
            foreach (RTPacket packet in packets)
            {
                if (rt == unity && unity.Ready)
                {
                    unity.onPacket?.Invoke(packet);
                }
            }
        }

        static List<RTPacket> Packets(string key, IDictionary<string, object> body)
        {
            return Packets(Select(key, body));
        }

        static List<RTPacket> Packets(object answer)
        {
            var items = answer is IDictionary<string, object> ? new List<object> { answer } : (answer as List<object> ?? new List<object>());
            return items.Select(x => new GSData(x as IDictionary<string, object>))
                .Select(x => new RTPacket(x.GetInt("opCode") ?? 0, x.GetInt("sender") ?? 0, RTData.FromDictionary(x.GetGSData("data")?.BaseData)))
                .ToList();
        }

        static void Enqueue(Action action)
        {
            UnityHost.Engine.OnFrame -= Tick;
            UnityHost.Engine.OnFrame += Tick;
            pending.Add(action);
        }

        // As in Unity, where the answers that arrived are handled in an Update, objects made before an answer arrives
        // have started: what is sent before or during a frame is delivered at the start of the frame after the next.
        static void Tick()
        {
            var batch = ready;
            ready = pending.ToList();
            pending.Clear();
            foreach (Action action in batch)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static string Strip(string key)
        {
            return key.EndsWith(".json", StringComparison.OrdinalIgnoreCase) ? key.Substring(0, key.Length - 5) : key;
        }

        static object Select(string key, IDictionary<string, object> body)
        {
            string text;
            string file = directory == null || string.IsNullOrEmpty(key) ? null : Path.Combine(directory, key + ".json");
            if (!answers.TryGetValue(key ?? string.Empty, out text) && file != null && File.Exists(file))
            {
                text = File.ReadAllText(file);
            }
            if (text == null)
            {
                return null;
            }
            object root;
            try
            {
                root = GSJson.From(text);
            }
            catch (Exception e)
            {
                Debug.LogError("[GameSparks server] bad answer data for " + key + ": " + e.Message);
                return null;
            }
            var map = root as IDictionary<string, object>;
            if (map == null || !(map.ContainsKey("cases") && map["cases"] is List<object>))
            {
                return Fill(root, body);
            }
            var cases = ((List<object>)map["cases"]).OfType<IDictionary<string, object>>().ToList();
            var chosen = cases.FirstOrDefault(x => x.ContainsKey("when") && Matches(x["when"] as IDictionary<string, object>, body))
                ?? cases.FirstOrDefault(x => !x.ContainsKey("when"));
            return chosen == null ? null : Fill(chosen.ContainsKey("answer") ? chosen["answer"] : null, body);
        }

        static bool Matches(IDictionary<string, object> when, IDictionary<string, object> body)
        {
            return when != null && when.All(x =>
            {
                object value;
                // "@player" matches the player whose session the server holds.
                return x.Key == "@player" ? Same(StoredUserId, x.Value) : Lookup(body, x.Key, out value) && Same(value, x.Value);
            });
        }

        static bool Same(object a, object b)
        {
            if (GSData.IsNumber(a) && GSData.IsNumber(b))
            {
                return Convert.ToDouble(a, CultureInfo.InvariantCulture) == Convert.ToDouble(b, CultureInfo.InvariantCulture);
            }
            // A range {"min": m, "max": n} (either may be left out) matches a number inside it, e.g. a map region's corner.
            var range = b as IDictionary<string, object>;
            if (GSData.IsNumber(a) && range != null && (range.ContainsKey("min") || range.ContainsKey("max")))
            {
                double v = Convert.ToDouble(a, CultureInfo.InvariantCulture);
                return (!range.ContainsKey("min") || v >= Convert.ToDouble(range["min"], CultureInfo.InvariantCulture))
                    && (!range.ContainsKey("max") || v <= Convert.ToDouble(range["max"], CultureInfo.InvariantCulture));
            }
            return GSJson.To(a) == GSJson.To(b);
        }

        static bool Lookup(IDictionary<string, object> body, string path, out object value)
        {
            value = body;
            foreach (string part in path.Split('.'))
            {
                var map = value as IDictionary<string, object>;
                if (map == null || !map.TryGetValue(part, out value))
                {
                    value = null;
                    return false;
                }
            }
            return true;
        }

        static object Fill(object answer, IDictionary<string, object> body)
        {
            var map = answer as IDictionary<string, object>;
            if (map != null)
            {
                return map.ToDictionary(x => x.Key, x => Fill(x.Value, body));
            }
            var list = answer as List<object>;
            if (list != null)
            {
                return list.Select(x => Fill(x, body)).ToList();
            }
            var text = answer as string;
            if (text == null)
            {
                return answer;
            }
            object value;
            Match whole = Regex.Match(text, @"^\{\{([^{}]+)\}\}$");
            if (whole.Success)
            {
                return Lookup(body, whole.Groups[1].Value, out value) ? value : null;
            }
            return Regex.Replace(text, @"\{\{([^{}]+)\}\}", m => Lookup(body, m.Groups[1].Value, out value) ? (value is string ? (string)value : GSJson.To(value)) : string.Empty);
        }
    }
}
