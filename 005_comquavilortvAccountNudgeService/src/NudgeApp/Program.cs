/*
 * Holds one benefit message as a header and description pair in public fields.
 */
using Tizen.Applications;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Sso;


namespace com.quavilor.tv.NudgeService
{
    internal class BenefitMsg
    {
        public string header;
        public string description;

        /// <summary>
        /// Stores both arguments as given, without null or empty checks.
        /// </summary>
        public BenefitMsg(string h, string d)
        {
            this.header = h;
            this.description = d;
        }
    }
}
