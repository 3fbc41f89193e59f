/*
 * Registry of skill tree assets and of vertical offsets per node alignment. Trees are found by
 * element and robot type, and offsets by alignment.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Talnotor.DataTemplates;

[CreateAssetMenu(fileName = ("SkillTreeSettings"), menuName = "Create skill tree settings asset")]
public class SkillTreeSettings : ScriptableObject
{
	[Serializable]
	public class VerticalOffset
	{
		public ENodeVerticalAlignment OffsetType;
		public float OffsetValue;
	}

	[SerializeField]
	protected List<VerticalOffset> offsets = new List<VerticalOffset>();

	[SerializeField]
	protected List<SkillTreeData> skillTrees = new List<SkillTreeData>();

	public SkillTreeData GetSkillTree(EElementType element, ERobotType type)
    {
        return skillTrees.Find((SkillTreeData x) => 
        {
            // Null list entries are skipped; the first tree matching both values wins, and null is
            // returned if none does.
            if (x != null && x.TreeType == type && x.TreeElement == element)
                return true;
            else
                return false;
        });
    }
	
	public float GetVOffset(ENodeVerticalAlignment align)
	{
		// The first entry for the alignment is used; an alignment with no entry gets an offset of
		// 0.
		var item = offsets.Find((x) => { return x.OffsetType == align; });
		if (item != null)
			return item.OffsetValue;
		return 0;
	}
}
