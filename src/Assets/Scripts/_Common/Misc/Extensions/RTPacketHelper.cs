/*
 * Helpers for GameSparks real-time packets. One formats a packet as rich-text log lines, and the
 * others read typed values from RTData by a packet-index enum, with a default when the data object
 * or the value is null.
 */
using System;
using GameSparks.RT;
using Talnotor.DataTemplates;
using UnityEngine;

namespace Talnotor.Extensions.RTHelpers
{
    public static class RTHelpers
    {
        const string lessFmtString = "OpCode: <color=magenta>{0}</color>.\nSender: <color=navy>{1}</color>.\nSize: {2}.";
        const string fullFmtString = "OpCode: <color=magenta>{0}</color>.\nSender: <color=navy>{1}</color>.\nSize: {2}.\nData : {3}";

        /// <summary>
        /// less omits the payload; the OpCode is cast to ERTCodes, so a defined code prints by
        /// name, and the colour tags are Unity rich text.
        /// </summary>
        public static string ToString(this RTPacket packet, bool less)
        {
            return less ? string.Format(lessFmtString, (ERTCodes)packet.OpCode, packet.Sender, packet.PacketSize) : 
                          string.Format(fullFmtString, (ERTCodes)packet.OpCode, packet.Sender, packet.PacketSize, packet.Data.ToString());
        }

        /// <summary>
        /// The lambda captures data; GetObject passes the index enum as a uint.
        /// </summary>
        public static int GetInt(this RTData data, ERTPacketIndex index, int dValue)
        {
            return GetObject(data, x => data.GetInt(x), index, dValue);
        }

        /// <summary>
        /// Returns dValue when data is null or the getter returns null for that index.
        /// </summary>
        static T GetObject<T>(RTData data, Func<uint, T?> method, ERTPacketIndex index, T dValue = default(T))
            where T : struct
        {
            var val = dValue;
            if (data != null)
            {
                var nVal = method((uint)index);
                val = nVal == null ? val : nVal.Value;
            }
            return val;
        }

        /// <summary>
        /// Reports whether the getter yields a value at idx; a null getter counts as no value.
        /// </summary>
        static bool HasValue<T>(Func<uint, T?> method, uint idx) where T : struct
        {
            if (method != null)
                return method(idx) != null;
            return false;
        }
    }
}
