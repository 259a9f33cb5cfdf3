/*
 * Holds one media search result: its file and thumbnail paths, size and metadata, the device it is
 * stored on, and a callback that receives the model itself.
 */
using Tizen.TV.Multimedia.ContentService;

namespace Tizen.TV.Service.CommonSearch
{
    public class CSFModel
    {
        public string title;
        public string filePath;
        public string thumbnailPath;
        public string idCSF;
        public int width;
        public int height;
        public int mediaType;
        public int deviceType;
        // index value stored within transcode results
        public int index;
        public string format;
        public string artist;
        public string album;
        public string genre;
        public ulong modifiedTime;
        public ulong size;
        public ulong duration;
        public ulong playedCount;
        public string deviceName;
        /// <summary>
        /// CSFCollection.FilterValidData compares this value with USB mount paths to drop results
        /// from removed devices.
        /// </summary>
        public string devicePath;
        /// <summary>
        /// Decides which list CSFCollection.Add files the item into.
        /// </summary>
        public ItemMediaType itemMediaType;

        public delegate void ThumbnailDelegate(CSFModel model);

        public ThumbnailDelegate ThumbnailCB;
    }
}
