/*
 * Horizontal list of app buttons. It forwards list events to OnAppsListFocusChanged subscribers
 * and maps a clicked item's AppsItemName to the matching ActionHandler launch. Initialize and
 * Terminate add and remove both handlers, so they must be called in pairs; a second Initialize
 * would forward each event twice. SetFocus moves focus and records the index in
 * QuickLaunchContext.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.Apps.View.Item;
using QuickLaunch.Apps.Model;
using QuickLaunch.Apps.View;
using Tizen.TV.Service.CoBA.Common;
using QuickLaunch.System;

namespace QuickLaunch.Apps.View
{
    internal class AppsListView : ListH
    {
        public delegate void DelegateOnAppsListEvent(ListBase.ListEventArgs e);

        /// <summary>
        /// The empty default handler lets the event be raised without a null check.
        /// </summary>
        public event DelegateOnAppsListEvent OnAppsListFocusChanged = delegate { };

        public AppsListView() : base("P_ListH_01")
        {
            // 60 units wide and ListHeight (8) units high; the left padding is PaddingLeft (10)
            // units.
            UnitSize = new UnitSize(60, ViewConstants.ListHeight);
            Focusable = false;
            BounceBackEnabled = false;
            LongPressMotionEnabled = false;
            ClippingOffset = new Tizen.NUI.Extents(0, 0, 300, 300);
            Padding = new Tizen.NUI.Extents((ushort)ViewConstants.PaddingLeft, 0, 0, 0);
            ColumnGap =  2;
        }

        public void Initialize()
        {
            ListEvent += OnAppsListEvent;
            ItemClickEvent += OnAppsItemClickEvent;
        }

        public void Terminate()
        {
            ListEvent -= OnAppsListEvent;
            ItemClickEvent -= OnAppsItemClickEvent;
        }

        private void OnAppsListEvent(object sender , ListBase.ListEventArgs e)
        {
            OnAppsListFocusChanged(e);
        }

        private void OnAppsItemClickEvent(object sender , ListBase.ItemClickEventArgs e)
        {
            // Clicked views that are not AppsItemView are ignored; names with no case here are
            // only logged.
            AppsItemView itemView = e.ItemView as AppsItemView;
            if(itemView != null)
            {
                //Quicklaunch app control send to defined key
                switch(itemView.GetAppsItemName())
                {
                    case AppsItemName.Color: System.AppLaunch.ActionHandler.LaunchControlUI("color");
                        break;
                    case AppsItemName.ControlUI: System.AppLaunch.ActionHandler.LaunchControlUI("NUM_DEFAULT");//Default value
                        break;
                    case AppsItemName.QuickSettings: System.AppLaunch.ActionHandler.LaunchQuickSettings();
                        break;
                    case AppsItemName.SmartThings: System.AppLaunch.ActionHandler.LaunchSmartThingsQuickPanel();
                        break;
                    default: Log.E("It's not pre-defined app.");
                        break;
                }
            }
        }

        public void SetFocus(int index)
        {
            SetFocusTo(0, index);
            // Stored in the shared context so other code can read back the last focused app
            // position.
            Singleton<QuickLaunchContext>.GetInstance().AppsLastIndex = index;
        }
    }
}
