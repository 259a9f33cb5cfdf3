// Stand-in for the platform API `Tizen.TV.Device.Terms`, written from its callers in this repo.
namespace Tizen.TV.Device.Terms
{
    internal static class NamespaceMarker { }

    /// <summary>The terms and privacy notices: agreement to ITEM is the setting db/terms/ITEM (1 agreed).</summary>
    public class Terms
    {
        private static readonly Terms instance = new Terms();
        public static Terms GetInstance() => instance;

        public int GetDisclaimerItemAgreement(string item, ref int agreed)
        {
            agreed = Platform.GetInt("db/terms/" + item);
            return 0;
        }
    }
}
