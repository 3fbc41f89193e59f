/*
 * Parses what a robot needs for construction: its element and type, whether it can be built, and a
 * map from each part name to whether the player has that part.
 */
using GameSparks.Api.Responses;
using Talnotor.DataTemplates;
using Talnotor.Loggers;
using Talnotor;
using System.Collections;
using System.Collections.Generic;
using Talnotor.Extensions.GSHelpers;
using GameSparks.Core;


namespace Talnotor.Responses
{
    public class GetNeedPartsForRobotResponse : TalnotorResponse<GetNeedPartsForRobotResponse>
    {
        public EElementType RobotElement;
        public ERobotType RobotType;
        public bool IsCanConstruction;
        public IDictionary<string, bool> Parts = new Dictionary<string, bool>();

        public GetNeedPartsForRobotResponse() { }

        protected override GetNeedPartsForRobotResponse ParseInner(GSData data)
        {
            base.ParseInner(data);

            GSData dataData = data.GetGSData("data");
            RobotElement = (EElementType)(dataData.GetNumber("element").HasValue ? (int)dataData.GetNumber("element").Value : 1);
            RobotType = (ERobotType)(dataData.GetNumber("type").HasValue ? (int)dataData.GetNumber("type").Value : 4);

            // The construction details sit in a second data object nested inside the first, and
            // the same variable is reused for it.
            dataData = dataData.GetGSData("data");

            if (dataData != null)
            {
                // When the nested object exists, the flag and each part's isHave are read without
                // fallbacks, so a missing value throws and Parse returns null.
                IsCanConstruction = dataData.GetBoolean("isCanConstruction").Value;
                var parts = dataData.GetGSDataList("parts");

                foreach (var part in parts)
                {
                    // A repeated part name also throws on Add; otherwise the part names keep the
                    // server's true or false values.
                    Parts.Add(part.GetString("part"), part.GetBoolean("isHave").Value);
                }
            }

            return this;
        }
    }
}
