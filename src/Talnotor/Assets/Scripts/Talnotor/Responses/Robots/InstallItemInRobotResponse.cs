/*
 * Parses the reply to installing an item into a robot into the robot, item and update ids plus a
 * success flag.
 */
using GameSparks.Api.Responses;
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor.Extensions.GSHelpers;
using GameSparks.Core;

namespace Talnotor.Responses {
	public class InstallItemInRobotResponse : TalnotorResponse<InstallItemInRobotResponse> {

        public string RobotId;
        public string ItemId;
        public string UpdateId;
        public bool IsSuccess;

		public InstallItemInRobotResponse() {
            
		}

		protected override InstallItemInRobotResponse ParseInner(GSData data) {
			base.ParseInner(data);

			var data_data = data.GetGSData("data");

            RobotId = data_data.GetString("robotId");
            ItemId = data_data.GetString("itemId");
            UpdateId = data_data.GetString("updateId");
            // A missing success value counts as failure, so IsSuccess is true only when the server
            // sends true.
            IsSuccess = data_data.GetBoolean("success").HasValue ? data_data.GetBoolean("success").Value : false;
            

            return this;
		}
	}
}
