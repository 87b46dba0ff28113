/*
 * Loads an add-on's code-list XML file and writes its rows into the add-on's own user tables,
 * reporting progress through events and results to the upgrade log. Both public methods read the
 * file through CALLAZA_m_ReadCodeList and keep only the SubCodeList entries that
 * CALLAZA_m_IsOwnTable accepts. The delete method removes the marked rows with SQL through a
 * recordset. The insert method adds or updates each Record through CALLAZA_Record. Both check the
 * inherited stop flag and return false on the first cancel or error, and true when there is no
 * file.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

using CALLAZA.Base.UpgradeLog;

namespace CALLAZA.Base
{
    /// <summary>
    /// Progress of the deletion of code lists.
    /// </summary>
    public class CALLAZA_DeletingEventArgs : EventArgs
    {
        /// <summary>
        /// The maximum is the caller's counter limit, passed through unchanged.
        /// </summary>
        public int CALLAZA_p_DeletingProgressMaxValue { get; set; }
        public int CALLAZA_p_DeletingProgressCurrentValue { get; set; }
        public string CALLAZA_p_DeletingCurrentObject { get; set; }
        public string CALLAZA_p_DeletingCurrentMessage { get; set; }
    }

    public delegate void callaza_DeletingEventHandler(object sender, CALLAZA_DeletingEventArgs e);
}

namespace CALLAZA.Base.CodeListSql
{
    /// <summary>
    /// Progress of the filling of code lists.
    /// </summary>
    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        /// <summary>
        /// The maximum and current values run across all tables; TableRowsCount and TableCurrentRow
        /// count within the table being filled.
        /// </summary>
        public int CALLAZA_p_InsertingProgressMaxValue { get; set; }
        public int CALLAZA_p_InsertingProgressCurrentValue { get; set; }
        public string CALLAZA_p_InsertingCurrentObject { get; set; }
        public string CALLAZA_p_InsertingCurrentMessage { get; set; }
        public int CALLAZA_p_InsertingTableRowsCount { get; set; }
        public int CALLAZA_p_InsertingTableCurrentRow { get; set; }
    }

    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);

    /// <summary>
    /// Fills the user tables of an add-on with the rows of its code-list file (CL_XML, read with
    /// its schema CL_XSD):
    ///   &lt;CodeLists&gt;
    ///     &lt;CodeList CLC="SK" Version="1"/&gt;
    ///     &lt;SubCodeList SboTable="CALLAZA_BVV" Records="2"&gt;
    ///       &lt;Record Code="01" Name="..." U_CALLAZA_CALLAZA="CALLAZA" U_CALLAZA_X="..."/&gt;
    ///     &lt;/SubCodeList&gt;
    ///   &lt;/CodeLists&gt;
    /// Only the tables whose name holds the add-on's prefix are filled. The code-list rows carry a
    /// mark column (e.g. U_CALLAZA_CALLAZA = 'CALLAZA'); deleting removes the marked rows only, so
    /// the user's own rows stay. A table without the mark column (e.g. the valid values) keeps its
    /// rows; its code-list rows are added or updated by their Code.
    /// </summary>
    public class CALLAZA_CodeListSQL : CALLAZA.Base.CALLAZA_GenProcess
    {
        /// <summary>
        /// The add-on supplies the table prefixes and the log context, and the company runs every
        /// query and record write.
        /// </summary>
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        private SAPbobsCOM.Company callaza_i_sboCompany;
        private StreamWriter callaza_i_swLog;

        /// <summary>
        /// Raised once per record while inserting and once per own table while deleting; both may
        /// be null when nobody subscribes.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;
        public event CALLAZA.Base.callaza_DeletingEventHandler callaza_Deleting;

        public CALLAZA_CodeListSQL(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, SAPbobsCOM.Company callaza_a_sboCompany, ref StreamWriter callaza_a_swLog)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sboCompany = callaza_a_sboCompany;
            callaza_i_swLog = callaza_a_swLog;
        }


        private void CALLAZA_m_Log(string callaza_a_sObject, string callaza_a_sResult)
        {
            // Object and result are joined by a tab and aligned to the inherited message width, 50
            // by default.
            CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, CALLAZA_p_ProcessMessageWidth, callaza_a_sObject + "\t" + callaza_a_sResult, "\t");
        }

        /// <summary>
        /// The sub code lists of the file that belong to the add-on (null when there is no file).
        /// </summary>
        private DataSet CALLAZA_m_ReadCodeList(Hashtable callaza_a_htTemp)
        {
            // Convert.ToString gives "" for a missing key, so an absent CL_XML entry counts as no
            // file.
            string callaza_l_sXml = Convert.ToString(callaza_a_htTemp["CL_XML"]);
            string callaza_l_sXsd = Convert.ToString(callaza_a_htTemp["CL_XSD"]);
            if (callaza_l_sXml == "" || !File.Exists(callaza_l_sXml))
            {
                return null;
            }
            DataSet callaza_l_ds = new DataSet();
            // Without the schema, ReadXml infers the tables and relations from the file itself.
            if (callaza_l_sXsd != "" && File.Exists(callaza_l_sXsd))
            {
                callaza_l_ds.ReadXmlSchema(callaza_l_sXsd);
            }
            callaza_l_ds.ReadXml(callaza_l_sXml);
            // A file without SubCodeList elements is treated like a missing file, so both callers
            // report success and do nothing.
            return callaza_l_ds.Tables.Contains("SubCodeList") ? callaza_l_ds : null;
        }

        private bool CALLAZA_m_IsOwnTable(string callaza_a_sTable)
        {
            // The prefix may occur anywhere in the name. The second namespace is tested only when
            // non-empty, because IndexOf of "" returns 0 and would accept every table.
            return callaza_a_sTable.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace, StringComparison.Ordinal) >= 0
                || (callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2 != "" && callaza_a_sTable.IndexOf(callaza_i_clsAddOn.CALLAZA_p_PrefixNamespace2, StringComparison.Ordinal) >= 0);
        }

        /// <summary>
        /// Deletes the rows marked by callaza_a_sField = callaza_a_sValue from the add-on's code-list
        /// tables.
        /// </summary>
        public bool CALLAZA_m_DeleteCodeListFromSQL(Hashtable callaza_a_htTemp, string callaza_a_sField, string callaza_a_sValue, int callaza_a_iMaxCounter, out int callaza_a_iIncrementCount)
        {
            callaza_a_iIncrementCount = 0;
            DataSet callaza_l_ds = CALLAZA_m_ReadCodeList(callaza_a_htTemp);
            if (callaza_l_ds == null)
            {
                return true;
            }
            // One recordset is reused for the field check and the delete of every table.
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            foreach (DataRow callaza_l_drSub in callaza_l_ds.Tables["SubCodeList"].Rows)
            {
                string callaza_l_sTable = callaza_l_drSub["SboTable"].ToString();
                if (!CALLAZA_m_IsOwnTable(callaza_l_sTable))
                {
                    continue;
                }
                // Cancelling logs the current table as cancelled; deletions already done in
                // earlier tables stay.
                if (CALLAZA_p_Storno)
                {
                    CALLAZA_m_Log(callaza_l_sTable, CALLAZA_p_GenStorno);
                    return false;
                }
                if (callaza_Deleting != null)
                {
                    callaza_Deleting(this, new CALLAZA.Base.CALLAZA_DeletingEventArgs { CALLAZA_p_DeletingProgressMaxValue = callaza_a_iMaxCounter, CALLAZA_p_DeletingProgressCurrentValue = callaza_a_iIncrementCount, CALLAZA_p_DeletingCurrentObject = callaza_l_sTable, CALLAZA_p_DeletingCurrentMessage = "" });
                }
                try
                {
                    // CUFD lists user fields by table ("@" plus the name) and alias without "U_".
                    // For example, field U_CALLAZA_CALLAZA on CALLAZA_BVV is looked up as
                    // "@CALLAZA_BVV" / "CALLAZA_CALLAZA". A field shorter than two characters
                    // throws here and is logged as an error.
                    callaza_l_rs.DoQuery("SELECT 1 FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", "@" + callaza_l_sTable.TrimStart('@'), callaza_a_sField.Replace("\"", "").Substring(2));
                    if (callaza_l_rs.RecordCount == 0)
                    {
                        // A table without the mark column is skipped, so none of its rows are
                        // deleted.
                        continue;
                    }
                    // The table and column names are concatenated with quotes stripped; only the
                    // mark value goes in as a parameter.
                    callaza_l_rs.DoQuery("DELETE FROM \"@" + callaza_l_sTable.TrimStart('@') + "\" WHERE \"" + callaza_a_sField.Replace("\"", "") + "\" = @p0", callaza_a_sValue);
                    CALLAZA_m_Log("DELETE @" + callaza_l_sTable.TrimStart('@'), CALLAZA_p_GenOK);
                }
                catch (Exception callaza_l_e)
                {
                    // The first failing table is logged as an error, and the method stops without
                    // touching later tables.
                    CALLAZA_m_Log("DELETE @" + callaza_l_sTable.TrimStart('@'), CALLAZA_p_GenChyba);
                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_l_e.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds the records of the add-on's code-list tables.
        /// </summary>
        public bool CALLAZA_m_InsertCodeListToSQL(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, out int callaza_a_iIncrementCount)
        {
            callaza_a_iIncrementCount = 0;
            DataSet callaza_l_ds = CALLAZA_m_ReadCodeList(callaza_a_htTemp);
            if (callaza_l_ds == null)
            {
                return true;
            }
            foreach (DataRow callaza_l_drSub in callaza_l_ds.Tables["SubCodeList"].Rows)
            {
                // The '@' is stripped here, and the log adds it back when it names the table.
                string callaza_l_sTable = callaza_l_drSub["SboTable"].ToString().TrimStart('@');
                if (!CALLAZA_m_IsOwnTable(callaza_l_sTable))
                {
                    continue;
                }
                // The counter grows once per table and once per record. With tables of 2 and 3
                // records it ends at 1+2+1+3 = 7.
                callaza_a_iIncrementCount++;
                // The schema-inferred relation between nested elements is named Parent_Child. A
                // table with no Record elements yields no rows and is still logged OK with "(0)".
                DataRow[] callaza_l_adrRecords = callaza_l_ds.Relations.Contains("SubCodeList_Record") ? callaza_l_drSub.GetChildRows("SubCodeList_Record") : new DataRow[0];
                int callaza_l_iRow = 0;
                foreach (DataRow callaza_l_drRecord in callaza_l_adrRecords)
                {
                    // The stop flag is checked before every record, and records written before a
                    // cancel stay in the table.
                    if (CALLAZA_p_Storno)
                    {
                        CALLAZA_m_Log(callaza_l_sTable, CALLAZA_p_GenStorno);
                        return false;
                    }
                    callaza_l_iRow++;
                    callaza_a_iIncrementCount++;
                    if (callaza_Inserting != null)
                    {
                        callaza_Inserting(this, new CALLAZA_InsertingEventArgs { CALLAZA_p_InsertingProgressMaxValue = callaza_a_iMaxCounter, CALLAZA_p_InsertingProgressCurrentValue = callaza_a_iIncrementCount, CALLAZA_p_InsertingCurrentObject = callaza_l_sTable, CALLAZA_p_InsertingCurrentMessage = "", CALLAZA_p_InsertingTableRowsCount = callaza_l_adrRecords.Length, CALLAZA_p_InsertingTableCurrentRow = callaza_l_iRow });
                    }
                    CALLAZA.Base.Record.CALLAZA_Record callaza_l_clsRecord = new CALLAZA.Base.Record.CALLAZA_Record(callaza_i_sboCompany, callaza_l_sTable);
                    foreach (DataColumn callaza_l_dc in callaza_l_drRecord.Table.Columns)
                    {
                        // Attributes missing from a row are null and are skipped. Hidden columns
                        // are skipped too, such as the key columns that inference adds to link
                        // records to their SubCodeList. Only Code, Name and U_ columns are copied;
                        // others are ignored.
                        if (callaza_l_drRecord.IsNull(callaza_l_dc) || callaza_l_dc.ColumnMapping == MappingType.Hidden)
                        {
                            continue;
                        }
                        if (callaza_l_dc.ColumnName == "Code") callaza_l_clsRecord.CALLAZA_p_Code = callaza_l_drRecord[callaza_l_dc].ToString();
                        else if (callaza_l_dc.ColumnName == "Name") callaza_l_clsRecord.CALLAZA_p_Name = callaza_l_drRecord[callaza_l_dc].ToString();
                        else if (callaza_l_dc.ColumnName.StartsWith("U_")) callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue(callaza_l_dc.ColumnName, callaza_l_drRecord[callaza_l_dc].ToString());
                    }
                    CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_AddOrUpdate();
                    if (callaza_l_clsResult.CALLAZA_p_IsError)
                    {
                        // The log names the table and the failing record's Code, and the detail
                        // goes to the error log; the records already written stay.
                        CALLAZA_m_Log("@" + callaza_l_sTable + " " + callaza_l_clsRecord.CALLAZA_p_Code, CALLAZA_p_GenChyba);
                        CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_l_clsResult.CALLAZA_p_ErrorDescription);
                        return false;
                    }
                }
                // On success the log shows the row count, for example "@CALLAZA_BVV (2)".
                CALLAZA_m_Log("@" + callaza_l_sTable + " (" + callaza_l_iRow + ")", CALLAZA_p_GenOK);
            }
            return true;
        }
    }
}
