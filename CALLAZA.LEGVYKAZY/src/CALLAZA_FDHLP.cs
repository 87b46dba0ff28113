/*
 * Shows a help form in the SAP Business One client. When the base form raises its load event, the
 * form first turns off all six toolbar icon flags. It then builds its title from a localized text
 * and the global description and writes the global help text into item "CALLAZA_THLP". Only after
 * that does the base load handling run. A click on item "3" closes the form.
 */
using System;
using System.Windows.Forms;
using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    #region FDHLP  ---------------------------------------------------------------------------------
    /// <summary>
    /// Help window. It shows the description and help text held in CALLAZA_GlobalVars, which are
    /// expected to be set before this form is created.
    /// </summary>
    public partial class CALLAZA_FDHLP : CALLAZA_Form
    {
        #region  DeklaraciaPremennych

        /// <summary>
        /// Kept so the two properties can reach the add-on's business layer and its code can key
        /// the localized text lookup.
        /// </summary>
        CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Passed as the form key when the localized title prefix is looked up, so it must match
        /// the key the language tables use.
        /// </summary>
        string callaza_i_sFormName = "CALLAZA_FDHLP";
        string callaza_i_sErrMsg = string.Empty;
        #endregion

        #region Konstruktor
        public CALLAZA_FDHLP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
        }
        #endregion

        #region properties

        #region generalProperties
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        #endregion
        #endregion
        #region Eventy
        /// <summary>
        /// The content is filled in before the base handler runs, so base load logic already sees
        /// the final title and help text.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Item "3" closes the form. The base handler still runs afterwards.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "3")
            {
                CALLAZA_p_SboForm.Close();
            }
            // BubbleEvent is left for the base handler to set.
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region MetódyFormulárov
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The localized text is found by add-on code, form name and the fixed key
                // "CALLAZA_m_LoadForm_01".
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                // The title is the localized prefix followed by the global description, with no
                // separator added.
                CALLAZA_p_SboForm.Title = callaza_i_sErrMsg + CALLAZA_GlobalVars.callaza_glo_FDHLPDescription;
                // The help text goes through the business layer's item setter rather than being
                // written on the item directly.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_THLP", CALLAZA_GlobalVars.callaza_glo_FDHLPHelp);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
    }
    #endregion
}
