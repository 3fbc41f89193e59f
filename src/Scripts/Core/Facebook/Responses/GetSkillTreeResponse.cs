/*
 * Keeps the "data" list of the skill-tree reply as raw GSData without parsing it, so consumers
 * read the entries themselves.
 */
using System.Collections.Generic;
using GameSparks.Core;
using Talnotor.DataTemplates;

namespace Talnotor.Responses
{
	public class GetSkillTreeResponse : TalnotorResponse<GetSkillTreeResponse>
	{
		public List<GSData> RawSkillTree { get; protected set; }

		public GetSkillTreeResponse()
		{
		}

		protected override GetSkillTreeResponse ParseInner (GameSparks.Core.GSData data)
		{
		    base.ParseInner(data);

			RawSkillTree = data.GetGSDataList("data");

		    return this;
		}

	}
}
