/*
 * Holds one ticket row as three strings for time, info and price; each field starts as an empty
 * string rather than null, so a getter read before any set returns a blank value.
 */
namespace Tizen.TV.Service.CNCapsule
{
    public class TicketModel : BaseModel
    {
        private string time = "";
        private string info = "";
        private string price = "";
        public string Time
        {
            set
            {
                time = value;
            }
            get
            {
                return time;
            }
        }
        public string Info
        {
            set
            {
                info = value;
            }
            get
            {
                return info;
            }
        }
        public string Price
        {
            set
            {
                price = value;
            }
            get
            {
                return price;
            }
        }


    }
}
