namespace Talnotor.DataTemplates
{
    // Lower-cased names are the server's element strings; ERobotSpecializationType shares the numbers.
    public enum EElementType
    {
        Unknown = 0,
        Fire = 1,
        Air = 2,
        Nature = 3,
        Water = 4,
        Underground = 5,
        Space = 6,
        Default = 7
    }

    // The server keys balances and prices by the number as a string; prices also carry SilverNova, which the market neither shows nor pays.
    public enum ECurrencyType
    {
        Unknown = 0,
        Nova = 1,
        Utri = 2,
        Amel = 3,
        Onry = 4,
        Drec = 5,
        SilverNova = 6
    }

    public enum ERobotType
    {
        Unknown = 0,
        Uni = 4
    }

    // Weapon and Weapons are one item type.
    public enum EItemType
    {
        Unknown = 0,
        PowerUp = 1,
        Parts = 2,
        Weapons = 3,
        Weapon = Weapons,
        QuestItem = 4
    }

    public enum ESiteType
    {
        Unknown = -1,
        Player = 0,
        Library = 1,
        Base = 2,
        Factory = 3
    }

    // First/Second name the same teams as TeamA/TeamB.
    public enum ETeamId
    {
        Unknown = -1,
        TeamA = 0,
        TeamB = 1,
        First = TeamA,
        Second = TeamB
    }

    // Names are the server's error codes; localized as "server.errorcodes.<name lower>".
    public enum EServerErrCodes
    {
        undefined,
        no_Errors,
        emptymail,
        notanmail,
        emptyname,
        empty_pwd,
        mailverfd,
        rsndlockd
    }

    public enum EUpgradeTarget
    {
        Unknown = 0,
        robot = 1,
        item = 2,
        player = 3
    }

    public enum ERobotSpecializationType
    {
        Unknown = EElementType.Unknown,
        Fire = EElementType.Fire,
        Air = EElementType.Air,
        Nature = EElementType.Nature,
        Water = EElementType.Water,
        Underground = EElementType.Underground,
        Space = EElementType.Space
    }

    // The server's auxiliary specialization numbers.
    public enum EPlayerSpecializationType
    {
        Unknown = 0,
        Auxiliary1 = 1,
        Auxiliary2 = 2,
        Auxiliary3 = 3
    }

    // Numbers are the server's "vgType"; Novas is a market tab only.
    public enum EVGType
    {
        Unknown = 0,
        Parts = 1,
        PlayerSkins = 2,
        RobotSkins = 3,
        Resources = 4,
        Weapons = 5,
        InApp = 6,
        Powerups = 7,
        Instants = 8,
        Novas = 9
    }

    // The server's default rarity is 4.
    public enum ERarityType
    {
        Common = 4
    }

    // Names are parsed from the server's effect types (case-sensitive).
    public enum EUpgradeType
    {
        none,
        dmg, dmg2, dmg3, secondShot,
        heal, healAftDmg, healCut,
        def, defPoints, atkPoints, inAtk, outAtk, crtAtk, crtDef,
        block, atkBlock, chargeBlock, insBlock, splBlock, stnBlock, vulnBlock, massBlock,
        control, decor, detect, disable, gunBoost, reflect, reflectDmg, remove, rndAtk,
        sklCut, splBoost, splCut, splDisable, spread, steal, stun, swap, systemboost, trap,
        vuln, vulnImba, vulnInv, wpnLock
    }

    // Sent and received as the int "mode".
    public enum ERTBattleMode
    {
        Unknown = 0,
        OneVsOne = 1,
        TwoVsTwo = 2,
        FourVsFour = 3,
        OneVsAI = 4,
        TwoVsAI = 5,
        Sparring = 6
    }
}
