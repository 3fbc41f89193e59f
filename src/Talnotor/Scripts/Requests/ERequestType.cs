namespace Talnotor.Requests
{
    // Regular requests are sent only once logged in with a valid version; Special ones always.
    public enum ERequestType
    {
        Regular,
        Special
    }
}
