/*
 * Keeps an in-memory cache of a fixed set of vconf keys and serves their string, bool and int
 * values from it. The private constructor uses reflection to register every key path declared in
 * the three nested key classes, each with a null value and no change callback. On the first read
 * of a registered key, a getter fetches it from Vconf and subscribes once to change notifications
 * that overwrite the cached entry. Later reads come from memory. Unregistered keys are logged and
 * get a default value: null, false or 0.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System;
using System;

namespace Tizen.TV.Service.ParentLockPlugin
{

  public class VconfWrapper
  {
    /// <summary>
    /// Created eagerly, and the constructor is private, so every caller shares this one cache and
    /// its callbacks.
    /// </summary>
    public static VconfWrapper Instance = new VconfWrapper();

    public static class StringKeys
    {
      public static readonly string VCONF_DB_COMSS_COUNTRYCODE = "db/comss/countrycode";

      public static readonly string VCONF_DB_COMSS_INFOLINKVERSION = "db/comss/infolinkversion";
    }

    public static class BoolKeys
    {
      public static readonly string VCONF_DB_MENU_SECURITY_PARENTAL_LOCK = "db/menu/security/parental-lock";

      public static readonly string VCONF_DB_MENU_BROADCASTING_CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";

      public static readonly string VCONF_DB_MENU_SYSTEM_ADULT_CONTENT_LOCK = "db/menu/system/adult_content_lock";

      public static readonly string VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK = "db/menu/broadcasting/program-rating-lock";
   }

    public static class IntKeys
    {
      public static readonly string VCONF_DB_MENU_BROADCASTING_PROGRAM_RATING_LOCK_DVB = "db/menu/broadcasting/program-rating-lock-dvb";
    }

    /// <summary>
    /// Maps a vconf key path to its boxed cached value. Null means the value has not been read yet,
    /// which triggers a Vconf read.
    /// </summary>
    private Dictionary<string, object> DB = new Dictionary<string, object>();
    /// <summary>
    /// Records whether a change callback is registered for each key path, so each key subscribes at
    /// most once.
    /// </summary>
    private Dictionary<string, bool> DB_CallbackAdded = new Dictionary<string, bool>();

    private VconfWrapper()
    {
      // Gathers the public static fields of all three key classes so that adding a field to any of
      // them registers it here.
      List<FieldInfo> type = new List<FieldInfo>();
      foreach (FieldInfo field in typeof(StringKeys).GetFields())
      {
        type.Add(field);
      }
      foreach (FieldInfo field in typeof(BoolKeys).GetFields())
      {
        type.Add(field);
      }
      foreach (FieldInfo field in typeof(IntKeys).GetFields())
      {
        type.Add(field);
      }

      foreach (FieldInfo field in type)
      {
        string key = field.Name;
        // The key path is the field's value, not its name. GetValue(null) works because the fields
        // are static.
        string value = (string)field.GetValue(null);
        PluginLogger.I("Init vconf DB - " + key + ": " + value);
        // A key path declared twice just overwrites the same two entries.
        DB[value] = null;
        DB_CallbackAdded[value] = false;
      }
    }

    public string GetStringVconf(string vconfKeyName)
    {
      if (DB.ContainsKey(vconfKeyName))
      {
        if (DB[vconfKeyName] == null)
        {
          PluginLogger.I("Getting vconf value at first time: " + vconfKeyName);
          DB[vconfKeyName] = Vconf.GetString(vconfKeyName);
        } 
        else
        {
          PluginLogger.I("Use cached vconf value: " + vconfKeyName);
        }
        // Registers the callback after the first read, so later changes to the key update the
        // cache directly without another Vconf read.
        if (DB_CallbackAdded.ContainsKey(vconfKeyName) && !DB_CallbackAdded[vconfKeyName])
        {
          PluginLogger.I("Adding vconf callback for: " + vconfKeyName);
          // The lambda captures vconfKeyName and stores the new value under it. The name read from
          // the node is only logged.
          Vconf.NotifyKeyChanged(vconfKeyName, (IntPtr node, IntPtr userData) => {
            var VconfNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var KeyName = Vconf.KeynodeGetName(ref VconfNode);
            var value = Vconf.KeynodeGetStr(ref VconfNode);
            PluginLogger.I("[VconfCallback] changed key name : " + KeyName + ", value: " + value);
            DB[vconfKeyName] = value;
          }, IntPtr.Zero);
          DB_CallbackAdded[vconfKeyName] = true;
        }
        // If Vconf returned null, the entry stays null, so the next call reads Vconf again and
        // this call falls through to return null.
        if (DB[vconfKeyName] != null)
        {
          return (string)DB[vconfKeyName]; 
        }
      }


      // Reached both for unregistered keys and for a string value that is still null.
      PluginLogger.I("Please init vconf key first! keyName: " + vconfKeyName);
      return null;
    }
          
    public bool GetBoolVconf(string vconfKeyName)
    {
      if (DB.ContainsKey(vconfKeyName))
      {
        if (DB[vconfKeyName] == null)
        {
          PluginLogger.I("Getting vconf value at first time: " + vconfKeyName);
          bool bvalue;
          Vconf.GetBool(vconfKeyName, out bvalue);
          // Stores a boxed bool, so after the first read the entry is never null again.
          DB[vconfKeyName] = bvalue;
        }
        if (DB_CallbackAdded.ContainsKey(vconfKeyName) && !DB_CallbackAdded[vconfKeyName])
        {
          PluginLogger.I("Adding vconf callback for: " + vconfKeyName);
          Vconf.NotifyKeyChanged(vconfKeyName, (IntPtr node, IntPtr userData) => {
            var VconfNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var KeyName = Vconf.KeynodeGetName(ref VconfNode);
            var value = Vconf.KeynodeGetBool(ref VconfNode);
            PluginLogger.I("[VconfCallback] changed key name : " + KeyName + ", value: " + value);
            bool? bvalue = null;
            // Any nonzero int from the node becomes true, for example 2 gives true and 0 gives
            // false.
            if( value == 0) bvalue = false;
            else bvalue = true;
            DB[vconfKeyName] = bvalue;
          }, IntPtr.Zero);
          DB_CallbackAdded[vconfKeyName] = true;
        }
        if (DB[vconfKeyName] != null)
        {
          return (bool)DB[vconfKeyName];
        } 
      }

      PluginLogger.I("Please init vconf key first! keyName: " + vconfKeyName);
      return false;
    }

    public int GetIntVconf(string vconfKeyName)
    {
      if (DB.ContainsKey(vconfKeyName))
      {
        if (DB[vconfKeyName] == null)
        {
          PluginLogger.I("Getting vconf value at first time: " + vconfKeyName);
          Vconf.GetInt(vconfKeyName, out int ChipOut);
          // Boxed as int so the unboxing cast on return matches the stored type.
          DB[vconfKeyName] = ChipOut;
        } 
        else
        {
          PluginLogger.I("Use cached vconf value: " + vconfKeyName);
        }
        if (DB_CallbackAdded.ContainsKey(vconfKeyName) && !DB_CallbackAdded[vconfKeyName])
        {
          PluginLogger.I("Adding vconf callback for: " + vconfKeyName);
          Vconf.NotifyKeyChanged(vconfKeyName, (IntPtr node, IntPtr userData) => {
            var VconfNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            var KeyName = Vconf.KeynodeGetName(ref VconfNode);
            var value = Vconf.KeynodeGetInt(ref VconfNode);
            PluginLogger.I("[VconfCallback] changed key name : " + KeyName + ", value: " + value);
            DB[vconfKeyName] = value;
          }, IntPtr.Zero);
          DB_CallbackAdded[vconfKeyName] = true;
        }
        if (DB[vconfKeyName] != null)
        {
          return (int)DB[vconfKeyName]; 
        }
      }

      PluginLogger.I("Please init vconf key first! keyName: " + vconfKeyName);
      // An unregistered key returns 0, the same as a stored value of 0.
      return 0;
    }

  }

}
