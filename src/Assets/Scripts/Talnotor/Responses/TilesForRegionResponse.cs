/*
 * Parses the map tiles for a region into Tiles, keyed by each tile's id string and holding the
 * MapObjects built from its objects list.
 */
using GameSparks.Api.Responses;
using Talnotor.DataTemplates;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Loggers;
using Talnotor.Manager;
using System;
using System.Collections.Generic;
using GameSparks.Core;
using System.Text;
using UnityEngine;


namespace Talnotor.Responses
{
    public class TilesForRegionResponse : TalnotorResponse<TilesForRegionResponse>
    {
        public IDictionary<string, IList<MapObject>> Tiles;


        public TilesForRegionResponse() { }

        protected override TilesForRegionResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            var list = data.GetGSDataList("data");
            // Tiles stays null when the reply has no data list, and tiles that are null or have no
            // objects list get no key.
            if (list != null)
            {
                Tiles = new Dictionary<string, IList<MapObject>>(list.Count);
                foreach (var itemObj in list)
                {
                    if (itemObj != null)
                    {
                        var tileData = itemObj.GetGSData("_id");
                        var tileObjects = itemObj.GetGSDataList("objects");
                        if (tileObjects != null)
                        {
                            var objectsOnMap = new List<MapObject>(tileObjects.Count);
                            foreach (var objectData in tileObjects)
                            {
                                objectsOnMap.Add(MapObject.FromGSData(objectData));
                            }
                            // The key is the tile's _id and $oid string; Dictionary.Add throws on
                            // a repeated id, and Parse then returns null.
                            Tiles.Add(tileData.GetString("$oid"), objectsOnMap);
                        }
                    }
                }
            }

            return this;
        }
    }
}
