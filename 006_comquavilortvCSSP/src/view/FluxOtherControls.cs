/*
 * Data types for input-field events. OnInputFinishEventArgs reports whether the input method is
 * shown. InputFieldData pairs an InputFieldEventType with an optional zip code and city name.
 */
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Constant = Tizen.TV.FLUX.Component.Constant;
using Tizen.NUI;
using Tizen.NUI.Constants;
using Button = Tizen.TV.FLUX.Component.Button;
using CheckBox = Tizen.TV.FLUX.Component.CheckBox;
using View = Tizen.NUI.BaseComponents.View;
using CSServiceProvider.CommonUtil;
using CSServiceProvider.ActionHandler;
using System;
using Tizen.Uix.Tts;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Network.Curl;
using Tizen.TV.Broadcast.TVService;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using Tizen.TV.UIFW.UIConfig;
using Window = Tizen.NUI.Window;
using Module = Tizen.TV.UIFW.UIConfig.Module;
using Tizen.TV.Messaging.Mbr;

namespace CSServiceProvider
{
    public class OnInputFinishEventArgs : EventArgs
    {
        /// <summary>
        /// Stays false unless the one-argument constructor or the setter assigns it.
        /// </summary>
        public bool IsIMEShow { get; set; } = false;

        public OnInputFinishEventArgs()
        {
        }

        public OnInputFinishEventArgs(bool isShow)
        {
            IsIMEShow = isShow;
        }
    }

    /// <summary>
    /// With the parameterless or one-argument constructor, zipcode and cityname stay null. The
    /// parameterless constructor also leaves type at the enum's default value.
    /// </summary>
    public class InputFieldData
    {
        public InputFieldEventType type;
        public string zipcode = null;
        public string cityname = null;

        public InputFieldData()
        {
        }

        public InputFieldData(InputFieldEventType _type)
        {
            type = _type;
        }

        /// <summary>
        /// The only constructor that fills zipcode and cityname. It stores both exactly as given,
        /// null included.
        /// </summary>
        public InputFieldData(InputFieldEventType _type, string _zipcode, string _cityname)
        {
            type = _type;
            zipcode = _zipcode;
            cityname = _cityname;
        }
    }


}//end of Namespace
