/*
 * Nests the ImageRatio enum inside Types, a class with only an empty constructor.
 */
namespace Tizen.TV.Service.CommonSearch
{
    public class Types
    {
        public enum ImageRatio
        {
            TYPE_1_1 = 0,
            TYPE_2_3,
            TYPE_16_9
        }

        public Types()
        {
        }
    };
}
