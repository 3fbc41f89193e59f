// Names are the server's skill ids ("SK_*").
public enum ESkillTreeNodeId
{
    None,
    SK_Might,
    SK_CounterPartFireArmour
}

public enum ENodeVerticalAlignment
{
    Middle
}
