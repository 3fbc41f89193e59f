// SROptions imports these namespaces; nothing in them is used.
namespace Talnotor.DataTemplates.Shop
{
}

namespace Talnotor.GameScene
{
}

namespace Talnotor.UINew.Market
{
}
