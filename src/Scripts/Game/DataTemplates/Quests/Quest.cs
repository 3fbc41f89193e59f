/*
 * Generic quest record read from server data: id, type, localized title and description, progress
 * and a done flag. Parse picks the type-specific payload by Type, PortalQuestData for "portal" and
 * MedallionQuestData for "medallion", and Rules reads through to that payload. A portal payload
 * can in turn hold a medallion Quest as its sub-quest.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Helpers.Localization;
using System.Collections.Generic;
using UnityEngine;

namespace Talnotor.DataTemplates.Quests
{
    public class Quest
    {
        public Quest()
        {
            Id = null;
            Type = null;
            Progress = new QuestProgress();
            Done = false;
            Data = null;
        }

        public Quest(GSData data) : this()
        {
            Parse(data);
        }

        #region Fields
        protected IDictionary<string, object> titleDict;
        protected IDictionary<string, object> dscrDict;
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

        public string Title
        {
            get { return LocalizerHelpers.BuildText(titleDict, Type); }
        }

        public string Description
        {
            get { return LocalizerHelpers.BuildText(dscrDict, string.Empty); }
        }

        public QuestProgress Progress
        {
            get;
            protected set;
        }

        public bool Done
        {
            get;
            protected set;
        }

        public List<QuestRule> Rules
        {
            // Without a payload, a new empty list is returned on each call, so items added to it
            // are lost.
            get { return Data == null ? new List<QuestRule>() : Data.Rules; }
        }

        public QuestData Data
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
            // Null data leaves every property as it was; for example, a fresh Quest keeps Progress
            // at 0 of 1.
            if (data == null)
            {
                return;
            }

            Id = data.GetString("id");
            Type = data.GetString("type");

            titleDict = data.GetGSData("title")?.BaseData;
            dscrDict = data.GetGSData("description")?.BaseData;

            // Progress is parsed in place, so the same QuestProgress object is kept across parses.
            Progress.Parse(data.GetGSData("progress"));
            Done = data.GetBoolean("done", false);

            GSData questData = data.GetGSData("data");
            // Any other type leaves Data unchanged: null on a fresh quest, or the payload from an
            // earlier Parse.
            switch (Type)
            {
                case "portal":
                    Data = new PortalQuestData(questData);
                    break;

                case "medallion":
                    Data = new MedallionQuestData(questData);
                    break;
            }
        }
        /// End of public interface
        #endregion
    }
}
