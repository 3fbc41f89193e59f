namespace Talnotor.DataTemplates
{
    // Skin kinds arrive as the market item's int "subType"; the server's list of them is not part of the client.
    public enum ERobotSkinsType
    {
        Unknown = 0
    }

    public enum EPlayerSkinsType
    {
        Unknown = 0
    }
}
