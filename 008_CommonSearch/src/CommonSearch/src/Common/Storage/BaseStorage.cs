/*
 * Wraps LocalStorage for string key/value access backed by a file. If initialization throws,
 * storage is set to null, and every later call becomes a logged no-op, with GetItem returning "".
 * The constructor reads each key in LocalStorageKeyList once and discards the values, so the only
 * effect is the log output.
 */
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    internal class BaseStorage
    {
        protected LocalStorage storage;
        public BaseStorage(string file)
        {
            SearchLogger.Log("file = " + file);
            try
            {
                this.storage = new LocalStorage();
                storage.Init(file);

                foreach (string key in CommonDefine.LocalStorageKey.LocalStorageKeyList)
                    this.GetItem(key);

            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                this.storage = null;
            }
        }

        public string GetItem(string key)
        {
            try
            {
                if (this.storage == null)
                {
                    SearchLogger.Log("storage null");
                    return "";
                }
                // Any exception while reading, including one from ToString on the returned item,
                // is logged and gives "".
                var v = this.storage.GetItem(key).ToString();

                SearchLogger.Log("storage read out [" + key + "]: " + v);
                return v;
            }
            catch (global::System.Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                return "";
            }
        }


        /// <summary>
        /// Unlike GetItem, SetItem and RemoveItem have no try block, so exceptions from
        /// LocalStorage reach the caller.
        /// </summary>
        public void SetItem(string key, string value)
        {
            if (this.storage != null)
            {
                SearchLogger.Log("storage set item [" + key + "]: " + value);
                this.storage.SetItem(key, value);
            }
            else
            {
                SearchLogger.Log("storage null");
            }
        }

        public void RemoveItem(string key)
        {
            if (this.storage != null)
            {
                SearchLogger.Log("storage remove item : " + key);
                this.storage.RemoveItem(key);
            }
            else
            {
                SearchLogger.Log("storage null");
            }
        }
    }
}
