/*
 * Keeps the robot list as raw GSData and turns it into Robot objects only when GetRobotsList is
 * called.
 */
using GameSparks.Api.Responses;
using UnityEngine;
using System.Collections.Generic;
using Talnotor.Loggers;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.Quests;
using Talnotor.Extensions.GSHelpers;
using GameSparks.Core;

namespace Talnotor.Responses {
	public class GetAllRobotsResponse : TalnotorResponse<GetAllRobotsResponse> {
    

	    public GetAllRobotsResponse() {
		    
	    }

        public List<GSData> RawData { get; private set; }
		protected override GetAllRobotsResponse ParseInner(GSData data) {
			base.ParseInner(data);
            
			RawData = new List<GSData>();

		    // If the reply has no data list, RawData becomes null, replacing the empty list set
		    // just before.
		    RawData = data.GetGSDataList("data");

			return this;
        }

		/// <summary>
		/// Builds fresh Robot objects on every call; when there is no raw data it returns an empty
		/// list.
		/// </summary>
		public List<Robot> GetRobotsList()
		{
			List<Robot> robotsList = new List<Robot>();

			if (RawData != null)
			{
				for (int i = 0; i < RawData.Count; i++)
				{
					robotsList.Add(new Robot(RawData[i]));
				}
			}

			return robotsList;
		}
    }
}
