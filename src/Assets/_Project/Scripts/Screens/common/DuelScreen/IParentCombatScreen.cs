// The screen that hosts a CommonCombatScreen and answers its buttons and slot changes.
public interface IParentCombatScreen
{
    void OnFightBtnClick();
    void OnBackBtnClick();
    /// <summary>
    /// Add and remove pass the slot; its SlotIndex is what gets sent.
    /// </summary>
    void OnSlotRobotAdd(CPRobotSlot slot);
    void OnSlotRobotRemove(CPRobotSlot slot);
}
