/*
 * Drives one category component of the apps tab. Run builds a single CompATCategoryElement and a
 * control backed by CompATCategoryList, both keyed by InstanceID, and then subscribes to content
 * status changes. OnUpdate reacts only to this component's own InstanceID and queues a reload on
 * the main thread. The isVaild flag is set at the end of Run and cleared at the start of OnExit,
 * and the queued reload checks it, so updates that arrive after teardown are dropped.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.AppsCommon;

using System.Runtime.Serialization.Json;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class CompATCategory : Component, IContentStatusListener
    {
        private PreviewManager pm = new PreviewManager();

        public CompATCategory(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            AppsCommonLogger.Debug("CompLPCategory : " + InstanceID);
        }

        // @brief Alloc a components object.
        public static new Component Alloc(Component parent, string instanceId)
        {
            return new CompATCategory(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("Run : " + InstanceID + " / " + syncCount);
            // Any exception while building the element or the control is only logged. base.Run
            // still runs and the component is still marked valid.
            try
            {
                // Init Element
                Elements = new Element[]
                {
                    new CompATCategoryElement(this, pm.Data(InstanceID))
                };

                CurrentElement = (Elements != null) ? Elements[0] : null;

                // Init Control
                m_control = new ComponentControl(this, new CompATCategoryList(this, InstanceID));

                pm.RegisterContentStatusListener(this, InstanceID);

                if (CurrentElement != null)
                {
                    CurrentElement.UIJson = pm.Data(InstanceID);
                }
            }
            catch (System.Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
            base.Run(syncCount);
            isVaild = true;
        }

        public override void OnExit()
        {
            AppsCommonLogger.Debug("OnExit: " + InstanceID);
            // Cleared before teardown so that a reload already queued on the main thread finds the
            // component gone and returns.
            isVaild = false;
            base.OnExit();
            Elements = null;
            CurrentElement = null;
            m_control = null;
            pm.UnregisterContentStatusListener(this, InstanceID);
        }

        public void OnUpdate(string id)
        {
            AppsCommonLogger.Debug("OnUpdate " + id + " vs " + InstanceID);
            if (id != InstanceID)
            {
                return;
            }
            // The validity check runs inside the queued task, at the time the main thread executes
            // it, not when the event arrives.
            ATThreadManager.GetInstance().SendTaskToMainThread<FSEventManager.Object>(o =>  {
                if(!isVaild){
                    AppsCommonLogger.Debug("Ignore event after OnExit");
                    return;
                }
                ReloadChild();
                UpdateAll();
            });
        }

        public override string VoiceName()
        {
            // Returns null when there is no current element, as after OnExit has run.
            return ((CompATCategoryElement)CurrentElement)?.CategoryTitle();
        }

        public static readonly string CLASS_ID = "d/apps.tab.content";

        private bool isVaild;
    }
}
