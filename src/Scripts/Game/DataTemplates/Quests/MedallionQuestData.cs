/*
 * Quest payload for medallion quests. On top of the common quest data it records whether the
 * medallion is assembled, which pieces are collected and how many pieces there are. Parse runs
 * through the Parse call in the base constructor.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using System.Collections.Generic;

namespace Talnotor.DataTemplates.Quests
{
    public class MedallionQuestData : QuestData
    {
        public MedallionQuestData(GSData data) : base(data)
        {
        }

        #region Properties
        /// Properties
        public List<string> CollectedPieces
        {
            get;
            protected set;
        }

        public int TotalPiecesCount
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

            // Done here comes from "assembled" and overrides the "done" value that base.Parse
            // read.
            Done = data.GetBoolean("assembled", false);
            CollectedPieces = data.GetStringList("pieces");
            TotalPiecesCount = data.GetInt("pieceCount", 0);

            //Rules
            List<GSData> raw = data.GetGSData("settings")?.GetGSDataList("rules");
            // Rules under "settings" replace the top-level ones only when present; otherwise the
            // rules read by base.Parse stay.
            if (raw != null)
            {
                Rules.Clear();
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
