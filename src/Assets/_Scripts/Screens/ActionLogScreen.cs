/// <summary>
/// Screen type that declares no members of its own, so all of its behaviour comes from
/// IngameScreen.
/// </summary>
public class ActionLogScreen : IngameScreen
{
    
}
