/*
 * Horizontal list of hint buttons that turns FLUX list events into a focus-index event and
 * launches the voice app with a clicked item's text. Initialize and Terminate add and remove both
 * handlers as a pair.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.AIHint.View;
using QuickLaunch.AIHint.View.Item;
using QuickLaunch.System.AppLaunch;

namespace QuickLaunch.AIHint.View
{
    internal class AIHintListView : ListH
    {
        /// <summary>
        /// An empty default handler lets the event fire with no subscribers.
        /// </summary>
        public event DelegateOnAIHintListEvent OnAIHintListFocusChanged = (index) => { };
        public delegate void DelegateOnAIHintListEvent(int index);

        public AIHintListView() : base("P_ListH_01")
        {
            UnitSize = new UnitSize(226, ViewConstants.ListHeight);
            BounceBackEnabled = false;
            LongPressMotionEnabled = false;
            ClippingOffset = new Tizen.NUI.Extents(0, 0, 300, 300);
            Padding = new Tizen.NUI.Extents(ViewConstants.PaddingLeft, 0, 0, 0);
            ColumnGap = 2;
        }

        public void Initialize()
        {
            ListEvent += OnAIHintListEvent;
            ItemClickEvent += OnAIHintItemClick;
        }

        public void Terminate()
        {
            ListEvent -= OnAIHintListEvent;
            ItemClickEvent -= OnAIHintItemClick;
        }

        private void OnAIHintListEvent(object sender, ListBase.ListEventArgs e)
        {
            // The fourth entry of param is passed on as the index; AIHintLayout reads it as the
            // focused item.
            OnAIHintListFocusChanged(e.param[3]);
        }


        private void OnAIHintItemClick(object sender, ListBase.ItemClickEventArgs e)
        {
            if(e.ItemView is AIHintItemView data)
            {
                ActionHandler.LaunchVoiceApp(data.GetData());
            }
        }
    }
}
