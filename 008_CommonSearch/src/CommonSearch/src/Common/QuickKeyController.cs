/*
 * Watches remote-key presses for fixed hidden sequences and opens a diagnostic view when one is
 * entered. The constructor fills the pattern list and derives the shortest and longest pattern
 * lengths from it. ProcessKey keeps a buffer of listed keys pressed close together, searches it
 * once it is long enough, and on a hit passes the pattern's index to HandleQuickKey and clears the
 * buffer. Close drops any partial sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.SAFAPI;

namespace Tizen.TV.Service.CommonSearch
{
    public class QuickKeyController
    {
        public static readonly QuickKeyController Instance = new QuickKeyController();

        /// <summary>
        /// The position of each pattern is the index HandleQuickKey switches on, so reordering or
        /// inserting entries changes which action a sequence opens.
        /// </summary>
        private List<string> quickKeyList = new List<string>();
        private uint lastKeyTime = 0; 
        private string keyBuff = "";
        /// <summary>
        /// These start values are replaced by AddQuickKeyList. With the patterns shown, nMinLen
        /// becomes 5 and nMaxLen becomes 36 (8 + 15 + 13 characters for the first XF86Info
        /// pattern).
        /// </summary>
        private int nMinLen = 100;
        private int nMaxLen = 0;

        public QuickKeyController()
        {
            SearchLogger.I("start");
            AddQuickKeyList();
            SearchLogger.I("end");
        }

        public void Close()
        {
            SearchLogger.Log("");
            lastKeyTime = 0;
            keyBuff = "";
        }

        public bool ProcessKey(string keyName, uint keyTime)
        {
            SearchLogger.Log(" ");

            string[] numberKeyArr =
            {
                "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "XF86Info", "XF86AudioRewind", "XF86AudioNext", "XF86AudioPause", "XF86AudioPlay", "XF86AudioStop"
            };

            // Restarts the buffer with this key when nothing is pending, when more than 1000 has
            // passed, or when the key is not in numberKeyArr. Because the times are uint, a
            // keyTime below lastKeyTime wraps to a huge difference and also restarts.
            if (this.lastKeyTime == 0 || ((keyTime - this.lastKeyTime) > 1000) || numberKeyArr.All(item => item != keyName))
            {
                this.lastKeyTime = keyTime;
                this.keyBuff = keyName;
            }
            else
            {
                this.lastKeyTime = keyTime;
                this.keyBuff += keyName;
                // Trace: "1","2","3","2","1", each within 1000 of the last, builds "12321". Its
                // length of 5 reaches nMinLen, the pattern is found at index 0, and the method
                // returns true.
                if (this.keyBuff.Length >= this.nMinLen)
                {
                    SearchLogger.Log("keyBuff = " + keyBuff);
                    for(int i = 0 ; i < this.quickKeyList.Count ; i++)
                    {
                        SearchLogger.Log("i = " + i + ", quickKeyList[i] = " + quickKeyList[i]);
                        // This is a substring search, so keys left over before a pattern still
                        // allow a match. The first listed pattern found wins.
                        if(this.keyBuff.IndexOf(quickKeyList[i]) != -1)
                        {
                            HandleQuickKey(i);
                            this.lastKeyTime = 0;
                            this.keyBuff = "";
                            return true;
                        }
                    }
                    // Past the longest pattern with no hit, the buffer is cleared. Setting
                    // lastKeyTime to 0 makes the next key start afresh.
                    if(this.keyBuff.Length > this.nMaxLen)
                    {
                        this.lastKeyTime = 0;
                        this.keyBuff = "";
                    }
                }
            }
            SearchLogger.Log("lastKeyTime = " + lastKeyTime + ", keyBuff = " + this.keyBuff);
            return false;
        }

        private void AddQuickKeyList()
        {
            SearchLogger.Log("begian");
            this.quickKeyList.Add("12321");
            this.quickKeyList.Add("20200706");
            this.quickKeyList.Add("54321");
            this.quickKeyList.Add("XF86InfoXF86AudioRewindXF86AudioNext");
            this.quickKeyList.Add("XF86InfoXF86AudioNextXF86AudioRewind");
            this.quickKeyList.Add("XF86InfoXF86AudioNextXF86AudioNext");

            for(int i = 0; i < this.quickKeyList.Count ; i++)
            {
                if(this.quickKeyList[i].Length < this.nMinLen)
                {
                    this.nMinLen = this.quickKeyList[i].Length;
                }

                if(this.quickKeyList[i].Length > this.nMaxLen)
                {
                    this.nMaxLen = this.quickKeyList[i].Length;
                }
            }
        }

        private void HandleQuickKey(int index)
        {
            SearchLogger.Log("index = " + index);
            // Digit and XF86 patterns pair up. Indices 0 and 3 open the version popup, 1 and 4 the
            // debug popup, and 2 and 5 show VIF debug info. Other indices do nothing.
            switch(index)
            {
                case 0:
                case 3:
                    PopupManager.Instance.CreatePopup("search_version_popup", "");
                    break;
                case 1:
                case 4:
                    PopupManager.Instance.CreatePopup("bix_debug_popup", "");
                    break;
                case 2:
                case 5:
                    SafeJsonElement result = CommonFunction.GetVIFDebugInfo();
                    TvInfoView.Instance.ShowTvInfo(result);
                    break;
                default:
                    break;
            }
        }
    }
}
