// Stand-in for the Unity engine: WWW and WWWForm. No network: the one service the game asks (its time server) is answered here.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        internal string Field(string fieldName)
        {
            foreach (KeyValuePair<string, string> field in m_fields)
            {
                if (field.Key == fieldName)
                    return field.Value;
            }
            return null;
        }
    }

    /// <summary>
    /// A request that is done one frame after it is made; yielding it waits for that.
    /// </summary>
    public sealed class WWW
    {
        private readonly int m_readyFrame;
        private readonly string m_answer;

        public WWW(string url, WWWForm form)
        {
            m_readyFrame = EngineCore.s_frame + 1;
            m_answer = Answer(url, form);
        }

        public bool isDone { get { return EngineCore.s_frame >= m_readyFrame; } }

        public string text { get { return isDone ? m_answer : string.Empty; } }

        /// <summary>
        /// THE SERVER ANSWER. The game's time server (not rebuilt here) replies to the form field
        /// action=getservertime with its current UTC time as "yyyy-MM-dd HH:mm:ss"; this machine's
        /// UTC clock stands in for it. Any other request gets an empty reply.
        /// </summary>
        private static string Answer(string url, WWWForm form)
        {
            if (form != null && form.Field("action") == "getservertime")
                return DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return string.Empty;
        }
    }
}
