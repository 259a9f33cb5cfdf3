/*
 * Data for one apps category, holding up to two sections, each a title paired with a tile list
 * sharing suffix 0 or 1.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsCategoryData
    {
        public string categoryId { get; set; }
        public string categoryType { get; set; }
        public string categoryIndex { get; set; }

        public int sectionCount { get; set; }
        public string sectionTitle0 { get; set; }
        public string sectionTitle1 { get; set; }

        public List<TileData> sectionData0 { get; set; }
        public List<TileData> sectionData1 { get; set; }

        /// <summary>
        /// Strings start empty and lists start null; categoryIndex is not set, so it stays null.
        /// </summary>
        public AppsCategoryData()
        {
            categoryId = "";
            categoryType = "";
            sectionCount = 0;
            sectionTitle0 = "";
            sectionTitle1 = "";
            sectionData0 = null;
            sectionData1 = null;
        }
    }
}
