/*
 * Holds one list entry with a title, subtitle, icon path and integer id. All of these are set once
 * by the constructor and exposed through read-only properties, and the id is exposed under the
 * name Index.
 */
using System;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CNCapsule
{
    public class IOTModel : BaseModel
    {
        private string title;
        private string subtitle;
        private bool ischecked;
        private string iconpath;
        private int id;

        public IOTModel(string title, string subtitle, string iconpath, int id)
        {
            this.title = title;
            this.subtitle = subtitle;
            this.iconpath = iconpath;
            this.id = id;
        }

        public string Title
        {
            get { return title; }
        }

        public string SubTitle
        {
            get { return subtitle; }
        }

        public string IconPath
        {
            get { return iconpath; }
        }

        public int Index
        {
            get { return id; }
        }
    }
}
