/*
 * Plain field holder describing one search option entry, with no logic of its own.
 */
namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchOptionModel
    {
        public int viewType = 0;

        public string name = null;
        public string imageUrl = null;
        public string text = null;
    }
}
