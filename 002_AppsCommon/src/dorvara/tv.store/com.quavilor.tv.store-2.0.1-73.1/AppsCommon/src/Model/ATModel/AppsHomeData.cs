/*
 * One shared instance, created with the type, holds category data keyed by string; the private
 * constructor stops other instances.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
    public class AppsHomeData
    {
        private static AppsHomeData instance = new AppsHomeData();
        public static AppsHomeData Instance
        {
            get { return instance; }
        }

        public Dictionary<string, AppsCategoryData> AppsData = new Dictionary<string, AppsCategoryData>();

        private AppsHomeData()
        {

        }
    }
}
