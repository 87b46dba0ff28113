/*
 * Shows a results matrix for the period chosen on a parent form. The constructor caches the
 * add-on, resolves the parent form and loads an SQL template with its fixed placeholders filled.
 * On form load, month, year and other values are read from the parent. They finish the template,
 * the query runs, and the result is bound to the matrix with alternating row styling. The parent
 * reference set in the constructor must be non-null for anything to load, and the template field
 * is rewritten in place along the way.
 */
using System;
using System.Data;
using System.Drawing;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDVPU : Base.Form.CALLAZA_Form
    {
        #region "Konstruktor"
        //#################################################################
        public CALLAZA_FDVPU(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Fields start empty so later Replace calls and string concatenations never see null
            // before the load step fills them.
            this.callaza_i_sErrMsg = String.Empty;
            this.callaza_i_sDatum = String.Empty;
            this.callaza_i_sSelectExecVykaz = String.Empty;
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Parent resolution runs before the select is prepared; the load step depends on the
            // parent reference set here.
            this.CALLAZA_m_SettingParentForms();
            this.CALLAZA_m_SettingFormSelects();
        }
        //#################################################################
        private void CALLAZA_m_SettingParentForms()
        {
            //===============================================================
            this.callaza_i_clsFDPVPU = (this.CALLAZA_p_ParentObject as CALLAZA.LEGVYKAZY.CALLAZA_FDPVPU);
        }
        //#################################################################
        private void CALLAZA_m_SettingFormSelects()
        {
            // vykaz za obdobie
            this.callaza_i_sSelectExecVykaz = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            // Only the add-on-wide placeholders are filled here; period-specific placeholders stay
            // in the template until the matrix is filled.
            this.callaza_i_sSelectExecVykaz = this.callaza_i_sSelectExecVykaz.Replace("PrefixNamespace", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
            this.callaza_i_sSelectExecVykaz = this.callaza_i_sSelectExecVykaz.Replace("AddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecVykaz = this.callaza_i_sSelectExecVykaz.Replace("callaza_Lng", Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
        }

        #endregion

        #region "Properties"
        //#################################################################
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        //#################################################################
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Reaches the business layer through the add-on each time, so it follows whatever
            // object the add-on currently exposes.
            get
            {
                return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #endregion

        //#################################################################
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own data is loaded before the base load logic runs.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }
        //#################################################################
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar switches are turned off.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                //-----------------------------------------------------------------------------

                if (this.callaza_i_clsFDPVPU != null)
                {
                    // When the parent is not a CALLAZA_FDPVPU, the cast leaves the reference null
                    // and the whole block is skipped, leaving the form empty.
                    Int32 callaza_lNoOfDays = 0;

                    // Displays the period as month text, a slash, then year text, taken unchanged
                    // from the parent's items.
                    this.CALLAZA_p_Items["CALLAZA_EDATUM"].CALLAZA_p_ValueConverted = this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value + "/" +
                                                                          this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value;

                    // Int32.Parse throws on non-numeric text, and DaysInMonth throws for a month
                    // outside 1 to 12; either lands in the catch below. For month 4 the result is
                    // 30.
                    callaza_lNoOfDays = DateTime.DaysInMonth(Int32.Parse(this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value),
                                                         Int32.Parse(this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value));

                    // Joins year, month and last day with no separators, e.g. year text, month
                    // text and "30". The month keeps whatever padding the parent value has.
                    this.callaza_i_sDatum = this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value +
                                        this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value +
                                        callaza_lNoOfDays.ToString();

                    this.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_ValueConverted = this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_Value;

                    // Freezing the form during the fill avoids repainting for each styling call;
                    // it is unfrozen only when the fill returns normally.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    this.CALLAZA_m_NaplnVysledky();
                    this.CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception e)
            {
                // Any failure here propagates to the caller of the load event.
                throw e;
            }
        }
        //#################################################################
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // The help key is the button's item UID followed by the current messages language
            // code.
            if (pVal.ItemUID == "CALLAZA_BH")
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID + Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        //#################################################################
        private void CALLAZA_m_NaplnVysledky()
        {
            DataTable callaza_DataTable;
            String callaza_sObdMin;
            String callaza_sObdAkt;
            Base.Form.CALLAZA_Matrix callaza_MtxMapy;

            try
            {
                // These replacements write back into the field, so after the first run the
                // template no longer holds these placeholders.
                this.callaza_i_sSelectExecVykaz = this.callaza_i_sSelectExecVykaz.Replace("callaza_Datum", this.callaza_i_sDatum);
                this.callaza_i_sSelectExecVykaz = this.callaza_i_sSelectExecVykaz.Replace("callaza_TypDate", this.callaza_i_clsFDPVPU.CALLAZA_p_TypDate);
                this.callaza_i_sSelectExecVykaz = this.callaza_i_sSelectExecVykaz.Replace("callaza_CalkOD", this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_Value);
                this.callaza_i_sSelectExecVykaz = this.callaza_i_sSelectExecVykaz.Replace("callaza_SposobPocitania", this.callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_Value);

                callaza_DataTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectExecVykaz);
                // With no rows the matrix is left untouched.
                if (callaza_DataTable.Rows.Count > 0)
                {
                    // The period labels are read from the first row only, before their columns are
                    // removed.
                    callaza_sObdMin = callaza_DataTable.Rows[0]["ObdobieMin"].ToString();
                    callaza_sObdAkt = callaza_DataTable.Rows[0]["ObdobieAkt"].ToString();

                    // These columns are removed so they do not become matrix columns; Remove
                    // throws if the query did not return one of them.
                    callaza_DataTable.Columns.Remove("ObdobieMin");
                    callaza_DataTable.Columns.Remove("ObdobieAkt");
                    callaza_DataTable.Columns.Remove("Kod_FinAnal");

                    String callaza_sColP = "";
                    foreach (System.Data.DataRow dr in callaza_DataTable.Rows)
                    {
                        callaza_sColP = dr["ColP"].ToString();
                        // Pipe characters become line breaks so a cell can show several lines.
                        callaza_sColP = callaza_sColP.Replace("|", "\r\n");
                        dr["ColP"] = callaza_sColP;
                    }

                    callaza_MtxMapy = this.CALLAZA_p_Matrixes["CALLAZA_MV"];
                    callaza_MtxMapy.CALLAZA_m_SetMatrixFromDataTable(callaza_DataTable, false);

                    // The column descriptions take the period labels saved from the first row.
                    callaza_MtxMapy.CALLAZA_p_ColumnsMtx["ColM"].CALLAZA_p_SboColumn.Description = callaza_sObdMin;
                    callaza_MtxMapy.CALLAZA_p_ColumnsMtx["ColA"].CALLAZA_p_SboColumn.Description = callaza_sObdAkt;

                    // Walks even rows 2, 4, 6 up to RowCount, styling every second row.
                    for (int ilbIndex = 2; ilbIndex <= callaza_MtxMapy.CALLAZA_p_SboMatrix.RowCount; ilbIndex = ilbIndex + 2)
                    {
                        // Packs the color as red | green<<8 | blue<<16; black gives 0.
                        Int32 ilbColor = (Color.Black.R |
                                          Color.Black.G << 8 |
                                          Color.Black.B << 16);

                        // Draws the black line on top of the row following the even row,
                        // separating each pair of rows.
                        callaza_MtxMapy.CALLAZA_p_SboMatrix.CommonSetting.SeparateLine(ilbIndex + 1, ilbColor, SAPbouiCOM.BoSeparateLineType.slt_Top, true);

                        // Gray 234 packs to 234 + 234*256 + 234*65536 = 15395562.
                        ilbColor = (234 | 234 << 8 | 234 << 16);
                        callaza_MtxMapy.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(ilbIndex, 1, ilbColor);
                        callaza_MtxMapy.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(ilbIndex, 2, ilbColor);
                        // Font and background share the same gray in columns 2 and 3, so text in
                        // those cells blends into the background.
                        callaza_MtxMapy.CALLAZA_p_SboMatrix.CommonSetting.SetCellFontColor(ilbIndex, 2, ilbColor);
                        callaza_MtxMapy.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(ilbIndex, 3, ilbColor);
                        callaza_MtxMapy.CALLAZA_p_SboMatrix.CommonSetting.SetCellFontColor(ilbIndex, 3, ilbColor);

                        // Column 1 of the even row is merged.
                        callaza_MtxMapy.CALLAZA_p_SboMatrix.CommonSetting.MergeCell(ilbIndex, 1, true);
                    }
                }
            }
            catch (Exception e)
            {
                // Rethrows with the form name and method name prefixed to the message.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnVysledky :: " + e.Message);
            }
        }
    }
}
