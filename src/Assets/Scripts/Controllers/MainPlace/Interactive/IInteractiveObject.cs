// A map object that reacts when the player (Interactor) enters or leaves its trigger.
public interface IInteractiveObject
{
    void OnEnterInteract();
    void OnLeaveInteract();
}
