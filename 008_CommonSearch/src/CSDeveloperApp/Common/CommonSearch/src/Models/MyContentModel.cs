/*
 * Builds a search card for a local media file from a CSFModel found on a USB device. The
 * constructor splits the file path, formats the date, duration, size and resolution, and picks an
 * icon and a thumbnail ratio. PrepareAddText then joins the formatted values into one subtitle
 * line in addtext[0]. It must run last because it reads those fields. GetFormattedDuration also
 * fills durationForTts as a side effect, and GetTtsText uses that value so the spoken duration
 * reads as words rather than h:mm:ss.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.UIControls.Generic;
using Tizen.TV.UIControls.Generic.TextLabel;
using static Tizen.TV.Service.CommonSearch.SearchEnums;
using static Tizen.TV.Service.CommonSearch.Types;
using Tizen.TV.Service.Notifications.SnapTray;
using Tizen.TV.UIControls.Tile;
using Tizen.TV.UIControls.Tile.Controls;
using System.Runtime.Loader;
using Tizen.TV.Device.Terms;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class MyContentModel : BaseModel
    {
        /// <summary>
        /// Binary size units used by GetFormattedSize, where 1 KB is 1024 bytes.
        /// </summary>
        private const long KB = 1024;             /*!< Defines the size of a kilobyte */
        private const long MB = 1024 * 1024;      /*!< Defines the size of a Megabyte */
        private const long GB = 1024 * 1024 * 1024;/*!< Defines the size of a Gigabyte */
        /// <summary>
        /// Numeric media type codes compared with csfModel.mediaType in GetIconPath only; the other
        /// methods switch on csfModel.itemMediaType instead.
        /// </summary>
        private const int MediaTypeImage = 2;
        private const int MediaTypeVideo = 3;
        private const int MediaTypeMusic = 5;
        public CSFModel csfModel;     //csf格式的本地内容模型
        public string fileName = "";
        public string date = "";
        public string duration = "";
        /// <summary>
        /// Spoken form of the duration, built by GetFormattedDuration from localized hour, minute
        /// and second texts; it is empty for a zero duration.
        /// </summary>
        public string durationForTts = "";
        public string format = "";
        public string size = "";
        public string resolution = "";
        public string contentpath = "";

        public string album = "";
        public string artist = "";
        public string iconPath = "";

       public MyContentModel(CSFModel csfModel, SafeJsonElement model) : base(model)
        {
            // The path is split at its last '/', so "/mnt/usb/Movies/a.mp4" gives fileName "a.mp4"
            // and contentpath "/mnt/usb/Movies". The path must contain a '/', because an index of
            // -1 makes Substring(0, -1) throw.
            int index = csfModel.filePath.LastIndexOf('/');
            fileName = csfModel.filePath.Substring(index + 1);        // 文件名
            contentpath = csfModel.filePath.Substring(0, index);      // 目录路径
            this.csfModel = csfModel;
            itemViewType = uniqueTypeIndex.MYCONTENT_ITEM;
            domains.Add("USB");
            imagePath = csfModel.thumbnailPath;
            title = fileName;
            date = GetFormattedDate(csfModel.modifiedTime);
            duration = GetFormattedDuration(csfModel.duration);
            format = csfModel.format.ToUpperInvariant();            // 文件格式
            size = GetFormattedSize(csfModel.size);
            resolution = csfModel.width.ToString() + " x " + csfModel.height.ToString();
            // The Unicode replacement character is removed from album, artist and genre; a null
            // value stays null, and AddToText then skips it.
            album = csfModel.album?.Replace("�", "");               // 排除乱码
            artist = csfModel.artist?.Replace("�", "");             // 排除乱码
            genre = csfModel.genre?.Replace("�", "");               // 排除乱码
            iconPath = GetIconPath(csfModel.mediaType);
            FillThumbnailRatioType(this.csfModel.itemMediaType, csfModel.width, csfModel.height);
            // Runs after every formatted field above is set, because the subtitle is built from
            // date, duration, format, size, resolution, album, artist and genre.
            PrepareAddText(this.csfModel.itemMediaType);

            SearchLogger.E("================start===================");
            SearchLogger.E($"imagePath = {imagePath}");
            SearchLogger.E($"filename = {fileName}");
            SearchLogger.E($"contentpath = {contentpath}");
            SearchLogger.E($"title = {title}");
            SearchLogger.E($"date = {date}");
            SearchLogger.E($"duration = {duration}");
            SearchLogger.E($"format = {format}");            
            SearchLogger.E($"size = {size}");            
            SearchLogger.E($"resolution = {resolution}");            
            SearchLogger.E($"album = {album}");            
            SearchLogger.E($"artist = {artist}");        
            SearchLogger.E($"genre = {genre}");                        
            SearchLogger.E($"iconPath = {iconPath}");            
            SearchLogger.E($"thumbnailRatioType = {thumbnailRatioType}");    
            SearchLogger.E($"addtext[0] = {addtext[0]}");    
            SearchLogger.E("================end====================");

        }
        /// <summary>
        /// Speaks the title, then a comma-separated list per media type that follows the subtitle
        /// order but uses durationForTts. Photos and other files reuse the subtitle, with its "|"
        /// separators turned into commas.
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            // The device mount path is swapped for the device name and each '/' becomes "  >  ",
            // so with devicePath "/mnt/usb" and deviceName "USB", the folder "/mnt/usb/Movies"
            // reads "USB  >  Movies".
            string dirPath = contentpath.Replace(csfModel.devicePath, csfModel.deviceName).Replace("/", "  >  ");
            switch (csfModel.itemMediaType)
            {
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Video:
                    ttsText.Append($"{date},{durationForTts},{format},{size},{resolution},{dirPath}");
                    break;
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Music:
                    ttsText.Append($"{album},{artist},{genre},{durationForTts},{format},{size},{date},{dirPath}");
                    break;
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Photo:
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Other:
                default:
                    ttsText.Append(addtext[0].Replace("|",","));
                    break;
            }
            return ttsText.ToString();
        }

        /// <summary>
        /// Treats modifiedTime as seconds since the Unix epoch. The epoch is converted to local
        /// time first and the seconds are added after, so the yyyy-MM-dd result is a local calendar
        /// day.
        /// </summary>
        private string GetFormattedDate(ulong modifiedTime)
        {
            // The time (seconds) of file last modification since 1970. It should be converted to the local time
            DateTime dtLocalTime = new DateTime(1970, 1, 1);
            dtLocalTime = dtLocalTime.ToLocalTime();
            dtLocalTime = dtLocalTime.AddSeconds(modifiedTime);
            return string.Format("{0:yyyy-MM-dd}", dtLocalTime);
        }
        /// <summary>
        /// Converts milliseconds to h:mm:ss, or to mm:ss when under an hour, with minutes and
        /// seconds zero-padded. 3725000 ms is 3725 s, which gives 1 h, 2 min, 5 s and "1:02:05";
        /// 65000 ms gives "01:05". Integer division drops fractions of a second.
        /// </summary>
        private string GetFormattedDuration(ulong duration)
        {
            //video content duration (ms)
            ulong videoDtSeconds = duration / 1000;
            ulong videoHour = videoDtSeconds / 3600;
            ulong videoMinute = ((videoDtSeconds % 3600) / 60);
            ulong videoSecond = (videoDtSeconds % 60);
            //return time text, if seconds less than 10 then show 0s,and minutes is same,and hour equals 0 then not show hour
            string newVideSecondValue = videoSecond > 9 ? videoSecond.ToString() : "0" + videoSecond.ToString();
            string newVideoMinute = videoMinute > 9 ? videoMinute.ToString() : "0" + videoMinute.ToString();
            string formattedDuration = videoHour == 0 ? newVideoMinute + ":" + newVideSecondValue : videoHour.ToString() + ":" + newVideoMinute + ":" + newVideSecondValue;

            // durationForTts is reset on each call and built only from non-zero parts, using the
            // singular text when a part equals 1. For 3725000 ms it joins the hour, minute and
            // second texts; for 0 ms it stays empty.
            durationForTts = "";

            if (videoHour > 0)
            {
                durationForTts = videoHour == 1 ? TextResources.Resources.TV_SID_MIX_HOUR.Replace("{0}", videoHour.ToString())
                                                : TextResources.Resources.TV_SID_MIX_HOURS.Replace("{0}", videoHour.ToString());
            }
            if (videoMinute > 0)
            {
                durationForTts += videoMinute == 1 ? TextResources.Resources.TV_SID_GUIDE_TIME_MIX.Replace("{0}", videoMinute.ToString())
                                                   : TextResources.Resources.TV_SID_COM_MIX_MINUTES.Replace("{0}", videoMinute.ToString());
            }
            if (videoSecond > 0)
            {
                durationForTts += videoSecond == 1 ? TextResources.Resources.COM_SID_1_SECOND
                                                   : TextResources.Resources.TV_SID_MIX_SECONDS.Replace("{0}", videoSecond.ToString());
            }
            return formattedDuration;
        }
        /// <summary>
        /// Picks the unit by size range and prints two decimals with the invariant culture: 500
        /// gives "500.00B", 1536 gives "1.50KB" and 3145728 gives "3.00MB".
        /// </summary>
        private string GetFormattedSize(ulong size)
        {
            string formattedSize = "";
            double calculatedTemp = 0;

            SearchLogger.Log($"size: [{size}]");

            if (size < KB)
            {
                formattedSize = size.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "B";
            }
            else if (size / MB < 1)
            {
                calculatedTemp = (double)size / KB;
                SearchLogger.Log($"KB size: [{calculatedTemp}]");
                formattedSize = calculatedTemp.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "KB";
            }
            else if (size / GB < 1)
            {
                calculatedTemp = (double)size / MB;
                SearchLogger.Log($"MB size: [{calculatedTemp}]");
                formattedSize = calculatedTemp.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "MB";
            }
            else
            {
                calculatedTemp = (double)size / GB;
                SearchLogger.Log($"GB size: [{calculatedTemp}]");
                formattedSize = calculatedTemp.ToString("F2", global::System.Globalization.CultureInfo.InvariantCulture) + "GB";
            }
            return formattedSize;
        }

        /// <summary>
        /// Helper method to concatenate items to the addtext string with separator
        /// </summary>
        private void AddToText(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                addtext[0] += text;
                addtext[0] += "  |  ";
            }
        }

        /// <summary>
        /// Music always gets 1:1. Other media use the pixel size: taller than wide gives 2:3, equal
        /// non-zero sides give 1:1, and anything else, including 0 x 0, gives 16:9.
        /// </summary>
        private void FillThumbnailRatioType(Tizen.TV.Multimedia.ContentService.ItemMediaType itemMediaType, int width, int height)
        {
            if (itemMediaType == Tizen.TV.Multimedia.ContentService.ItemMediaType.Music)
            {
                // Setting image ratio as 1:1 for music files.
                this.thumbnailRatioType = ImageRatio.TYPE_1_1;
            }
            else
            {
                if (height > width)
                {
                    this.thumbnailRatioType = ImageRatio.TYPE_2_3;
                }
                else if (height > 0 && height == width)
                {
                    this.thumbnailRatioType = ImageRatio.TYPE_1_1;
                }
                else
                {
                    this.thumbnailRatioType = ImageRatio.TYPE_16_9;
                }
            }
        }

        /// <summary>
        /// Rebuilds addtext[0] from scratch in a per-type order and always ends with the folder
        /// path, which gets no trailing separator. A video reads date, duration, format, size,
        /// resolution and folder, ending for example in "MP4  |  1.50KB  |  1920 x 1080  |  USB
        /// &gt;  Movies".
        /// </summary>
        private void PrepareAddText(Tizen.TV.Multimedia.ContentService.ItemMediaType itemMediaType)
        {
            this.addtext[0] = "";
            // Same device-name substitution as in GetTtsText, so the spoken and displayed folder
            // paths match.
            string dirPath = contentpath.Replace(csfModel.devicePath, csfModel.deviceName).Replace("/", "  >  ");
            switch (itemMediaType)
            {
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Video:
                    AddToText(this.date);
                    AddToText(this.duration);
                    AddToText(this.format);
                    AddToText(this.size);
                    AddToText(this.resolution);
                    addtext[0] += dirPath;
                    break;
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Music:
                    AddToText(this.album);
                    AddToText(this.artist);
                    AddToText(this.genre);
                    AddToText(this.duration);
                    AddToText(this.format);
                    AddToText(this.size);
                    AddToText(this.date);
                    addtext[0] += dirPath;
                    break;
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Photo:
                case Tizen.TV.Multimedia.ContentService.ItemMediaType.Other:
                default:
                    AddToText(this.date);
                    AddToText(this.format);
                    AddToText(this.size);
                    AddToText(this.resolution);
                    addtext[0] += dirPath;
                    break;
            }
        }

        /// <summary>
        /// Maps the numeric media type to a common thumbnail-info icon; any code other than image,
        /// video or music returns an empty path.
        /// </summary>
        private string GetIconPath(int mediaType)
        {
            string iconPath = "";
            switch (mediaType)
            {
                case MediaTypeVideo:
                    iconPath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_thumbnailinfo_play");
                    break;
                case MediaTypeMusic:
                    iconPath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_thumbnailinfo_music");
                    break;
                case MediaTypeImage:
                    iconPath = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_icon_thumbnailinfo_gallery");
                    break;
            }
            return iconPath;
        }
    }
}
