/*
 * Turns JSON item arrays into ListItemModel entries held by the BaseCollection this class extends.
 * It also builds a size-sorted list of installed apps. SetCollection clears the collection and
 * passes the array to Parse. Parse maps each element through the static ConvertModelData, using
 * the type string given at construction. For category and genre lists, Parse also joins the kept
 * IDs into a string and stores it in MainCategoryIDManager. Fetch works separately: it asks
 * WasWrapper for the installed app list, and the path-filtering Parse overload keeps apps
 * installed under a given path and orders them by CustomSize.
 */
using System;
using LitJson;
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using System.Linq;
using System.Globalization;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds one list of ListItemModel items whose parsing rules are chosen by collectionType;
    /// storage and the Clear, AddModel and GetDataList calls come from BaseCollection.
    /// </summary>
    public class ListItemCollection : BaseCollection
    {
        //"CATEGORY" "GENRE" "APPLIST" "GROUP_APP" "DEEPLINK"
        private string collectionType = null;

        /// <summary>
        /// Both arguments are optional; a non-null id becomes CollectionID and is also appended to
        /// the existing CollectionName, so an id of "G1" leaves a name ending in "G1".
        /// </summary>
        public ListItemCollection(string id = null, string type = null)
        {
            if (id != null)
            {
                CollectionID = id;
                CollectionName += id;
            }

            if (type != null)
            {
                collectionType = type;
            }
        }

        #region Server API

        /// <summary>
        /// load data from the JSONObjects jsonData
        /// </summary>
        public void SetCollection(JsonData items)
        {
            AppsLogger.Log("[ListItemCollection] setCollection, collectionName = " + CollectionName, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "SetCollection", 34);
            // A null array returns before Clear, so previously loaded items stay in place; only a
            // non-null array replaces the contents.
            if (items == null)
            {
                return;
            }

            // Clear must run first because Parse only appends; without it a second call would
            // stack new items on top of the old ones.
            Clear();
            Parse(items);
        }

        /// <summary>
        /// get content from JSON data
        /// </summary>
        int Parse(JsonData items)
        {
            AppsLogger.Log("[ListItemCollection] parse", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 50);
            // Nothing is parsed unless both the array and the constructor-supplied type are
            // present; the method returns 0 on every path, so the result does not report how many
            // items were added.
            if (items != null && collectionType != null)
            {
                // Collects the kept IDs, each followed by a comma: IDs "A", "B" and "C" give
                // "A,B,C,". MainCategoryIDManager builds its own string the same way and compares
                // the two verbatim, so both order and the trailing comma matter.
                string tmpID = "";
                foreach (JsonData jsonObj in items)
                {
                    // Items rejected by ConvertModelData come back as null and are neither added
                    // nor included in the ID string.
                    ListItemModel model = ConvertModelData(jsonObj, collectionType);
                    if (model != null)
                    {
                        AddModel(model);
                        if (collectionType == "CATEGORY" || collectionType == "GENRE")
                        {
                            tmpID += model.Id + ",";
                        }
                    }
                    else
                    {
                        AppsLogger.Log("id is empty, skip", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 72);
                    }
                }

                // Only CATEGORY and GENRE lists update the cache; the whole string replaces the
                // previous one, and an array whose items were all rejected stores an empty string.
                if (collectionType == "CATEGORY")
                {
                    AppsLogger.Log("Set cached Group id start.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 79);
                    MainCategoryIDManager.Instance.SetCachedGroupCategoryID(tmpID);
                    AppsLogger.Log("Set cached Group id end.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 81);
                }
                else if (collectionType == "GENRE")
                {
                    AppsLogger.Log("Set cached Genre id start.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 85);
                    MainCategoryIDManager.Instance.SetCachedGenreCategoryID(tmpID);
                    AppsLogger.Log("Set cached Genre id end.", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 87);
                }
            }

            return 0;
        }

        /// <summary>
        /// Static and stateless: each call creates a fresh model, fills fields only from keys that
        /// are present, and returns null when one of the filters after the switch rejects it.
        /// </summary>
        public static ListItemModel ConvertModelData(JsonData jsonObj, string type, int curPge = 1)
        {
            ListItemModel model = new ListItemModel();

            // The type string picks which JSON keys feed Id, MainText, SubText, Thumbnail, Icon
            // and ContentId; app-like types get ModelType_App, the others ModelType_None.
            switch (type)
            {
                case "APPLIST":
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_App;

                        if (jsonObj["id"] != null)
                        {
                            model.Id = ((jsonObj["id"]).ToString());
                        }

                        if (jsonObj["screenshot"] != null)
                        {
                            // Image URLs for app types pass through GetReplacedThumbnailUrl with a
                            // thumbnail kind per field, whereas the CATEGORY and GENRE branch
                            // stores its thumbnail string unchanged.
                            model.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail, (jsonObj["screenshot"]).ToString());
                        }

                        if (jsonObj["icon"] != null)
                        {
                            model.Icon = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentIcon, (jsonObj["icon"]).ToString());
                        }

                        if (jsonObj["title"] != null)
                        {
                            model.MainText = ((jsonObj["title"]).ToString());
                        }
                        break;
                    }

                case "GROUP_APP":
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_App;
                        if (jsonObj["id"] != null)
                        {
                            model.Id = ((jsonObj["id"]).ToString());
                        }

                        if (jsonObj["screenshot"] != null)
                        {
                            model.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail, (jsonObj["screenshot"]).ToString());
                            int _order = -1;
                            if (jsonObj["order"] != null)
                            {
                                _order = int.Parse((jsonObj["order"]).ToString(), CultureInfo.InvariantCulture);
                            }
                        }

                        if (jsonObj["icon"] != null)
                        {
                            model.Icon = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentIcon, (jsonObj["icon"]).ToString());
                        }

                        if (jsonObj["title"] != null)
                        {
                            model.MainText = ((jsonObj["title"]).ToString());
                        }
                        break;
                    }

                // Deep-link items take their thumbnail, title and ContentId from the content_*
                // keys, while Id still comes from "id".
                case "DEEPLINK":
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_App;

                        if (jsonObj["id"] != null)
                        {
                            model.Id = ((jsonObj["id"]).ToString());
                        }

                        if (jsonObj["content_thumbnail"] != null)
                        {
                            model.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eAppContentThumbnail, (jsonObj["content_thumbnail"]).ToString());
                        }

                        if (jsonObj["content_title"] != null)
                        {
                            model.MainText = (jsonObj["content_title"]).ToString();
                        }
                        if (jsonObj["content_id"] != null)
                        {
                            model.ContentId = (jsonObj["content_id"]).ToString();
                        }
                        break;
                    }

                case "CATEGORY":
                // GENRE shares this branch, so both produce identical models; only the ACCELERATOR
                // filter below and the cache target in Parse treat them differently.
                case "GENRE": //Use the same structures as CATEGORY
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_None;

                        if (jsonObj["categoryId"] != null)
                        {
                            model.Id = (jsonObj["categoryId"]).ToString();
                        }

                        if (jsonObj["thumbnail"] != null)
                        {
                            model.Thumbnail = (jsonObj["thumbnail"]).ToString();
                        }

                        if (jsonObj["title"] != null)
                        {
                            model.MainText = ((jsonObj["title"]).ToString());
                        }

                        if (jsonObj["subtitle"] != null)
                        {
                            model.SubText = ((jsonObj["subtitle"]).ToString());
                        }
                        break;
                    }

                // Related apps put the icon into Thumbnail rather than Icon, converted with the
                // related-app icon kind.
                case "RELATEDAPPS":
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_App;

                        if (jsonObj["id"] != null)
                        {
                            model.Id = (jsonObj["id"]).ToString();
                        }

                        if (jsonObj["icon"] != null)
                        {
                            model.Thumbnail = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eDetailRelatedAppIcon, (jsonObj["icon"]).ToString());
                        }

                        if (jsonObj["title"] != null)
                        {
                            model.MainText = ((jsonObj["title"]).ToString());
                        }
                        break;
                    }
                // Storage entries: the storage name becomes the Id, the available size text goes
                // to MainText and the mount path to SubText, all copied as strings without
                // parsing.
                case "UsbInstallPopupView":
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_None;

                        if (jsonObj["storage_name"] != null)
                        {
                            model.Id = (jsonObj["storage_name"]).ToString();
                        }

                        if (jsonObj["storage_availablesize"] != null)
                        {
                            model.MainText = (jsonObj["storage_availablesize"]).ToString();
                        }

                        if (jsonObj["storage_mountpath"] != null)
                        {
                            model.SubText = (jsonObj["storage_mountpath"]).ToString();
                        }
                        break;
                    }
                // The device path serves as both Id and MainText; if it is absent, Id keeps
                // whatever default the model starts with.
                case "AutoUpdatePopupView":
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_None;

                        if (jsonObj["device_path"] != null)
                        {
                            model.Id = (jsonObj["device_path"]).ToString();
                            model.MainText = (jsonObj["device_path"]).ToString();
                        }
                        if (jsonObj["need_memory"] != null)
                        {
                            model.SubText = jsonObj["need_memory"].ToString();
                        }
                        break;
                    }
                // An unrecognised type still yields a model marked ModelType_App, but no JSON
                // field is copied into it.
                default:
                    {
                        model.ItemType = ListItemModel.ModelType.ModelType_App;
                        break;
                    }
            }

            // For every type, an item whose Id equals this CommonDefines constant is dropped
            // whenever CommonStatusFunction reports that it should not be visible.
            if (model.Id == CommonDefines.NetFlix_ID && !CommonStatusFunction.CheckNetflixVisible())
            {
                AppsLogger.Log("Don't show Netflix, skip", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "ConvertModelData", 311);
                return null;
            }

            // The "ACCELERATOR" entry is removed only from CATEGORY lists; MainCategoryIDManager
            // skips the same entry, which keeps both ID strings comparable.
            if (type == "CATEGORY" && model.Id == "ACCELERATOR")
            {
                AppsLogger.Log("There is no Preview function in Next Home, we need remove the Content Preview category from Apps!", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "ConvertModelData", 318);
                return null;
            }

            // The final check compares only against the empty string, so an Id that the JSON set
            // to "" is rejected here.
            if (model.Id != "")
            {
                return model;
            }

            AppsLogger.Log("id is empty, skip", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "ConvertModelData", 328);
            return null;
        }
        #endregion

        #region USB Function
        /// <summary>
        /// The path defaults to "/opt/usr/home". If WasWrapper returns null, the current contents
        /// are left untouched; otherwise the "applist" member goes to the filtering Parse overload.
        /// </summary>
        public void Fetch(string path = "/opt/usr/home")
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Fetch", 339);
            // The two feature values are added together to request installed apps and hidden apps
            // in one call; hidden ones are dropped later using AppModel.is_hidden.
            JsonData jsonObj_ = WasWrapper.GetAppList((APPFeature)((int)APPFeature.PKGMGR_APPLIST_GET_INSTALLED_APP_ALL + (int)APPFeature.PKGMGR_APPLIST_GET_ALL_HIDDEN_APP), APPViewMode.APP_VIEWMODE_NORMAL_APP);
            if (jsonObj_ == null)
            {
                return;
            }
            Parse(jsonObj_["applist"], path);
        }

        /// <summary>
        /// Clears only after a non-null array arrives, then rebuilds the list from app_id and
        /// app_title, consulting AppModelContainer for each app's install path, hidden flag and
        /// size.
        /// </summary>
        void Parse(JsonData items, string path)
        {
            AppsLogger.Log("path = " + path, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 355);
            if (items == null)
            {
                return;
            }
            Clear();
            foreach (JsonData jsonObj in items)
            {
                ListItemModel tmpModel = new ListItemModel();
                tmpModel.Id = (jsonObj["app_id"]).ToString();
                tmpModel.MainText = ((jsonObj["app_title"]).ToString());
                AppModel tmpAppModel = AppModelContainer.GetAppModel(tmpModel.Id);
                AppsLogger.Log("model.app_installed_path = " + tmpAppModel.app_installed_path, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 369);
                // Keeps an app only if its ID is non-empty, it is not hidden, and its install path
                // contains the requested path as a substring, so "/opt/usr/home" matches any
                // install path that includes that text anywhere.
                if (tmpModel.Id != "" && !tmpAppModel.is_hidden
                    && tmpAppModel.app_installed_path.Contains(path))
                {
                    // Removable apps get their app_size, parsed with invariant culture, as
                    // CustomSize; the others get 0, so they sort to the end.
                    if (CommonOperation.CheckAppRemovable(tmpAppModel))
                    {
                        tmpModel.CustomSize = int.Parse(tmpAppModel.app_size, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        tmpModel.CustomSize = 0;
                    }
                    AppsLogger.Log("model.CustomChecked = " + tmpModel.CustomChecked, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 380);
                    AddModel(tmpModel);
                }
                else
                {
                    AppsLogger.Log("app is not in needed device, skip", AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 385);
                }
            }

            // Sorts the base collection's list in place; an exception thrown during the sort is
            // logged and not rethrown, so Parse still finishes and logs the items.
            try
            {
                (this.GetDataList() as List<object>).Sort((object a, object b) =>
                {
                    return CompareObj(a, b);
                });
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception e = " + e.Message, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 396);
            }

            AppsLogger.Log("Count = " + (this.GetDataList() as List<object>).Count, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 399);
            foreach (ListItemModel a in (this.GetDataList() as List<object>))
            {
                AppsLogger.Log("title: " + a.MainText + ",size : " + a.CustomSize, AppsLogger.LogLevel.LOG_ERROR, "/home/abuild/rpmbuild/BUILD/com.quavilor.tv.store-0.0.1/CommonStore/src/Collections/ListItemCollection.cs", "Parse", 402);
            }
        }

        /// <summary>
        /// Compares with the arguments swapped (x is b, y is a), which gives descending CustomSize
        /// order: sizes 10, 30 and 20 end up as 30, 20, 10.
        /// </summary>
        private int CompareObj(object a, object b)
        {
            ListItemModel x = b as ListItemModel;
            ListItemModel y = a as ListItemModel;
            if (x != null && y != null)
            {
                return x.CustomSize.CompareTo(y.CustomSize);
            }

            return -2;
        }
        #endregion
    }
}
