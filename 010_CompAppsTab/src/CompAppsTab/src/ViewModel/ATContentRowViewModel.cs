/*
 * Collects what one content row needs before it is written to PreviewManager: a CategoryData, the
 * ordered sections under it, and each section's tiles keyed by section id. SetCategoryData must
 * run first, because AddSection checks the stored category id to decide how many sections to add.
 */
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab
{
    public class ATContentRowViewModel
    {
        /// <summary>
        /// Raw id passed to SetCategoryData. It stays null until then, so calling AddSection
        /// earlier always takes the single-section path.
        /// </summary>
        private string categoryId;

        public CategoryData CategoryData { get { return categoryData; } }
        private CategoryData categoryData = new CategoryData();

        public List<SectionData> SectionDataList { get { return sectionDataList; } }
        private List<SectionData> sectionDataList = new List<SectionData>();

        public Dictionary<string, List<TileData>> TileDataDic { get { return tileDataList; } }
        private Dictionary<string, List<TileData>> tileDataList = new Dictionary<string, List<TileData>>();

        private string contentAppID = string.Empty;

        /// <summary>
        /// Overrides the CategoryData layout defaults. For id "X", InstanceID becomes
        /// "CategoryID_Content_X". The same listHeight is used for both the landscape and the
        /// portrait layer height.
        /// </summary>
        public void SetCategoryData(string id, string title, int expected_width, int listHeight, int itemGap, float focusedScale, float selectedScale, string layertype)
        {
            AppsCommon.AppsCommonLogger.Debug("id = " + id + ", title = " + title);

            categoryId = id;
            categoryData.InstanceID = "CategoryID_Content_" + id;
            categoryData.title = title;
            categoryData.extension.layer_height = listHeight;
            categoryData.extension.portrait_layer_height = listHeight;
            categoryData.extension.item_gap = itemGap;
            categoryData.extension.focused_scale = focusedScale;
            categoryData.extension.selected_scale = selectedScale;
            categoryData.extension.portrait_scroll_offset = 64;
            categoryData.extension.expected_width = expected_width;
            categoryData.extension.layer_type = layertype;

            // The live TV banner row gets a minimal title height, no top padding, and fixed focus
            // instead of the default lastposition.
            if(id == "ATLIVETVBANNER")
            {
                categoryData.extension.title_height = 1;
                categoryData.extension.list_top_padding = 0;
                categoryData.extension.layer_focus_type = "fixed";
            }
        }

        public void AddSection(string sectionId0, string sectionTitle0, string sectionId1 = "", string sectionTitle1 = "")  // optional params represent an additional section
        {
            AppsCommon.AppsCommonLogger.Debug("sectionId0 = " + sectionId0 + ", sectionTitle0 = " + sectionTitle0);

            // A recommended category always gets two sections, even when sectionId1 is left as the
            // empty default. Other categories ignore the second pair.
            if(categoryId == "RECOMMENDED")
            {
                SectionData sectionData0 = new SectionData();
                sectionData0.InstanceID = sectionId0;
                sectionData0.title = sectionTitle0;
                sectionDataList.Add(sectionData0);

                SectionData sectionData1 = new SectionData();
                sectionData1.InstanceID = sectionId1;
                sectionData1.title = sectionTitle1;
                sectionDataList.Add(sectionData1);

                return;
            }

            SectionData sectionData = new SectionData();
            sectionData.InstanceID =  sectionId0;
            sectionData.title = sectionTitle0;
            sectionDataList.Add(sectionData);
        }

        public void SetSectionTileData(string sectionid, List<TileData> tileDataList)
        {
            AppsCommon.AppsCommonLogger.Debug("id = " + sectionid);
            AppsCommon.AppsCommonLogger.Debug("tileDataList.Count = " + tileDataList.Count);

            // Dictionary.Add throws on a repeated section id, so each section's tiles can be set
            // only once. The caller's list is stored by reference.
            this.tileDataList.Add(sectionid, tileDataList);
        }
    }
}
