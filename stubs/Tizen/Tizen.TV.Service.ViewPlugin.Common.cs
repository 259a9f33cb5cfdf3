// Stand-in for the platform API `Tizen.TV.Service.ViewPlugin.Common`: the resource manager that turns an entity's
// image URLs into the paths a view shows. Written from the callers in this repo.
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    /// <summary>Image resources of entities: the local path of an image is its URL (nothing is cached here).</summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        public void GetLocalPath(Entity entity, string focusedUrl, string unfocusedUrl, out string focusedPath, out string unfocusedPath)
        {
            focusedPath = focusedUrl ?? "";
            unfocusedPath = unfocusedUrl ?? "";
        }

        public void GetLocalPath(Entity entity, string url, out string path)
        {
            path = url ?? "";
        }
    }
}
