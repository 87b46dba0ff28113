/*
 * Writes single rows of a company user table through the data API and reports each outcome as a
 * CALLAZA_RecordResult instead of throwing. A record collects Code, Name and user-field values.
 * Add, Update and AddOrUpdate all go through one private write routine, which looks the row up by
 * Code, fills the table object and calls Add or Update. Remove looks the row up the same way and
 * deletes it. Exceptions and nonzero API return codes both become a result with IsError set and
 * the message text.
 */
using System;
using System.Collections;

namespace CALLAZA.Base.Record
{
    /// <summary>
    /// The result of a change of a user table row.
    /// </summary>
    public class CALLAZA_RecordResult
    {
        public CALLAZA_RecordResult(bool callaza_a_bIsError, string callaza_a_sErrorDescription)
        {
            CALLAZA_p_IsError = callaza_a_bIsError;
            // A null description is stored as an empty string, so readers of the property never
            // get null.
            CALLAZA_p_ErrorDescription = callaza_a_sErrorDescription ?? "";
        }

        public bool CALLAZA_p_IsError { get; private set; }
        public string CALLAZA_p_ErrorDescription { get; private set; }
    }

    /// <summary>
    /// One row of a user table (name without "@") written through the data API: Code, Name and
    /// user fields (U_...).
    /// </summary>
    public class CALLAZA_Record : IDisposable
    {
        private SAPbobsCOM.Company callaza_i_sboCompany;
        private string callaza_i_sTableName;
        /// <summary>
        /// Field values are keyed by field name. The hashtable holds the latest value, and the list
        /// keeps the order in which each field was first set, which is the order the write routine
        /// assigns them.
        /// </summary>
        private Hashtable callaza_i_htFields = new Hashtable();
        private ArrayList callaza_i_alFields = new ArrayList();

        public CALLAZA_Record(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sTableName)
        {
            callaza_i_sboCompany = callaza_a_sboCompany;
            // TrimStart removes every leading '@', so "@TAB" and "TAB" both reach the API as
            // "TAB". A null table name throws here.
            callaza_i_sTableName = callaza_a_sTableName.TrimStart('@');
            CALLAZA_p_Code = "";
            CALLAZA_p_Name = "";
        }

        public string CALLAZA_p_TableName { get { return callaza_i_sTableName; } }
        public string CALLAZA_p_Code { get; set; }
        public string CALLAZA_p_Name { get; set; }

        public void CALLAZA_m_SetUserFieldAndValue(string callaza_a_sField, string callaza_a_sValue)
        {
            // Setting a field again keeps its first position in the order and only replaces the
            // value. A null value is stored as an empty string.
            if (!callaza_i_htFields.ContainsKey(callaza_a_sField))
            {
                callaza_i_alFields.Add(callaza_a_sField);
            }
            callaza_i_htFields[callaza_a_sField] = callaza_a_sValue ?? "";
        }

        /// <summary>Adds the row.</summary>
        public CALLAZA_RecordResult CALLAZA_m_Add()
        {
            return CALLAZA_m_Write(false, false);
        }

        /// <summary>Writes the given fields into the existing row with this Code.</summary>
        public CALLAZA_RecordResult CALLAZA_m_Update()
        {
            return CALLAZA_m_Write(true, false);
        }

        /// <summary>Updates the row with this Code, or adds it when there is none.</summary>
        public CALLAZA_RecordResult CALLAZA_m_AddOrUpdate()
        {
            return CALLAZA_m_Write(true, true);
        }

        public CALLAZA_RecordResult CALLAZA_m_Remove()
        {
            try
            {
                SAPbobsCOM.UserTable callaza_l_sboTable = callaza_i_sboCompany.UserTables.Item(callaza_i_sTableName);
                // A Code with no row fails with this class's own message and Remove is not called.
                // Otherwise the API return code is turned into a result.
                if (!callaza_l_sboTable.GetByKey(CALLAZA_p_Code))
                {
                    return new CALLAZA_RecordResult(true, "@" + callaza_i_sTableName + ": no row " + CALLAZA_p_Code);
                }
                return CALLAZA_m_Result(callaza_l_sboTable.Remove());
            }
            catch (Exception callaza_l_e)
            {
                return new CALLAZA_RecordResult(true, callaza_l_e.Message);
            }
        }

        private CALLAZA_RecordResult CALLAZA_m_Write(bool callaza_a_bUpdate, bool callaza_a_bAddMissing)
        {
            try
            {
                SAPbobsCOM.UserTable callaza_l_sboTable = callaza_i_sboCompany.UserTables.Item(callaza_i_sTableName);
                // The && short-circuit runs GetByKey only in the update modes. A successful lookup
                // also loads the row into the table object, so the assignments below change that
                // row.
                bool callaza_l_bExists = callaza_a_bUpdate && callaza_l_sboTable.GetByKey(CALLAZA_p_Code);
                // Example: AddOrUpdate with a Code not in the table passes this test and takes the
                // Add branch, while Update with the same Code returns the error here.
                if (callaza_a_bUpdate && !callaza_l_bExists && !callaza_a_bAddMissing)
                {
                    return new CALLAZA_RecordResult(true, "@" + callaza_i_sTableName + ": no row " + CALLAZA_p_Code);
                }
                if (!callaza_l_bExists)
                {
                    callaza_l_sboTable.Code = CALLAZA_p_Code;
                    // A new row always gets a Name: the given one, or the Code when Name is empty.
                    callaza_l_sboTable.Name = CALLAZA_p_Name != "" ? CALLAZA_p_Name : CALLAZA_p_Code;
                }
                else if (CALLAZA_p_Name != "")
                {
                    // On update only a nonempty Name replaces the stored one. An empty Name keeps
                    // the row's current Name.
                    callaza_l_sboTable.Name = CALLAZA_p_Name;
                }
                foreach (string callaza_l_sField in callaza_i_alFields)
                {
                    callaza_l_sboTable.UserFields.Fields.Item(callaza_l_sField).Value = callaza_i_htFields[callaza_l_sField];
                }
                return CALLAZA_m_Result(callaza_l_bExists ? callaza_l_sboTable.Update() : callaza_l_sboTable.Add());
            }
            catch (Exception callaza_l_e)
            {
                return new CALLAZA_RecordResult(true, callaza_l_e.Message);
            }
        }

        private CALLAZA_RecordResult CALLAZA_m_Result(int callaza_a_iResult)
        {
            // Zero from the API means success. Any other value fetches the company's last error,
            // whose message goes into the result while its code is dropped.
            if (callaza_a_iResult == 0)
            {
                return new CALLAZA_RecordResult(false, "");
            }
            int callaza_l_iCode;
            string callaza_l_sMsg;
            callaza_i_sboCompany.GetLastError(out callaza_l_iCode, out callaza_l_sMsg);
            return new CALLAZA_RecordResult(true, callaza_l_sMsg);
        }

        public void Dispose()
        {
        }
    }
}
