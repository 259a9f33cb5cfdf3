// Stand-in for the platform API `Tizen.TV.Service.Bnr`: the TV's backup-and-restore service. A backup is kept
// as the setting `db/bnr/<app id>`; a restore answers with what was backed up. The service's own trigger
// (the TV asking its clients to back up or restore) is the setting `memory/bnr/trigger` (`backup`, `restore`).
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.Bnr
{
    public static class Bnr
    {
        public enum ErrorCode { None = 0, InvalidParameter, NotInitialized }
        public enum TriggerCode { Backup = 0, Restore }
        public enum ResponseCode { BackupComplete = 0, RestoreComplete, BackupError, RestoreError, ServerNotReady }

        public struct ResponseData
        {
            public string jsonrsp;
        }

        public delegate void TriggerCallback(TriggerCode trigger);
        public delegate void ResponseCallback(ResponseCode response, ref ResponseData respdata, IntPtr userdata);

        private static readonly Dictionary<int, (string app, TriggerCallback cb, Action<string> watch)> triggers = new Dictionary<int, (string, TriggerCallback, Action<string>)>();
        private static readonly Dictionary<int, (string app, ResponseCallback cb)> responses = new Dictionary<int, (string, ResponseCallback)>();
        private static readonly HashSet<string> clients = new HashSet<string>();
        private static int nextHandle = 1;

        public static ErrorCode Initialize(string appId, string clientName)
        {
            clients.Add(appId);
            return ErrorCode.None;
        }

        public static ErrorCode Finalize(string appId)
        {
            return clients.Remove(appId) ? ErrorCode.None : ErrorCode.NotInitialized;
        }

        public static ErrorCode SubscribeTrigger(string appId, TriggerCallback cb, IntPtr userData, ref int handle)
        {
            handle = nextHandle++;
            Action<string> w = v =>
            {
                if (v == "backup" || v == "restore")
                {
                    cb(v == "backup" ? TriggerCode.Backup : TriggerCode.Restore);
                }
            };
            triggers[handle] = (appId, cb, w);
            Platform.Watch("memory/bnr/trigger", w);
            return ErrorCode.None;
        }

        public static ErrorCode UnsubscribeTrigger(int handle)
        {
            if (!triggers.Remove(handle, out var t))
            {
                return ErrorCode.InvalidParameter;
            }
            Platform.Unwatch("memory/bnr/trigger", t.watch);
            return ErrorCode.None;
        }

        public static ErrorCode SubscribeResponse(string appId, ResponseCallback cb, IntPtr userData, ref int handle)
        {
            handle = nextHandle++;
            responses[handle] = (appId, cb);
            return ErrorCode.None;
        }

        public static ErrorCode UnsubscribeResponse(int handle)
        {
            return responses.Remove(handle) ? ErrorCode.None : ErrorCode.InvalidParameter;
        }

        public static ErrorCode ReportSuccess(string appId)
        {
            Platform.Set("memory/bnr/report/" + appId, "success");
            return ErrorCode.None;
        }

        public static ErrorCode ReportFailure(string appId)
        {
            Platform.Set("memory/bnr/report/" + appId, "failure");
            return ErrorCode.None;
        }

        public static ErrorCode Backup(string appId, string json, string extra)
        {
            Platform.Set("db/bnr/" + appId, json);
            Respond(appId, ResponseCode.BackupComplete, "");
            return ErrorCode.None;
        }

        public static ErrorCode Restore(string appId, string extra)
        {
            string json = Platform.Get("db/bnr/" + appId, "");
            Respond(appId, string.IsNullOrEmpty(json) ? ResponseCode.RestoreError : ResponseCode.RestoreComplete, json);
            return ErrorCode.None;
        }

        private static void Respond(string appId, ResponseCode code, string json)
        {
            foreach (var r in new List<(string app, ResponseCallback cb)>(responses.Values))
            {
                if (r.app == appId)
                {
                    var data = new ResponseData { jsonrsp = json };
                    Platform.Post(() => r.cb(code, ref data, IntPtr.Zero));
                }
            }
        }
    }
}
