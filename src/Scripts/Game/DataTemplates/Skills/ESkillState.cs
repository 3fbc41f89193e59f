namespace Talnotor.DataTemplates.Skills
{
    // A skill tree node's int "state".
    public enum ESkillState
    {
        locked = 0,
        opened = 1
    }
}
