using System;
using System.Collections.Generic;

namespace Framework.Core
{
    /// <summary>
    /// The message passed to modules and events. The dictionaries are made here, so callers can
    /// write to them straight after new.
    /// </summary>
    public class Bundle
    {
        public string StringValue;
        public int IntValue;
        public object ObjectValue;
        public bool boolValue;
        public Action Callback;

        public Dictionary<string, string> stringDict;
        public Dictionary<string, Action> callbackDict;
        public Dictionary<string, object> objectDict;
        public Dictionary<string, int> intDict;

        public Bundle()
        {
            stringDict = new Dictionary<string, string>();
            callbackDict = new Dictionary<string, Action>();
            objectDict = new Dictionary<string, object>();
            intDict = new Dictionary<string, int>();
        }
    }
}
