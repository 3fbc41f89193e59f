namespace Talnotor.DataTemplates.Battle
{
    // Names are the server's effect target strings.
    public enum EEffectTarget
    {
        ally,
        enemy,
        self,
        caster,
        any,
        allAllies,
        allEnemies,
        rndAlly,
        rndEnemy,
        deadAlly,
        deadEnemy,
        trgSuperNova
    }
}
