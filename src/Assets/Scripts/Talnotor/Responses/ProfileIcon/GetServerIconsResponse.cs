/*
 * Parses the server's profile icon list, turning each entry of the data list into one
 * ProfileIconData, in order.
 */
using GameSparks.Api.Responses;
using Talnotor.DataTemplates;
using Talnotor.DataTemplates.ProfileIcon;
using Talnotor.Manager;
using System.Collections.Generic;
using UnityEngine;
using GameSparks.Core;
namespace Talnotor.Responses.ProfileIcon {
	public class GetServerIconsResponse : TalnotorResponse<GetServerIconsResponse> {
		public List<ProfileIconData> Icons = new List<ProfileIconData>();

        
		public GetServerIconsResponse() {
            
		}

		protected override GetServerIconsResponse ParseInner(GSData data) {
			base.ParseInner(data);


            var data_child = data.GetGSDataList("data");

            // Icons is cleared first, so after parsing it holds only the icons from this reply.
            Icons.Clear();

            data_child.ForEach(x => {
                Icons.Add(new ProfileIconData(x));
            });

            return this;
		}
	}
}
