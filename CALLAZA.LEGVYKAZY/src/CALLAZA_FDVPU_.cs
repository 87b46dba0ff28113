/*
 * Shows a result statement in the CALLAZA_MV matrix for one period chosen on the parent
 * CALLAZA_FDPVPU form. The constructor stores the add-on, takes the parent form, and prepares the
 * select with the add-on prefix, code and language filled in. CALLAZA_m_FormLoadEvent then copies
 * the period and counting method from the parent, builds a last-day date, and calls
 * CALLAZA_m_NaplnVysledky. That method fills the remaining placeholders, runs the select and
 * styles every second matrix row. The prepared select is shared state, changed in place first by
 * the constructor and then by the fill.
 */
namespace CALLAZA.LEGVYKAZY
{
    #region ============= Namespaces =============

    using System;
    using System.Data;
    using System.Drawing;
    using CALLAZA.Base.Formatting;
    using CALLAZA.Base.Exception;
    using SAPbouiCOM;

    #endregion ============= Namespaces =============

    public partial class CALLAZA_FDVPU : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region ============= Konštruktory a deštruktory =============

        public CALLAZA_FDVPU(
            CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sDatum = string.Empty;
            callaza_i_sSelectExecVykaz = string.Empty;

            // Must be set before CALLAZA_m_SettingFormSelects, which reaches the add-on and its
            // business object through CALLAZA_p_AddOn and CALLAZA_p_Bussiness.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }
        #endregion ============= Konštruktory a deštruktory =============

        #region ============= Metódy =============
        private void CALLAZA_m_SettingParentForms()
        {
            // The as cast yields null when the parent object is not a CALLAZA_FDPVPU, and
            // CALLAZA_m_LoadForm then leaves the form unfilled.
            callaza_i_clsFDPVPU =
                CALLAZA_p_ParentObject as CALLAZA.LEGVYKAZY.CALLAZA_FDPVPU;
        }
        /// <summary>
        /// Nastaví Selecty
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Takes select 0 from the form's SQL file and fills in the add-on prefix, add-on code
            // and language. The period placeholders stay in place until CALLAZA_m_NaplnVysledky.
            this.callaza_i_sSelectExecVykaz =
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            this.callaza_i_sSelectExecVykaz =
                this.callaza_i_sSelectExecVykaz.Replace("PrefixNamespace", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
            this.callaza_i_sSelectExecVykaz =
                this.callaza_i_sSelectExecVykaz.Replace("AddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecVykaz =
                this.callaza_i_sSelectExecVykaz.Replace("callaza_Lng", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
        }

        /// <summary>
        /// Zdvojí apostrofy v hodnote vkladanej do selectu
        /// </summary>
        private static string CALLAZA_m_SqlText(string callaza_a_sValue)
        {
            // Null passes through unchanged; otherwise a'b becomes a''b, so the value cannot close
            // the SQL string literal it is placed in.
            return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
        }

        #endregion ============= Metódy =============

        #region ============= Properties =============
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Read through the add-on on every get, so it returns whatever business object the
                // add-on holds at that moment.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }
        #endregion ============= Properties =============

        #region ============= Udalosti formulárov =============

        #region ----------- FormLoad -------

        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            // Musí sa volať nakoniec!
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion ----------- FormLoad -------

        #region ---------- Funkcie pred komandom -----------

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                if (callaza_i_clsFDPVPU != null)
                {
                    // Shows the period as the month value, a slash, then the year value, exactly
                    // as the parent stores them.
                    this.CALLAZA_p_Items["CALLAZA_EDATUM"].CALLAZA_p_ValueConverted =
                        callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value + "/" +
                        callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value;

                    // Both parent values must parse as integers and the month must lie in 1 to 12,
                    // or int.Parse or DaysInMonth throws and the exception leaves
                    // CALLAZA_m_LoadForm.
                    int iPocDni =
                        DateTime.DaysInMonth(int.Parse(callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value), int.Parse(callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value));

                    // Concatenates year, month and day count as text, so for month 02 of a leap
                    // year DaysInMonth gives 29 and the value ends in 0229. A one-digit month
                    // value is not padded.
                    callaza_i_sDatum =
                        callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CROK"].CALLAZA_p_Value +
                        callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CMES"].CALLAZA_p_Value +
                        iPocDni.ToString();

                    // The same parent value is also inserted into the select as
                    // callaza_SposobPocitania.
                    this.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_ValueConverted = callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_Value;

                    // Freeze keeps the form from redrawing while the matrix is filled. If
                    // CALLAZA_m_NaplnVysledky throws, Freeze(false) is skipped.
                    this.CALLAZA_p_SboForm.Freeze(true);

                    CALLAZA_m_NaplnVysledky();

                    this.CALLAZA_p_SboForm.Freeze(false);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_BH")
            {
                // The help key is the item UID with the message language code appended, so each
                // language can have its own help entry.
                this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID + CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
            }

            // Called for every pressed item, so the base class still handles the event and sets
            // BubbleEvent.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        private void CALLAZA_m_NaplnVysledky()
        {
            try
            {
                // The placeholders are replaced in the stored select itself, so a second call
                // would find none left and would run with the first period. Only callaza_i_sDatum
                // goes in without CALLAZA_m_SqlText; it is built from the year, the month and the
                // day count.
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_Datum", callaza_i_sDatum);
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_TypDate", CALLAZA_m_SqlText(callaza_i_clsFDPVPU.CALLAZA_p_TypDate));
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_CalkOD", CALLAZA_m_SqlText(callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_Value));
                callaza_i_sSelectExecVykaz = callaza_i_sSelectExecVykaz.Replace("callaza_SposobPocitania", CALLAZA_m_SqlText(callaza_i_clsFDPVPU.CALLAZA_p_Items["CALLAZA_CSP"].CALLAZA_p_Value));

                DataTable oDT = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecVykaz);

                // With no rows, the matrix and its column descriptions stay as they were.
                if (oDT.Rows.Count > 0)
                {
                    // The period labels are read from the first row only, before their columns are
                    // removed, and become the descriptions of ColM and ColA below.
                    string sMes = oDT.Rows[0]["ObdobieMin"].ToString();
                    string sAkt = oDT.Rows[0]["ObdobieAkt"].ToString();
                    oDT.Columns.Remove("ObdobieMin");
                    oDT.Columns.Remove("ObdobieAkt");
                    // Removed after reading, so the table passed to the matrix lacks these three
                    // columns.
                    oDT.Columns.Remove("Kod_FinAnal");

                    #region Zalomenie
                    string strPopisR = "";
                    foreach (DataRow row in oDT.Rows)
                    {
                        strPopisR = row["ColP"].ToString();
                        // Each | in the description becomes a line break, so one stored text shows
                        // on several lines in the cell.
                        strPopisR = strPopisR.Replace("|", "\r\n");
                        row["ColP"] = strPopisR;
                    }
                    #endregion Zalomenie

                    CALLAZA.Base.Form.CALLAZA_Matrix oMtx = CALLAZA_p_Matrixes["CALLAZA_MV"];
                    oMtx.CALLAZA_m_SetMatrixFromDataTable(oDT, false);

                    oMtx.CALLAZA_p_ColumnsMtx["ColM"].CALLAZA_p_SboColumn.Description = sMes;
                    oMtx.CALLAZA_p_ColumnsMtx["ColA"].CALLAZA_p_SboColumn.Description = sAkt;

                    /* plne vysledkovky - prva col, suma */
                    for (int riadok = 2; riadok <= oMtx.CALLAZA_p_SboMatrix.RowCount; riadok += 2)
                    {
                        // Packs red into the low byte, green into the next and blue into the
                        // third: black gives 0, and the grey below gives 234 + 234*256 + 234*65536
                        // = 15395562. Rows 2, 4, 6 and so on up to RowCount get this styling, so
                        // with five rows, rows 2 and 4 are styled and a line is drawn above rows 3
                        // and 5.
                        int iColorLine = (Color.Black.R | Color.Black.G << 8) | Color.Black.B << 16;
                        oMtx.CALLAZA_p_SboMatrix.CommonSetting.SeparateLine(riadok + 1, iColorLine, BoSeparateLineType.slt_Top, true);
                        int iColor = (234 | 234 << 8) | 234 << 16;
                        oMtx.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(riadok, 1, iColor);
                        oMtx.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(riadok, 2, iColor);
                        // Font and background share the same grey in columns 2 and 3, so text
                        // there blends into the cell.
                        oMtx.CALLAZA_p_SboMatrix.CommonSetting.SetCellFontColor(riadok, 2, iColor);
                        oMtx.CALLAZA_p_SboMatrix.CommonSetting.SetCellBackColor(riadok, 3, iColor);
                        oMtx.CALLAZA_p_SboMatrix.CommonSetting.SetCellFontColor(riadok, 3, iColor);
                        oMtx.CALLAZA_p_SboMatrix.CommonSetting.MergeCell(riadok, 1, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Prefixes the message with the form and method name so the caller can see where
                // it failed; only the message text is carried over.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnVysledky :: " + ex.Message);
            }

        }

        #endregion ---------- Funkcie pred komandom -----------

        #endregion ============= Udalosti formulárov =============
    }
}
