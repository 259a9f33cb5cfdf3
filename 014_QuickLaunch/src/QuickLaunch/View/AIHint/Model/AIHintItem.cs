/*
 * Holds one hint's text plus display flags; a new item starts disabled and not high contrast until
 * callers change them.
 */
namespace QuickLaunch.AIHint.View.Model
{
    internal class AIHintItem
    {
        public string Data { get; set; } = string.Empty;
        public bool Disable{ get; set; } = true;
        public bool IsHighContrast { get; set; } = false;

        public AIHintItem(string data)
        {
            Data = data;
        }

        public override string ToString()
        {
            return "Data : " + Data;
        }
    }
}
