/*
 * Base model holding a number tag string, empty by default.
 */
namespace Tizen.TV.Service.CNCapsule
{
	public class BaseModel
	{
		public string numberTag = "";
	}
}
