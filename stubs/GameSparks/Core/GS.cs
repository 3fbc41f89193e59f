// Replacement for the GameSparks SDK's GS entry point: availability and authentication of the SDK.
using System;

namespace GameSparks.Core
{
    public static class GS
    {
        public static Action<bool> GameSparksAvailable;
        public static Action<string> GameSparksAuthenticated;

        public static bool Available { get; internal set; }
        public static bool Authenticated { get; internal set; }
    }
}
