/*
 * Turns a flight or train ticket reply, held as JSON in DataManager.JVivData, into rows and table
 * headings for a ticket view. InitData walks content_info.template_rsp.result and makes one
 * dictionary per entry with time, info and price strings. It then picks the ticket type from the
 * intent operation and calls ParseTableHead, whose info heading depends on that type. The shared
 * instance keeps the results in its properties and replaces them on each call; any JSON error
 * makes InitData return false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    internal class TicketViewPresenter
    {
        /// <summary>
        /// FLIGHT is 0, so it is the value ticketType holds before any assignment.
        /// </summary>
        public enum TicketType
        {
            FLIGHT = 0,
            TRAIN = 1
        }
        private TicketViewPresenter() { }
        public static readonly TicketViewPresenter Instance = new TicketViewPresenter();
        public string label { get; set; }
        public string response { get; set; }
        public ArrayList items { get; set; }
        public TicketType ticketType { get; set; }
        public Dictionary<string, string> tableHead { get; set; }
        public bool InitData()
        {
            try
            {
                // A fresh list on each call; if an exception occurs later, the rows already added
                // stay in it.
                items = new ArrayList();
                var jData = DataManager.Instance.JVivData;
                for (int i = 0; i < jData["content_info"]["template_rsp"]["result"].Count; ++i)
                {
                    var temp = jData["content_info"]["template_rsp"]["result"][i]["title"]["text"].ToString();
                    // Entries with an empty title text are skipped and produce no row.
                    if (temp != "")
                    {
                        Dictionary<string, string> items1 = new Dictionary<string, string>();

                        items1["time"] = temp;
                        items1["info"] = jData["content_info"]["template_rsp"]["result"][i]["sub_title"]["text"].ToString();
                        temp = "";
                        // Tag texts are joined with " | ": tags A and B give "A | B", and no tags
                        // give an empty price.
                        int max = jData["content_info"]["template_rsp"]["result"][i]["text_tag"].Count;
                        for (int j = 0; j < max; ++j)
                        {
                            if (j != 0)
                            {
                                temp += " | ";
                            }
                            temp += jData["content_info"]["template_rsp"]["result"][i]["text_tag"][j]["text"].ToString();
                        }
                        items1["price"] = temp;
                        items.Add(items1);
                    }
                }
                label = DataManager.Instance.strCPName;
                response = Strings.RESPONSE_QA_SUCCESS;
                // The type is assigned only on a match; otherwise ticketType keeps its earlier
                // value, from a previous call or the FLIGHT default.
                var temp1 = jData["intent"]["operation"].ToString();
                if (temp1.Contains(Strings.TECENT_INTENT_FLIGHT_TICKET))
                {
                    ticketType = TicketType.FLIGHT;
                }
                else if (temp1.Contains(Strings.TECENT_INTENT_TRAIN_TICKET))
                {
                    ticketType = TicketType.TRAIN;
                }
                // Must come after the type is chosen, since the info heading depends on it.
                ParseTableHead();
            }
            catch (Exception ex)
            {
                Logger.Log(ex.ToString());
                return false;
            }
            return true;
        }

        private void ParseTableHead()
        {
            tableHead = new Dictionary<string, string>();
            // The table title comes from head.req_context; a missing key throws into InitData's
            // catch.
            tableHead["title"] = DataManager.Instance.JVivData["head"]["req_context"].ToString();
            tableHead["icon"] = QAIcons.QA_ICON_TICKET;
            tableHead["time"] = Strings.TICKET_VIEW_TIME;
            if (ticketType == TicketType.FLIGHT)
            {
                tableHead["info"] = Strings.TICKET_VIEW_FLIGHT;
            }
            else if (ticketType == TicketType.TRAIN)
            {
                tableHead["info"] = Strings.TICKET_VIEW_TRAIN;
            }
            tableHead["price"] = Strings.TICKET_VIEW_PRICE;
        }
    }
}
