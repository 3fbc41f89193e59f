/// <summary>
/// The result of a login or registration attempt: None, or GSUsernameTaken.
/// </summary>
public enum AuthRegError
{
    None,
    GSUsernameTaken
}
