/*
 * Base behaviour shared by the capsule's views: a widget manager, an optional response view, a
 * ViewState and a 20-second exit timer. ShowView and UpdateView start the timer. When it fires,
 * the program exits, unless TTS is still speaking, in which case ViewManager.timeOut is set
 * instead. SetResponse shows the text and sends the start-TTS command. HideView and Dispose send a
 * stop-TTS command unless skipEndTTSEvent is set or the voice key was pressed.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.TV.Application;
using System.Linq;
using static Tizen.TV.Service.CNCapsule.CommonDefine;

namespace Tizen.TV.Service.CNCapsule
{
	internal class BaseView: IView
	{
		// show response from capability provider
		public ResponseView responseView;
		public Timer exitTimer;
		protected WidgetManager wm;
		protected bool skipEndTTSEvent;
		protected ViewResultType result;

		public ViewState curViewState
		{ get; set; }

		public BaseView()
		{
			Logger.Log("");
			wm = new WidgetManager();

			// The interval is in milliseconds, so the view exits about 20 s after ShowView or
			// UpdateView unless it is hidden or disposed first.
			exitTimer = new Timer(20000);
			exitTimer.Tick += ExitTimer_Tick;
			skipEndTTSEvent = false;
			result = ViewResultType.Success;
		}

		bool ExitTimer_Tick(object source, Timer.TickEventArgs e)
		{
			// Exits only when TTS is off or ViewManager reports that speech has finished;
			// otherwise it just records the timeout instead of cutting speech short.
			if (TVStatusGetter.Instance.isCurTTS() == false || ViewManager.Instance.ttsFinished)
			{
				Logger.Log("time out, TTS finished or TTS is OFF");
				EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM);
			}
			else
			{
				//if TTS not finished, set timeOut to ture
				ViewManager.Instance.timeOut = true;
				Logger.Log("time out, but TTS not finished");
			}
			// Returning false stops the timer after this tick, so each Start yields at most one
			// timeout.
			return false;
		}

        public virtual void Dispose()
        {
			Logger.Log("");
			responseView?.Dispose();
			wm.Dispose();
			curViewState = ViewState.DISPOSED;
			CommonFunctions.DisposeTimer(exitTimer, ExitTimer_Tick);

			//if video view is still running, send stop cmd aware OF unexpected conditions.
			if (!skipEndTTSEvent && !ViewManager.Instance.ttsFinished && !ViewManager.Instance.voiceKeyPressed)
			{
				// Sent only when skipEndTTSEvent is false, speech has not finished and the voice
				// key was not pressed.
				MessagePortManager.Instance.SendStopTTSCmd();
			}
		}

        public virtual void ShowView()
        {
			Logger.Log("");

			if (ViewManager.Instance.baseLayout != null && ViewManager.Instance.responseBase != null && ViewManager.Instance.fullBg != null)
			{
				// Dimmed to 0.4 when AOV is available, and full opacity otherwise; this runs only
				// when baseLayout, responseBase and fullBg all exist.
				ViewManager.Instance.baseLayout.Opacity = TVStatusGetter.Instance.IsAOVAvailable() ? 0.4f : 1f;
				ViewManager.Instance.responseBase.Opacity = TVStatusGetter.Instance.IsAOVAvailable() ? 0.4f : 1f;
			}
			curViewState = ViewState.RUNNING;
			exitTimer.Start();

			ViewManager.Instance.timeOut = false;
		}

        public virtual void HideView()
        {
			Logger.Log("");

			responseView?.HideView();
			curViewState = ViewState.HIDE;

			// stop timer when hide
			exitTimer.Stop();

			// Unlike Dispose, this does not check ttsFinished, so hiding sends the stop command
			// even after speech has ended.
			if (!skipEndTTSEvent && !ViewManager.Instance.voiceKeyPressed)
			{
				MessagePortManager.Instance.SendStopTTSCmd();
			}
		}

        public virtual void SetResponse(string response)
        {
			// With no responseView nothing is shown or focused, but the start-TTS command is still
			// sent.
			responseView?.ShowView(response);
			responseView?.SetFocus();
			MessagePortManager.Instance.SendStarTTSCmd(response);
		}

		public virtual void UpdateView(string specifiedSearchTitleStr = "")
        {
			Logger.Log("");
			exitTimer.Start();
		}

        public virtual void UpdateLayout()
        {
            responseView?.UpdateLayout();
            Logger.Log("");
        }

        public virtual string GetViewType()
        {
			return "";
		}

        public virtual ViewResultType Result()
        {
			return result;
		}

		public virtual void HandleBtnFromResView(string keyPressedName)
        {
			Logger.Log("keyPressedName: " + keyPressedName);

			//do implicit job
		}

		public virtual void Select()
		{
		}

        public virtual void OperatePage() { }
        public virtual void ShowIndicator() { }
        public virtual void HideIndicator() { }
        public virtual void UpdateVisibleItemNumTag(bool isShowTag = true) { }
        public virtual bool HandleFarFieldCmd(FarFieldCmd cmd, string mvName = "") { return false; }

        /// <summary>
        /// Handle the single when the FF wake-up.
        /// </summary>
        public virtual void HandleFarFieldWakeUp(bool isWakeUp)
        {
            if(responseView != null)
            {
                if(isWakeUp)
                {
                    // Hint clicks are handled only while far-field is not woken up; without a
                    // responseView the call changes nothing.
                    responseView.isHandleHintClick = false;
                }
                else
                {
                    responseView.isHandleHintClick = true;
                }
            }
        }

        public virtual void Exit()
		{
			EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM);
		}

		public virtual void Resume()
		{
			curViewState = ViewState.RUNNING;
		}
	}
}
