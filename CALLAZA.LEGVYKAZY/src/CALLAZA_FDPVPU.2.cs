/*
 * A parameter form for a report. On load it sets the toolbar, clicks CALLAZA_OUCT and picks the
 * default values "UZA" and "MES" in two combo boxes. Pressing CALLAZA_OUCT or CALLAZA_ODOK stores
 * a date-basis code in callaza_i_sTypDate. Pressing CALLAZA_BPRNT checks the mandatory fields and
 * then opens CALLAZA_FDVPU with this form as its parent object. Methods rethrow errors with the
 * form and method name in front of the message.
 */
#region NAMESPACE
using System;
using System.Linq;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using SboForm = SAPbouiCOM.Form;
using int32 = System.Int32;
#endregion
namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDPVPU : CALLAZA_Form
    {
        #region KONSTRUKTOR
        public CALLAZA_FDPVPU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName,callaza_a_ParentObject)
        {

            callaza_i_sErrMsg = string.Empty;

            // Stays empty, and CALLAZA_p_TypDate returns an empty string, until one of the two
            // option items is pressed.
            callaza_i_sTypDate = "";



            // Kept so CALLAZA_p_AddOn and CALLAZA_p_Bussiness can reach the add-on. The base
            // constructor receives the same object.
            callaza_i_clsAddOn = callaza_a_clsAddOn;


            CALLAZA_m_SettingFormSelects();

        }
        #endregion

        #region SETTING FORM SELECTS
        /// <summary>
        /// The body is empty, so the constructor's call to it does nothing.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {

        }
        #endregion

        #region PROPERTIES
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Reads the business object from the add-on on each access instead of keeping its
                // own copy.
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        public string CALLAZA_p_TypDate
        {
            get
            {
                return callaza_i_sTypDate;
            }
        }
        #endregion
        #region FORM LOAD EVENT
        protected override void CALLAZA_m_FormLoadEvent()
        {

            // The defaults are set before the base load handler runs.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }



        private void CALLAZA_m_LoadForm()
        {
            try
            {

                // Passes false for all six toolbar flags.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false,false, false);


                // Clicks the same item whose press sets callaza_i_sTypDate to "R" in the
                // item-pressed handler.
                CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_m_Click();

                ((SAPbouiCOM.ComboBox)CALLAZA_p_Items.Item("CALLAZA_CPOD").CALLAZA_p_SboComboBox).Select("UZA", SAPbouiCOM.BoSearchKey.psk_ByValue);

                ((SAPbouiCOM.ComboBox)CALLAZA_p_Items.Item("CALLAZA_CSP").CALLAZA_p_SboComboBox).Select("MES", SAPbouiCOM.BoSearchKey.psk_ByValue);
            }
            catch (Exception e)
            {
                // Only the message text is carried over. The original exception is not attached as
                // InnerException.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
            }
        }
        #endregion
        #region CALLAZA_M_ITEM_PRESSED_BEFOREACTIONFALSE
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Any item UID not matched here skips straight to the base handler.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":

                    CALLAZA_m_GenerujZostavu();

                    break;
                case "CALLAZA_OUCT":
                    // "R" is the posting-date basis and "T" the document-date basis. The report
                    // form reads the choice through CALLAZA_p_TypDate.
                    callaza_i_sTypDate = "R";

                    break;
                case "CALLAZA_ODOK":
                    callaza_i_sTypDate = "T";


                    break;


            }
            // Always runs after the switch, and BubbleEvent comes only from the base handler.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);


        }
        #endregion

        #region GENEROWANIE RAPORTU
        private void CALLAZA_m_GenerujZostavu()
        {

            try
            {
  


                // On success the required fields are all filled. On failure callaza_i_sErrMsg
                // carries the text that lists what is missing.
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
                {
                    // Shows a localized warning, looked up by the key CALLAZA_m_GenerujZostavu_01,
                    // before the report form is created.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // Passing this gives the new form a reference back to this form's properties.
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVPU", this);

                }
                else 
                {

                    // Shows the missing-field text in a message box, and no report form is opened.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }

            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + e.Message);
            }
            finally
            {
                // Clears the status bar on success and on failure, including the warning set
                // above.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }

        }
        #endregion

    }
}
