/*
 * Plain holder for one setting's text content; creating it only logs.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class SettingModel : BaseModel
    {
        public string content {get; set; }

        public SettingModel()
        {
            AppsLogger.Log("");

        }
    }
}
