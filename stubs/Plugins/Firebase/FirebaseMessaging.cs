// Stand-in for Firebase's Firebase.Messaging (push): the SDK is not available here, so there is no token unless the host sets one.
using System;

namespace Firebase.Messaging
{
    public static class FirebaseMessaging
    {
        private static string token;
        private static EventHandler<TokenReceivedEventArgs> tokenReceived;

        // A handler added after the token arrived receives it at once, as the SDK does.
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                if (token != null)
                {
                    value(null, new TokenReceivedEventArgs(token));
                }
            }
            remove
            {
                tokenReceived -= value;
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        // Host side: the device's push token (null forgets it).
        public static void HostSetToken(string value)
        {
            token = value;
            if (value != null)
            {
                tokenReceived?.Invoke(null, new TokenReceivedEventArgs(value));
            }
        }
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
    }

    public class FirebaseMessage
    {
        public string From { get; }
    }
}
