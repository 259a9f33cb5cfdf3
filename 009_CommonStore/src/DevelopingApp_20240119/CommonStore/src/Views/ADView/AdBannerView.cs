/*
 * Builds a fallback banner that shows one image from a URL inside a given parent layout, and tears
 * it down again. The constructor makes the parent size its height to its children and then builds
 * the whole tree at once. The tree is a vertical background layout that holds the banner, which
 * holds the image, followed by a small ad-moniker layout. Dispose removes and disposes each piece
 * from its container, inner pieces first, and nulls each field, so a second call skips every step.
 */
using Tizen.TV.Service.CommonStore;

using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.ResourceLoader;

namespace Tizen.TV.Service.AdViewBridge
{
    public class AdBannerView
    {
        /// <summary>
        /// Kept so that CreateBanner can give it to the image box as its resource URL.
        /// </summary>
        private string imageUrl;

        private Layout parentLayout;
        private Layout bgLayout,adMonikerLayout;
        private Banner banner;
        private ImageBox image;
        private ComponentBase bannerView;

        public AdBannerView(Layout parentLayout, string placementId, string imageUrl)
        {
            this.parentLayout = parentLayout;
            this.imageUrl = imageUrl;
            // The parent's height follows its children, so it takes on the height of the banner
            // tree added below.
            parentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeChildren;
            CreateBanner();
        }

        public virtual void Dispose()
        {
            AppsLogger.Log("AdBannerView Dispose in");
            DestroyBanner();
        }

        private void CreateBanner()
        {
            AppsLogger.Log("CreateBanner in");
            bgLayout = new Layout(LayoutTypes.LINEAR_VERTICAL);
            bgLayout.Name = "BannerLayout";
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeAbsolute;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeChildren;
            parentLayout.Add(bgLayout);

            banner = new Banner("P_Banner_01");
            banner.Name = "Banner";
            banner.ItemGap = 1;
            banner.AutoScrollTimerInterval = 5000; /* default time 5000ms */
            banner.EnableLoopScroll = true;
            banner.EnableAutoScroll = true;
            banner.Focusable = true;
            banner.ItemAspectRatio = 4.38f; /* default aspect radio */
            banner.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeAbsolute; /* override this value in Resize method */
            // Height is not given directly but follows the opposite dimension, so the width set on
            // the banner drives its height.
            banner.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToOpposite;
            banner.LayoutParam.EnableGetHeightByWidth = true;
            
            // The inner element named BannerView comes from the P_Banner_01 template and is sized
            // absolutely like the outer pieces.
            bannerView = banner.GetElement("BannerView");
            bannerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeAbsolute;
            bannerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeAbsolute;
            bgLayout.Add(banner); /* add banner in layout to make position calculation */

            // The image is the banner's only item, and it shows the URL passed to the constructor.
            image = new ImageBox();
            image.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeAbsolute;
            image.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeAbsolute;
            image.ResourceUrl = imageUrl;
            banner.AddItem(image);

            // Sits below the banner in the vertical background layout with a height of 5 units;
            // nothing is added to it here.
            adMonikerLayout = new Layout(LayoutTypes.LINEAR_VERTICAL);
            adMonikerLayout.Name = "AdMonikerLayout";
            adMonikerLayout.UnitSizeHeight = 5;
            bgLayout.Add(adMonikerLayout);

            AppsLogger.Log("create default banner view success");
        }

        /// <summary>
        /// Each child is removed from its container before it is disposed, and the background
        /// layout goes last because the banner and the moniker are inside it.
        /// </summary>
        private void DestroyBanner()
        {
            AppsLogger.Log("delete default banner view");
            if (image != null)
            {
                // The image is detached from the banner before the banner itself is removed and
                // disposed further down.
                banner.RemoveItem(image);
                image.Dispose();
                image = null;
            }

            if (banner != null)
            {
                bgLayout.Remove(banner);
                banner.Dispose();
                banner = null;
            }

            if (adMonikerLayout != null)
            {
                bgLayout.Remove(adMonikerLayout);
                adMonikerLayout.Dispose();
                adMonikerLayout = null;
            }

            if (bgLayout != null)
            {
                parentLayout.Remove(bgLayout);
                bgLayout.Dispose();
                bgLayout = null;
            }
        }
    }

}
