// Replacement for the GameSparks SDK's responses (GameSparks.Api.Responses): typed views of the server's JSON answer.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public class GSTypedResponse
    {
        protected readonly GSData response;

        protected GSTypedResponse(GSData response)
        {
            this.response = response;
        }

        public bool HasErrors
        {
            get { return response.ContainsKey("error"); }
        }

        public GSData Errors
        {
            get { return response.GetGSData("error"); }
        }

        public GSData ScriptData
        {
            get { return response.GetGSData("scriptData"); }
        }

        public string RequestId
        {
            get { return response.GetString("requestId"); }
        }

        public string JSONString
        {
            get { return response.JSON; }
        }

        public IDictionary<string, object> JSONData
        {
            get { return response.BaseData; }
        }
    }

    public class LogEventResponse : GSTypedResponse
    {
        public LogEventResponse(GSData response) : base(response)
        {
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        public AuthenticationResponse(GSData response) : base(response)
        {
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }

        public bool? NewPlayer
        {
            get { return response.GetBoolean("newPlayer"); }
        }
    }

    public class RegistrationResponse : GSTypedResponse
    {
        public RegistrationResponse(GSData response) : base(response)
        {
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }
    }

    /// <summary>
    /// This stub reads only achievements, display name and user id, whereas the SDK's
    /// AccountDetailsResponse also exposes currencies and virtual goods.
    /// </summary>
    public class AccountDetailsResponse : GSTypedResponse
    {
        public AccountDetailsResponse(GSData response) : base(response)
        {
        }

        public List<string> Achievements
        {
            get { return response.GetStringList("achievements"); }
        }

        public string DisplayName
        {
            get { return response.GetString("displayName"); }
        }

        public string UserId
        {
            get { return response.GetString("userId"); }
        }
    }

    public class MatchmakingResponse : GSTypedResponse
    {
        public MatchmakingResponse(GSData response) : base(response)
        {
        }
    }

    public class BuyVirtualGoodResponse : GSTypedResponse
    {
        public BuyVirtualGoodResponse(GSData response) : base(response)
        {
        }
    }

    public class PushRegistrationResponse : GSTypedResponse
    {
        public PushRegistrationResponse(GSData response) : base(response)
        {
        }
    }
}
