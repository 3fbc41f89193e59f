/*
 * Holds a robot skill's id, name, type and level in one string-keyed dictionary and fills them
 * from GameSparks data. Create builds a blank skill and runs Parse on it. Parse and Copy both
 * return the same instance, so calls can be chained, and subclasses can override either one.
 */
using Talnotor.DataTemplates.Battle;
using Talnotor.Extensions.GSHelpers;
using Talnotor.Helpers;
using System;
using System.Collections.Generic;
using GameSparks.Core;
using UnityEngine;

namespace Talnotor.DataTemplates.Skills
{
    public class RobotSkill : BaseData
    {
        /// <summary>
        /// Backing store for every property. Each getter reads its key with the dictionary indexer,
        /// which throws KeyNotFoundException when the key is absent, so every key must be seeded
        /// before any read.
        /// </summary>
        protected Dictionary<string, object> props = new Dictionary<string, object>();

        /// <summary>
        /// Seeds all four keys ("id", "name", "skillType", "sl") so the getters never meet a
        /// missing key.
        /// </summary>
        public RobotSkill()
        {
            Id = null;
            Name = null;
            SkillType = ESkillType.Unknown;
            Level = 0;
        }

        #region ISkill

        public string Id
        {
            get
            {
                return props["id"] as string;
            }
            protected set
            {
                props["id"] = value;
            }
        }

        public string Name
        {
            get
            {
                return props["name"] as string;
            }
            protected set
            {
                props["name"] = value;
            }
        }

        public ESkillType SkillType
        {
            get
            {
                return (ESkillType)props["skillType"];
            }
            protected set
            {
                props["skillType"] = value;
            }
        }

        public int Level
        {
            get
            {
                return (int)props["sl"];
            }
            protected set
            {
                props["sl"] = value;
            }
        }
        #endregion

        public static RobotSkill Create( GSData data )
        {
            return new RobotSkill().Parse(data );
        }

        public virtual RobotSkill Parse( GSData data )
        {
            if( data != null )
            {
                var d = data.GetString( "id" );
                var s = data.GetString( "skillId" );
                // Prefers "id" and falls back to "skillId" when "id" is empty; for example, id ""
                // with skillId "laser" gives Id "laser".
                Id = !d.IsEmpty() ? d : s;
                Name = null;
                try
                {
                    // Matching ignores case. Any exception thrown while reading or parsing the
                    // name is logged, and SkillType keeps its previous value.
                    SkillType = (ESkillType)Enum.Parse( typeof( ESkillType ), data.GetString( "skillType" ).ToLower(), true );
                }
                catch( Exception e )
                {
                    Debug.LogError( e.Message );
                }
                // The current Level, which is 0 after the constructor, is passed as GetInt's
                // second argument.
                Level = data.GetInt( "sl", Level );
            }
            return this;
        }

        public virtual RobotSkill Copy( RobotSkill src )
        {
            if( src != null )
            {
                // Overwrites the keys present in src and keeps any other keys already here; the
                // values are assigned, not cloned.
                foreach( var p in src.props )
                {
                    props[p.Key] = p.Value;
                }
            }
            return this;
        }
    }
}
