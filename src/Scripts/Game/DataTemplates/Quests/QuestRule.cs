/*
 * One quest rule read from server data: id, type, target count, required and reward string lists,
 * done flag, progress and a localized title. Quest payloads build one rule per entry of their
 * rules list.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Helpers.Localization;
using System.Collections.Generic;

namespace Talnotor.DataTemplates.Quests
{
    public class QuestRule
    {
        public QuestRule()
        {
            Id = null;
            Type = null;
            Count = 0;
            Requires = new List<string>();
            Reward = new List<string>();
            Done = false;
            Progress = new QuestProgress();
        }

        public QuestRule(GSData data) : this()
        {
            Parse(data);
        }

        #region Fields
        protected IDictionary<string, object> titleDict;
        #endregion

        #region Properties
        /// Properties
        public string Id
        {
            get;
            protected set;
        }

        public string Type
        {
            get;
            protected set;
        }

        public int Count
        {
            get;
            protected set;
        }

        public List<string> Requires
        {
            get;
            protected set;
        }

        public List<string> Reward
        {
            get;
            protected set;
        }

        public bool Done
        {
            get;
            protected set;
        }

        public string Title
        {
            // The text comes from titleDict, with an "Id(Type)" string passed as the second
            // argument; for example, id "k1" and type "kill" give "k1(kill)".
            get { return LocalizerHelpers.BuildText(titleDict, string.Format("{0}({1})", Id, Type)); }
        }

        public QuestProgress Progress
        {
            get;
            protected set;
        }
        /// End of Properties
        #endregion

        #region Public interface
        /// Public interface
        public virtual void Parse(GSData data)
        {
            // Most fields reset on every Parse: a missing "count" gives 0 and a missing "done"
            // gives false. Progress is the exception, because it is parsed in place and keeps
            // earlier values for missing keys.
            Id = data.GetString("id");
            Type = data.GetString("type");
            Count = data.GetInt("count", 0);
            Requires = data.GetStringList("requires");
            Reward = data.GetStringList("reward");
            Done = data.GetBoolean("done", false);
            Progress.Parse(data.GetGSData("progress"));
            titleDict = data.GetGSData("title")?.BaseData;
        }
        /// End of public interface
        #endregion
    }
}
