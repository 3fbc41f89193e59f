/*
 * Common quest payload: id, done flag, rules and sub-quests, plus the derived IsValid and
 * FinishedRules. Subclasses override Parse and call base.Parse first. The GSData constructor calls
 * the virtual Parse, so the lists must be created in the parameterless constructor before that.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Talnotor.DataTemplates.Quests
{
    public class QuestData
    {
        public List<QuestRule> Rules;
        public QuestData()
        {
            Id = null;
            Done = false;
            Rules = new List<QuestRule>();
            SubQuests = new List<Quest>();
        }

        public QuestData(GSData data) : this()
        {
            Parse(data);
        }

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Id); }
        }

        #region Properties
        /// Properties
        public string Id
        {
            get;
            protected set;
        }

        public bool Done
        {
            get;
            protected set;
        }

        public List<QuestRule> FinishedRules
        {
            // Builds a new filtered list on each access, so changing the result does not change
            // Rules.
            get { return Rules.Where(x => x.Done).ToList(); }
        }

        public List<Quest> SubQuests
        {
            get;
            protected set;
        }
        #endregion

        #region Public interface
        /// Public interface
        public virtual void Parse(GSData data)
        {
            Id = data.GetString("id");
            // A missing "done" keeps the current value instead of resetting it.
            Done = data.GetBoolean("done", Done);

            List<GSData> raw = data.GetGSDataList("rules");
            // Rules is cleared even when "rules" is absent, so such data leaves the list empty.
            Rules.Clear();
            if (raw != null)
            {
                raw.ForEach(x =>
                {
                    Rules.Add(new QuestRule(x));
                });
            }
        }
        /// End of public interface
        #endregion
    }
}
