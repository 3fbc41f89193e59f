/*
 * Parses a chat log reply by turning each entry of the data list into a ChatMessage, appended to
 * Messages in the order the server lists them.
 */
using GameSparks.Api.Responses;
using Talnotor.DataTemplates.Chat;
using UnityEngine;
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses.Chat {
	public class GetChatLogResponse : TalnotorResponse<GetChatLogResponse> {

        public List<ChatMessage> Messages = new List<ChatMessage>();
        
		public GetChatLogResponse() { }

		protected override GetChatLogResponse ParseInner( GSData data )
		{
			base.ParseInner( data );

            var data_list = data.GetGSDataList("data");
            foreach (GSData x in data_list) {
                // Null entries are skipped rather than turned into messages, so Messages may be
                // shorter than the list.
                if (x == null)
                    continue;
                Messages.Add(new ChatMessage(x));
            }

            


			return this;
		}
	}
}
