/*
 * Decides whether a caller may go on while demo mode is on, using one flag shared by the whole
 * process. The shorter CALLAZA_m_CheckDemo overloads each fill in one default and call the next,
 * ending in the five-argument version, which does the check. It returns false, with a message from
 * CALLAZA_Lang, only when the flag is set and the parent object's runtime type is CALLAZA_SAPMENU
 * or CALLAZA_SAPFORM. A null parent, any other parent or demo mode turned off gives true and an
 * empty message.
 */
using System;
using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_DEMO
    {
        /// <summary>
        /// Form key passed to CALLAZA_Lang when looking up the demo error message.
        /// </summary>
        private const string callaza_i_sFormName = "CALLAZA_DEMO";
        /// <summary>
        /// Shared by the whole process. The static constructor turns demo mode on until
        /// CALLAZA_p_UseDemo is set to false.
        /// </summary>
        private static bool callaza_i_bUseDemo;

        static CALLAZA_DEMO()
        {
            callaza_i_bUseDemo = true;
        }

        public CALLAZA_DEMO()
        {
        }

        /// <summary>
        /// Setting false makes every overload return true with an empty message.
        /// </summary>
        public static bool CALLAZA_p_UseDemo
        {
            get
            {
                return callaza_i_bUseDemo;
            }
            set
            {
                callaza_i_bUseDemo = value;
            }
        }

        /// <summary>
        /// Discards the message, so callers learn only the true or false result.
        /// </summary>
        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness)
        {
            string callaza_l_sErrMsg = "";
            return CALLAZA_m_CheckDemo(callaza_a_ParentObject,callaza_a_clsBussiness, out callaza_l_sErrMsg);
        }

        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage)
        {
            callaza_a_sErrorMessage = "";
            return CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, true);
        }

        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage, bool callaza_a_bAdd)
        {
            callaza_a_sErrorMessage = "";
            return CALLAZA_m_CheckDemo(callaza_a_ParentObject,callaza_a_clsBussiness, out callaza_a_sErrorMessage, callaza_a_bAdd,"");
        }

        public static bool CALLAZA_m_CheckDemo(object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness, out string callaza_a_sErrorMessage, bool callaza_a_bAdd, string callaza_a_sModulCode)
        {
            bool callaza_l_bRetValue = true;
            callaza_a_sErrorMessage = "";
            CALLAZA.Base.DataSupply.CALLAZA_DataSupply callaza_l_clsDSc = null;

            try
            {
                if (callaza_i_bUseDemo && callaza_a_ParentObject != null)
                {
                    // Full type names are compared as strings, so only these exact classes match;
                    // a subclass or a type in another namespace passes the check.
                    if (callaza_a_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_SAPMENU" || callaza_a_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_SAPFORM")
                    {
                        callaza_l_bRetValue = false;
                        // callaza_a_clsBussiness is read only on this path, so a null business
                        // object fails only when a blocked parent is given; that
                        // NullReferenceException is then wrapped below.
                        callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_a_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckDemo_02");
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure comes out as a plain Exception whose message is prefixed with
                // CheckDemo ::, so callers cannot catch it by its original type.
                throw new Exception("CheckDemo :: " + ex.Message);
            }
            finally
            {
                if (callaza_l_clsDSc != null)
                {
                    callaza_l_clsDSc.Dispose();
                }
            }
            return callaza_l_bRetValue;
        }
    }
}
