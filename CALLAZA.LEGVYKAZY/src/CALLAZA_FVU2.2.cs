/*
 * Shows in a matrix the accounts that can belong to one report line, lets the user tick them, and
 * writes the ticked ones back to the form that opened it. The parent is either a CALLAZA_FDSUVE or
 * a CALLAZA_FDVZSE. It supplies the template, the line, an account prefix and the accounts already
 * assigned, and these fill the placeholders of a query read from the form's SQL file. The query
 * result is kept as a DataTable whose S_Mark column mirrors matrix column Col1, so every tick
 * changes both. Pressing item 1 copies the marked S_Code values into the parent's account table
 * and then calls the parent's CALLAZA_m_HandleBAKT.
 */
using System;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FVU2 : CALLAZA_Form
    {
        // Poslane objekty z predosleho okna
        private CALLAZA_FDSUVE callaza_i_clsFDSUVE = null;
        /// <summary>
        /// At most one of these two references is set, by the constructor's switch on the parent's
        /// full type name. Whichever one is non-null decides the branch taken when the matrix is
        /// filled and when the selection is confirmed.
        /// </summary>
        private CALLAZA_FDVZSE callaza_i_clsFDVZSE = null;

        /// <summary>
        /// The query is read once here with its placeholders intact, so the load event is the first
        /// to fill them.
        /// </summary>
        public CALLAZA_FVU2(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_aVybraneUcty = new string[3];
            // Starts at "x" so that the first click on the Col1 header marks every row;
            // CALLAZA_m_OznacenieVsetkychUctov flips it after each use.
            callaza_i_sZnakStlpecX = "x";
            callaza_i_sSelectVsetkyUcty = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Nastavenie parent form objektov
            if (callaza_a_ParentObject != null)
            {
                // The match is on the exact full type name, so a parent of any other type, a
                // subclass included, leaves both references null.
                switch (CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDSUVE":
                        callaza_i_clsFDSUVE = (CALLAZA_FDSUVE)CALLAZA_p_ParentObject;
                        break;
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDVZSE":
                        callaza_i_clsFDVZSE = (CALLAZA_FDVZSE)CALLAZA_p_ParentObject;
                        break;
                }
            }

            // Pomocou XMLka láme query, aby sme pracovali v MDB (master database)
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Loads the second query from the form's SQL source file; its placeholders
        /// callaza_parameter1 to callaza_parameter5 are filled in only when the matrix is loaded.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Nastavenie query na vybrane kriteria
            callaza_i_sSelectVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        // Property
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return this.callaza_i_clsAddOn;
            }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }

        // Eventy
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // For item 1, before its default action, the ticked accounts are copied to the parent
            // first, so that CALLAZA_m_HandleBAKT sees the new selection. A CALLAZA_FDSUVE parent
            // is checked before a CALLAZA_FDVZSE one.
            if (pVal.ItemUID == "1")
            {
                CALLAZA_m_VyberUctov();

                // Zavolanie funkcie v object pre doplnenie vstupov vo formulari na zobrazenie
                if (callaza_i_clsFDSUVE != null)
                {
                    callaza_i_clsFDSUVE.CALLAZA_m_HandleBAKT();
                }
                else if (callaza_i_clsFDVZSE != null)
                {
                    callaza_i_clsFDVZSE.CALLAZA_m_HandleBAKT();
                }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_MUCT")
            {
                // Matrix rows count from 1 and DataTable rows from 0, so matrix row 3 is Rows[2];
                // the matrix is built from the DataTable in row order, which keeps this offset
                // valid.
                if (pVal.ColUID == "Col1" && pVal.Row > 0) // Vyber poloziek v matrixe vykazov
                {
                    // Clearing the stored sign after a single tick means the next header click
                    // unmarks all rows instead of marking them.
                    callaza_i_sZnakStlpecX = "";
                    // Each click flips the cell between "x" and empty and writes the same value
                    // into S_Mark, which CALLAZA_m_VyberUctov later reads.
                    if (callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) == "x")
                    {
                        callaza_i_dtVsetkyUcty.Rows[pVal.Row - 1]["S_Mark"] = "";
                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", pVal.Row, "");
                    }
                    else
                    {
                        callaza_i_dtVsetkyUcty.Rows[pVal.Row - 1]["S_Mark"] = "x";
                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", pVal.Row, "x");
                    }
                }
                else if (pVal.ColUID == "Col1" && pVal.Row == 0) // Oznacenie vsetkych poloziek v matirxe
                {
                    // Row 0 is a click on the column title, which sets every row at once.
                    CALLAZA_m_OznacenieVsetkychUctov();
                }
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        // Metody
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // The toolbar icons are switched off and the form is hidden while the matrix is
                // filled; the finally block shows the form again even when filling throws.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.Visible = false;

                callaza_i_clsMatrix = CALLAZA_p_Matrixes.get_Item("CALLAZA_MUCT");

                // Naplnenie matrixu vysledkami
                CALLAZA_m_NaplnMatrixMUCT();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                CALLAZA_p_SboForm.Visible = true;
            }
        }

        private void CALLAZA_m_NaplnMatrixMUCT()
        {
            string sUcet = "";

            try
            {
                // TrimEnd removes every trailing 'A', so "012A" becomes "012" and "01AA" becomes
                // "01" before the value fills callaza_parameter1.
                char[] cTrimCharacter = new char[1] { 'A' };

                // Doplnenie vstupov v querry
                if (callaza_i_clsFDSUVE != null)
                {
                    // Values taken from the parent pass through CALLAZA_m_SqlLiteral so that any
                    // quote in them is doubled; fixed codes such as SUV and AKT1 are inserted as
                    // they are.
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_i_clsFDSUVE.CALLAZA_p_TemplateSuvaha));
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter3", "SUV");

                    // Only these three items fill callaza_parameter4; for any other item the
                    // placeholder text stays in the query.
                    switch (callaza_i_clsFDSUVE.CALLAZA_p_SAB6ItemA)
                    {
                        case "CALLAZA_EAKT1":
                            callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter4", "AKT1");
                            break;
                        case "CALLAZA_EAKT2":
                            callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter4", "AKT2");
                            break;
                        case "CALLAZA_EPAS5":
                            callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter4", "PAS5");
                            break;
                    }

                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter5", CALLAZA_m_SqlLiteral(callaza_i_clsFDSUVE.CALLAZA_p_Riadok));

                    // callaza_parameter1 is replaced in a copy handed to the query, while the
                    // other placeholders are written back into the stored string, so a second load
                    // would find them already gone.
                    callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_i_clsFDSUVE.CALLAZA_p_SAB6UcetA.TrimEnd(cTrimCharacter))));

                    // Doplnenie poradoveho cisla riadku v datatable
                    for (int i = 0; i < callaza_i_dtVsetkyUcty.Rows.Count; i++)
                    {
                        // S_Row numbers the rows 1, 2, 3 and so on, which matches the matrix row
                        // numbers the click handler receives.
                        callaza_i_dtVsetkyUcty.Rows[i]["S_Row"] = i + 1;
                    }

                    // Each account already assigned in the parent's table for the chosen item is
                    // looked up by S_Code and marked. If an account is absent from the query
                    // result, Select returns an empty array, [0] throws an index error, and the
                    // catch below reports that account.
                    switch (callaza_i_clsFDSUVE.CALLAZA_p_SAB6ItemA)
                    {
                        case "CALLAZA_EAKT1":
                            foreach (DataRow dr in callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT1.Rows)
                            {
                                sUcet = dr["U_CALLAZA_UCET"].ToString();
                                callaza_i_dtVsetkyUcty.Select("S_Code='" + sUcet + "'")[0]["S_Mark"] = "x";
                            }
                            break;
                        case "CALLAZA_EAKT2":
                            foreach (DataRow dr in callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT2.Rows)
                            {
                                sUcet = dr["U_CALLAZA_UCET"].ToString();
                                callaza_i_dtVsetkyUcty.Select("S_Code='" + sUcet + "'")[0]["S_Mark"] = "x";
                            }
                            break;
                        case "CALLAZA_EPAS5":
                            foreach (DataRow dr in callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyPAS5.Rows)
                            {
                                sUcet = dr["U_CALLAZA_UCET"].ToString();
                                callaza_i_dtVsetkyUcty.Select("S_Code='" + sUcet + "'")[0]["S_Mark"] = "x";
                            }
                            break;
                    }
                }

                if (callaza_i_clsFDVZSE != null)
                {
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter2", CALLAZA_m_SqlLiteral(callaza_i_clsFDVZSE.CALLAZA_p_TemplateVZS));
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter3", "VZS");
                    // The income-statement query gets an empty callaza_parameter4, because the
                    // balance-sheet item sections do not apply to it.
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter4", "");
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter5", CALLAZA_m_SqlLiteral(callaza_i_clsFDVZSE.CALLAZA_p_Riadok));

                    callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter1", CALLAZA_m_SqlLiteral(callaza_i_clsFDVZSE.CALLAZA_p_SAB6UcetA.TrimEnd(cTrimCharacter))));

                    // Doplnenie poradoveho cisla riadku v datatable
                    for (int i = 0; i < callaza_i_dtVsetkyUcty.Rows.Count; i++)
                    {
                        callaza_i_dtVsetkyUcty.Rows[i]["S_Row"] = i + 1;
                    }

                    // A CALLAZA_FDVZSE parent has one account table, CALLAZA_p_SAB6UctyV, so no
                    // per-item switch is needed here.
                    foreach (DataRow dr in callaza_i_clsFDVZSE.CALLAZA_p_SAB6UctyV.Rows)
                    {
                        sUcet = dr["U_CALLAZA_UCET"].ToString();
                        callaza_i_dtVsetkyUcty.Select("S_Code='" + sUcet + "'")[0]["S_Mark"] = "x";
                    }
                }

                // Freeze holds redrawing while the matrix is cleared and rebuilt from the
                // DataTable, so the user sees a single update.
                CALLAZA_p_SboForm.Freeze(true);

                callaza_i_clsMatrix.CALLAZA_m_Clear();
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_i_dtVsetkyUcty, false);
                callaza_i_clsMatrix.CALLAZA_m_Update();

                CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception ex)
            {
                // The index error is recognised by its message text. sUcet then holds the account
                // whose lookup failed and is placed into %par1% of the localized message; every
                // other error is shown with its raw message. Errors here are shown, not rethrown,
                // so the form still opens.
                if (ex.Message.Contains("Index was outside the bounds of the array."))
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT: " + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_NaplnMatrixMUCT_01").Replace("%par1%", sUcet) + " (Exception:" + ex.Message + ")", 1, "", "", "");
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT: " + ex.Message, 1, "", "", "");
                }
            }
        }

        private static string CALLAZA_m_SqlLiteral(string callaza_a_sValue)
        {
            // Doubles every single quote so the value stays inside a SQL string literal: AB'C
            // becomes AB''C, and null is returned unchanged.
            return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        private void CALLAZA_m_OznacenieVsetkychUctov()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                // The current sign is applied to all rows and then flipped for the next call.
                // Starting from "x", the first header click marks all rows and stores ""; the
                // second clears them all and stores "x".
                string sZnakStlpecX = callaza_i_sZnakStlpecX;
                callaza_i_sZnakStlpecX = (callaza_i_sZnakStlpecX == "" ? "x" : "");

                foreach (DataRow dr in callaza_i_dtVsetkyUcty.Rows)
                {
                    dr["S_Mark"] = sZnakStlpecX;
                }

                // Every matrix row from 1 to CALLAZA_m_RowsCount gets the same value as the
                // DataTable, so Col1 and S_Mark stay in step.
                for (int i = 1; i <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); i++)
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", i, sZnakStlpecX);
                }

                callaza_i_clsMatrix.CALLAZA_m_Update();

                CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception ex)
            {
                // Errors are rethrown with the form and method name put in front of the message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OznacenieVsetkychUctov :: " + ex.Message);
            }
        }

        /// <summary>
        /// Replaces the parent's account table for the current line with the rows ticked here,
        /// keeping only U_CALLAZA_UCET from each S_Code.
        /// </summary>
        private void CALLAZA_m_VyberUctov()
        {
            try
            {
                DataTable dtUcty = null;

                // The table picked here is the same one whose accounts were marked when the matrix
                // was filled, so the same item is read and then rewritten.
                if (callaza_i_clsFDSUVE != null)
                {
                    switch (callaza_i_clsFDSUVE.CALLAZA_p_SAB6ItemA)
                    {
                        case "CALLAZA_EAKT1":
                            dtUcty = callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT1;
                            break;
                        case "CALLAZA_EAKT2":
                            dtUcty = callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT2;
                            break;
                        case "CALLAZA_EPAS5":
                            dtUcty = callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyPAS5;
                            break;
                    }
                }

                if (callaza_i_clsFDVZSE != null)
                {
                    dtUcty = callaza_i_clsFDVZSE.CALLAZA_p_SAB6UctyV;
                }

                // Existing rows are removed first, so the table ends up holding only the ticked
                // accounts; with nothing ticked it ends up empty.
                dtUcty.Clear();
                DataRow drR = null;

                // Ticked rows are added in the order the query returned them.
                foreach (DataRow dr in callaza_i_dtVsetkyUcty.Select("S_Mark='x'"))
                {
                    drR = dtUcty.NewRow();
                    drR["U_CALLAZA_UCET"] = dr["S_Code"];
                    dtUcty.Rows.Add(drR);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_VyberUctov :: " + ex.Message);
            }
        }
    }
}
