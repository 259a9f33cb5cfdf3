/*
 * Returns the chat-style message from DataManager when the current domain is the QNA domain, and
 * the general message otherwise.
 */
using TextResources;

namespace Tizen.TV.Service.CNCapsule
{
    class MessageViewPresenter
    {
        public static readonly MessageViewPresenter Instance = new MessageViewPresenter();

        public string GetMessage()
        {
            if (DataManager.Instance.strDomainName == Strings.DOMAIN_NAME_QNA)
            {
                return DataManager.Instance.GetIflyTekChatMessage();
            }
            return DataManager.Instance.GetMessage();
        }
    }
}
