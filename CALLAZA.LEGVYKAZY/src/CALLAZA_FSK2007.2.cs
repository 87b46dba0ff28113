/*
 * Builds a report grid inside an SAP Business One form from the parameters of its parent
 * CALLAZA_FVSK2007 form, then lets the user expand or collapse it, print it and export it. The
 * constructor loads six SQL templates from the XML source, reads the column captions and copies
 * the run parameters from the parent. The load event fills the placeholders of the generating
 * template, runs the generation (action 1) unless it runs in the background, loads the interval
 * captions (action I), fills the grid and then the totals (action 4). The generating template,
 * callaza_i_sSelectExecSaldokonto, is shared state that is rewritten in place, and its
 * callaza_Akcia placeholder stays open so each call can set its own action code. Closing the form
 * runs action 3 through the same template.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using SAPbouiCOM;

using SAPform = SAPbouiCOM.Form;

using CALLAZA.Base;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FSK2007 : CALLAZA_Form
    {
        //------//
        // Eventy
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's items, grid and totals are filled before the base load handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Dispatches on the UID of the pressed item; any UID not listed here goes straight to
            // the base handler.
            switch (pVal.ItemUID)
            {
                case ("CALLAZA_BRB"):
                    // CollapseGrid(false) expands every row and CollapseGrid(true) collapses them,
                    // so BRB expands and BZB collapses.
                    CALLAZA_m_CollapseGrid(false);
                    break;
                case ("CALLAZA_BZB"):
                    CALLAZA_m_CollapseGrid(true);
                    break;
                case ("CALLAZA_BTL"):
                    // The plain print passes the grid query text but no column layout.
                    CALLAZA_m_TlacSaldoKonto();
                    break;
                case ("CALLAZA_BTL2"):
                    // The column layout has to be rebuilt first, because
                    // CALLAZA_m_TlacSaldoKonto01 reads callaza_i_dtParametreStlpcov and the
                    // visible grid columns may have changed since the last print.
                    CALLAZA_m_NastavParametreVystupu();
                    CALLAZA_m_TlacSaldoKonto01();
                    break;
                case ("CALLAZA_BEXP"):
                    // The export reads callaza_i_sExportTyp, which the OEXM/OEXP option buttons
                    // set below.
                    CALLAZA_m_GenerujReportAGPTT();
                    break;
                case ("CALLAZA_OEXM"):
                case ("CALLAZA_OEXP"):
                    // The export type is the last character of the option button UID, so
                    // CALLAZA_OEXM gives "M" and CALLAZA_OEXP gives "P".
                    callaza_i_sExportTyp = pVal.ItemUID.Substring(pVal.ItemUID.Length - 1, 1);
                    break;
                
            }

            // Every press, handled here or not, is passed on to the base handler, which assigns
            // BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs the generating template with action code 3. The template already holds the
            // values filled in by CALLAZA_m_GenerujSaldokonto, including the form number, so this
            // call uses the same parameters as the load.
            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_i_sSelectExecSaldokonto.Replace("callaza_Akcia", "3"));

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_CUZ")
            {
                // int.Parse throws if the combo value is not numeric. The new level applies to the
                // existing grid without requerying it.
                callaza_i_sboGridSK.CollapseLevel = int.Parse(CALLAZA_p_Items.get_Item("CALLAZA_CUZ").CALLAZA_p_ValueConverted);
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The flag holds the Visible state of the AcctCode column, so false means the column
            // was hidden and had to be shown. It starts as true so the finally block never
            // unfreezes a form that this handler did not freeze.
            bool isSkrytyStlpec = true;
            try
            {
                // The redirect applies only to the account description column and only when the
                // add-on's account selection mode is "2"; links in other columns keep their
                // default behaviour.
                if (pVal.ColUID == callaza_i_sPopisUcetHK && callaza_i_sVyberCislaUctov == "2")
                {
                    isSkrytyStlpec = callaza_i_sboGridSK.Columns.Item("AcctCode").Visible;
                    if (!isSkrytyStlpec)
                    {
                        // The form is frozen before the hidden column is shown, so the user does
                        // not see it appear and disappear.
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_i_sboGridSK.Columns.Item("AcctCode").Visible = true;
                    }
                    callaza_i_sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item("AcctCode");
                    // Opens the link through the AcctCode column on the same row, so the linked
                    // object is opened by the account code rather than by the description text
                    // shown in the pressed cell.
                    callaza_i_sboEditCol.PressLink(pVal.Row);
                    if (!isSkrytyStlpec)
                    {
                        // The column is hidden again straight away. The Freeze(false) that matches
                        // the freeze above is in finally, so it also runs when PressLink throws.
                        callaza_i_sboGridSK.Columns.Item("AcctCode").Visible = false;
                    }

                    callaza_i_sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_sPopisUcetHK);
                    // The linked object type of the description column is cleared so the
                    // platform's own link action on this cell does nothing after the redirect. The
                    // after-action handler below sets it back to 1.
                    callaza_i_sboEditCol.LinkedObjectType = "";
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The form is unfrozen only when it was frozen above, that is, when AcctCode was
                // found hidden.
                if (!isSkrytyStlpec)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }

            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ColUID == callaza_i_sPopisUcetHK && callaza_i_sVyberCislaUctov == "2")
                {
                    // Freezes while the link type is restored. The finally block tests the same
                    // condition, so the unfreeze always pairs with this freeze.
                    CALLAZA_p_SboForm.Freeze(true);

                    callaza_i_sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_sPopisUcetHK);
                    // Sets the description column back to type 1 (G/L account in SAP Business
                    // One), which undoes the clearing done in the before-action handler.
                    callaza_i_sboEditCol.LinkedObjectType = "1";
                }
            }
            catch (Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Repeats the test from the try block so Freeze(false) runs exactly when
                // Freeze(true) did, even if the cast or property set throws.
                if (pVal.ColUID == callaza_i_sPopisUcetHK && callaza_i_sVyberCislaUctov == "2")
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }

            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //------------------//
        // Vlastne procedury
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // CALLAZA_m_SettingFormParams clears this flag when no column captions were found;
                // the form then closes without loading anything.
                if (!callaza_i_bSettingFormParams)
                {
                    CALLAZA_p_SboForm.Close();
                }
                else
                {
                    // Enable panel sboToolBar
                    CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                    
                    // Without a parent form nothing is copied or queried, and the form stays
                    // empty.
                    if (CALLAZA_p_ParentFormFVSK2007 != null)
                    {
                        CALLAZA_p_SboForm.Freeze(true);
                        // The header fields are copied one for one from the parent items with the
                        // same UIDs.
                        CALLAZA_p_Items.get_Item("CALLAZA_EICO").CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items.get_Item("CALLAZA_EICO").CALLAZA_p_ValueConverted;
                        CALLAZA_p_Items.get_Item("CALLAZA_EKOP").CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items.get_Item("CALLAZA_EKOP").CALLAZA_p_ValueConverted;
                        CALLAZA_p_Items.get_Item("CALLAZA_ENOP").CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items.get_Item("CALLAZA_ENOP").CALLAZA_p_ValueConverted;
                        CALLAZA_p_Items.get_Item("CALLAZA_EDAT").CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items.get_Item("CALLAZA_EDAT").CALLAZA_p_ValueConverted;
                        // The collapse level combo takes its initial value from the parent's
                        // CALLAZA_CSKUR item, not from an item of the same name.
                        CALLAZA_p_Items.get_Item("CALLAZA_CUZ").CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items.get_Item("CALLAZA_CSKUR").CALLAZA_p_ValueConverted;
                        // The account field takes its value from the parent's CALLAZA_CACC item.
                        CALLAZA_p_Items.get_Item("CALLAZA_EACC").CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items.get_Item("CALLAZA_CACC").CALLAZA_p_ValueConverted;

                        // Button Export do AGPTT
                        if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectReportAGPTTKonfiguracia) == "1" & CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PoDokladoch.Equals("A"))
                        {
                            // These export controls are shown only when the configuration query's
                            // first value is "1" and the parent's PoDokladoch is "A". The single &
                            // evaluates both operands, so the configuration query always runs.
                            CALLAZA_p_Items.get_Item("CALLAZA_LEXT").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.get_Item("CALLAZA_OEXM").CALLAZA_p_SboItem.Visible = true;
                            // Clicking the M option makes it the selected export type from the
                            // start.
                            CALLAZA_p_Items.get_Item("CALLAZA_OEXM").CALLAZA_m_Click();
                            CALLAZA_p_Items.get_Item("CALLAZA_OEXP").CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items.get_Item("CALLAZA_BEXP").CALLAZA_p_SboItem.Visible = true;
                        }

                        if (callaza_i_clsFVSK2007.CALLAZA_p_GenerovatVPozadi)
                        {
                            // In background mode the placeholders receive the parent's form
                            // number. Otherwise they receive this form's UniqueID, so the
                            // generated data is keyed to this form instance.
                            callaza_i_sFormNumber = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_FormNumber.ToString();
                        }
                        else
                        {
                            callaza_i_sFormNumber = CALLAZA_p_SboForm.UniqueID;
                        }

                        callaza_i_sUcet = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Ucet;

                        // The form is unfrozen before the generation runs, which may be a long
                        // database call.
                        CALLAZA_p_SboForm.Freeze(false);

                        // Nacioatnie dat
                        CALLAZA_p_SboForm.Settings.Enabled = true;
                        // A false result means the procedure reported an error, which has already
                        // been shown. The grid and totals are then left empty.
                        if (CALLAZA_m_GenerujSaldokonto())
                        {
                            // The interval captions (action I) can only be read after
                            // CALLAZA_m_GenerujSaldokonto, which fills the template's
                            // placeholders. CALLAZA_m_NaplnGrid then reads the first row of this
                            // table.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecSaldokonto.Replace("callaza_Akcia", "I"), out callaza_i_dtPopisyIntervaly, false);

                            CALLAZA_p_SboForm.Freeze(true);

                            // The grid must be filled before the totals and the expand step,
                            // because CALLAZA_m_CollapseGrid works on the grid that
                            // CALLAZA_m_NaplnGrid assigns.
                            CALLAZA_m_NaplnGrid();
                            CALLAZA_m_NaplnSumare();
                            // CALLAZA_m_NaplnGrid ends with every row collapsed, so this step
                            // opens the first view fully expanded.
                            CALLAZA_m_CollapseGrid(false);

                            CALLAZA_p_SboForm.Freeze(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Fills every placeholder of the generating template except callaza_Akcia, then runs
        /// action 1 unless generation is set to run in the background. The template field is
        /// overwritten, so once a placeholder is replaced it is gone. A second call would find
        /// nothing left to replace and would keep the first values.
        /// </summary>
        private bool CALLAZA_m_GenerujSaldokonto()
        {
            System.Data.DataTable dtDoklady = null;
            try
            {
                // The date is read as year in characters 0-3, month in 4-5 and day in 6-7, so
                // callaza_i_sDatum must be at least eight characters long or Substring throws.
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Day", callaza_i_sDatum.Substring(6, 2));
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Month", callaza_i_sDatum.Substring(4, 2));
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Year", callaza_i_sDatum.Substring(0, 4));
                // Text values typed by the user pass through CALLAZA_m_SqlText so that a single
                // quote is doubled before it lands inside the SQL literal; the flag-style values
                // below are inserted as they stand.
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_ICO", CALLAZA_m_SqlText(callaza_i_sICO));
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_KodOp", CALLAZA_m_SqlText(callaza_i_sKodOP));
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_CardName", CALLAZA_m_SqlText(callaza_i_sNazovOP));
                // These switch and option values come from the parent form and are inserted as
                // they stand.
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_DodOdb", callaza_i_sDodavateliaOdberatelia);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Detail", callaza_i_sPoDokladoch);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Zalohy", callaza_i_sZalohy);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_PohZav", callaza_i_sPohladavkyZavazky);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_HodInterval", callaza_i_sHodInterval);
                // The count of intervals goes in alongside the comma-joined list built in
                // CALLAZA_m_SettingFormParams.
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_PocInterval", callaza_i_iPocInterval.ToString());
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_PrehodVS", callaza_i_sPrehodVarSymbol);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Tried", callaza_i_sTriedenie);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Vystup", callaza_i_sVystup);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                // Uses the number chosen in CALLAZA_m_LoadForm, so the form number must be set
                // before this method runs.
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_FormUID", callaza_i_sFormNumber);
                callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Ucet", CALLAZA_m_SqlText(callaza_i_sUcet));

                // In background mode only the text is prepared; the true result lets the load
                // continue to read the data.
                if (callaza_i_clsFVSK2007.CALLAZA_p_GenerovatVPozadi)
                {
                    return true;
                }
                else
                {
                    // Action 1 runs the generation, and the result comes back as a DataTable
                    // through the XML conversion.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecSaldokonto.Replace("callaza_Akcia", "1"), out dtDoklady, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                    // The procedure signals failure by returning a result that has a
                    // CALLAZA_ErrCode column; its first row's CALLAZA_ErrMsg is shown and loading
                    // stops.
                    if (dtDoklady.Columns.Contains("CALLAZA_ErrCode"))
                    {
                        // Only the first row's message is shown, and the method returns false so
                        // no grid is built.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtDoklady.Rows[0]["CALLAZA_ErrMsg"].ToString(), 1, "", "", "");
                        return false;
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The temporary result table is disposed on every path, including after an
                // exception.
                if (dtDoklady != null)
                {
                    dtDoklady.Dispose();
                }
            }
        }
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// A'B becomes A''B. A null value stays null, and String.Replace with a null replacement
        /// removes the placeholder entirely.
        /// </summary>
        private static string CALLAZA_m_SqlText(string callaza_a_sHodnota)
        {
            return callaza_a_sHodnota == null ? null : callaza_a_sHodnota.Replace("'", "''");
        }
        private void CALLAZA_m_NaplnGrid()
        {
            try
            {
                // The grid reference is kept in a field, which the event handlers,
                // CALLAZA_m_CollapseGrid and CALLAZA_m_NastavParametreVystupu all use later.
                // Adding the "Saldokonto" data table a second time on the same form would fail, so
                // this method runs once per form.
                callaza_i_sboGridSK = (Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_GSK").Specific;

                // Datova tabulka
                CALLAZA_p_SboForm.DataSources.DataTables.Add("Saldokonto");

                // Naplnenie gridu
                callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("callaza_Tried", callaza_i_sTriedenie);
                callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("callaza_FormUID", callaza_i_sFormNumber);
                // Removing the token "--callaza_..." takes away the SQL comment marker, so the
                // text after it on that line becomes part of the query. Sort mode "1" enables the
                // name line; any other mode enables the ICO line.
                if (callaza_i_sTriedenie.Equals("1"))
                {
                    callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("--callaza_PodlaNazvuOP", "");
                }
                else
                {
                    callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("--callaza_PodlaICO", "");
                }

                // Each description row for the grid item supplies the caption for its column
                // placeholder, "callaza_" plus U_CALLAZA_COL. Replace matches plain substrings, so
                // it acts on every occurrence of that text.
                foreach (DataRow dtRiadok in callaza_i_dtPopisy.Select("U_CALLAZA_ITM='CALLAZA_GSK'"))
                {
                    callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("callaza_" + dtRiadok["U_CALLAZA_COL"], dtRiadok["U_CALLAZA_OBS"].ToString());
                }

                foreach (DataColumn dtStlpec in callaza_i_dtPopisyIntervaly.Columns)
                {
                    string sHod = callaza_i_dtPopisyIntervaly.Rows[0][dtStlpec.ColumnName].ToString();
                    if (sHod != "")
                    {
                        // The comment marker is removed before the placeholder is replaced. In the
                        // other order, "--callaza_X" would become "--" followed by the caption and
                        // the line would stay commented out.
                        callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("--callaza_" + dtStlpec.ColumnName, "");
                        callaza_i_sSelectHodnoty = callaza_i_sSelectHodnoty.Replace("callaza_" + dtStlpec.ColumnName, sHod);
                    }
                }
                // The query runs into the form's data table, which is then bound to the grid. The
                // grid's columns come from the query, so the caption lookups below depend on its
                // output.
                CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").ExecuteQuery(callaza_i_sSelectHodnoty);
                callaza_i_sboGridSK.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto");

                // Sirka stlpcov
                if (callaza_i_sTriedenie.Equals("1"))
                {
                    // Widens the column the rows are sorted by. Select(...)[0] throws if no
                    // description row for that key exists.
                    callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='PodlaNazvuOP'")[0]["U_CALLAZA_OBS"].ToString()).Width = 100;
                }
                else
                {
                    callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='PodlaICO'")[0]["U_CALLAZA_OBS"].ToString()).Width = 100;
                }
                // CollapseLevel
                callaza_i_sboGridSK.CollapseLevel = int.Parse(CALLAZA_p_Items.get_Item("CALLAZA_CUZ").CALLAZA_p_ValueConverted);
                callaza_i_sboGridSK.Rows.CollapseAll();
                // Uzamknutie stlpcov
                for (int i = 0; i < callaza_i_sboGridSK.Columns.Count; i++)
                {
                    // Every column is made read-only, so the grid is for viewing only.
                    callaza_i_sboGridSK.Columns.Item(i).Editable = false;
                }
                // Linkovane objekty
                ((EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='KodOP'")[0]["U_CALLAZA_OBS"].ToString())).LinkedObjectType = "2";

                ((EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='TransId'")[0]["U_CALLAZA_OBS"].ToString())).LinkedObjectType = "30";

                ((EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_sPopisUcetHK)).LinkedObjectType = "1";

                // AcctCode stays hidden but keeps link type 1. The link handlers show it for a
                // moment and press its link in place of the description column.
                callaza_i_sboGridSK.Columns.Item("AcctCode").Visible = false;
                ((EditTextColumn)callaza_i_sboGridSK.Columns.Item("AcctCode")).LinkedObjectType = "1";
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        private void CALLAZA_m_NaplnSumare()
        {
            System.Data.DataTable dtSumare = null;
            try
            {
                // Here the placeholder is replaced together with its surrounding quotes, so action
                // 4 goes into the call as an unquoted number.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "4"), out dtSumare, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                // The six total fields are set only when exactly one row comes back. Otherwise
                // they keep whatever value they had.
                if (dtSumare.Rows.Count.Equals(1))
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_ESP").CALLAZA_p_ValueConverted = dtSumare.Rows[0]["CALLAZA_ESP"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_ESZ").CALLAZA_p_ValueConverted = dtSumare.Rows[0]["CALLAZA_ESZ"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_ESC").CALLAZA_p_ValueConverted = dtSumare.Rows[0]["CALLAZA_ESC"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_ESPP").CALLAZA_p_ValueConverted = dtSumare.Rows[0]["CALLAZA_ESPP"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_ESPZ").CALLAZA_p_ValueConverted = dtSumare.Rows[0]["CALLAZA_ESPZ"].ToString();
                    CALLAZA_p_Items.get_Item("CALLAZA_ESPC").CALLAZA_p_ValueConverted = dtSumare.Rows[0]["CALLAZA_ESPC"].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (dtSumare != null)
                {
                    dtSumare.Dispose();
                }
            }
        }
        private void CALLAZA_m_TlacSaldoKonto()
        {
            try
            {
                // A new print helper is created on each press, and the status bar shows a loading
                // message until the finally block clears it.
                CALLAZA_TlacSaldoKonto2007 clsTlacSaldoKonto = new CALLAZA_TlacSaldoKonto2007(CALLAZA_p_Bussiness);

                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // The column-caption hashtable is passed as an out parameter, so the print helper
                // replaces the table built in CALLAZA_m_SettingFormParams with whatever it
                // returns.
                clsTlacSaldoKonto.CALLAZA_m_TlacSaldoKonto(callaza_i_sDatum,
                                                       callaza_i_sICO,
                                                       callaza_i_sKodOP,
                                                       callaza_i_sNazovOP,
                                                       callaza_i_sDodavateliaOdberatelia,
                                                       callaza_i_sPohladavkyZavazky,
                                                       callaza_i_sZalohy,
                                                       out callaza_i_htNazvyStlpcov,
                                                       callaza_i_sSelectHodnoty,
                                                       callaza_i_sUcet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The status message is cleared whether the print succeeds or throws.
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        private void CALLAZA_m_TlacSaldoKonto01()
        {
            try
            {
                CALLAZA_TlacSaldoKonto2007 clsTlacSaldoKonto = new CALLAZA_TlacSaldoKonto2007(CALLAZA_p_Bussiness);

                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Same as the plain print, but it also passes the column layout from
                // CALLAZA_m_NastavParametreVystupu and the line length, 179 unless it is changed.
                clsTlacSaldoKonto.CALLAZA_m_TlacSaldoKonto01(callaza_i_sDatum,
                                                       callaza_i_sICO,
                                                       callaza_i_sKodOP,
                                                       callaza_i_sNazovOP,
                                                       callaza_i_sDodavateliaOdberatelia,
                                                       callaza_i_sPohladavkyZavazky,
                                                       callaza_i_sZalohy,
                                                       callaza_i_dtParametreStlpcov,
                                                       callaza_i_iDlzkaRiadka,
                                                       out callaza_i_htNazvyStlpcov,
                                                       callaza_i_sSelectHodnoty,
                                                       callaza_i_sUcet);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        private void CALLAZA_m_NastavParametreVystupu()
        {
            // The layout is rebuilt from scratch on each call, so columns hidden since the last
            // print are dropped. The Riadok column is never filled here.
            callaza_i_dtParametreStlpcov.Rows.Clear();
            DataRow drRiadok;
            // Column 0 is skipped, and the loop covers the visible grid columns from index 1
            // onward.
            for (int iPom = 1; iPom < callaza_i_sboGridSK.Columns.Count; iPom++)
            {
                if (callaza_i_sboGridSK.Columns.Item(iPom).Visible)
                {
                    drRiadok = callaza_i_dtParametreStlpcov.NewRow();
                    drRiadok["Nazov"] = callaza_i_sboGridSK.Columns.Item(iPom).UniqueID;
                    // The grid column and the data table column are read at the same index, so
                    // this relies on the grid showing the table's columns in the same order.
                    drRiadok["Typ"] = CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(iPom).Type.ToString();
                    switch (CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(iPom).Type)
                    {
                        case BoFieldsType.ft_AlphaNumeric:
                            // A text column is as wide as the longer of its header text and its
                            // declared MaxLength.
                            drRiadok["Dlzka"] = callaza_i_sboGridSK.Columns.Item(iPom).UniqueID.Length > CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(iPom).MaxLength ?
                                                callaza_i_sboGridSK.Columns.Item(iPom).UniqueID.Length : CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(iPom).MaxLength;
                            break;
                        case BoFieldsType.ft_Date:
                        case BoFieldsType.ft_Float:
                            // Date and float columns get 20 characters, or the header length if
                            // the header is longer.
                            drRiadok["Dlzka"] = callaza_i_sboGridSK.Columns.Item(iPom).UniqueID.Length > 20 ? callaza_i_sboGridSK.Columns.Item(iPom).UniqueID.Length : 20;
                            break;
                        case BoFieldsType.ft_Integer:
                            // Integer columns get at least 11 characters; for example, a header of
                            // 8 characters gives 11, and one of 15 characters gives 15.
                            drRiadok["Dlzka"] = callaza_i_sboGridSK.Columns.Item(iPom).UniqueID.Length > 11 ? callaza_i_sboGridSK.Columns.Item(iPom).UniqueID.Length : 11;
                            break;
                        default:
                            // Any other field type gets the full line length,
                            // callaza_i_iDlzkaRiadka.
                            drRiadok["Dlzka"] = callaza_i_iDlzkaRiadka;
                            break;
                    }
                    callaza_i_dtParametreStlpcov.Rows.Add(drRiadok);
                }
            }
        }
        private void CALLAZA_m_CollapseGrid(bool callaza_a_bCollapse)
        {
            try
            {
                // The freeze stops the grid redrawing row by row during the expand or collapse,
                // and finally always releases it.
                CALLAZA_p_SboForm.Freeze(true);
                if (callaza_a_bCollapse)
                {
                    callaza_i_sboGridSK.Rows.CollapseAll();
                }
                else
                {
                    callaza_i_sboGridSK.Rows.ExpandAll();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
            }
        }
        private void CALLAZA_m_GenerujReportAGPTT()
        {
            string sSubor = string.Empty;
            try
            {
                CALLAZA_ExportSaldokontoAGPTT clsExportSaldokontoAGPTT = new CALLAZA_ExportSaldokontoAGPTT(CALLAZA_p_Bussiness);

                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_04"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // Passes the header and file templates together with the filled generating
                // template; the helper returns the file name through sSubor.
                if (clsExportSaldokontoAGPTT.CALLAZA_m_ExportSaldokontoAGPTT(callaza_i_sSelectReportAGPTTHlavicka,
                                                                         callaza_i_sDatum,
                                                                         callaza_i_sExportTyp,
                                                                         callaza_i_sSelectExecSaldokonto,
                                                                         callaza_i_sSelectReportAGPTTSubor,
                                                                         out sSubor)
                    )
                {
                    // The success message fills %par1% with the file name. A false result from the
                    // export shows no message here.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujReportAGPTT_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", sSubor);
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
            }
        }
        //------------------//
        // Konstruktor formy
        public CALLAZA_FSK2007(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Inicializacia premennych
            callaza_i_sFormName = "CALLAZA_FSK2007";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sSelectExecSaldokonto = string.Empty;
            callaza_i_sSelectReportAGPTTHlavicka = string.Empty;
            callaza_i_sSelectReportAGPTTSubor = string.Empty;
            callaza_i_sSelectReportAGPTTKonfiguracia = string.Empty;
            callaza_i_sSelectPopisy = string.Empty;
            callaza_i_sSelectHodnoty = string.Empty;
            callaza_i_sDatum = string.Empty;
            callaza_i_sICO = string.Empty;
            callaza_i_sKodOP = string.Empty;
            callaza_i_sNazovOP = string.Empty;
            callaza_i_sDodavateliaOdberatelia = string.Empty;
            callaza_i_sPoDokladoch = string.Empty;
            callaza_i_sZalohy = string.Empty;
            callaza_i_sPohladavkyZavazky = string.Empty;
            callaza_i_sHodInterval = string.Empty;
            callaza_i_sPrehodVarSymbol = string.Empty;
            callaza_i_sTriedenie = string.Empty;
            callaza_i_sVystup = string.Empty;
            callaza_i_sCasovaZnacka = string.Empty;
            callaza_i_htNazvyStlpcov = new Hashtable();
            callaza_i_dtParametreStlpcov = new System.Data.DataTable("ParametreStlpcov");
            // The default line length for the column-layout print;
            // CALLAZA_m_NastavParametreVystupu also uses it as the width of columns of any type
            // not listed there.
            callaza_i_iDlzkaRiadka = 179;  
            // Starts as true. CALLAZA_m_SettingFormParams sets it back to false when no captions
            // are found, and CALLAZA_m_LoadForm reads it to decide whether to close.
            callaza_i_bSettingFormParams = true;
            callaza_i_sPopisUcetHK = "";
            callaza_i_sVyberCislaUctov = "";
            callaza_i_sFormNumber = "";
            callaza_i_sUcet = "";
            callaza_i_sExportTyp = string.Empty;
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Priradenie Formularov
            CALLAZA_m_SettingParentForms();

            // Nacitanie DataTable parametrov
            CALLAZA_m_SettingFormSelects();
            // Runs after CALLAZA_m_SettingFormSelects, which builds callaza_i_sSelectPopisy with
            // the language filled in.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy, out callaza_i_dtPopisy, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
            // Requires a description row whose U_CALLAZA_COL is UcetHK. Its caption is the UID of
            // the grid column that the link handlers compare against.
            callaza_i_sPopisUcetHK = callaza_i_dtPopisy.Select("U_CALLAZA_COL='UcetHK'")[0]["U_CALLAZA_OBS"].ToString();
            callaza_i_sVyberCislaUctov = CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov;

            // Nastavenie parametrov formulara
            CALLAZA_m_SettingFormParams();
        }
        /// <summary>
        /// The as operator yields null when the parent object is of another type.
        /// CALLAZA_m_LoadForm checks for that null, but CALLAZA_m_SettingFormParams dereferences
        /// the parent directly.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // FVSK
            callaza_i_clsFVSK2007 = CALLAZA_p_ParentObject as CALLAZA_FVSK2007;
        }
        /// <summary>
        /// Loads the six SQL templates by index from the form's XML source: 0 generating, 1 to 3
        /// export header, file and configuration, 4 captions, 5 grid values.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // SQL pre generovanie dat
            callaza_i_sSelectExecSaldokonto = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            // The fixed parts of the generating template are filled once here; the per-run
            // placeholders are filled later in CALLAZA_m_GenerujSaldokonto.
            callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace).
                                                                      Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode).
                                                                      Replace("callaza_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng).
                                                                      Replace("callaza_CLC", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);

            // SQL pre export AGPTT
            callaza_i_sSelectReportAGPTTHlavicka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectReportAGPTTSubor = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectReportAGPTTKonfiguracia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);

            // SQL pre popisy stlpcov
            callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            // The caption query is limited to the add-on's message language.
            callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);

            // SQL pre hodnoty stlpcov
            callaza_i_sSelectHodnoty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
        }
        /// <summary>
        /// Copies the run parameters from the parent and builds the print caption table. It assumes
        /// a non-null parent and a newly constructed form, because adding the same column or
        /// hashtable key twice throws.
        /// </summary>
        private void CALLAZA_m_SettingFormParams()
        {
            try
            {
                // Inicializacia premennych
                callaza_i_bSettingFormParams = true;

                // Nastavenie parametrov spustania
                callaza_i_sDatum = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Datum;
                callaza_i_sICO = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_ICO;
                callaza_i_sKodOP = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_KodOP;
                callaza_i_sNazovOP = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_NazovOP;
                callaza_i_sDodavateliaOdberatelia = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_DodavateliaOdberatelia;
                callaza_i_sPoDokladoch = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PoDokladoch;
                callaza_i_sZalohy = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Zalohy;
                callaza_i_sPohladavkyZavazky = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PohladavkyZavazky;
                // Builds a comma-terminated list in which a "0" interval becomes empty; for
                // example, intervals 30, 0 and 60 give "30,,60," with a count of 3. The string is
                // appended to its starting value set in the constructor.
                for (int i = 0; i < CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni.Count; i++)
                {
                    callaza_i_sHodInterval = callaza_i_sHodInterval + (CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni[i].ToString() != "0" ? CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni[i].ToString() : "") + ",";
                }
                callaza_i_iPocInterval = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni.Count;
                callaza_i_sPrehodVarSymbol = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PrehodVarSymbol;
                callaza_i_sTriedenie = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Triedenie;
                callaza_i_sVystup = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Vystup;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_CasovaZnacka;

                // Parametre stlpcov pre tlac
                callaza_i_dtParametreStlpcov.Columns.Add("Nazov", typeof(System.String));
                // These columns define the layout rows that CALLAZA_m_NastavParametreVystupu fills
                // before the column-layout print.
                callaza_i_dtParametreStlpcov.Columns.Add("Dlzka", typeof(System.Int32));
                callaza_i_dtParametreStlpcov.Columns.Add("Typ", typeof(System.String));
                callaza_i_dtParametreStlpcov.Columns.Add("Riadok", typeof(System.Int32));

                // Nastavenie nazvov stlpcov
                if (callaza_i_dtPopisy.Rows.Count > 0)
                {
                    // The report texts are looked up by U_CALLAZA_ITM and the column captions by
                    // U_CALLAZA_COL. Each lookup takes the first match and throws if there is
                    // none.
                    callaza_i_htNazvyStlpcov.Add("ICOOP", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='ICOOP'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("SkupinaOP", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='SkupinaOP'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Sledovanie", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Sledovanie'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("TypDokladov", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='TypDokladov'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("ZalohFakt", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='ZalohFakt'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Vytlacil", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Vytlacil'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Strana", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Strana'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("VytlacDna", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='VytlacDna'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Saldokonto", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Saldokonto'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("ICO", callaza_i_dtPopisy.Select("U_CALLAZA_COL='ICO'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("KodOP", callaza_i_dtPopisy.Select("U_CALLAZA_COL='KodOP'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("NazovOP", callaza_i_dtPopisy.Select("U_CALLAZA_COL='NazovOP'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("UcetHK", callaza_i_sPopisUcetHK);
                    callaza_i_htNazvyStlpcov.Add("VarSymbol", callaza_i_dtPopisy.Select("U_CALLAZA_COL='VarSymbol'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Doklad", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Doklad'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("InterCis", callaza_i_dtPopisy.Select("U_CALLAZA_COL='InterCis'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("DatumUct", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DatumUct'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("DatumSplat", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DatumSplat'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("DniPoSplat", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DniPoSplat'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Poznamka", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Poznamka'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Celkom", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Celkom'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Vyrovnane", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Vyrovnane'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Zostatok", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Zostatok'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("TypDokl", callaza_i_dtPopisy.Select("U_CALLAZA_COL='TypDokl'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("FCCelkom", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCCelkom'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("FCVyrovnane", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCVyrovnane'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("FCZostatok", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCZostatok'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("FCMena", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCMena'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("TransId", callaza_i_dtPopisy.Select("U_CALLAZA_COL='TransId'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("CisUctDen", callaza_i_dtPopisy.Select("U_CALLAZA_COL='CisUctDen'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("DatVyrov", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DatVyrov'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("CisVyrov", callaza_i_dtPopisy.Select("U_CALLAZA_COL='CisVyrov'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Tried", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Tried'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("KUcet", callaza_i_dtPopisy.Select("U_CALLAZA_COL='KUcet'")[0]["U_CALLAZA_OBS"].ToString());

                    // Adds one caption per interval as Int0, Int1 and so on; the parent's caption
                    // list must have at least as many entries as the interval count.
                    for (int i = 0; i < callaza_i_iPocInterval; i++)
                        {
                        callaza_i_htNazvyStlpcov.Add("Int" + i.ToString(), CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyPopis[i].ToString());
                    }
                }
                else
                {
                    // With no caption rows the flag is cleared and a message is shown, and
                    // CALLAZA_m_LoadForm then closes the form.
                    callaza_i_bSettingFormParams = false;
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SettingFormParams_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                }
            }
            catch (Exception ex)
            {
                // Any failure is re-thrown with the form and method name put in front of the
                // message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SettingFormParams :: " + ex.Message);
            }
        }
        //-------------------------------//
        // Globalne premenne a propertisy
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                // The add-on object passed to the constructor.
                return callaza_i_clsAddOn;
            }
        }
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Always reached through the add-on, so it reflects the add-on's current business
                // object.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        public CALLAZA_FVSK2007 CALLAZA_p_ParentFormFVSK2007
        {
            get
            {
                // Null when the parent object is not a CALLAZA_FVSK2007.
                return callaza_i_clsFVSK2007;
            }
        }
    }
}
