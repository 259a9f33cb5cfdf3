/*
 * Keeps media search results in one shared instance, filed into audio, video and photo lists plus
 * a combined list that keeps the order items were stored. Add applies a limit per type and a limit
 * on the combined list, and returns a code saying where the item went. FilterValidData rebuilds
 * every list, keeping only items whose devicePath matches a mount path in CSFStorage's USB list,
 * so that list should be current before it runs.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFCollection
    {
        public static CSFCollection Instance = new CSFCollection();
        /// <summary>
        /// Applies to each per-type list separately, not to allCollection.
        /// </summary>
        public const int ITEM_COUNT_LIMIT = 20;

        public List<CSFModel> photoCollection = new List<CSFModel>();

        public List<CSFModel> videoCollection = new List<CSFModel>();

        public List<CSFModel> musicCollection = new List<CSFModel>();

        public List<CSFModel> allCollection = new List<CSFModel>();

        public int ReqID; 

        private CSFCollection() { }
        //Check count limits and add data
        public int Add(CSFModel csfModel)
        {
            SearchLogger.Log("allCollection.Count = " + allCollection.Count);
            SearchLogger.Log("musicCollection.Count = " + musicCollection.Count);
            SearchLogger.Log("videoCollection.Count = " + videoCollection.Count);
            SearchLogger.Log("photoCollection.Count = " + photoCollection.Count);
            // Each of the three lists is capped at 20, and every stored item also goes into
            // allCollection, so 60 is reached only when all three lists are full.
            if (allCollection.Count >= 60)   //Here we change 20 to 60, when the result count is 20, cause some case show none result img.
            {
                SearchLogger.Log("item count exceed limitation");
                return -1;
            }

            // Return codes are -1 when allCollection is full, 1 for audio, 2 for video, 3 for
            // image or text, and 0 when nothing was stored.
            if (csfModel.itemMediaType == ItemMediaType.Audio)
            {
                if (musicCollection.Count < ITEM_COUNT_LIMIT)
                {
                    musicCollection.Add(csfModel);
                    allCollection.Add(csfModel);
                    return 1;
                }
            }
            else if (csfModel.itemMediaType == ItemMediaType.Video)
            {
                if (videoCollection.Count < ITEM_COUNT_LIMIT)
                {
                    videoCollection.Add(csfModel);
                    allCollection.Add(csfModel);
                    return 2;
                }
            }
            else if (csfModel.itemMediaType == ItemMediaType.Image || csfModel.itemMediaType == ItemMediaType.Text)
            {
                if (photoCollection.Count < ITEM_COUNT_LIMIT)
                {
                    photoCollection.Add(csfModel);
                    allCollection.Add(csfModel);
                    return 3;
                }
            }
            // Reached when the matching list already holds 20 items, or when the media type is
            // none of the four handled above.
            return 0;
            
        }

        //Clear data
        public void Clear()
        {
            allCollection.Clear(); // need clear allCollection first, otherwise "Print CsfTranscode Elements" for error. 
            musicCollection.Clear();
            photoCollection.Clear();
            videoCollection.Clear();
        }

        public void FilterValidData()
        {
            List<string> csfValidPaths = new List<string>();
            foreach (CSFStorage.USBData item in CSFStorage.Instance.USBList)
            {
                csfValidPaths.Add(item.MountPath);
                SearchLogger.Log("MountPath = " + item.MountPath);
            }

            // The copy is needed because Clear empties allCollection and Add appends to it again,
            // so looping over allCollection itself would change it mid-loop.
            List<CSFModel> tempList = new List<CSFModel>(allCollection);
            Clear();

            foreach (var item in tempList)
            {
                // Paths must match exactly, and an empty USB list drops every item; Add re-files
                // the kept items and keeps their order.
                if (csfValidPaths.Contains(item.devicePath))
                {
                    Add(item);
                }
            }
        }
    }
}
