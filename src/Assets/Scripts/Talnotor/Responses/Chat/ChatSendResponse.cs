/*
 * Parses the reply to sending a chat message: after the shared server time and maintenance fields
 * are read, the data object becomes a single ChatMessage.
 */
using GameSparks.Api.Responses;
using Talnotor.DataTemplates.Chat;
using UnityEngine;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses.Chat {
	public class ChatSendResponse : TalnotorResponse<ChatSendResponse> {

			public ChatMessage msg;
        

		public ChatSendResponse() {
            
		}

		protected override ChatSendResponse ParseInner(GSData data) {
			base.ParseInner(data);


			msg = new ChatMessage(data.GetGSData("data"));

            return this;
		}
	}
}
