/*
 * Creates an add-on's database objects in the company from resource DataSets kept in a Hashtable
 * under the keys COMPANY_DS, SP_DS, OB_DS and UP_DS, with one public step per key. Each step walks
 * its rows in order and checks the inherited CALLAZA_p_Storno flag before every row. It raises
 * callaza_Inserting with a running count against the caller's maximum and writes aligned log lines
 * through the shared StreamWriter. Tables, fields and user-defined objects that already exist are
 * logged with CALLAZA_p_Exist and not made again. The first failure is logged with its error text
 * and ends the step with false, while a missing DataSet or table makes a step return true without
 * work.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

using CALLAZA.Base.UpgradeLog;

namespace CALLAZA.Base.DBGenerSql
{
    /// <summary>
    /// Progress of a generation step.
    /// </summary>
    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        /// <summary>
        /// Upper bound of the progress, passed through unchanged from the step's
        /// callaza_a_iMaxCounter argument.
        /// </summary>
        public int CALLAZA_p_InsertingProgressMaxValue { get; set; }
        /// <summary>
        /// One-based count of the objects handled so far in the current step, including those that
        /// already existed.
        /// </summary>
        public int CALLAZA_p_InsertingProgressCurrentValue { get; set; }
        public string CALLAZA_p_InsertingCurrentObject { get; set; }
        /// <summary>
        /// Extra text: only the permission step fills it, with the permission's name, and the other
        /// steps pass an empty string.
        /// </summary>
        public string CALLAZA_p_InsertingCurrentMessage { get; set; }
    }

    /// <summary>
    /// Signature of callaza_Inserting; the sender is the generating CALLAZA_DBGenerSQL.
    /// </summary>
    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);

    /// <summary>
    /// Makes an add-on's database objects from its resources through the data API's metadata
    /// objects: user tables and fields (company resource, see CALLAZA_AddOn.CALLAZA_m_TestCompany),
    /// stored procedures (SP resource: tables procedure, function, index with columns name and
    /// text, the statement that makes the object), user-defined objects (OB resource: table Object
    /// with code, name, table, type = boud_MasterData | boud_Document, childtables and
    /// findcolumns as ';' lists) and permissions (UP resource: table Permission with id, name and
    /// an optional default grant 1/2/3 for every user). Each step logs its objects and reports its
    /// progress; CALLAZA_p_Storno stops it.
    /// </summary>
    public class CALLAZA_DBGenerSQL : CALLAZA.Base.CALLAZA_GenProcess
    {
        /// <summary>
        /// Add-on handed to the log helpers with every line written.
        /// </summary>
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Company whose metadata objects and recordsets make and query every object here.
        /// </summary>
        private SAPbobsCOM.Company callaza_i_sboCompany;
        /// <summary>
        /// Log writer shared with the caller; every step appends to it and no code here closes it.
        /// </summary>
        private StreamWriter callaza_i_swLog;

        /// <summary>
        /// Raised before each table, field, statement, object or permission is handled.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// The writer comes in by ref, but only its current reference is stored, so if the caller
        /// later assigns a new writer to its variable, this instance keeps the old one.
        /// </summary>
        public CALLAZA_DBGenerSQL(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, SAPbobsCOM.Company callaza_a_sboCompany, ref StreamWriter callaza_a_swLog)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sboCompany = callaza_a_sboCompany;
            callaza_i_swLog = callaza_a_swLog;
            // Default result words for the log, which the caller can replace through the
            // properties before a step runs.
            CALLAZA_p_Exist = "EXIST";
            CALLAZA_p_ModOK = "MODIFIED";
            CALLAZA_p_NotModOK = "NOT MODIFIED";
        }

        public string CALLAZA_p_Exist { get; set; }
        public string CALLAZA_p_ModOK { get; set; }
        public string CALLAZA_p_NotModOK { get; set; }

        /// <summary>
        /// The id of a table for the metadata: "@name" for a user table, the name itself for a
        /// table of the client (type "system" in the company resource).
        /// </summary>
        public static string CALLAZA_m_TableID(DataRow callaza_a_drTable)
        {
            string callaza_l_sName = callaza_a_drTable["name"].ToString();
            // A resource without a type column counts every table as a user table. Example: name
            // ORDERS with type "system" gives "ORDERS"; with type "bott_Document", or with no type
            // column, it gives "@ORDERS".
            bool callaza_l_bSystem = callaza_a_drTable.Table.Columns.Contains("type") && callaza_a_drTable["type"].ToString() == "system";
            return callaza_l_bSystem ? callaza_l_sName : "@" + callaza_l_sName;
        }

        private void CALLAZA_m_Progress(int callaza_a_iMax, int callaza_a_iCurrent, string callaza_a_sObject, string callaza_a_sMessage)
        {
            // Raised only when a handler is attached, so a step runs the same with no listener.
            if (callaza_Inserting != null)
            {
                callaza_Inserting(this, new CALLAZA_InsertingEventArgs { CALLAZA_p_InsertingProgressMaxValue = callaza_a_iMax, CALLAZA_p_InsertingProgressCurrentValue = callaza_a_iCurrent, CALLAZA_p_InsertingCurrentObject = callaza_a_sObject, CALLAZA_p_InsertingCurrentMessage = callaza_a_sMessage });
            }
        }

        private void CALLAZA_m_Log(string callaza_a_sObject, string callaza_a_sResult)
        {
            // Object and result are joined by a tab, and the base class's message width lines them
            // up in columns.
            CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsAddOn, CALLAZA_p_ProcessMessageWidth, callaza_a_sObject + "\t" + callaza_a_sResult, "\t");
        }

        private string CALLAZA_m_LastError()
        {
            int callaza_l_iCode;
            string callaza_l_sMsg;
            // Reads the code and message of the company's last error as "code message"; it is
            // called right after a failed Add, so the error read belongs to that Add.
            callaza_i_sboCompany.GetLastError(out callaza_l_iCode, out callaza_l_sMsg);
            return callaza_l_iCode + " " + callaza_l_sMsg;
        }

        private static string CALLAZA_m_Text(DataRow callaza_a_dr, string callaza_a_sColumn)
        {
            // Gives "" both for a column the resource lacks and for DBNull, so optional columns
            // need no checks by the steps.
            return callaza_a_dr.Table.Columns.Contains(callaza_a_sColumn) && !callaza_a_dr.IsNull(callaza_a_sColumn) ? callaza_a_dr[callaza_a_sColumn].ToString() : "";
        }

        private static T CALLAZA_m_Enum<T>(string callaza_a_sValue, T callaza_a_Default) where T : struct
        {
            T callaza_l_value;
            // Text that does not parse, "" included, falls back to the default; matching is
            // case-sensitive, so "db_Alpha" is taken while "DB_ALPHA" gives the default.
            return Enum.TryParse<T>(callaza_a_sValue, out callaza_l_value) ? callaza_l_value : callaza_a_Default;
        }

        /// <summary>
        /// Makes the user tables and fields of the company resource (COMPANY_DS) that the company
        /// does not have yet.
        /// </summary>
        public bool CALLAZA_m_DBGenerCompany(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, out int callaza_a_iIncrementCount)
        {
            // The count grows by one per table and one per field: two tables with three fields
            // each end at 8.
            callaza_a_iIncrementCount = 0;
            DataSet callaza_l_ds = callaza_a_htTemp["COMPANY_DS"] as DataSet;
            // No resource, or one without a Table table, is not an error: the step succeeds with a
            // count of 0.
            if (callaza_l_ds == null || !callaza_l_ds.Tables.Contains("Table"))
            {
                return true;
            }
            // One recordset is reused for the existence query of every field.
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            foreach (DataRow callaza_l_drTable in callaza_l_ds.Tables["Table"].Rows)
            {
                // Cancel is checked before each table and again before each field; the name logged
                // is that of the object not yet handled.
                if (CALLAZA_p_Storno)
                {
                    CALLAZA_m_Log(callaza_l_drTable["name"].ToString(), CALLAZA_p_GenStorno);
                    return false;
                }
                string callaza_l_sName = callaza_l_drTable["name"].ToString();
                string callaza_l_sTableID = CALLAZA_m_TableID(callaza_l_drTable);
                // The count rises before any work, so existing objects move the progress too.
                callaza_a_iIncrementCount++;
                CALLAZA_m_Progress(callaza_a_iMaxCounter, callaza_a_iIncrementCount, callaza_l_sName, "");
                // Only user tables are made; for a system table the step goes straight on to its
                // fields.
                if (callaza_l_sTableID.StartsWith("@"))
                {
                    SAPbobsCOM.UserTablesMD callaza_l_md = (SAPbobsCOM.UserTablesMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
                    // The key is the bare name; the "@" appears only in the id used for the log
                    // and the fields.
                    if (callaza_l_md.GetByKey(callaza_l_sName))
                    {
                        CALLAZA_m_Log(callaza_l_sTableID, CALLAZA_p_Exist);
                    }
                    else
                    {
                        callaza_l_md.TableName = callaza_l_sName;
                        callaza_l_md.TableDescription = CALLAZA_m_Text(callaza_l_drTable, "description");
                        // The same type column also decides system versus user in
                        // CALLAZA_m_TableID; any text that is not a table type name gives
                        // bott_NoObject.
                        callaza_l_md.TableType = CALLAZA_m_Enum(CALLAZA_m_Text(callaza_l_drTable, "type"), SAPbobsCOM.BoUTBTableType.bott_NoObject);
                        // A non-zero result from Add is a failure: the table is logged, the
                        // company's error text follows, and the step stops, while tables and
                        // fields made before it stay made.
                        if (callaza_l_md.Add() != 0)
                        {
                            CALLAZA_m_Log(callaza_l_sTableID, CALLAZA_p_GenChyba);
                            CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, CALLAZA_m_LastError());
                            return false;
                        }
                        CALLAZA_m_Log(callaza_l_sTableID, CALLAZA_p_GenOK);
                    }
                }
                // Without the Table_Column relation the resource has no fields, so only the tables
                // are handled.
                if (!callaza_l_ds.Relations.Contains("Table_Column"))
                {
                    continue;
                }
                foreach (DataRow callaza_l_drColumn in callaza_l_drTable.GetChildRows("Table_Column"))
                {
                    if (CALLAZA_p_Storno)
                    {
                        CALLAZA_m_Log(callaza_l_sTableID, CALLAZA_p_GenStorno);
                        return false;
                    }
                    string callaza_l_sColumn = callaza_l_drColumn["name"].ToString();
                    callaza_a_iIncrementCount++;
                    CALLAZA_m_Progress(callaza_a_iMaxCounter, callaza_a_iIncrementCount, callaza_l_sTableID + ".U_" + callaza_l_sColumn, "");
                    // A field exists when CUFD has a row for the table id (with "@" for a user
                    // table) and the bare column name, without the U_ prefix used in the log.
                    callaza_l_rs.DoQuery("SELECT 1 FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", callaza_l_sTableID, callaza_l_sColumn);
                    if (callaza_l_rs.RecordCount > 0)
                    {
                        CALLAZA_m_Log(callaza_l_sTableID + ".U_" + callaza_l_sColumn, CALLAZA_p_Exist);
                        continue;
                    }
                    // A new metadata object for each field, so no setting carries over from the
                    // previous field.
                    SAPbobsCOM.UserFieldsMD callaza_l_fmd = (SAPbobsCOM.UserFieldsMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                    callaza_l_fmd.TableName = callaza_l_sTableID;
                    callaza_l_fmd.Name = callaza_l_sColumn;
                    callaza_l_fmd.Description = CALLAZA_m_Text(callaza_l_drColumn, "description");
                    callaza_l_fmd.Type = CALLAZA_m_Enum(CALLAZA_m_Text(callaza_l_drColumn, "type"), SAPbobsCOM.BoFieldTypes.db_Alpha);
                    callaza_l_fmd.SubType = CALLAZA_m_Enum(CALLAZA_m_Text(callaza_l_drColumn, "subtype"), SAPbobsCOM.BoFldSubTypes.st_None);
                    int callaza_l_iSize;
                    // EditSize is set only when size parses as an integer; a missing or
                    // non-numeric size leaves it as the metadata object has it.
                    if (int.TryParse(CALLAZA_m_Text(callaza_l_drColumn, "size"), out callaza_l_iSize))
                    {
                        callaza_l_fmd.EditSize = callaza_l_iSize;
                    }
                    callaza_l_fmd.DefaultValue = CALLAZA_m_Text(callaza_l_drColumn, "default");
                    // Only the exact text "Y" makes the field mandatory; "y", "yes" or an empty
                    // value give tNO.
                    callaza_l_fmd.Mandatory = CALLAZA_m_Text(callaza_l_drColumn, "mandatory") == "Y" ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                    callaza_l_fmd.LinkedTable = CALLAZA_m_Text(callaza_l_drColumn, "linkedtable");
                    // Each child row of Column_ValidValue becomes one valid value: Value and
                    // Description are set, and Add appends them before the next row.
                    if (callaza_l_ds.Relations.Contains("Column_ValidValue"))
                    {
                        foreach (DataRow callaza_l_drValue in callaza_l_drColumn.GetChildRows("Column_ValidValue"))
                        {
                            callaza_l_fmd.ValidValues.Value = CALLAZA_m_Text(callaza_l_drValue, "value");
                            callaza_l_fmd.ValidValues.Description = CALLAZA_m_Text(callaza_l_drValue, "description");
                            callaza_l_fmd.ValidValues.Add();
                        }
                    }
                    // On failure the step stops at this field, and later fields and tables of the
                    // resource are not tried.
                    if (callaza_l_fmd.Add() != 0)
                    {
                        CALLAZA_m_Log(callaza_l_sTableID + ".U_" + callaza_l_sColumn, CALLAZA_p_GenChyba);
                        CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, CALLAZA_m_LastError());
                        return false;
                    }
                    CALLAZA_m_Log(callaza_l_sTableID + ".U_" + callaza_l_sColumn, CALLAZA_p_GenOK);
                }
            }
            return true;
        }

        /// <summary>
        /// Makes the stored procedures, functions and indexes of the SP resource (SP_DS): each row's
        /// text is run. The statement that failed is given back.
        /// </summary>
        public bool CALLAZA_m_DBGenerStoredProcedures(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, out int callaza_a_iIncrementCount, out string callaza_a_sSQLQuery)
        {
            // The statement text is handed back so the caller can show which one failed.
            callaza_a_iIncrementCount = 0;
            callaza_a_sSQLQuery = "";
            DataSet callaza_l_ds = callaza_a_htTemp["SP_DS"] as DataSet;
            if (callaza_l_ds == null)
            {
                return true;
            }
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            // Kinds run in this fixed order (functions, procedures, indexes), each in its table's
            // row order; a kind with no table in SP_DS is skipped.
            foreach (string callaza_l_sKind in new string[] { "function", "procedure", "index" })
            {
                if (!callaza_l_ds.Tables.Contains(callaza_l_sKind))
                {
                    continue;
                }
                foreach (DataRow callaza_l_dr in callaza_l_ds.Tables[callaza_l_sKind].Rows)
                {
                    string callaza_l_sName = CALLAZA_m_Text(callaza_l_dr, "name");
                    if (CALLAZA_p_Storno)
                    {
                        CALLAZA_m_Log(callaza_l_sName, CALLAZA_p_GenStorno);
                        return false;
                    }
                    callaza_a_iIncrementCount++;
                    CALLAZA_m_Progress(callaza_a_iMaxCounter, callaza_a_iIncrementCount, callaza_l_sName, "");
                    // Set before running, so after a failure callaza_a_sSQLQuery holds the failing
                    // statement.
                    callaza_a_sSQLQuery = CALLAZA_m_Text(callaza_l_dr, "text");
                    try
                    {
                        // The text is run as it stands; a failure arrives as an exception, which
                        // is logged with its message and ends the step.
                        callaza_l_rs.DoQuery(callaza_a_sSQLQuery);
                        CALLAZA_m_Log(callaza_l_sName, CALLAZA_p_GenOK);
                    }
                    catch (Exception callaza_l_e)
                    {
                        CALLAZA_m_Log(callaza_l_sName, CALLAZA_p_GenChyba);
                        CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_l_e.Message);
                        return false;
                    }
                }
            }
            // Cleared so that a successful run returns an empty statement.
            callaza_a_sSQLQuery = "";
            return true;
        }

        /// <summary>
        /// Makes the user-defined objects of the OB resource (OB_DS) that do not exist yet.
        /// </summary>
        public bool CALLAZA_m_DBGenerObjects(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, out int callaza_a_iIncrementCount)
        {
            callaza_a_iIncrementCount = 0;
            DataSet callaza_l_ds = callaza_a_htTemp["OB_DS"] as DataSet;
            // No OB_DS, or no Object table in it: success with a count of 0.
            if (callaza_l_ds == null || !callaza_l_ds.Tables.Contains("Object"))
            {
                return true;
            }
            foreach (DataRow callaza_l_dr in callaza_l_ds.Tables["Object"].Rows)
            {
                string callaza_l_sCode = CALLAZA_m_Text(callaza_l_dr, "code");
                if (CALLAZA_p_Storno)
                {
                    CALLAZA_m_Log(callaza_l_sCode, CALLAZA_p_GenStorno);
                    return false;
                }
                callaza_a_iIncrementCount++;
                CALLAZA_m_Progress(callaza_a_iMaxCounter, callaza_a_iIncrementCount, callaza_l_sCode, "");
                // A fresh metadata object for each row, used both to look up and to add.
                SAPbobsCOM.UserObjectsMD callaza_l_md = (SAPbobsCOM.UserObjectsMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD);
                // An object with this code that is already there is logged as existing and left
                // unchanged.
                if (callaza_l_md.GetByKey(callaza_l_sCode))
                {
                    CALLAZA_m_Log(callaza_l_sCode, CALLAZA_p_Exist);
                    continue;
                }
                callaza_l_md.Code = callaza_l_sCode;
                callaza_l_md.Name = CALLAZA_m_Text(callaza_l_dr, "name");
                callaza_l_md.TableName = CALLAZA_m_Text(callaza_l_dr, "table");
                // A missing or unknown type makes a master data object.
                callaza_l_md.ObjectType = CALLAZA_m_Enum(CALLAZA_m_Text(callaza_l_dr, "type"), SAPbobsCOM.BoUDOObjType.boud_MasterData);
                // Find and delete are turned on for every object made here, whatever the resource
                // holds.
                callaza_l_md.CanFind = SAPbobsCOM.BoYesNoEnum.tYES;
                callaza_l_md.CanDelete = SAPbobsCOM.BoYesNoEnum.tYES;
                // The list is split on ';', with blank entries dropped and each name trimmed:
                // "LINES; NOTES;;" adds the child tables LINES and NOTES.
                foreach (string callaza_l_sChild in CALLAZA_m_Text(callaza_l_dr, "childtables").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    callaza_l_md.ChildTables.TableName = callaza_l_sChild.Trim();
                    callaza_l_md.ChildTables.Add();
                }
                // The columns offered in find are split the same way.
                foreach (string callaza_l_sColumn in CALLAZA_m_Text(callaza_l_dr, "findcolumns").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    callaza_l_md.FindColumns.ColumnAlias = callaza_l_sColumn.Trim();
                    callaza_l_md.FindColumns.Add();
                }
                // A failed Add stops the step, and objects made earlier stay.
                if (callaza_l_md.Add() != 0)
                {
                    CALLAZA_m_Log(callaza_l_sCode, CALLAZA_p_GenChyba);
                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, CALLAZA_m_LastError());
                    return false;
                }
                CALLAZA_m_Log(callaza_l_sCode, CALLAZA_p_GenOK);
            }
            return true;
        }

        /// <summary>
        /// Registers the permissions of the UP resource (UP_DS): a permission with a default grant
        /// gets it for every user who has no grant of it yet.
        /// </summary>
        public bool CALLAZA_m_DBGenerPermission(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, out int callaza_a_iIncrementCount)
        {
            callaza_a_iIncrementCount = 0;
            DataSet callaza_l_ds = callaza_a_htTemp["UP_DS"] as DataSet;
            // No UP_DS, or no Permission table in it: success with a count of 0.
            if (callaza_l_ds == null || !callaza_l_ds.Tables.Contains("Permission"))
            {
                return true;
            }
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            foreach (DataRow callaza_l_dr in callaza_l_ds.Tables["Permission"].Rows)
            {
                string callaza_l_sID = CALLAZA_m_Text(callaza_l_dr, "id");
                if (CALLAZA_p_Storno)
                {
                    CALLAZA_m_Log(callaza_l_sID, CALLAZA_p_GenStorno);
                    return false;
                }
                callaza_a_iIncrementCount++;
                // Only this step passes a message: the permission's name, with its id as the
                // object.
                CALLAZA_m_Progress(callaza_a_iMaxCounter, callaza_a_iIncrementCount, callaza_l_sID, CALLAZA_m_Text(callaza_l_dr, "name"));
                string callaza_l_sDefault = CALLAZA_m_Text(callaza_l_dr, "default");
                try
                {
                    // A permission without a default writes nothing and is still logged as done.
                    if (callaza_l_sDefault != "")
                    {
                        // One statement per permission inserts a row with the default grant for
                        // every user in OUSR who has no USR3 row for this permission id. Users who
                        // already have a grant keep it, so running the step again adds rows only
                        // for users who have none.
                        callaza_l_rs.DoQuery("INSERT INTO \"USR3\" (\"UserLink\", \"PermId\", \"Permission\") SELECT \"USERID\", @p0, @p1 FROM \"OUSR\" u WHERE NOT EXISTS (SELECT 1 FROM \"USR3\" p WHERE p.\"UserLink\" = u.\"USERID\" AND p.\"PermId\" = @p0)", callaza_l_sID, callaza_l_sDefault);
                    }
                    CALLAZA_m_Log(callaza_l_sID, CALLAZA_p_GenOK);
                }
                catch (Exception callaza_l_e)
                {
                    // A failing insert arrives as an exception; it is logged with its message and
                    // ends the step.
                    CALLAZA_m_Log(callaza_l_sID, CALLAZA_p_GenChyba);
                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsAddOn, callaza_l_e.Message);
                    return false;
                }
            }
            return true;
        }
    }
}
