/*
 * Parses a robot creation reply: the element and robot type numbers, which fall back to 1 and 4,
 * and the created robot when the data holds one.
 */
using GameSparks.Api.Responses;
using UnityEngine;
using Talnotor.DataTemplates;
using Talnotor;
using GameSparks.Core;

namespace Talnotor.Responses {
	public class CreateRobotResponse : TalnotorResponse<CreateRobotResponse> {

		public EElementType RobotElement;
		public ERobotType RobotType;
        public bool IsSuccess;
        public Robot RobotData;

		public CreateRobotResponse() {
            
		}

		protected override CreateRobotResponse ParseInner(GSData data) {
			base.ParseInner(data);

			var data_data = data.GetGSData("data");

			RobotElement = (EElementType)(data_data.GetNumber("element").HasValue ? (int)data_data.GetNumber("element").Value : 1);
			RobotType = (ERobotType)(data_data.GetNumber("type").HasValue ? (int)data_data.GetNumber("type").Value : 4);

            var robot = data_data.GetGSData("robot");

			// Success means only that a robot object came back; without one, RobotData is null.
			IsSuccess = robot != null;
			RobotData = robot == null ? null : new Robot(robot);
            

            return this;
		}
	}
}
