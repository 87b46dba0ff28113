using System;
using System.Collections;
using System.Text;

namespace CALLAZA.Base.StoredProcs
{
    /// <summary>
    /// The result of a stored procedure: its rows, or the error when it failed.
    /// </summary>
    public class CALLAZA_ResultSP
    {
        public CALLAZA_ResultSP()
        {
            CALLAZA_p_ErrorDescription = "";
            CALLAZA_p_ErrorMsg = "";
            CALLAZA_p_ResultTable = new System.Data.DataTable();
        }

        public System.Data.DataTable CALLAZA_p_ResultTable { get; set; }
        public bool CALLAZA_p_IsError { get; set; }
        public int CALLAZA_p_ErrorCode { get; set; }
        public string CALLAZA_p_ErrorDescription { get; set; }
        public string CALLAZA_p_ErrorMsg { get; set; }
    }

    /// <summary>
    /// Runs a stored procedure of the add-ons. In the company database a procedure is a function
    /// returning its rows; it is called as SELECT * FROM "name"(@p0, @p1, ...) with the parameters
    /// bound in their order. A failing call gives IsError with the database's message.
    /// </summary>
    public class CALLAZA_StoredProc
    {
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        private SAPbobsCOM.Company callaza_i_sboCompany;

        public CALLAZA_StoredProc(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, SAPbobsCOM.Company callaza_a_sboCompany)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sboCompany = callaza_a_sboCompany;
        }

        /// <summary>The result columns are read as text (as from the result's XML).</summary>
        public bool CALLAZA_p_GetDataTableAsXML { get; set; }

        public CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sName, ArrayList callaza_a_alParameters)
        {
            return CALLAZA_m_RunSP(callaza_a_sName, callaza_a_alParameters, false);
        }

        /// <summary>
        /// Runs the procedure; with callaza_a_bShowError a failure is also shown in a message box.
        /// </summary>
        public CALLAZA_ResultSP CALLAZA_m_RunSP(string callaza_a_sName, ArrayList callaza_a_alParameters, bool callaza_a_bShowError)
        {
            CALLAZA_ResultSP callaza_l_clsResult = new CALLAZA_ResultSP();
            ArrayList callaza_l_alParameters = callaza_a_alParameters ?? new ArrayList();
            StringBuilder callaza_l_sbSql = new StringBuilder("SELECT * FROM \"" + callaza_a_sName.Replace("\"", "") + "\"(");
            for (int callaza_l_i = 0; callaza_l_i < callaza_l_alParameters.Count; callaza_l_i++)
            {
                callaza_l_sbSql.Append(callaza_l_i > 0 ? ", @p" : "@p").Append(callaza_l_i);
            }
            callaza_l_sbSql.Append(")");
            try
            {
                SAPbobsCOM.Recordset callaza_l_rs = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
                callaza_l_rs.DoQuery(callaza_l_sbSql.ToString(), callaza_l_alParameters.ToArray());
                callaza_l_clsResult.CALLAZA_p_ResultTable = CALLAZA.Base.Bussiness.CALLAZA_Bussiness.CALLAZA_m_RecordsetToTable(callaza_l_rs, CALLAZA_p_GetDataTableAsXML);
            }
            catch (Exception callaza_l_e)
            {
                callaza_l_clsResult.CALLAZA_p_IsError = true;
                callaza_l_clsResult.CALLAZA_p_ErrorCode = -1;
                callaza_l_clsResult.CALLAZA_p_ErrorDescription = callaza_l_e.Message;
                callaza_l_clsResult.CALLAZA_p_ErrorMsg = callaza_a_sName + ": " + callaza_l_e.Message;
                if (callaza_a_bShowError && callaza_i_clsAddOn != null)
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResult.CALLAZA_p_ErrorMsg, 1, "OK", "", "");
                }
            }
            return callaza_l_clsResult;
        }
    }
}
