using System;
using System.Collections;
using System.Collections.Generic;

namespace CALLAZA.Base.DataSupply
{
    /// <summary>
    /// One value of a row: the column name and the value as text (dates yyyyMMdd, numbers with a
    /// point).
    /// </summary>
    public class CALLAZA_Column
    {
        public CALLAZA_Column(string callaza_a_sName, string callaza_a_sValue)
        {
            CALLAZA_p_Name = callaza_a_sName;
            CALLAZA_p_Value = callaza_a_sValue;
        }

        public string CALLAZA_p_Name { get; set; }
        public string CALLAZA_p_Value { get; set; }
    }

    /// <summary>
    /// The columns of a row, by name or position.
    /// </summary>
    public class CALLAZA_Columns : CALLAZA.Base.Form.CALLAZA_Collection<CALLAZA_Column>
    {
        public void CALLAZA_m_Add(CALLAZA_Column callaza_a_clsColumn)
        {
            CALLAZA_m_Add(callaza_a_clsColumn.CALLAZA_p_Name, callaza_a_clsColumn);
        }
    }

    /// <summary>
    /// One row of a query.
    /// </summary>
    public class CALLAZA_Row
    {
        private CALLAZA_Columns callaza_i_clsColumns = new CALLAZA_Columns();

        public CALLAZA_Columns CALLAZA_p_Columns { get { return callaza_i_clsColumns; } }
    }

    /// <summary>
    /// The rows of a query.
    /// </summary>
    public class CALLAZA_Rows : IEnumerable
    {
        private List<CALLAZA_Row> callaza_i_list = new List<CALLAZA_Row>();

        public CALLAZA_Row this[int callaza_a_iIndex] { get { return callaza_i_list[callaza_a_iIndex]; } }
        public int Count { get { return callaza_i_list.Count; } }
        public int CALLAZA_m_Count { get { return callaza_i_list.Count; } }

        internal void CALLAZA_m_Add(CALLAZA_Row callaza_a_clsRow)
        {
            callaza_i_list.Add(callaza_a_clsRow);
        }

        public IEnumerator GetEnumerator() { return callaza_i_list.GetEnumerator(); }
    }

    /// <summary>
    /// The rows of a query run on the company through the data API. CALLAZA_p_Columns are the
    /// columns of the first row.
    /// </summary>
    public class CALLAZA_DataSupply : IDisposable
    {
        private CALLAZA_Rows callaza_i_clsRows = new CALLAZA_Rows();

        public CALLAZA_DataSupply(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sSelect)
        {
            CALLAZA_p_Select = callaza_a_sSelect;
            SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_a_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            callaza_l_rs.DoQuery(callaza_a_sSelect);
            callaza_l_rs.MoveFirst();
            while (!callaza_l_rs.EoF)
            {
                CALLAZA_Row callaza_l_clsRow = new CALLAZA_Row();
                for (int callaza_l_i = 0; callaza_l_i < callaza_l_rs.Fields.Count; callaza_l_i++)
                {
                    SAPbobsCOM.Field callaza_l_fld = callaza_l_rs.Fields.Item(callaza_l_i);
                    callaza_l_clsRow.CALLAZA_p_Columns.CALLAZA_m_Add(new CALLAZA_Column(callaza_l_fld.Name, CALLAZA.Base.Bussiness.CALLAZA_Bussiness.CALLAZA_m_ToText(callaza_l_fld.Value)));
                }
                callaza_i_clsRows.CALLAZA_m_Add(callaza_l_clsRow);
                callaza_l_rs.MoveNext();
            }
        }

        public string CALLAZA_p_Select { get; private set; }
        public CALLAZA_Rows CALLAZA_p_Rows { get { return callaza_i_clsRows; } }

        public CALLAZA_Columns CALLAZA_p_Columns
        {
            get { return callaza_i_clsRows.Count > 0 ? callaza_i_clsRows[0].CALLAZA_p_Columns : new CALLAZA_Columns(); }
        }

        public void Dispose()
        {
        }
    }
}
