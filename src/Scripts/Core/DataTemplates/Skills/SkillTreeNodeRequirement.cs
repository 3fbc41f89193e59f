/*
 * Describes one prerequisite of a skill tree node: another node of the same tree and the level it
 * must reach. Create makes an instance and fills it from server data, finding the referenced node
 * through SkillTree.GetNode, so the tree's node map must already hold that node.
 */
using GameSparks.Core;

namespace Talnotor.DataTemplates.Skills
{
    public class SkillTreeNodeRequirement
    {
        public SkillTreeNodeRequirement()
        {
            RequiredSkill = null;
            RequiredLevel = 0;
        }

        #region Properties
        /// Properties
        public SkillTreeNode RequiredSkill
        {
            get;
            protected set;
        }

        public int RequiredLevel
        {
            get;
            private set;
        }
        #endregion

        #region Public interface
        /// Public interface
        public static SkillTreeNodeRequirement Create(GSData data, SkillTree tree)
        {
            return new SkillTreeNodeRequirement().Parse(data, tree);
        }

        /// <summary>
        /// Null data or a null tree leaves RequiredSkill null and RequiredLevel 0. An id that is
        /// not in the tree also gives a null RequiredSkill, and a missing "sl" keeps the current
        /// level.
        /// </summary>
        public virtual SkillTreeNodeRequirement Parse(GSData data, SkillTree tree)
        {
            if (data != null && tree != null)
            {
                RequiredSkill = tree.GetNode(data.GetString("skillId"));
                RequiredLevel = (!data.GetInt("sl").HasValue) ? RequiredLevel : data.GetInt("sl").Value;
            }
            return this;
        }
        /// End of public interface
        #endregion
    }
}
