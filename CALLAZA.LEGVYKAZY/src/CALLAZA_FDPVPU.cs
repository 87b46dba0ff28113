/*
 * Collects report parameters on a SAP Business One form and opens the CALLAZA_FDVPU form with
 * itself as parent. On load it disables the toolbar icons, clicks CALLAZA_OUCT so the date-type
 * field gets its first value, and preselects both combo boxes. Item-pressed events switch
 * callaza_i_sTypDate between "R" and "T". For CALLAZA_BPRNT they check mandatory items before
 * opening the follow-up form. Both private workers rethrow failures with the form name and method
 * name prefixed to the message.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDPVPU : CALLAZA_Form
    {
        /// <summary>
        /// Kept from the constructor argument so the properties and the report step can reach the
        /// add-on, its business object and its application.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn; //instance CALLAZA_AddOn
        /// <summary>
        /// Buffer for the text the mandatory-field check hands back, shown in the message box when
        /// the check fails.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Empty until the first option click; the item-pressed handler sets it only to "R" or "T".
        /// </summary>
        private string callaza_i_sTypDate = "";
        public CALLAZA_FDPVPU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The called method has an empty body, so this call changes nothing yet.
            this.CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingFormSelects()
        {
        }

        /// <summary>
        /// Get Property CALLAZA_AddOn
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }


        /// <summary>
        /// Get Property CALLAZA_p_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Get Property CALLAZA_p_TypDate
        /// </summary>
        public string CALLAZA_p_TypDate
        {
            get { return this.callaza_i_sTypDate; }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Form setup runs before the base load handler, so the defaults are in place when the
            // base logic runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Called with all six flags false.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false,
                                                false, false, false);

                // Clicking CALLAZA_OUCT on load goes through the item-pressed handler, so the
                // posting-date basis "R" is set before the user touches anything; without it
                // CALLAZA_p_TypDate stays empty.
                this.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();

                // Defaults are picked by value, so each combo box must hold these values. Any
                // failure here is rewrapped by the catch below.
                this.CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_SboComboBox.Select("UZA", BoSearchKey.psk_ByValue);
                this.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_SboComboBox.Select("MES", BoSearchKey.psk_ByValue);
            }
            catch (System.Exception ex)
            {
                throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            switch (pVal.ItemUID)
            {
                case ("CALLAZA_BPRNT"):
                    this.CALLAZA_m_GenerujZostavu();
                    break;

                case ("CALLAZA_OUCT"):
                    // "R" marks the posting-date basis picked by the CALLAZA_OUCT option;
                    // CALLAZA_FDVPU can read it through CALLAZA_p_TypDate.
                    this.callaza_i_sTypDate = "R";
                    break;

                case ("CALLAZA_ODOK"):
                    this.callaza_i_sTypDate = "T";
                    break;
            }
            // The base handler runs after the switch for every item, including ones not listed,
            // and it is what sets BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_GenerujZostavu()
        {
            try
            {
                // The mandatory-field check fills callaza_i_sErrMsg on failure, and that text is
                // what the message box shows.
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out this.callaza_i_sErrMsg))
                {
                    // On success a warning-type message from the language table is shown just
                    // before the follow-up form is created.
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                                                                             this.CALLAZA_p_FormName,
                                                                                                                             "CALLAZA_m_GenerujZostavu_01"),
                                                                                                                             BoMessageTime.bmt_Short,
                                                                                                                             BoStatusBarMessageType.smt_Warning);

                    // Passing this form as the parent object gives the new form a link back to
                    // this instance.
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVPU", this);
                }
                else
                {
                    // Shows whatever text the mandatory check left in callaza_i_sErrMsg.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

            }
            catch (System.Exception ex)
            {
                throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + ex.Message);
            }
            finally
            {
                // Runs on every exit, including a thrown exception, and blanks the status bar. The
                // warning set above is therefore replaced once the follow-up form has been
                // created.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("",
                                                                                            BoMessageTime.bmt_Medium,
                                                                                            BoStatusBarMessageType.smt_None);
            }
        }
    }
}
