/*
 * Parses the reply to removing an item from a robot into the robot id, the type of the removed
 * item and a success flag.
 */
using GameSparks.Api.Responses;
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor.Extensions.GSHelpers;
using GameSparks.Core;

namespace Talnotor.Responses {
	public class RemoveItemFromRobotResponse : TalnotorResponse<RemoveItemFromRobotResponse> {

        public string RobotId;
        public EItemType ItemType;
        public bool IsSuccess;

		public RemoveItemFromRobotResponse() {
            
		}

		protected override RemoveItemFromRobotResponse ParseInner(GSData data) {
			base.ParseInner(data);

			var data_data = data.GetGSData("data");
            
            RobotId = data_data.GetString("robotId");
            // An absent item type falls back to 0 cast to EItemType, and an absent success value
            // reads as false.
            ItemType =  (EItemType)(data_data.GetNumber("itemType").HasValue ? (int)data_data.GetNumber("itemType").Value : 0);
            IsSuccess = data_data.GetBoolean("success").HasValue ? data_data.GetBoolean("success").Value : false;
            

            return this;
		}
	}
}
