/*
 * A vertical list bound to a mutable data list. CreateBridge stores the list and sets a one-group
 * bridge over it, and AddData appends an item and asks the bridge to reload. The bridge makes
 * restaurant rows for the Restaurant type; for any other type it makes train or flight ticket
 * rows, chosen by the ticket presenter's current ticket type.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>Vertical list of the expanded restaurant and ticket views; items are added one by one.</summary>
    class ListVEx : ListV
    {
        private readonly CommonDefine.ListType listType;
        private List<object> data;

        public ListVEx(CommonDefine.ListType listType, string style) : base(style)
        {
            this.listType = listType;
        }

        public void CreateBridge(List<object> items)
        {
            data = items;
            SetBridge(new ListVExBridge(listType, items));
        }

        /// <summary>
        /// CreateBridge must run first, since data is null until then. The bridge holds this same
        /// list object, so appending here raises its item count.
        /// </summary>
        public void AddData(object item)
        {
            data.Add(item);
            GetBridge()?.NotifyDataReset();
        }

        public void ResetData()
        {
            GetBridge()?.NotifyDataReset();
        }

        private class ListVExBridge : Bridge
        {
            private readonly CommonDefine.ListType listType;
            private readonly List<object> items;

            public ListVExBridge(CommonDefine.ListType listType, List<object> items)
            {
                this.listType = listType;
                this.items = items;
            }

            public override int GetGroupCount() => 1;
            public override int GetItemCount(int groupIndex) => items.Count;

            public override Component OnCreateItemView(string viewType)
            {
                if (listType == CommonDefine.ListType.Restaurant)
                {
                    return new RestaurantItemView();
                }
                // The ticket type is read when a row is created, not when it is bound, so it must
                // be set before the list builds its rows.
                if (TicketViewPresenter.Instance.ticketType == TicketViewPresenter.TicketType.TRAIN)
                {
                    return new TrainTicketItemView();
                }
                return new FlightTicketItemView();
            }

            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                if (itemView is RestaurantItemView restaurantItem)
                {
                    restaurantItem.LoadItem(items[itemIndex]);
                }
                else if (itemView is TicketItemBaseView ticketItem)
                {
                    ticketItem.LoadItem(items[itemIndex]);
                }
            }

            public override void OnDestroyItemView(Component itemView)
            {
                itemView.Dispose();
            }
        }
    }
}
