/*
 * Shows, in the CALLAZA_MPU matrix, the underlying records for a VAT statement opened from an SK
 * or CZ parent form. The constructor first detects the parent type, then copies its dates,
 * group-VAT flag and group database, then loads SQL text 1 and fills in the date placeholders. On
 * form load the remaining placeholders are filled from the parent, the database combo is shown or
 * hidden, and the matrix is filled. Each later change of the database combo re-runs the query
 * against the chosen database.
 */
using System;
using System.Resources;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Configuration;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FZOSSPU : CALLAZA_Form
    {
        /// <summary>
        /// Form constructor
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Instance of working CALLAZA_AddOn</param>
        /// <param name="callaza_a_sFormName">SAP form name</param>
        /// <param name="callaza_a_ParentObject">Parent form object</param>
        public CALLAZA_FZOSSPU(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName,
            object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Start every string field empty, so they hold empty text rather than null when no
            // recognised parent supplies values.
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sSQLDateFrom = "";
            callaza_i_sSQLDateTo = "";
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sSelectPodklady = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The order matters: CALLAZA_m_SettingFormParams reads the typed parent fields set
            // here, and CALLAZA_m_SettingFormSelects substitutes the SQL dates that
            // CALLAZA_m_SettingFormParams converts.
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormParams();
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Read parameters for parents forms
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // Matches the parent by its full type name; any other parent type leaves both
                // typed fields null, so every parent-specific step later is skipped.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDOSSSK21":
                        callaza_i_clsFDOSSSK21 = (CALLAZA_FDOSSSK21)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDOSSCZ21":
                        callaza_i_clsFDOSSCZ21 = (CALLAZA_FDOSSCZ21)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        /// <summary>
        /// Over SQL
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // Builds the base query from SQL text 1. The dates are filled in and the period
                // and month placeholders removed now. Quarter, year, template, time stamp and form
                // number are filled at load, and callaza_DatabazaSKUP2 on each refresh.
                callaza_i_sSelectPodklady = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
                callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);
                callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_ZdanObdobie", "");
                callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Mesiac", "");
            }
        }

        /// <summary>
        /// Reading parameters from parents forms
        /// </summary>
        private void CALLAZA_m_SettingFormParams()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // Only one of the two typed parent fields can be set, because
                // CALLAZA_m_SettingParentForms assigns at most one, so at most one of these blocks
                // runs.
                if (callaza_i_clsFDOSSSK21 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDOSSSK21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDOSSSK21.CALLAZA_p_DatumDo;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDOSSSK21.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDOSSSK21.CALLAZA_p_DatabazaSKUP;
                }

                if (callaza_i_clsFDOSSCZ21 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatumDo;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDOSSCZ21.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatabazaSKUP;
                }

                // Both dates are converted once here, for CALLAZA_m_SettingFormSelects; if neither
                // parent matched, the empty strings set in the constructor are what get converted.
                callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, CALLAZA_p_SboCompany);
                callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, CALLAZA_p_SboCompany);
            }
        }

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
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Event after form is loaded
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Method for form initialization
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are passed as false.
                CALLAZA_m_SwitchToolBarIcons(false, false, false,
                    false, false, false);

                if (callaza_i_clsFDOSSSK21 != null)
                {
                    // Without group VAT, the label and combo are hidden and the combo disabled.
                    // The later refresh still passes whatever value the hidden combo holds.
                    if (!callaza_i_bSkupinovaDPH)
                    {
                        CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_CSKDB", false);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                    else
                    {
                        // With group VAT the combo offers two databases: the current company's and
                        // the group database. The SK parent case then selects the same value the
                        // parent's combo holds.
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(callaza_i_clsFDOSSSK21.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value, BoSearchKey.psk_ByValue);
                    }

                    // The template is copied from the parent before being substituted, because the
                    // callaza_Sablona replacement reads it back from this form's item.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDOSSSK21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Kvartal", callaza_i_clsFDOSSSK21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Rok", callaza_i_clsFDOSSSK21.CALLAZA_p_Rok);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Znacka", callaza_i_clsFDOSSSK21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_FormNumber", callaza_i_clsFDOSSSK21.CALLAZA_p_FormNumber.ToString());
                }

                if (callaza_i_clsFDOSSCZ21 != null)
                {
                    if (!callaza_i_bSkupinovaDPH)
                    {
                        CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_CSKDB", false);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
                        // Unlike the SK branch, the CZ branch always preselects index 0, which is
                        // the current company database added just above.
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
                    }

                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDOSSCZ21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Kvartal", callaza_i_clsFDOSSCZ21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Rok", callaza_i_clsFDOSSCZ21.CALLAZA_p_Rok);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_Znacka", callaza_i_clsFDOSSCZ21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectPodklady = callaza_i_sSelectPodklady.Replace("callaza_FormNumber", callaza_i_clsFDOSSCZ21.CALLAZA_p_FormNumber.ToString());
                }

                String callaza_t_END01 = "";
                // The local currency code from the admin settings replaces the %mena% token in the
                // titles of Col6 and Col7.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_t_END01);

                CALLAZA_p_Matrixes["CALLAZA_MPU"].CALLAZA_p_SboMatrix.Columns.Item("Col6").TitleObject.Caption = CALLAZA_p_Matrixes["CALLAZA_MPU"].CALLAZA_p_SboMatrix.Columns.Item("Col6").TitleObject.Caption.Replace("%mena%", callaza_t_END01);
                CALLAZA_p_Matrixes["CALLAZA_MPU"].CALLAZA_p_SboMatrix.Columns.Item("Col7").TitleObject.Caption = CALLAZA_p_Matrixes["CALLAZA_MPU"].CALLAZA_p_SboMatrix.Columns.Item("Col7").TitleObject.Caption.Replace("%mena%", callaza_t_END01);

                // First fill passes true as the load flag, which skips the status bar messages
                // shown on later refreshes.
                CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs on the after-action pass (BeforeAction false) and only when the selection
            // really changed, so the combo already holds the new database name read here.
            if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_CSKDB")
            {
                CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value, false);
            }

            // The base handler runs after the refresh and sets BubbleEvent.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_AktualizujZoznam(String callaza_a_sDatabaza, Boolean callaza_a_bLoad)
        {
            try
            {
                String callaza_t_sSelect = "";

                // The database is substituted into a local copy, so callaza_i_sSelectPodklady
                // keeps its placeholder and can be reused for every later switch.
                callaza_t_sSelect = callaza_i_sSelectPodklady.Replace("callaza_DatabazaSKUP2", callaza_a_sDatabaza);

                // The matrix is cleared before querying, so if the query fails the matrix is left
                // empty rather than showing the previous database's rows.
                CALLAZA_p_Matrixes["CALLAZA_MPU"].CALLAZA_m_Clear();

                if (!callaza_a_bLoad)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"),
                        BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                }

                System.Data.DataTable callaza_t_DataTable = null;
                // The final argument passes the Bussiness object's own CALLAZA_p_GetDataTableAsXML
                // setting through to the call; the result comes back in the ref parameter.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_t_sSelect, ref callaza_t_DataTable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                // The form is frozen only around the matrix fill. The finally block unfreezes it
                // again if the fill throws before the normal unfreeze.
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_p_Matrixes["CALLAZA_MPU"].CALLAZA_m_SetMatrixFromDataTable(callaza_t_DataTable, true);

                if (!callaza_a_bLoad)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText("",
                        BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                CALLAZA_p_SboForm.Freeze(false);
                // Update after unfreezing redraws the form with the new rows.
                CALLAZA_p_SboForm.Update();
            }
            catch (Exception ex)
            {
                // Errors are reported in a message box prefixed with the form and method name
                // instead of propagating to the combo event.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_AktualizujZoznam :: " + ex.Message,
                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
            }
        }
    }
}
