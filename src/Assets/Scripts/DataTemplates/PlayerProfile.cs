/*
 * Holds a player's profile as read from GameSparks data: game level, win and loss counts, XP
 * bounds around the current level, robot and auxiliary specializations, and a first-robot flag.
 * Parse(GSData) runs the base parse and then fills these fields, using defaults when a section is
 * missing. A second Parse overload builds a minimal profile from a match participant. Update asks
 * GameSparksManager for this player's info by Id and re-parses the first raw profile before
 * calling back.
 */
using System;
using GameSparks.Core;
using UnityEngine;
using Talnotor.Extensions;
using Talnotor.Extensions.GSHelpers;
using GameSparks.Api.Messages;
using System.Collections.Generic;

namespace Talnotor.DataTemplates
{
    public class PlayerProfile : BasePlayerProfile
    {
        public BasePlayerProfile.ProfileIcon IconInfo;

        public int GameLevel { get; private set; }

        public int Won { get; private set; }
        public int Lost { get; private set; }
        public int XPGained { get; private set; }
        public int XPPrevLevel { get; private set; }
        public int XPNextLevel { get; private set; }

        public ERobotSpecializationType RobotSpecialization { get; private set; }
        public EPlayerSpecializationType AuxiliarySpecialization { get; private set; }

        public bool firstRootCatched { get; protected set; }

        public PlayerProfile()
        {
            this.XPGained = 0;
            this.firstRootCatched = false;
        }

        /// <summary>
        /// The base constructor receives the data first, and then this class's Parse override is
        /// called.
        /// </summary>
        public PlayerProfile(GSData data) : base(data)
        {
            this.Parse(data);
        }

        public override string ToString()
        {
            return string.Format("[PlayerProfile: Id={0}, VisibleName={1}, Level={2}, Icon={3}, Online={4}, GameLevel={5}, Won={6}, Lost={7}, RobotSpecialization={8}, AuxiliarySpecialisation={9}]", 
                                  Id, VisibleName, Level, Icon, Online, GameLevel, Won, Lost, RobotSpecialization, AuxiliarySpecialization);
        }

        /// <summary>
        /// With no "gameLevel", the level defaults to 1. A missing "battles" section gives 0 wins
        /// and 0 losses, and losses are read from the key "lose". A missing "xpStats" section sets
        /// all three XP values to 0.
        /// </summary>
        public override void Parse(GSData data)
        {
            base.Parse(data);

            this.GameLevel = GSHelper.GetInt(data, "gameLevel", 1);
            GSData battles = data.GetGSData("battles");
            this.Won = battles == null ? 0 : GSHelper.GetInt(battles, "won", 0);
            this.Lost = battles == null ? 0 : GSHelper.GetInt(battles, "lose", 0);

            this.XPPrevLevel = data.GetGSData("xpStats") == null ? 0 : GSHelper.GetInt(data.GetGSData("xpStats"), "xpPrev", 0);
            this.XPGained = data.GetGSData("xpStats") == null ? 0 : GSHelper.GetInt(data.GetGSData("xpStats"), "xp", 0);
            this.XPNextLevel = data.GetGSData("xpStats") == null ? 0 : GSHelper.GetInt(data.GetGSData("xpStats"), "xpNext", 0);

            var specData = data.GetGSData("speciality");

            if (specData != null)
            {
                // The ?? operator substitutes Unknown for each key missing inside an existing
                // "speciality" section.
                RobotSpecialization = (ERobotSpecializationType)(specData.GetInt("robot") ?? (int)ERobotSpecializationType.Unknown);
                AuxiliarySpecialization = (EPlayerSpecializationType)(specData.GetInt("auxiliary") ?? (int)EPlayerSpecializationType.Unknown);
            }
            else
            {
                this.RobotSpecialization = ERobotSpecializationType.Unknown;
                this.AuxiliarySpecialization = EPlayerSpecializationType.Unknown;
            }

            var firstRobotData = data.GetGSData("firstRobot");
            // True only when a "firstRobot" section exists and its "catched" flag is true.
            this.firstRootCatched = firstRobotData != null && GSHelper.GetBoolean(firstRobotData, "catched", false);
        }

        /// <summary>
        /// Sets only Id, name, level and online state and leaves the other fields as they were.
        /// Level is forced to 1. Online is true only when the nullable flag has a value and that
        /// value is true.
        /// </summary>
        public virtual PlayerProfile Parse(MatchUpdatedMessage._Participant data)
        {
            this.Id = data.Id;
            this.VisibleName = data.DisplayName;
            this.Level = 1;
            this.Online = (data.Online.HasValue == true && data.Online.Value == true);

            return this;
        }

        /// <summary>
        /// The request is asynchronous. onUpdate runs only when the response has no errors and
        /// holds at least one profile, and it runs after the re-parse. On failure the raw response
        /// JSON is logged and onUpdate is never invoked.
        /// </summary>
        public virtual void Update(Action onUpdate = null)
        {
            var gsMgr = GameSparksManager.Instance;
            List<string> profiles = new List<string>();
            profiles.Add(this.Id);

            gsMgr.GetPlayersInfo(profiles, x =>
            {
                if (x.HasErrors == false && x.Profiles.Count > 0)
                {
                    this.Parse(x.RawProfiles[0]);
                    onUpdate.SafeInvoke();
                }
                else
                {
                    Debug.LogError(x.RawResponse.JSONString);
                }
            });
        }
    }

    public class FriendProfile : PlayerProfile
    {
        /// <summary>
        /// HasCoopInvitation starts false, and its setter is private to this class.
        /// </summary>
        public FriendProfile()
        {
            this.HasCoopInvitation = false;
        }
        public bool HasCoopInvitation { get; private set; }
    }
}
