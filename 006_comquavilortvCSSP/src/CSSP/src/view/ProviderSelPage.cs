/*
 * Static helpers for the provider selection page. Two factories build single-line, non-focusable
 * text boxes for a zip code and a city name, attach each to the given layout and refresh it. Other
 * helpers clear the shared current setting and push that cleared state to the provider singleton,
 * the cache, vconf and MBR, read a vconf menu switch, and map a selected list index to the next
 * wizard step. The selection handler treats the last two entries of the filtered lineup list as
 * special choices rather than providers.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using CSServiceProvider.Filter;
using CSServiceProvider.CommonUtil;
using Tizen.NUI.Binding;
using Tizen.TV.System.Mbr.IntegrityMode;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider
{
	internal static class ProviderSelPageUtil
	{
			/// <summary>
			/// The box is added to parent and the layout is updated before it is returned, so the
			/// caller receives a box that is already attached; parent itself is never reassigned
			/// despite being passed by ref.
			/// </summary>
			public static TextBox CreateZipCodeTextBox(ref Layout parent)
			{
				TextBox textBox = new TextBox("C_TextBoxSingleLine_01");
				textBox.Name = "BodyTextBox_1_3_1";
				textBox.UnitSize = new UnitSize(109, 8);
				textBox.MaximumUnitSize = new UnitSize(119, 8);
				textBox.MinimumUnitSize = new UnitSize(109, 8);
				textBox.EnableMarkup = true;
				textBox.PointSize = Constant.T44;
				textBox.TextWeight = "QuavilorOneUI_600";
				textBox.ThemeTextColorChip = "CC_Basic1100";
				textBox.OverflowOption = 2;
				textBox.MultiLine = false;
				textBox.Focusable = false;
				textBox.Opacity = 100;
				textBox.VerticalAlign = VerticalAlignment.Center;
				textBox.HorizontalAlign = HorizontalAlignment.Center;
				textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				textBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_CONTENT_SIZE;
				TextBox outputTextBox = textBox;
				parent.Add(outputTextBox);
				parent.UpdateLayout();

				return outputTextBox;
			}
	/// <summary>
	/// Differs from the zip code box only in its 10-unit height, smaller regular-weight text, color
	/// chip and top alignment.
	/// </summary>
	public static TextBox CreateCityNameTextBox(ref Layout parent)
			{
				TextBox textBox = new TextBox("C_TextBoxSingleLine_01");
				textBox.Name = "BodyTextBox_1_3_1";
				textBox.UnitSize = new UnitSize(109, 10);
				textBox.MaximumUnitSize = new UnitSize(119, 10);
				textBox.MinimumUnitSize = new UnitSize(109, 10);
				textBox.EnableMarkup = true;
				textBox.PointSize = Constant.T24;
				textBox.TextWeight = "QuavilorOneUI_400";
				textBox.ThemeTextColorChip = "CC_Point180";
				textBox.OverflowOption = 2;
				textBox.MultiLine = false;
				textBox.Focusable = false;
				textBox.Opacity = 100;
				textBox.VerticalAlign = VerticalAlignment.Top;
				textBox.HorizontalAlign = HorizontalAlignment.Center;
				textBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
				textBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.USE_CONTENT_SIZE;
				TextBox outputTextBox = textBox;
				parent.Add(outputTextBox);
				parent.UpdateLayout();

				return outputTextBox;
			}
		public static void CleanMsoData()
		{
			Log.Err("clear providervconf & sliveprovider");

			// clean msoconfig
			CommonData.curSettingViewInfo.SetLineUpInfo(new SettingViewInfo());

			Log.All(JObject.Parse(JsonConvert.SerializeObject(CommonData.curSettingViewInfo))?.ToString());

			// clean CSSP memory
			SliveProvider.Instance.SetMsoConfig(CommonData.curSettingViewInfo, LiveContentActivity.None);
			CommonData.SetCacheMsoConfig(CommonData.curSettingViewInfo);

			// set vconf to null
			CCommonUtil.SetVconfsConfig(CommonData.curSettingViewInfo, CommonData.primarySettingViewInfo);

			MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, CommonData.curSettingViewInfo);
		}

		public static bool CheckIfMenuSwitchOff()
		{
			int nMenuSwitchState = VconfUtil.GetIntField("db/ontv/menu_entry_support", "int_item_enable");
			// Only an exact 0 counts as switched off; any other value returns false.
			return (nMenuSwitchState == 0 ? true : false);
		}

		public static void NotifyStepChanged(string curStep, string preStep)
		{
			Log.Err($"pre[{preStep}], cur[{curStep}]");
		}
		public static void NotifyPreButtonClicked()
		{
		}


		public static void NotifyNextButtonClicked()
		{
		}


		public static void NotifySkipButtonClicked()
		{
		}

		public static NextStepType SetRemoteContentConfig(int selectedIndex)
		{
			Log.Start();
			List<LineupInfo> lineupList = Filter.Filter.Instance.GetFilterResult();
			if (lineupList == null)
			{
				Log.Err("lineupList == null");
				return NextStepType.NEXT_STEP_SKIP;
			}
			Log.Err($"selectedIndex = {selectedIndex},Count = {lineupList.Count}");
			SettingViewInfo settingViewInfo = CommonData.curSettingViewInfo;
			// An empty list, a negative index and any index from Count - 2 upward all take the
			// reset branch. For example, with Count 5, indices 0 to 2 are providers, 3 is the
			// second-to-last entry and 4 is the last.
			if (lineupList.Count == 0 || selectedIndex < 0 || selectedIndex >= lineupList.Count - 2)
			{
				SettingViewInfo setting = new SettingViewInfo();
				settingViewInfo.SetLineUpInfo(setting);
				// Only the two trailing entries copy their MBR name; this guard keeps an index at
				// or beyond Count from indexing the list.
				if (selectedIndex >= 0 && selectedIndex >= lineupList.Count - 2 && selectedIndex < lineupList.Count)
				{
					Log.Err("mbr_name: " + lineupList[selectedIndex].msoMbrName);
					settingViewInfo.strMbrName = lineupList[selectedIndex].msoMbrName;
				}
				settingViewInfo.bClrZipCode = false;
				SliveProvider.Instance.SetMsoConfig(settingViewInfo, LiveContentActivity.None);
				CCommonUtil.SetVconfsConfig(settingViewInfo, CommonData.primarySettingViewInfo);
				MbrApi.SetMbrNameToMbr(CCommonUtil.wizardEntryMode, settingViewInfo);
				// With Count 5, index 3 returns NEXT_STEP_PROVIDER_NOT_LIST and index 4 returns
				// NEXT_STEP_HAVE_NO_PROVIDER.
				if (selectedIndex == lineupList.Count - 2)
				{
					return NextStepType.NEXT_STEP_PROVIDER_NOT_LIST;
				}
				else if (selectedIndex == lineupList.Count - 1)
				{
					return NextStepType.NEXT_STEP_HAVE_NO_PROVIDER;
				}
			}
			else
			{
				// A real provider index lets the provider singleton fill the setting from that
				// entry; settingViewInfo is passed by ref, so the local reference may be replaced.
				SliveProvider.Instance.SetFixedMsoData(ref settingViewInfo, selectedIndex);
				return NextStepType.NEXT_STEP_SUCESS;
			}
			// Reached after the reset branch when the list is empty or the index is negative or at
			// least Count.
			return NextStepType.NEXT_STEP_SKIP;
		}
	}
}
