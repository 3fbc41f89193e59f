/*
 * Builds chat messages either from server GSData or from given values, turning millisecond counts
 * since 1970 into a DateTime.
 */
using System;
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.DataTemplates.Chat
{
    // The lower-case names are the "type" sent to the server; Global and Private are the chat panels' names.
    public enum EChatType
    {
        global,
        /// <summary>
        /// The @ lets the keyword private serve as a member name; its ToString is "private".
        /// </summary>
        @private,
        combat,
        Global,
        Private
    }

    // A chat message: {id, sender{player}, message, date (ms), isReaded}.
    public class ChatMessage
    {
        public string Id { get; private set; }
        public BasePlayerProfile Sender { get; private set; }
        public string Text { get; private set; }
        public DateTime Date { get; private set; }
        public bool IsReaded { get; set; }

        public ChatMessage(GSData data)
        {
            if (data == null)
            {
                // Null data leaves every property at its default, with Date at DateTime.MinValue.
                return;
            }

            GSData oid = data.GetGSData("_id");
            // An "_id" object's "$oid" is used before a plain "id"; with neither key present, Id
            // is null.
            Id = oid != null ? oid.GetString("$oid") : GSHelper.GetString(data, "id", null);
            GSData sender = data.GetGSData("sender");
            Sender = sender != null ? new BasePlayerProfile(sender) : null;
            Text = GSHelper.GetString(data, "message", string.Empty);
            // A missing date gives the epoch itself. The result has Kind Unspecified, although the
            // count is taken from 1970.
            Date = new DateTime(1970, 1, 1).AddMilliseconds(GSHelper.GetLong(data, "date", 0));
            IsReaded = GSHelper.GetBoolean(data, "isReaded", false);
        }

        public ChatMessage(string id, BasePlayerProfile sender, string text, long dateMs)
        {
            // IsReaded keeps its default of false for messages built here.
            Id = id;
            Sender = sender;
            Text = text;
            Date = new DateTime(1970, 1, 1).AddMilliseconds(dateMs);
        }
    }
}
