/*
 * Element whose Update reloads its parent's preview JSON, tags it with a fixed
 * select_loading_time, and stores the result as UIJson.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.AppsCommon;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace Tizen.Tv.App.CoBA.Components
{
    class CompATCategoryTileElement : Element
    {
        public CompATCategoryTileElement(Entity parent) : base(parent)
        {
        }

        /// <summary>
        /// Tries PreviewManager up to five times and sleeps 10 ms after each blank try except the
        /// last, so it blocks the calling thread for at most about 40 ms. If every try is blank, it
        /// logs and leaves UIJson unchanged. Parse or serialize errors are logged and also leave
        /// UIJson unchanged.
        /// </summary>
        public override void Update()
        {
            try
            {
                string data = null;
                for (int i = 5; i > 0; i--)
                {
                    data = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                    if (!string.IsNullOrWhiteSpace(data))
                    {
                        break;
                    }
                    else
                    {
                        if (i == 1)
                        {
                            AppsCommonLogger.Debug("PreviewManager Data for" + Parent?.InstanceID + " is null");
                            return;
                        }
                        System.Threading.Thread.Sleep(10);
                    }
                }

                var uiJson = JObject.Parse(data);
                // Sets the key to 20 whether or not it already exists, so repeated updates do not
                // pile up values.
                uiJson["select_loading_time"] = 20;
                UIJson = Newtonsoft.Json.JsonConvert.SerializeObject(uiJson);
            }
            catch (System.Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
        }
    }
}
