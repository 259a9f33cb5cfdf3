/*
 * Builds and refreshes a fixed-size tile that shows a group image on a rounded card, with a title
 * and subtitle laid over it. The constructor registers a card preset. Create builds the card from
 * that preset, looks up the image and text-layout elements by id, adds the two text boxes and
 * hands the entity to UpdateView. UpdateView reads the element's UI JSON, takes the image from a
 * local cache or starts a download, fits the title's font and height, and applies padding that
 * depends on text direction. When a download finishes, OnDownloadComplete resolves the path again,
 * and both paths end in UpdateImageBasedOnDummy, which writes the chosen resource into the image
 * box.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// The tile is its own download listener: UpdateView passes this instance to
    /// RequestDownloadImage, so the result comes back through OnDownloadComplete on the same tile.
    /// </summary>
    internal class VPATGroupContentTile : VPATTileView, IFSDownloadManagerListener
    {
        public static readonly string CLASS_ID = "VPATGroupContentTile";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATGroupContentTile in GameApp.\n" +
                                                "@Required Item : focused_icon. title\n";

        /// <summary>
        /// Root card of the tile; Create builds it from the registered preset, and every later
        /// layout pass and Destroy go through this field.
        /// </summary>
        protected RoundedCard imageCard;
        /// <summary>
        /// These child elements are fetched from imageCard by element id in Create; any of them
        /// stays null when its id is not found, and the update code checks them before use.
        /// </summary>
        private Layout cardBg = null;
        private ImageBox mainImage = null;
        private Layout textBgLayout = null;
        private TextBox appTitle = null;
        private TextBox subTitle = null;

        /// <summary>
        /// Created once in the constructor; Destroy sets it to null, after which the ?. in
        /// OnDownloadComplete makes the path lookup yield null.
        /// </summary>
        private FSDownloadManager fSDownloadManager;
        /// <summary>
        /// Last image URL read from the JSON; OnDownloadComplete uses this field rather than its
        /// url argument, so a completion that arrives after a newer UpdateView resolves the newer
        /// URL.
        /// </summary>
        private string groupImageURL;
        private bool bLanguageChanged = false;

        public VPATGroupContentTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("", FuncAndLine());
            // Maps the preset name that Create later passes to RoundedCard onto
            // GroupCategoryHorizontalCard; it runs in the constructor, so the mapping is in place
            // before Create.
            PresetManager.RegisterPreset("C_AppsTab_GroupContent_Card", typeof(GroupCategoryHorizontalCard));

            // init FSDownloadManager
            fSDownloadManager = new FSDownloadManager();
        }

        /// <summary>
        /// Fixed tile size from the group-category constants; it sizes the card and also resets
        /// MyFluxView.UnitSize at the end of each UpdateView.
        /// </summary>
        protected override UnitSize TileSize
        {
            get
            {
                return new UnitSize(AppsCommonDefine.GROUP_CATEGORY_TILE_W, AppsCommonDefine.GROUP_CATEGORY_TILE_H);
            }
        }
        /// <summary>
        /// Factory that hides the base Alloc with new and always builds the tile with CLASS_ID as
        /// its class id.
        /// </summary>
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID, FuncAndLine());
            return new VPATGroupContentTile(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            // Builds the card from the preset registered in the constructor and stretches it to
            // fill the tile view.
            imageCard = new RoundedCard("C_AppsTab_GroupContent_Card", RoundedCardImageTypes.Rectangle)
            {
                Name = "AppsTab_GroupContent_Card",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_200
            };
            imageCard.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            imageCard.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            imageCard.InputEnabler["Touch"] = false;
            imageCard.InputEnabler["Tap"] = false;

            // Element ids are the keys the presets pass to AddToElementTree: "1-2" is the
            // horizontal layout, "1-2-1" the image box and "1-2-1-1" the vertical text layout.
            if (imageCard.GetElement("1-2") as Layout is Layout cBg)
            {
                cardBg = cBg;
            }
            if (imageCard.GetElement("1-2-1") as ImageBox is ImageBox mImage)
            {
                mainImage = mImage;
            }
            //text
            if (imageCard.GetElement("1-2-1-1") as Layout is Layout tBgLayout)
            {
                // The text boxes are created and attached only when the text layout is found;
                // otherwise appTitle and subTitle stay null and UpdateView skips all title and
                // subtitle work.
                tBgLayout.UnitSize = new UnitSize(AppsCommonDefine.GROUP_TEXTBGLAYOUT_W, AppsCommonDefine.GROUP_TEXTBGLAYOUT_H);
                this.textBgLayout = tBgLayout;

                // The title is added to the text layout before the subtitle.
                RenderMainText();
                RenderSubText();

                textBgLayout.UpdateLayout();
            }

            imageCard.UpdateLayout();
            myView.Add(imageCard);
            // Runs after the card is added to the view, so the first content, padding and text
            // fitting go through the same path that Update uses.
            UpdateView(entity);
        }

        /// <summary>
        /// Focus and unfocus only log and defer to the base tile.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID, FuncAndLine());
            base.OnFocused(notifyEvent);
        }
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ", FuncAndLine());
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Called by the download manager for a request made in UpdateView. On success the cache is
        /// queried again for groupImageURL, and a non-blank local path wins; on failure, or when no
        /// path comes back, the remote URL is kept, and then the image box is refreshed.
        /// </summary>
        public void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url)
        {
            AppsCommonLogger.Debug("isFSDMSuccess & fullfilename :" + isFSDMSuccess.ToString() + " & " + url?.fullfilename, FuncAndLine());
            AppsCommonLogger.Debug("imageURL:" + groupImageURL, FuncAndLine());
            if (isFSDMSuccess)
            {
                string localPath = fSDownloadManager?.GetPath(groupImageURL, false);
                if (!string.IsNullOrWhiteSpace(localPath))
                {
                    mainImageResource = localPath;
                }
                else
                {
                    mainImageResource = groupImageURL;
                }
            }
            else
            {
                mainImageResource = groupImageURL;
            }
            AppsCommonLogger.Debug("[OnDownloadComplete] mainImageResource :" + mainImageResource, FuncAndLine());
            UpdateImageBasedOnDummy();
        }

        private void UpdateView(Entity entity)
        {
            // The current element's UI JSON supplies the title, the subtitle and the extension
            // object whose appicon field is the image URL.
            JObject jObj = JObject.Parse(entity?.CurrentElement?.UIJson);
            Extension extension = jObj["extension"]?.ToObject<Extension>();

            groupImageURL = extension?.appicon;
            AppsCommonLogger.Debug("groupImageURL : " + groupImageURL, FuncAndLine());

            // The image source is chosen in three steps: a non-blank cached path for the URL;
            // else, for values starting with "http", the remote URL is shown at once while a
            // download into local storage is requested; else the value is used as is. Exceptions
            // here are only logged and leave mainImageResource unchanged.
            try
            {
                string localPathURL = fSDownloadManager.GetPath(groupImageURL, false);
                AppsCommonLogger.Debug("localPathURL : " + localPathURL, FuncAndLine());
                if (!string.IsNullOrWhiteSpace(localPathURL))
                {
                    AppsCommonLogger.Debug("local case :" + localPathURL, FuncAndLine());
                    mainImageResource = localPathURL;
                }
                else if (groupImageURL.StartsWith("http"))
                {
                    AppsCommonLogger.Debug("Request DownloadImage = : " + groupImageURL, FuncAndLine());

                    // The file name is the last path segment: for a URL ending in
                    // "/icons/tile.png", index points at the last slash, fileName is "tile.png"
                    // and the target becomes IMAGE_PATH + "tile.png".
                    int index = groupImageURL.LastIndexOf("/");

                    string fileName = groupImageURL.Substring(index + 1);
                    AppsCommonLogger.Debug("fileName: " + fileName, FuncAndLine());

                    // The remote URL is displayed until OnDownloadComplete swaps in the local
                    // file.
                    mainImageResource = groupImageURL;

                    string autofilename = AppsTabLocalStorage.IMAGE_PATH + fileName;
                    AppsCommonLogger.Debug("autofilename : " + autofilename, FuncAndLine());
                    fSDownloadManager.RequestDownloadImage(new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, string.Empty/*ca id*/, groupImageURL), this, autofilename); //api를 통한 url download
                }
                else
                {
                    AppsCommonLogger.Debug("other case :" + groupImageURL, FuncAndLine());
                    mainImageResource = groupImageURL!;
                }
                AppsCommonLogger.Debug("mainImageResource : " + mainImageResource, FuncAndLine());
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug("exception: " + e.ToString(), FuncAndLine());
            }

            // Padding is reapplied on every update: reversed layouts get Left 0 and Right 2, and
            // the others get GROUP_CATEGORY_TEXTLAYOUT_PADDING_LEFT on both sides.
            if (textBgLayout != null)
            {
                if (AppsDeviceInfo.Instance.IsReversed)
                {
                    AppsCommonLogger.Debug("RTL style", FuncAndLine());
                    textBgLayout.LayoutParam.Padding.Left = 0;
                    textBgLayout.LayoutParam.Padding.Right = 2;
                }
                else
                {
                    AppsCommonLogger.Debug("LTR style", FuncAndLine());
                    textBgLayout.LayoutParam.Padding.Left = textBgLayout.LayoutParam.Padding.Right = AppsCommonDefine.GROUP_CATEGORY_TEXTLAYOUT_PADDING_LEFT;
                }
            }

            if (appTitle != null)
            {
                // Width and font size are recomputed only when the title text changes, so repeated
                // updates with the same JSON skip the measuring loop.
                if (appTitle.Text != jObj["title"]?.ToString())
                {
                    appTitle.Text = jObj["title"]?.ToString();
                    appTitle.UnitSizeWidth = AppsDeviceInfo.Instance.IsReversed ? AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_RTL_W : AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_W;
                    appTitle.VerticalAlign = VerticalAlignment.Bottom;

                    // Seeding mainTextH with the tile height makes the loop measure at least once
                    // when the tile is taller than GROUP_CATEGORY_MAINTEXT_H. Each pass measures
                    // the title at the current size and, if it is still too tall, lowers the size
                    // by 4; a title that fits on the third pass ends at FONT_SIZE_32 minus 8.
                    int mainTextH = AppsCommonDefine.GROUP_CATEGORY_TILE_H;
                    int curFontSize = AppsCommonDefine.FONT_SIZE_32;
                    while (mainTextH > AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H)
                    {
                        mainTextH = AppsCommonFunction.GetTextHeightForWidth(jObj["title"]?.ToString(), appTitle.UnitSizeWidth, curFontSize);
                        AppsCommonLogger.Debug("mainTextH:" + mainTextH.ToString(), FuncAndLine());
                        if (mainTextH > AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H)
                        {
                            curFontSize -= 4;
                            AppsCommonLogger.Debug("curFontSize:" + curFontSize.ToString(), FuncAndLine());
                        }
                    }
                    appTitle.PointSize = curFontSize;
                }
            }
            // The subtitle step also needs appTitle because it adjusts the title's height; like
            // the title step, it runs only when the subtitle text changes.
            if (appTitle != null && subTitle != null)
            {
                if (subTitle.Text != jObj["subtitle"]?.ToString())
                {
                    subTitle.Text = jObj["subtitle"]?.ToString();
                    subTitle.UnitSizeWidth = AppsDeviceInfo.Instance.IsReversed ? AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_RTL_W : AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_W;
                    // The subtitle is measured at FONT_SIZE_16 against its direction-dependent
                    // width to decide how much height the title may keep.
                    int subTextH = AppsCommonFunction.GetTextHeightForWidth(jObj["subtitle"]?.ToString(), subTitle.UnitSizeWidth, AppsCommonDefine.FONT_SIZE_16);
                    AppsCommonLogger.Debug("subTextH:" + subTextH.ToString(), FuncAndLine());
                    if (subTextH > AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_H)
                    {
                        //needs more than 2 lines
                        if (AppsCommonFunction.GetTextHeightForWidth(appTitle.Text, appTitle.UnitSizeWidth, appTitle.PointSize) < AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H)
                        {
                            // When the subtitle is too tall and the measured title is shorter than
                            // MAINTEXT_H, the title box gives up 4 units; a title that is not
                            // shorter keeps its current height.
                            appTitle.UnitSizeHeight = AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H - 4;
                        }
                    }
                    else
                    {
                        // A subtitle that fits restores the full title height, undoing any earlier
                        // 4-unit reduction.
                        appTitle.UnitSizeHeight = AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H;
                    }
                }
            }
            // Lays out the text area again after its padding and text boxes may have changed.
            textBgLayout?.UpdateLayout();

            //match UnitSize
            MyFluxView.UnitSize = TileSize;

            // Applies the image source chosen above; a later download completion calls this again.
            UpdateImageBasedOnDummy();

            // The support check is wrapped so that a failure only logs and leaves
            // RoundCornerEnabled at its previous value.
            try
            {
                if (AppsDeviceInfo.Instance.IsRoundCornerSupport())
                {
                    imageCard.RoundCornerEnabled = true;
                }
                else
                {
                    imageCard.RoundCornerEnabled = false;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message, FuncAndLine());
            }
            imageCard.UpdateLayout();
        }
        /// <summary>
        /// The base call runs first; then the image box gets an empty resource while isDummy is
        /// set, or mainImageResource otherwise.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();
            if (mainImage != null)
            {
                if (isDummy)
                {
                    AppsCommonLogger.Debug("set resource null", FuncAndLine());
                    mainImage.ResourceUrl = "";
                }
                else
                {
                    AppsCommonLogger.Debug("set resource URL", FuncAndLine());
                    mainImage.ResourceUrl = mainImageResource;
                }
            }
        }

        /// <summary>
        /// Preset registered in the constructor; C# runs the GroupCategoryCardPreset constructor
        /// first, so "1-2-1" and "1-2-1-1" are added to the element tree before this "1-2" layout.
        /// </summary>
        public class GroupCategoryHorizontalCard : GroupCategoryCardPreset
        {
            public GroupCategoryHorizontalCard()
            {
                Layout layout1 = new Layout(LayoutTypes.HorizontalLayout)
                {
                    UnitSize = new UnitSize(AppsCommonDefine.GROUP_CATEGORY_TILE_W, AppsCommonDefine.GROUP_CATEGORY_TILE_H),
                };
                layout1.LayoutParam.ItemGap = 0;

                this.AddToElementTree("1-2", layout1);
            }
        }

        /// <summary>
        /// Base preset that supplies the full-tile image box and the vertical text area that Create
        /// looks up by id.
        /// </summary>
        public class GroupCategoryCardPreset : CardPresetBase
        {
            public GroupCategoryCardPreset()
            {
                ImageBox imagebox = new ImageBox()
                {
                    UnitSize = new UnitSize(AppsCommonDefine.GROUP_CATEGORY_TILE_W, AppsCommonDefine.GROUP_CATEGORY_TILE_H),
                    ScaleType = ImageBox.ScaleTypes.CenterCrop,
                };

                // RoundCorner
                try
                {
                    // Round corners with a custom radius are set only when the device reports
                    // support; an exception from the check is logged and the corner settings are
                    // left unset.
                    if (AppsDeviceInfo.Instance.IsRoundCornerSupport())
                    {
                        imagebox.RoundCornerEnabled = true;
                        imagebox.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Custom;
                    }
                }
                catch(Exception e)
                {
                    AppsCommonLogger.Error("Exception = " + e.Message, FuncAndLine());
                }

                // The image drops to half opacity in the pressed state and returns to full opacity
                // in the basic state.
                imagebox.UpdateStateProperty(StateUtility.Pressed, "Opacity", 0.5f);
                imagebox.UpdateStateProperty(StateUtility.Basic, "Opacity", 1.0f);
                this.AddToElementTree("1-2-1", imagebox);

                // Area
                Layout textLayout = new Layout(LayoutTypes.VerticalLayout)
                {
                    UnitSize = new UnitSize(AppsCommonDefine.GROUP_CATEGORY_TILE_W, AppsCommonDefine.GROUP_CATEGORY_TILE_H),
                };
                textLayout.LayoutParam.ItemGap = 0;
                //RTL Not Mirrored
                if (!AppsDeviceInfo.Instance.IsReversed)
                {
                    // Horizontal padding is set here only for non-reversed layouts; UpdateView
                    // sets it for both cases on each update.
                    textLayout.LayoutParam.Padding.Left = textLayout.LayoutParam.Padding.Right = AppsCommonDefine.GROUP_CATEGORY_TEXTLAYOUT_PADDING_LEFT;
                }
                textLayout.LayoutParam.Padding.Top = AppsCommonDefine.GROUP_CATEGORY_TEXTLAYOUT_PADDING_TOP;
                this.AddToElementTree("1-2-1-1", textLayout);
            }
        }

        /// <summary>
        /// The guard keeps an existing title on a repeated call; the box starts at Constant.T32 and
        /// MAINTEXT_H height, which UpdateView may later shrink in font size or height.
        /// </summary>
        private void RenderMainText()
        {
            AppsCommonLogger.Debug("RenderMainText", FuncAndLine());
            if (null != appTitle)
            {
                return;
            }
            appTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                BackgroundColor = Color.Transparent,
                UnitSize = new UnitSize(AppsDeviceInfo.Instance.IsReversed ? AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_RTL_W : AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_W, AppsCommonDefine.GROUP_CATEGORY_MAINTEXT_H),
                Name = "appsTitle",
                OverflowOption = FluxTextLabel.OverflowOptionTypes.Marquee,
                PointSize = Constant.T32,
                TextWeight = AppsCommonDefine.FONT_TYPE_600
            };
            appTitle.ThemeColor["TextColor"].ColorChip = AppsCommonDefine.TEXT_COLOR_CHIP_BASIC_1100;
            appTitle.HorizontalAlign = HorizontalAlignment.Center;
            appTitle.VerticalAlign = VerticalAlignment.Bottom;
            textBgLayout?.Add(appTitle);
        }

        /// <summary>
        /// Same guard as RenderMainText; the subtitle gets only a width, and its height follows the
        /// FillToParentOnlyWhenParentResizeToContent policy.
        /// </summary>
        private void RenderSubText()
        {
            AppsCommonLogger.Debug("RenderSubText", FuncAndLine());
            if (null != subTitle)
            {
                return;
            }
            subTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                BackgroundColor = Color.Transparent,
                UnitSizeWidth = AppsDeviceInfo.Instance.IsReversed ? AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_RTL_W : AppsCommonDefine.GROUP_CATEGORY_SUBTEXT_W,
            };
            subTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentOnlyWhenParentResizeToContent;
            subTitle.Name = "subTitle";
            subTitle.OverflowOption = FluxTextLabel.OverflowOptionTypes.Marquee;
            subTitle.PointSize = Constant.T16;
            subTitle.TextWeight = AppsCommonDefine.FONT_TYPE_400;
            subTitle.ThemeColor["TextColor"].ColorChip = AppsCommonDefine.TEXT_COLOR_CHIP_BASIC_1100;
            subTitle.HorizontalAlign = HorizontalAlignment.Center;
            subTitle.VerticalAlign = VerticalAlignment.Top;
            textBgLayout?.Add(subTitle);
        }

        /// <summary>
        /// Disposes the child elements before Destroy disposes the card that holds them.
        /// </summary>
        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent<TextBox>(ref subTitle);
            EraseUtil.DisposeAndEraseComponent<TextBox>(ref appTitle);
            EraseUtil.DisposeAndEraseComponent<ImageBox>(ref mainImage);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref textBgLayout);
            EraseUtil.DisposeAndEraseLayout<Layout>(ref cardBg);
        }

        /// <summary>
        /// Teardown runs children first, then the card, then the base, and last drops the download
        /// manager reference.
        /// </summary>
        public override void Destroy()
        {
            OnDestroy();
            EraseUtil.DisposeAndEraseComponent<RoundedCard>(ref imageCard);
            base.Destroy();
            this.fSDownloadManager = null;
        }

        /// <summary>
        /// Returns the static DOXYGEN description.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
