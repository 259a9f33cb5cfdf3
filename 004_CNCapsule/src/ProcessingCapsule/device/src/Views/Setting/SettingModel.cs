/*
 * Defines two read-only list models. SSOModel stores a title, an icon path and a checked state
 * parsed from a string, while ResetModel stores only a title. Both set every field in the
 * constructor and never change it afterwards.
 */
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CNCapsule
{
    public class SSOModel : BaseModel
    {
        private string title;
        private bool ischecked;
        private string iconpath;

        public SSOModel(string title, string schecked, string iconpath)
        {
            this.title = title;
            this.iconpath = iconpath;
            // Only the exact string "0" means unchecked; any other value, including null or empty
            // text, gives checked.
            if (schecked == "0")
            {
                ischecked = false;
            }
            else
            {
                ischecked = true;
            }
        }

        public string Title
        {
            get { return title; }
        }

        public bool IsChecked
        {
            get { return ischecked; }
        }

        public string IconPath
        {
            get { return iconpath; }
        }
    }

    public class ResetModel : BaseModel
    {
        private string title;

        public ResetModel(string title)
        {
            this.title = title;
        }

        public string Title
        {
            get { return title; }
        }
    }
}
