/*
 * Holds one process-wide LocalStorage instance, created when the class is first used, and Init
 * binds that instance to a fixed data file before logging completion.
 */
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    public class StoreLocalStorage
    {
        private static Tizen.TV.Service.Flux.SAF.LocalStorage instance = new Tizen.TV.Service.Flux.SAF.LocalStorage();

        public static Tizen.TV.Service.Flux.SAF.LocalStorage Instance { get { return instance; } }

        public static void Init()
        {

            AppsLogger.Log("Init.");
            StoreLocalStorage.instance.Init("/home/owner/apps_rw/com.quavilor.tv.store/data/local-storage.dat");
            AppsLogger.Log("Init End.");
        }
    }
}
