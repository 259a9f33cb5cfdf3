/*
 * Builds search cards for art and ambient items from the content_info JSON. For every item, the
 * constructor fills the id, title, poster, deeplink and content count. It then uses the item's
 * type, and for art its sub-type, to choose the view type and the subtitle text in addtext.
 * GetTtsText later reads the same artType and addtext entries to speak what the card shows. Types
 * other than "art" and "ambient" keep only the common fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.UIControls.Generic;
using Tizen.TV.UIControls.Generic.TextLabel;
using static Tizen.TV.Service.CommonSearch.SearchEnums;
using static Tizen.TV.Service.CommonSearch.Types;
using Tizen.TV.UIControls.Generic.ImageView;
using Tizen.TV.Service.Notifications.SnapTray;
using static Tizen.TV.Service.CommonSearch.CommonFunction;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIControls.Tile;
using Tizen.TV.UIControls.Bubbles.RadialCategory;
using Tizen.TV.UIControls.Tile.Controls;
using Color = Tizen.NUI.Color;
using Size = Tizen.NUI.Size;
using Rectangle = Tizen.NUI.Rectangle;
using TextLabel = Tizen.NUI.BaseComponents.TextLabel;
using Tizen.TV.Device.Terms;
using System.Runtime.Loader;
using System.Drawing;
using System.Globalization;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Search result model for art and ambient items.
    /// </summary>
    public class LifeStyleModel : BaseModel
    {
        public string deeplinkInfo = "";      // Paintings deeplink information
        public string contentID = "";         // To Display the Details of the content
        /// <summary>
        /// Sub-type of an art item ("artwork", "subcategory" or "artist"), kept so GetTtsText can
        /// follow the same branch the constructor took.
        /// </summary>
        string artType = "";
        /// <summary>
        /// Raw content_count string; it is parsed to a number only for subcategory and artist
        /// items.
        /// </summary>
        string contentCount = "";
        public LifeStyleModel(SafeJsonElement model) : base(model)
        {
            SafeJsonElement contentInfo = model["content_info"];
            this.contentID = (string)contentInfo["id"];
            this.title = (string)contentInfo["title"];
            imagePath = (string)contentInfo["poster"]["images"]["url"];
            deeplinkInfo = (string)contentInfo["deeplink"];
            this.contentCount = (string)contentInfo["content_count"];            

            if ((string)model["type"] == "art")
            {
                itemViewType = uniqueTypeIndex.ART;
                string strArtistName = (string)contentInfo["artist_name"];
                artType = (string)contentInfo["type"];
                SearchLogger.Log("Art Title:" + title + ", ArtType: " + artType);
                SafeJsonElement tags = contentInfo["tags"];

                // Artwork shows the artist name and a hashtag line. Each tag is trimmed and blank
                // ones are dropped, so tags "sea", " " and "blue " become "#sea #blue". With no
                // tags, addtext[1] is not set.
                if (artType == "artwork")
                {
                    addtext[0] = strArtistName;
                    if (tags.Count > 0)
                    {
                        List<string> tagList = new List<string>();
                        for (int i = 0; i < tags.Count; i++)
                        {
                            var tag = (string)tags[i];
                            tag = tag.Trim();
                            if (!string.IsNullOrEmpty(tag))
                            {
                                tagList.Add("#" + tag.Trim());
                            }
                        }
                        addtext[1] = String.Join(" ", tagList);
                    }
                }
                else if (artType == "subcategory")
                {
                    int contentCountValue;
                    // The count is parsed with the invariant culture and any number style. A count
                    // of 2 or more uses the localized pieces text with the number inserted,
                    // exactly 1 uses the singular text, and zero, negative or unparseable counts
                    // leave addtext[0] unset.
                    if (int.TryParse(contentCount, NumberStyles.Any, CultureInfo.InvariantCulture, out contentCountValue))
                    {
                        if (contentCountValue >= 2)
                        {
                            addtext[0] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_NUM_PIECES, contentCountValue.ToString());
                        }
                        else if (contentCountValue == 1)
                        {
                            addtext[0] = TextResources.Resources.TV_SID_SEARCH_CBJUL_1_PIECE;
                        }
                    }
                }
                else if (artType == "artist")
                {
                    // Same count wording as for subcategory items.
                    int contentCountValue;
                    if (int.TryParse(contentCount, NumberStyles.Any, CultureInfo.InvariantCulture, out contentCountValue))
                    {
                        if (contentCountValue >= 2)
                        {
                            addtext[0] = CommonFunction.TransferMultiLanguage(TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_NUM_PIECES, contentCountValue.ToString());
                        }
                        else if (contentCountValue == 1)
                        {
                            addtext[0] = TextResources.Resources.TV_SID_SEARCH_CBJUL_1_PIECE;
                        }
                    }
                }
            }
            else if ((string)model["type"] == "ambient")
            {
                itemViewType = uniqueTypeIndex.AMBIENT;
                // Ambient items show their category as the only subtitle line.
                string strCategory = (string)contentInfo["category"];
                SearchLogger.Log("Title: " + title + ", Ambient Item with category: " + strCategory);
                addtext[0] = strCategory;
            }
        }

        /// <summary>
        /// Speaks the title, then only the addtext entries the constructor filled for this view
        /// type and art sub-type; empty entries are skipped so no bare ", " is added.
        /// </summary>
        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            if (itemViewType == uniqueTypeIndex.AMBIENT)
            {
                if (!string.IsNullOrEmpty(addtext[0]))
                {
                    ttsText.Append(addtext[0]);
                    ttsText.Append(", ");
                }
            }
            else if (itemViewType == uniqueTypeIndex.ART)
            {
                switch (artType)
                {
                    case "artwork":
                        if (!string.IsNullOrEmpty(addtext[0]))
                        {
                            ttsText.Append(addtext[0]);
                            ttsText.Append(", ");
                        }
                        if (!string.IsNullOrEmpty(addtext[1]))
                        {
                            ttsText.Append(addtext[1]);
                            ttsText.Append(", ");
                        }
                        break;
                    case "subcategory":
                        if (!string.IsNullOrEmpty(addtext[0]))
                        {
                            ttsText.Append(addtext[0]);
                            ttsText.Append(", ");
                        }
                        break;
                    case "artist":
                        if (!string.IsNullOrEmpty(addtext[0]))
                        {
                            ttsText.Append(addtext[0]);
                            ttsText.Append(", ");
                        }
                        break;
                    // An art sub-type with no branch in the constructor adds nothing beyond the
                    // title and is only logged.
                    default:
                        SearchLogger.Log("---- eх‘속? Art Title:" + title + ", ArtType: " + artType);
                        break;
                }
            }
            return ttsText.ToString();
        }
    }
}
