/*
 * Runs FLUX animations for search views: a reusable vertical scroll, a slide from a partial to a
 * full view, and a fade-in for a title and subtitle pair. Callers share one Instance, so each
 * animation is stopped and cleared before new targets are added. InfoAnimationDestroy releases the
 * info animations and one easing curve, which InfoAnimationPlay and
 * PartialToFullViewAnimationStart depend on.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonSearch
{
    internal class ViewAnimation
    {
        public static readonly ViewAnimation Instance = new ViewAnimation();

        FluxAnimation partialToFull;
        FluxAnimation animation;
        FluxAnimation InfoTitleAni = new FluxAnimation();
        FluxAnimation InfoSubAni = new FluxAnimation();
        /// <summary>
        /// Easing curves are given as two Vector2 control points; the second curve uses a different
        /// pair.
        /// </summary>
        AlphaFunction ALPHAFUNCTION_FLUX_SCROLL_1 = new AlphaFunction(new Vector2(0.5f, 1.0f), new Vector2(0.30f, 1.0f));
        AlphaFunction ALPHAFUNCTION_FLUX_SCROLL_06 = new AlphaFunction(new Vector2(0.15f, 1.0f), new Vector2(0.34f, 1.0f));

        public ViewAnimation()
        {
        }
        public void AnimateTo(FluxView targetView, int targetValue, int endTime)
        {
            if (targetView == null)
                return;
            // The scroll animation is created lazily and then reused for every call.
            if (animation == null)
                animation = new FluxAnimation();
            // Stopping and clearing first means a new call replaces an unfinished scroll instead
            // of adding a second target on top of it.
            animation.Stop();
            animation.Clear();
            animation.AnimateTo(targetView, "UnitPositionY", targetValue, 0, endTime, ALPHAFUNCTION_FLUX_SCROLL_06);
            animation.Play();
        }



        public void PartialToFullViewAnimationStart(FluxView partialView)
        {
            if (partialView != null)
            {
                // Each call creates a new 500 ms animation that slides the view to UnitPositionY 0
                // over that full time.
                partialToFull = new FluxAnimation(500);
                partialToFull.Stop();
                partialToFull.Clear();
                partialToFull.AnimateTo(partialView, "UnitPositionY", 0, 0, 500, ALPHAFUNCTION_FLUX_SCROLL_1);
                partialToFull.Play();
            }
        }
        /// <summary>
        /// Releases the slide animation once it is no longer needed; calling it again does nothing
        /// because the field is set to null.
        /// </summary>
        public void PartialToFullViewAnimationEnd()
        {
            if (partialToFull != null)
            {
                partialToFull.Dispose();
                partialToFull = null;
            }
        }

        public void InfoAnimationPlay(FluxView title, FluxView sub)
        {
            if (title != null)
            {
                InfoTitleAni.Stop();
                InfoTitleAni.Clear();
                // Opacity is reset to 0 so the fade always starts from transparent, even if an
                // earlier fade was stopped partway.
                title.Opacity = 0.0f;
                InfoTitleAni.AnimateTo(title, "Opacity", 1, 200, 600, ALPHAFUNCTION_FLUX_SCROLL_1);
                InfoTitleAni.Play();
            }
            if (sub != null)
            {
                InfoSubAni.Stop();
                InfoSubAni.Clear();
                sub.Opacity = 0.0f;
                InfoSubAni.AnimateTo(sub, "Opacity", 1, 200, 600, ALPHAFUNCTION_FLUX_SCROLL_1);
                InfoSubAni.Play();
            }
        }

        /// <summary>
        /// Once this runs, InfoAnimationPlay must not be called, because the animations are not
        /// recreated and the shared curve is gone.
        /// </summary>
        public void InfoAnimationDestroy()
        {
            if (InfoTitleAni != null)
            {
                InfoTitleAni.Dispose();
                InfoTitleAni = null;
            }
            if (InfoSubAni != null)
            {
                InfoSubAni.Dispose();
                InfoSubAni = null;
            }

            if (ALPHAFUNCTION_FLUX_SCROLL_1 != null)
            {
                ALPHAFUNCTION_FLUX_SCROLL_1.Dispose();
                ALPHAFUNCTION_FLUX_SCROLL_1 = null;
            }
        }
    }
}
