/*
 * Builds an AGPTT text file from three tables, each loaded with an SQL string the caller supplies:
 * header rows, balance-ledger rows, and a config row that gives the separator, name parts and
 * encoding of the file. When all three tables have rows, the date and report type go into the
 * first header row. The file is then opened through CALLAZA_ExportTXT, the header rows and then
 * the ledger rows are written as separator-joined lines, and the file is closed. If any table is
 * empty, a message names the empty ones and no file is created.
 */
using System;
using System.Text;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_ExportSaldokontoAGPTT
    {
        /// <summary>
        /// Supplies the queries and the add-on whose SBO application shows the messages.
        /// </summary>
        private CALLAZA_Bussiness callaza_i_clsBusiness;
        /// <summary>
        /// Key under which this class's localized error texts are looked up.
        /// </summary>
        private string callaza_i_clsClassName;
        private string callaza_i_sErrMsg;

        /// <summary>
        /// Only stores the business object; each call to the export method does its own queries.
        /// </summary>
        public CALLAZA_ExportSaldokontoAGPTT(CALLAZA_Bussiness callaza_a_clsBusiness)
        {
            callaza_i_clsClassName = "CALLAZA_ExportSaldokontoAGPTT";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_clsBusiness = callaza_a_clsBusiness;
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBusiness; }
        }

        /// <summary>
        /// Returns true only after the file was created, both tables were written and the file was
        /// closed. The ref path is cleared on entry and then built as name + type + extension.
        /// Creating the file may put the output directory in front of it, so on success the caller
        /// gets the path the writer actually opened. Exceptions from the queries or the writes
        /// reach the caller instead of a result.
        /// </summary>
        public bool  CALLAZA_m_ExportSaldokontoAGPTT(string callaza_a_sSelectReportAGPTTHlavicka, string callaza_a_sDatum, string callaza_a_sTyp, 
            string callaza_a_sSelectExecSaldokonto, string callaza_a_sSelectReportAGPTTSubor, ref string callaza_a_sReportsPathFile)
        {
            bool callaza_loc_bResult = false;
            DataTable callaza_loc_dtHlavicka = null;
            DataTable callaza_loc_dtSaldokonto = null;
            DataTable callaza_loc_dtCfgSubor = null;
            // Created before any query, even if no file ends up being opened.
            CALLAZA_ExportTXT callaza_loc_clsExportTXT = new CALLAZA_ExportTXT(CALLAZA_p_Bussiness);
            string callaza_loc_sSeparator = string.Empty;
            callaza_a_sReportsPathFile = string.Empty;

            try
            {
                //Zo SQL 1OZ načíta výslednú tabuľku s údajmi na hlavičku AGPTT súboru
                callaza_loc_dtHlavicka = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectReportAGPTTHlavicka);

                //smerná UFD do SQL 1OZ vytiahne DT Saldokonta - kedže v SELECT IN STMT sú viackrát callaza_Akcia, posiela sa callaza_Akcia = 5
                callaza_loc_dtSaldokonto = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "5"));
                
                //Zo SQL 1OZ načíta výslednú tabuľku s údajmi na CONFIG AGPTT súboru
                callaza_loc_dtCfgSubor = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelectReportAGPTTSubor);

                //nakoniec spojím do jedného súboru
                if (callaza_loc_dtHlavicka.Rows.Count > 0 & callaza_loc_dtSaldokonto.Rows.Count > 0 & callaza_loc_dtCfgSubor.Rows.Count > 0)
                {
                    // Only row 0 is stamped, so the header table must have "Datum" and
                    // "TypReportu" columns; any further header rows are written as the query
                    // returned them.
                    callaza_loc_dtHlavicka.Rows[0]["Datum"] = callaza_a_sDatum;
                    callaza_loc_dtHlavicka.Rows[0]["TypReportu"] = callaza_a_sTyp;

                    //The characters used to separate columns in a row.
                    callaza_loc_sSeparator = callaza_loc_dtCfgSubor.Rows[0]["OddelovacPoloziek"].ToString();

                    //Meno výstupného súboru: názov + typ reportu + prípona
                    callaza_a_sReportsPathFile = callaza_loc_dtCfgSubor.Rows[0]["NazovSuboru"].ToString() + callaza_a_sTyp + callaza_loc_dtCfgSubor.Rows[0]["PriponaSuboru"].ToString();

                    //Creates on the local disk a TXT file
                    if (callaza_loc_clsExportTXT.CALLAZA_m_CreateReportFile(ref callaza_a_sReportsPathFile, false, callaza_loc_dtCfgSubor.Rows[0]["Encoding"].ToString()))
                    {
                        //Export tables
                        callaza_loc_clsExportTXT.CALLAZA_m_Export(ref callaza_loc_dtHlavicka, callaza_loc_sSeparator);
                        // The ledger lines follow all header lines in the same file, each column
                        // turned into text with ToString and joined by the separator from the
                        // config row.
                        callaza_loc_clsExportTXT.CALLAZA_m_Export(ref callaza_loc_dtSaldokonto, callaza_loc_sSeparator);

                        //Closes a TXT file
                        callaza_loc_clsExportTXT.CALLAZA_m_CloseReportFile();

                        // The only place the result becomes true.
                        callaza_loc_bResult = true;
                    }
                    else
                    {
                        // The file could not be opened, usually because the output directory did
                        // not verify, so %par1% shows the name that was attempted.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sReportsPathFile);
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    // Adds one text for each empty table. For example, an empty header and an
                    // empty config give the _03 text followed by the _05 text, while the ledger
                    // part adds "".
                    callaza_i_sErrMsg = (callaza_loc_dtHlavicka.Rows.Count == 0 ? CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_03") : "")
                        + (callaza_loc_dtSaldokonto.Rows.Count == 0 ? CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_04") : "")
                        + (callaza_loc_dtCfgSubor.Rows.Count == 0 ? CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_05") : "");
                   
                    // The joined parts become %par1% inside the general _02 message.
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_clsClassName, "CALLAZA_m_ExportSaldokontoAGPTT_02").Replace("%par1%",callaza_i_sErrMsg);
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // False when a table was empty or the file could not be created; both cases have
            // already shown a message.
            return callaza_loc_bResult;
        }
    }
}
