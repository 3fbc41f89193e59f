// The responses import these namespaces; nothing in them is used.
namespace Talnotor.Loggers
{
}

namespace Talnotor.Manager
{
}
