// Replacement for the GameSparks SDK's server messages (GameSparks.Api.Messages): typed views of a pushed JSON message.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;

namespace GameSparks.Api.Messages
{
    public abstract class GSMessage
    {
        protected readonly GSData message;

        protected GSMessage(GSData message)
        {
            this.message = message;
        }

        public string MessageId
        {
            get { return message.GetString("messageId"); }
        }

        public string JSONString
        {
            get { return message.JSON; }
        }

        internal abstract void Notify();

        internal static GSMessage Create(GSData data)
        {
            switch (data.GetString("@class"))
            {
                case ".ScriptMessage": return new ScriptMessage(data);
                case ".MatchFoundMessage": return new MatchFoundMessage(data);
                case ".MatchNotFoundMessage": return new MatchNotFoundMessage(data);
                case ".MatchUpdatedMessage": return new MatchUpdatedMessage(data);
                case ".SessionTerminatedMessage": return new SessionTerminatedMessage(data);
                case ".ChallengeChangedMessage": return new ChallengeChangedMessage(data);
                case ".ChallengeDeclinedMessage": return new ChallengeDeclinedMessage(data);
                case ".ChallengeDrawnMessage": return new ChallengeDrawnMessage(data);
                case ".ChallengeTurnTakenMessage": return new ChallengeTurnTakenMessage(data);
                default: return null;
            }
        }

        internal static void ClearListeners()
        {
            ScriptMessage.Listener = null;
            MatchFoundMessage.Listener = null;
            MatchNotFoundMessage.Listener = null;
            MatchUpdatedMessage.Listener = null;
            SessionTerminatedMessage.Listener = null;
            ChallengeChangedMessage.Listener = null;
            ChallengeDeclinedMessage.Listener = null;
            ChallengeDrawnMessage.Listener = null;
            ChallengeTurnTakenMessage.Listener = null;
        }
    }

    // Each message type has its own static Listener, called when a message of that type arrives.
    public abstract class GSMessage<T> : GSMessage where T : GSMessage<T>
    {
        public static Action<T> Listener;

        protected GSMessage(GSData message) : base(message)
        {
        }

        internal override void Notify()
        {
            Listener?.Invoke((T)this);
        }
    }

    public class ScriptMessage : GSMessage<ScriptMessage>
    {
        public ScriptMessage(GSData message) : base(message)
        {
        }

        public string ExtCode
        {
            get { return message.GetString("extCode"); }
        }

        public GSData Data
        {
            get { return message.GetGSData("data"); }
        }

        public string Summary
        {
            get { return message.GetString("summary"); }
        }

        public string Title
        {
            get { return message.GetString("title"); }
        }
    }

    public class MatchFoundMessage : GSMessage<MatchFoundMessage>
    {
        public MatchFoundMessage(GSData message) : base(message)
        {
        }

        public string MatchId
        {
            get { return message.GetString("matchId"); }
        }

        public string Host
        {
            get { return message.GetString("host"); }
        }

        public int? Port
        {
            get { return message.GetInt("port"); }
        }

        public string AccessToken
        {
            get { return message.GetString("accessToken"); }
        }

        public List<_Participant> Participants
        {
            get { return (message.GetGSDataList("participants") ?? new List<GSData>()).Select(x => new _Participant(x.BaseData)).ToList(); }
        }

        public class _Participant : GSData
        {
            public _Participant(IDictionary<string, object> data) : base(data)
            {
            }

            public string Id
            {
                get { return GetString("id"); }
            }
        }
    }

    public class MatchNotFoundMessage : GSMessage<MatchNotFoundMessage>
    {
        public MatchNotFoundMessage(GSData message) : base(message)
        {
        }
    }

    public class MatchUpdatedMessage : GSMessage<MatchUpdatedMessage>
    {
        public MatchUpdatedMessage(GSData message) : base(message)
        {
        }

        public List<_Participant> Participants
        {
            get { return (message.GetGSDataList("participants") ?? new List<GSData>()).Select(x => new _Participant(x.BaseData)).ToList(); }
        }

        public class _Participant : GSData
        {
            public _Participant(IDictionary<string, object> data) : base(data)
            {
            }

            public string Id
            {
                get { return GetString("id"); }
            }

            public string DisplayName
            {
                get { return GetString("displayName"); }
            }

            public bool? Online
            {
                get { return GetBoolean("online"); }
            }
        }
    }

    public class SessionTerminatedMessage : GSMessage<SessionTerminatedMessage>
    {
        public SessionTerminatedMessage(GSData message) : base(message)
        {
        }
    }

    /// <summary>
    /// Only challengeId is read in this stub, while the SDK's GSChallenge exposes much more of the
    /// challenge, such as its state and players.
    /// </summary>
    public class GSChallenge : GSData
    {
        public GSChallenge(IDictionary<string, object> data) : base(data)
        {
        }

        public string ChallengeId
        {
            get { return GetString("challengeId"); }
        }
    }

    public abstract class GSChallengeMessage<T> : GSMessage<T> where T : GSChallengeMessage<T>
    {
        protected GSChallengeMessage(GSData message) : base(message)
        {
        }

        public GSChallenge Challenge
        {
            get { return new GSChallenge((message.GetGSData("challenge") ?? new GSData(null)).BaseData); }
        }
    }

    public class ChallengeChangedMessage : GSChallengeMessage<ChallengeChangedMessage>
    {
        public ChallengeChangedMessage(GSData message) : base(message)
        {
        }
    }

    public class ChallengeDeclinedMessage : GSChallengeMessage<ChallengeDeclinedMessage>
    {
        public ChallengeDeclinedMessage(GSData message) : base(message)
        {
        }
    }

    public class ChallengeDrawnMessage : GSChallengeMessage<ChallengeDrawnMessage>
    {
        public ChallengeDrawnMessage(GSData message) : base(message)
        {
        }
    }

    public class ChallengeTurnTakenMessage : GSChallengeMessage<ChallengeTurnTakenMessage>
    {
        public ChallengeTurnTakenMessage(GSData message) : base(message)
        {
        }
    }
}
