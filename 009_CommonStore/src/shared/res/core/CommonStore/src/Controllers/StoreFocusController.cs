/*
 * Tracks and restores UI focus for the store app through the SAF focus manager. It keeps a short
 * queue of recently focused views and a name-to-view map. SetFocus and SetListFocus record each
 * non-null target before acting, so a request made while inactive can be replayed later. Init
 * subscribes OnDeactive and OnActive to the event mediator. OnDeactive records the current focus,
 * clears it and marks the controller inactive. OnActive marks it active again and refocuses either
 * a named list or the newest queued view, in some cases after a 200 ms timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.CommonStore
{
	public static class StoreFocusController
	{
		/// <summary>
		/// Queue bound used by SaveFocus. It dequeues only when Count is above 10 before enqueuing.
		/// At 10 entries a new one makes 11; at 11 one is dropped and one added, so the queue holds
		/// at most 11 views.
		/// </summary>
		private static readonly int queueLength = 10;
		/// <summary>
		/// Set to true by Init and OnActive and to false by OnDeactive. While false, SetFocus and
		/// SetListFocus still record their target but do not move focus.
		/// </summary>
		private static bool bIsActive = false;
		/// <summary>
		/// At most one pending delay timer. CreateFocusDelayTimer replaces it and
		/// StopFocusDelayTimer disposes it and resets it to null.
		/// </summary>
		private static Tizen.NUI.Timer focusDelayTimer = null;
		// Save lastest focuse widget.
		private static Queue<FluxView> focusWgtQueue = new Queue<FluxView>();

		//Save all focusable widget list.
		static Dictionary<string, FluxView> focusableWidgetList = new Dictionary<string, FluxView>();

		/// <summary>
		/// Holds the name of the view most recently passed to SaveFocus, from any caller and not
		/// only on deactivation. OnActive reads it to decide whether a list needs its saved item
		/// index restored.
		/// </summary>
		public static string strDeactiveFocusName = "";

		public static bool IsActive
		{
			get { return bIsActive; }
			set { bIsActive = value; }
		}

		/// <summary>
		/// Initialize focusable widget queue and register focus active/deactive methods on the SAF_Event_Mediator.
		/// </summary>
		public static void Init()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			bIsActive = true;
			// Dropping earlier history keeps OnActive and the delay timer from restoring views
			// recorded before this Init.
			focusWgtQueue.Clear();
			AddListener();
		}

		/// <summary>
		/// A later call with the same name replaces the earlier widget, so each name maps to the
		/// newest widget.
		/// </summary>
		public static void SaveWidgetByName(string name, FluxView widget)
		{
			AppsLogger.I("name = " + name);
			if (focusableWidgetList.ContainsKey(name))
			{
				focusableWidgetList.Remove(name);
			}
			focusableWidgetList[name] = widget;
		}

		public static FluxView GetWidgetByName(string name)
		{
			AppsLogger.I("name = " + name);
			FluxView view = null;
			int findPos;
			// Whether or not the name contains a comma, the lookup uses the full name; the part
			// before the comma is only logged. For "MainView.List,3" the log shows "MainView.List"
			// and the lookup uses "MainView.List,3". Unknown names return null.
			findPos = name.IndexOf(",");
			if (findPos == -1)
			{

				if (focusableWidgetList.ContainsKey(name))
				{
					view = focusableWidgetList[name];
				}
			}
			else
			{
				string subName = name.Substring(0, findPos);
				AppsLogger.I("subname = " + subName);

				if (focusableWidgetList.ContainsKey(name))
				{
					view = focusableWidgetList[name];
				}
			}
			AppsLogger.I("FluxView = " + view?.Name);
			return view;
		}

		//Register focuse active/deactive method on the SAF_Event_Mediator.
		static void AddListener()
		{
			AppsLogger.I("");
			// Removing before adding keeps a repeated Init from stacking handlers, as far as
			// Remove drops a matching registration.
			RemoveListener();
			EventMediator.On("EVENT_ON_ACTIVE", OnActive);
			EventMediator.On("EVENT_ON_DEACTIVE", OnDeactive);
		}

		//Unregister focuse active/deactive method from the SAF_Event_Mediator.
		static void RemoveListener()
		{
			AppsLogger.I("");
			EventMediator.Remove("EVENT_ON_ACTIVE", OnActive);
			EventMediator.Remove("EVENT_ON_DEACTIVE", OnDeactive);
		}

		/// <summary>
		/// Unlike SetListFocus, this neither records the focus nor checks the active flag or
		/// NeedToSetFocus.
		/// </summary>
		public static void SetOptionListFocus(ListOption optionList, int itemIndex)
		{
			if (null == optionList)
			{
				AppsLogger.Log("optionList is null.", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			AppsLogger.Log("SetFocusTo optionList itemIndex = " + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			optionList.SetFocusTo(itemIndex);
		}

		/// <summary>
		/// Save focusable widget to the queue and than set focuse to the FluxView on the list with group and item index.
		/// </summary>
		/// <param name="list">ListBase instance to set focus</param>
		/// <param name="groupIndex">Index of group</param>
		/// <param name="itemIndex">Index of item</param>
		public static void SetListFocus(ListBase list, int groupIndex = -1, int itemIndex = -1)
		{
			try
			{
				if (null == list)
				{
					AppsLogger.Log("list is null.", AppsLogger.LogLevel.LOG_ERROR);
					return;
				}
				// Both indices at -1 mean restore the list's last focused position. Only an exact
				// type match of ListHEx, ListVEx or GridViewEx is read; any other type keeps -1
				// for both.
				if (groupIndex == -1 && itemIndex == -1)
				{
					AppsLogger.Log("Need Set Focus to last focus index! list.GetType() = " + list.GetType()?.ToString(), AppsLogger.LogLevel.LOG_ERROR);

					if (list.GetType() == typeof(ListHEx) && (ListHEx)list != null)
					{
						AppsLogger.Log("ListHEx!", AppsLogger.LogLevel.LOG_ERROR);
						groupIndex = ((ListHEx)list).LastGroupIndex;
						itemIndex = ((ListHEx)list).LastItemIndex;
					}
					else if (list.GetType() == typeof(ListVEx) && (ListVEx)list != null)
					{
						AppsLogger.Log("ListVEx!", AppsLogger.LogLevel.LOG_ERROR);
						groupIndex = ((ListVEx)list).LastGroupIndex;
						itemIndex = ((ListVEx)list).LastItemIndex;
					}
					else if (list.GetType() == typeof(GridViewEx) && (GridViewEx)list != null)
					{
						AppsLogger.Log("GridList!", AppsLogger.LogLevel.LOG_ERROR);
						groupIndex = ((GridViewEx)list).LastGroupIndex;
						itemIndex = ((GridViewEx)list).LastItemIndex;
					}
					AppsLogger.Log("Last focus item is : (" + groupIndex.ToString() + "," + itemIndex.ToString() + ").", AppsLogger.LogLevel.LOG_ERROR);
				}
				// The item view is recorded before the checks below, so a refused or inactive
				// request can still be restored by OnActive.
				Component wgt = list.GetLoadedItemView(groupIndex, itemIndex);
				SaveFocus(wgt);
				AppsLogger.Log("SetFocusTo groupIndex = " + groupIndex.ToString() + ", itemIndex = " + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
				if (!NeedToSetFocus(wgt))
				{
					AppsLogger.Log("No need to set focus: wgt is not belong current view || focus has in current view", AppsLogger.LogLevel.LOG_ERROR);
					return;
				}
				if (bIsActive)
				{
					// The item index is capped to the group's last item only when a bridge exists.
					// For itemIndex 7 with 5 items, nMax becomes 4; with 0 items it becomes -1.
					// There is no lower bound.
					int nMax = itemIndex;
					Bridge bridge = list.GetBridge();
					if (bridge != null)
					{
						int nItemCount = bridge.GetItemCount(groupIndex);
						AppsLogger.Log("list MAX Count = " + nItemCount.ToString(), AppsLogger.LogLevel.LOG_ERROR);
						if (nMax > nItemCount - 1)
						{
							nMax = nItemCount - 1;
						}
					}
					AppsLogger.Log("SetFocusTo list item = " + nMax.ToString(), AppsLogger.LogLevel.LOG_ERROR);
					list.SetFocusTo(groupIndex, nMax);
					AppsLogger.Log("SetFocusTo list Success!", AppsLogger.LogLevel.LOG_ERROR);
				}
				else
				{
					AppsLogger.Log("DeActive status,  don't need set focus to List!", AppsLogger.LogLevel.LOG_ERROR);
				}
			}
			catch (Exception e)
			{
				// Any exception from the list calls is logged and swallowed, so callers get no
				// failure signal.
				AppsLogger.Log("SetFocusTo Exception. " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
			}
		}

		/// <summary>
		/// Save focusable widget to the queue and than set focuse to the FluxView.
		/// </summary>
		/// <param name="viewWgt"></param>
		public static void SetFocus(FluxView viewWgt)
		{
			try
			{
				AppsLogger.Log("FluxView.Name " + viewWgt?.Name, AppsLogger.LogLevel.LOG_ERROR);
				// Recording comes first so that focus requested during the inactive state is
				// replayed by OnActive.
				SaveFocus(viewWgt);
				if (!NeedToSetFocus(viewWgt))
				{
					AppsLogger.Log("No need to set focus: wgt is not belong current view & focus has in current view", AppsLogger.LogLevel.LOG_ERROR);
					return;
				}
				AppsLogger.Log("need to set focus", AppsLogger.LogLevel.LOG_ERROR);
				if (bIsActive)
				{
					if (null != viewWgt)
					{
						AppsLogger.Log("setfocus success ", AppsLogger.LogLevel.LOG_ERROR);
						SAFFocusMgr.GetInstance().SetFocus(viewWgt);
					}
					else
					{
						AppsLogger.Log("Try to set focus to null!!!", AppsLogger.LogLevel.LOG_ERROR);
					}
				}
				else
				{
					AppsLogger.Log("It's deactive status!", AppsLogger.LogLevel.LOG_ERROR);
				}
			}
			catch (Exception e)
			{
				AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
			}
		}

		/// <summary>
		/// Get the FluxView that has focuse in SAF.
		/// </summary>
		/// <returns>The FluxView that has focuse in SAF</returns>
		public static FluxView GetFocus()
		{
			AppsLogger.I("");
			// A view whose name contains "Base." counts as no focus and yields null, the same as
			// having no focused view at all.
			FluxView focusWgt = SAFFocusMgr.GetInstance().GetFocus();
			if (null == focusWgt || (null != focusWgt && focusWgt.Name != null && focusWgt.Name.Contains("Base.")))
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				return null;
			}
			return focusWgt;
		}

		/// <summary>
		/// Get the FluxView that has focuse in SAF with FluxViewEx type.
		/// </summary>
		/// <returns>The FluxView that has focuse in SAF with FluxViewEx type</returns>
		public static FluxViewEx GetCurrentFocus()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			FluxView focusWgt = SAFFocusMgr.GetInstance().GetFocus();
			if (null == focusWgt || (null != focusWgt && focusWgt.Name != null && focusWgt.Name.Contains("Base.")))
			{
				AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
				return null;
			}
			AppsLogger.Log("focusWgt : " + focusWgt.Name, AppsLogger.LogLevel.LOG_ERROR);
			// Wraps the focused view without copying it; the same null rules as GetFocus apply.
			FluxViewEx focusEx = new FluxViewEx { FocusWidget = focusWgt };
			return focusEx;
		}

		/// <summary>
		/// Clear the FluxView that has focuse in SAF.
		/// </summary>
		public static void ClearFocus()
		{
			AppsLogger.I("");
			// Only the focus manager is cleared; the queue and strDeactiveFocusName keep their
			// contents.
			SAFFocusMgr.GetInstance().ClearFocus();
			AppsLogger.I("");
		}

		/// <summary>
		/// Clear the queue of Focusable widget.
		/// </summary>
		public static void ClearCacheFocus()
		{
			AppsLogger.Log("focusWgtQueue.Count = " + focusWgtQueue.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			// After this, GetCacheFocus returns null until SaveFocus runs again, so OnActive
			// restores nothing from the queue.
			focusWgtQueue.Clear();
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
		}

		private static void OnActive(object obj)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			bIsActive = true;

			// The active flag is already set before this early return, so later focus requests in
			// these views take effect.
			if (CommonFunctions.GetCurrentViewName() == "SearchAllView" ||
				CommonFunctions.GetCurrentViewName() == "MessageBoxPopup" || CommonFunctions.GetCurrentViewName() == "SmartHubInfoPopup"
				|| CommonFunctions.GetCurrentViewName() == "PinPopupView")
			{
				AppsLogger.Log("Current focus in SearchAll/Popup, no need set focus again.", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}

			FluxView backupFocusWgt = GetCacheFocus();
			//Handle focus action that order by request before deactive.
			AppsLogger.Log("strDeactiveFocusName :" + strDeactiveFocusName + ",backupFocusWgt :" + backupFocusWgt?.Name, AppsLogger.LogLevel.LOG_ERROR);
			if (null != strDeactiveFocusName)
			{
				// For these list names, focus goes back to the list's last item position instead
				// of the queued view. Only a ListHEx is refocused, and the method returns either
				// way, so the queue is not consulted.
				if (strDeactiveFocusName.Contains("SettingView.List") || strDeactiveFocusName.Contains("MainView.DownloadList") || strDeactiveFocusName.Contains("MainView.PromotedAppsList"))
				{
					AppsLogger.Log("OnActive set focus to " + strDeactiveFocusName, AppsLogger.LogLevel.LOG_ERROR);
					ListBase strDeactiveFocusNameWgt = CommonFunctions.FindListByName(strDeactiveFocusName);
					if (null != strDeactiveFocusNameWgt && strDeactiveFocusNameWgt.GetType() == typeof(ListHEx))
					{
						AppsLogger.Log("set focus to saved item index.", AppsLogger.LogLevel.LOG_ERROR);
						SetListFocus((ListHEx)strDeactiveFocusNameWgt);
					}
					return;
				}

			}

			if (null != backupFocusWgt)
			{
				AppsLogger.Log("Active, Set focus to " + backupFocusWgt?.Name, AppsLogger.LogLevel.LOG_ERROR);
				//Handle focus in particular situation.
				if (backupFocusWgt.Name == "SettingView.OptionList" || backupFocusWgt.Name == "DetailView.AddToHome" || backupFocusWgt.Name == "DetailView.Rating")
				{
					DealySetFocus(200);
					return;
				}
				SetFocus(backupFocusWgt);
			}
		}

		private static void OnDeactive(object obj)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			// Focus is recorded before ClearFocus, because afterwards GetFocus would find nothing
			// to save. The flag is cleared last.
			FluxView backupFocusWgt = GetFocus();
			if (null != backupFocusWgt)
			{
				SaveFocus(backupFocusWgt);
			}
			ClearFocus();
			bIsActive = false;
		}

		private static void DealySetFocus(uint mSeconds)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			CreateFocusDelayTimer(mSeconds);
		}

		private static void CreateFocusDelayTimer(uint mSeconds)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			// Stopping first sets the field to null, so each call starts a fresh timer and cancels
			// any pending one.
			StopFocusDelayTimer();
			if (null == focusDelayTimer)
			{
				focusDelayTimer = new Tizen.NUI.Timer(mSeconds);
				focusDelayTimer.Tick += FocusDelayTimerTick;
				focusDelayTimer.Start();
			}
		}

		private static void StopFocusDelayTimer()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (null != focusDelayTimer)
			{
				focusDelayTimer.Stop();
				focusDelayTimer.Tick -= FocusDelayTimerTick;
				focusDelayTimer.Dispose();
				focusDelayTimer = null;
			}
		}

		/// <summary>
		/// Returning false ends the timer's repeats. If the cached detail button is no longer
		/// focusable, the detail view is asked for its default focus instead.
		/// </summary>
		static bool FocusDelayTimerTick(object source, EventArgs e)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			FluxView lastFocus = GetCacheFocus();
			if (null != lastFocus && lastFocus.Name != null)
			{
				AppsLogger.Log("lastFocus.Name = " + lastFocus.Name, AppsLogger.LogLevel.LOG_ERROR);
				if (lastFocus.Name == "DetailView.AddToHome" || lastFocus.Name == "DetailView.Rating")
				{
					if (!lastFocus.Focusable)
					{
						AppsLogger.Log("AddToHome button or ratting button already hide,  can't set foucs to it. setfocus to install button.", AppsLogger.LogLevel.LOG_ERROR);
						EventMediator.Trigger("EVENT_SET_DETAIL_DEFAULT_FOCUS");
						return false;
					}
				}
			}
			SetFocus(GetCacheFocus());
			return false;
		}

		private static void SaveFocus(FluxView viewWgt)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

			if (null == viewWgt)
			{
				AppsLogger.Log("SaveFocus view == null!!", AppsLogger.LogLevel.LOG_ERROR);
				return;
			}
			AppsLogger.Log("view wgt:" + viewWgt.Name, AppsLogger.LogLevel.LOG_ERROR);
			strDeactiveFocusName = viewWgt.Name;
			AppsLogger.Log("strDeactiveFocusName = " + strDeactiveFocusName, AppsLogger.LogLevel.LOG_ERROR);

			// On an empty queue the index is -1, and ElementAtOrDefault gives null there. Only the
			// tail is compared, so back-to-back repeats are skipped but A, B, A still enqueues A
			// twice.
			FluxView lastFocusWgt = focusWgtQueue.ElementAtOrDefault(focusWgtQueue.Count - 1);
			try
			{
				if ((null == lastFocusWgt) || (viewWgt != lastFocusWgt))
				{
					if (focusWgtQueue.Count > queueLength)
					{
						focusWgtQueue.Dequeue();
					}
					AppsLogger.Log("SaveFocus sucess", AppsLogger.LogLevel.LOG_ERROR);
					focusWgtQueue.Enqueue(viewWgt);
				}
			}
			catch (Exception e)
			{
				AppsLogger.Log("exception:" + e?.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			}
		}

		/// <summary>
		/// Get lastest focusable FluxView on the queue.
		/// </summary>
		/// <returns>Lastest focusable FluxView on the queue</returns>
		public static FluxView GetCacheFocus()
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			AppsLogger.Log("focusWgtQueue.Count:" + focusWgtQueue.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
			FluxView results = null;
			string curViewName = CommonFunctions.GetCurrentViewName();
			AppsLogger.Log("curView.Name:" + curViewName, AppsLogger.LogLevel.LOG_ERROR);
			// In the search view the cache is ignored entirely and null is returned, even when the
			// queue has entries.
			if ("SearchAllView" == curViewName)
			{
				AppsLogger.Log("curView.Name:" + curViewName, AppsLogger.LogLevel.LOG_ERROR);
				AppsLogger.Log("FluxView is Search All not Handle!", AppsLogger.LogLevel.LOG_ERROR);
				return null;
			}
			if (focusWgtQueue.Count > 0)
			{
				results = focusWgtQueue.ElementAtOrDefault(focusWgtQueue.Count - 1);
				if (null != results)
				{
					AppsLogger.Log("lastFocusWgt.Name:" + results.Name, AppsLogger.LogLevel.LOG_ERROR);
					return results;
				}
			}
			AppsLogger.Log("Not find match wgt for current view !!!!!", AppsLogger.LogLevel.LOG_ERROR);
			return null;
		}

		private static bool NeedToSetFocus(FluxView viewWgt)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
			if (AppController.IsTerminate)
			{
				AppsLogger.Log("IsTerminate is true.", AppsLogger.LogLevel.LOG_ERROR);
				return false;
			}
			if (PopupController.BIsBasicPopupShow())
			{
				AppsLogger.Log("Popup is shown.", AppsLogger.LogLevel.LOG_ERROR);
				return false;
			}

			FluxView focusWidget = GetFocus();

			string curViewName = CommonFunctions.GetCurrentViewName();
			string curfocusWgtName = focusWidget == null ? "None" : focusWidget.Name;
			AppsLogger.Log("curViewName:" + curViewName + " ,curFocusWgtName:" + curfocusWgtName, AppsLogger.LogLevel.LOG_ERROR);
			// Focus is refused when the target's name lacks the current view name while the
			// focused view's name contains it. For view "MainView" with "MainView.AppList"
			// focused, target "DetailView.Rating" is refused. With nothing focused, the
			// placeholder "None" is compared instead.
			if (curViewName != null && null != viewWgt && (-1 == viewWgt.Name.IndexOf(curViewName)) && (-1 != curfocusWgtName.IndexOf(curViewName)))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Logs the names of the views losing and gaining focus and returns early when no event
		/// arguments are given.
		/// </summary>
		static void OnRaiseFocusChanged(object sender, Tizen.NUI.FocusManager.FocusChangedEventArgs eArg)
		{
			AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

			if (eArg == null)
			{
				return;
			}
			AppsLogger.Log("CurrentView:" + eArg.CurrentView?.Name + " NextView:" + eArg.NextView?.Name, AppsLogger.LogLevel.LOG_ERROR);
		}
	}
}
