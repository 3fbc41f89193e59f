namespace Talnotor.DataTemplates.Battle
{
    // Names are the server's skill type strings.
    public enum ESkillType
    {
        Unknown = 0,
        baseAttack,
        active,
        activeDefence,
        spell,
        ability,
        passiveAttack,
        passiveDefence
    }
}
