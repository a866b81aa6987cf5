/*
 * Data shape for an alert list response: a list of alert entries plus a status message and code.
 */
using System.Collections.Generic;
using JsonFx.Json;
using SafeJson;

namespace AlertData
{
    public class AlertAPIResult
    {
        public List<AlertDetails> data;
        public Status status;
    }
    
    public class Status
    {
        public string message;
        public int code;
    }
}
