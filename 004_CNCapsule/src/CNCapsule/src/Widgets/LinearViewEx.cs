/*
 * Builds a fixed row of child views from a data list. CreateBridge wraps the items in a
 * LinearBridge subclass and adds one view per item; views are made only for the WeatherToday type,
 * and for any other type the bridge returns null and nothing is added.
 */
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.LinearView;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>Linear view of the 24 hour forecast: one WeatherTodayItemView per hour.</summary>
    class LinearViewEx : Control
    {
        private readonly CommonDefine.LinearType linearType;
        private readonly Attributes attributes;
        private LinearViewExBridge bridge;

        public LinearViewEx(CommonDefine.LinearType linearType, Attributes attributes)
        {
            this.linearType = linearType;
            this.attributes = attributes;
        }

        /// <summary>
        /// Calling this again adds another full set of children without removing the earlier ones.
        /// </summary>
        public void CreateBridge(List<object> items)
        {
            bridge = new LinearViewExBridge(linearType, items);
            for (int i = 0; i < bridge.GetItemCount(); i++)
            {
                View item = bridge.GetItemView(i);
                if (item != null)
                {
                    Add(item);
                }
            }
        }

        private class LinearViewExBridge : LinearBridge
        {
            private readonly CommonDefine.LinearType linearType;

            public LinearViewExBridge(CommonDefine.LinearType linearType, List<object> items) : base(items)
            {
                this.linearType = linearType;
            }

            public override View GetItemView(int itemIndex)
            {
                if (linearType == CommonDefine.LinearType.WeatherToday)
                {
                    // A new view is built on every call; CreateBridge calls this once per item.
                    return new WeatherTodayItemView(GetData(itemIndex));
                }
                return null;
            }
        }
    }
}
