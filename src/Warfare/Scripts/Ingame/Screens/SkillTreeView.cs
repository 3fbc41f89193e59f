using System;
using Talnotor.DataTemplates.Skills;
using UnityEngine;

// The robot's skill tree in RobotProfileScreen; a later job draws the nodes.
public class SkillTreeView : MonoBehaviour
{
    public Action<SkillTreeNode> OnSkillSelected;

    public void InitFrom(int robotLevel, SkillTree tree)
    {
    }

    public void SetInteractive(bool value)
    {
    }
}
