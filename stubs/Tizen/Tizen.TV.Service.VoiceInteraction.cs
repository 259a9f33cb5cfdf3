// Stand-in for the platform API `Tizen.TV.Service.VoiceInteraction` (the voice interaction framework). The
// program loop delivers a voice request typed as `message voice kind=search|navigation|selection|title|fit ...`
// to the app's handler. A search typed without `raw=` gives its FIELD=KEYWORD pairs as the raw search terms.
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public enum VoiceApplicationState { NONE = 0, SERVICE, FOREGROUND }
    public enum VoiceNavigation { NONE = 0, MORE, UP, DOWN, LEFT, RIGHT, PREVIOUS, NEXT }
    public enum MediaFunctionMode { NONE = 0, FULL_SCREEN, EXIT_FULL_SCREEN }
    public enum VoiceSearchTermField { SEARCH_TERM_RAW = 0, SEARCH_TERM_TITLE, SEARCH_TERM_GENRE, SEARCH_TERM_ACTOR }

    public class VoiceSelection
    {
        public int Index { get; set; }
        public bool IsRelative { get; set; }
        public static explicit operator int(VoiceSelection s) => s.Index;
    }

    public static class VoiceInteractionSearchTerm
    {
        public static string GetStringDataFromSearchTerm(Bundle bundle, VoiceSearchTermField field)
        {
            return bundle?.GetItem(field.ToString()) as string ?? bundle?.GetItem("search_term") as string;
        }
    }

    public abstract class VoiceInteractionHandler
    {
        private static readonly List<VoiceInteractionHandler> listening = new List<VoiceInteractionHandler>();

        protected virtual VoiceApplicationState AppState() => VoiceApplicationState.NONE;
        protected virtual bool OnSearch(Bundle bundle) => false;
        protected virtual bool OnDefaultSearch(Bundle bundle) => false;
        protected virtual bool OnNavigation(VoiceNavigation navigation) => false;
        protected virtual bool OnSelection(VoiceSelection selection) => false;
        protected virtual bool OnTitleSelection(string title) => false;
        protected virtual bool OnChangeScreenFitMode(MediaFunctionMode mode) => false;

        public void StartListeningVoiceInteractionAction() { lock (listening) { if (!listening.Contains(this)) { listening.Add(this); } } }
        public void StopListeningVoiceInteractionAction() { lock (listening) { listening.Remove(this); } }

        /// <summary>Delivers a voice request (from the `message voice ...` command).</summary>
        internal static bool Deliver(Dictionary<string, string> data)
        {
            data.TryGetValue("kind", out var kind);
            if ((kind == "search" || kind == "defaultsearch") && !data.ContainsKey("raw") && !data.ContainsKey("search_term"))
            {
                // the framework's analysis of the utterance, typed as FIELD=KEYWORD (utterance=..., title=..., genre=...): the raw JSON the app reads
                var terms = data.Where(kv => kv.Key != "kind" && kv.Key != "assistant_id").Select(kv => new Dictionary<string, string> { ["field"] = kv.Key, ["keyword"] = kv.Value }).ToList();
                data["raw"] = global::System.Text.Json.JsonSerializer.Serialize(new Dictionary<string, object> { ["assistant_id"] = data.GetValueOrDefault("assistant_id") ?? "org.tizen.voice-client", ["search_terms"] = terms });
            }
            var bundle = new Bundle();
            foreach (var kv in data)
            {
                if (kv.Key != "kind")
                {
                    bundle.AddItem(kv.Key == "search_term" ? VoiceSearchTermField.SEARCH_TERM_RAW.ToString() : kv.Key, kv.Value);
                }
            }
            bool handled = false;
            foreach (var h in listening.ToArray())
            {
                switch (kind)
                {
                    case "search": handled |= h.OnSearch(bundle); break;
                    case "defaultsearch": handled |= h.OnDefaultSearch(bundle); break;
                    case "navigation": handled |= h.OnNavigation(Enum.TryParse(data.GetValueOrDefault("value"), true, out VoiceNavigation n) ? n : VoiceNavigation.NONE); break;
                    case "selection": handled |= h.OnSelection(new VoiceSelection { Index = int.TryParse(data.GetValueOrDefault("value"), out var i) ? i : 0 }); break;
                    case "title": handled |= h.OnTitleSelection(data.GetValueOrDefault("value")); break;
                    case "fit": handled |= h.OnChangeScreenFitMode(Enum.TryParse(data.GetValueOrDefault("value"), true, out MediaFunctionMode m) ? m : MediaFunctionMode.NONE); break;
                }
            }
            return handled;
        }
    }
}
