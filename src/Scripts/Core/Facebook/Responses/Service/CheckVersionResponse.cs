using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.Responses.Service
{
    public class CheckVersionResponse : TalnotorResponse<CheckVersionResponse>
    {
        /// <summary>Default constructor.</summary>
        public CheckVersionResponse()
        {
        }

        /// <summary>Gets a message to display or URL link to go to.</summary>
        /// <remarks>
        /// <para>This could be an <see cref="string"/> or it could be the <see cref="GSData"/> for
        /// new version record.</para>
        /// </remarks>
        public GSData Message { get; protected set; }

        /// <summary>Gets a state indicating whether or not the version number is valid.</summary>
        public bool ValidVersion { get; protected set; }

        /// <summary>Parses the response.</summary>
        protected override CheckVersionResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            // Message is the "newVersion" record when supported and the "error" record when not.
            // It stays null if the matching key or "data" itself is absent.
            var d = data.GetGSData("data");
            if (d != null)
            {
                // A missing "supported" flag counts as unsupported.
                ValidVersion = GSHelper.GetBoolean(d, "supported", false);
                if (ValidVersion)
                {
                    if (d.ContainsKey("newVersion"))
                    {
                        Message = d.GetGSData("newVersion");
                    }
                }
                else if (d.ContainsKey("error"))
                {
                    Message = d.GetGSData("error");
                }
            }

            return this;
        }
    }
}
