/*
 * Shows an apps-tab tile made of a rounded card with an icon image and a single-line title. The
 * constructor registers the card preset and creates a download manager; Create builds the card
 * from that preset, looks up its inner elements by their tree keys, adds it to the view and fills
 * it through UpdateView, which Update also calls for new data. UpdateView reads the icon URL and
 * title from the entity's UI JSON, and uses a cached local file if there is one. Otherwise it
 * shows the remote URL and asks for a download, and OnDownloadComplete later swaps in the local
 * path. UpdateImageBasedOnDummy is the single place that pushes mainImageResource into the image
 * element.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display a genre content tile.
    /// </summary>
    internal class VPATGenreContentTile : VPATTileView, IFSDownloadManagerListener
    {
        /// <summary>
        /// Passed as the classId by Alloc and written to the focus logs.
        /// </summary>
        public static readonly string CLASS_ID = "VPATGenreContentTile";
        /// <summary>
        /// Returned as-is by Doxygen().
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATGenreContentTile in GameApp.\n@Required Item : focused_icon. title\n";

        /// <summary>
        /// Icon Card image.
        /// </summary>
        protected RoundedCard imageCard;
        /// <summary>
        /// cardBg and textBg are looked up in Create and are only disposed in OnDestroy.
        /// </summary>
        private Layout cardBg;
        private Layout textBg;
        protected ImageBox cardImage;
        protected TextBox appTitle;
        /// <summary>
        /// Created once per tile in the constructor and set to null in OnDestroy.
        /// </summary>
        private FSDownloadManager fSDownloadManager;
        /// <summary>
        /// Last icon URL read by UpdateView; OnDownloadComplete looks up the cached file by this
        /// field, not by the url it receives.
        /// </summary>
        private string imageURL;

        /// <summary>
        /// Used both for the card built in Create and for MyFluxView in every UpdateView.
        /// </summary>
        protected override UnitSize TileSize { get => new UnitSize(AppsCommonDefine.GENRE_CATEGORY_TILE_W, AppsCommonDefine.GENRE_CATEGORY_TILE_H); }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">Parent ViewPlugin.</param>
        /// <param name="classId">Class ID that is specified in ViewPlugin XML file.</param>
        /// <param name="instanceId">Instance ID.</param>
        public VPATGenreContentTile(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            AppsCommonLogger.Debug("");

            // Must run before Create, which builds its RoundedCard from this preset name.
            PresetManager.RegisterPreset("C_AppsTab_GenreContent_Card", typeof(HorizontalCardPreset));

            fSDownloadManager = new FSDownloadManager();
        }

        /// <summary>
        /// Create ViewPlugin. When created, fill the child of myView with your own UI element. Must not call myView.Add() or myView.Remove() outside this function.
        /// </summary>
        /// <param name="myView">Target fluxview.</param>
        /// <param name="entity">Update data.</param>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            imageCard = new RoundedCard("C_AppsTab_GenreContent_Card", 2)
            {
                Name = "AppsTab_GenreContent_Card",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_PLANE_110
            };

            // Each lookup uses a type pattern, so a missing or differently typed element leaves
            // its field null; UpdateView and UpdateImageBasedOnDummy check cardImage and appTitle
            // before using them.
            if (imageCard.GetElement("1-2") is Layout layout)
                cardBg = layout;

            if (imageCard.GetElement("1-2-1") is ImageBox image)
                cardImage = image;

            if (imageCard.GetElement("1-2-2") is Layout txLayout)
                textBg = txLayout;

            if (imageCard.GetElement("1-2-2-1") is TextBox text)
                appTitle = text;

            imageCard.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT;
            imageCard.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT;

            // Turns off touch and tap input on the card.
            imageCard.InputEnabler["Touch"] = false;
            imageCard.InputEnabler["Tap"] = false;

            imageCard.UpdateLayout();

            myView.Add(imageCard);

            // Needs imageCard to be set already, because UpdateView sets its corner mode and lays
            // it out again.
            UpdateView(entity);
        }

        /// <summary>
        /// Allocate instance.
        /// </summary>
        /// <param name="parent">Parent ViewPlugin.</param>
        /// <param name="instanceId">InstanceID.</param>
        /// <returns>Allocated instance.</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATGenreContentTile(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Called when widget is focused.
        /// </summary>
        /// <param name="notifyEvent">notify Event to application.</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            AppsCommonLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// Called when widget is unfocused.
        /// </summary>
        /// <param name="selected">The 'selected' flag.</param>
        /// <param name="notifyEvent">notify Event to application.</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            AppsCommonLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} ");
            base.OnUnfocused(selected, notifyEvent);
        }

        /// <summary>
        /// Update data called by plugin manager.
        /// </summary>
        /// <param name="entity">Recommendation entity data.</param>
        public override void Update(Entity entity)
        {
            base.Update(entity);

            UpdateView(entity);
        }

        /// <summary>
        /// Download callback. A success with a non-blank cached path for imageURL shows that path;
        /// a failure, or a blank path, falls back to the remote imageURL.
        /// </summary>
        public void OnDownloadComplete(bool isFSDMSuccess, FSDownloadManager.FSUrl url)
        {
            AppsCommonLogger.Debug("isFSDMSuccess & fullfilename :" + isFSDMSuccess.ToString() + " & " + url?.fullfilename);
            AppsCommonLogger.Debug("imageURL:" + imageURL);
            if(isFSDMSuccess)
            {
                // The null-conditional covers the case where OnDestroy has already cleared the
                // manager.
                string localPathURL = fSDownloadManager?.GetPath(imageURL);
                if (!string.IsNullOrWhiteSpace(localPathURL))
                {
                    mainImageResource = localPathURL;
                }
                else
                {
                    mainImageResource = imageURL;
                }
            }
            else
            {
                mainImageResource = imageURL;
            }
            AppsCommonLogger.Debug("[OnDownloadComplete] mainImageResource :" + mainImageResource);
            // Applies the new resource to the image unless the tile is a dummy.
            UpdateImageBasedOnDummy();
        }

        private void UpdateView(Entity entity)
        {
            // Parsing sits outside the try blocks, so a failure here is not caught in this method.
            JObject elementJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            Extension extension = elementJson["extension"]?.ToObject<Extension>();
            // A missing "extension" object or appicon leaves imageURL null.
            imageURL = extension?.appicon;
            AppsCommonLogger.Debug("imageURL : "+imageURL);

            // If imageURL is null and no local path comes back, StartsWith throws; the catch only
            // logs it, so mainImageResource keeps its previous value.
            try
            {
                string localPathURL = fSDownloadManager.GetPath(imageURL);
                AppsCommonLogger.Debug("localPathURL : " + localPathURL);

                // A cached copy wins over any remote request, so an icon that has already been
                // downloaded is not requested again.
                if (!string.IsNullOrWhiteSpace(localPathURL))
                {
                    AppsCommonLogger.Debug("local case :" + localPathURL);
                    mainImageResource = localPathURL;
                }
                else if (imageURL.StartsWith("http"))
                {
                    AppsCommonLogger.Debug("Request DownloadImage = : " + imageURL);

                    // For a URL ending in "/img/icon.png", index points at the last slash and
                    // fileName is "icon.png". With no slash, index is -1 and the whole string is
                    // used.
                    int index = imageURL.LastIndexOf("/");
                    string fileName = imageURL.Substring(index + 1);
                    AppsCommonLogger.Debug("fileName : " + fileName);

                    // Shows the remote URL at once; OnDownloadComplete replaces it with the local
                    // file when the download ends.
                    mainImageResource = imageURL;

                    string filePath = AppsTabLocalStorage.IMAGE_PATH + fileName;                    
                    // Passing this as the listener is what routes the result to
                    // OnDownloadComplete.
                    fSDownloadManager.RequestDownloadImage(new FSDownloadManager.FSUrl(DB.PACKAGE_NAME, "", imageURL), this, filePath);
                }
                else
                {
                    AppsCommonLogger.Debug("other case :" + imageURL);
                    mainImageResource = imageURL;
                }
                AppsCommonLogger.Debug("mainImageResource : "+mainImageResource);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Debug("exception: " + ex.ToString());
            }

            if (appTitle != null)
            {
                // The text is assigned only when it differs, which avoids a needless text update
                // on repeated Update calls.
                if (appTitle.Text != elementJson["title"]?.ToString())
                {
                    appTitle.Text = elementJson["title"]?.ToString();
                }
            }

            MyFluxView.UnitSize = TileSize;
            UpdateImageBasedOnDummy();

            try
            {
                // Rounded corners follow the device capability; an exception from the query is
                // logged and leaves the previous setting.
                if (AppsDeviceInfo.Instance.IsRoundCornerSupport())
                    imageCard.RoundCornerEnabled = true;
                else
                    imageCard.RoundCornerEnabled = false;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

            // Re-lays out the card after the title, image and corner changes.
            imageCard.UpdateLayout();
        }

        /// <summary>
        /// Releases the inner elements and the download manager; Destroy calls it before the card
        /// that holds them is disposed.
        /// </summary>
        private void OnDestroy()
        {
            EraseUtil.DisposeAndEraseComponent(ref cardImage);
            EraseUtil.DisposeAndEraseComponent(ref appTitle);

            EraseUtil.DisposeAndEraseLayout(ref textBg);
            EraseUtil.DisposeAndEraseLayout(ref cardBg);
            
            fSDownloadManager = null;
        }

        /// <summary>
        /// Destory ViewPlugin. Remove child of myView explicitly, and dispose all resource.
        /// </summary>
        public override void Destroy()
        {
            // Inner elements go first, then imageCard, then the base teardown.
            OnDestroy();
            EraseUtil.DisposeAndEraseComponent(ref imageCard);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Extends the base behaviour: a dummy tile gets an empty ResourceUrl so no image shows,
        /// and a real tile gets mainImageResource.
        /// </summary>
        public override void UpdateImageBasedOnDummy()
        {
            base.UpdateImageBasedOnDummy();

            if (cardImage != null)
            {
                if (isDummy)
                {
                    AppsCommonLogger.Debug("set resource null");
                    cardImage.ResourceUrl = "";
                }
                else
                {
                    AppsCommonLogger.Debug("set resource URL");
                    cardImage.ResourceUrl = mainImageResource;
                }
            }
        }

        /// <summary>
        /// Horizontal Card Preset
        /// </summary>
        public class HorizontalCardPreset : CardCustomPresetBase
        {
            /// <summary>
            /// The base constructor runs first and adds "1-2-1", "1-2-2" and "1-2-2-1". This one
            /// then adds the "1-2" container, completing the keys that Create looks up.
            /// </summary>
            public HorizontalCardPreset()
            {

                Layout layout = new Layout(LayoutTypes.LINEAR)
                {
                    UnitSize = new UnitSize(AppsCommonDefine.GENRE_CATEGORY_TILE_W, AppsCommonDefine.GENRE_CATEGORY_TILE_H)
                };

                // The pivot is set only when the shared center pivot exists; the parent origin and
                // the pivot-based positioning are set regardless.
                if (Position.PivotPointCenter != null)
                layout.PivotPoint = Position.PivotPointCenter;
                layout.ParentOrigin = Position.ParentOriginCenter;
                layout.PositionUsesPivotPoint = true;
                layout.LayoutParam.Align = Aligns.CENTER;
                // Puts 2 units of padding on each side and a 2-unit gap between the image and the
                // title area in the linear layout.
                layout.LayoutParam.Padding.Left = layout.LayoutParam.Padding.Right = 2;
                layout.LayoutParam.ItemGap = 2;

                AddToElementTree("1-2", layout);
            }
        }

        /// <summary>
        /// Custom preset base.
        /// </summary>
        public class CardCustomPresetBase : CardPresetBase
        {
            /// <summary>
            /// Builds the shared children: a center-cropped image, a linear title background, and
            /// the title text inside it.
            /// </summary>
            public CardCustomPresetBase()
            {
                //Card Image.
                ImageBox image = new ImageBox
                {
                    UnitSize = new UnitSize(AppsCommonDefine.GENRE_CATEGORY_IMAGE_W, AppsCommonDefine.GENRE_CATEGORY_IMAGE_H),
                    ScaleType = ImageBox.ScaleTypes.CENTER_CROP,
                };
                // Dims the image to 30% opacity while pressed and restores full opacity in the
                // basic state.
                image.UpdateStateProperty(StateUtility.Pressed, "Opacity", 0.3f);
                image.UpdateStateProperty(StateUtility.Basic, "Opacity", 1.0f);
                AddToElementTree("1-2-1", image);

                //Card TitleBg.
                Layout titleBgLayout = new Layout(LayoutTypes.LINEAR)
                {
                    UnitSize = new UnitSize(AppsCommonDefine.GENRE_CATEGORY_TEXT_W, AppsCommonDefine.GENRE_CATEGORY_TEXT_H)
                };
                // Leaves no left padding and 2 units on the right, so the title starts flush with
                // its background.
                titleBgLayout.LayoutParam.Padding.Left = 0;
                titleBgLayout.LayoutParam.Padding.Right = 2;
                AddToElementTree("1-2-2", titleBgLayout);

                //Card Title.
                TextBox title = new TextBox("C_TextBoxSingleLine_01")
                {
                    Text = "",
                    UnitSize = new UnitSize(AppsCommonDefine.GENRE_CATEGORY_TEXT_W, AppsCommonDefine.GENRE_CATEGORY_TEXT_H),
                    OverflowOption = TextBox.Overflows.ELLIPSIS,
                    PointSize = Constant.T24
                };
                title.ThemeColor["TextColor"].ColorPreset = AppsCommonDefine.TEXT_COLOR_PRESET_INFO_1100;
                title.TextWeight = AppsCommonDefine.FONT_TYPE_600;
                // This assignment overrides the one above, so the named font weight string is the
                // one in effect.
                title.TextWeight = "QuavilorOneUI_600";
                AddToElementTree("1-2-2-1", title);
            }
        }
    }
}
