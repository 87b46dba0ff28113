/*
 * Loads query 100 from the parent form's SQL source file, fills its namespace and table-prefix
 * placeholders, reads the first value of its result as an integer and advances that integer
 * through a chain of numbered steps. The add-on and form passed in are kept in static fields, so
 * each call replaces what the previous call stored.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;

namespace CALLAZA.BANKA
{
    public partial class CALLAZA_DBEXEC
    {
        private static CALLAZA_AddOn callaza_i_clsAddOn;
        private static CALLAZA_Form callaza_i_clsParentForm;

        public static bool CALLAZA_m_ExecBatch(CALLAZA_AddOn callaza_a_clsAddOn, CALLAZA_Form callaza_a_ParentObject, out string callaza_a_sErrorMessage)
        {
            bool lResult = true;
            callaza_a_sErrorMessage = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_clsParentForm = callaza_a_ParentObject;
            string lSql = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(callaza_i_clsParentForm.CALLAZA_p_SqlSourceFileName, 100);
            if (lSql != "")
            {
                // Placeholder 0 takes the second namespace prefix when it is non-empty, otherwise
                // the first.
                lSql = lSql.Replace("callaza_parameter0", callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 != "" ? callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace2 : callaza_a_clsAddOn.CALLAZA_p_PrefixNamespace);
                lSql = lSql.Replace("callaza_parameter1", callaza_a_clsAddOn.CALLAZA_p_TablePrefix == CALLAZA_e_TablePrefix.Addon ? callaza_a_clsAddOn.CALLAZA_p_AddOnCode : callaza_a_clsAddOn.CALLAZA_p_AddOnPrefix);
                string l_GetValue0 = callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(lSql);
                // A missing or empty first value counts as step 0.
                int l_iResult0 = l_GetValue0 == "" ? 0 : callaza_i_clsParentForm.CALLAZA_m_ParseInt(l_GetValue0);

                var case0 = 0;
                var case1 = case0 + 1;
                // Each check sees the value left by the one before, so 0 becomes 1 and then 2 in a
                // single call.
                if (lResult && l_iResult0 == case0) { l_iResult0 = case1; }
                
                case0 = case0 + 1;
                case1 = case1 + 1;
                if (lResult && l_iResult0 == case0) { l_iResult0 = case1; }
                
                case0 = case0 + 1;
                case1 = case1 + 1;
            }
            return lResult;
        }
    }
}
