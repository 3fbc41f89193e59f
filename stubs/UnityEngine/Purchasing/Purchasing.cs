// Stand-in for Unity Purchasing (billing): the game only imports the namespace so far.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable
    }
}
