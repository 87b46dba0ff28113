/*
 * Finalises or drafts a payment batch identified by a series, and writes two fixed-layout bank
 * payment files for such a batch. CALLAZA_m_SaveFinished runs templated SQL updates over document,
 * journal and payment tables chosen by the payment type inside one company transaction, then
 * updates the BABO1 log; on any exception it rolls back and deletes the series' BABO1 rows.
 * CALLAZA_m_SaveDraft only updates BABO1 with a draft status. The two file writers query body rows
 * for the series, stop on an ERR result, reserve a file name, write the lines and mark the file
 * read-only. On an exception they delete the partial file and the series' BABO1 rows. The writers
 * return a full output path, while CALLAZA_m_SaveFinished expects a name without path for BABO1.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using CALLAZA.Base ;
using CALLAZA.Base.Bussiness;
using SAPbobsCOM;


namespace CALLAZA.BANKA
{
    public partial class CALLAZA_Bussiness: CALLAZA.Base.Bussiness.CALLAZA_Bussiness
    {

        #region CALLAZA_m_SaveFinished
        /// <summary>
        /// Returns true only when every statement ran and the commit at the end succeeded. Each SQL
        /// text is built from a shared template by plain string Replace of callaza_parameterN
        /// tokens, so the series value is spliced into the SQL text as it stands.
        /// </summary>
        private bool CALLAZA_m_SaveFinished(string a_sTypPlatby,
                                        string callaza_a_sSeries,
                                        string callaza_a_sOutputFileWithoutPath)
        {
            bool callaza_l_bRET = false;
            string callaza_l_sSelect;
            try
            {
                // Everything up to the commit, including the BABO1 update, belongs to this
                // transaction; any exception thrown before the commit sends control to the catch,
                // which rolls it back.
                this.CALLAZA_p_SboCompany.StartTransaction();
                // "PLN" runs twelve statements, "PPL" runs one, and any other value skips straight
                // to the BABO1 update.
                if (a_sTypPlatby == "PLN")
                {

                    // update OPCH
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc6;
                    // The Doc6 template takes a second table name in callaza_parameter6 besides
                    // the header table in callaza_parameter0; the tokens are distinct, so the
                    // order of these Replace calls does not matter.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "OPCH");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter6", "PCH6");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "FA");
                    // callaza_parameter3 is "1" for most tables and "-1" for ORPC, OINV and OCSI;
                    // keep each table's value when editing.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update ODPO
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "ODPO");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "ZP");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update ORPC
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "ORPC");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "PC");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "-1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update OCPI
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc6;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "OCPI");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter6", "CPI6");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "CU");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update ODRF
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc6;
                    // ODRF is updated twice, first with the Doc6 template and code PF, then with
                    // the plain template and code PZ; both statements run.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "ODRF");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter6", "DRF6");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "PF");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update ODRF
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "ODRF");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "PZ");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update JDT1
                    callaza_l_sSelect = callaza_i_sSelectUpdateJDT1;
                    // The JDT1 template takes no callaza_parameter3; it runs twice, with JE and
                    // then JX.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "JDT1");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "JE");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update JDT1
                    callaza_l_sSelect = callaza_i_sSelectUpdateJDT1;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "JDT1");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "JX");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update OINV
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "OINV");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "OF");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "-1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update OCSI
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "OCSI");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "CS");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "-1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update ORIN
                    callaza_l_sSelect = callaza_i_sSelectUpdateDoc;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "ORIN");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "OD");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                    // update ORCT
                    callaza_l_sSelect = callaza_i_sSelectUpdatePayment;
                    // Payments use their own template with only the table, the series and the code
                    // DP.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "ORCT");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "DP");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
                }
                else if (a_sTypPlatby == "PPL")
                {
                    // Only callaza_parameter1, 3 and 0 are replaced here, always with OPCH as the
                    // table.
                    callaza_l_sSelect = callaza_i_sSelectUpdatePPL;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter0", "OPCH");
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
                }

                // update BABO1
                callaza_l_sSelect = callaza_i_sSelectUpdateBABO1;
                // Runs for every payment type, including values that match neither branch; the
                // output file name goes into callaza_parameter2 and status "1" into
                // callaza_parameter3, where the draft save uses an empty name and "8".
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_a_sOutputFileWithoutPath);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "1");
                this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);

                // Result turns true only after the commit returns without throwing.
                this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                callaza_l_bRET = true;
            }
            catch
            {
                // Cleanup runs in its own try so that a failure here is swallowed and the method
                // still returns false.
                try
                {
                    // The exception may come from StartTransaction itself, so EndTransaction is
                    // called only while a transaction is actually open.
                    if (CALLAZA_p_SboCompany.InTransaction)
                    {
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                    }
                    // delete from Log BABO1
                    callaza_l_sSelect = callaza_i_sSelectDeleteBABO1;
                    // Replaces every occurrence of the bare token with the series, and runs after
                    // the rollback, outside any transaction, so a failed save leaves no BABO1 rows
                    // for the series.
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter", callaza_a_sSeries);
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
                }
                catch { }
            }
            return callaza_l_bRET;
        }
        #endregion

        #region CALLAZA_m_SaveDraft
        /// <summary>
        /// Marks the series' BABO1 rows with status "8" and an empty file name, with no
        /// transaction; returns true only when that update reports success, and any exception is
        /// swallowed and yields false.
        /// </summary>
        private bool CALLAZA_m_SaveDraft(string callaza_a_sSeries)
        {
            bool callaza_l_bRET = false;
            try
            {
                // update BABO1
                string callaza_l_sSelect = callaza_i_sSelectUpdateBABO1;
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_a_sSeries);
                // A draft has no output file, so the file-name field is set empty.
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", "");
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", "8");
                // This overload fills callaza_i_sErrMsg, which is then shown to the user as it
                // stands.
                if (this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect, ref callaza_i_sErrMsg))
                {
                    callaza_l_bRET = true;
                }
                else
                {
                    // The user sees the error text before the series' BABO1 rows are deleted; the
                    // result of that delete is not checked.
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    callaza_l_sSelect = callaza_i_sSelectDeleteBABO1;
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter", callaza_a_sSeries);
                    this.CALLAZA_m_ExecSQLCommand(callaza_l_sSelect);
                }
            }
            catch { }
            return callaza_l_bRET;
        }
        #endregion

        #region CALLAZA_m_CreateFile_KM_T
        /// <summary>
        /// Writes the KM layout: a UHL1 line, a company line, then for each footer row a "2" line,
        /// the body rows with the same due date and a "3 +" line, and finally a "5 +" line. The
        /// file is written in the system's default ANSI code page. Returns true only when the file
        /// was written and made read-only.
        /// </summary>
        private bool CALLAZA_m_CreateFile_KM_T(string callaza_a_sStrOut, 
                                           string callaza_a_sPathOut, 
                                           string callaza_a_sFileName, 
                                           string callaza_a_sExt, 
                                           int    callaza_a_iLength, 
                                           string callaza_a_sPayMethCod, 
                                           bool   callaza_a_bGroupPayments,
                                           string callaza_a_sSeries,
                                           out string callaza_a_sOutputFile)
        {
            bool callaza_l_bRET = false;
            // Set at once so every early return leaves an empty output path.
            callaza_a_sOutputFile = "";
            // Stays null until the file is opened, which tells the catch whether a partial file
            // must be deleted.
            StreamWriter callaza_l_sw = null;
            string callaza_l_sSQL;
            try
            {
                int callaza_l_iRow = 0;
                string callaza_l_sRow;
                string callaza_l_sTmp;

                string callaza_l_sDueDate;
                string callaza_l_sDueDateP;
                bool callaza_l_bSameDueDate;
                string callaza_l_sAmount;

                string callaza_l_sZprav;
             
                // These empty tables are replaced by the query results below.
                System.Data.DataTable callaza_l_dtBody    = new System.Data.DataTable();
                System.Data.DataTable callaza_l_dtFooters = new System.Data.DataTable();

                // Both branches build the same queries and differ only in the Grouped flag "1" or
                // "0" for the body query; the footer query is the same.
                if (callaza_a_bGroupPayments)
                {
                    callaza_l_sSQL  = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)",callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtBody    = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                    callaza_l_sSQL = callaza_i_sSelectKM_03.Replace("callaza_parameter(Series)",callaza_a_sSeries);
                    callaza_l_dtFooters = this.CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    callaza_l_sSQL  = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)",callaza_a_sSeries);
                    callaza_l_sSQL  = callaza_l_sSQL.Replace("callaza_parameter(Grouped)","0");
                    callaza_l_dtBody = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                    callaza_l_sSQL = callaza_i_sSelectKM_03.Replace("callaza_parameter(Series)",callaza_a_sSeries);
                    callaza_l_dtFooters = this.CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }

                // kontrola udajov na pripadne chyby
                if ((callaza_l_dtBody != null)
                  && (callaza_l_dtBody.Rows.Count == 1)
                  && (callaza_l_dtBody.Columns.Count == 1)
                  && (callaza_l_dtBody.Columns[0].ColumnName == "ERR"))
                {
                    // A body result with one row and a single column named ERR carries a message
                    // id instead of payment data; it is resolved through the add-on code and
                    // "CALLAZA_SP", and the method returns false before any file name is reserved.
                    string callaza_l_sErrorMsgId;
                    callaza_l_sErrorMsgId = callaza_l_dtBody.Rows[0][0].ToString();
                    // epxanduj premennej
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrorMsgId);
                    // The %par1% placeholder becomes a line break, so the message can span lines.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    // sprava chybove hlasenie
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    // This return happens before the file is created and leaves the BABO1 rows
                    // untouched, unlike the catch path.
                    return callaza_l_bRET;
                }

                // Returns false without a file when no file name can be obtained.
                // callaza_a_sFileName is replaced by the generated name without path or extension.
                if (false == CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut,
                                                     callaza_a_sPathOut,
                                                     callaza_a_sFileName,
                                                     callaza_a_sExt,
                                                     callaza_a_iLength,
                                                     callaza_a_sSeries,
                                                     out callaza_a_sFileName))
                {
                    return callaza_l_bRET;
                }
                // The stamp is used as the creation field of the company line below.
                string callaza_l_sCreateDate;
                // The creation stamp is the last callaza_a_iLength characters of the generated
                // name. The name must therefore be at least that long, or Substring throws and the
                // catch path runs.
                callaza_l_sCreateDate = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);
                
                // otvor output file
                callaza_l_sw = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.Default);
                // vrat out parameter
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // zisti myBankInfo
                Hashtable callaza_l_htMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // Hlavicka
                callaza_l_sRow = "UHL1";
                // Expects at least 8 characters and takes characters 7–8, 5–6 and 3–4, so
                // "12345678" becomes "785634".
                callaza_l_sTmp = CALLAZA_m_GetCurrentDateForSQL(false);
                callaza_l_sTmp = callaza_l_sTmp.Substring(6,2) + callaza_l_sTmp.Substring(4,2) + callaza_l_sTmp.Substring(2,2);
                callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                // The company name is padded with spaces and cut to exactly 20 characters.
                CALLAZA_m_GetAdminInfo ("CompanyName", ref callaza_l_sTmp);
                callaza_l_sTmp = callaza_l_sTmp.PadRight(20,' ').Substring(0,20);
                callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                CALLAZA_m_GetAdminInfo ("AdditionalIdNumber", ref callaza_l_sTmp);
                // Zero-padded on the left to 10 and cut from the left, so "12345" becomes
                // "0000012345" and a longer value loses its trailing characters.
                callaza_l_sTmp = callaza_l_sTmp.PadLeft(10,'0').Substring(0,10);
                callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                // Fixed literals and two six-space blank fields complete the header line.
                callaza_l_sRow = callaza_l_sRow + "001";
                callaza_l_sRow = callaza_l_sRow + "999";
                callaza_l_sRow = callaza_l_sRow + "      ";
                callaza_l_sRow = callaza_l_sRow + "      ";
                callaza_l_sRow = callaza_l_sRow ?? "";
                callaza_l_sw.WriteLine(callaza_l_sRow);
                callaza_l_iRow = callaza_l_iRow + 1;
                
                // Hlavicka firmy
                callaza_l_sRow = "1";
                callaza_l_sRow = callaza_l_sRow + " ";
                callaza_l_sRow = callaza_l_sRow + "1501";
                callaza_l_sRow = callaza_l_sRow + " ";
                callaza_l_sRow = callaza_l_sRow + callaza_l_sCreateDate + "000";
                callaza_l_sRow = callaza_l_sRow + " ";
                callaza_l_sRow = callaza_l_sRow + "0100";
                callaza_l_sRow = callaza_l_sRow ?? "";
                callaza_l_sw.WriteLine(callaza_l_sRow);
                callaza_l_iRow = callaza_l_iRow + 1;

                // Platby
                // spolocny vonkajsi cyklus
                foreach (DataRow callaza_l_drFooter in callaza_l_dtFooters.Rows)
                {
                    // DueDate must be at least 8 characters; it is reordered the same way as the
                    // header date, and the original string is kept for matching body rows.
                    callaza_l_sDueDate = callaza_l_drFooter["DueDate"].ToString();
                    callaza_l_sDueDateP = callaza_l_sDueDate.Substring(6, 2) + callaza_l_sDueDate.Substring(4, 2) + callaza_l_sDueDate.Substring(2, 2);
                    // Formats to two decimals and drops the dot, giving the amount in hundredths
                    // with no padding, so a value formatted as "1234.50" is written as "123450".
                    callaza_l_sAmount = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_drFooter["Amount"].ToString()), 2, false).Replace(".", "");
                    // The group line carries a zero field, the group total and the due date,
                    // separated by spaces.
                    callaza_l_sRow = "2";
                    callaza_l_sRow = callaza_l_sRow + " ";
                    callaza_l_sRow = callaza_l_sRow + "00000000000000000";
                    callaza_l_sRow = callaza_l_sRow + " ";
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sAmount;
                    callaza_l_sRow = callaza_l_sRow + " ";
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sDueDateP;
                    callaza_l_sRow = callaza_l_sRow ?? "";
                    callaza_l_sw.WriteLine(callaza_l_sRow);
                    callaza_l_iRow = callaza_l_iRow + 1;
                    // vnutorny cyklus
                    foreach (DataRow callaza_l_drBody in callaza_l_dtBody.Rows)
                    {
                        // zisti bp info
                        Hashtable callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_drBody["CardCode"].ToString());
                        // Both lookups run for each body row on each pass of the outer loop,
                        // before the due-date test, so n body rows and m footer rows cause n×m
                        // lookups of each kind.
                        Hashtable callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_drBody);
                        
                        if (callaza_a_bGroupPayments)
                        {
                            // Both branches compare the same way; grouping only changes the body
                            // query. A body row whose DueDate string matches no footer row is
                            // never written.
                            callaza_l_bSameDueDate = callaza_l_drBody["DueDate"].ToString() == callaza_l_drFooter["DueDate"].ToString();
                        }
                        else
                        {
                            callaza_l_bSameDueDate = callaza_l_drBody["DueDate"].ToString() == callaza_l_drFooter["DueDate"].ToString();
                        }

                        if (callaza_l_bSameDueDate)
                        {
                            // A detail line holds, separated by spaces, our account, the partner
                            // account, the amount in hundredths, a 10-character symbol, a
                            // 10-character bank and constant field, the specific symbol and the
                            // AV: text.
                            callaza_l_sRow = callaza_l_htMyBankInfo["account"].ToString();
                            callaza_l_sRow = callaza_l_sRow + " ";
                            callaza_l_sTmp = callaza_l_drBody["Account"].ToString();
                            callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                            callaza_l_sRow = callaza_l_sRow + " ";
                            callaza_l_sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_drBody["Amount"].ToString()), 2, false).Replace(".", "");
                            callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                            callaza_l_sRow = callaza_l_sRow + " ";
                            // variabilny symbol tu nikdy nemoze byt prazdny, pretoze bol vygenerovany
                            if (callaza_l_drBody["Avizo"].ToString() != "")
                            {
                                // Avizo wins over VarSym when it is not empty; either is
                                // zero-padded to 10 and cut to 10, so "987" becomes "0000000987".
                                callaza_l_sTmp = callaza_l_drBody["Avizo"].ToString().PadLeft(10,'0').Substring(0,10);
                            } else {
                                callaza_l_sTmp = callaza_l_drBody["VarSym"].ToString().PadLeft(10,'0').Substring(0,10);
                            }
                            callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                            callaza_l_sRow = callaza_l_sRow + " ";
                            // Builds "00", the bank code in 4 characters and ConsSym in 4
                            // characters, so bank code "75" and ConsSym "308" give "0000750308".
                            callaza_l_sTmp = "00";
                            callaza_l_sTmp = callaza_l_sTmp + CALLAZA_m_GetPureBankCode(callaza_l_drBody["BankCode"].ToString()).PadLeft(4,'0').Substring(0,4);
                            callaza_l_sTmp = callaza_l_sTmp + callaza_l_drBody["ConsSym"].ToString().PadLeft(4,'0').Substring(0,4);
                            callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                            callaza_l_sRow = callaza_l_sRow + " ";
                            callaza_l_sTmp = callaza_l_drBody["SpecSym"].ToString().PadLeft(10,'0').Substring(0,10);
                            callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                            callaza_l_sRow = callaza_l_sRow + " ";
                            
                            // With BNBU "Y" the payee name comes from the partner's bank account
                            // name, otherwise from CardName; both are trimmed.
                            if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
                            {
                                callaza_l_sTmp = callaza_l_htBPBankInfo["acctname"].ToString().Trim();
                            }
                            else
                            {
                                callaza_l_sTmp = callaza_l_drBody["CardName"].ToString().Trim();
                            }
                            // Pozn is the message text appended after the name segments.
                            callaza_l_sZprav  = callaza_l_drBody["Pozn"].ToString().Trim();
                            // The name is split into 35-character segments joined by "|" after
                            // "AV:"; the last name segment is padded to 35 only when a message
                            // follows. An 80-character name with a message gives characters 1–35,
                            // 36–70, then 71–80 padded to 35, then the message. A name over 105
                            // characters leaves the third segment longer than 35.
                            if (callaza_l_sTmp.Length > 70)
                            {
                                if (callaza_l_sZprav != "")
                                {
                                    // adresat|meno spravy1|meno spravy2|text o faktrure
                                    callaza_l_sTmp = "AV:" + callaza_l_sTmp.Substring(0,35) + "|" + callaza_l_sTmp.Substring(35,35)+ "|" + callaza_l_sTmp.Substring(70).PadRight(35,' ') + "|" + callaza_l_sZprav;
                                } else {
                                    // adresat|meno spravy1|meno spravy2|meno spravy3
                                    callaza_l_sTmp = "AV:" + callaza_l_sTmp.Substring(0,35) + "|" + callaza_l_sTmp.Substring(35,35)+ "|" + callaza_l_sTmp.Substring(70);
                                }
                            }
                            else if (callaza_l_sTmp.Length > 35)
                            {
                                // Names of 36 to 70 characters give two segments.
                                if (callaza_l_sZprav != "")
                                {
                                    // adresat|meno spravy1|meno spravy2|text o faktrure
                                    callaza_l_sTmp = "AV:" + callaza_l_sTmp.Substring(0,35) + "|" + callaza_l_sTmp.Substring(35).PadRight(35,' ') + "|" + callaza_l_sZprav;
                                } else {
                                    // adresat|meno spravy1|meno spravy2
                                    callaza_l_sTmp = "AV:" + callaza_l_sTmp.Substring(0,35) + "|" + callaza_l_sTmp.Substring(35) ;
                                }
                            }
                            else if (callaza_l_sTmp.Length > 0)
                            {
                                // Names of 1 to 35 characters give a single segment; Substring(0)
                                // returns the whole name.
                                if (callaza_l_sZprav != "")
                                {
                                    // adresat|meno spravy1|text o faktrure
                                    callaza_l_sTmp = "AV:" + callaza_l_sTmp.Substring(0).PadRight(35,' ') + "|" + callaza_l_sZprav;
                                } else {
                                    // adresat|meno spravy1
                                    callaza_l_sTmp = "AV:" + callaza_l_sTmp.Substring(0);
                                }
                            }
                            else
                            {
                                // meno spravy1|text o faktrure
                                callaza_l_sTmp = "AV:" + callaza_l_sZprav;
                            }
                            // An empty name gives "AV:" followed directly by the message, or "AV:"
                            // alone when both are empty.
                            callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                            callaza_l_sRow = callaza_l_sRow ?? "";
                            callaza_l_sw.WriteLine(callaza_l_sRow);
                            callaza_l_iRow = callaza_l_iRow + 1;
                        }
                    }
                    // jedna sa o fler detail per sucet podla DueDate, pri zmene DueDate pridavaj novy.
                    callaza_l_sRow = "3";
                    // One "3 +" line closes each due-date group and is written even when no body
                    // row matched that date.
                    callaza_l_sRow = callaza_l_sRow + " ";
                    callaza_l_sRow = callaza_l_sRow + "+";
                    callaza_l_sRow = callaza_l_sRow ?? "";
                    callaza_l_sw.WriteLine(callaza_l_sRow);
                    callaza_l_iRow = callaza_l_iRow + 1;
                }
                
                // Paticka platok
                callaza_l_sRow = "5";
                // With no footer rows the file holds only the two header lines and this "5 +"
                // line.
                callaza_l_sRow = callaza_l_sRow + " ";
                callaza_l_sRow = callaza_l_sRow + "+";
                callaza_l_sRow = callaza_l_sRow ?? "";
                callaza_l_sw.WriteLine(callaza_l_sRow);
                callaza_l_iRow = callaza_l_iRow + 1;

                // kompletizuj output file a zavri
                callaza_l_sw.Flush();
                // The writer is closed before the attributes change; once read-only, reopening the
                // file for writing fails.
                callaza_l_sw.Close();
                // nastav readonly na output file
                System.IO.File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);
                // vrat vystup
                callaza_l_bRET = true;
            }
            catch(Exception ex)
            {
                // The partial file is deleted using the generated name, and the out path is set to
                // that path; when the failure came before the file was opened, the writer is null,
                // nothing is deleted and the out path stays empty.
                if (callaza_l_sw != null)
                {
                    try
                    {
                        callaza_l_sw.Close();
                        // zmaz chybny output file
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch {}
                }
                // zmaz dane z logov
                try
                {
                    // An empty series skips the BABO1 delete.
                    if (callaza_a_sSeries != "")
                    {
                        // delete from Log BABO1
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1;
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter", callaza_a_sSeries);
                        this.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch { }
                // The exception text is shown only after the cleanup, and the method returns
                // false.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return callaza_l_bRET;
        }
        #endregion

        #region CALLAZA_m_CreateFile_Gemini_T
        /// <summary>
        /// Writes the Gemini layout: one fixed-width line per body row with no header or footer
        /// lines, in ASCII. Each line is passed through CALLAZA_m_PrekodujRetazec before writing.
        /// Any character above 127 still left after that is written as '?'. Returns true only when
        /// the file was written and made read-only.
        /// </summary>
        private bool CALLAZA_m_CreateFile_Gemini_T(
            string callaza_a_sStrOut,
            string callaza_a_sPathOut,
            string callaza_a_sFileName,
            string callaza_a_sExt,
            int callaza_a_iLength,
            string callaza_a_sPayMethCod,
            bool callaza_a_bGroupPayments,
            string callaza_a_sSeries,
            out string callaza_a_sOutputFile)
        {
            bool callaza_l_bRET = false;
            // Set at once so every early return leaves an empty output path.
            callaza_a_sOutputFile = "";
            // Stays null until the file is opened, which tells the catch whether a partial file
            // must be deleted.
            StreamWriter callaza_l_sw = null;
            string callaza_l_sSQL;
            try
            {
                int callaza_l_iRow = 0;
                string callaza_l_sRow;
                string callaza_l_sTmp;
                string callaza_l_sHeader;

                string callaza_l_sDueDate;

                // This layout uses only the body query; there is no footer table.
                System.Data.DataTable callaza_l_dtBody = new System.Data.DataTable();

                // Both branches differ only in the Grouped flag "1" or "0".
                if (callaza_a_bGroupPayments)
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "1");
                    callaza_l_dtBody = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }
                else
                {
                    callaza_l_sSQL = callaza_i_sSelectPLPR_01.Replace("callaza_parameter(Series)", callaza_a_sSeries);
                    callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Grouped)", "0");
                    callaza_l_dtBody = CALLAZA_m_GetDataTable(callaza_l_sSQL);
                }

                // kontrola udajov na pripadne chyby
                if ((callaza_l_dtBody != null)
                  && (callaza_l_dtBody.Rows.Count == 1)
                  && (callaza_l_dtBody.Columns.Count == 1)
                  && (callaza_l_dtBody.Columns[0].ColumnName == "ERR"))
                {
                    // Same ERR convention as the KM writer: the message id is resolved and shown,
                    // and the method returns false before any file name is reserved.
                    string callaza_l_sErrorMsgId;
                    callaza_l_sErrorMsgId = callaza_l_dtBody.Rows[0][0].ToString();
                    // epxanduj premennej
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, "CALLAZA_SP", callaza_l_sErrorMsgId);
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    // sprava chybove hlasenie
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                    return callaza_l_bRET;
                }

                // Returns false without a file when no file name can be obtained.
                // callaza_a_sFileName is replaced by the generated name.
                if (false == CALLAZA_m_GetNextFileNameDB(callaza_a_sStrOut,
                                                     callaza_a_sPathOut,
                                                     callaza_a_sFileName,
                                                     callaza_a_sExt,
                                                     callaza_a_iLength,
                                                     callaza_a_sSeries,
                                                     out callaza_a_sFileName))
                {
                    return callaza_l_bRET;
                }
                string callaza_l_sCreateDate;
                // The generated name must be at least callaza_a_iLength long, or Substring throws
                // and the catch path runs.
                callaza_l_sCreateDate = callaza_a_sFileName.Substring(callaza_a_sFileName.Length - callaza_a_iLength);

                // otvor output file
                callaza_l_sw = new StreamWriter(callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt, false, System.Text.Encoding.ASCII);
                // vrat out parameter
                callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt;
                // zisti myBankInfo
                Hashtable callaza_l_htMyBankInfo = CALLAZA_m_GetMyBankInfo(callaza_a_sPayMethCod, false);

                // The PrintingHeader value fills a 20-character field in every line.
                callaza_l_sHeader = "";
                CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sHeader);

                // The counter is raised before use, so the first line gets 1.
                foreach (DataRow callaza_l_drBody in callaza_l_dtBody.Rows)
                {
                    // zvys inkrement zaznamu
                    callaza_l_iRow = callaza_l_iRow + 1;
                    // zisti bp info
                    Hashtable callaza_l_htBPInfo = CALLAZA_m_GetBPInfo(callaza_l_drBody["CardCode"].ToString());
                    // Both lookups are repeated for every body row.
                    Hashtable callaza_l_htBPBankInfo = CALLAZA_m_GetBPBankInfo(callaza_l_drBody);

                    // The counter, passed through CALLAZA_m_DoplnNaPocetZnakov with 6, starts the
                    // line and is followed by the literal "11".
                    callaza_l_sTmp = CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iRow, 6);
                    callaza_l_sRow = callaza_l_sTmp;
                    callaza_l_sRow = callaza_l_sRow + "11";
                    callaza_l_sTmp = CALLAZA_m_GetCurrentDateForSQL(false);
                    // Order here is characters 3–4, 5–6 and 7–8, so "12345678" becomes "345678",
                    // the reverse of the KM header date.
                    callaza_l_sTmp = callaza_l_sTmp.Substring(2,2) + callaza_l_sTmp.Substring(4,2) + callaza_l_sTmp.Substring(6,2);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    // Our bank code is zero-padded to 4 and cut to 4, followed by three spaces.
                    callaza_l_sTmp = callaza_l_htMyBankInfo["bankcode"].ToString().PadLeft(4,'0').Substring(0,4);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp + "   ";
                    // The partner bank code is padded on the right with spaces and cut to exactly
                    // 7 characters.
                    callaza_l_sTmp = CALLAZA_m_GetPureBankCode(callaza_l_drBody["BankCode"].ToString()).PadRight(7,' ').Substring(0,7);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;                    
                    callaza_l_sTmp = CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_drBody["Amount"].ToString()), 2, false).Replace(".", "");
                    // Amount in hundredths, zero-padded to 15 but not cut, so "1234.50" becomes
                    // "000000000123450" and an amount longer than 15 digits widens the line.
                    callaza_l_sTmp = callaza_l_sTmp.PadLeft(15,'0');
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    callaza_l_sDueDate  = callaza_l_drBody["DueDate"].ToString();
                    // DueDate must be at least 8 characters and is reordered like the date above.
                    callaza_l_sTmp = callaza_l_sDueDate.Substring(2,2) + callaza_l_sDueDate.Substring(4,2) + callaza_l_sDueDate.Substring(6,2);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;

                    // ConsSym takes 10 zero-padded characters here, where the KM layout uses 4.
                    callaza_l_sTmp = callaza_l_drBody["ConsSym"].ToString().PadLeft(10,'0').Substring(0,10);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    // variabilny symbol tu nikdy nemoze byt prazdny, pretoze bol vygenerovany
                    if (callaza_l_drBody["Avizo"].ToString()!="")
                    {
                        // Avizo wins over VarSym when it is not empty; either becomes exactly 10
                        // characters.
                        callaza_l_sTmp = callaza_l_drBody["Avizo"].ToString().PadLeft(10,'0').Substring(0,10);
                    } else {
                        callaza_l_sTmp = callaza_l_drBody["VarSym"].ToString().PadLeft(10,'0').Substring(0,10);
                    }
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    callaza_l_sTmp = callaza_l_drBody["SpecSym"].ToString().PadLeft(10,'0').Substring(0,10);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    
                    // Both accounts are split into a 6-character prefix and a 10-character number,
                    // ours first, each zero-padded on the left and cut from the left.
                    callaza_l_sTmp = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_htMyBankInfo["account"].ToString()).PadLeft(6,'0').Substring(0,6);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    callaza_l_sTmp = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_htMyBankInfo["account"].ToString()).PadLeft(10,'0').Substring(0,10);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    callaza_l_sTmp = CALLAZA_m_GetPrefixOnlyFromAccount(callaza_l_drBody["Account"].ToString()).PadLeft(6,'0').Substring(0,6);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    callaza_l_sTmp = CALLAZA_m_GetAccountOnlyFromAccount(callaza_l_drBody["Account"].ToString()).PadLeft(10,'0').Substring(0,10);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    // DocNum is space-padded and cut to exactly 140 characters.
                    callaza_l_sTmp = callaza_l_drBody["DocNum"].ToString().PadRight(140, ' ').Substring(0, 140);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    
                    callaza_l_sTmp = callaza_l_sHeader.PadRight(20,' ').Substring(0,20);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    
                    // With BNBU "Y" the name comes from the partner's bank account name, otherwise
                    // from CardName; it is cut to 20 characters without trimming.
                    if (callaza_l_htBPInfo["BNBU"].ToString().ToUpper() == "Y")
                    {
                        callaza_l_sTmp = callaza_l_htBPBankInfo["acctname"].ToString().PadRight(20,' ').Substring(0,20);
                    }
                    else
                    {
                        callaza_l_sTmp = callaza_l_drBody["CardName"].ToString().PadRight(20,' ').Substring(0,20);
                    }
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    // Two fixed fields of ten zeros each.
                    callaza_l_sTmp = "".PadLeft(10,'0').Substring(0,10);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    callaza_l_sTmp = "".PadLeft(10,'0').Substring(0,10);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    
                    // Pozn fills 140 characters, followed by a further 140 blanks; before
                    // recoding, the fields after the counter total 585 characters when the amount
                    // fits in 15 digits.
                    callaza_l_sTmp = callaza_l_drBody["Pozn"].ToString().PadRight(140, ' ').Substring(0, 140);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;
                    callaza_l_sTmp = "".PadRight(140,' ').Substring(0,140);
                    callaza_l_sRow = callaza_l_sRow + callaza_l_sTmp;

                    // The whole line is recoded at once, after every field has been padded to its
                    // width.
                    callaza_l_sRow = CALLAZA_m_PrekodujRetazec(callaza_l_sRow, "", false);

                    callaza_l_sw.WriteLine(callaza_l_sRow);
                }

                // kompletizuj output file a zavri
                callaza_l_sw.Flush();
                // The writer is closed before the attributes change; once read-only, reopening the
                // file for writing fails.
                callaza_l_sw.Close();
                // nastav readonly na output file
                System.IO.File.SetAttributes(callaza_a_sOutputFile, FileAttributes.ReadOnly | FileAttributes.Archive);
                // vrat vystup
                callaza_l_bRET = true;
            }
            catch (Exception ex)
            {
                // The partial file is deleted using the generated name, and the out path is set to
                // that path; when the writer was never opened, no file is deleted and the out path
                // stays empty.
                if (callaza_l_sw != null)
                {
                    try
                    {
                        callaza_l_sw.Close();
                        // zmaz chybny output file
                        System.IO.File.Delete(callaza_a_sOutputFile = callaza_a_sPathOut + callaza_a_sFileName + callaza_a_sExt);
                    }
                    catch { }
                }
                // zmaz dane z logov
                try
                {
                    // An empty series skips the BABO1 delete.
                    if (callaza_a_sSeries != "")
                    {
                        // delete from Log BABO1
                        callaza_l_sSQL = callaza_i_sSelectDeleteBABO1;
                        callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter", callaza_a_sSeries);
                        this.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL);
                    }
                }
                catch { }
                // The exception text is shown only after the cleanup, and the method returns
                // false.
                CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            return callaza_l_bRET;
        }
        #endregion

    }
}
