/*
 * Builds a SAVE_BASE_POSITION event that sends the new base location as a basePosition object with
 * x and y numbers; the callback gets the parsed ChangeBaseLocationResponse.
 */
using Talnotor.Responses;
using System;
using UnityEngine;
using Talnotor.Responses.ProfileIcon;
using GameSparks.Core;

namespace Talnotor.Requests {
	public class ChangeBaseLocationRequest : TalnotorRequest<Talnotor.Responses.ChangeBaseLocationResponse> {
		public ChangeBaseLocationRequest(Vector2d newLocation, Action<Talnotor.Responses.ChangeBaseLocationResponse> callback) : base("SAVE_BASE_POSITION", callback) {
request.SetEventAttribute("basePosition", new GSRequestData().AddNumber("x",newLocation.x).AddNumber("y",newLocation.y));
		}
	}
}
