using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace CALLAZA.Base
{
    /// <summary>
    /// Message texts of the add-ons, by add-on code, form (or class) name and key.
    /// Each add-on registers its messages directory when it starts; every *.xml file there is read:
    ///   &lt;messages&gt;
    ///     &lt;message form="CALLAZA_FDNASX" key="CALLAZA_m_LoadForm_01" lng="SK"&gt;text&lt;/message&gt;
    ///   &lt;/messages&gt;
    /// lng is optional (a text without it serves every language). A text that is not found is
    /// returned as its key, so a missing text still says what went wrong.
    /// </summary>
    public static class CALLAZA_Lang
    {
        // add-on code -> list of string[] { form, key, lng, text }
        private static Hashtable callaza_s_htMessages = new Hashtable();
        private static string callaza_s_sMessagesLng = "SK";

        /// <summary>
        /// Language of the texts: SK, CZ or EN, from the client's language.
        /// </summary>
        public static string CALLAZA_p_MessagesLng
        {
            get { return callaza_s_sMessagesLng; }
            set { callaza_s_sMessagesLng = value; }
        }

        /// <summary>
        /// Reads the message files of an add-on (again, after a language change as well).
        /// </summary>
        public static void CALLAZA_m_LoadMessages(string callaza_a_sAddOnCode, string callaza_a_sMessagesDirectory)
        {
            ArrayList callaza_l_alMessages = new ArrayList();
            if (Directory.Exists(callaza_a_sMessagesDirectory))
            {
                string[] callaza_l_asFiles = Directory.GetFiles(callaza_a_sMessagesDirectory, "*.xml");
                Array.Sort(callaza_l_asFiles, StringComparer.Ordinal);
                foreach (string callaza_l_sFile in callaza_l_asFiles)
                {
                    XmlDocument callaza_l_xmlDoc = new XmlDocument();
                    callaza_l_xmlDoc.Load(callaza_l_sFile);
                    foreach (XmlElement callaza_l_xmlMsg in callaza_l_xmlDoc.GetElementsByTagName("message"))
                    {
                        callaza_l_alMessages.Add(new string[] { callaza_l_xmlMsg.GetAttribute("form"), callaza_l_xmlMsg.GetAttribute("key"), callaza_l_xmlMsg.GetAttribute("lng"), callaza_l_xmlMsg.InnerText });
                    }
                }
            }
            lock (callaza_s_htMessages)
            {
                callaza_s_htMessages[callaza_a_sAddOnCode] = callaza_l_alMessages;
            }
        }

        public static string CALLAZA_m_GetErrMsgForm(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            return CALLAZA_m_GetText(callaza_a_sAddOnCode, callaza_a_sFormName, callaza_a_sKey);
        }

        public static string CALLAZA_m_GetErrMsgBusiness(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            return CALLAZA_m_GetText(callaza_a_sAddOnCode, callaza_a_sFormName, callaza_a_sKey);
        }

        public static string CALLAZA_m_GetErrMsgMenu(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            return CALLAZA_m_GetText(callaza_a_sAddOnCode, callaza_a_sFormName, callaza_a_sKey);
        }

        /// <summary>
        /// Texts of the framework's own classes: looked up in the files of every add-on.
        /// </summary>
        public static string CALLAZA_m_GetErrMsgBaseBusiness(string callaza_a_sFormName, string callaza_a_sKey)
        {
            return CALLAZA_m_GetText(null, callaza_a_sFormName, callaza_a_sKey);
        }

        private static string CALLAZA_m_GetText(string callaza_a_sAddOnCode, string callaza_a_sFormName, string callaza_a_sKey)
        {
            string callaza_l_sAny = null;
            string callaza_l_sNoLng = null;
            lock (callaza_s_htMessages)
            {
                foreach (DictionaryEntry callaza_l_de in callaza_s_htMessages)
                {
                    if (callaza_a_sAddOnCode != null && (string)callaza_l_de.Key != callaza_a_sAddOnCode)
                    {
                        continue;
                    }
                    foreach (string[] callaza_l_asMsg in (ArrayList)callaza_l_de.Value)
                    {
                        if (callaza_l_asMsg[1] != callaza_a_sKey || (callaza_l_asMsg[0] != "" && callaza_l_asMsg[0] != callaza_a_sFormName))
                        {
                            continue;
                        }
                        if (callaza_l_asMsg[2] == callaza_s_sMessagesLng)
                        {
                            return callaza_l_asMsg[3];
                        }
                        if (callaza_l_asMsg[2] == "" && callaza_l_sNoLng == null)
                        {
                            callaza_l_sNoLng = callaza_l_asMsg[3];
                        }
                        if (callaza_l_sAny == null)
                        {
                            callaza_l_sAny = callaza_l_asMsg[3];
                        }
                    }
                }
            }
            return callaza_l_sNoLng ?? callaza_l_sAny ?? callaza_a_sKey;
        }
    }
}
