/*
 * Reports a client error without a button: every log entry becomes a request field, then the
 * device model and OS version from Unity's SystemInfo are added after them.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.core.actions {
    public sealed class ReportClientError : AbstractAction<DefaultResult> {
        public ReportClientError(Dictionary<string, string> log) : base("reportClientError") {
            foreach (KeyValuePair<string, string> entry in log) {
                AddField(entry.Key, entry.Value);
            }

            AddField("DeviceModel", SystemInfo.deviceModel);
            AddField("OSVersion", SystemInfo.operatingSystem);
        }
    }
}
