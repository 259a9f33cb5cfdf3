// Stand-in for the platform API `Tizen.TV.Account.SSO`, written from its callers in this repo.
namespace Tizen.TV.Account.SSO
{
    internal static class NamespaceMarker { }
}
