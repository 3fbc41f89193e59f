/*
 * Parses an enemy robot listing into a tile id, an object id and one Robot per non-null entry of
 * the "robots" list.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
    public class EnemyRobotsResponse : TalnotorResponse<EnemyRobotsResponse>
    {
        public string TileId;
        public string ObjectId;
        public IList<Robot> Robots = new List<Robot>();


        public EnemyRobotsResponse()
        {
        }

        protected override EnemyRobotsResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            var dt = data.GetGSData("data");

            TileId = dt.GetString("tileId");
            ObjectId = dt.GetString("objectId");

            // A missing "robots" list is treated as empty; parsed robots are appended, so a second
            // parse adds to the first.
            foreach (var robot in dt.GetGSDataList("robots") ?? new List<GSData>())
            {
                if (robot != null)
                {
                    Robots.Add(new Robot(robot));
                }
            }

            return this;
        }
    }
}
