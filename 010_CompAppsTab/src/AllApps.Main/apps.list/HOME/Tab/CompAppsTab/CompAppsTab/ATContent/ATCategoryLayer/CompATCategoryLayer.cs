/*
 * Shows one category layer of the apps tab, with its UI JSON and child list taken from the shared
 * PreviewManager under this component's instance ID. Run builds the child-list source, a single
 * element holding the layer JSON and a ComponentControl, and registers for content-status
 * callbacks before calling base.Run. When PreviewManager reports a change for this instance ID,
 * OnUpdate refreshes the element JSON and queues a child reload and full update on the main
 * thread. Child add and focus events attach or update menus and refresh views. OnExit unregisters
 * the callback and then drops the list, elements and control.
 */
using System;
using Tizen.TV.Service.AppsCommon;

using Tizen.TV.Service.CoBA.Core;

using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.AppsTab;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components
{
    internal class CompATCategoryLayer : Component, IContentStatusListener
    {
        /// <summary>
        /// Supplies the child component IDs for this layer; created in Run, handed to the
        /// ComponentControl and disposed in OnExit.
        /// </summary>
        private CompATCategoryLayerList LayerList;

        /// <summary>
        /// Shared source of layer JSON and child lists, read by Run and OnUpdate with InstanceID as
        /// the key.
        /// </summary>
        PreviewManager pm = PreviewManager.GetInstance();

        public static readonly string CLASS_ID = "d/apps.tab.content.layer";

        public CompATCategoryLayer(
            Component parent,
            string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
        }


        public static Component Alloc(
            Component parent,
            string instanceId)
        {
            AppsCommonLogger.Debug("Alloc : " + instanceId);
            return new CompATCategoryLayer(parent, instanceId);
        }

        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Debug("Run : " + InstanceID + " / " + syncCount.ToString());
            LayerList = new CompATCategoryLayerList(this, InstanceID);
            LayerList.InstanceID = InstanceID;

            // The element already gets the JSON through its constructor, so Elements always holds
            // exactly one element and CurrentElement below is set to it.
            Elements = new Element[] { new CompATCategoryLayerElement(this, pm.Data(InstanceID)) };

            CurrentElement = Elements?[0];
            AppsCommonLogger.Debug("normal category");

            m_control = new ComponentControl(this, LayerList);

            // OnExit unregisters with the same instance ID.
            pm.RegisterContentStatusListener(this, InstanceID);

            try
            {
                if (CurrentElement != null)
                {
                    // The JSON is read again after registration; any exception is logged and
                    // swallowed so that base.Run is still reached.
                    CurrentElement.UIJson = pm.Data(InstanceID);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }

            // Called last, after Elements, CurrentElement and m_control are set.
            base.Run(syncCount);
        }

        public override void OnShow()
        {
            try
            {
                AppsCommonLogger.Debug("OnShow " + ID);

                // Exceptions from the base show logic are logged and not rethrown.
                base.OnShow();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Debug(e.ToString());
            }
        }

        public override void OnHide()
        {
            AppsCommonLogger.Debug("OnHide " + ID);

            base.OnHide();
        }

        public override void OnExit()
        {

            pm.UnregisterContentStatusListener(this, InstanceID);

            base.OnExit();

            AppsCommonLogger.Debug("OnExit : " + InstanceID);
            LayerList?.Dispose();

            // These fields are cleared only after base.OnExit has run.
            Elements = null;

            CurrentElement = null;

            m_control = null;
        }

        /// <summary>
        /// Every registered layer may receive every ID, so calls for other instance IDs return at
        /// once. The JSON is updated on the calling thread, while the reload is posted.
        /// </summary>
        public void OnUpdate(string id)
        {
            AppsCommonLogger.Debug("OnUpdate id:" + id + ", InstanceID: " + InstanceID);
            if (id != InstanceID)
            {
                return;
            }

            if (CurrentElement != null)
            {
                CurrentElement.UIJson = pm.Data(InstanceID);
            }
            // The posted task ignores its argument and runs ReloadChild before UpdateAll, so the
            // update works on the freshly reloaded children.
            ATThreadManager.GetInstance().SendTaskToMainThread<FSEventManager.Object>(o =>
            {
                ReloadChild();
                UpdateAll();
            }, null, false);

        }

        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            AppsCommonLogger.Debug(FSLogger.GetEnumName(type) + ",InstanceID :" + comp.InstanceID + ",comp.ID : " + comp.ID);
            // Only Add and FocusGained are handled here; every event type, including these two, is
            // still passed to the base class.
            if (type == ChildEvent.Add) OnAddChild(comp);
            if (type == ChildEvent.FocusGained) OnFocusGained(comp);
            base.OnChildEvent(type, comp);
        }

        private void OnAddChild(Component comp)
        {
            AppsCommonLogger.Debug("InstanceID :" + comp.InstanceID + ", comp.ID :" + comp.ID);
            // This is a substring match, so an instance ID such as "X-DOWNLOADED-01" also gets the
            // menu.
            if (comp.InstanceID.Contains("DOWNLOADED-0"))
            {
                ATLauncherCommon.AttachMenu(comp);
            }

            comp.UpdateElements();

        }

        private void OnFocusGained(Component comp)
        {

            AppsCommonLogger.Debug("InstanceID :" + comp.InstanceID + ", comp.ID :" + comp.ID);

            // The menu is updated before the child's elements are refreshed, and this layer's own
            // view refresh is queued last.
            ATLauncherCommon.UpdateMenu(comp);


            comp.UpdateElements();
            UpdateViewWithMainThread();
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        public void OnChangeValue(string key, object value)
        {

        }
    
        /// <summary>
        /// Queues UpdateElements and then UpdateItem through FSEventManager at the given priority,
        /// which defaults to NORMAL; the callback does not use its event object.
        /// </summary>
        protected void UpdateViewWithMainThread(FSEventManager.Priority priority = FSEventManager.Priority.NORMAL)
        {
            FSEventManager.Send(o =>
            {
                UpdateElements();
                UpdateItem();
            }, new FSEventManager.Object(null), priority);
        }
    }
}
