/*
 * Shows the extended "more information" popup for a store app as one scrollable text area with a
 * single OK button. ShowView takes the DetailModel from para.Model, and RenderContentView builds
 * the text from it. That text is stored with CommonFunctions.UpdateWholeMsg so PlayVoiceGuide can
 * read it back for text-to-speech. RenderContentView also hooks the popup's "Custom" element so
 * OnRelayout can size the text to it. The OK button, the Back key and the timer each close the
 * popup by calling UpdateTermsCheckStatus and then Router Back, and HideView removes the handlers
 * and disposes the views.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.Binding;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.Applications;
using Tizen.Security;
using System;
using System.Text;

namespace Tizen.TV.Service.CommonStore
{
    class DetailMorePopupView : BasePopupView
    {
        /// <summary>
        /// The popup's "Custom" element, kept so HideView can detach OnRelayout from it before
        /// disposing it; null when the element was not found.
        /// </summary>
        private ComponentBase customerCmp;
        /// <summary>
        /// Set in ShowView and read by the text builder and UpdateTermsCheckStatus.
        /// </summary>
        private DetailModel detailModel;
        /// <summary>
        /// Created anew by each RenderContentText and disposed and nulled in HideView, which is why
        /// OnRelayout and the key handler reach it only while the popup is up.
        /// </summary>
        private TextArea contentText;

        public DetailMorePopupView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ViewName = "DetailMorePopupView";
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The popup controller is told about the hide before the views are torn down.
            PopupController.NotifyPopupHide(CommonDefines.PopupType.DetailMorePopup);
            StopTimer();

            CommonFunctions.ComponentDispose(contentText);
            contentText = null;
            if (customerCmp != null)
            {
                // The Relayout handler is detached before disposal so OnRelayout cannot run
                // against a disposed container.
                customerCmp.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(customerCmp);
                customerCmp = null;
            }

            // Pairs with the subscription in ShowView, so repeated show and hide cycles do not
            // stack key handlers.
            baseBgView.KeyEvent -= OnKeyPressed;
            base.HideView(viewInfo);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            PopupController.NotifyPopupShow(CommonDefines.PopupType.DetailMorePopup, null);
            // The as-cast gives null for any other model type; then base.ShowView is skipped and
            // nothing is rendered, though the key handler is still attached below.
            detailModel = para.Model as DetailModel;
            if (detailModel != null)
                base.ShowView(viewInfo);
            baseBgView.KeyEvent += OnKeyPressed;
        }

        protected override void SetFocusRule()
        {
            AppsLogger.Log("[DetailMorePopupView] SetFocusRule", AppsLogger.LogLevel.LOG_ERROR);
            // Focuses the only button (index 0). PlayVoiceGuide reads the message stored by
            // RenderContentText, so it relies on the content already having been rendered.
            basePopup.FocusedButtonIndex = 0;
            StartTimer(60000);
            PlayVoiceGuide();
        }

        protected override void RenderContentView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Clears the shared message so that the text stored at the end of RenderContentText is
            // this popup's alone.
            CommonFunctions.ClearWholeMsg();
            RenderContentText();

            customerCmp = basePopup.GetElement("Custom");
            // If the popup has no "Custom" element, nothing resizes the text area and it keeps its
            // fill-to-parent policy.
            if(customerCmp != null)
            {
                customerCmp.Relayout += OnRelayout;
            }
            CommonFunctions.UpdateLayout(CommonFunctions.GetPopupParent(), "");
        }

        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Only FluxView senders are handled; their unit size drives the text area.
            if (sender as FluxView != null)
            {
                int width = (sender as FluxView).UnitSize.Width;
                int height = (sender as FluxView).UnitSize.Height;
                AppsLogger.Log("width : " + width.ToString() + ",height :" + height.ToString() + ",contentText:" + contentText, AppsLogger.LogLevel.LOG_ERROR);
                if (contentText != null)
                {
                    contentText.UnitSizeHeight = height;
                    // The text area is narrower than the container by the padding constant. For
                    // example, a container 40 units wide with a padding of 2 gives a text area 38
                    // wide, at the container's full height.
                    contentText.UnitSizeWidth = width - OSDDefines.DETAIL_MORE_POPUP_TEXTAREA_PADDING;
                    contentText.UpdateLayout();
                }
            }
        }
        /// <summary>
        /// Builds the popup text section by section: rating and size, developer, in-app notice,
        /// description, the information block, purchases, developer info, permissions, and a
        /// closing notice.
        /// </summary>
        private void RenderContentText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            StringBuilder contents = new StringBuilder(StoreResources.GetText("COM_SID_RATED") + ": ");
            string freeMemory = ConvertFunction.FormatSize(DeviceInfo.Instance.AvailableMemory.ToString());
            // Installed apps show their installed size and others their download size, each
            // followed by the device's free memory.
            string size = WasWrapper.IsInstalledApp(detailModel.id) ? detailModel.installedSize : detailModel.uninstalledSize;
            contents.Append(detailModel.rated).Append("  ").Append(StoreResources.GetText("COM_BDP_SID_HTS_SPKR_SIZE_TEXT")).Append(": ").Append(ConvertFunction.FormatSize(size)).Append(" (").Append(StoreResources.GetText("COM_TV_SID_AVAILABLE_UPPER")).Append(" ").Append(freeMemory).Append(")");
            contents.Append("\n").Append(StoreResources.GetText("COM_SID_DEVELOPER")).Append(": ").Append(detailModel.vendor);
            AppsLogger.Log("model.gesture = " + detailModel.gesture, AppsLogger.LogLevel.LOG_ERROR);
            // Only the exact string "true" adds the gesture note, on the same line as the
            // developer after a comma.
            if (detailModel.gesture.Equals("true"))
            {
                contents.Append(",").Append(StoreResources.GetText("TV_SID_CONTROLLER")).Append(": ").Append(StoreResources.GetText("TV_SID_GESTURE_AVAILABLE"));
            }
            contents.Append("\n");

            // The in-app purchase notice needs both the flag "true" and at least one product; the
            // same test guards the product list further down.
            if (detailModel.IapSupport == "true" && detailModel.IapProductDetails.Count > 0)
            {
                contents.Append("\n").Append(StoreResources.GetText("COM_TV_SID_GAMES_MSG_OFFER_IN_APP_PURCHASED"));
                contents.Append("\n");
            }

            // The description arrives as HTML and is converted before being appended.
            string temp = ConvertFunction.ConvertHtmlText(detailModel.description);
            AppsLogger.Log("temp:" + temp, AppsLogger.LogLevel.LOG_ERROR);
            contents.Append("\n").Append(temp);
            contents.Append("\n");

            contents.Append("\n").Append(StoreResources.GetText("COM_SID_INFORMATION_KR_AENNAE"));
            contents.Append("\n").Append(StoreResources.GetText("COM_TV_UPDATED_KR_NALJA")).Append(": ").Append(ConvertFunction.CovertFormatDate(detailModel.updated));
            contents.Append("\n").Append(StoreResources.GetText("COM_TV_SID_LASTEST_VERSION")).Append(": ").Append(detailModel.version);
            contents.Append("\n").Append(StoreResources.GetText("COM_SID_LANGUAGES_KR_SUPPORT")).Append(": ").Append(detailModel.titleLangDesc);

            if (detailModel.IapSupport == "true" && detailModel.IapProductDetails.Count > 0)
            {
                AppsLogger.Log("iapTitle 0000", AppsLogger.LogLevel.LOG_ERROR);
                contents.Append("\n").Append(StoreResources.GetText("COM_TV_SID_IN_APP_PURCHASES"));
                for (int i = 0; i < detailModel.IapProductDetails.Count; i++)
                {
                    // Products with an empty name are skipped. Each other product gives a line
                    // such as "Coins: USD 1.99".
                    if (detailModel.IapProductDetails[i].productName.Length > 0)
                    {
                        string iapContent = detailModel.IapProductDetails[i].productName + ": " + detailModel.IapProductDetails[i].productCurrencyCode + " " +detailModel.IapProductDetails[i].productPrice;
                        AppsLogger.Log("iapContent:" + iapContent, AppsLogger.LogLevel.LOG_ERROR);
                        contents.Append("\n").Append(iapContent);
                    }
                }
            }

            // The header appears when a vendor or homepage exists; a contact alone, with both of
            // those empty, is not shown.
            if (detailModel.vendor.Length > 0 || detailModel.homepage.Length > 0)
            {
                contents.Append("\n").Append(StoreResources.GetText("COM_TV_SID_DEVELOPER_INFO"));
                if (detailModel.contact.Length > 0)
                {
                    contents.Append("\n").Append(detailModel.contact);
                }

                AppsLogger.Log("homepage 0000", AppsLogger.LogLevel.LOG_ERROR);
                if (detailModel.homepage.Length > 0)
                {
                    contents.Append("\n").Append(detailModel.homepage);
                }
            }

            contents.Append("\n");
            AppsLogger.Log("privileges 0000", AppsLogger.LogLevel.LOG_ERROR);
            // Keeps the permissions header to a single appearance, just before the first accepted
            // privilege; if none is accepted the header is left out.
            bool isTitleCreated = false;
            if (detailModel.privileges.Count > 0)
            {
                for (int i = 0; i < detailModel.privileges.Count; i++)
                {
                    if (detailModel.privileges[i].name.Length > 0)
                    {
                        AppsLogger.Log("privileges's name: " + detailModel.privileges[i].name, AppsLogger.LogLevel.LOG_ERROR);
                        AppsLogger.Log("nativePrivilege: " + detailModel.nativePrivilege, AppsLogger.LogLevel.LOG_ERROR);
                        string privilegeContent = "";
                        try
                        {
                            // The package type passed to the lookup follows nativePrivilege:
                            // "true" selects Tpk and anything else selects Wgt.
                            if (detailModel.nativePrivilege == "true")
                            {
                                privilegeContent = Privilege.GetDisplayName("7.0", detailModel.privileges[i].name, PackageType.Tpk);
                            }
                            else
                            {
                                privilegeContent = Privilege.GetDisplayName("7.0", detailModel.privileges[i].name, PackageType.Wgt);
                            }
                        }
                        catch (Exception e)
                        {
                            AppsLogger.Log("Privilege.GetDisplayName throw exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
                            // A failed lookup is turned into a sentinel string that the filter
                            // below rejects.
                            privilegeContent = "INVALID_PRIVILEGE_NAME";
                        }
                        AppsLogger.Log("privilegeContent : " + privilegeContent, AppsLogger.LogLevel.LOG_ERROR);

                        // Drops failed or sentinel lookups, and any result that is contained in
                        // the raw privilege name, so only real display names are listed.
                        if (privilegeContent != "INVALID_PRIVILEGE_NAME"
                            && privilegeContent != "UNDFFIND_SID"
                            && privilegeContent != "-1"
                            && !detailModel.privileges[i].name.Contains(privilegeContent))
                        {
                            AppsLogger.Log("isTitleCreated: " + isTitleCreated.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                            if (isTitleCreated == false)
                            {
                                contents.Append("\n").Append(StoreResources.GetText("TV_SID_APP_PERMISSIONS"));
                                isTitleCreated = true;
                            }
                            contents.Append("\n").Append(privilegeContent);
                        }
                    }
                }
            }
            contents.Append("\n");
            contents.Append("\n").Append(StoreResources.GetText("TV_SID_QUAVILOR_ELECTRONICS_PLAY_ROLE_INTERMEDIARY_REGISTERED"));

            contentText = new TextArea("C_TextArea_02");
            // For a beta-test app that has a guide and whose beta build is not installed, the
            // guide and beta terms replace the built text entirely.
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailModel.id) && BetaTestDataManager.Instance.IsAppGuideExist(detailModel.id)
                && !BetaTestDataManager.Instance.IsBetaVersionInstalled(detailModel.id))
            {
                contentText.Text = BetaTestDataManager.Instance.betaAppDictionary[detailModel.id].betaAppGuide + "\n" + BetaTestDataManager.Instance.BetaTermsInformation;
            }
            else
            {
                contentText.Text = contents.ToString();
            }
            // Fill-to-parent lets the area size itself until OnRelayout assigns explicit unit
            // sizes.
            contentText.ScrollType = TextArea.ScrollTypes.EvasStandard;
            contentText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParentHorizontal;
            contentText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParentVertical;

            basePopup.AddToCustom(contentText);
            // Stores the displayed text, whichever branch chose it, for PlayVoiceGuide to read.
            CommonFunctions.UpdateWholeMsg(contentText.Text);
        }

        protected override void RenderButtonView()
        {
            AppsLogger.Log("[DetailMorePopupView] RenderButtonView", AppsLogger.LogLevel.LOG_ERROR);
            // One button, so index 0 is the only one OnPopupButtonClicked acts on.
            basePopup.ButtonCount = 1;
            basePopup.SetButtonText(0, StoreResources.GetText("SID_OK"));
        }

        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // With text-to-speech off, nothing is spoken.
            if (!DeviceInfo.Instance.TTSOn)
            {
                return;
            }

            StringBuilder voiceText = new StringBuilder();
            StringBuilder msg = CommonFunctions.GetWholeMsg();

            StringBuilder offsetStr = new StringBuilder();
            // Holds the same words that will surround the content in voiceText. Its UTF-8 byte
            // count, not its character count, plus DETAIL_MORE_TTS_OFFSET goes to
            // CheckWholeMsgByte; characters outside ASCII take two to four bytes each.
            offsetStr.Append(StoreResources.GetText("TV_SID_MORE_INFORMATION")).Append(", ").Append(StoreResources.GetText("SID_OK")).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
            byte[] offsetBsize = Encoding.UTF8.GetBytes(offsetStr.ToString());
            AppsLogger.Log("offsetStr.length = " + offsetStr.Length.ToString() + ",offsetStr.bSize.length = " + offsetBsize.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            string wholeContent = ConvertFunction.CheckWholeMsgByte(msg, (offsetBsize.Length + OSDDefines.DETAIL_MORE_TTS_OFFSET));
            // Spoken order: heading, the content as returned by CheckWholeMsgByte, then the OK
            // button name and the word for button.
            voiceText.Append(StoreResources.GetText("TV_SID_MORE_INFORMATION")).Append(", ").Append(wholeContent).Append(",").Append(StoreResources.GetText("SID_OK")).Append(",").Append(StoreResources.GetText("TV_SID_BUTTON"));
            byte[] voiceTextBSize = Encoding.UTF8.GetBytes(voiceText.ToString());
            AppsLogger.Log("voiceText.length = " + voiceText.Length.ToString() + ",voiceText.byte.length = " + voiceTextBSize.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Math.Max keeps the start index at zero when the text is shorter than 100 characters.
            AppsLogger.Log("last 100 chars = " + voiceText.ToString().Substring(Math.Max(0, voiceText.Length - 100)), AppsLogger.LogLevel.LOG_ERROR);
            VoiceGuideMgr.Instance.VoiceGuide(voiceText.ToString(), false);
        }

        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            // Only key-down events are consumed (true); releases return false and pass on.
            if (e.Key.State == Key.StateType.Down)
            {
                AppsLogger.Log("OnKeyPressed(), keyName = " + e.Key.KeyPressedName, AppsLogger.LogLevel.LOG_ERROR);
                // Scrolling and any other key restart the timer, so the popup stays open while the
                // user is active; Back does not restart it.
                if (e.Key.KeyPressedName == "Down")
                {
                    contentText.ScrollText("Down");
                    StartTimer(60000);
                }
                else if (e.Key.KeyPressedName == "Up")
                {
                    contentText.ScrollText("Up");
                    StartTimer(60000);
                }
                else if (e.Key.KeyPressedName.Equals("XF86Back"))
                {
                    // Back counts as reading the terms, just as OK and the timer do.
                    UpdateTermsCheckStatus();
                    Router.GetInstance().Back();
                }
                else
                {
                    StartTimer(60000);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called on every dismissal path. For beta-test apps it marks the terms as checked and
        /// raises the install-update event with the app id; for other apps it does nothing.
        /// </summary>
        private void UpdateTermsCheckStatus()
        {
            if (BetaTestDataManager.Instance.IsBetaTestApp(detailModel.id))
            {
                AppsLogger.Log("Terms Checked", AppsLogger.LogLevel.LOG_ERROR);
                detailModel.IsTermsChecked = true;
                EventMediator.Trigger("EVENT_UPDATE_INSTALL_FOR_BETATEST", detailModel.id);
            }
        }

        protected override bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // The timer path also removes the dim layer before going back, which the button and
            // key paths do not do here.
            DimView.Instance.DestroyDim();
            UpdateTermsCheckStatus();
            Router.GetInstance().Back();
            return false;
        }

        protected override void OnPopupButtonClicked(object sender, PopupBase.ButtonEventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            // Acts only on a real click of button 0. The KPI event is logged after navigating
            // back.
            if (e.EventType == PopupBase.EventTypes.ButtonClicked && e.ButtonIndex == 0)
            {
                AppsLogger.Log("HidePopup", AppsLogger.LogLevel.LOG_ERROR);
                UpdateTermsCheckStatus();
                Router.GetInstance().Back();
                AppsKPILogger.AddEventLog("MOREINFOOK", null);
            }
        }

        protected override void OnPopupFocusChanged(object sender, PopupBase.ButtonEventArgs args)
        {

        }
    }
}
