/*
 * Shows a list of documents for a VAT report in a matrix, filtered by a code picked from a combo
 * box. The constructor must run its three steps in order: find which parent form opened it, copy
 * dates, group VAT flag and partner database from that parent, then load SQL selects 1 and 2 from
 * the XML source and put the SQL dates into them. On form load the period, template, time stamp
 * and form number from the parent are put into both selects. The combo is then filled from select
 * 2, and the matrix from select 1. When group VAT is on, rows from the partner database are
 * appended to the matrix rows.
 */
using System;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;
using CrystalDecisions.CrystalReports.Engine;

namespace CALLAZA.LEGVYKAZY
{
    //-------------------------------------------------------------------------------------
    // #Region "Zoznam DPH VAT"
    //-------------------------------------------------------------------------------------
    public class CALLAZA_FZDOSS : CALLAZA_Form
    {
        //-------------------------------------------------------------------------------------
        // #Region "UDT Constructor"
        //-------------------------------------------------------------------------------------
        public CALLAZA_FZDOSS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            //---------------------------------------------
            // #Region FORM-GLOBAL VARIABLES
            //---------------------------------------------
            callaza_i_sDatumOd = "";
            // Every string field starts as "" so that, when no parent is given and the setup steps
            // skip their work, the later Replace calls in CALLAZA_m_AktualizujZoznam act on an
            // empty string rather than on null.
            callaza_i_sDatumDo = "";
            callaza_i_sSQLDateFrom = "";
            callaza_i_sSQLDateTo = "";
            callaza_i_sDatabazaSKUP = "";
            //---------------------------------------------
            callaza_i_sSelectZoznamDokladov = "";
            callaza_i_sSelectZoznamKodyDS = "";
            //----------------------------------------------
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The add-on must be stored above first, because CALLAZA_p_Bussiness reads it and the
            // next two steps use that property.
            CALLAZA_m_SettingParentForms();         // Set which form is called me
            CALLAZA_m_SettingFormParams();          // Settings of Form parameters
            CALLAZA_m_SettingFormSelects();         // Settings of Form selects
        }

        //-------------------------------------------------------------------------------------
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent, neither reference is set and every later step that needs a parent
            // does nothing.
            if (CALLAZA_p_ParentObject != null)
            {
                // GetType returns the runtime type, so an instance of a class derived from either
                // form has a different full name and falls to the default branch, leaving both
                // references null.
                string callaza_l_sFormName = CALLAZA_p_ParentObject.GetType().FullName;
                switch (callaza_l_sFormName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDOSSSK21":
                        callaza_i_clsFDOSSSK21 = (CALLAZA_FDOSSSK21)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDOSSCZ21":
                        callaza_i_clsFDOSSCZ21 = (CALLAZA_FDOSSCZ21)CALLAZA_p_ParentObject;
                        break;
                    default:
                        break;
                }
            }
        }
        //-------------------------------------------------------------------------------------
        private void CALLAZA_m_SettingFormSelects()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // Select 1 lists the documents and select 2 lists the codes for the combo; both
                // are read from the same XML source, chosen by number.
                callaza_i_sSelectZoznamDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);
                // The period and month placeholders are replaced by an empty string, so they drop
                // out of the SQL text.
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_ZdanObdobie", "");
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Mesiac", "");
                //---------------------------------------------
                callaza_i_sSelectZoznamKodyDS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                // Uses the same date values as select 1, so the combo codes and the document list
                // cover the same date range.
                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);
                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_ZdanObdobie", "");
                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Mesiac", "");
            }
        }
        //-------------------------------------------------------------------------------------
        private void CALLAZA_m_SettingFormParams()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // The Slovak form takes precedence; only one of the two parent references is ever
                // set by CALLAZA_m_SettingParentForms.
                if (callaza_i_clsFDOSSSK21 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDOSSSK21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDOSSSK21.CALLAZA_p_DatumDo;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDOSSSK21.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDOSSSK21.CALLAZA_p_DatabazaSKUP;
                }
                else if (callaza_i_clsFDOSSCZ21 != null)
                {
                    callaza_i_sDatumOd = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatumDo;
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDOSSCZ21.CALLAZA_p_SkupinovaDPH;
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatabazaSKUP;
                }
                // The SAP date strings taken from the parent are converted into SQL literals once,
                // and the selects in CALLAZA_m_SettingFormSelects depend on them.
                callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, CALLAZA_p_SboCompany);
                callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, CALLAZA_p_SboCompany);
            }
        }
        //-------------------------------------------------------------------------------------
        // #Region Form-LOCAL VARIABLES and OBJECTS
        //-------------------------------------------------------------------------------------
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// At most one of these two references is set, and only by CALLAZA_m_SettingParentForms.
        /// </summary>
        private CALLAZA_FDOSSSK21 callaza_i_clsFDOSSSK21;
        private CALLAZA_FDOSSCZ21 callaza_i_clsFDOSSCZ21;
        private string callaza_i_sDatumOd;
        private string callaza_i_sDatumDo;
        private string callaza_i_sSQLDateFrom;
        private string callaza_i_sSQLDateTo;
        private string callaza_i_sDatabazaSKUP;
        /// <summary>
        /// Set only in CALLAZA_m_SettingFormParams. It decides whether the partner database is also
        /// queried and whether columns Col23 and Col24 stay visible.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH;
        /// <summary>
        /// Holds a select template that is filled in stages: the dates are added in the constructor
        /// and the period and form data at load. The callaza_DS and database placeholders are
        /// filled only in the per-call copy made in CALLAZA_m_AktualizujZoznam.
        /// </summary>
        private string callaza_i_sSelectZoznamDokladov;
        private string callaza_i_sSelectZoznamKodyDS;

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Goes through the stored add-on, so it is usable only after the constructor has
            // assigned callaza_i_clsAddOn.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        //----------------------------------------------
        #region Form Events
        //----------------------------------------------

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own data is loaded before the base handler runs. If loading throws, the
            // exception leaves this method and the base handler is never reached.
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        //----------------------------------------------
        #region Form Procedures
        //----------------------------------------------

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                //--------------------------------------------------
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The template value is copied from the parent's CALLAZA_ESAB item into this
                // form's item first, because the next replacements read it back from this form.
                if (callaza_i_clsFDOSSSK21 != null)
                {
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDOSSSK21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    // The quarter, year, template, time stamp and form number placeholders are
                    // filled once at load, on the stored select text, so later code changes only
                    // touch callaza_DS and the database placeholders.
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Kvartal", callaza_i_clsFDOSSSK21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Rok", callaza_i_clsFDOSSSK21.CALLAZA_p_Rok);
                    // A null value becomes "", and each single quote is doubled, the SQL way of
                    // writing a quote inside a string literal; for example ab'c becomes ab''c.
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Sablona", (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Znacka", callaza_i_clsFDOSSSK21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_FormNumber", callaza_i_clsFDOSSSK21.CALLAZA_p_FormNumber.ToString());
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Kvartal", callaza_i_clsFDOSSSK21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Rok", callaza_i_clsFDOSSSK21.CALLAZA_p_Rok);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Sablona", (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''")); ;
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Znacka", callaza_i_clsFDOSSSK21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_FormNumber", callaza_i_clsFDOSSSK21.CALLAZA_p_FormNumber.ToString());
                }
                else if (callaza_i_clsFDOSSCZ21 != null)
                {
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDOSSCZ21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Kvartal", callaza_i_clsFDOSSCZ21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Rok", callaza_i_clsFDOSSCZ21.CALLAZA_p_Rok);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Sablona", (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Znacka", callaza_i_clsFDOSSCZ21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_FormNumber", callaza_i_clsFDOSSCZ21.CALLAZA_p_FormNumber.ToString());
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Kvartal", callaza_i_clsFDOSSCZ21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Rok", callaza_i_clsFDOSSCZ21.CALLAZA_p_Rok);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Sablona", (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value ?? "").Replace("'", "''"));
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Znacka", callaza_i_clsFDOSSCZ21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_FormNumber", callaza_i_clsFDOSSCZ21.CALLAZA_p_FormNumber.ToString());
                }
                // The combo list comes from select 2, which has just been given the same period
                // and form data as the document select.
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKodyDS, true);
                // The "*" entry is added after the database values, with text looked up in the
                // language resources.
                CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_SboComboBox.ValidValues.Add("*", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                // Index 0 is the first entry in the combo's list, which is "*" only if no other
                // value was added before it. Its value then becomes the first filter used below.
                CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
                // Passes true for load, so no loading or clearing messages are shown in the status
                // bar during form load.
                CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        //-------------------------------------------------------------------------------------------
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Reloads only when the selected value actually changed, so picking the same code
            // again runs no query.
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CDS":
                        CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value, false);
                        break;
                    default:
                        break;
                }

            }
            // The base handler is always called, after any reload; it is what assigns BubbleEvent.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //-------------------------------------------------------------------------------------------
        private void CALLAZA_m_AktualizujZoznam(string callaza_a_sKodDS, bool callaza_a_bLoad)
        {
            string callaza_l_sSelect = "";
            string callaza_l_sSelectReplaced = "";
            try
            {
                // The selected code replaces callaza_DS. Quotes are doubled as with the template,
                // and a null code becomes "". This copy keeps both database placeholders so it can
                // be used for two queries.
                callaza_l_sSelect = callaza_i_sSelectZoznamDokladov.Replace("callaza_DS", (callaza_a_sKodDS ?? "").Replace("'", "''"));
                // The first query is against the current company: callaza_DatabazaSKUP1 becomes
                // its database name.
                callaza_l_sSelectReplaced = callaza_l_sSelect.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
                // callaza_DatabazaSKUP2 becomes "#" followed by the company database name when
                // group VAT is on, and is removed when it is off. For a company database named X
                // it becomes #X.
                callaza_l_sSelectReplaced = callaza_l_sSelectReplaced.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH == true ? "#" + CALLAZA_p_SboCompany.CompanyDB : "");
                // The matrix is cleared before the query, so if the query fails the form shows an
                // empty list rather than the rows for the previous code.
                CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_Clear();
                //-----------
                if (callaza_a_bLoad == false)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                }
                DataTable callaza_l_dtRecordSet = null;
                // The result is returned through the ref argument. The XML flag is taken from the
                // business object's setting.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectReplaced, ref callaza_l_dtRecordSet, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                if (callaza_i_bSkupinovaDPH == true)
                {
                    // The second query is built from callaza_l_sSelect, the text before any
                    // database substitution, so both SKUP placeholders are still present and can
                    // take the partner database name instead.
                    callaza_l_sSelectReplaced = callaza_l_sSelect.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                    callaza_l_sSelectReplaced = callaza_l_sSelectReplaced.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                    DataTable callaza_l_dtRecordSetSKUP = null;
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectReplaced, ref callaza_l_dtRecordSetSKUP, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                    DataRow callaza_l_drNew;
                    // Each partner row is copied by column name into a new row of the first table.
                    // Every column of the partner result must also exist in the first result, or
                    // the indexer throws and the error box below is shown.
                    foreach (DataRow callaza_l_dr in callaza_l_dtRecordSetSKUP.Rows)
                    {
                        callaza_l_drNew = callaza_l_dtRecordSet.NewRow();
                        foreach (DataColumn callaza_l_dc in callaza_l_dtRecordSetSKUP.Columns)
                        {
                            callaza_l_drNew[callaza_l_dc.ColumnName] = callaza_l_dr[callaza_l_dc.ColumnName];
                        }
                        callaza_l_dtRecordSet.Rows.Add(callaza_l_drNew);
                    }
                }
                // The form is frozen while the matrix is rebuilt. The finally block unfreezes it
                // even when an exception is thrown.
                CALLAZA_p_SboForm.Freeze(true);
                CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_SetMatrixFromDataTable(callaza_l_dtRecordSet, true);
                if (callaza_i_bSkupinovaDPH == false)
                {
                    // These two columns are hidden only when group VAT is off. The flag cannot
                    // change after construction, so they are never shown again for this form.
                    CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col23").Visible = false;
                    CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col24").Visible = false;
                }
                //-----------
                if (callaza_a_bLoad == false)
                {
                    // Clears the loading warning that was shown at the start of a non-load
                    // refresh.
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                CALLAZA_p_SboForm.Freeze(false);
                // Redraws the form after unfreezing so the new matrix contents appear.
                CALLAZA_p_SboForm.Update();
                //-------------------------------------------------------------
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box with the form name and method name, not thrown
                // again. During form load this means a failed query still lets loading go on.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_AktualizujZoznam :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
            }
        }

        #endregion

    }
}
