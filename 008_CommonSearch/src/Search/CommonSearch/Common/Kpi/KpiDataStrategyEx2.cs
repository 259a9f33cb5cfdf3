/*
 * Defines the page-leave events that KpiLogger.SendKpiPageOut chooses between. PG002 is used when
 * the landing page is left, PG001 when the partial result view is shown, and PG003 otherwise. Each
 * carries du and the enter or exit method. The partial and full result events also record
 * isDeepMediaSearchResult as "y" or "n".
 */
namespace Tizen.TV.Service.CommonSearch
{
    public class PG001 : KpiCategory
    {
        protected override string eventName { get { return "PARTIAL"; } }
        /// <summary>
        /// PG001 has no enter method, unlike PG002 and PG003, and adds va from the voice caller app
        /// ID.
        /// </summary>
        public PG001(string du, string exitMethod) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.du, du));
            items.Add(new KpiItem(KpiKey.exit_method, exitMethod));
            items.Add(new KpiItem(KpiKey.dms, StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n"));
            items.Add(new KpiItem(KpiKey.va, StateMachine.SearchQueryState.voiceCallerAppID));
        }
    }

    public class PG002 : KpiCategory
    {
        protected override string eventName { get { return "FULL_FIRSTSCREEN"; } }
        /// <summary>
        /// SendKpiPageOut always passes "na" as enterMethod for this event.
        /// </summary>
        public PG002(string du, string enterMethod, string exitMethod) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.du, du));
            items.Add(new KpiItem(KpiKey.enter_method, enterMethod));
            items.Add(new KpiItem(KpiKey.exit_method, exitMethod));
        }
    }

    public class PG003 : KpiCategory
    {
        protected override string eventName { get { return "FULL_RESULT"; } }
        public PG003(string du, string enterMethod, string exitMethod) : base()
        {
            items.Add(new KpiItem(KpiKey.appver));
            items.Add(new KpiItem(KpiKey.target_group));
            items.Add(new KpiItem(KpiKey.du, du));
            items.Add(new KpiItem(KpiKey.enter_method, enterMethod));
            items.Add(new KpiItem(KpiKey.exit_method, exitMethod));
            items.Add(new KpiItem(KpiKey.dms, StateMachine.SearchQueryState.isDeepMediaSearchResult ? "y" : "n"));
        }
    }
}   //namespace Tizen.TV.Service.CommonSearch
