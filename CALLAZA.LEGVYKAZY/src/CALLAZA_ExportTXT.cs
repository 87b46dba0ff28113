using System;
using System.Text;
using System.IO;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_ExportTXT
    {
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Rows from several tables can go into one file: call CALLAZA_m_CreateReportFile once,
        /// CALLAZA_m_Export any number of times, then CALLAZA_m_CloseReportFile.
        /// </summary>
        private string callaza_i_sFormName;
        private string callaza_i_sErrMsg;
        private StreamWriter callaza_i_strReport;

        public CALLAZA_ExportTXT(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_sFormName = "CALLAZA_ExportTXT";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        /// <summary>
        /// Standard Getter for the variable
        /// callaza_i_clsBusiness
        /// </summary>
        /// <value>CALLAZA_Bussiness</value>
        /// <returns>CALLAZA_Bussiness</returns>
        /// <remarks></remarks>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        /// Metóda nám umožní exportovať DataTable do TXT súboru.
        /// </summary>
        /// <param name="callaza_a_dtInputTable">Tabuľka na export</param>
        /// <param name="callaza_a_sSeparator">Oddelovač položiek v riadku</param>
        public void CALLAZA_m_Export(ref DataTable callaza_a_dtInputTable, string callaza_a_sSeparator)
        {
            try
            {
                string callaza_loc_sText = "";
                foreach (DataRow drExport in callaza_a_dtInputTable.Rows)
                {
                    callaza_loc_sText = "";
                    for (int i = 0; i < drExport.ItemArray.Length; i++)
                    {
                        if (i > 0)
                        {
                            callaza_loc_sText += callaza_a_sSeparator;
                        }
                        callaza_loc_sText += drExport[i].ToString();
                    }
                    CALLAZA_m_WriteReportFile(callaza_loc_sText);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This creates a new TXT file.
        /// </summary>
        /// <param name="callaza_a_sReportsPathFile">Full pathname of the file</param>
        /// <param name="callaza_a_bAppend">We create a new file or appends to an existing file</param>
        /// <returns></returns>
        public bool CALLAZA_m_CreateReportFile(ref string callaza_a_sReportsPathFile, bool callaza_a_bAppend, string callaza_a_sEncoding)
        {
            bool callaza_loc_bResult = false;
            try
            {
                string callaza_loc_sOutputDir;
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetVerifyOutputDir(out callaza_loc_sOutputDir))
                {
                    // No separator is added, so the directory value must already end with one.
                    callaza_a_sReportsPathFile = callaza_loc_sOutputDir + callaza_a_sReportsPathFile;
                    // The match ignores case. Any other value, including an empty one, selects
                    // UTF-8, and Encoding.UTF8 writes a byte order mark. Encoding.Default is the
                    // system ANSI code page.
                    switch (callaza_a_sEncoding.ToUpper().ToString())
                    {
                        case "UNICODE": 
                            callaza_i_strReport = new StreamWriter(callaza_a_sReportsPathFile, callaza_a_bAppend, Encoding.Unicode); // UTF-16
                            break;
                        case "ANSI": 
                            callaza_i_strReport = new StreamWriter(callaza_a_sReportsPathFile, callaza_a_bAppend, Encoding.Default); // ANSI
                            break; 
                        default: 
                            callaza_i_strReport = new StreamWriter(callaza_a_sReportsPathFile, callaza_a_bAppend, Encoding.UTF8); // UTF-8
                            break;
                    }

                    callaza_i_strReport.Flush();
                    callaza_loc_bResult = true;
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_CreateReportFile :: " + ex.Message, 1, "", "", ""); 
            }
            return callaza_loc_bResult;
        }

        /// <summary>
        /// Writes a row on a TXT file
        /// </summary>
        /// <param name="callaza_a_sText">The row string to write</param>
        private void CALLAZA_m_WriteReportFile(string callaza_a_sText)
        {
            try
            {
                // Lines are silently dropped when no file has been opened.
                if (callaza_i_strReport != null)
                {
                    callaza_i_strReport.WriteLine(callaza_a_sText);
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_WriteReportFile :: " + ex.Message, 1, "", "", "");
                // The error is shown here and also rethrown, so the caller's catch runs as well.
                throw ex;
            }
        }

        /// <summary>
        /// Closing a TXT file
        /// </summary>
        public void CALLAZA_m_CloseReportFile()
        {
            try
            {
                if (callaza_i_strReport != null)
                {
                    callaza_i_strReport.Flush();
                    callaza_i_strReport.Close();
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sFormName + ".CALLAZA_m_CloseReportFile :: " + ex.Message, 1, "", "", "");
                throw ex;
            }
        }
    }
}
