/*
 * Quest payload for portal quests. It reads whether the portal is active and turns an optional
 * nested "medallion" object into a sub-quest.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.DataTemplates.Quests
{
    public class PortalQuestData : QuestData
    {
        public PortalQuestData()
        {
            Activated = false;
        }

        public PortalQuestData(GSData data) : this()
        {
            Parse(data);
        }

        #region Properties
        /// Properties
        public bool Activated
        {
            get;
            protected set;
        }
        #endregion

        #region Public interface
        /// Public interface
        public override void Parse(GSData data)
        {
            base.Parse(data);

            Activated = data.GetBoolean("active", false);
            // SubQuests is rebuilt on every Parse, so a reply without "medallion" leaves it empty.
            SubQuests.Clear();

            Quest medallionQ = data.GetGSData("medallion") != null ? new Quest(data.GetGSData("medallion")) : null;
            if (medallionQ != null)
            {
                SubQuests.Add(medallionQ);
                string id = medallionQ.Id;
                // The rule with the same id as the medallion quest is removed, so that quest shows
                // up only as a sub-quest and not also as a rule.
                Rules.RemoveAll(x => { return x.Id.Equals(id); });
            }
        }
        /// End of public interface
        #endregion
    }
}
