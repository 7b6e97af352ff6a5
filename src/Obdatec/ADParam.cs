/*
 * Wraps a string-to-string dictionary of ad callback parameters and offers typed getters over it.
 * Each getter reads one fixed key through GetValue, which turns a missing key into an empty
 * string.
 */
using System;
using System.Collections.Generic;
namespace Obdatec
{
    public class ADParam
    {
        /// <summary>
        /// The dictionary is kept by reference, not copied, so later changes made by the caller
        /// show through here.
        /// </summary>
        internal ADParam(Dictionary<string, string> dicts)
        {
            mDict = dicts;
        }

        public string GetValue(string key)
        {
            if (mDict.ContainsKey(key))
            {
                return mDict[key];
            }
            return "";
        }

        public string GetPositionName()
        {
            return GetValue("positionName");
        }
        public ADResult GetResult()
        {
            string result = GetValue("result");
            // An empty value counts as failure; a non-empty one must read "true" or "false" in any
            // letter case, since Convert.ToBoolean throws FormatException on any other text.
            if (result.Length > 0 && Convert.ToBoolean(result))
            {
                return ADResult.Success;
            }
            return ADResult.Failed;
        }
        //拿到真实eCPM值
        public int GetEcpm()
        {
            string ecpm = GetValue("ecpm");
            // A missing key gives 0; non-numeric text makes Convert.ToInt32 throw FormatException.
            if (ecpm.Length > 0)
            {
                return Convert.ToInt32(ecpm);
            }
            return 0;
        }
        public string GetSid()
        {
            return GetValue("sid");
        }
        public string GetAgentName()
        {
            return GetValue("agentName");
        }
        public string GetOpenType()
        {
            return GetValue("openType");
        }

        public override string ToString()
        {
            string result = "{";
            int i = 0;
            // Builds text such as "{k1: v1, k2: v2}", with the counter adding a comma before every
            // pair except the first.
            foreach (KeyValuePair<string, string> kv in mDict)
            {
                if (i > 0)
                {
                    result += ", ";
                }
                result += string.Format("{0}: {1}", kv.Key, kv.Value);
                ++i;
            }
            result += "}";
            return result;
        }

        private Dictionary<string, string> mDict;
    }
}
