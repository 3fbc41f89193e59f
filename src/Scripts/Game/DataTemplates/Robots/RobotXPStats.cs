/*
 * Experience state of one robot: level, XP, the XP bounds of the current level, skill points and a
 * level-up flag. Update requests the stats for the owner robot's Id and runs the reply through
 * Parse. Parse raises OnLevelUp when it sees a level-up, except on the very first Parse.
 */
using GameSparks.Core;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Requests.Robots;
using Talnotor.Responses.Robots;
using System;
using UnityEngine;

namespace Talnotor.DataTemplates.Robots
{
    public class RobotXPStats : BaseData
    {
        public Action OnLevelUp;
        private Robot owner;

        //Проводилась ли инициализация
        private bool initialized;

        public RobotXPStats(Robot ownerRef)
        {
            owner = ownerRef;
            initialized = false;
        }

        public int Level
        {
            get;
            private set;
        }

        public int XP
        {
            get;
            private set;
        }

        public int XPPrev
        {
            get;
            private set;
        }

        public int XPNext
        {
            get;
            private set;
        }

        public bool LevelUp
        {
            get;
            private set;
        }

        //Количество оставшихся для распределения очков навыков
        public int SP
        {
            get;
            private set;
        }

        public virtual RobotXPStats Parse(GSData rawXPStats)
        {
            if (rawXPStats != null)
            {
                //Получаем начальное значение уровня
                int levelTemp = rawXPStats.GetInt("level", 1);

                // A missing "xp" keeps the current XP, while the other values fall back to fixed
                // defaults.
                XP = rawXPStats.GetInt("xp", XP);
                XPPrev = rawXPStats.GetInt("xpPrev", 0);
                XPNext = rawXPStats.GetInt("xpNext", 0);

                //Уровень поднят, если сервер это сообщил или уровень изменился
                LevelUp = rawXPStats.GetBoolean("lvlUp", false) || levelTemp != Level;

                // Level is assigned only after LevelUp is computed, because the comparison needs
                // the old Level; for example, old 3 and new 4 give true.
                Level = levelTemp;

                // Level starts at 0, so on the first Parse any other level counts as a change. The
                // initialized flag keeps that first change from firing OnLevelUp.
                if (LevelUp && initialized)
                {
                    OnLevelUp.SafeInvoke();
                }

                //После первоначальной инициализации OnLevelUp работает как обычный ивент
                initialized = true;

                // SP is set after OnLevelUp runs, so its handlers still see the previous SP.
                SP = rawXPStats.GetInt("sp", 0);
            }

            return this;
        }

        public void Update(Action<RobotXPStats> onUpdate)
        {
            if (owner != null)
            {
                new GetXPStats(owner.Id, new Action<GetXPStatsResponse>(x =>
                {
                    onUpdate.SafeInvoke(Parse(x.Response));
                })).SendRequest();
            }
            else
            {
                // Without an owner, no request is sent and onUpdate is never called.
                Debug.LogError("<color=yellow>[RobotXPStats]</color> Updtating xp stats of unknown robot!!!");
            }
        }
    }
}
