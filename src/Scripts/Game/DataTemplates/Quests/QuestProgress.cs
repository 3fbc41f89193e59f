/*
 * Numeric progress of a quest or rule, given as a value against a maximum, with Progress as their
 * ratio. Keys missing from the data keep their earlier values.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;

namespace Talnotor.DataTemplates.Quests
{
    public class QuestProgress
    {
        public QuestProgress()
        {
            Value = 0;
            Max = 1;
        }

        public QuestProgress(GSData data) : this()
        {
            Parse(data);
        }

        #region Properties
        /// Properties
        public float Value
        {
            get;
            protected set;
        }

        public float Max
        {
            get;
            protected set;
        }

        public float Progress
        {
            // Example: value 3 and max 4 give 0.75, and the defaults give 0. A max of 0 gives
            // infinity or NaN under float division rather than an exception.
            get { return Value / Max; }
        }
        /// End of Properties
        #endregion

        #region Public interface
        /// Public interface
        public virtual void Parse(GSData data)
        {
            Value = data.GetFloat("value", Value);
            Max = data.GetFloat("max", Max);
        }
        /// End of public interface
        #endregion
    }
}
