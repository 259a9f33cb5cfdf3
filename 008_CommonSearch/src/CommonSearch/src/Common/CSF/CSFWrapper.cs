using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// CSF wrapper class that manages content search functionality
    /// for USB storage devices in the Quavilor TV Search application.
    /// </summary>
    /// <remarks>
    /// This class provides a singleton interface for searching content across connected USB storage devices.
    /// It integrates with Tizen TV's ContentAgent for file system scanning and ThumbnailAdapter for preview generation.
    /// The wrapper handles asynchronous operations, caching, and real-time updates of search results.
    ///
    /// Key responsibilities:
    /// - Manage USB storage device discovery and content scanning
    /// - Coordinate asynchronous content requests and thumbnail generation
    /// - Handle content collection organization and filtering
    /// - Provide callback mechanisms for UI updates during content discovery
    /// - Maintain cache directory structure for thumbnail storage
    ///
    /// Usage: Access via CSFWrapper.Instance singleton property
    /// </remarks>
    public class CSFWrapper
    {
        /// <summary>
        /// Gets the singleton instance of CSFWrapper.
        /// </summary>
        /// <value>The singleton instance used for all CSF operations.</value>
        public static CSFWrapper Instance = new CSFWrapper();

        /// <summary>
        /// Delegate for content search data update notifications.
        /// </summary>
        /// <param name="csfCollection">The updated content collection.</param>
        /// <param name="updateType">The type of update that occurred.</param>
        public delegate void CSFDataDelegate(CSFCollection csfCollection, string updateType);

        /// <summary>
        /// Contains constants for different types of content data updates.
        /// </summary>
        public static class DataUpdateType
        {
            /// <summary>
            /// Indicates that content data request has been completed.
            /// </summary>
            public const string REQUEST_DATA_REAY = "REQUEST_DATA_REAY";
            /// <summary>
            /// Indicates that USB storage device has been removed.
            /// </summary>
            public const string STORAGE_REMOVED = "STORAGE_REMOVED";
        }

        private ContentAgent conAgent = new ContentAgent();

        /// <summary>
        /// -1 until the first request that finds a device.
        /// </summary>
        private int reqID = -1;
        private string keyword = "";
        /// <summary>
        /// Position in CSFStorage.Instance.USBList of the device currently being scanned.
        /// </summary>
        private int reqUSBIndex = 0;
        private int itemIndex = 0;
        private bool initialized = false;

        /// <summary>
        /// File system path where thumbnail cache files are stored.
        /// </summary>
        /// <remarks>
        /// This directory contains cached thumbnail images for content preview generation.
        /// </remarks>
        public const string CSFCachePath = "/home/owner/apps_rw/com.quavilor.tv.searchall/shared/trusted/CSFCache/";

        /// <summary>
        /// Event callback for content search data updates.
        /// </summary>
        public CSFDataDelegate CSFDataCB = null;

        /// <summary>
        /// The only instance is the one created for Instance.
        /// </summary>
        private CSFWrapper()
        {
        }

        /// <summary>
        /// Initializes the CSF wrapper and its dependencies.
        /// </summary>
        /// <remarks>
        /// This method sets up the USB storage monitoring and thumbnail adapter system.
        /// It ensures the cache directory exists and configures event handlers for storage events.
        /// The initialization is safe to call multiple times - subsequent calls are ignored.
        /// </remarks>
        public void Init()
        {
            // RequestData calls Init on every request, so repeated calls must return early.
            if (initialized)
            {
                SearchLogger.Log("CSFWrapper has been initialized!");
                return;
            }

            SearchLogger.Log("");
            // The removal handler is set before CSFStorage starts, so it is already in place when
            // storage begins reporting.
            CSFStorage.Instance.OnUsbRemove = OnUsbRemove;
            CSFStorage.Instance.Init();

            SearchLogger.Log("");
            int ret = ThumbnailAdapter.Init();
            SearchLogger.Log($"ThumbnailAdapter init ret = {ret}");

            // A failure to create the cache directory is only logged. Initialization still
            // completes and is not tried again.
            if (!Directory.Exists(CSFCachePath))
            {
                SearchLogger.Log("CSFCachePath is not exist");
                try
                {
                    Directory.CreateDirectory(CSFCachePath);
                }
                catch (Exception ex)
                {
                    SearchLogger.Log($"Create directory failed!!! {ex.Message}");
                }
            }

            initialized = true;
        }

        /// <summary>
        /// Clears the content agent connection and releases resources.
        /// </summary>
        /// <remarks>
        /// Call this method to properly disconnect from the content service
        /// and clean up any pending operations.
        /// </remarks>
        public void Clear()
        {
            // The same agent is used again by the next RequestData, which disconnects it again
            // before each device request.
            conAgent.Disconnect();
        }

        /// <summary>
        /// Initiates a content search request across USB storage devices.
        /// </summary>
        /// <param name="keyword">The search keyword to filter content.</param>
        /// <param name="newRequest">Whether this is a new search request or continuation of pagination.</param>
        /// <returns>The request ID for tracking the search operation, or -1 if no USB devices are available.</returns>
        /// <remarks>
        /// This method initiates asynchronous content scanning across all connected USB storage devices.
        /// Results are delivered via callbacks as content discovery progresses.
        ///
        /// The search process:
        /// 1. Validates CSF wrapper initialization
        /// 2. Cancels any pending thumbnail requests
        /// 3. Clears previous search results
        /// 4. Iterates through USB storage devices
        /// 5. Dispatches content queries to each device
        /// 6. Generates thumbnails for discovered content
        ///
        /// For paginated results, set newRequest to false to continue from the current position.
        /// </remarks>
        public int RequestData(string keyword, bool newRequest = true)
        {
            Init();

            SearchLogger.Log("keyword = " + keyword);
            // Pending thumbnails are cancelled before the collection is cleared, because their
            // indices would point into the new result set.
            ThumbnailAdapter.RequestCancelAll();
            CSFCollection.Instance.Clear();

            CSFCollection.Instance.ReqID = reqID;
            if (newRequest)
            {
                // Only a new search starts again from the first device. A continuation keeps
                // reqUSBIndex, so scanning resumes at the device the callback moved on to.
                reqUSBIndex = 0;
            }
            // itemIndex restarts with the cleared collection. OnThumbnailCallback finds a model
            // through allCollection[index], so this counter must stay in step with the items Add
            // appends.
            itemIndex = 0;

            SearchLogger.Log("USB Count = " + CSFStorage.Instance.USBList.Count);

            // With no device the collection is already empty and -1 is returned. reqID and keyword
            // keep their previous values.
            if (CSFStorage.Instance.USBList.Count == 0)
            {
                return -1;
            }

            // A fresh id is drawn on every call, including continuations (newRequest false), in
            // the range 0 to 99999998. It fits in an int, so pUserData.ToInt32() in CSFCallback
            // gives it back unchanged.
            reqID = new Random().Next(0, 99999999);
            SearchLogger.Log("reqID = " + reqID);

            this.keyword = keyword;

            RequestDataByUSB();

            return reqID;
        }

        private void RequestDataByUSB()
        {
            try
            {
                SearchLogger.Log("USBIndex = " + reqUSBIndex);
                GeneralParam generalParam = new GeneralParam();
                generalParam.SourceName = "SOURCE_MSC";
                // If the device list has shrunk, this indexing throws. The catch below only logs
                // it, and no request is issued for that device.
                SearchLogger.Log("MountPath = " + CSFStorage.Instance.USBList[reqUSBIndex].MountPath);
                generalParam.ScanPath = CSFStorage.Instance.USBList[reqUSBIndex].MountPath;
                generalParam.SortCategory = "CATEGORY-KEYWORD-SEARCH1";
                generalParam.KeyWord = keyword;
                // The shared agent is disconnected before each device's request, so it carries
                // only the request built here.
                conAgent.Disconnect();
                // reqID travels as the user-data pointer and comes back as pUserData in
                // CSFCallback.
                ErrorCode errorCode = conAgent.RequestList(generalParam, CSFCallback, new IntPtr(reqID));
                SearchLogger.Log("errorCode = " + errorCode);
            }
            catch (Exception ex)
            {
                SearchLogger.Log("ex.Message = " + ex.Message);
            }
        }

        /// <summary>
        /// Callback handler for content scanning operations.
        /// </summary>
        /// <param name="pUserData">User data pointer containing request ID.</param>
        /// <param name="agent">Content agent handle.</param>
        /// <param name="eventType">Type of content scan event.</param>
        /// <param name="nHandle">Operation handle (1 = in progress, 0 = complete).</param>
        /// <param name="szData">Additional event data.</param>
        /// <returns>True if the callback was handled successfully.</returns>
        /// <remarks>
        /// This callback processes content discovery events during USB device scanning:
        ///
        /// Event types handled:
        /// - CSF_EVENT_TYPE_DISCOVER_CONTENT: Process discovered video, audio, and image files
        /// - CSF_EVENT_TYPE_EXTRACT_COMPLETE: Handle scan completion and trigger next request
        ///
        /// The callback is responsible for:
        /// - Validating request ID to ensure callback belongs to current request
        /// - Processing discovered content items and creating CSFModel objects
        /// - Applying content limits per media type (max 20 items per category)
        /// - Requesting thumbnails for discovered content
        /// - Managing transitions between USB devices during scanning
        /// - Triggering callbacks to update UI with new content
        ///
        /// Content limits are enforced:
        /// - Maximum 20 music files per search
        /// - Maximum 20 video files per search
        /// - Maximum 20 photo/image files per search
        /// </remarks>
        public bool CSFCallback(IntPtr pUserData, AgentHandle agent, EventType eventType, int nHandle, string szData)
        {
            SearchLogger.Log("eventType:" + eventType);
            SearchLogger.Log("nHandle:" + nHandle + " =====>>>>> nHandle == 1 : scan not complete ; nHandle == 0 : scan complete");

            // Each request passes its reqID as the user-data pointer, so events still arriving
            // from an earlier request are dropped here. They return true like handled events and
            // change no state.
            if (reqID != pUserData.ToInt32())
            {
                SearchLogger.Log("reqID not match reqID = " + reqID + ", pUserData = " + pUserData);
                return true;
            }

            switch (eventType)
            {
                case EventType.CSF_EVENT_TYPE_DISCOVER_CONTENT:
                    PageParam pageParam = new PageParam();
                    pageParam.Mask = 4;
                    pageParam.Column = 8;
                    pageParam.Row = 2;
                    pageParam.NeedPadding = false;
                    pageParam.GroupIndex = -1;
                    pageParam.Order = PageOrder.CSF_PAGE_ORDER_SORT;
                    conAgent.SetPageStyle(pageParam);

                    SearchLogger.E("conAgent.ItemCount = " + conAgent.ItemCount);
                    for (int i = 0; i < conAgent.ItemCount; i++)
                    {
                        conAgent.MoveToIndex(i);

                        int mediaType = 0;
                        conAgent.GetItemValue("MEDIA_TYPE", ref mediaType);
                        ItemMediaType itemMediaType = ConvertMediaType(mediaType);

                        // Each capped kind stops at 20. The check uses ==, so it holds only while
                        // Add never lets a collection go past 20. 360VR images share the photo
                        // limit. Kinds not listed here, including CSF_MAX_ITEM from
                        // ConvertMediaType, go straight to Add.
                        if (itemMediaType == ItemMediaType.CSF_ITEM_MEDIA_TYPE_AUDIO && CSFCollection.Instance.musicCollection.Count == 20
                            || (itemMediaType == ItemMediaType.CSF_ITEM_MEDIA_TYPE_VIDEO && CSFCollection.Instance.videoCollection.Count == 20)
                            || ((itemMediaType == ItemMediaType.CSF_ITEM_MEDIA_TYPE_IMAGE || itemMediaType == ItemMediaType.CSF_ITEM_MEDIA_TYPE_IMAGE_360VR) && CSFCollection.Instance.photoCollection.Count == 20))
                        {
                            SearchLogger.Log($"Type {mediaType} has {20} items, skip");
                        }
                        else
                        {
                            CSFModel csfModel = new CSFModel();
                            csfModel.mediaType = mediaType;
                            csfModel.itemMediaType = itemMediaType;
                            conAgent.GetItemValue("TITLE", ref csfModel.title);
                            conAgent.GetItemValue("FILE_PATH", ref csfModel.filePath);
                            conAgent.GetItemValue("WIDTH", ref csfModel.width);
                            conAgent.GetItemValue("HEIGHT", ref csfModel.height);
                            conAgent.GetItemValue("ID_CSF", ref csfModel.idCSF);
                            conAgent.GetItemValue("FORMAT", ref csfModel.format);
                            conAgent.GetItemValue("ARTIST", ref csfModel.artist);
                            conAgent.GetItemValue("ALBUM", ref csfModel.album);
                            conAgent.GetItemValue("GENRE", ref csfModel.genre);
                            conAgent.GetItemValue("SIZE", ref csfModel.size);
                            conAgent.GetItemValue("MODIFIED_TIME", ref csfModel.modifiedTime);
                            conAgent.GetItemValue("DURATION", ref csfModel.duration);
                            conAgent.GetItemValue("PLAYED_COUNT", ref csfModel.playedCount);

                            csfModel.deviceName = CSFStorage.Instance.USBList[this.reqUSBIndex].Name;
                            csfModel.devicePath = CSFStorage.Instance.USBList[this.reqUSBIndex].MountPath;

                            SearchLogger.E("================start===================");
                            SearchLogger.E("title = " + csfModel.title);
                            SearchLogger.E("filePath = " + csfModel.filePath);
                            SearchLogger.E("width = " + csfModel.width);
                            SearchLogger.E("height = " + csfModel.height);
                            SearchLogger.E("mediaType = " + csfModel.mediaType);
                            SearchLogger.E("itemMediaType = " + csfModel.itemMediaType);
                            SearchLogger.E("idCSF = " + csfModel.idCSF);
                            SearchLogger.E("format = " + csfModel.format);
                            SearchLogger.E("artist = " + csfModel.artist);
                            SearchLogger.E("album = " + csfModel.album);
                            SearchLogger.E("genre = " + csfModel.genre);
                            SearchLogger.E("size = " + csfModel.size);
                            SearchLogger.E($"modifiedDate = {csfModel.modifiedTime}");
                            SearchLogger.E("duration = " + csfModel.duration);
                            SearchLogger.E("playedCount = " + csfModel.playedCount);
                            SearchLogger.E("deviceName = " + csfModel.deviceName);
                            SearchLogger.E("devicePath = " + csfModel.devicePath);
                            SearchLogger.E("================end====================");

                            // Zero or -1 means the size is unknown. A square 240x240 stands in so
                            // the thumbnail width in RequestThumbnail never divides by zero or a
                            // negative height.
                            if (csfModel.width == 0 || csfModel.height == 0 || csfModel.width == -1 || csfModel.height == -1)
                            {
                                csfModel.width = 240;
                                csfModel.height = 240;
                            }

                            // A positive result gives the model the next index. -1 stops reading
                            // the rest of this batch. Any other value skips only this item.
                            int state = CSFCollection.Instance.Add(csfModel);
                            if (state > 0)
                            {
                                SearchLogger.Log("Add success itemIndex = " + this.itemIndex);
                                csfModel.index = this.itemIndex;
                                ++this.itemIndex;
                            }
                            else if (state == -1)
                            {
                                SearchLogger.E("Add item count exceed limitation");
                                break;
                            }
                            else
                            {
                                SearchLogger.E("Not Add");
                            }
                        }
                    }
                    try
                    {
                        // The UI is told about the new data first. Thumbnails are then requested
                        // for every item now in the collections, not only the ones added by this
                        // event, and each arrives later through the model's ThumbnailCB.
                        this.CSFDataCB?.Invoke(CSFCollection.Instance, DataUpdateType.REQUEST_DATA_REAY);
                        for (int i = 0; i < CSFCollection.Instance.musicCollection.Count; i++)
                        {
                            CSFModel csfModel = CSFCollection.Instance.musicCollection[i];
                            SearchLogger.Log("music : " + csfModel.title + "." + csfModel.format);
                            this.RequestThumbnail(csfModel);
                        }

                        for (int i = 0; i < CSFCollection.Instance.photoCollection.Count; i++)
                        {
                            CSFModel csfModel = CSFCollection.Instance.photoCollection[i];
                            SearchLogger.Log("photo : " + csfModel.title + "." + csfModel.format);
                            this.RequestThumbnail(csfModel);
                        }

                        for (int i = 0; i < CSFCollection.Instance.videoCollection.Count; i++)
                        {
                            CSFModel csfModel = CSFCollection.Instance.videoCollection[i];
                            SearchLogger.Log("video : " + csfModel.title + "." + csfModel.format);
                            this.RequestThumbnail(csfModel);
                        }
                    }
                    catch (Exception e)
                    {
                        SearchLogger.Log("----- error : " + e);
                    }

                    // nHandle 0 marks the end of this device's scan. The next device is queued on
                    // a worker thread after 100 ms. After the last device nothing more is
                    // requested.
                    if (nHandle == 0)
                    {
                        this.reqUSBIndex++;
                        SearchLogger.E("this.reqUSBIndex = " + this.reqUSBIndex);
                        if (this.reqUSBIndex < CSFStorage.Instance.USBList.Count)
                        {
                            Task.Run(() =>
                            {
                                Thread.Sleep(100);
                                this.RequestDataByUSB();
                            });
                        }
                    }

                    break;

                case EventType.CSF_EVENT_TYPE_EXTRACT_COMPLETE:
                    SearchLogger.Log("----- CSF_EVENT_TYPE_EXTRACT_COMPLETE: Scan Complete ");
                    // This reruns RequestData as a continuation. The collection is cleared and a
                    // new reqID is drawn, but the device position is kept. The keyword comes from
                    // StateMachine.EntryViewState.inputKeyword, not the stored keyword field.
                    Task.Run(() =>
                    {
                        // Once every device has been visited, the extract-complete event starts
                        // nothing new.
                        if (this.reqUSBIndex >= CSFStorage.Instance.USBList.Count)
                        {
                            return;
                        }
                        SearchLogger.Log("----- CSF_EVENT_TYPE_EXTRACT_COMPLETE: Scan Complete and do request");
                        this.RequestData(StateMachine.EntryViewState.inputKeyword, false);
                    });
                    break;

                default:
                    SearchLogger.Log("eventType:" + eventType);
                    // Any other event moves the device position on without issuing a request.
                    this.reqUSBIndex++;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Callback handler for USB device removal events.
        /// </summary>
        /// <remarks>
        /// This method is called when a USB storage device is disconnected.
        /// It filters out invalid content from the removed device and notifies UI components.
        /// </remarks>
        public void OnUsbRemove()
        {
            SearchLogger.Log("");
            // Items from the removed device are filtered out before listeners are told, so the
            // collection they receive has already been reduced.
            CSFCollection.Instance.FilterValidData();
            this.CSFDataCB?.Invoke(CSFCollection.Instance, DataUpdateType.STORAGE_REMOVED);
        }

        private void RequestThumbnail(CSFModel csfModel)
        {
            List<string> listSavePath = new List<string>();
            // The cache file is named after the item index, so a later search reuses the same file
            // names. The path check in OnThumbnailCallback keeps a late result off a different
            // item.
            listSavePath.Add(CSFCachePath + csfModel.index + ".jpg");
            SearchLogger.E("savePath = " + listSavePath[0]);

            ErrorCode ret = ThumbnailAdapter.RequestAsyncCheckJpeg(
                csfModel.filePath,
                csfModel.itemMediaType,
                Orientation.ORIENTATION_EXIF_ALIGN,
                ExtendDevType.EXTEND_DEVICE_TYPE_STORAGE,
                csfModel.width * CommonDefine.RESULT_ITEM_UNIT_H * 8 / csfModel.height,
                CommonDefine.RESULT_ITEM_UNIT_H * 8,
                1,
                false,
                false,
                listSavePath, OnThumbnailCallback, csfModel.index);
            SearchLogger.E("errorCode = " + ret);
        }

        private bool OnThumbnailCallback(ThumbnailResult InValue)
        {
            SearchLogger.E("");
            ThumbnailResultType thumbnailResultType = ThumbnailResultType.CSF_THUMB_RESULT_TYPE_ERROR_COMMON;

            // A null result is the only case that returns false without any lookup. Non-success
            // codes fall through and return true with no change.
            if (InValue == null)
            {
                SearchLogger.E("InValue is null, return");
                return false;
            }

            thumbnailResultType = InValue.Thumb_error_code;
            SearchLogger.E($"eventCode = [{thumbnailResultType}]");

            if (thumbnailResultType == ThumbnailResultType.CSF_THUMB_RESULT_TYPE_SUCCESS)
            {
                int index = InValue.UserData;
                string thumPath = InValue.Save_path[0];
                string oriPath = InValue.Origin_path;

                SearchLogger.E($"index = [{index}]");
                SearchLogger.E($"thumPath = [{thumPath}]");
                SearchLogger.E($"oriPath = [{oriPath}]");

                try
                {
                    // An index past the current collection belongs to a result set that has since
                    // been cleared, so the result is dropped.
                    if (CSFCollection.Instance.allCollection.Count <= index)
                    {
                        SearchLogger.E("CSFCollection.Instance.allCollection.Count == " + CSFCollection.Instance.allCollection.Count + ", index == " + index + " !!!, index out of range !!!, return !!!");
                        return false;
                    }

                    CSFModel csfModel = CSFCollection.Instance.allCollection[index];
                    // The slot now holds a different file, so the thumbnail is discarded. This
                    // still returns true.
                    if (csfModel.filePath != oriPath)
                    {
                        SearchLogger.E("Path not match!!! filePath = " + csfModel.filePath);
                        return true;
                    }

                    csfModel.thumbnailPath = thumPath;

                    csfModel.ThumbnailCB?.Invoke(csfModel);
                }
                catch (Exception ex)
                {
                    SearchLogger.Log("----- eerror : " + ex);
                }
            }

            return true;
        }

        private ItemMediaType ConvertMediaType(int csfType)
        {
            SearchLogger.Log("csfType = " + csfType);
            // Formats not listed stay CSF_MAX_ITEM. The callback does not cap them.
            ItemMediaType itemType = ItemMediaType.CSF_MAX_ITEM;

            switch ((CONTENT_MEDIA_FORMAT)csfType)
            {
                case CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_JPEG:
                    itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_IMAGE;
                    break;
                case CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_MPEG:
                    itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_VIDEO;
                    break;
                case CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_MP3:
                    itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_AUDIO;
                    break;
                case CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_WAV:
                    itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_VOICE;
                    break;
                case CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_JPEG_360VR:
                    // Without 360VR support the item is treated as a plain image or video, and it
                    // counts toward that kind's limit.
                    if (TVStatusGetter.Instance.IsSystemInfoKey360vrSupport())
                    {
                        itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_IMAGE_360VR;
                    }
                    else
                    {
                        itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_IMAGE;
                    }
                    break;
                case CONTENT_MEDIA_FORMAT.CSF_CONTENT_MEDIA_MPEG_360VR:
                    if (TVStatusGetter.Instance.IsSystemInfoKey360vrSupport())
                    {
                        itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_VIDEO_360VR;
                    }
                    else
                    {
                        itemType = ItemMediaType.CSF_ITEM_MEDIA_TYPE_VIDEO;
                    }
                    break;
                default:
                    break;
            }
            SearchLogger.Log("itemType = " + itemType);

            return itemType;
        }
    }
}
