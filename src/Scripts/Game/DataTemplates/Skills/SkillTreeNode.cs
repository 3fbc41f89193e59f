/*
 * One node of a skill tree: the skill it stands for, the minimum robot level, a lock state and its
 * prerequisites. Parse only stores the raw "requires" list. UpdateRequirements turns it into
 * SkillTreeNodeRequirement objects later, once the parent tree holds every node they may
 * reference.
 */
using GameSparks.Core;
using Talnotor.Extensions.GSHelpers;
using System.Collections.Generic;

namespace Talnotor.DataTemplates.Skills
{
    public class SkillTreeNode : BaseData
    {
        /// <summary>
        /// Raw requirement data, kept between Parse and UpdateRequirements. When it is null,
        /// UpdateRequirements skips the rebuild.
        /// </summary>
        protected List<GSData> requirements = new List<GSData>();

        public SkillTreeNode()
        {
            Skill = null;
            // -1 and locked are the values kept when the data leaves out "minLvl" or "state".
            RequiredLevel = -1;
            State = ESkillState.locked;
            ParentTree = null;
            Requires = new List<SkillTreeNodeRequirement>();
        }

        #region Properties
        public RobotSkill Skill
        {
            get;
            protected set;
        }

        public int RequiredLevel
        {
            get;
            protected set;
        }

        public string SkillId
        {
            get { return Skill == null ? null : Skill.Id; }
        }

        public int SkillLevel
        {
            get { return Skill == null ? 0 : Skill.Level; }
        }

        public ESkillState State
        {
            get;
            protected set;
        }

        public SkillTree ParentTree
        {
            get;
            protected set;
        }

        public List<SkillTreeNodeRequirement> Requires
        {
            get;
            protected set;
        }
        /// End of properties
        #endregion

        #region Public interface
        public static SkillTreeNode Create(GSData data, SkillTree tree)
        {
            return new SkillTreeNode().Parse(data, tree);
        }

        public virtual SkillTreeNode Parse(GSData data, SkillTree tree)
        {
            ParentTree = tree;
            // A skill the robot owns is reused from the tree; otherwise one is built from the
            // node's own "skill" object.
            Skill = ParentTree.GetSkill(data.GetString("skillId"));
            if (Skill == null)
            {
                Skill = RobotSkill.Create(data.GetGSData("skill"));
            }

            RequiredLevel = data.GetInt("minLvl", RequiredLevel);
            // The stored integer is cast straight to ESkillState.
            State = (ESkillState)data.GetInt("state", (int)State);

            requirements = data.GetGSDataList("requires");
            return this;
        }

        public void Update(GSData data)
        {
            Parse(data, ParentTree);
        }

        public void Update(SkillTreeNode data)
        {
            if (data != null)
            {
                Skill = data.Skill;
                RequiredLevel = data.RequiredLevel;
                State = data.State;
                // Takes over the other node's Requires list object itself, which
                // UpdateRequirements later clears and refills.
                Requires = data.Requires;
                requirements = data.requirements;
            }
        }

        public void UpdateRequirements()
        {
            if (requirements != null)
            {
                // With a null raw list the previous Requires stay; otherwise the list is rebuilt
                // from scratch.
                Requires.Clear();
                requirements.ForEach(x =>
                {
                    SkillTreeNodeRequirement requirement = SkillTreeNodeRequirement.Create(x, ParentTree);
                    Requires.Add(requirement);
                });
            }
        }
        /// End of public interface
        #endregion
    }
}
