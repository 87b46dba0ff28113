/*
 * Writes time-stamped lines to an upgrade log stream. Each line starts with the local time in a
 * fixed invariant format and the add-on code, separated by tabs. The writing methods do nothing
 * when the writer is null, and they flush after every line so it reaches the underlying stream at
 * once. Error lines are ordinary lines with an ERROR prefix, and AlignMessage pads a two-part
 * message with dots before writing it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;

namespace CALLAZA.Base.UpgradeLog
{
    /// <summary>
    /// Lines of the log of a database upgrade (each with its time and the add-on's code).
    /// </summary>
    public static class CALLAZA_UpgradeLog
    {
        private static string CALLAZA_m_Stamp(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn)
        {
            // A null add-on leaves the code empty but keeps both tabs, so the columns stay in
            // place.
            return DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", CultureInfo.InvariantCulture) + "\t" + (callaza_a_clsAddOn != null ? callaza_a_clsAddOn.CALLAZA_p_AddOnCode : "") + "\t";
        }

        /// <summary>The head of a step: add-on, version and the step's title.</summary>
        public static void CALLAZA_m_StartLog(StreamWriter callaza_a_sw, CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, Hashtable callaza_a_htTemp, string callaza_a_sTitle)
        {
            if (callaza_a_sw == null) return;
            callaza_a_sw.WriteLine(CALLAZA_m_Stamp(callaza_a_clsAddOn) + "".PadRight(20, '='));
            // When present, the AVER entry of the hashtable takes the place of the add-on's own
            // version. The add-on must be non-null here because its name is read directly.
            callaza_a_sw.WriteLine(CALLAZA_m_Stamp(callaza_a_clsAddOn) + callaza_a_sTitle + ": " + callaza_a_clsAddOn.CALLAZA_p_AddOnName + " " + (callaza_a_htTemp != null && callaza_a_htTemp.ContainsKey("AVER") ? Convert.ToString(callaza_a_htTemp["AVER"]) : callaza_a_clsAddOn.CALLAZA_p_AddOnVersion));
            callaza_a_sw.Flush();
        }

        public static void CALLAZA_m_WriteLog(StreamWriter callaza_a_sw, CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMessage)
        {
            if (callaza_a_sw == null) return;
            callaza_a_sw.WriteLine(CALLAZA_m_Stamp(callaza_a_clsAddOn) + callaza_a_sMessage);
            callaza_a_sw.Flush();
        }

        public static void CALLAZA_m_ErrorWriteLog(StreamWriter callaza_a_sw, CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMessage)
        {
            CALLAZA_m_WriteLog(callaza_a_sw, callaza_a_clsAddOn, "ERROR: " + callaza_a_sMessage);
        }

        /// <summary>
        /// Writes "name" + distance + "result" with the distance mark widened with dots so that the
        /// result ends at the given width, e.g. "Company ........... OK".
        /// </summary>
        public static void CALLAZA_m_AlignMessage(StreamWriter callaza_a_sw, CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, int callaza_a_iWidth, string callaza_a_sMessage, string callaza_a_sDistance)
        {
            string callaza_l_sLine = callaza_a_sMessage;
            // Only the first occurrence of the mark splits the message. An empty mark, or one not
            // found, writes the message unchanged.
            int callaza_l_i = string.IsNullOrEmpty(callaza_a_sDistance) ? -1 : callaza_a_sMessage.IndexOf(callaza_a_sDistance, StringComparison.Ordinal);
            if (callaza_l_i >= 0)
            {
                string callaza_l_sLeft = callaza_a_sMessage.Substring(0, callaza_l_i);
                string callaza_l_sRight = callaza_a_sMessage.Substring(callaza_l_i + callaza_a_sDistance.Length);
                // The two spaces around the dots are subtracted, and at least one dot is kept.
                // Example: width 30 with "Company" (7) and "OK" (2) gives 30 - 7 - 2 - 2 = 19
                // dots.
                int callaza_l_iDots = Math.Max(1, callaza_a_iWidth - callaza_l_sLeft.Length - callaza_l_sRight.Length - 2);
                callaza_l_sLine = callaza_l_sLeft + " " + "".PadRight(callaza_l_iDots, '.') + " " + callaza_l_sRight;
            }
            CALLAZA_m_WriteLog(callaza_a_sw, callaza_a_clsAddOn, callaza_l_sLine);
        }
    }
}
