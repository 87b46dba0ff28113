using System;
using System.Collections;
using System.Globalization;

using CALLAZA.Base.Record;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// One value written into a table column beside the form's items: key (an item UID or any
    /// name), table, field, value.
    /// </summary>
    public class CALLAZA_AdditiveValue
    {
        public CALLAZA_AdditiveValue(string callaza_a_sKey, string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue)
        {
            CALLAZA_p_Key = callaza_a_sKey;
            CALLAZA_p_Table = callaza_a_sTable;
            CALLAZA_p_Field = callaza_a_sField;
            CALLAZA_p_Value = callaza_a_sValue;
        }

        public string CALLAZA_p_Key { get; private set; }
        public string CALLAZA_p_Table { get; private set; }
        public string CALLAZA_p_Field { get; private set; }
        public string CALLAZA_p_Value { get; private set; }
    }

    /// <summary>
    /// The values written beside the form's items when a record is saved (a later value of the
    /// same key replaces the earlier one).
    /// </summary>
    public class CALLAZA_AdditiveValues : ArrayList
    {
        public void CALLAZA_m_Add(string callaza_a_sKey, string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue)
        {
            for (int callaza_l_i = 0; callaza_l_i < Count; callaza_l_i++)
            {
                if (((CALLAZA_AdditiveValue)this[callaza_l_i]).CALLAZA_p_Key == callaza_a_sKey)
                {
                    RemoveAt(callaza_l_i);
                    break;
                }
            }
            Add(new CALLAZA_AdditiveValue(callaza_a_sKey, callaza_a_sTable, callaza_a_sField, callaza_a_sValue));
        }

        public void CALLAZA_m_Clear()
        {
            Clear();
        }
    }

    /// <summary>
    /// The rows a form shows in its items: the query's columns fill the items whose UID or
    /// binding alias is the column's name.
    /// </summary>
    public class CALLAZA_FormDataSupply
    {
        private CALLAZA_Form callaza_i_clsForm;
        private string callaza_i_sSelect = "";
        private CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_i_clsDataSupply;
        private int callaza_i_iRow;

        public CALLAZA_FormDataSupply(CALLAZA_Form callaza_a_clsForm)
        {
            callaza_i_clsForm = callaza_a_clsForm;
        }

        public int CALLAZA_p_RecordCount { get { return callaza_i_clsDataSupply != null ? callaza_i_clsDataSupply.CALLAZA_p_Rows.Count : 0; } }
        public CALLAZA.Base.DataSupply.CALLAZA_DataSupply CALLAZA_p_DataSupply { get { return callaza_i_clsDataSupply; } }

        /// <summary>Runs the form's query.</summary>
        public void CALLAZA_m_GetDataSupply(string callaza_a_sSelect)
        {
            callaza_i_sSelect = callaza_a_sSelect;
            callaza_i_iRow = 0;
            callaza_i_clsDataSupply = new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(callaza_i_clsForm.CALLAZA_p_SboCompany, callaza_a_sSelect);
        }

        /// <summary>Runs the form's query again.</summary>
        public void CALLAZA_m_RefreshDataSupply()
        {
            CALLAZA_m_GetDataSupply(callaza_i_sSelect);
        }

        /// <summary>Shows a row of the query in the items (the first one by default).</summary>
        public void CALLAZA_m_RefreshItemsValues(int callaza_a_iRow)
        {
            if (callaza_a_iRow < CALLAZA_p_RecordCount)
            {
                callaza_i_iRow = callaza_a_iRow;
                CALLAZA_m_SetItems(callaza_i_clsDataSupply.CALLAZA_p_Rows[callaza_a_iRow]);
            }
        }

        public void CALLAZA_m_RefreshItemsValues()
        {
            CALLAZA_m_RefreshItemsValues(callaza_i_iRow);
        }

        public void CALLAZA_m_MoveFirst()
        {
            CALLAZA_m_RefreshItemsValues(0);
        }

        /// <summary>Runs a query and shows its first row in the items.</summary>
        public void CALLAZA_m_SetItemsValuesFromRecord(string callaza_a_sSelect)
        {
            using (CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_l_clsDataSupply = new CALLAZA.Base.DataSupply.CALLAZA_DataSupply(callaza_i_clsForm.CALLAZA_p_SboCompany, callaza_a_sSelect))
            {
                if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count > 0)
                {
                    CALLAZA_m_SetItems(callaza_l_clsDataSupply.CALLAZA_p_Rows[0]);
                }
            }
        }

        private void CALLAZA_m_SetItems(CALLAZA.Base.DataSupply.CALLAZA_Row callaza_a_clsRow)
        {
            CALLAZA_Items callaza_l_clsItems = callaza_i_clsForm.CALLAZA_p_Items;
            foreach (CALLAZA.Base.DataSupply.CALLAZA_Column callaza_l_clsColumn in callaza_a_clsRow.CALLAZA_p_Columns)
            {
                if (callaza_l_clsItems.CALLAZA_m_Contains(callaza_l_clsColumn.CALLAZA_p_Name))
                {
                    callaza_l_clsItems[callaza_l_clsColumn.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_l_clsColumn.CALLAZA_p_Value;
                    continue;
                }
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_l_clsItems)
                {
                    if (callaza_l_clsItem.CALLAZA_p_ColumnAlias == callaza_l_clsColumn.CALLAZA_p_Name)
                    {
                        callaza_l_clsItem.CALLAZA_p_ValueConverted = callaza_l_clsColumn.CALLAZA_p_Value;
                    }
                }
            }
            callaza_l_clsItems.CALLAZA_m_ResetItemsChangedProperty();
        }
    }

    /// <summary>
    /// Saves the form's items into a user table row through the data API: each item is written
    /// into the column of its binding alias (user fields U_... and Name), the additive values of
    /// the table beside them. New rows get the next number as Code (8 digits).
    /// </summary>
    public class CALLAZA_FormDataProcess
    {
        private CALLAZA_Form callaza_i_clsForm;

        public CALLAZA_FormDataProcess(CALLAZA_Form callaza_a_clsForm)
        {
            callaza_i_clsForm = callaza_a_clsForm;
        }

        /// <summary>The row was only established (CALLAZA_m_RecordEstablish) and not saved since.</summary>
        public bool CALLAZA_p_RecordOnlyEstablished { get; set; }

        /// <summary>
        /// The next free Code of a table (the highest numeric Code + 1, 8 digits).
        /// </summary>
        public string CALLAZA_m_NextCode(string callaza_a_sTable)
        {
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_clsForm.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            callaza_l_rs.DoQuery("SELECT \"Code\" FROM \"@" + callaza_a_sTable.TrimStart('@') + "\"");
            long callaza_l_lMax = 0;
            callaza_l_rs.MoveFirst();
            while (!callaza_l_rs.EoF)
            {
                long callaza_l_l;
                if (long.TryParse(callaza_l_rs.Fields.Item(0).Value.ToString(), NumberStyles.None, CultureInfo.InvariantCulture, out callaza_l_l) && callaza_l_l > callaza_l_lMax)
                {
                    callaza_l_lMax = callaza_l_l;
                }
                callaza_l_rs.MoveNext();
            }
            return (callaza_l_lMax + 1).ToString(CultureInfo.InvariantCulture).PadLeft(8, '0');
        }

        /// <summary>Adds an empty row with a new Code (the form's row until it is saved).</summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordEstablish(string callaza_a_sTable, out string callaza_a_sKey)
        {
            callaza_a_sKey = "";
            try
            {
                callaza_a_sKey = CALLAZA_m_NextCode(callaza_a_sTable);
                CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_SboCompany, callaza_a_sTable);
                callaza_l_clsRecord.CALLAZA_p_Code = callaza_a_sKey;
                callaza_l_clsRecord.CALLAZA_p_Name = callaza_a_sKey;
                CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Add();
                CALLAZA_p_RecordOnlyEstablished = !callaza_l_clsResult.CALLAZA_p_IsError;
                return callaza_l_clsResult;
            }
            catch (Exception callaza_l_e)
            {
                return new CALLAZA_RecordResult(true, callaza_l_e.Message);
            }
        }

        /// <summary>
        /// Adds a row with a new Code and the items and additive values given (the form's row
        /// until it is saved).
        /// </summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordEstablish(string callaza_a_sTable, out string callaza_a_sKey, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            callaza_a_sKey = "";
            if (callaza_a_clsItems == null && callaza_a_clsAdditiveValues == null)
            {
                return CALLAZA_m_RecordEstablish(callaza_a_sTable, out callaza_a_sKey);
            }
            CALLAZA_RecordResult callaza_l_clsResult = CALLAZA_m_RecordInsert(callaza_a_sTable, out callaza_a_sKey, callaza_a_clsItems, callaza_a_clsAdditiveValues);
            CALLAZA_p_RecordOnlyEstablished = !callaza_l_clsResult.CALLAZA_p_IsError;
            return callaza_l_clsResult;
        }

        /// <summary>Adds a row with a new Code from the items and additive values.</summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordInsert(string callaza_a_sTable, out string callaza_a_sKey, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues = null)
        {
            callaza_a_sKey = "";
            try
            {
                callaza_a_sKey = CALLAZA_m_NextCode(callaza_a_sTable);
                CALLAZA_Record callaza_l_clsRecord = CALLAZA_m_Record(callaza_a_sTable, callaza_a_sKey, callaza_a_clsItems, callaza_a_clsAdditiveValues);
                CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Add();
                CALLAZA_m_Saved(callaza_l_clsResult);
                return callaza_l_clsResult;
            }
            catch (Exception callaza_l_e)
            {
                return new CALLAZA_RecordResult(true, callaza_l_e.Message);
            }
        }

        /// <summary>Writes the items and additive values into the row with the Code.</summary>
        public CALLAZA_RecordResult CALLAZA_m_RecordUpdate(string callaza_a_sTable, string callaza_a_sKey, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues = null)
        {
            try
            {
                CALLAZA_Record callaza_l_clsRecord = CALLAZA_m_Record(callaza_a_sTable, callaza_a_sKey, callaza_a_clsItems, callaza_a_clsAdditiveValues);
                callaza_l_clsRecord.CALLAZA_p_Name = "";
                CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Update();
                CALLAZA_m_Saved(callaza_l_clsResult);
                return callaza_l_clsResult;
            }
            catch (Exception callaza_l_e)
            {
                return new CALLAZA_RecordResult(true, callaza_l_e.Message);
            }
        }

        public CALLAZA_RecordResult CALLAZA_m_RecordDelete(string callaza_a_sTable, string callaza_a_sKey)
        {
            CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_SboCompany, callaza_a_sTable);
            callaza_l_clsRecord.CALLAZA_p_Code = callaza_a_sKey;
            CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Remove();
            if (!callaza_l_clsResult.CALLAZA_p_IsError)
            {
                CALLAZA_p_RecordOnlyEstablished = false;
            }
            return callaza_l_clsResult;
        }

        /// <summary>Adds an item's column and value to the form's additive values.</summary>
        public void CALLAZA_m_FormItemToAdditiveValue(CALLAZA_Item callaza_a_clsItem, int callaza_a_iFlags)
        {
            DataBindOf callaza_l_bind = new DataBindOf(callaza_a_clsItem);
            callaza_i_clsForm.CALLAZA_p_AdditiveValues.CALLAZA_m_Add(callaza_a_clsItem.CALLAZA_p_ItemUID, callaza_l_bind.Table, callaza_l_bind.Alias, callaza_a_clsItem.CALLAZA_p_ValueConverted);
        }

        /// <summary>
        /// True when every mandatory item has a value; else false and the texts of the empty ones.
        /// </summary>
        public bool CALLAZA_m_TestMandatoryItems(out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";
            foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsForm.CALLAZA_p_Items.CALLAZA_p_MandatoryItems)
            {
                if (callaza_l_clsItem.CALLAZA_p_ValueConverted.Trim() == "")
                {
                    string callaza_l_sName = callaza_l_clsItem.CALLAZA_p_MandatoryErrMsg != "" ? callaza_l_clsItem.CALLAZA_p_MandatoryErrMsg : callaza_l_clsItem.CALLAZA_p_SboItem.Description != "" ? callaza_l_clsItem.CALLAZA_p_SboItem.Description : callaza_l_clsItem.CALLAZA_p_ItemUID;
                    callaza_a_sErrMsg += (callaza_a_sErrMsg == "" ? "" : "\r\n") + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_FormDataProcess", "CALLAZA_m_TestMandatoryItems_01").Replace("%par1%", callaza_l_sName);
                }
            }
            return callaza_a_sErrMsg == "";
        }

        /// <summary>
        /// As CALLAZA_m_TestMandatoryItems, giving the UID of the first empty mandatory item.
        /// </summary>
        public bool CALLAZA_m_TestMandatoryItemsU(out string callaza_a_sItemUID)
        {
            callaza_a_sItemUID = "";
            foreach (CALLAZA_Item callaza_l_clsItem in callaza_i_clsForm.CALLAZA_p_Items.CALLAZA_p_MandatoryItems)
            {
                if (callaza_l_clsItem.CALLAZA_p_ValueConverted.Trim() == "")
                {
                    callaza_a_sItemUID = callaza_l_clsItem.CALLAZA_p_ItemUID;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when every mandatory column of a matrix has a value in every row (in the selected
        /// rows only when callaza_a_bSelected); else false and the UID of the first empty column.
        /// </summary>
        public bool CALLAZA_m_TestMandatoryColumnsU(out string callaza_a_sColumnUID, string callaza_a_sMatrixUID, bool callaza_a_bSelected)
        {
            callaza_a_sColumnUID = "";
            CALLAZA_Matrix callaza_l_clsMatrix = callaza_i_clsForm.CALLAZA_p_Matrixes[callaza_a_sMatrixUID];
            ArrayList callaza_l_alRows = callaza_a_bSelected ? callaza_l_clsMatrix.CALLAZA_m_GetSelectedRows() : null;
            for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_clsMatrix.CALLAZA_m_RowsCount(); callaza_l_iRow++)
            {
                if (callaza_l_alRows != null && !callaza_l_alRows.Contains(callaza_l_iRow))
                {
                    continue;
                }
                foreach (CALLAZA.Base.CALLAZA_ColumnMtx callaza_l_clsColumn in callaza_l_clsMatrix.CALLAZA_p_ColumnsMtx.CALLAZA_p_MandatoryColumns)
                {
                    if (callaza_l_clsMatrix.CALLAZA_m_GetCellValueConverted(callaza_l_clsColumn.CALLAZA_p_ColumnUID, callaza_l_iRow).Trim() == "")
                    {
                        callaza_a_sColumnUID = callaza_l_clsColumn.CALLAZA_p_ColumnUID;
                        return false;
                    }
                }
            }
            return true;
        }

        private CALLAZA_Record CALLAZA_m_Record(string callaza_a_sTable, string callaza_a_sKey, CALLAZA_Items callaza_a_clsItems, CALLAZA_AdditiveValues callaza_a_clsAdditiveValues)
        {
            CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(callaza_i_clsForm.CALLAZA_p_SboCompany, callaza_a_sTable);
            callaza_l_clsRecord.CALLAZA_p_Code = callaza_a_sKey;
            callaza_l_clsRecord.CALLAZA_p_Name = callaza_a_sKey;
            if (callaza_a_clsItems != null)
            {
                foreach (CALLAZA_Item callaza_l_clsItem in callaza_a_clsItems)
                {
                    DataBindOf callaza_l_bind = new DataBindOf(callaza_l_clsItem);
                    if (callaza_l_bind.Alias == "Name")
                    {
                        callaza_l_clsRecord.CALLAZA_p_Name = callaza_l_clsItem.CALLAZA_p_ValueConverted;
                    }
                    else if (callaza_l_bind.Alias.StartsWith("U_") && (callaza_l_bind.Table == "" || callaza_l_bind.Table.TrimStart('@') == callaza_a_sTable.TrimStart('@')))
                    {
                        callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue(callaza_l_bind.Alias, callaza_l_clsItem.CALLAZA_p_ValueConverted);
                    }
                }
            }
            if (callaza_a_clsAdditiveValues != null)
            {
                foreach (CALLAZA_AdditiveValue callaza_l_clsValue in callaza_a_clsAdditiveValues)
                {
                    if (callaza_l_clsValue.CALLAZA_p_Table.TrimStart('@') == callaza_a_sTable.TrimStart('@'))
                    {
                        callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue(callaza_l_clsValue.CALLAZA_p_Field, callaza_l_clsValue.CALLAZA_p_Value);
                    }
                }
            }
            return callaza_l_clsRecord;
        }

        /// <summary>
        /// The items' changed marks stay: a form saves its changed items into more rows (the settings'
        /// country rows) and reads them after its save; they go when the form shows its record again.
        /// </summary>
        private void CALLAZA_m_Saved(CALLAZA_RecordResult callaza_a_clsResult)
        {
            if (!callaza_a_clsResult.CALLAZA_p_IsError)
            {
                CALLAZA_p_RecordOnlyEstablished = false;
            }
        }

        /// <summary>The table ("" for a user data source) and alias an item is bound to.</summary>
        private struct DataBindOf
        {
            public string Table;
            public string Alias;

            public DataBindOf(CALLAZA_Item callaza_a_clsItem)
            {
                SAPbouiCOM.DataBind callaza_l_bind = callaza_a_clsItem.CALLAZA_p_DataBind;
                Table = callaza_l_bind != null && callaza_l_bind.DataBound ? callaza_l_bind.TableName : "";
                Alias = callaza_l_bind != null && callaza_l_bind.DataBound ? callaza_l_bind.Alias : "";
            }
        }
    }
}
