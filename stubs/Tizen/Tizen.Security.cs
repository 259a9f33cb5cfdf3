// Stand-in for the platform API `Tizen.Security`, written from its callers in this repo.
namespace Tizen.Security
{
    internal static class NamespaceMarker { }

    /// <summary>Privileges: the display name is the privilege's last path segment.</summary>
    public static class Privilege
    {
        public static string GetDisplayName(string apiVersion, string privilege, Tizen.Applications.PackageType packageType)
        {
            // The name comes from the privilege string alone; Tizen looks up a localized display
            // name.
            return privilege?.Substring(privilege.LastIndexOf('/') + 1);
        }
    }
}
