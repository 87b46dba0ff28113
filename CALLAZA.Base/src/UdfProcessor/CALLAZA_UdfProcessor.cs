/*
 * Adds missing valid values to existing user fields from an XML file and reports progress while
 * doing so. The file path and an optional schema path come from the passed hashtable. The rows of
 * the file's UDF table are grouped by table and alias in first-seen order. Each group is then
 * handled in turn: a progress event is raised, the field's numeric ID is looked up in CUFD, its
 * metadata is opened, values it lacks are appended and the metadata is updated. Each handled field
 * gets one aligned log line, and CALLAZA_p_Storno, a missing field or a failed update stops the
 * run with false.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;

using CALLAZA.Base.UpgradeLog;

namespace CALLAZA.Base.UdfProcessor
{
    /// <summary>
    /// Progress of the setting of the valid values of user fields.
    /// </summary>
    public class CALLAZA_InsertingEventArgs : EventArgs
    {
        /// <summary>
        /// Filled by the processor with the caller's maximum, the running count of file values
        /// reached so far, and the field as table.U_alias. The message is left empty.
        /// </summary>
        public int CALLAZA_p_InsertingProgressMaxValue { get; set; }
        public int CALLAZA_p_InsertingProgressCurrentValue { get; set; }
        public string CALLAZA_p_InsertingCurrentObject { get; set; }
        public string CALLAZA_p_InsertingCurrentMessage { get; set; }
    }

    public delegate void callaza_InsertingEventHandler(object sender, CALLAZA_InsertingEventArgs e);

    /// <summary>
    /// Sets the valid values (combo values) of user fields from the add-on's ComboUdf file
    /// (CL_UDFXML, read with its schema CL_UDFXSD):
    ///   &lt;ComboUdf&gt;
    ///     &lt;UDF TableID="@CALLAZA_BNAS" AliasID="CALLAZA_TYP" Value="1" Description="..."/&gt;
    ///   &lt;/ComboUdf&gt;
    /// Values the field does not have yet are added to it.
    /// </summary>
    public class CALLAZA_UdfProcessor : CALLAZA.Base.CALLAZA_GenProcess
    {
        private CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_i_clsBussiness;
        private StreamWriter callaza_i_swLog;

        public event callaza_InsertingEventHandler callaza_Inserting;

        public CALLAZA_UdfProcessor(CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_a_clsBussiness, ref StreamWriter callaza_a_swLog)
        {
            callaza_i_clsBussiness = callaza_a_clsBussiness;
            // The writer is kept as passed. The ref parameter is only read, so a later
            // reassignment in the caller does not reach this object.
            callaza_i_swLog = callaza_a_swLog;
        }


        private void CALLAZA_m_Log(string callaza_a_sObject, string callaza_a_sResult)
        {
            CALLAZA_UpgradeLog.CALLAZA_m_AlignMessage(callaza_i_swLog, callaza_i_clsBussiness.CALLAZA_p_AddOn, CALLAZA_p_ProcessMessageWidth, callaza_a_sObject + "\t" + callaza_a_sResult, "\t");
        }

        /// <summary>
        /// Returns true when there is nothing to do or every field was updated, and false on the
        /// first failure. callaza_a_iIncrementCount adds the file rows of each field reached,
        /// existing values included, so it can drive progress against callaza_a_iMaxCounter.
        /// </summary>
        public bool CALLAZA_m_StartUdfProcessing(Hashtable callaza_a_htTemp, int callaza_a_iMaxCounter, out int callaza_a_iIncrementCount)
        {
            callaza_a_iIncrementCount = 0;
            string callaza_l_sXml = Convert.ToString(callaza_a_htTemp["CL_UDFXML"]);
            string callaza_l_sXsd = Convert.ToString(callaza_a_htTemp["CL_UDFXSD"]);
            // Convert.ToString turns a missing key into an empty string, so a missing setting or
            // file skips the step with true rather than failing.
            if (callaza_l_sXml == "" || !File.Exists(callaza_l_sXml))
            {
                return true;
            }
            DataSet callaza_l_ds = new DataSet();
            // Without a readable schema, ReadXml infers the columns from the file itself.
            if (callaza_l_sXsd != "" && File.Exists(callaza_l_sXsd))
            {
                callaza_l_ds.ReadXmlSchema(callaza_l_sXsd);
            }
            callaza_l_ds.ReadXml(callaza_l_sXml);
            if (!callaza_l_ds.Tables.Contains("UDF"))
            {
                return true;
            }
            SAPbobsCOM.Company callaza_l_sboCompany = callaza_i_clsBussiness.CALLAZA_p_SboCompany;
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_l_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            Hashtable callaza_l_htFields = new Hashtable();
            ArrayList callaza_l_alFields = new ArrayList();
            foreach (DataRow callaza_l_dr in callaza_l_ds.Tables["UDF"].Rows)
            {
                // Example: TableID "@T" and AliasID "A" give the key "@T\tA", which is split again
                // at the tab below.
                string callaza_l_sKey = callaza_l_dr["TableID"] + "\t" + callaza_l_dr["AliasID"];
                if (!callaza_l_htFields.ContainsKey(callaza_l_sKey))
                {
                    callaza_l_htFields[callaza_l_sKey] = new ArrayList();
                    // The list keeps first-seen order, while the hashtable gathers every row of
                    // that field even when the file interleaves fields.
                    callaza_l_alFields.Add(callaza_l_sKey);
                }
                ((ArrayList)callaza_l_htFields[callaza_l_sKey]).Add(callaza_l_dr);
            }
            foreach (string callaza_l_sKey in callaza_l_alFields)
            {
                string[] callaza_l_asKey = callaza_l_sKey.Split('\t');
                // Checked before each field, so a cancel stops between fields and fields already
                // updated stay updated.
                if (CALLAZA_p_Storno)
                {
                    CALLAZA_m_Log(callaza_l_asKey[0] + ".U_" + callaza_l_asKey[1], CALLAZA_p_GenStorno);
                    return false;
                }
                ArrayList callaza_l_alValues = (ArrayList)callaza_l_htFields[callaza_l_sKey];
                // Added before the field is processed, so the event reports a count that includes
                // this field's rows.
                callaza_a_iIncrementCount += callaza_l_alValues.Count;
                if (callaza_Inserting != null)
                {
                    callaza_Inserting(this, new CALLAZA_InsertingEventArgs { CALLAZA_p_InsertingProgressMaxValue = callaza_a_iMaxCounter, CALLAZA_p_InsertingProgressCurrentValue = callaza_a_iIncrementCount, CALLAZA_p_InsertingCurrentObject = callaza_l_asKey[0] + ".U_" + callaza_l_asKey[1], CALLAZA_p_InsertingCurrentMessage = "" });
                }
                callaza_l_rs.DoQuery("SELECT \"FieldID\" FROM \"CUFD\" WHERE \"TableID\" = @p0 AND \"AliasID\" = @p1", callaza_l_asKey[0], callaza_l_asKey[1]);
                SAPbobsCOM.UserFieldsMD callaza_l_md = (SAPbobsCOM.UserFieldsMD)callaza_l_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                // No CUFD row, or metadata that GetByKey cannot open, counts as a missing field:
                // it is logged and the run ends.
                if (callaza_l_rs.RecordCount == 0 || !callaza_l_md.GetByKey(callaza_l_asKey[0], Convert.ToInt32(callaza_l_rs.Fields.Item(0).Value)))
                {
                    CALLAZA_m_Log(callaza_l_asKey[0] + ".U_" + callaza_l_asKey[1], CALLAZA_p_GenChyba);
                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsBussiness.CALLAZA_p_AddOn, "No user field " + callaza_l_asKey[0] + ".U_" + callaza_l_asKey[1]);
                    return false;
                }
                ArrayList callaza_l_alHave = new ArrayList();
                // Collects the field's current nonempty values. SetCurrentLine moves through the
                // lines and leaves the last one current.
                for (int callaza_l_i = 0; callaza_l_i < callaza_l_md.ValidValues.Count; callaza_l_i++)
                {
                    callaza_l_md.ValidValues.SetCurrentLine(callaza_l_i);
                    if (callaza_l_md.ValidValues.Value != "")
                    {
                        callaza_l_alHave.Add(callaza_l_md.ValidValues.Value);
                    }
                }
                foreach (DataRow callaza_l_dr in callaza_l_alValues)
                {
                    if (callaza_l_alHave.Contains(callaza_l_dr["Value"].ToString()))
                    {
                        continue;
                    }
                    // Add is skipped only while callaza_l_alHave is empty, so the first value of a
                    // field without values is written onto the line that is current, and each
                    // later value gets a new line. Example: a field with no values and file values
                    // 1 and 2 puts 1 on the current line and 2 on an added one.
                    if (callaza_l_alHave.Count > 0)
                    {
                        callaza_l_md.ValidValues.Add();
                    }
                    callaza_l_md.ValidValues.Value = callaza_l_dr["Value"].ToString();
                    callaza_l_md.ValidValues.Description = callaza_l_dr["Description"].ToString();
                    // Recording the value also keeps a value repeated in the file from being added
                    // twice.
                    callaza_l_alHave.Add(callaza_l_dr["Value"].ToString());
                }
                // Update runs even when nothing was added. A nonzero return fetches the last error
                // message for the log and ends the run.
                if (callaza_l_md.Update() != 0)
                {
                    int callaza_l_iCode;
                    string callaza_l_sMsg;
                    callaza_l_sboCompany.GetLastError(out callaza_l_iCode, out callaza_l_sMsg);
                    CALLAZA_m_Log(callaza_l_asKey[0] + ".U_" + callaza_l_asKey[1], CALLAZA_p_GenChyba);
                    CALLAZA_UpgradeLog.CALLAZA_m_ErrorWriteLog(callaza_i_swLog, callaza_i_clsBussiness.CALLAZA_p_AddOn, callaza_l_sMsg);
                    return false;
                }
                CALLAZA_m_Log(callaza_l_asKey[0] + ".U_" + callaza_l_asKey[1], CALLAZA_p_GenOK);
            }
            return true;
        }
    }
}
