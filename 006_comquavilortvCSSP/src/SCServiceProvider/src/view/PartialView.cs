/*
 * Static hooks for adding and removing partial-view focus-lost handling; both bodies are empty.
 */
namespace CSServiceProvider
{
    public class PartialView
    {
        public static void AddFocusLostEvent(IPartialView view)
        {
        }

        public static void RemoveFocusLostEvent(IPartialView view)
        {
        }
    }
}
