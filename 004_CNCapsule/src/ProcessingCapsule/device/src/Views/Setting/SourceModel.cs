/*
 * Holds the title, subtitle and icon path for one source entry, set in the constructor and exposed
 * through read-only properties.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CNCapsule
{
    public class SourceModel : BaseModel
    {
        private string title;
        private string subtitle;
        private string iconpath;

        public SourceModel(string title, string subtitle, string iconpath)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.iconpath = iconpath;
        }

        public string Title
        {
            get { return title; }
        }

        public string IconPath
        {
            get { return iconpath; }
        }

        public string SubTitle
        {
            get { return subtitle; }
        }
    }
}
