// Stand-in for the platform API `LitJson.Extension`, written from its callers in this repo.
namespace LitJson.Extension
{
    internal static class NamespaceMarker { }

    public static class JsonDataExtension
    {
        /// <summary>The JSON text of the data.</summary>
        public static string Convert2Json(this JsonData data) => data?.ToJson();
    }
}
