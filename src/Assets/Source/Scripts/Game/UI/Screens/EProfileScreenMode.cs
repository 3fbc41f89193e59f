/// <summary>
/// The modes a profile screen can be opened in.
/// </summary>
public enum EProfileScreenMode
{
    Traveling,
    HomeBase,
    Stationary
}
