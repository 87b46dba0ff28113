/*
 * Decides whether a demo-limited action may go ahead, judged by the runtime type of the object
 * that asks. The first three overloads each fill in a default (message, add flag, empty module
 * code) and pass on to the fullest overload, which does the check. A static flag shared by all
 * calls turns the check on or off. When the flag is on and the caller is one of two named types,
 * the result is false and a localized error text is returned.
 */
using System;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Gateway;
using CALLAZA.Base.DataInterface;
using CALLAZA.Base.ConnectionInterface;
using SAPbouiCOM;
using SAPbobsCOM;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_DEMO
    {

        #region Variables

        /// <summary>
        /// Passed to the message lookup as the form key, so the error text is found under this
        /// name.
        /// </summary>
        private const string callaza_i_sFormName = "CALLAZA_DEMO";

        /// <summary>
        /// Static, so one value governs every check in the process; it starts true, so checks are
        /// active until something sets it false.
        /// </summary>
        private static bool callaza_i_bUseDemo = true;

        #endregion Variables


        #region Properties

        /// <summary>
        /// Setting this to false makes every CALLAZA_m_CheckDemo call return true without looking
        /// at the parent object.
        /// </summary>
        public static bool CALLAZA_p_UseDemo
        {
            get { return callaza_i_bUseDemo; }
            set { callaza_i_bUseDemo = value; }
        }

        #endregion Properties


        #region Functions

        /// <summary>
        /// Kontrola spuštění demoverze podle typu nadřazeného objektu
        /// </summary>
        public static bool CALLAZA_m_CheckDemo(Object callaza_a_ParentObject, CALLAZA_Bussiness callaza_a_clsBussiness)
        {

            string callaza_l_sErrorMessage = "";
            // The message is received here and then dropped, so callers of this overload see only
            // the result.
            return (CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_l_sErrorMessage));
        }
        
        
        /// <summary>
        /// Kontrola spuštění demoverze podle typu nadřazeného objektu
        /// </summary>
        /// <param name="callaza_a_sErrorMessage">Chybová zpráva při neuspěšné kontrole</param>
        public static bool CALLAZA_m_CheckDemo(Object callaza_a_ParentObject,
                                                                CALLAZA_Bussiness callaza_a_clsBussiness,
                                                                out string callaza_a_sErrorMessage)
        {

            callaza_a_sErrorMessage = "";
            // This overload passes true as the add flag.
            return (CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, true));
        }


        /// <summary>
        /// Kontrola spuštění demoverze podle typu nadřazeného objektu
        /// </summary>
        /// <param name="callaza_a_sErrorMessage">Chybová zpráva při neuspěšné kontrole</param>
        public static bool CALLAZA_m_CheckDemo(Object callaza_a_ParentObject,
                                                                CALLAZA_Bussiness callaza_a_clsBussiness,
                                                                out string callaza_a_sErrorMessage,
                                                                bool callaza_a_bAdd)
        {

            callaza_a_sErrorMessage = "";
            // This overload passes an empty module code.
            return (CALLAZA_m_CheckDemo(callaza_a_ParentObject, callaza_a_clsBussiness, out callaza_a_sErrorMessage, callaza_a_bAdd, ""));
        }


        /// <summary>
        /// Kontrola spuštění demoverze podle typu nadřazeného objektu
        /// </summary>
        /// <param name="callaza_a_sErrorMessage">Chybová zpráva při neuspěšné kontrole</param>
        /// <param name="callaza_a_sModulCode">Kod modulu</param>
        public static bool CALLAZA_m_CheckDemo(Object callaza_a_ParentObject,
                                                                CALLAZA_Bussiness callaza_a_clsBussiness,
                                                                out string callaza_a_sErrorMessage,
                                                                bool callaza_a_bAdd,
                                                                string callaza_a_sModulCode)
        {

            // Starts true, so a null parent or a disabled flag lets the action pass.
            bool callaza_l_bCheck = true;
            callaza_a_sErrorMessage = "";

            try
            {

                if (callaza_i_bUseDemo && callaza_a_ParentObject != null)
                {
                    // The match is on the exact full type name, so a subclass of either type does
                    // not match.
                    if (callaza_a_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_SAPMENU" || callaza_a_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_SAPFORM")
                    {
                        callaza_l_bCheck = false;
                        // If the business object is null, the resulting exception is caught and
                        // rethrown below.
                        callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(callaza_a_clsBussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CheckDemo_02");
                    }
                }


            }
            catch (Exception ex)
            {
                // Any failure surfaces as a plain Exception whose message is the original text
                // prefixed with "CheckDemo :: ".
                throw new Exception("CheckDemo :: " + ex.Message);
            }

            return (callaza_l_bCheck);
        }

        #endregion Functions

    }
}
