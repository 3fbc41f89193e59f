// Ids of instant power-ups ("INPWR_*") and weapons ("WP_*"), parsed by name from the battle's skill ids.
public enum EInstantPowerupId
{
    None = 0,
    INPWR_Repair
}

public enum EWeaponId
{
    None = 0,
    WP_Blaster
}
