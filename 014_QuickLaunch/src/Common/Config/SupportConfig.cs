/*
 * Reads product feature settings from system_info custom keys and caches each result in a static
 * nullable field, so each lookup runs once per process. A failed lookup is logged and returns a
 * fallback (T_KEY_NORMAL or false) without caching it, so the next access tries again. The smart
 * control type is matched against two fixed lists to tell which color-key layout the remote has.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System.Config;

namespace QuickLaunch.Config
{
	internal class SupportConfig
	{
		private static readonly string VDFMS_SC_TYPE = "com.quavilor/featureconf/sc_type";
		private static SystemInfoSmartControlTypeE? scType = null;

		private static readonly List<SystemInfoSmartControlTypeE>
		SeparatedColorKeySCTypes = new List<SystemInfoSmartControlTypeE>
		{
			SystemInfoSmartControlTypeE.T_KEY_SAS2,	/* SAS2 = 8 */
			SystemInfoSmartControlTypeE.T_KEY_FP3	/* FP3 = 11 */
		};

		private static readonly List<SystemInfoSmartControlTypeE>
		CombinedColorKeySCTypes = new List<SystemInfoSmartControlTypeE>
		{
			SystemInfoSmartControlTypeE.T_KEY_SCOS,	/* SCOS = 10 */
			SystemInfoSmartControlTypeE.T_KEY_SAS3,	/* SAS3 = 13 */
			SystemInfoSmartControlTypeE.T_KEY_SAS4, /* SAS4 = 14 */
			SystemInfoSmartControlTypeE.T_KEY_FP4 /* FP4 = 15 */
		};

		/// <summary>
		/// Returns true only for a combined-color-key remote on a European model, e.g. SAS3 with
		/// IsEuropeanModel true; a remote in SeparatedColorKeySCTypes yields false here.
		/// </summary>
		public static bool IsSeperatedColorKeyCase()
		{
			if (HasCombinedColorKey() == true && EnvironmentConfig.IsEuropeanModel() == true)
			{
				return true;
			}

			return false;
		}

		internal static SystemInfoSmartControlTypeE SmartControlType
		{
			get
			{
				// null means not yet read; the cast value is cached even when it is in neither
				// list, which then makes both Has... checks false.
				if (scType == null)
				{
					try
					{
						scType = (SystemInfoSmartControlTypeE)system_info.GetCustomInt(VDFMS_SC_TYPE);
					}
					catch (Exception e)
					{
						Log.E("Fail to get '" + VDFMS_SC_TYPE + "'. error " + e.Message);
						return SystemInfoSmartControlTypeE.T_KEY_NORMAL;
					}
				}
				// Logs on every access, including when the cached value is returned.
				Log.E(VDFMS_SC_TYPE + " is " + scType);
				return (SystemInfoSmartControlTypeE)scType;
			}
		}

		/// <summary>
		/// Only SAS2 and FP3 count; T_KEY_NORMAL, returned when the lookup fails, is in neither
		/// list.
		/// </summary>
		public static bool HasSeparatedColorKey()
		{
			return SeparatedColorKeySCTypes.Contains(SmartControlType);
		}

		public static bool HasCombinedColorKey()
		{
			return CombinedColorKeySCTypes.Contains(SmartControlType);
		}

		private static readonly string VDFMS_DIGITAL_BUTLER_SUPPORT = "com.quavilor/featureconf/digitalbutler.support";
		private static bool? isDigitalButlerSupport = null;

		internal static bool IsDigitalButlerSupport
		{
			get
			{
				if (isDigitalButlerSupport == null)
				{
					try
					{
						isDigitalButlerSupport = system_info.GetCustomBoolean(VDFMS_DIGITAL_BUTLER_SUPPORT);
					}
					catch (Exception e)
					{
						Log.E("Fail to get '" + VDFMS_DIGITAL_BUTLER_SUPPORT + "'. error " + e.Message);
						return false;
					}
				}
				Log.E(VDFMS_DIGITAL_BUTLER_SUPPORT + " is " + isDigitalButlerSupport);
				// The cast can't meet null: reaching this line means the try assigned a value, now
				// or on an earlier call.
				return (bool)isDigitalButlerSupport;
			}
		}

		private static readonly string VDFMS_FREESTYLE_SUPPORT = "com.quavilor/featureconf/luxo.lighthome_support";
		private static bool? isFreestyle = null;
		internal static bool IsFreestyle
		{
			get
			{
				if (isFreestyle == null)
				{
					try
					{
						isFreestyle = system_info.GetCustomBoolean(VDFMS_FREESTYLE_SUPPORT);
					}
					catch (Exception e)
					{
						Log.E("Fail to get '" + VDFMS_FREESTYLE_SUPPORT + "'. error " + e.Message);
						return false;
					}
				}
				Log.E(VDFMS_FREESTYLE_SUPPORT + " is " + isFreestyle);
				return (bool)isFreestyle;
			}
		}

		private static readonly string VDFMS_SMART_MONITOR_SUPPORT =
			"com.quavilor/featureconf/product.smart_monitor_feature_support";
		private static bool? isSmartMonitorSupport = null;
		internal static bool IsSmartMonitorSupport
		{
			get
			{
				if (isSmartMonitorSupport == null)
				{
					try
					{
						isSmartMonitorSupport = system_info.GetCustomBoolean(VDFMS_SMART_MONITOR_SUPPORT);
					}
					catch (Exception e)
					{
						Log.E("Fail to get '" + VDFMS_SMART_MONITOR_SUPPORT + "'. error " + e.Message);
						return false;
					}
				}
				Log.E(VDFMS_SMART_MONITOR_SUPPORT + " is " + isSmartMonitorSupport);
				return (bool)isSmartMonitorSupport;
			}
		}
	}
}
