/*
 * A programme result tile whose main image is picked through the bound item's lock-aware image
 * lookup.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class ProgramThumbView : ThumbBaseView
    {
        public ProgramThumbView() : base("C_ImageTileBasic_01")
        {
        }

        protected override string GetMainImagePath()
        {
            return itemData.GetImageForLock(itemData);
        }
    }
}
