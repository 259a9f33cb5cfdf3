namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Item view types of the models of this folder, as CommonDefine.ItemViewType names them.
    /// </summary>
    public static class SearchEnums
    {
        public static class uniqueTypeIndex
        {
            public const int CHANNEL = CommonDefine.ItemViewType.THUMB_CHANNEL_VIEW;
            public const int GAME = CommonDefine.ItemViewType.THUMB_GAME_VIEW;
            public const int ART = CommonDefine.ItemViewType.THUMB_ART_VIEW;
            public const int AMBIENT = CommonDefine.ItemViewType.THUMB_AMBIENT_VIEW;
            public const int MYCONTENT_ITEM = CommonDefine.ItemViewType.THUMB_USB_VIEW;
        }
    }
}
