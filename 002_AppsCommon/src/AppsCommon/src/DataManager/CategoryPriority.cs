namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// A category of Popular this week with the count of installed apps of it and their use count.
    /// </summary>
    public class CategoryPriority
    {
        /// <summary>
        /// This holds the server category id, the key the server data is stored under.
        /// </summary>
        public string categoryTitle;
        public int appCount;
        public uint useCount;
    }
}
