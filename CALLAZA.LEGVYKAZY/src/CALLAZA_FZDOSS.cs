/*
 * Shows a list read by an SQL query for a period handed down by a parent form, filtered by a code
 * chosen in a combo box. The constructor finds the parent, copies its dates, group VAT flag and
 * partner database name, converts the dates to SQL form, loads two query templates from the XML
 * source and fills in their date placeholders. On form load the remaining placeholders are filled
 * from the parent. The code query then fills the combo, a "*" entry is added, the first entry is
 * selected and the matrix is filled. Each later combo change re-runs the list query with the
 * chosen code; when group VAT is on, a second query against the partner database is run and its
 * rows are appended before the matrix is filled.
 */
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;
using System;
using System.Data;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// The two select fields are changed in place, step by step: dates in the constructor, then
    /// quarter, year, template, time stamp and form number on load. The code and database
    /// placeholders are only ever replaced into local copies, so the field text stays reusable for
    /// every combo change.
    /// </summary>
    public class CALLAZA_FZDOSS : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
       
        /// <summary>
        /// Copied from the parent. When true, the list is built from two queries, the second
        /// database placeholder gets a "#" prefix, and columns Col23 and Col24 stay visible.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH = false;

        /// <summary>
        /// At most one of these two is set, chosen by the parent's runtime type name. Both stay
        /// null when there is no parent or it is of another type, and then the dates, flag and
        /// database name keep their defaults.
        /// </summary>
        private CALLAZA_FDOSSCZ21 callaza_i_clsFDOSSCZ21 = null;
        private CALLAZA_FDOSSSK21 callaza_i_clsFDOSSSK21 = null;

        // datum do / datum od
        private string callaza_i_sDatumOd = "";
        /// <summary>
        /// Dates as the parent gives them. The two SQL fields below hold the same dates after
        /// CALLAZA_m_ConvertDateSapToSql and are what the query templates receive.
        /// </summary>
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sSQLDateFrom = "";
        private string callaza_i_sSQLDateTo = "";

        /// <summary>
        /// Partner database name from the parent; in the second query it replaces both database
        /// placeholders.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";

        /// <summary>
        /// List query template: XML entry 1 of the SQL source file. After load it still holds
        /// callaza_DS, callaza_DatabazaSKUP1 and callaza_DatabazaSKUP2, which
        /// CALLAZA_m_AktualizujZoznam resolves per call.
        /// </summary>
        private string callaza_i_sSelectZoznamDokladov = "";
        /// <summary>
        /// Code query template: XML entry 2, filled the same way but used only once, on load, to
        /// fill the combo box.
        /// </summary>
        private string callaza_i_sSelectZoznamKodyDS = "";
      
        public CALLAZA_FZDOSS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // SET MEMBERS
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // FORM
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormParams();
            // Must run after CALLAZA_m_SettingFormParams, because the SQL date strings it
            // substitutes are only filled there. Called in the other order, the date placeholders
            // would be replaced with empty strings.
            CALLAZA_m_SettingFormSelects();
        }

        // --------------------------------------------------------------------------------
        // SETTINGS
        // --------------------------------------------------------------------------------
        #region SETTINGS
        // formularove nastavenia - rodicovsky //////////////////////////////////////////////
        private void CALLAZA_m_SettingParentForms()
        {
            // Without a parent nothing is set here, and the other two setting methods skip their
            // work too, so both select strings stay empty.
            if (CALLAZA_p_ParentObject != null)
            {
                // Matches on the full type name as a string. A parent class renamed or moved to
                // another namespace falls through the switch and leaves both fields null without
                // an error.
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

        // formularove nastavenia - nacitanie selektov //////////////////////////////////////
        private void CALLAZA_m_SettingFormSelects()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // zoznam dokladov
                callaza_i_sSelectZoznamDokladov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

                // Date placeholders get the SQL-form dates, so CALLAZA_m_SettingFormParams must
                // already have run.
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);

                // The period and month placeholders are replaced with empty text, so nothing is
                // left in their place in the query.
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_ZdanObdobie", "");
                callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Mesiac", "");

                // zoznam kodov dodania sluzby
                callaza_i_sSelectZoznamKodyDS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);

                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_DatumOd", callaza_i_sSQLDateFrom);
                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_DatumDo", callaza_i_sSQLDateTo);

                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_ZdanObdobie", "");
                callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Mesiac", "");
            }
        }

        // formularove nastavenia - nacitanie premennych ////////////////////////////////////
        private void CALLAZA_m_SettingFormParams()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // The SK parent is checked first; since CALLAZA_m_SettingParentForms sets only one
                // of the two fields, at most one branch runs.
                if (callaza_i_clsFDOSSSK21 != null)
                {
                    // datumy
                    callaza_i_sDatumOd = callaza_i_clsFDOSSSK21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDOSSSK21.CALLAZA_p_DatumDo;

                    // skupinova dph
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDOSSSK21.CALLAZA_p_SkupinovaDPH;

                    // databaza - skupina
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDOSSSK21.CALLAZA_p_DatabazaSKUP;
                }
                else if (callaza_i_clsFDOSSCZ21 != null)
                {
                    // datumy
                    callaza_i_sDatumOd = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatumDo;

                    // skupinova dph
                    callaza_i_bSkupinovaDPH = callaza_i_clsFDOSSCZ21.CALLAZA_p_SkupinovaDPH;

                    // databaza - skupina
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDOSSCZ21.CALLAZA_p_DatabazaSKUP;
                }

                // Runs even when neither parent branch ran, and then converts the empty default
                // date strings.
                callaza_i_sSQLDateFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, false, CALLAZA_p_SboCompany);
                callaza_i_sSQLDateTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumDo, false, CALLAZA_p_SboCompany);
            }
        }
        #endregion
        // --------------------------------------------------------------------------------
        // SETTINGS
        // --------------------------------------------------------------------------------

        // --------------------------------------------------------------------------------
        // CUSTOM METHODS
        // --------------------------------------------------------------------------------
        #region CUSTOM METHODS
        // AddOn
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        // aplikacie
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }
        #endregion
        // --------------------------------------------------------------------------------
        // CUSTOM METHODS
        // --------------------------------------------------------------------------------

        // --------------------------------------------------------------------------------
        // SAP EVENTS
        // --------------------------------------------------------------------------------
        #region EVENTS
        // LOAD
        //=================================
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own loading runs before the base load event.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        #region SUPPORTING METHODS
        // LOAD
        //=================================
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // With neither parent set, no placeholder is filled here and both queries are used
                // as they stand.
                if (callaza_i_clsFDOSSSK21 != null)
                {
                    // The template is copied from the parent before the placeholder replacements
                    // below, because callaza_Sablona is filled from this item's value.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDOSSSK21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    // -------------------------------------------------------------------------------
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Kvartal", callaza_i_clsFDOSSSK21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Rok", callaza_i_clsFDOSSSK21.CALLAZA_p_Rok);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Znacka", callaza_i_clsFDOSSSK21.CALLAZA_p_CasovaZnacka);
                    // The parent's form number is turned into text with ToString before
                    // substitution.
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_FormNumber", callaza_i_clsFDOSSSK21.CALLAZA_p_FormNumber.ToString());

                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Kvartal", callaza_i_clsFDOSSSK21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Rok", callaza_i_clsFDOSSSK21.CALLAZA_p_Rok);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Znacka", callaza_i_clsFDOSSSK21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_FormNumber", callaza_i_clsFDOSSSK21.CALLAZA_p_FormNumber.ToString());                    
                }
                else if (callaza_i_clsFDOSSCZ21 != null)
                {
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDOSSCZ21.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    // -------------------------------------------------------------------------------
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Kvartal", callaza_i_clsFDOSSCZ21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Rok", callaza_i_clsFDOSSCZ21.CALLAZA_p_Rok);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_Znacka", callaza_i_clsFDOSSCZ21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_FormNumber", callaza_i_clsFDOSSCZ21.CALLAZA_p_FormNumber.ToString());

                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Kvartal", callaza_i_clsFDOSSCZ21.CALLAZA_p_Kvartal);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Rok", callaza_i_clsFDOSSCZ21.CALLAZA_p_Rok);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_Znacka", callaza_i_clsFDOSSCZ21.CALLAZA_p_CasovaZnacka);
                    callaza_i_sSelectZoznamKodyDS = callaza_i_sSelectZoznamKodyDS.Replace("callaza_FormNumber", callaza_i_clsFDOSSCZ21.CALLAZA_p_FormNumber.ToString());
                }

                // key / value pairs - kody DS
                CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamKodyDS, true);

                // hodnota pre vsetky sluzby
                CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_SboComboBox.ValidValues.Add("*", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                // Selects by position, not by value: index 0 is whichever entry is first in the
                // combo list, which is "*" only when nothing was added before it.
                CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
                // Passing true keeps the status bar quiet during the first fill.
                CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value, true);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion
        #endregion
        // --------------------------------------------------------------------------------
        // SAP EVENTS
        // --------------------------------------------------------------------------------

        // combo kody dodania sluzby
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Reacts only when the combo value actually changed; the base handler is called
            // afterwards in every case and sets BubbleEvent.
            if (pVal.ItemChanged == true)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CDS":
                        CALLAZA_m_AktualizujZoznam(CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value, false);
                        break;
                }
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Builds the final list query for one code, runs it, and in group VAT mode runs it again
        /// for the partner database and appends those rows. Example: with company database DB_A and
        /// partner DB_B, the first query gets DB_A and "#DB_A" for the two database placeholders,
        /// and the second gets DB_B for both.
        /// </summary>
        private void CALLAZA_m_AktualizujZoznam(string callaza_a_sKodDS, bool callaza_a_bLoad)
        {
            try
            {
                // nastavenie vyberu dokladov
                string callaza_l_sSelectZoznamDokladov = "";

                // Works on a local copy so the field keeps callaza_DS for the next combo change.
                callaza_l_sSelectZoznamDokladov = callaza_i_sSelectZoznamDokladov.Replace("callaza_DS", callaza_a_sKodDS);
                string callaza_l_sSelectZoznamDokladovFinal = callaza_l_sSelectZoznamDokladov.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
                // Without group VAT the second database placeholder becomes empty text.
                callaza_l_sSelectZoznamDokladovFinal = callaza_l_sSelectZoznamDokladovFinal.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH ? "#" + CALLAZA_p_SboCompany.CompanyDB : "");

                // The matrix is cleared before querying, so if a query fails the matrix is left
                // empty and not showing the previous code's rows.
                CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_Clear();
                
                if (callaza_a_bLoad == false)
                {
                    // The loading message is shown only for user-driven reloads, not on form load.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_05"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                }

                // vlozenie hodnot dokladov do matrixu - SK databaza
                System.Data.DataTable callaza_l_oDataTable = null;
                // Fills callaza_l_oDataTable through the ref argument; this table keeps the first
                // query's schema and receives any partner rows.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectZoznamDokladovFinal, ref callaza_l_oDataTable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
       
                if (callaza_i_bSkupinovaDPH == true)
                {
                    // Starts again from callaza_l_sSelectZoznamDokladov, the text that still holds
                    // both database placeholders, so the second query uses the partner database
                    // name and not the current company's name from the first pass.
                    callaza_l_sSelectZoznamDokladovFinal = callaza_l_sSelectZoznamDokladov.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                    callaza_l_sSelectZoznamDokladovFinal = callaza_l_sSelectZoznamDokladovFinal.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);

                    // ak to je skupinove, tak dalsi select pre CZ databazu
                    System.Data.DataTable callaza_l_oDataTableCZ = null;
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectZoznamDokladovFinal, ref callaza_l_oDataTableCZ, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // vlozenie prvkov z CZ selectu do SK datatable
                    foreach (System.Data.DataRow dataRowCZ in callaza_l_oDataTableCZ.Rows)
                    {
                        // NewRow gives a row with the first table's columns. Values are copied by
                        // column name, so every column of the second result must exist in the
                        // first, or the DataRow indexer throws and the catch below reports it.
                        // Columns found only in the first table stay DBNull.
                        System.Data.DataRow dataRowSK = callaza_l_oDataTable.NewRow();

                        foreach (System.Data.DataColumn dataColumnCZ in callaza_l_oDataTableCZ.Columns)
                        {
                            dataRowSK[dataColumnCZ.ColumnName] = dataRowCZ[dataColumnCZ.ColumnName];
                        }

                        // Partner rows come after the first query's rows, in the order the second
                        // query returned them.
                        callaza_l_oDataTable.Rows.Add(dataRowSK);
                    }
                }

                // naplnenie
                CALLAZA_p_SboForm.Freeze(true);
                // Filled while the form is frozen so the matrix is not redrawn row by row.
                CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_m_SetMatrixFromDataTable(callaza_l_oDataTable, true);

                // Nothing here makes Col23 and Col24 visible again; they are hidden on each fill
                // when group VAT is off.
                if (callaza_i_bSkupinovaDPH == false)
                {
                    // ak nie je skupinova dph, tak stlpce zo skup. databazy sa nezobrazia
                    CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col23").Visible = false;
                    CALLAZA_p_Matrixes["CALLAZA_MDOK"].CALLAZA_p_SboMatrix.Columns.Item("Col24").Visible = false;
                }
                
                if (callaza_a_bLoad == false)
                {
                    // Clears the loading message shown earlier in the same user-driven reload.
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                
                CALLAZA_p_SboForm.Freeze(false);
                // Update after unfreezing makes the new matrix contents show at once.
                CALLAZA_p_SboForm.Update();
            }
            catch (Exception ea)
            {
                // Errors are shown in a message box prefixed with the form and method name and are
                // not rethrown, so the combo event still goes on to the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_AktualizujZoznam :: " + ea.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Runs after both success and failure, so an exception thrown while the form is
                // frozen does not leave it frozen.
                CALLAZA_p_SboForm.Freeze(false);
            }
        }
    }
}
