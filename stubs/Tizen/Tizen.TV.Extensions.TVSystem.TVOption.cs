// Stand-in for the platform API `Tizen.TV.Extensions.TVSystem.TVOption`, written from its callers in this repo.
namespace Tizen.TV.Extensions.TVSystem.TVOption
{
    internal static class NamespaceMarker { }
}
