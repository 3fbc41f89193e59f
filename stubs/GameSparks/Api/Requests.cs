// Replacement for the GameSparks SDK's requests (GameSparks.Api.Requests): each request goes to the server stand-in.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse
    {
        readonly string kind;
        readonly Func<GSData, TResponse> make;
        readonly GSRequestData request = new GSRequestData();

        protected GSTypedRequest(string kind, Func<GSData, TResponse> make)
        {
            this.kind = kind;
            this.make = make;
            request.AddString("@class", "." + kind + "Request");
        }

        protected virtual string Key
        {
            get { return kind; }
        }

        protected TRequest Set(string key, object value)
        {
            request.BaseData[key] = value;
            return (TRequest)this;
        }

        public TRequest SetScriptData(GSData data)
        {
            return Set("scriptData", data == null ? null : data.BaseData);
        }

        /// <summary>
        /// Unlike the SDK, which sends to the GameSparks service and also offers separate success
        /// and error callbacks, this Send passes the request data to GameSparksHost.Server. It
        /// sends the request kind, key and response class name along with it. A non-null callback
        /// receives the reply wrapped by make.
        /// </summary>
        public void Send(Action<TResponse> callback)
        {
            GameSparksHost.Server.Send(kind, Key, "." + typeof(TResponse).Name, request, x =>
            {
                if (callback != null)
                {
                    callback(make(x));
                }
            });
        }
    }

    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        string eventKey;

        public LogEventRequest() : base("LogEvent", x => new LogEventResponse(x))
        {
        }

        protected override string Key
        {
            get { return eventKey; }
        }

        public LogEventRequest SetEventKey(string key)
        {
            eventKey = key;
            return Set("eventKey", key);
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            return Set(key, value);
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            return Set(key, value);
        }

        public LogEventRequest SetEventAttribute(string key, GSData value)
        {
            return Set(key, value == null ? null : value.BaseData);
        }

        public LogEventRequest SetEventAttribute(string key, List<string> value)
        {
            return Set(key, value);
        }
    }

    public class AuthenticationRequest : GSTypedRequest<AuthenticationRequest, AuthenticationResponse>
    {
        public AuthenticationRequest() : base("Authentication", x => new AuthenticationResponse(x))
        {
        }

        public AuthenticationRequest SetUserName(string value)
        {
            return Set("userName", value);
        }

        public AuthenticationRequest SetPassword(string value)
        {
            return Set("password", value);
        }
    }

    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base("DeviceAuthentication", x => new AuthenticationResponse(x))
        {
        }

        public DeviceAuthenticationRequest SetDisplayName(string value)
        {
            return Set("displayName", value);
        }
    }

    public class RegistrationRequest : GSTypedRequest<RegistrationRequest, RegistrationResponse>
    {
        public RegistrationRequest() : base("Registration", x => new RegistrationResponse(x))
        {
        }

        public RegistrationRequest SetDisplayName(string value)
        {
            return Set("displayName", value);
        }

        public RegistrationRequest SetUserName(string value)
        {
            return Set("userName", value);
        }

        public RegistrationRequest SetPassword(string value)
        {
            return Set("password", value);
        }
    }

    public class FacebookConnectRequest : GSTypedRequest<FacebookConnectRequest, AuthenticationResponse>
    {
        public FacebookConnectRequest() : base("FacebookConnect", x => new AuthenticationResponse(x))
        {
        }

        public FacebookConnectRequest SetAccessToken(string value)
        {
            return Set("accessToken", value);
        }

        public FacebookConnectRequest SetSwitchIfPossible(bool value)
        {
            return Set("switchIfPossible", value);
        }
    }

    public class AccountDetailsRequest : GSTypedRequest<AccountDetailsRequest, AccountDetailsResponse>
    {
        public AccountDetailsRequest() : base("AccountDetails", x => new AccountDetailsResponse(x))
        {
        }
    }

    public class MatchmakingRequest : GSTypedRequest<MatchmakingRequest, MatchmakingResponse>
    {
        public MatchmakingRequest() : base("Matchmaking", x => new MatchmakingResponse(x))
        {
        }

        public MatchmakingRequest SetSkill(long value)
        {
            return Set("skill", value);
        }

        public MatchmakingRequest SetMatchShortCode(string value)
        {
            return Set("matchShortCode", value);
        }

        public MatchmakingRequest SetAction(string value)
        {
            return Set("action", value);
        }
    }

    public class GooglePlayBuyGoodsRequest : GSTypedRequest<GooglePlayBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public GooglePlayBuyGoodsRequest() : base("GooglePlayBuyGoods", x => new BuyVirtualGoodResponse(x))
        {
        }

        public GooglePlayBuyGoodsRequest SetSignature(string value)
        {
            return Set("signature", value);
        }

        public GooglePlayBuyGoodsRequest SetSignedData(string value)
        {
            return Set("signedData", value);
        }
    }

    public class IOSBuyGoodsRequest : GSTypedRequest<IOSBuyGoodsRequest, BuyVirtualGoodResponse>
    {
        public IOSBuyGoodsRequest() : base("IOSBuyGoods", x => new BuyVirtualGoodResponse(x))
        {
        }

        public IOSBuyGoodsRequest SetReceipt(string value)
        {
            return Set("receipt", value);
        }
    }

    public class PushRegistrationRequest : GSTypedRequest<PushRegistrationRequest, PushRegistrationResponse>
    {
        public PushRegistrationRequest() : base("PushRegistration", x => new PushRegistrationResponse(x))
        {
        }

        public PushRegistrationRequest SetDeviceOS(string value)
        {
            return Set("deviceOS", value);
        }

        public PushRegistrationRequest SetPushId(string value)
        {
            return Set("pushId", value);
        }
    }
}
