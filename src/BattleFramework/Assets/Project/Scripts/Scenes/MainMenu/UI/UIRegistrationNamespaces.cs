// UIRegistration imports these namespaces; nothing in them is used.
namespace Talnotor.Exceptions
{
}

namespace Talnotor.Scripts.Services.Auth
{
}
