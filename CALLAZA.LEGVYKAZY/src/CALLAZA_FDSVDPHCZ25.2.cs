using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Threading;

using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Attribute;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.DBGener;
using CALLAZA.Base.File;
using CALLAZA.Base.Form;
using CALLAZA.Base.Item;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDSVDPHCZ25 : CALLAZA_Form
    {
        #region EVENTS

        /// <summary>
        /// Raised by CALLAZA_m_OnInserting once per VAT number checked, carrying the total and the
        /// current count. The form subscribes its own progress handler to it only while a
        /// verification thread runs.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        #endregion

        #region CONSTRUCT

        public CALLAZA_FDSVDPHCZ25(
            CALLAZA_AddOn callaza_a_clsAddOn,
            string callaza_a_sFormName,
            object callaza_a_ParentObject
            )
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Init variables.
            callaza_i_sErrMsg = String.Empty;
            // Folder paths, dates and the VAT number start empty and are filled in
            // CALLAZA_m_LoadForm or by button and double-click handlers.
            callaza_i_TemplateSVDPHDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sICDPH = "";
            // Passed unchanged to the XML export as its encoding in CALLAZA_m_ThreadSaveToXML.
            callaza_i_sTypVystupu = "UTF8";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sMenaSablony = "";
            // Start dimensions.
            callaza_i_iRowsCountB = 40;
            // Row limits for the two matrices: 40 for CALLAZA_MS21 and 45 for CALLAZA_MS22.
            // CALLAZA_m_PrintSVDPH refuses to print past them, and CALLAZA_m_NastavHodnoty halves
            // the first one to split its subtotals.
            callaza_i_iRowsCountC = 45;
            // Both selects are loaded from the XML source in CALLAZA_m_SettingFormSelects, right
            // after this.
            callaza_i_sSelectExecSVDPH = "";
            callaza_i_sSelectKonstanty = "";

            // Must be set before the two calls below, since CALLAZA_p_AddOn and
            // CALLAZA_p_Bussiness read this field and CALLAZA_m_SettingFormSelects goes through
            // them.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        #endregion

        #region METHODS

        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by full type name. Any other parent leaves
            // callaza_i_clsFDPSVDPH null, and loading then fails.
            if (CALLAZA_p_ParentObject != null &&
                CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
            {
                callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Select 1 runs the statement procedure. After this token replacement it still holds
            // callaza_Znacka, callaza_FormNumber, callazaProcName and callaza_Sablona, filled in
            // CALLAZA_m_LoadForm, and callaza_Akcia, filled on close.
            callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace(
                                        "PrefixNamespaceAddOnCode",
                                        CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Select 2 reads the constants that CALLAZA_m_ThreadSaveToXML hands to the XML export.
            // It is used as loaded, with no token replacement.
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion

        #region PROPERTIES

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
        {
            get { return callaza_i_clsFDPSVDPH; }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        public string CALLAZA_p_Mesiac
        {
            // Month, quarter and year come straight from form items, which CALLAZA_m_LoadForm
            // fills from the parent's result row when a column of the same name exists.
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_ICDPH
        {
            get { return callaza_i_sICDPH; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_Adresa
        {
            get
            {
                // Joins five items into one line as "street number/number, postcode town", for
                // example "Main 5/12, 12345 Town". Empty items still leave their separators in
                // place.
                return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " +
                       CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value + "/" +
                       CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " +
                       CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " +
                       CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }

        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        private string CALLAZA_p_TypVystupu
        {
            // Item CALLAZA_OZDTV1 equal to "1" gives an empty string; any other value gives "E".
            // The result is passed to both document-list prints as their output type.
            get { return (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1") ? "" : "E"; }
        }

        public int CALLAZA_p_Pane
        {
            get { return callaza_i_iPane; }
        }

        #endregion

        #region EVENT HANDLERS

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load event runs, so anything the base does on
            // load already sees the loaded values.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                // While the XML export thread runs (callaza_i_bThread is set), closing is refused
                // so the thread does not outlive the form it reads from.
                if (callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH == true)
                {
                    // Setting this flag to false tells a running verification thread to stop at
                    // its next check. The form may then close, and the thread's finally block
                    // skips re-enabling buttons and unfreezing because the flag is already false.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch { }

            if (BubbleEvent == true)
            {
                // The base handler runs only when closing was not refused, so it is the one that
                // sets the final BubbleEvent in that case.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Works on a local copy so the stored select keeps its form for any other use.
            string callaza_l_sSQL = callaza_i_sSelectExecSVDPH;

            // Both replacements include the closing double quote, so only an exact procedure name
            // matches. The name chosen in CALLAZA_m_LoadForm is turned into its _13 variant:
            // SVDPH_1 becomes SVDPH_13 and SVDPHCM_1 becomes SVDPHCM_13. Neither pattern matches
            // the other's name.
            callaza_l_sSQL = callaza_l_sSQL.Replace("SVDPH_1\"", "SVDPH_13\"");
            callaza_l_sSQL = callaza_l_sSQL.Replace("SVDPHCM_1\"", "SVDPHCM_13\"");
            // The action token becomes "3" and the select is run before the base close handler.
            // The returned table is discarded.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL.Replace("callaza_Akcia", "3"));
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two tab buttons switch the form pane; the matrices and fields shown depend
                // on PaneLevel 1 or 2.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;

                    default:
                        break;
                }
            }
            catch (Exception callaza_l_err)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_err.Message, 1, "", "", "");
            }
            finally
            {
                // The base handler runs in finally, so BubbleEvent is assigned even if setting the
                // pane throws and the error has been shown.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }

        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The two text fields and both subtotals are computed first so they hold
                    // current values when the form is handed to the report generator in
                    // CALLAZA_m_PrintSVDPH. The second argument is unused by
                    // CALLAZA_m_NastavHodnoty.
                    CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");
                    CALLAZA_m_PrintSVDPH();
                    break;

                case "CALLAZA_BD":
                    // Clearing the VAT number and setting the pane before opening the detail form
                    // means that form gets no single number to show, only the pane, 1 here and 2
                    // for CALLAZA_BD2. A double click on CALLAZA_MS21 sets a number instead.
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 1;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;

                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                case "CALLAZA_BOIC":
                    CALLAZA_m_OverenieICDPH();
                    break;

                case "CALLAZA_BD2":
                    callaza_i_sICDPH = "";
                    callaza_i_iPane = 2;
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
                    break;

                default:
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Row > 0 skips clicks that do not land on a data row, so the cell reads below always
            // get a valid row index.
            if (pVal.ItemUID == "CALLAZA_MS21" && pVal.Row > 0)
            {
                CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MS21"];

                // The VAT number is the country prefix (Col1) joined to the number (Col2). The
                // detail form reads it through callaza_i_sICDPH.
                callaza_i_sICDPH = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) +
                               callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ACTIONS

        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are turned off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Inicializacia.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");
                // The parent form must be CALLAZA_FDPSVDPH. Otherwise callaza_i_clsFDPSVDPH is
                // null, this line throws, and the exception is rewrapped with the form name below.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;
                // The parent's timestamp and form number are written into select 1, so the later
                // close query addresses the same prepared data.
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                // The template currency decides which stored procedure the select calls. Only the
                // local-currency variant offers the list of converted documents (CALLAZA_BZPD).
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }
                // Templates are read from the add-on's template folder, and FDF and XML output is
                // written to its reports folder.
                callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                if (CALLAZA_p_ParentFormFDPSVDPH != null)
                {
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
                    // The template name shown in CALLAZA_ESAB is also kept in
                    // callaza_i_sTemplateDPHNazovProc and written into the select's
                    // callaza_Sablona token. The print, XML and schema steps later read it from
                    // the item.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null &&
                        CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
                    {
                        // Only the first result row is used. Each column whose name matches a form
                        // item writes its converted value into that item; columns without a
                        // matching item are skipped.
                        DataRow callaza_l_row = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];
                        foreach (DataColumn callaza_l_column in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_column.ColumnName))
                            {
                                CALLAZA_p_Items[callaza_l_column.ColumnName].CALLAZA_p_ValueConverted
                                    = callaza_l_row[callaza_l_column.ColumnName].ToString();
                            }
                        }

                        CALLAZA_Matrix callaza_l_clsMatrix1 = CALLAZA_p_Matrixes["CALLAZA_MS21"];
                        // The form is frozen while both matrices are cleared and refilled from the
                        // parent's second and third result tables, so it is redrawn once rather
                        // than per row.
                        CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_clsMatrix1.CALLAZA_m_Clear();
                        callaza_l_clsMatrix1.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                        callaza_l_clsMatrix1.CALLAZA_m_SelectionModeAuto();
                        callaza_l_clsMatrix1.CALLAZA_m_Update();

                        CALLAZA_Matrix callaza_l_clsMatrix2 = CALLAZA_p_Matrixes["CALLAZA_MS22"];
                        callaza_l_clsMatrix2.CALLAZA_m_Clear();
                        callaza_l_clsMatrix2.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH22, true);
                        callaza_l_clsMatrix2.CALLAZA_m_SelectionModeAuto();
                        callaza_l_clsMatrix2.CALLAZA_m_Update();
                        CALLAZA_p_SboForm.Freeze(false);
                    }

                    // Even for the local-currency template, the converted-documents button stays
                    // disabled when the parent reports no currency conversion.
                    if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                    }
                }
            }
            catch (Exception callaza_l_err)
            {
                // Any failure, including the missing-parent case above, is rethrown with the form
                // and method name in front of the original message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_l_err.Message);
            }
        }

        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            // Only the date and sum cases use these locals; the sum starts at zero for each call.
            string callaza_l_sDatumOd = "";
            decimal callaza_l_dSuma;

            callaza_l_dSuma = 0;
            try
            {
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // Joins the label's caption and the entered number into one text, for
                        // example a caption "SK" and a number "1234567890" give "SK1234567890".
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value =
                        CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        callaza_l_sDatumOd = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        // Reorders an eight-character yyyyMMdd value into ddMMyyyy: "20250131"
                        // gives "31" + "01" + "2025" = "31012025". A shorter value makes Substring
                        // throw, and the error is rewrapped below.
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sDatumOd.Substring(6, 2) +
                            callaza_l_sDatumOd.Substring(4, 2) + callaza_l_sDatumOd.Substring(0, 4);
                        break;
                    case "CALLAZA_EKSM21":
                        // Section B rows are split into two halves for the two subtotals. With
                        // callaza_i_iRowsCountB = 40, rows 1 to 20 go here and rows 21 to 40 into
                        // CALLAZA_EKSM22. Rows past the matrix end are never read.
                        for (int i = 1; i <= CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && i <= callaza_i_iRowsCountB / 2; i++)
                        {
                            // Each Col3 cell is converted from SAP number format to SQL format and
                            // then parsed, so the UI's separators do not break the sum.
                            callaza_l_dSuma += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(
                                    CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", i)));
                        }
                        // An empty matrix leaves the sum at 0, and "0" is written to the field.
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_dSuma.ToString();
                        break;
                    case "CALLAZA_EKSM22":
                        // Starts at row 1 + 40 / 2 = 21 and stops at row 40 or the last matrix
                        // row, whichever comes first. With 25 rows, rows 21 to 25 are added.
                        for (int i = 1 + callaza_i_iRowsCountB / 2; i <= CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() && i <= callaza_i_iRowsCountB; i++)
                        {
                            callaza_l_dSuma += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(
                                    CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_GetCellValue("Col3", i)));
                        }
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = callaza_l_dSuma.ToString();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_l_err.Message);
            }
        }

        private void CALLAZA_m_PrintSVDPH()
        {
            try
            {
                // Printing is refused when either matrix is over its limit, 40 rows for
                // CALLAZA_MS21 and 45 for CALLAZA_MS22. In both cases the message's %par1% is
                // filled with the CALLAZA_MS21 limit, 40.
                if (CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() > callaza_i_iRowsCountB ||
                    CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() > callaza_i_iRowsCountC)
                {
                    CALLAZA_p_SboApplication.MessageBox(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").
                                                            Replace("%par1%", callaza_i_iRowsCountB.ToString()),
                        1,
                        CALLAZA_p_Bussiness.CALLAZA_p_MessageOK,
                        "",
                        "");
                }
                else
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                        BoMessageTime.bmt_Medium,
                        SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // The FDF report is built from this form's items and matrices, using the
                    // template from CALLAZA_ESAB. The row count passed is Math.Max(40, 45) = 45,
                    // enough for either matrix.
                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf,
                                                                   this,
                                                                   CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                                                                   callaza_i_TemplateSVDPHDir,
                                                                   callaza_i_OutputFdfDir,
                                                                   Math.Max(callaza_i_iRowsCountB, callaza_i_iRowsCountC),
                                                                   "",
                                                                   false);
                }
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + callaza_l_err.Message);
            }
            finally
            {
                // The status-bar message set before printing is cleared in finally, so it does not
                // stay after an error.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on a separate STA thread, and this method returns as soon as the
                // thread has started. Errors in the export are shown from the thread itself, so
                // only a failure to start the thread is rethrown here.
                Thread callaza_l_iThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                callaza_l_iThread.SetApartmentState(ApartmentState.STA);
                callaza_l_iThread.Start();
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_l_err.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"),
                    BoMessageTime.bmt_Medium,
                    BoStatusBarMessageType.smt_Warning);
                // From here until the finally block, the close handler refuses to close the form.
                callaza_i_bThread = true;
                // The constants select has no placeholders and can run before anything else.
                DataTable callaza_l_clsDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                DataSet callaza_l_clsDataSet = new DataSet();
                // The schema file path is the schema folder, the add-on prefix, the template name
                // and the schema extension joined together. For example, template "X" with prefix
                // "P_" and extension ".xsd" gives the folder followed by "P_X.xsd".
                callaza_l_clsDataSet.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                               CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +
                                               CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value +
                                               CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // The export receives the form, the template, the template and output folders, the
                // schema-shaped DataSet and the constants table.
                callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this,
                                                             CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                                                             callaza_i_TemplateSVDPHDir,
                                                             callaza_i_OutputFdfDir,
                                                             callaza_l_clsDataSet,
                                                             callaza_l_clsDataTable,
                                                             false,
                                                             "");
            }
            catch (Exception callaza_l_err)
            {
                // Errors are shown in a message box rather than thrown, since an exception on this
                // worker thread would have no caller to catch it.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_l_err.Message,
                                                1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Clearing the flag in finally lets the form close again whether the export
                // succeeded or failed.
                callaza_i_bThread = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                    BoMessageTime.bmt_Medium,
                    BoStatusBarMessageType.smt_Warning);
                // Fills the print object from this form and its parent, then prints the document
                // list for the parent's date range. The procedure name comes from
                // callaza_i_sTemplateDPHNazovProc, and the output type is "" or "E" as set by
                // CALLAZA_p_TypVystupu.
                CALLAZA_TlacSVDPHZoznamDokladov callaza_TlacSVDPH = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_TlacSVDPH.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_TlacSVDPH.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_TlacSVDPH.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // Reads the template's country from the parent form, so the parent must still be
                // set.
                callaza_TlacSVDPH.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_TlacSVDPH.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_TlacSVDPH.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_TlacSVDPH.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                callaza_TlacSVDPH.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd,
                                                       callaza_i_sDatumDo,
                                                       callaza_i_sTemplateDPHNazovProc,
                                                       CALLAZA_p_TypVystupu,
                                                       "");
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_l_err.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                    BoMessageTime.bmt_Medium,
                    BoStatusBarMessageType.smt_Warning);
                // Same setup as CALLAZA_m_PrintZoznamDokladov but prints the list of converted
                // documents. The button is shown and enabled only for the local-currency template
                // with conversion on.
                CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_TlacSVDPH = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_TlacSVDPH.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_TlacSVDPH.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_TlacSVDPH.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_TlacSVDPH.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
                callaza_TlacSVDPH.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_TlacSVDPH.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_TlacSVDPH.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
                callaza_TlacSVDPH.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd,
                                                             callaza_i_sDatumDo,
                                                             callaza_i_sTemplateDPHNazovProc,
                                                             CALLAZA_p_TypVystupu,
                                                             "");
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_l_err.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                // The %par1% placeholder in the prompt becomes a line break before the Yes/No box
                // is shown.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                // The return value 1 means the first button, Yes. Any other answer leaves the
                // check unstarted.
                if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // Must run before the thread starts, because the thread writes progress
                    // through callaza_i_sboEPS, which this call assigns.
                    CALLAZA_m_InitItems();
                    Thread callaza_l_iThread = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_l_iThread.SetApartmentState(ApartmentState.STA);
                    callaza_l_iThread.Start();
                }
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_l_err.Message);
            }
        }

        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before the try block so that the close handler can cancel the run from its first
            // step. Every loop below checks it again.
            callaza_i_bThreadOverenieICDPH = true;
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"),
                    BoMessageTime.bmt_Medium,
                    BoStatusBarMessageType.smt_Warning);
                // Both buttons are disabled for the run and re-enabled in finally only if the run
                // was not cancelled.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                // The three flags record whether any number was found invalid, could not be
                // checked, or was confirmed. Together they choose the closing message.
                bool callaza_l_bChybneICDPH = false;
                bool callaza_l_bNeoverene = false;
                bool callaza_l_bOverene = false;
                long callaza_l_iProgressMaxValue = 0;
                long callaza_l_iProgressCurrentValue = 0;
                ArrayList callaza_l_aZoznamICDPH = new ArrayList();
                ArrayList callaza_l_aChybneICDPH = new ArrayList();
                ArrayList callaza_l_aNeoverene = new ArrayList();
                DataTable callaza_l_clsDataTable = null;
                string[] callaza_l_aMatrixIDs = new string[2] { "CALLAZA_MS21", "CALLAZA_MS22" };
                SAPbouiCOM.Item callaza_l_clsItem = null;
                SAPbouiCOM.Matrix callaza_l_clsMatrix = null;
                string callaza_l_sDIC = "";
                // The report file name starts with the reports folder, the form name and
                // "_ICDPH_", and is completed by CALLAZA_m_SetPath with the "txt" extension.
                string callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath +
                                           CALLAZA_p_FormName + "_ICDPH_";
                callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");
                // First pass: collects VAT numbers from both matrices. Each row gives Col1 + Col2,
                // and rows of CALLAZA_MS22 also give Col1 + Col4.
                for (int i = 0; i < 2; i++)
                {
                    // A null record table skips that matrix; so does a cancelled run.
                    callaza_l_clsDataTable = CALLAZA_p_Matrixes[callaza_l_aMatrixIDs[i]].CALLAZA_m_GetRecords();
                    if (callaza_l_clsDataTable != null && callaza_i_bThreadOverenieICDPH == true)
                    {
                        foreach (System.Data.DataRow row in callaza_l_clsDataTable.Rows)
                        {
                            callaza_l_sDIC = row["Col1"].ToString() + row["Col2"].ToString();
                            // The list of numbers to verify skips empties, numbers already
                            // confirmed in this add-on session (CALLAZA_p_PlatneICDPH), and
                            // duplicates. Each distinct number is therefore queried at most once.
                            if (callaza_l_sDIC != "" &&
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sDIC) == false &&
                                callaza_l_aZoznamICDPH.Contains(callaza_l_sDIC) == false)
                            {
                                callaza_l_aZoznamICDPH.Add(callaza_l_sDIC);
                            }

                            // The Col4 number in CALLAZA_MS22 follows the same rules as above,
                            // plus one more: numbers starting with "EU" are never queried.
                            if (callaza_l_aMatrixIDs[i] == "CALLAZA_MS22")
                            {
                                callaza_l_sDIC = row["Col1"].ToString() + row["Col4"].ToString();
                                if (callaza_l_sDIC != "" &&
                                    CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sDIC) == false &&
                                    callaza_l_aZoznamICDPH.Contains(callaza_l_sDIC) == false &&
                                    callaza_l_sDIC.StartsWith("EU") == false)
                                {
                                    callaza_l_aZoznamICDPH.Add(callaza_l_sDIC);
                                }
                            }
                        }
                    }
                }
                // An empty list, for example when every number was already confirmed earlier in
                // the session, skips both querying and colouring, and the run ends with message
                // 06.
                if (callaza_l_aZoznamICDPH != null && callaza_l_aZoznamICDPH.Count > 0)
                {
                    CALLAZA_VatService callaza_l_clsVatService = new CALLAZA_VatService();
                    string callaza_l_sCountryCode = "";
                    string callaza_l_sVatNumber = "";
                    callaza_l_iProgressMaxValue = callaza_l_aZoznamICDPH.Count;
                    CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                       CALLAZA_p_FormName,
                                                                       "CALLAZA_m_OverenieICDPH_04"));
                    // From here progress events update the form's progress bar; the subscription
                    // is removed in finally.
                    callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                    foreach (object callaza_l_oDIC in callaza_l_aZoznamICDPH)
                    {
                        if (callaza_i_bThreadOverenieICDPH == false)
                        {
                            break;
                        }
                        // A number needs more than two characters. The first two are the country
                        // code, the rest the VAT number: "SK1234567890" gives "SK" and
                        // "1234567890". Two characters or fewer go straight to the invalid list
                        // without a query.
                        if (callaza_l_oDIC.ToString().Length > 2)
                        {
                            callaza_l_sCountryCode = callaza_l_oDIC.ToString().Substring(0, 2);
                            callaza_l_sVatNumber = callaza_l_oDIC.ToString().Substring(2, callaza_l_oDIC.ToString().Length - 2);
                            // true adds the number to the session list, so later runs skip it.
                            // false with a non-empty error text puts it in the unverified list.
                            // false with an empty text puts it in the invalid list.
                            if (callaza_l_clsVatService.m_CheckVatService(callaza_l_sCountryCode, callaza_l_sVatNumber, out callaza_i_sErrMsg) == true)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_oDIC);
                            }
                            else
                            {
                                if (callaza_i_sErrMsg != "")
                                {
                                    callaza_l_aNeoverene.Add(callaza_l_oDIC);
                                }
                                else
                                {
                                    callaza_l_aChybneICDPH.Add(callaza_l_oDIC);
                                }
                            }
                        }
                        else
                        {
                            callaza_l_aChybneICDPH.Add(callaza_l_oDIC);
                        }
                        // Progress counts every list entry, including short ones, so the last
                        // event carries current equal to max.
                        callaza_l_iProgressCurrentValue++;
                        CALLAZA_InsertingEventArgs callaza_l_InsertingEventArgs =
                                    new CALLAZA_InsertingEventArgs(callaza_l_iProgressMaxValue,
                                                               callaza_l_iProgressCurrentValue);
                        CALLAZA_m_OnInserting(callaza_l_InsertingEventArgs);
                    }

                    // The form is frozen for colouring only when the run was not cancelled, which
                    // matches the condition in finally that unfreezes it.
                    if (callaza_i_bThreadOverenieICDPH == true)
                    {
                        CALLAZA_p_SboForm.Freeze(true);
                    }
                    var callaza_l_font_color_int = 0;
                    int callaza_l_index1, callaza_l_index2;
                    // Second pass: colours the cells of each row by its result. The outer loop
                    // stops as soon as the run is cancelled.
                    for (int i = 0; i < 2 && callaza_i_bThreadOverenieICDPH == true; i++)
                    {
                        callaza_l_clsDataTable = CALLAZA_p_Matrixes[callaza_l_aMatrixIDs[i]].CALLAZA_m_GetRecords();
                        if (callaza_l_clsDataTable != null)
                        {
                            // CALLAZA_MS21 keeps its number in columns 3 and 4 and CALLAZA_MS22 in
                            // columns 1 and 2. The matrix rows are 1-based, so table row j is
                            // matrix row j + 1.
                            callaza_l_index1 = (callaza_l_aMatrixIDs[i] == "CALLAZA_MS21" ? 3 : 1);
                            callaza_l_index2 = (callaza_l_aMatrixIDs[i] == "CALLAZA_MS21" ? 4 : 2);
                            callaza_l_clsItem = CALLAZA_p_SboForm.Items.Item(callaza_l_aMatrixIDs[i]);
                            callaza_l_clsMatrix = (SAPbouiCOM.Matrix)callaza_l_clsItem.Specific;
                            callaza_l_sDIC = "";
                            for (int j = 0; j < callaza_l_clsDataTable.Rows.Count; j++)
                            {
                                callaza_l_sDIC = callaza_l_clsDataTable.Rows[j]["Col1"].ToString() + callaza_l_clsDataTable.Rows[j]["Col2"].ToString();
                                if (callaza_l_sDIC != "")
                                {
                                    if (callaza_i_bThreadOverenieICDPH == false)
                                    {
                                        break;
                                    }
                                    if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sDIC))
                                    {
                                        callaza_l_bOverene = true;
                                        // Black's components OR'd together are 0 | 0 | 0 = 0. A
                                        // confirmed number gets this colour and sets the confirmed
                                        // flag.
                                        callaza_l_font_color_int = Color.Black.R | Color.Black.G | Color.Black.B;
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index1, callaza_l_font_color_int);
                                        callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index2, callaza_l_font_color_int);
                                    }
                                    else
                                    {
                                        if (callaza_l_sDIC.StartsWith("EU"))
                                        {
                                            // A number starting with "EU" that is not in the
                                            // confirmed list gets this fixed colour and sets none
                                            // of the three flags, so it does not change the
                                            // closing message.
                                            callaza_l_font_color_int = 16711680;
                                            callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index1, callaza_l_font_color_int);
                                            callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index2, callaza_l_font_color_int);
                                        }
                                        else
                                        {
                                            // A number the service could not answer for gets this
                                            // fixed colour and sets the unverified flag.
                                            if (callaza_l_aNeoverene.Contains(callaza_l_sDIC))
                                            {
                                                callaza_l_bNeoverene = true;
                                                callaza_l_font_color_int = 886527;
                                                callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index1, callaza_l_font_color_int);
                                                callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index2, callaza_l_font_color_int);
                                            }
                                            else
                                            {
                                                callaza_l_bChybneICDPH = true;
                                                // Red's components OR'd together are 255 | 0 | 0 =
                                                // 255. Any remaining number, either listed as
                                                // invalid or never queried, gets this colour and
                                                // sets the invalid flag.
                                                callaza_l_font_color_int = Color.Red.R | Color.Red.G | Color.Red.B;
                                                callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index1, callaza_l_font_color_int);
                                                callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, callaza_l_index2, callaza_l_font_color_int);
                                            }
                                        }
                                    }
                                }
                                // The second number in CALLAZA_MS22 is coloured by the same rules,
                                // but only in column 4.
                                if (callaza_l_aMatrixIDs[i] == "CALLAZA_MS22")
                                {
                                    callaza_l_sDIC = callaza_l_clsDataTable.Rows[j]["Col1"].ToString() + callaza_l_clsDataTable.Rows[j]["Col4"].ToString();
                                    if (callaza_l_sDIC != "")
                                    {
                                        if (callaza_i_bThreadOverenieICDPH == false)
                                        {
                                            break;
                                        }
                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sDIC))
                                        {
                                            callaza_l_bOverene = true;
                                            callaza_l_font_color_int = Color.Black.R | Color.Black.G | Color.Black.B;
                                            callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_font_color_int);
                                        }
                                        else
                                        {
                                            if (callaza_l_sDIC.StartsWith("EU"))
                                            {
                                                callaza_l_font_color_int = 16711680;
                                                callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_font_color_int);
                                            }
                                            else if (callaza_l_aNeoverene.Contains(callaza_l_sDIC))
                                            {
                                                callaza_l_bNeoverene = true;
                                                callaza_l_font_color_int = 886527;
                                                callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_font_color_int);
                                            }
                                            else
                                            {
                                                callaza_l_bChybneICDPH = true;
                                                callaza_l_font_color_int = Color.Red.R | Color.Red.G | Color.Red.B;
                                                callaza_l_clsMatrix.CommonSetting.SetCellFontColor(j + 1, 4, callaza_l_font_color_int);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // The all-confirmed message needs at least one confirmed number, no invalid or
                // unverified ones, and a run that was not cancelled.
                if (callaza_l_bChybneICDPH == false && callaza_l_bOverene == true &&
                    callaza_i_bThreadOverenieICDPH == true && callaza_l_bNeoverene == false)
                {
                    CALLAZA_p_SboApplication.MessageBox(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"),
                        1,
                        CALLAZA_p_Bussiness.CALLAZA_p_MessageOK,
                        "",
                        "");
                }
                else if (callaza_l_bChybneICDPH == true |
                         callaza_l_bNeoverene == true &&
                         callaza_i_bThreadOverenieICDPH == true)
                {
                    // %par3% and %par4% are each filled with their own text or emptied, depending
                    // on which kinds of problem occurred. %par1% becomes a line break and %par2%
                    // the report file path.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    if (callaza_l_bChybneICDPH == true)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                                                     CALLAZA_p_FormName,
                                                                                                     "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }
                    if (callaza_l_bNeoverene == true)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                                                     CALLAZA_p_FormName,
                                                                                                     "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sOutputFile);
                    // Yes writes the invalid and then the unverified numbers to the report file
                    // and opens it in Notepad. A failure to start Notepad is ignored, so the file
                    // is still written.
                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        CALLAZA_m_ZapisDoSuboruDIC(callaza_l_sOutputFile, ref callaza_l_aChybneICDPH, ref callaza_l_aNeoverene);
                        try
                        {
                            System.Diagnostics.Process.Start("notepad.exe", @"""" + callaza_l_sOutputFile + @"""");
                        }
                        catch { }
                    }
                    // Clears the progress text set before querying; the other outcomes leave it in
                    // place.
                    CALLAZA_m_ProgressMessage("");
                }
                else if (callaza_i_bThreadOverenieICDPH == true)
                {
                    CALLAZA_p_SboApplication.MessageBox(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"),
                        1,
                        CALLAZA_p_Bussiness.CALLAZA_p_MessageOK,
                        "",
                        "");
                }
            }
            catch (Exception callaza_l_err)
            {
                // Shown in a message box because this runs on the worker thread and has no caller
                // to throw to.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_l_err.Message,
                                                1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // A still-set flag means the run ended on its own, so the form is unfrozen, the
                // flag cleared and both buttons re-enabled. A run cancelled by closing skips this.
                if (callaza_i_bThreadOverenieICDPH == true)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;
                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;
                }
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // Unsubscribing in finally keeps handlers from piling up on the event across
                // repeated runs.
                callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }

        private void CALLAZA_m_InitItems()
        {
            try
            {
                // Caches the progress text item for CALLAZA_m_ProgressMessage, clears it, resets
                // the progress bar and empties CALLAZA_EPB before a new run.
                callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_i_sboEPS.String = "";
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
        }

        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // Copies total and current count from the event into the progress bar and redraws
                // it. With 10 numbers, the third event gives 3 of 10.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception callaza_l_err)
            {
                throw callaza_l_err;
            }
            finally
            {
                sender = null;
                // Runs a full garbage collection after each progress update.
                GC.Collect();
            }
        }

        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // callaza_i_sboEPS is assigned in CALLAZA_m_InitItems, so this must not run
            // before that.
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Writes each list entry on its own line, replacing any existing file. The writer is
        /// closed in finally, also on error.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_StreamWriter = null;
            try
            {
                callaza_StreamWriter = new StreamWriter(callaza_a_sOutputFile);
                string callaza_l_row;
                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    callaza_l_row = callaza_a_alChybne[i].ToString();
                    callaza_StreamWriter.WriteLine(callaza_l_row);
                }
            }
            catch (Exception callaza_l_err)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_l_err.Message);
            }
            finally
            {
                if (callaza_StreamWriter != null)
                {
                    callaza_StreamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Writes the invalid numbers under the header text 09, then the unverified ones under the
        /// header text 10. A header is written only when its list is non-empty, so two empty lists
        /// leave an empty file.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruDIC(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter callaza_StreamWriter = null;
            try
            {
                callaza_StreamWriter = new StreamWriter(callaza_a_sOutputFile);
                string callaza_l_row;
                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_l_row = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_StreamWriter.WriteLine(callaza_l_row);
                }
                for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                {
                    callaza_l_row = callaza_a_alNeplatne[i].ToString();
                    callaza_StreamWriter.WriteLine(callaza_l_row);
                }
                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_l_row = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_StreamWriter.WriteLine(callaza_l_row);
                }
                for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                {
                    callaza_l_row = callaza_a_alNeoverene[i].ToString();
                    callaza_StreamWriter.WriteLine(callaza_l_row);
                }
            }
            catch (Exception callaza_l_err)
            {
                // Errors are rethrown with this label in front of the original message. The writer
                // is still closed in finally.
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + callaza_l_err.Message);
            }
            finally
            {
                if (callaza_StreamWriter != null)
                {
                    callaza_StreamWriter.Close();
                }
            }
        }

        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // Raising only when a handler is attached means progress is silently dropped if
            // nothing is subscribed.
            if (callaza_Inserting != null)
            {
                callaza_Inserting(this, callaza_EventArgs);
            }
        }

        #endregion
    }
}
