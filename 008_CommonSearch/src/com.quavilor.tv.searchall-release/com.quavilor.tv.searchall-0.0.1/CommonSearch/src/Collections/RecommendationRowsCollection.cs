/*
 * Builds the recommendation rows from a JSON array of items that have a content_detail. Each item
 * that qualifies becomes a UgModel added to the base collection. Items listing more than one app
 * use one layout code. Items with a single OTT provider use the other. The first eight models
 * created in each Parse call also have their image queued in ImageCachePluginWrapper.
 */
using System;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    internal class RecommendationCollection : DataCollectionBase
    {
        /// <summary>
        /// Number of images still allowed into the image cache; shared by both parse helpers and
        /// counted down as models are added.
        /// </summary>
        private int cacheCountLimit = 8;
        public RecommendationCollection() : base()
        {

        }

        public void Parse(SafeJsonElement items, bool isUsingCache = false)
        {
            // Restarts the eight-image budget on every Parse call, so each batch caches its own
            // first eight images.
            cacheCountLimit = 8;
            // Null, non-array or empty input adds nothing.
            if (items == null || items.IsArray == false || items.Count < 1)
            {
                SearchLogger.Log("----- items error !!! items == null || items.IsArray == false || items.Count < 1 !!! return !!! ");
                return;
            }

            var max = items.Count;
            for (int i = 0; i < max; i++)
            {
                SearchLogger.Log("-----item : " + items[i].ToPrettyJsonString());
                if (items[i]["content_detail"] != null)
                {
                    SafeJsonElement content_detail = items[i]["content_detail"];
                    if (content_detail["providers"] != null && content_detail["providers"].IsArray == true)
                    {
                        // More than one app in providers_summary takes priority. Otherwise exactly
                        // one provider with a type goes to the single-type path, and any other
                        // shape is skipped silently.
                        if (content_detail["providers_summary"]["list_of_apps"].Count > 1)
                        {
                            // isUsingCache is passed on only while the image budget remains, so
                            // items past the eighth are built as if no cache were in use.
                            ParseMoreTypeContent(content_detail, isUsingCache && cacheCountLimit > 0);
                        }
                        else if (content_detail["providers"].Count == 1 && content_detail["providers"][0]["type"] != null)
                        {
                            ParseOneTypeContent(content_detail, isUsingCache && cacheCountLimit > 0);
                        }
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!!! providers===" + (string)content_detail["providers"]);
                    }
                }
            }
        }

        private void ParseOneTypeContent(SafeJsonElement contentDetailJson, bool isUsingCache = false)
        {
            SearchLogger.Log("----- start, content detail type == " + contentDetailJson["providers"]?[0]?["type"]?.ToString());
            // Only OTT providers become models; any other single provider type is logged and
            // skipped.
            if ((string)contentDetailJson["providers"][0]["type"] == "OTT")
            {
                UgModel ugModel = new UgModel(contentDetailJson, 8, isUsingCache);
                base.AddModel(ugModel);
                if (cacheCountLimit > 0)
                {
                    SearchLogger.Log($"-cacheCountLimit = {cacheCountLimit.ToString()}");
                    ImageCachePluginWrapper.Instance.AddImage(ugModel.imagePath);
                    cacheCountLimit--;
                }
            }
            else
            {
                SearchLogger.Log("----- exception !!! providers' type is " + contentDetailJson["providers"]?[0]?["type"]?.ToString());
            }
            SearchLogger.Log("----- end");
        }

        private void ParseMoreTypeContent(SafeJsonElement contentDetailJson, bool isUsingCache = false)
        {
            SearchLogger.Log("----- start");
            // The same model type as the single-provider path, built with layout code 9 instead of
            // 8.
            UgModel ugModel = new UgModel(contentDetailJson, 9, isUsingCache);
            base.AddModel(ugModel);
            if (cacheCountLimit > 0)
            {
                SearchLogger.Log($"-cacheCountLimit = {cacheCountLimit.ToString()}");
                ImageCachePluginWrapper.Instance.AddImage(ugModel.imagePath);
                cacheCountLimit--;
            }
            SearchLogger.Log("----- end");
        }
    }
}
