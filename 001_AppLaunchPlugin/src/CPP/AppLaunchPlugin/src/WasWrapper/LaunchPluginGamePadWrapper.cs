/*
 * Declares P/Invoke bindings to a native gamepad library, and a shared wrapper that answers
 * whether a gamepad is connected. IsGamePadConnected opens the library in custom mode with the
 * current application id. It then walks each slot up to the library's maximum count and returns
 * true at the first slot whose device info has a non-empty UID. IsUSBGamePadConnected asks the
 * Tizen.TV.Accessory GamePad API instead and returns true at the first connected player index.
 * Both return false when no slot matches. The first also returns false when opening fails or an
 * exception is thrown.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.Accessory;

namespace Tizen.TV.Service.AppLaunchPlugin
{
    internal static class GamepadLibApi
    {
        /// <summary>
        /// Mirrors the native device-info layout as two 256-element character arrays marshalled
        /// inline, which the library fills through a ref argument.
        /// </summary>
        public struct GamePadDeviceInfo
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            private char[] Uid;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            private char[] name;

            public string UID
            {
                get
                {
                    // Reads at most 256 characters and stops at the first NUL, so unused buffer
                    // space is not included in the string.
                    return CharArrayToString(this.Uid, 256);
                }
                set
                {
                    this.Uid = value.ToCharArray();
                }
            }

            public string Name
            {
                get
                {
                    return CharArrayToString(this.name, 256);
                }
                set
                {
                    this.name = value.ToCharArray();
                }
            }
        };


        public const string GamepadApi = "libSefClientGamepad.so";

        [DllImport(GamepadApi)]
        public static extern int gamepad_open_for_custom_mode(int mode, string appid = null);

        [DllImport(GamepadApi)]
        public static extern int gamepad_maximum_gampad_count();

        [DllImport(GamepadApi)]
        public static extern int gamepad_get_connected_device_Info(ref GamePadDeviceInfo device_info, ref bool free, int order);

        /// <summary>
        /// Copies characters up to len or up to the first '\0', whichever comes first. For example,
        /// 'a','b','\0',... gives "ab". ca must be non-null and must hold len characters unless a
        /// NUL appears earlier, otherwise indexing throws.
        /// </summary>
        private static string CharArrayToString(char[] ca, int len)
        {
            global::System.Text.StringBuilder stringBuilder = new global::System.Text.StringBuilder();
            for (int i = 0; i < len; ++i)
            {
                if (ca[i] == '\0')
                {
                    break;
                }

                stringBuilder.Append(ca[i]);
            }

            return stringBuilder.ToString();
        }
    }

    internal class LaunchPluginGamePadWrapper
    {
        public static LaunchPluginGamePadWrapper Instance = new LaunchPluginGamePadWrapper();
        /// <summary>
        /// Stays 0 until GetMaxGamePadNum runs. While it is 0, GetUSBGamePadDevices skips its loop
        /// and returns -1.
        /// </summary>
        private int maxGamePadNum = 0;
        private int usbGamepadDeviceIndex = -1;

        public bool IsGamePadConnected()
        {
            LaunchPluginLogger.Log();
            try
            {
                // Mode 1 opens the library for this application id. A return of 0 or below is
                // treated as failure, so no slot is checked.
                int ret = GamepadLibApi.gamepad_open_for_custom_mode(1, Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId);
                if (ret <= 0)
                {
                    LaunchPluginLogger.E("gamepad open fail.");
                    return false;
                }

                // The maximum count is queried from the library again on every pass of the loop.
                for (int i = 0; i < GamepadLibApi.gamepad_maximum_gampad_count(); i++)
                {
                    GamepadLibApi.GamePadDeviceInfo gamepad_device_info = new GamepadLibApi.GamePadDeviceInfo();
                    bool free = false;
                    int ret1 = GamepadLibApi.gamepad_get_connected_device_Info(ref gamepad_device_info, ref free, i);
                    // A result below 1 means the slot has no connected device, so the slot is
                    // skipped.
                    if (ret1 < 1)
                    {
                        continue;
                    }

                    LaunchPluginLogger.Log("connected device info = " + gamepad_device_info.ToString());
                    // A non-empty UID is the sign that the slot holds a device, and the loop
                    // returns at the first one found.
                    if (!string.IsNullOrEmpty(gamepad_device_info.UID))
                        {
                            return true;
                        }
                }
            }
            catch (Exception e)
            {
                LaunchPluginLogger.Log("GamepadMonitor function exception e = " + e.Message);
            }

            return false;
        }

        public void Init()
        {
            LaunchPluginLogger.Log();
        }

        private void GetMaxGamePadNum()
        {
            maxGamePadNum = GamePad.MaximumGamePadCount;
        }

        private int GetUSBGamePadDevices()
        {
            for (int i = 0; i < maxGamePadNum; i++)
            {

                GamePad.GetCapabilities((Tizen.TV.Accessory.PlayerIndex)i);
                string deviceType = "USBGamepad";
                if (!string.IsNullOrEmpty(deviceType) && deviceType.ToLowerInvariant().IndexOf("usb") > -1)
                {
                    return i;
                }
            }

            return -1;
        }

        public bool IsUSBGamePadConnected()
        {
            LaunchPluginLogger.Log();

            {
                // Checks every player index up to the GamePad maximum and stops at the first
                // connected one. Exceptions from GamePad are not caught here, so they reach the
                // caller.
                for (int i = 0; i < GamePad.MaximumGamePadCount; i++)
                {

                    GamePadState gamePadState = GamePad.GetState((Tizen.TV.Accessory.PlayerIndex)i);
                    LaunchPluginLogger.Log("gamePadState : " + gamePadState.ToString());
                    if (gamePadState.IsConnected)
                    {
                        LaunchPluginLogger.Log(string.Format("index {0}  isConnected {1} ", i.ToString(), gamePadState.IsConnected.ToString()));
                        return true;
                    }
                }
            }

            return false;
        }
    }
}
