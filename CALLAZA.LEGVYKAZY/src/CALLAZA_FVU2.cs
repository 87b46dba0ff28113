/*
 * Shows every account for one report line in the matrix CALLAZA_MUCT, ticks the accounts the
 * parent already holds for that line, and lets the user change the ticks. At construction the
 * parent is identified by type and query 1 is read from the form's SQL file. At load the query's
 * placeholders are filled from the parent, and the result becomes callaza_i_dtVsetkyUcty. Ticks
 * are written to both the table and the matrix. On OK, the ticked rows replace the parent's
 * account table for the current item, and then the parent's CALLAZA_m_HandleBAKT runs.
 */
using System;
using System.Linq;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using SAPbouiCOM;
using System.Data;
using DataTable = System.Data.DataTable;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Dialog listing accounts to tick for one balance-sheet line (parent CALLAZA_FDSUVE) or
    /// income-statement line (parent CALLAZA_FDVZSE); on OK the ticked set replaces the parent's
    /// account table.
    /// </summary>
    public class CALLAZA_FVU2 : CALLAZA_Form
    {
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Holds the query result with the columns S_Code, S_Mark and S_Row. It stays null until a
        /// load succeeds and is reset to null when loading fails. Both the click handler and the OK
        /// handler check for null before using it.
        /// </summary>
        private DataTable callaza_i_dtVsetkyUcty;
        private CALLAZA_Matrix callaza_i_clsMatrix;
        private CALLAZA_FDSUVE callaza_i_clsFDSUVE;
        private CALLAZA_FDVZSE callaza_i_clsFDVZSE;

        private string callaza_i_sErrMsg = String.Empty;
        /// <summary>
        /// Column Col1 of matrix CALLAZA_MUCT mirrors column S_Mark of callaza_i_dtVsetkyUcty row
        /// by row; matrix row n is table row n-1.
        /// </summary>
        private string[] callaza_i_aVybraneUcty = new string[3];
        /// <summary>
        /// This is the mark that the next header click applies to every row. It starts as "x", so
        /// the first header click ticks all rows, and each header click flips it. A single-row
        /// click sets it to "". The next header click then clears all rows and flips it back to
        /// "x".
        /// </summary>
        private string callaza_i_sZnakStlpecX = "x";

        /// <summary>
        /// The query text with its placeholders; the CALLAZA_m_NaplnMatrixMUCT method fills them
        /// in.
        /// </summary>
        private string callaza_i_sSelectVsetkyUcty = "";

        public CALLAZA_FVU2(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Only CALLAZA_FDSUVE or CALLAZA_FDVZSE is recognised. For any other parent both
            // fields stay null, and OK calls no parent method.
            if (callaza_a_ParentObject != null)
            {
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

            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Query 1 of the form's SQL source file; its callaza_parameterN placeholders are
            // replaced once in CALLAZA_m_NaplnMatrixMUCT, so that method works on a single load
            // only.
            callaza_i_sSelectVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            string loc_sUID = pVal.ItemUID;

            switch (loc_sUID)
            {
                case "1":// na buttone "OK"
                    // When the load failed, the table is null. The parent's account table is then
                    // left unchanged, but CALLAZA_m_HandleBAKT below still runs.
                    if (callaza_i_dtVsetkyUcty != null)
                    {
                        CALLAZA_m_VyberUctov();
                    }

                    // This runs after CALLAZA_m_VyberUctov, so the parent works with the account
                    // table that was just replaced.
                    if (callaza_i_clsFDSUVE != null)
                    {
                        callaza_i_clsFDSUVE.CALLAZA_m_HandleBAKT();
                    }
                    else if (callaza_i_clsFDVZSE != null)
                    {
                        callaza_i_clsFDVZSE.CALLAZA_m_HandleBAKT();
                    }
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            string loc_sUID = pVal.ItemUID;

            switch (loc_sUID)
            {
                // ak doslo kliku do matrixu CALLAZA_MUCT, 
                // sa ostane v tom stlpci a 
                // robi zaklikavanie v jednotlivich riadkoch
                case "CALLAZA_MUCT":
                    if (callaza_i_dtVsetkyUcty == null)
                    {
                        break;
                    }
                    // Row 0 is the column header and rows from 1 up are data rows. Clicks in any
                    // other column fall through with no change.
                    if (pVal.ColUID == "Col1" && pVal.Row > 0)
                    {
                        // Any single-row change resets the bulk mark, so the next header click
                        // clears all rows.
                        callaza_i_sZnakStlpecX = "";
                        if (callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) != "x")
                        {
                            // Table row is updated with the cell, since CALLAZA_m_VyberUctov reads
                            // S_Mark from the table, not from the matrix.
                            callaza_i_dtVsetkyUcty.Rows[(pVal.Row-1)]["S_Mark"] = "x";
                            callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", pVal.Row, "x");
                        }
                        else
                        {
                            callaza_i_dtVsetkyUcty.Rows[(pVal.Row-1)]["S_Mark"] = "";
                            callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", pVal.Row, "");
                        }
                    }
                    else if (pVal.ColUID == "Col1" && pVal.Row == 0)
                    {
                        CALLAZA_m_OznacenieVsetkychUctov();
                    }
                    break;

                default:
                    break;
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The form is hidden while the matrix is filled. The finally block shows it again
                // even if loading throws.
                CALLAZA_p_SboForm.Visible = false;
                callaza_i_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MUCT"];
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

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a SQL string literal. For example,
        /// a'b becomes a''b. A null value is returned as null.
        /// </summary>
        private static string CALLAZA_m_SqlText(string callaza_a_sValue)
        {
            return callaza_a_sValue == null ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        private void CALLAZA_m_NaplnMatrixMUCT()
        {
            // Kept outside the try block so the catch can name the account being looked up when it
            // failed.
            string loc_sUcetAKT = "";
            try
            {
                // TrimEnd strips every trailing 'A' from the account before it goes into
                // parameter1. For example, 501A becomes 501 and 5AA becomes 5.
                char[] callaza_loc_charToTrim = { 'A' }; // Pole znakov, ktore treba orezat
                
                if (callaza_i_clsFDSUVE != null)
                {
                    // The placeholders are replaced in the field itself, so a second call would
                    // find them already gone. parameter3 marks the report as SUV here and as VZS
                    // in the other branch.
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_i_clsFDSUVE.CALLAZA_p_TemplateSuvaha));
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter3", "SUV");

                    // parameter4 is set only for these three items. For any other item the
                    // placeholder stays in the query text.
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

                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter5", CALLAZA_m_SqlText(callaza_i_clsFDSUVE.CALLAZA_p_Riadok));
                    // parameter1 is replaced only in the text passed to the query, so the field
                    // keeps that placeholder.
                    callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_i_clsFDSUVE.CALLAZA_p_SAB6UcetA.TrimEnd(callaza_loc_charToTrim))));

                    // Numbers the rows 1, 2, 3… in table order, matching the matrix row numbers.
                    for (int i = 0; i < callaza_i_dtVsetkyUcty.Rows.Count; i++)
                    {
                        callaza_i_dtVsetkyUcty.Rows[i]["S_Row"] = i+1;
                    }

                    //AKT1, AKT2, PAS5 a Z SUV
                    switch (callaza_i_clsFDSUVE.CALLAZA_p_SAB6ItemA)
                    {
                        case "CALLAZA_EAKT1":
                            // Each account the parent already holds for this item is ticked in the
                            // full list.
                            foreach (DataRow loc_drUcet in callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT1.Rows)
                            {
                                loc_sUcetAKT = loc_drUcet["U_CALLAZA_UCET"].ToString();
                                // Select returns an empty array when the account is not in the
                                // query result. Indexing [0] then throws IndexOutOfRangeException,
                                // which the catch reports with the account code.
                                callaza_i_dtVsetkyUcty.Select(@"S_Code='" + loc_sUcetAKT + @"'")[0]["S_Mark"] = "x";
                            }
                            break;
                        case "CALLAZA_EAKT2":
                            foreach (DataRow loc_drUcet in callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT2.Rows)
                            {
                                loc_sUcetAKT = loc_drUcet["U_CALLAZA_UCET"].ToString();
                                callaza_i_dtVsetkyUcty.Select(@"S_Code='" + loc_sUcetAKT + @"'")[0]["S_Mark"] = "x";
                            }
                            break;
                        case "CALLAZA_EPAS5":
                            foreach (DataRow loc_drUcet in callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyPAS5.Rows)
                            {
                                loc_sUcetAKT = loc_drUcet["U_CALLAZA_UCET"].ToString();
                                callaza_i_dtVsetkyUcty.Select(@"S_Code='" + loc_sUcetAKT + @"'")[0]["S_Mark"] = "x";
                            }
                            break;
                    }

                }
                
                // This block uses the same steps for the income-statement parent. parameter4 is
                // cleared, and the preset ticks come from the single table CALLAZA_p_SAB6UctyV.
                if (callaza_i_clsFDVZSE != null)
                {
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_i_clsFDVZSE.CALLAZA_p_TemplateVZS));
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter3", "VZS");
                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter4", "");

                    callaza_i_sSelectVsetkyUcty = callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter5", CALLAZA_m_SqlText(callaza_i_clsFDVZSE.CALLAZA_p_Riadok));
                    callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_i_clsFDVZSE.CALLAZA_p_SAB6UcetA.TrimEnd(callaza_loc_charToTrim))));
                    for (int i = 0; i < callaza_i_dtVsetkyUcty.Rows.Count; i++)
                    {
                        callaza_i_dtVsetkyUcty.Rows[i]["S_Row"] = i+1;
                    }

                    foreach (DataRow loc_drUcet in callaza_i_clsFDVZSE.CALLAZA_p_SAB6UctyV.Rows)
                    {
                        loc_sUcetAKT = loc_drUcet["U_CALLAZA_UCET"].ToString();
                        callaza_i_dtVsetkyUcty.Select(@"S_Code='" + loc_sUcetAKT + @"'")[0]["S_Mark"] = "x";
                    }
                     
                }


                // Freezing stops the form from redrawing while the matrix is cleared, refilled
                // from the table and updated. It is unfrozen afterwards.
                CALLAZA_p_SboForm.Freeze(true);
                
                callaza_i_clsMatrix.CALLAZA_m_Clear();
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_i_dtVsetkyUcty, false);
                callaza_i_clsMatrix.CALLAZA_m_Update();
        
                CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception ex)
            {
                // Dropping the table makes OK skip the write-back and makes matrix clicks do
                // nothing.
                callaza_i_dtVsetkyUcty = null;

                // This text is the message of the exception raised by the [0] lookup above. That
                // case is shown with the localised message CALLAZA_m_NaplnMatrixMUCT_01, where
                // %par1% is replaced by the missing account.
                if (ex.Message.Contains("Index was outside the bounds of the array."))
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT: " + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_NaplnMatrixMUCT_01").Replace("%par1%", loc_sUcetAKT) + " (Exception:" + ex.Message + ")", 1, "", "", "");
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT: " + ex.Message, 1, "", "", "");
                }
            }
        }

        private void CALLAZA_m_OznacenieVsetkychUctov()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                // The old value is applied and the field is flipped for the next click. For
                // example, with "x" stored, every row becomes "x" and the field becomes "".
                string loc_sZnakStlpecX = callaza_i_sZnakStlpecX;
                callaza_i_sZnakStlpecX = callaza_i_sZnakStlpecX == "" ? "x" : "";

                foreach (DataRow loc_drUcet in callaza_i_dtVsetkyUcty.Rows)
                {
                    loc_drUcet["S_Mark"] = loc_sZnakStlpecX;
                }

                // Matrix rows run from 1 to CALLAZA_m_RowsCount(), the same numbering used when
                // the table's S_Row was filled.
                for (int i = 1; i <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); i++)
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", i, loc_sZnakStlpecX);
                }
                callaza_i_clsMatrix.CALLAZA_m_Update();

                CALLAZA_p_SboForm.Freeze(false);

            }
            catch (Exception exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OznacenieVsetkychUctov :: " + exc.Message);
            }
        }

        private void CALLAZA_m_VyberUctov()
        {

            try
            {
                DataTable loc_dtZoZobrazenych = null;
                // The target is the parent's table for the current item: AKT1, AKT2 or PAS5 for
                // the balance-sheet parent, or CALLAZA_p_SAB6UctyV for the income-statement
                // parent.
                if (callaza_i_clsFDSUVE != null)
                {
                    switch (callaza_i_clsFDSUVE.CALLAZA_p_SAB6ItemA)
                    {
                        case "CALLAZA_EAKT1":
                            loc_dtZoZobrazenych = callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT1;
                            break;
                        case "CALLAZA_EAKT2":
                            loc_dtZoZobrazenych = callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyAKT2;
                            break;
                        case "CALLAZA_EPAS5":
                            loc_dtZoZobrazenych = callaza_i_clsFDSUVE.CALLAZA_p_SAB6UctyPAS5;
                            break;
                    }

                }
                else if (callaza_i_clsFDVZSE != null)
                {
                    loc_dtZoZobrazenych = callaza_i_clsFDVZSE.CALLAZA_p_SAB6UctyV;
                }

                // Clearing first means the ticked set replaces the parent's rows instead of being
                // added to them. If nothing is ticked, the parent's table ends up empty.
                loc_dtZoZobrazenych.Clear();
                DataRow loc_dr = null;

                // Only rows with S_Mark exactly "x" are copied, in table order. Each one becomes a
                // row whose U_CALLAZA_UCET is the account's S_Code.
                foreach (DataRow loc_drUcet in callaza_i_dtVsetkyUcty.Select(@"S_Mark='x'"))
                {
                    loc_dr = loc_dtZoZobrazenych.NewRow();
                    loc_dr["U_CALLAZA_UCET"] = loc_drUcet["S_Code"];
                    loc_dtZoZobrazenych.Rows.Add(loc_dr);
                }


            }
            catch (Exception exc)
            {
                // The message is prefixed with the form and method names before it is thrown
                // again.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_VyberUctov :: " + exc.Message);
            }

        }

    }
}
