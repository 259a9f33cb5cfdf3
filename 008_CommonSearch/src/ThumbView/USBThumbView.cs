/*
 * Tile view that runs the base binding and then shows a content item's icon in the info tray.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using SearchTextResources;

namespace Tizen.TV.Service.CommonSearch
{
    internal class USBThumbView : ThumbBaseView
    {
        public USBThumbView() : base("C_ImageTileBasic_01")
        {
            SearchLogger.Log("------");
        }

        public override void BindItemView(BaseModel model)
        {
            SearchLogger.Log("------");

            base.BindItemView(model);
            // A model of any other type leaves the tray as it was and logs nothing; an empty icon
            // path only logs an error and keeps the previous list.
            var usbModel = model as MyContentModel;

            if (usbModel != null)
            {
                if (!string.IsNullOrEmpty(usbModel.iconPath))
                {
                    // The tray takes a list, so the single icon path is wrapped in a one-element
                    // list.
                    List<string> result = new List<string>();
                    result.Add(usbModel.iconPath);
                    InfoTrayResourceURLList = result;
                }
                else
                {
                    SearchLogger.E("----- mcmodel.iconPath IsNullOrEmpty !!!! ");
                }
            }
        }
    }
}
