namespace Talnotor.DataTemplates
{
    // The common base of the game's data records (robots, items, skills).
    public class BaseData
    {
    }
}
