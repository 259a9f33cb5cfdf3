/*
 * Adds an ID and a name, which defaults to "collection-", to the base data collection, along with
 * Clear, which empties its data list.
 */
using Log = Tizen.TV.Service.Sso.Log;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
public class BaseCollection : DataCollectionBase
    {
        public string CollectionID;

        public string CollectionName = "collection-";

        public void Clear()
        {
            GetDataList().Clear();
        }
    }
}
