/*
 * Runs a small SAP Business One form where the user picks a starting and an ending account, each
 * through a lookup list limited to rows whose Postable is Y, and hands that range back to the form
 * that opened it. When the form loads, the parent object is inspected: if it is a CALLAZA_FHK or a
 * CALLAZA_FS, its CALLAZA_p_VyberCislaUctov value is copied and decides whether the lookups key on
 * AcctCode or AccntntCod. Picking from a lookup writes the chosen code into the field that raised
 * the event. Pressing CALLAZA_BOK passes both field values with "x" to the parent's
 * CALLAZA_m_OznacenieUctov and then closes the form.
 */
using System;
using System.Data;
using System.Data.SqlClient;//Nevymazovat
using CALLAZA;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Functions;
using CALLAZA.Base.Message;
using CALLAZA.Base.Rights;
using CALLAZA.Base.SBOObjects;
using CALLAZA.Base.SystemForm;
using CALLAZA.Base.Word;
using SAPbouiCOM;
using SAPbouiCOM.Framework;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FVU : CALLAZA_Form
    {
        /// <summary>
        /// Stores the add-on and starts with an empty account selection; the parent is only
        /// examined later, when the form loads, so callaza_i_sVyberCislaUctov stays empty until
        /// then.
        /// </summary>
        public CALLAZA_FVU(CALLAZA_AddOn callaza_a_clsAddOn
            , string callaza_a_sFormName
            , object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn
                , callaza_a_sFormName
                , callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = String.Empty;
            
            callaza_i_sVyberCislaUctov = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingFormSelects();
        }
        #region Private

        #region Metody probehli pri kontruktore originalne

        /// <summary>
        /// Matches the parent by its exact full type name, so a parent of any other type, including
        /// a subclass of either form, falls to no case; then neither callaza_i_clsFHK nor
        /// callaza_i_clsFS is set, and the OK button only closes the form.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FHK":

                        callaza_i_clsFHK = (CALLAZA_FHK)CALLAZA_p_ParentObject;
                        callaza_i_sVyberCislaUctov = callaza_i_clsFHK.CALLAZA_p_VyberCislaUctov;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FS":
                        callaza_i_clsFS = (CALLAZA_FS)CALLAZA_p_ParentObject;
                        callaza_i_sVyberCislaUctov = callaza_i_clsFS.CALLAZA_p_VyberCislaUctov;
                        break;
                }
            }
        }


        private void CALLAZA_m_SettingFormSelects()
        {
            
        }

        #endregion

        #endregion

        #region Public

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return (CALLAZA_AddOn)callaza_i_clsAddOn;
            }
        }


        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return (CALLAZA_Bussiness)callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }


        /// <summary>
        /// Write-only setter for the starting account field CALLAZA_EOD; reads go through
        /// CALLAZA_p_Items directly, as in the OK handler.
        /// </summary>
        public string CALLAZA_p_UcetOd
        {
            set
            {
                CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value = value;
            }
        }


        /// <summary>
        /// Write-only setter for the ending account field CALLAZA_EDO, the counterpart of
        /// CALLAZA_p_UcetOd.
        /// </summary>
        public string CALLAZA_p_UcetDo
        {
            set
            {
                CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value = value;
            }
        }


        protected override void CALLAZA_m_FormLoadEvent()
        {
            //===================================================================================
            // Nacitanie okna na zaklade hodnot
            //===================================================================================
            CALLAZA_m_LoadForm();
            // The form is set up first, so the base load handling runs on a form whose lookups and
            // OK mode are already in place.
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region Events

        protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EOD":
                case "CALLAZA_EDO":
                    // The column read from the chosen row must match the one the lookup list was
                    // built on in CALLAZA_m_LoadForm: "2" selects AccntntCod, and any other value,
                    // including an empty one, selects AcctCode.
                    CALLAZA_m_HandleChooseFromList(ref pVal, (callaza_i_sVyberCislaUctov == "2" ? "AccntntCod" : "AcctCode"), "", "", "", "");
                    break;
            }
            // Runs for every item, including those the switch above ignores.
            base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BOK":
                    // At most one of the two parents is set, because CALLAZA_m_SettingParentForms
                    // assigns one field per matched type; both field values are sent exactly as
                    // they stand.
                    if (callaza_i_clsFHK != null)
                    {
                        callaza_i_clsFHK.CALLAZA_m_OznacenieUctov(
                             CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value
                            ,CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value
                            ,"x"
                            );
                    }
                    else if (callaza_i_clsFS != null)
                    {
                        callaza_i_clsFS.CALLAZA_m_OznacenieUctov(
                             CALLAZA_p_Items["CALLAZA_EOD"].CALLAZA_p_Value
                            ,CALLAZA_p_Items["CALLAZA_EDO"].CALLAZA_p_Value
                            ,"x"
                            );
                    }
                    // The form closes whether or not a parent was found, and the base handler
                    // still runs afterwards with the same event.
                    CALLAZA_p_SboForm.Close();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Other

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Passes false for all six toolbar switches.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // This must run before the lookup lists are set, because it fills
                // callaza_i_sVyberCislaUctov, which decides the key column. If there is no known
                // parent, the value stays empty and account codes are used.
                CALLAZA_m_SettingParentForms();
                //===================================================================================
                // Nastavenie pre vyhladavanie v tabulkach
                //===================================================================================
                CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EOD", "CFL1", "1", (callaza_i_sVyberCislaUctov == "2" ? "AccntntCod" : "AcctCode")
                    , BoConditionOperation.co_EQUAL, "Postable", "Y");
                // Both lookups use the same key column and the same Postable = Y filter, so the
                // start and end fields offer the same rows; they differ only in their list ids
                // CFL1 and CFL2.
                CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_EDO", "CFL2", "1", (callaza_i_sVyberCislaUctov == "2" ? "AccntntCod" : "AcctCode")
                    , BoConditionOperation.co_EQUAL, "Postable", "Y");
                
                // Leaves the form in OK mode once setup is done.
                CALLAZA_m_ModeOk();
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        
        /// <summary>
        /// Copies values from the chosen row: column 1 goes into the field that raised the event,
        /// and the optional columns 2 and 3 go into the items named by callaza_a_sItem2 and
        /// callaza_a_sItem3.
        /// </summary>
        private void CALLAZA_m_HandleChooseFromList(ref ItemEvent pVal, string callaza_loc_sColumn1, string callaza_loc_sColumn2, string callaza_loc_sColumn3, string callaza_a_sItem2, string callaza_a_sItem3)
        {
            try
            {
                SAPbouiCOM.DataTable callaza_loc_SelectedVal = ((ChooseFromListEvent)(pVal)).SelectedObjects;
                // A null table leaves every field untouched.
                if (callaza_loc_SelectedVal != null)
                {
                    
                    CALLAZA_Item callaza_loc_clsItem = CALLAZA_p_Items[pVal.ItemUID];
                    // Only row 0 is read, so when several rows are selected, the rest are ignored.
                    callaza_loc_clsItem.CALLAZA_p_ValueConverted = Convert.ToString(callaza_loc_SelectedVal.GetValue(callaza_loc_sColumn1,0));
                    // Example: with columns 2 and 3 both named, each item gets its column; with
                    // column 2 named and column 3 empty, item 2 gets column 2 and item 3 is set to
                    // an empty string; with column 2 empty, nothing more is written even if column
                    // 3 is named. The calls in this form pass all three empty, so only the event's
                    // own field is filled.
                    if (callaza_loc_sColumn2 != "" & callaza_loc_sColumn3 != "")
                    {
                        CALLAZA_m_NaplnItemy(
                               Convert.ToString(callaza_loc_SelectedVal.GetValue(callaza_loc_sColumn2, 0))
                              ,Convert.ToString(callaza_loc_SelectedVal.GetValue(callaza_loc_sColumn3, 0))
                              ,callaza_a_sItem2
                              ,callaza_a_sItem3
                            );
                    }
                    else if (callaza_loc_sColumn2 != "")
                    {
                        CALLAZA_m_NaplnItemy(
                               Convert.ToString(callaza_loc_SelectedVal.GetValue(callaza_loc_sColumn2, 0))
                              ,""
                              ,callaza_a_sItem2
                              ,callaza_a_sItem3
                            );
                    }
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }
        

        /// <summary>
        /// Writes each value into the item whose id is given and skips any item whose id is an
        /// empty string, so a caller can fill one field and leave the other alone.
        /// </summary>
        private void CALLAZA_m_NaplnItemy(string callaza_a_sValue2
            , string callaza_a_sValue3
            , string callaza_a_sItem2
            , string callaza_a_sItem3)
        {
            try
            {

                if (callaza_a_sItem2 != "")
                {
                    CALLAZA_p_Items[callaza_a_sItem2].CALLAZA_p_ValueConverted = callaza_a_sValue2;
                }

                if (callaza_a_sItem3 != "")
                {
                    CALLAZA_p_Items[callaza_a_sItem3].CALLAZA_p_ValueConverted = callaza_a_sValue3;
                }
            }
            catch (Exception Ex)
            {
                throw Ex;
            }
        }

        #endregion
        
    }
}
