/*
 * InitFrom destroys the buttons of the previous build, then instantiates one prefab button per
 * tree node, titled with the localized skill name and level and, for locked nodes, the reason.
 * Each button passes its node to OnSkillSelected. SetInteractive sets all current buttons and is
 * remembered for later builds.
 */
using System;
using System.Collections.Generic;
using Talnotor.DataTemplates.Skills;
using Talnotor.Extensions;
using UnityEngine;
using UnityEngine.UI;

// The robot's skill tree in RobotProfileScreen: a node per skill with its level and state; a click selects it.
public class SkillTreeView : MonoBehaviour
{
    public Action<SkillTreeNode> OnSkillSelected;

    [SerializeField]
    private Transform nodesRoot;
    [SerializeField]
    private Button nodePrefab;

    private List<Button> nodes = new List<Button>();
    private bool isInteractive = true;

    public void InitFrom(int robotLevel, SkillTree tree)
    {
        foreach (Button node in nodes)
        {
            Destroy(node.gameObject);
        }
        nodes.Clear();

        foreach (SkillTreeNode node in tree.Nodes.Values)
        {
            Button button = Instantiate(nodePrefab, nodesRoot, false);
            button.name = node.SkillId;
            string title = string.Format("{0} {1}", LocalizationManager.GetLocalizedString(string.Format("skill.{0}.name", node.SkillId.ToLower())), node.SkillLevel);
            if (node.State == ESkillState.locked)
            {
                // A locked node shows its required level while the robot is below it, and
                // otherwise just "locked". For example, robot level 3 with required level 5 gives
                // " (level 5)".
                title += robotLevel < node.RequiredLevel ? " (level " + node.RequiredLevel + ")" : " (locked)";
            }
            button.GetComponentInChildren<Text>().text = title;
            button.interactable = isInteractive;
            SkillTreeNode selected = node;
            button.onClick.AddListener(() => OnSkillSelected.SafeInvoke(selected));
            nodes.Add(button);
        }
    }

    public void SetInteractive(bool value)
    {
        isInteractive = value;
        nodes.ForEach(x => x.interactable = value);
    }
}
