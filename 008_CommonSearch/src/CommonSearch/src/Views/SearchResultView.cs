/*
 * Builds the message panel shown when a search finds nothing: a scroll item that holds a centered
 * background layout with a multi-line text box. The text is rebuilt from localized resources each
 * time the panel is shown, then read aloud together with the current keyword. The panel's size,
 * padding and background images depend on whether the result view is partial, so UpdateLayout must
 * run again after that view type changes.
 */
using System.Reflection.Emit;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Buildings;
using Tizen.Network.Connection;
using Tizen.Applications;
using Tizen.TV.Device.Terms;
using Tizen.TV.FLUX.Component.MediaFlow;
using Tizen.TV.Multimedia.CommonFlow;
using Tizen.TV.FLUX.Component.Layouts;
using Tizen.TV.Network.TVConnection;

namespace Tizen.TV.Service.CommonSearch
{
    class NoResultLayout : ScrollItemLayout
    {
        /// <summary>
        /// Sizes are in layout units. The plain values apply to the full view, and the _PARTIAL
        /// values replace them in the partial view.
        /// </summary>
        static readonly int BG_H = 39;
        static readonly int BG_H_PARTIAL = 24;
        static readonly int BG_W_PARTIAL = 230;
        static readonly int BG_TOP_PADDING = 19;
        static readonly int BG_TOP_PADDING_PARTIAL = 2;
        static readonly int TEXT_H = 20;
        static readonly int TEXT_W = 119;


        Layout bgLayout;
        TextBox text;

        /// <summary>
        /// The text box starts empty until RestText runs. UpdateLayout is called last so the first
        /// sizing matches the current view type.
        /// </summary>
        public NoResultLayout(LayoutTypes lType = LayoutTypes.Absolute) : base(lType)
        {
            SearchLogger.Log("---start---");
            Name = "noResultSLayout";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_UNITSIZE;
            LayoutParam.Align = Aligns.Center;
            ScrollType = ScrollTypes.Normal;

            bgLayout = new Layout(LayoutTypes.FX) { Name = "noResultBgLayout" };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.USE_RELATIVE;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_RELATIVE;
            bgLayout.LayoutParam.Align = Aligns.Center;
            Add(bgLayout);

            text = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "noResultText",
                UnitSizeWidth = TEXT_W,
                UnitSizeHeight = TEXT_H,
                MultiLine = true,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T24,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic180",
                OverflowOption = 2
            };

            bgLayout.Add(text);

            UpdateLayout();
            SearchLogger.Log("---end---");
        }

        public void RestText()
        {
            text.Text = SearchTextResources.TextResources.Resources.COM_TV_SID_HOTEL_NO_SEARCH_RESULTS_FOUND;
            text.Text += "\r\n";
            // When the caller is the store app, the hint is the fixed apps string. Otherwise it is
            // the cached domain hint.
            var searchHint = CommonFunction.GetCallerID() == CommonFunction.GetStoreAppName() ? SearchTextResources.TextResources.Resources.TV_SID_SEARCH_APPS : DomainCollection.GetCachedDomainHintString();
            // If there is no hint, the text is just the no-results line followed by a trailing
            // line break.
            if (!string.IsNullOrEmpty(searchHint))
            {
                text.Text += CommonFunction.TransferMultiLanguage(SearchTextResources.TextResources.Resources.TV_SID_SEARCH_MIX_CBJUL_TRY_SEARCHING, searchHint);
            }
        }
        public void ShowView()
        {
            RestText();
            Show();
            // The spoken string joins the message, a text-box label and the typed keyword. For
            // example, message M and keyword tv give "M <label>, tv".
            var voiceGuide = text.Text;
            voiceGuide += " " + SearchTextResources.TextResources.Resources.TV_SID_TEXT_BOX + ", ";
            voiceGuide += StateMachine.EntryViewState.inputKeyword;
            FunctionProvider.Instance.VoiceGuide(voiceGuide);
        }
        public void DestoryView()
        {
            // The text box is detached from bgLayout and disposed before this layout is disposed.
            text.Unparent();
            text.Dispose();
            Dispose();
        }

        public override void UpdateLayout()
        {
            SearchLogger.Log("---start---");
            SearchLogger.Log("StateMachine.SearchResultViewState.shownViewType = " + StateMachine.SearchResultViewState.shownViewType.ToString());
            // In the partial view the background gets a fixed 230-unit width, images and a 2-unit
            // top padding. In the full view it follows this item's width, has 19 units of padding
            // and no images.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                bgLayout.UnitSizeHeight = BG_H_PARTIAL;
                bgLayout.UnitSizeWidth = BG_W_PARTIAL;
                bgLayout.LayoutParam.Padding.Top = BG_TOP_PADDING_PARTIAL;
                bgLayout.BackgroundImage = ResourceManager.GetSearchPartialBG();
                BackgroundImage = ResourceManager.GetSearchPartialBaseBG();
            }
            else
            {
                bgLayout.UnitSizeHeight = BG_H;
                bgLayout.UnitSizeWidth = UnitSizeWidth;
                bgLayout.LayoutParam.Padding.Top = BG_TOP_PADDING;
                bgLayout.BackgroundImage = null;
                BackgroundImage = null;
            }
            // The base layout runs after the child sizes are set, so it sees the new values.
            base.UpdateLayout();
            SearchLogger.Log("---end---");
        }
    }


}
