using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.FLUX.Component;
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// User show handler
    /// </summary>
    /// <param name="dic">user show dictionary</param>
    /// <param name="callback">call back func</param>
    public delegate void DelegateShow(Dictionary<string, string> dic, ServiceManager.ReplyCallback callback = null);

    /// <summary>
    /// User hide handler
    /// </summary>
    public delegate void DelegateHide();

    /// <summary>
    /// AppsTab widget info class
    /// </summary>
    public class AppsTabWidgetInfo
    {
        public string Command { get; set; }
        public string Doxygen { get; set; }
        /// <summary>
        /// Handlers are plain fields that start null, so an entry without them throws when invoked.
        /// </summary>
        public DelegateShow OnShow;
        public DelegateHide OnHide;
        public object CommondObject { get; set; }

        public AppsTabWidgetInfo()
        {
        }
    }

}
