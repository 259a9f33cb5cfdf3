/*
 * Runs one FluxAnimation at a time on a view's opacity or unit position and reacts when it
 * finishes. Each Animate call tears down the previous animation through DestroyAnimation before
 * building a new one with the stored duration. The Finished handlers call DestroyAnimation again,
 * so status returns to Stopped once an animation completes. The player's name decides what it
 * writes to the shared QuickLaunchContext showing mode, and a fade to zero also hides and lowers
 * the whole window.
 */
using QuickLaunch.System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.Common;

namespace QuickLaunch.Animation
{
	internal class AnimationPlayer
	{
		private enum Status
		{
			Stopped = 0,
			Playing = 1,
		}

		private string animationName = string.Empty;
		private int duration;
		private FluxAnimation animation;
		private Status status;

		public AnimationPlayer(int duration, string animationName)
		{
			this.duration = duration;
			this.animationName = animationName;
		}

		public void AnimateOpacityTo(FluxView view, float start, float end)
		{
			Log.E("[" + animationName + "] AnimateOpacityTo");
			DestroyAnimation();
			animation = new FluxAnimation(duration);
			animation.AnimateTo(view, "Opacity", (int)end);
			// A target of exactly 0 is treated as a hide: its finish hides and lowers the window
			// instead of only cleaning up.
			if (end == 0)
			{
				animation.Finished += OnHideFinished;
			}
			else
			{
				animation.Finished += OnFinished;
			}
			animation.Play();
			status = Status.Playing;
		}

		public void AnimatePositionXTo(FluxView view, int x, AlphaFunction function = null)
		{
			Log.E("[" + animationName + "] AnimatePositionXTo");
			DestroyAnimation();
			animation = new FluxAnimation(duration);
			animation.AnimateTo(view, "UnitPositionX", x, function);
			animation.Finished += OnFinished;
			animation.Play();
			status = Status.Playing;
		}

		public void AnimatePositionYTo(FluxView view, int y, AlphaFunction function = null)
		{
			Log.E("[" + animationName + "] AnimatePositionYTo");
			// Unlike the X variant, a Y request is dropped while any animation from this player is
			// still playing; status only returns to Stopped once DestroyAnimation runs.
			if (status == Status.Playing)
			{
				return;
			}
			DestroyAnimation();
			animation = new FluxAnimation(duration);
			animation.AnimateTo(view, "UnitPositionY", y, function);
			animation.Finished += OnFinished;
			animation.Play();
			status = Status.Playing;
		}

		public void DestroyAnimation()
		{
			if (animation != null)
			{
				// StopFinal leaves the view at the animation's end value, and both handlers are
				// detached so a disposed animation can't fire either callback.
				animation.Stop(global::Tizen.NUI.Animation.EndActions.StopFinal);
				animation.Finished -= OnFinished;
				animation.Finished -= OnHideFinished;
				animation.Dispose();
				animation = null;
				status = Status.Stopped;
			}
		}

		private void OnFinished(object sender, global::System.EventArgs e)
		{
			Log.E("[" + animationName + "] Finish Animation");
			if ((animationName == "aiHint") || (animationName == "guideMessage"))
			{
				Log.E("[" + animationName + "] changes showing mode to Both");
				Singleton<QuickLaunchContext>.GetInstance().ShowingMode = ShowMode.Both;
			}
			DestroyAnimation();
		}

		private void OnHideFinished(object sender, global::System.EventArgs e)
		{
			Log.E("[" + animationName + "] Hide Window");
			if (animationName == "mainLayout")
			{
				Log.E("[" + animationName + "] changes showing mode to AppsOnly");
				Singleton<QuickLaunchContext>.GetInstance().ShowingMode = ShowMode.AppsOnly;
			}
			Window.Instance.Hide();
			Window.Instance.Lower();
			DestroyAnimation();
		}
	}
}
