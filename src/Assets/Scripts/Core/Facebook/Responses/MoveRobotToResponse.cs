/*
 * Converts the "data" string list into booleans in the same order, one per entry.
 */
using System.Collections.Generic;
using GameSparks.Core;

namespace Talnotor.Responses
{
    public class MoveRobotToResponse : TalnotorResponse<MoveRobotToResponse>
    {

        public MoveRobotToResponse()
        {
        }

        public List<bool> Result { get; private set; }

        protected override MoveRobotToResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            Result = new List<bool>();

            List<string> gsData = data.GetStringList("data");
            foreach (string item in gsData)
            {
                // Convert.ToBoolean accepts "True" or "false" in any letter case, returns false
                // for null and throws FormatException for any other text.
                Result.Add(System.Convert.ToBoolean(item));
            }

            return this;
        }
    }
}
