/*
 * Plain counters that Clear and Copy always set together, field by field.
 */
namespace Talnotor.DataTemplates.Battle
{
    // Live and destroyed robots on each side, counted by BattleData to tell whether a skill has targets.
    public class CRobotsCount
    {
        public int CountAlly;
        public int CountAllyForCharge;
        public int CountDeadAlly;
        public int CountDeadAllyForCharge;
        public int CountEnemy;
        public int CountEnemyForCharge;
        public int CountDeadEnemy;
        public int CountTarget;

        public void Clear()
        {
            // Copying from a fresh instance zeroes every field without a second list; a new field
            // must also be added to Copy, or Clear will leave it.
            Copy(new CRobotsCount());
        }

        public void Copy(CRobotsCount other)
        {
            CountAlly = other.CountAlly;
            CountAllyForCharge = other.CountAllyForCharge;
            CountDeadAlly = other.CountDeadAlly;
            CountDeadAllyForCharge = other.CountDeadAllyForCharge;
            CountEnemy = other.CountEnemy;
            CountEnemyForCharge = other.CountEnemyForCharge;
            CountDeadEnemy = other.CountDeadEnemy;
            CountTarget = other.CountTarget;
        }
    }
}
