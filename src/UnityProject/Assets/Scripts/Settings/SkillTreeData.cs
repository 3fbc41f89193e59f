/*
 * Asset describing one skill tree for an element and robot type, whose nodes each pair an id with
 * a vertical alignment. Nodes are looked up by id string, or by an enum whose member name is that
 * string.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Talnotor.DataTemplates;

#region ScriptableObject

[CreateAssetMenu(fileName = ("SkillTree_Element_Type"), menuName = "Create skill tree asset")]
public class SkillTreeData : ScriptableObject
{
    [Serializable]
    public class SkillNodeData
    {
		public ENodeVerticalAlignment NodeAlign;
		public string NodeId;
    }

    public EElementType TreeElement;
    public ERobotType TreeType;
	
	[HideInInspector]
	public List<SkillNodeData> Nodes = new List<SkillNodeData>();

    public SkillNodeData GetNodeData(string nodeId)
    {
        // Returns the first node whose id matches exactly, or null if none does.
        return Nodes.Find((x) => x.NodeId.Equals(nodeId));
    }

    public SkillNodeData GetNodeData(ESkillTreeNodeId nodeId)
    {
        // ToString gives the enum member's name, so NodeId must spell it with the same case.
        return GetNodeData(nodeId.ToString());
    }

}
#endregion
