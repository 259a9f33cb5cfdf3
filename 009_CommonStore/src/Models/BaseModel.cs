/*
 * Empty common base for the plain data models in this namespace.
 */
namespace Tizen.TV.Service.CommonStore
{
    public class BaseModel
    {
        public BaseModel()
        {
        }
    }
}
