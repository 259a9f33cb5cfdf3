// Stand-in for the platform API `Tizen.TV.Service.SAFAPI`: SAF type names.
namespace Tizen.TV.Service.SAFAPI
{
    public enum SAFTvSource { SAF_TV_SOURCE_UNDEFINED = -1, SAF_TV_SOURCE_TV = 0 }
}
