/*
 * Turns a game search item's content_info JSON into card fields: id, title, release date, first
 * genre, rating, a poster URL sized to the thumbnail height, and up to three option logos from
 * game_hub_options. GetTtsText speaks the title and release date, adding a lock notice when the
 * rating is adult-locked.
 */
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
using System.Web;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    public class GameModel : BaseModel
    {
        public string gameId = "";

        public GameModel(SafeJsonElement model) : base(model)
        {
            itemViewType = uniqueTypeIndex.GAME;
            gameId = (string)model["content_info"]["id"];
            title = (string)model["content_info"]["title"];
            addtext[0] = (string)model["content_info"]["release_date"];
            SearchLogger.Log("addtext[0] = " + addtext[0]);
            // Only the first genre is shown; a missing, non-array or empty genres value leaves
            // addtext[1] untouched.
            if (model["content_info"]["genres"] != null && model["content_info"]["genres"].IsArray
                && model["content_info"]["genres"].Count > 0 )
            {
                addtext[1] = (string)model["content_info"]["genres"][0];
            }
            originalRatingValue = (string)model["content_info"]["rating"];
            addtext[2] = (string)model["content_info"]["rating"];
            imagePath = (string)model["content_info"]["poster"]["images"]["square_image_url"];
            // The square image is preferred and marked 1:1; without one, the "url" image is used
            // and marked 16:9. In both cases a height parameter equal to the thumbnail height is
            // appended with "&h=".
            if (!string.IsNullOrEmpty(imagePath))
            {
                imagePath += "&h=" + FunctionProvider.GetThumbnailImageHeight().ToString();
                this.thumbnailRatioType = ImageRatio.TYPE_1_1;
            }
            else
            {
                imagePath = ((string)model["content_info"]["poster"]["images"]["url"]) + "&h=" + FunctionProvider.GetThumbnailImageHeight().ToString();
                this.thumbnailRatioType = ImageRatio.TYPE_16_9;
            }

            if (model["game_hub_options"] != null && model["game_hub_options"].IsArray 
                && model["game_hub_options"].Count > 0)
            {
                // At most three option logos are stored and the rest are counted into morecount,
                // so five options give three logos and "+2", while three or fewer set no
                // morecount.
                int i = 0;
                for (; i < model["game_hub_options"].Count && i < 3; i++)
                {
                    logoIcon[i] = (string)model["game_hub_options"][i]["poster"]["images"]["url"];
                }
                if (model["game_hub_options"].Count > i)
                {
                    morecount = "+" + (model["game_hub_options"].Count - i).ToString();
                }
            }
        }

        public override string GetTtsText()
        {
            SearchLogger.Log("----- -----");
            ttsText.Clear();
            ttsText.Append(title);
            ttsText.Append(", ");
            ttsText.Append(addtext[0]);
            ttsText.Append(", ");

            // The lock check here uses the game-hub rating wrapper rather than the parental lock
            // wrapper that ChannelModel uses.
            if(GHRatingLockPluginWrapper.Instance.CheckAdultLock(originalRatingValue))
            {
                ttsText.Append(TextResources.Resources.COM_SID_LOCKED);
                ttsText.Append(". ");            
            }

            return ttsText.ToString();
        }
    }
}
