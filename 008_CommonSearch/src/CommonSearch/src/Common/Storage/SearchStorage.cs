/*
 * Provides a lazily created shared storage whose file path is built from the caller ID. An empty
 * caller ID, or an exception while choosing the path, falls back to the default application path.
 * The BaseStorage constructor catches its own failures, so creation itself does not throw here.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchStorage : BaseStorage
    {
        private static SearchStorage instance = null;
        public static SearchStorage Instance
        {
            get
            {
                try
                {
                    if (instance == null)
                    {
                        if (string.IsNullOrEmpty(CommonFunction.GetCallerID()))
                        {
                            instance = new SearchStorage("/home/owner/apps_rw/com.quavilor.tv.searchall/data/local-storage.dat");
                        }
                        else
                        {
                            instance = new SearchStorage("/home/owner/apps_rw/" + CommonFunction.GetCallerID() + "/data/local-storage.dat");
                        }
                    }
                }
                catch (global::System.Exception e)
                {
                    instance = new SearchStorage("/home/owner/apps_rw/com.quavilor.tv.searchall/data/local-storage.dat");
                    SearchLogger.Log("exception : " + e.ToString());
                }

                return instance;
            }
        }

        /// <summary>
        /// Replaces the shared instance, so later Instance calls use the new caller's file. The
        /// object this is called on keeps its old storage.
        /// </summary>
        public void ChangeLocalStorage(string callerID)
        {
            instance = new SearchStorage("/home/owner/apps_rw/" + callerID + "/data/local-storage.dat");
        }

        public SearchStorage(string file) : base(file)
        {
        }
    }
}
