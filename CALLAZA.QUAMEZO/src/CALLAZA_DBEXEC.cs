using System;
using System.Collections;
using CALLAZA.Base.Form;

namespace CALLAZA.QUAMEZO
{
    public static class CALLAZA_DBEXEC
    {
        /// <summary>
        /// Runs the batch script of one work entry of CALLAZA_DBGENERX: query 100 of the form's SQL
        /// source, with the namespace prefix (callaza_parameter0) and the table prefix
        /// (callaza_parameter1) of the entry's add-on ("CLASS") put in, chosen as for its
        /// BatchActions procedure. An empty or missing query runs nothing and succeeds.
        /// </summary>
        public static bool CALLAZA_m_ExecBatch(CALLAZA_AddOn callaza_a_clsAddOn, CALLAZA_Form callaza_a_ParentObject, Hashtable callaza_a_htTemp, out string callaza_a_sErrorMessage)
        {
            callaza_a_sErrorMessage = "";
            CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddSegm = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_htTemp["CLASS"];
            string callaza_l_sSql = callaza_a_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_a_ParentObject.CALLAZA_p_SqlSourceFileName, 100);
            if (callaza_l_sSql == "")
            {
                return true;
            }
            if ((bool)callaza_a_htTemp["MAIN"])
            {
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter0", callaza_l_clsAddSegm.CALLAZA_p_PrefixNamespace);
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter1", callaza_l_clsAddSegm.CALLAZA_p_GlobalTablePrefix);
            }
            else
            {
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter0", (callaza_l_clsAddSegm.CALLAZA_p_PrefixNamespace2 != "") ? callaza_l_clsAddSegm.CALLAZA_p_PrefixNamespace2 : callaza_l_clsAddSegm.CALLAZA_p_PrefixNamespace);
                callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter1", (callaza_l_clsAddSegm.CALLAZA_p_TablePrefix == CALLAZA.Base.CALLAZA_e_TablePrefix.Addon) ? callaza_l_clsAddSegm.CALLAZA_p_AddOnCode : callaza_l_clsAddSegm.CALLAZA_p_AddOnPrefix);
            }
            return callaza_a_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_a_sErrorMessage);
        }
    }
}
