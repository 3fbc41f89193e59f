/*
 * Packs the player's answer before combat into GSData for a request: the accepted flag goes under
 * "response", and the robots sequence goes under "robots" when it is given.
 */
using GameSparks.Core;
using System.Collections.Generic;

namespace Talnotor.DataTemplates
{
    public class PrecombatAnswerData
    {
        /// Data object
        private Dictionary<string, object> data;

        public PrecombatAnswerData(bool accepted, IEnumerable<string> robots)
        {
            data = new Dictionary<string, object>();
            data["response"] = accepted;
            if (robots != null)
            {
                data["robots"] = robots;
            }
        }

        public GSData ToGSData()
        {
            return new GSData(data);
        }
    }
}
