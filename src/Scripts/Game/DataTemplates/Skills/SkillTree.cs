/*
 * Skill tree of one robot: a map of nodes by skill id, plus the robot's own skills by id. Update
 * requests the tree for Owner.Id, and the reply goes through OnUpdate to Parse. Parse rebuilds the
 * owned-skill map, merges the parsed nodes into Nodes and then resolves each node's requirements.
 * OnUpdated fires after every reply, and the optional callback fires after that.
 */
using GameSparks.Core;
using Talnotor.Extensions;
using Talnotor.Requests;
using Talnotor.Responses;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talnotor.DataTemplates.Skills
{
    public class SkillTree : BaseData
    {
        public SkillTree(Robot owner)
        {
            Owner = owner;

            ownerSkills = new Dictionary<string, RobotSkill>();
            Nodes = new Dictionary<string, SkillTreeNode>();
        }

        #region Fields
        /// <summary>
        /// Filled from Owner.Skills on each Parse, so nodes can reuse the robot's own RobotSkill
        /// objects.
        /// </summary>
        protected Dictionary<string, RobotSkill> ownerSkills;

        public Action<SkillTree> OnUpdated;
        #endregion

        #region Properties
        /// Properties
        public Robot Owner
        {
            get;
            private set;
        }

        public Dictionary<string, SkillTreeNode> Nodes
        {
            get;
            protected set;
        }

        public bool IsValid
        {
            get;
            protected set;
        }
        /// End of properties
        #endregion

        #region Public interface
        /// Public interface
        public virtual SkillTree Parse(IEnumerable<GSData> data)
        {
            // Only a List<GSData> is accepted. Any other sequence, or null, leaves IsValid false
            // and the nodes untouched.
            List<GSData> nodes = data as List<GSData>;
            IsValid = false;

            if (nodes != null)
            {
                // Owned skills must be loaded before nodes are created, because
                // SkillTreeNode.Parse looks them up through GetSkill.
                UpdateSkills();

                Dictionary<string, SkillTreeNode> parsedNodes = new Dictionary<string, SkillTreeNode>();
                foreach (GSData rawdataNode in nodes)
                {
                    SkillTreeNode parsedNode = SkillTreeNode.Create(rawdataNode, this);

                    // Dictionary.Add throws on a repeated skill id within one reply, which ends
                    // the parse with IsValid false.
                    parsedNodes.Add(parsedNode.SkillId, parsedNode);
                    if (Nodes.ContainsKey(parsedNode.SkillId))
                    {
                        // Existing node objects are updated in place, so references to them held
                        // elsewhere stay current.
                        Nodes[parsedNode.SkillId].Update(parsedNode);
                    }
                    else
                    {
                        Nodes.Add(parsedNode.SkillId, parsedNode);
                    }
                }

                // Nodes missing from the reply are dropped; for example, old {a, b} and reply {b,
                // c} give {b, c}.
                Nodes = Nodes.Where(x => parsedNodes.ContainsKey(x.Value.SkillId)).ToDictionary(x => x.Key, y => y.Value);
                // Requirements are resolved only after every node is in Nodes, so a requirement
                // may point at a node that comes later in the reply.
                UpdateNodeDependencies();
                IsValid = true;
            }

            return this;
        }

        public RobotSkill GetSkill(string skillId)
        {
            return (ownerSkills.ContainsKey(skillId)) ? ownerSkills[skillId] : null;
        }

        public SkillTreeNode GetNode(string skillId)
        {
            return (Nodes.ContainsKey(skillId)) ? Nodes[skillId] : null;
        }

        public void Update(Action<SkillTree> callback = null)
        {
            if (Owner != null)
            {
                new GetSkillTreeRequest(Owner.Id, new Action<GetSkillTreeResponse>(x =>
                {
                    OnUpdate(x);
                    callback.SafeInvoke(this);
                })).SendRequest();
            }
        }
        /// End of public interface
        #endregion

        #region Callbacks
        /// Callbacks
        private void OnUpdate(GetSkillTreeResponse response)
        {
            if (response.RawSkillTree != null)
            {
                Parse(response.RawSkillTree);
            }

            // Fires even when the reply carried no tree.
            OnUpdated.SafeInvoke(this);
        }
        /// End of callbacks
        #endregion

        #region Inner code
        private void UpdateSkills()
        {
            ownerSkills.Clear();
            Owner.Skills.ForEach(skill =>
            {
                if (ownerSkills.ContainsKey(skill.Id))
                {
                    // The first skill with a given id is kept, and later duplicates are only
                    // logged.
                    UnityEngine.Debug.LogError(string.Format("Duplicated skills {0}. Robot that caused assertion : {1}", skill.Id, Owner.Id));
                }
                else
                {
                    ownerSkills.Add(skill.Id, skill);
                }
            });
        }

        private void UpdateNodeDependencies()
        {
            foreach (var item in Nodes)
            {
                if (item.Value != null)
                {
                    item.Value.UpdateRequirements();
                }
            }
        }
        /// End of inner code
        #endregion
    }
}
