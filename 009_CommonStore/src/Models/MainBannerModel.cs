/*
 * Plain data for one main banner entry; its string properties start as null.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class MainBannerModel: BaseModel
    {
        public string adid { get; set; }
        public string appid { get; set; }
        public string imageurl { get; set; }
        public string cid { get; set; }
        public string screenshot { get; set; }
        public MainBannerModel()
        {

        }
    }
}
