// Replacement for the GameSparks real-time SDK (GameSparks.RT, GameSparksRTUnity): packets go to and come from the server stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.RT
{
    public class GameSparksRT
    {
        public enum DeliveryIntent
        {
            /// <summary>
            /// Only RELIABLE exists in this stub; the SDK also offers unreliable delivery intents.
            /// </summary>
            RELIABLE
        }
    }

    public class RTData
    {
        readonly SortedDictionary<uint, object> values = new SortedDictionary<uint, object>();

        public static RTData Get()
        {
            return new RTData();
        }

        RTData Set(uint key, object value)
        {
            values[key] = value;
            return this;
        }

        public RTData SetInt(uint key, int value)
        {
            return Set(key, value);
        }

        public RTData SetString(uint key, string value)
        {
            return Set(key, value);
        }

        public RTData SetData(uint key, RTData value)
        {
            return Set(key, value);
        }

        public int? GetInt(uint key)
        {
            object v;
            return values.TryGetValue(key, out v) && GSData.IsNumber(v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : (int?)null;
        }

        public string GetString(uint key)
        {
            object v;
            return values.TryGetValue(key, out v) ? v as string : null;
        }

        internal Dictionary<string, object> ToDictionary()
        {
            return values.ToDictionary(x => x.Key.ToString(CultureInfo.InvariantCulture), x => x.Value is RTData ? ((RTData)x.Value).ToDictionary() : x.Value);
        }

        internal static RTData FromDictionary(IDictionary<string, object> data)
        {
            var rt = new RTData();
            foreach (var pair in data ?? new Dictionary<string, object>())
            {
                object v = pair.Value is IDictionary<string, object> ? FromDictionary((IDictionary<string, object>)pair.Value) : pair.Value;
                rt.Set(uint.Parse(pair.Key, CultureInfo.InvariantCulture), v);
            }
            return rt;
        }

        public override string ToString()
        {
            return GSJson.To(ToDictionary());
        }
    }

    public class RTPacket
    {
        internal RTPacket(int opCode, int sender, RTData data)
        {
            OpCode = opCode;
            Sender = sender;
            Data = data;
            PacketSize = data.ToString().Length;
        }

        public int OpCode { get; private set; }
        public int Sender { get; private set; }
        public int PacketSize { get; private set; }
        public RTData Data { get; private set; }
    }
}

public class GameSparksRTUnity : MonoBehaviour
{
    internal Action<int> onPlayerConnect;
    internal Action<bool> onReady;
    internal Action<GameSparks.RT.RTPacket> onPacket;

    public bool Ready { get; internal set; }
    public int? PeerId { get; internal set; }

    /// <summary>
    /// Host, port, token and onPlayerDisconnect are ignored here; the SDK uses them to reach its
    /// real-time server and to report players leaving.
    /// </summary>
    public void Configure(string host, int port, string token, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onReady, Action<GameSparks.RT.RTPacket> onPacket)
    {
        this.onPlayerConnect = onPlayerConnect;
        this.onReady = onReady;
        this.onPacket = onPacket;
    }

    public void Connect()
    {
        GameSparksHost.Server.RtConnect(this);
    }

    public void Disconnect()
    {
        GameSparksHost.Server.RtDisconnect(this);
    }

    /// <summary>
    /// Intent and targetPlayers are ignored, so every call goes alike to
    /// GameSparksHost.Server.RtSend; the SDK honours both.
    /// </summary>
    public int SendData(int opCode, GameSparks.RT.GameSparksRT.DeliveryIntent intent, GameSparks.RT.RTData data, int[] targetPlayers)
    {
        return GameSparksHost.Server.RtSend(this, opCode, data ?? GameSparks.RT.RTData.Get());
    }
}
