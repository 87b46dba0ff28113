/*
 * Shows a balance sheet in a SAP Business One form with two matrices, assets (MSUVA) and
 * liabilities (MSUVP), where the user can edit amounts, recalculate dependent rows, print to FDF,
 * export to XML or load a saved XML back. On load it copies the first row and the row sets of the
 * parent parameter form's result table into the form items and matrices. The parent's flags then
 * decide which cells are editable, which currency columns are visible and which buttons are
 * enabled. A changed value in either matrix goes through the validate handler to
 * CALLAZA_m_PrepocetHodnot, which uses mapping tables filled once by CALLAZA_m_GetValuesPSU to
 * carry the change from row to row until no further row depends on it. Loading and XML export run
 * on separate STA threads that set callaza_i_bThread, which the close handler checks to keep the
 * form open while they run, and CALLAZA_m_NastavenieHodnot joins the year and date parts into
 * combined fields before export and splits them again after a load.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

using SAPbobsCOM;
using SAPbouiCOM;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// VY_KAZY (Vykazy)
    /// Suvaha podvojneho zaznamu v zlate roz. CZ
    /// tri sestavy podla vstupnych udajov (existujuci UC, dorabkane UC, nove UC)
    /// obsahuje zaokruhlovanie na tisice
    /// </summary>
    public partial class CALLAZA_FDROZCZ18 : CALLAZA_Form
    {
        // UIDs of the form's items and of the matrix columns, by the names the handlers use.
        private static class Constants
        {
            /// <summary>
            /// Nested only to group the UID constants, so the handlers' switch statements can use
            /// them as compile-time case labels; every value must match the UID defined on the form
            /// or on the parent form exactly.
            /// </summary>
            internal static class CALLAZA_ItemForm
            {
                /// <summary>
                /// Item UIDs. OUCT, ODOK and ODPH are read from the parent form's items rather than
                /// this form's, and the EM31 to EM62 items are only shown or resized depending on
                /// which currencies the parent selected.
                /// </summary>
                public const string callaza_BNS = "CALLAZA_BNS", callaza_BPRNT = "CALLAZA_BPRNT", callaza_BXML = "CALLAZA_BXML", callaza_CDS = "CALLAZA_CDS",
                    callaza_CDZ = "CALLAZA_CDZ", callaza_CMS = "CALLAZA_CMS", callaza_CMZ = "CALLAZA_CMZ", callaza_CR = "CALLAZA_CR",
                    callaza_CROD = "CALLAZA_CROD", callaza_CROO = "CALLAZA_CROO", callaza_CRPD = "CALLAZA_CRPD", callaza_CRPO = "CALLAZA_CRPO",
                    callaza_CRS = "CALLAZA_CRS", callaza_CRZ = "CALLAZA_CRZ", callaza_EDATS = "CALLAZA_EDATS", callaza_EDATZ = "CALLAZA_EDATZ",
                    callaza_EICO = "CALLAZA_EICO", callaza_EM31 = "CALLAZA_EM31", callaza_EM32 = "CALLAZA_EM32", callaza_EM41 = "CALLAZA_EM41",
                    callaza_EM42 = "CALLAZA_EM42", callaza_EM51 = "CALLAZA_EM51", callaza_EM52 = "CALLAZA_EM52", callaza_EM61 = "CALLAZA_EM61",
                    callaza_EM62 = "CALLAZA_EM62", callaza_EODD = "CALLAZA_EODD", callaza_EOM2 = "CALLAZA_EOM2", callaza_ER = "CALLAZA_ER",
                    callaza_EROD = "CALLAZA_EROD", callaza_EROO = "CALLAZA_EROO", callaza_ERPD = "CALLAZA_ERPD", callaza_ERPO = "CALLAZA_ERPO",
                    callaza_ESAB = "CALLAZA_ESAB", callaza_EUL = "CALLAZA_EUL", callaza_F1 = "CALLAZA_F1", callaza_F2 = "CALLAZA_F2",
                    callaza_F3 = "CALLAZA_F3", callaza_LOAD = "CALLAZA_LOAD", callaza_LR = "CALLAZA_LR", callaza_LROD = "CALLAZA_LROD",
                    callaza_LROO = "CALLAZA_LROO", callaza_LRPD = "CALLAZA_LRPD", callaza_LRPO = "CALLAZA_LRPO", callaza_LRS = "CALLAZA_LRS",
                    callaza_LRZ = "CALLAZA_LRZ", callaza_LZAO = "CALLAZA_LZAO", callaza_MSUVA = "CALLAZA_MSUVA", callaza_MSUVP = "CALLAZA_MSUVP",
                    callaza_ODOK = "CALLAZA_ODOK", callaza_ODPH = "CALLAZA_ODPH", callaza_OUCT = "CALLAZA_OUCT";
                /// <summary>
                /// Matrix column UIDs. ColSAE and ColSPE also act as prefixes: the recalculation
                /// appends a single character, so "ColSAE" + "3" names ColSAE3 and "ColSPE" + "A"
                /// names ColSPEA, and trimming the trailing E and adding "C" turns ColSAE into
                /// ColSAC, the code column.
                /// </summary>
                public const string callaza_ColSAC = "ColSAC", callaza_ColSAE = "ColSAE", callaza_ColSAE3 = "ColSAE3", callaza_ColSAE4 = "ColSAE4", callaza_ColSAE7 = "ColSAE7",
                    callaza_ColSAE8 = "ColSAE8", callaza_ColSPC = "ColSPC", callaza_ColSPE = "ColSPE", callaza_ColSPE5 = "ColSPE5", callaza_ColSPE6 = "ColSPE6",
                    callaza_ColSPE9 = "ColSPE9", callaza_ColSPEA = "ColSPEA";
            }
        }

        // Fields of the form: the parent parameter form, the mapping tables read for the recalculation
        // and the two matrices (assets, liabilities).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Stays null unless the parent object passed to the constructor has exactly the expected
        /// full type name; every fill step in CALLAZA_m_LoadForm is skipped in that case.
        /// </summary>
        private CALLAZA_FDPROZCZ callaza_i_clsFDPROZCZ;
        /// <summary>
        /// Assigned in CALLAZA_m_LoadForm from the form's matrix collection, so any handler that
        /// runs before form load would find them null.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrixMSUVA, callaza_i_clsMatrixMSUVP;
        /// <summary>
        /// The PSU table is the full stored procedure result. The distinct table keeps one row per
        /// consecutive output row, and Akt1, Akt2 and Pas5 are the subsets that have an input for
        /// asset column 1, asset column 2 or the liabilities side. All five are filled together in
        /// CALLAZA_m_GetValuesPSU.
        /// </summary>
        private System.Data.DataTable callaza_i_dtValuesPSU, callaza_i_dtDistinctPSU, callaza_i_dtValuesAkt1, callaza_i_dtValuesAkt2, callaza_i_dtValuesPas5;
        /// <summary>
        /// bValuesP is true once the mapping tables have been read successfully, bZaokruhlovanie
        /// copies the parent's rounding flag on load, and bThread is true while a load or export
        /// thread runs.
        /// </summary>
        private bool callaza_i_bValuesP, callaza_i_bZaokruhlovanie, callaza_i_bThread;
        /// <summary>
        /// callaza_i_sTypVystupu is never assigned after the constructor in this class, so it stays
        /// empty when it is passed on as the export encoding.
        /// </summary>
        private string callaza_i_sErrMsg, callaza_i_TemplateDir, callaza_i_OutputDir, callaza_i_sTypVystupu;

        /// <summary>
        /// The base constructor runs first and sets CALLAZA_p_ParentObject, which
        /// CALLAZA_m_SettingParentForms reads at the end of this body.
        /// </summary>
        public CALLAZA_FDROZCZ18(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The string fields start empty rather than null, so concatenation and Equals calls
            // made before form load do not fail.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDir = "";
            callaza_i_OutputDir = "";
            callaza_i_sTypVystupu = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            //Nastavenie parentov formularov
            CALLAZA_m_SettingParentForms();
        }

        //(CALLAZA_FDPROZ)Nastavenie parentov formularov
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is recognised by its full type name, so renaming or moving the
            // CALLAZA_FDPROZCZ class leaves callaza_i_clsFDPROZCZ null. In that case form load
            // skips all filling.
            if ((base.CALLAZA_p_ParentObject != null) && (base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPROZCZ"))
            {
                // Kept as a typed reference so the load code can read the parent's properties,
                // items and result table directly.
                callaza_i_clsFDPROZCZ = (CALLAZA_FDPROZCZ)base.CALLAZA_p_ParentObject;
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Returns the add-on passed to the constructor, which is the same object the base
            // class received.
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Delegates to the add-on on every call, so it reflects whatever business object the
            // add-on holds at that moment.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Overridden so that this form's own filling runs before the base load handling.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // An exception here is rethrown wrapped with the form name, so the base handler on the
            // next line does not run if filling fails.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Implements tab switching for the three folder items by setting the form's pane level;
        /// items bound to other pane levels are then shown or hidden by the form itself.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The out parameter BubbleEvent is assigned only by the base call. The finally block
            // ensures that call happens even if setting the pane level raised an error that was
            // shown in a message box.
            try
            {
                //Prepinaci tab item (TAB) vlastna realizacia
                //Nastavenie hodnot pri vytvarani suvahy
                switch (pVal.ItemUID)
                {
                    // F1, F2 and F3 map to panes 1, 2 and 3; any other pressed item leaves the
                    // pane unchanged.
                    case Constants.CALLAZA_ItemForm.callaza_F1:
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case Constants.CALLAZA_ItemForm.callaza_F2:
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case Constants.CALLAZA_ItemForm.callaza_F3:
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                // The error is shown to the user and not rethrown, so the press still bubbles on
                // through the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the item press has been processed and dispatches the print, XML export and
        /// load buttons; the base handler is called for every item.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case Constants.CALLAZA_ItemForm.callaza_BPRNT:
                    // Defaults to 1, the value the message box returns for its first (yes) button,
                    // so when rounding to thousands is on, printing starts without asking.
                    int iOdpoved = 1;
                    // Without rounding, the user is asked to confirm, and answering no (button 2)
                    // skips printing.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        iOdpoved = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
                    }
                    if (iOdpoved == 1)
                    {
                        CALLAZA_m_PrintSuvahaFDF();
                    }

                    break;
                case Constants.CALLAZA_ItemForm.callaza_BXML:
                    // Export do XML
                    CALLAZA_m_SaveToXML();
                    break;
                case Constants.CALLAZA_ItemForm.callaza_BNS:
                    //Nacitat suvahu                    
                    CALLAZA_m_LoadSuvaha();                    
                    break;
                default:
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Triggers the recalculation only for items whose UID starts with CALLAZA_M. Within that
        /// method only the two balance sheet matrices lead to any work.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only items whose UID starts with "CALLAZA_M" are handled, and only when the value
            // changed. A validate without a change does not trigger recalculation.
            if (pVal.ItemUID.StartsWith("CALLAZA_M"))
            {
                if (pVal.ItemChanged)
                {
                    // Passes the one-based row and the column UID; CALLAZA_m_PrepocetHodnot uses
                    // the last character of the column UID to decide which value columns to
                    // recompute.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
                }
            }

            // Always called, whether or not a recalculation ran or failed; a failure there is
            // rethrown before this line is reached.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Zavrene. Kontorla, ci nie je nacitany ziadny formular
        /// </summary>
        /// <param name="pVal">Parametre formulara.</param>
        /// <param name="BubbleEvent">Udalostna obalka zoznamu.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            //Predvolena inicializacia udalosti formulara
            BubbleEvent = true;
            // While a background load or export is running, the close is cancelled by setting
            // BubbleEvent to false, so the thread never works on a closed form.
            try
            {
                //kontrola, ci nie je nacitany ziadny formular
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }

            //Nastavenie zbernej udalosti
            if (BubbleEvent)
            {
                // The base close handling runs only when the close was not cancelled above, so the
                // base cannot set BubbleEvent back to true for a cancelled close.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        //Nacitanie formulara
        private void CALLAZA_m_LoadForm()
        {
            // Fills the form from the parent parameter form. Any failure is rethrown with the form
            // and method name prefixed, which stops the rest of the load.
            try
            {
                //Nastavenie ikonne ponuky
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Template and report paths are read once here and used later by the print and
                // export steps as the input and output folders.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                //Naplnenie objektov opisu suvahy
                callaza_i_clsMatrixMSUVA = this.CALLAZA_p_Matrixes[Constants.CALLAZA_ItemForm.callaza_MSUVA];
                // These matrix wrappers must be set before the parent check, because the validate
                // handler uses them even when no parent was found.
                callaza_i_clsMatrixMSUVP = this.CALLAZA_p_Matrixes[Constants.CALLAZA_ItemForm.callaza_MSUVP];

                // Everything below depends on the parent form; with no recognised parent the form
                // opens empty except for the toolbar settings and matrix references.
                if (callaza_i_clsFDPROZCZ != null)
                {
                    //Nastavenie parametrov formulara
                    //Nastavenie parametrov editbox
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_p_Value = callaza_i_clsFDPROZCZ.CALLAZA_p_Template;
                    // Stored in a field so the print button can later ask for confirmation when
                    // rounding is off.
                    callaza_i_bZaokruhlovanie = callaza_i_clsFDPROZCZ.CALLAZA_p_Zaokruhlovanie;
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EOM2].CALLAZA_p_Value = callaza_i_sErrMsg;
                        // The warning text written to EOM2 is then made read-only, and EUL is
                        // disabled as well, for the case without rounding.
                        this.CALLAZA_m_SwitchItemEnable(Constants.CALLAZA_ItemForm.callaza_EOM2, false);
                        this.CALLAZA_m_SwitchItemEnable(Constants.CALLAZA_ItemForm.callaza_EUL, false);
                    }

                    // This message is used as a prefix: the parent's selected period option
                    // caption is appended to it, and the result goes into EODD.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
                    // CALLAZA_p_iTypOdDo selects which parent option button's caption is shown: 1
                    // uses OUCT, 2 uses ODOK and 3 uses ODPH. Any other value leaves EODD as
                    // defined on the form.
                    switch (callaza_i_clsFDPROZCZ.CALLAZA_p_iTypOdDo)
                    {
                        case 1:
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EODD].CALLAZA_p_Value =
                                callaza_i_sErrMsg + callaza_i_clsFDPROZCZ.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_OUCT].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 2:
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EODD].CALLAZA_p_Value =
                                callaza_i_sErrMsg + callaza_i_clsFDPROZCZ.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ODOK].CALLAZA_p_SboOptionButton.Caption;
                            break;
                        case 3:
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EODD].CALLAZA_p_Value =
                                callaza_i_sErrMsg + callaza_i_clsFDPROZCZ.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ODPH].CALLAZA_p_SboOptionButton.Caption;
                            break;
                    }

                    // Clears the rounding label text when rounding is off, so no rounding note is
                    // shown on the form.
                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LZAO].CALLAZA_p_SboStaticText.Caption = "";
                    }

                    // Matrices and items are filled only when the parent produced at least one
                    // result row; otherwise only the button and header settings below are applied.
                    if ((callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV != null) && (callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Rows.Count > 0))
                    {
                        //Nacitanie predchadzajucich hodnot z tabulky PSU
                        if (!callaza_i_bValuesP)
                        {
                            // The mapping tables are loaded here only when the parent allows
                            // updating; otherwise they are loaded lazily by the first matrix edit.
                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena)
                            {
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPROZCZ.CALLAZA_p_Template);
                            }
                        }

                        //Naplnenie objektov suvahy
                        DataRow dr_Result = callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Rows[0];
                        
                        // Copies every column of the first result row into the form item of the
                        // same name, when such an item exists. Columns with no matching item, such
                        // as the matrix columns, are ignored.
                        foreach (DataColumn dc_ResultColumn in dr_Result.Table.Columns)
                        {
                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dc_ResultColumn.ColumnName))
                            {
                                // Written through CALLAZA_p_ValueConverted rather than
                                // CALLAZA_p_Value, so the item wrapper handles the conversion of
                                // the raw table value.
                                this.CALLAZA_p_Items[dc_ResultColumn.ColumnName].CALLAZA_p_ValueConverted = dr_Result[dc_ResultColumn.ColumnName].ToString();
                            }
                        }

                        //Naplnenie Matrixu Aktiva
                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Select("ColSAC<>''", "Riadok"), false);

                        //Zobrazenie stlpcov v Matrixe
                        //Stlpce v matrixe v editovatelnom stave - hodnoty su nacitavane zo systemu a nemozu sa upravovat
                        int[] ai_ColsAModeEditable = { 4, 9 };  //E1,E4
                        //Stlpce v matrixe Mena - hodnoty sa zobrazia iba pri nacitani viacerych men
                        System.Collections.Hashtable dc_ColsMena = new System.Collections.Hashtable();
                        // Maps each asset currency column to a one-based position. The loops below
                        // compare that position with the zero-based cell index plus one, so index
                        // 6 matches ColSAE3 (7) and index 8 matches ColSAE4 (9).
                        dc_ColsMena.Add("ColSAE1", 5);
                        dc_ColsMena.Add("ColSAE2", 6);
                        dc_ColsMena.Add("ColSAE3", 7);
                        dc_ColsMena.Add("ColSAE7", 8);
                        dc_ColsMena.Add("ColSAE4", 9);
                        dc_ColsMena.Add("ColSAE8", 10);

                        //Zmena stlpcov oznacenie v matrixe
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena)
                        {
                            //Prepisovanie hodnot v Matrixe
                            for (int i = 1; i <= callaza_i_clsMatrixMSUVA.CALLAZA_m_RowsCount(); i++)
                            {
                                // A row counts as found when its code appears as an output in the
                                // distinct mapping table, meaning it is a computed summation row.
                                bool b_NajdeneRiadky = false;
                                if (callaza_i_dtDistinctPSU != null)
                                {
                                    if (callaza_i_dtDistinctPSU.Rows.Count > 0)
                                    {
                                        string sItemOUT = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue(Constants.CALLAZA_ItemForm.callaza_ColSAC, i);
                                        // The code from the matrix is inserted into the filter
                                        // expression as it is, so it is compared literally as text
                                        // against ItemOUT.
                                        if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sItemOUT + "'").Length > 0)
                                        {
                                            b_NajdeneRiadky = true;
                                        }
                                    }
                                }

                                //Prepisat hodnoty sumy                              
                                if ((!b_NajdeneRiadky) || (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y"))
                                {
                                    for (int iPosE = ai_ColsAModeEditable[0]; iPosE <= ai_ColsAModeEditable[1]; iPosE++)
                                    {
                                        // With "Y" every cell from index 4 to 9 in the row becomes
                                        // editable, including the difference columns.
                                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, iPosE, true);
                                        }
                                        else
                                        {
                                            // Otherwise the two cells whose position plus one
                                            // equals ColSAE3 (7) or ColSAE7 (8), meaning indexes 6
                                            // and 7, stay read-only, because
                                            // CALLAZA_m_PrepocetHodnot writes them as column 1
                                            // minus column 2.
                                            string sPocetMatrix = (iPosE + 1).ToString();
                                            if ((sPocetMatrix != dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE3].ToString()) && (sPocetMatrix != dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE7].ToString()))
                                            { 
                                                callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, iPosE, true);
                                            }
                                        }
                                    }
                                }
                            }

                        }

                        //Zobrazenie stlpcov v ramci nastavenia matrixu
                        for (int iPosE = ai_ColsAModeEditable[0]; iPosE <= ai_ColsAModeEditable[1]; iPosE++)
                        {
                            // For index 4 to 9 this yields the positions "5" to "10", which are
                            // compared with the hashtable values as strings.
                            int iPocetMatrix = (iPosE + 1);
                            string sPocetMatrix = iPocetMatrix.ToString();

                            // When only the company currency is selected, positions 7 and 9 pair
                            // ColSAE3 with ColSAE7 and ColSAE4 with ColSAE8; the company column is
                            // widened to 190 and the system one hidden with width 0.
                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                            {
                                if ((sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE3].ToString()) || (sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE4].ToString())) 
                                {
                                    SAPbouiCOM.Column clm_aktFiremna = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE3].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSAE3 : Constants.CALLAZA_ItemForm.callaza_ColSAE4);
                                    SAPbouiCOM.Column clm_aktSystem = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE3].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSAE7 : Constants.CALLAZA_ItemForm.callaza_ColSAE8);

                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                                    {
                                        clm_aktFiremna.Width = 190;
                                        clm_aktSystem.Width = 0;
                                    }
                                }
                            }

                            // The mirror case for system currency: positions 8 and 10 pair ColSAE7
                            // with ColSAE3 and ColSAE8 with ColSAE4. When both currencies are
                            // selected, neither branch changes any width and all four columns stay
                            // as designed.
                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                            {
                                if ((sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE7].ToString()) || (sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE8].ToString()))
                                {
                                    SAPbouiCOM.Column clm_aktFiremna = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE7].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSAE7 : Constants.CALLAZA_ItemForm.callaza_ColSAE8);
                                    SAPbouiCOM.Column clm_aktSystem = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMena[Constants.CALLAZA_ItemForm.callaza_ColSAE7].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSAE3 : Constants.CALLAZA_ItemForm.callaza_ColSAE4);

                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                    {
                                        clm_aktFiremna.Width = 190;
                                        clm_aktSystem.Width = 0;
                                    }
                                }
                            }
                        }


                        //Naplnenie Matrixu Pasiva
                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPROZCZ.CALLAZA_p_ResultSUV.Select("ColSPC<>''", "Riadok"), false);

                        //Zobrazenie stlpcov v Matrixe
                        //Stlpce v matrixe v editovatelnom stave - hodnoty su nacitavane zo systemu a nemozu sa upravovat
                        int[] ai_ColsPModeEditable = { 4, 7 };     //E1
                        //Stlpce v matrixe Mena - hodnoty sa zobrazia iba pri nacitani viacerych men
                        System.Collections.Hashtable dc_ColsMenaP = new System.Collections.Hashtable();
                        // Liabilities positions: ColSPE5 is 5, ColSPE9 is 6, ColSPE6 is 7 and
                        // ColSPEA is 8, compared in the same way with the cell index plus one for
                        // indexes 4 to 7.
                        dc_ColsMenaP.Add("ColSPE5", 5);
                        dc_ColsMenaP.Add("ColSPE9", 6);
                        dc_ColsMenaP.Add("ColSPE6", 7);
                        dc_ColsMenaP.Add("ColSPEA", 8);

                        //Zmena stlpcov oznacenie v matrixe
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaPovolena)
                        {
                            //Prepisovanie hodnot v Matrixe
                            for (int i = 1; i <= callaza_i_clsMatrixMSUVP.CALLAZA_m_RowsCount(); i++)
                            {
                                bool b_NajdeneRiadky = false;
                                if (callaza_i_dtDistinctPSU != null)
                                {
                                    if (callaza_i_dtDistinctPSU.Rows.Count > 0)
                                    {
                                        string sItemOUT = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(Constants.CALLAZA_ItemForm.callaza_ColSPC, i);
                                        if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sItemOUT + "'").Length > 0)
                                        {
                                            b_NajdeneRiadky = true;
                                        }
                                    }
                                }

                                //Prepisat hodnoty sumy      
                                if ((!b_NajdeneRiadky) || (callaza_i_clsFDPROZCZ.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y"))
                                {
                                    // Unlike the assets matrix, no liabilities column is excluded
                                    // here: an unlocked row gets all cells from index 4 to 7
                                    // editable, whatever the summation setting.
                                    for (int iPosPE = ai_ColsPModeEditable[0]; iPosPE <= ai_ColsPModeEditable[1]; iPosPE++)
                                    {
                                        callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(i, iPosPE, true);
                                    }
                                }
                            }
                        }
                        //Zobrazenie stlpcov v ramci nastavenia matrixu
                        for (int iPosPE = ai_ColsPModeEditable[0]; iPosPE <= ai_ColsPModeEditable[1]; iPosPE++)
                        {
                            int iPocetMatrix = (iPosPE + 1);
                            string sPocetMatrix = iPocetMatrix.ToString();

                            // Same column pairing as for assets, with width 305: company-only
                            // shows ColSPE5 and ColSPE6 and hides ColSPE9 and ColSPEA, and
                            // system-only does the reverse.
                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                            {
                                if ((sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPE5].ToString()) || (sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPE6].ToString()))
                                {
                                    SAPbouiCOM.Column clm_aktFiremna = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPE5].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSPE5 : Constants.CALLAZA_ItemForm.callaza_ColSPE6);
                                    SAPbouiCOM.Column clm_aktSystem = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPE5].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSPE9 : Constants.CALLAZA_ItemForm.callaza_ColSPEA);

                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                                    {
                                        clm_aktFiremna.Width = 305;
                                        clm_aktSystem.Width = 0;
                                    }
                                }
                            }

                            if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                            {
                                if ((sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPE9].ToString()) || (sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPEA].ToString()))
                                {
                                    SAPbouiCOM.Column clm_aktFiremna = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPE9].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSPE9 : Constants.CALLAZA_ItemForm.callaza_ColSPEA);
                                    SAPbouiCOM.Column clm_aktSystem = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sPocetMatrix == dc_ColsMenaP[Constants.CALLAZA_ItemForm.callaza_ColSPE9].ToString() ? Constants.CALLAZA_ItemForm.callaza_ColSPE5 : Constants.CALLAZA_ItemForm.callaza_ColSPE6);

                                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                    {
                                        clm_aktFiremna.Width = 305;
                                        clm_aktSystem.Width = 0;
                                    }
                                }
                            }
                        }
                        
                    }
                    // The load and XML buttons are disabled when the parent selected system
                    // currency or turned rounding off; printing is disabled only for system
                    // currency.
                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena || !callaza_i_clsFDPROZCZ.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_BNS].CALLAZA_p_SboItem.Enabled = false;                                
                        //XML export nastavenie
                        this.CALLAZA_m_SwitchItemEnable(Constants.CALLAZA_ItemForm.callaza_BXML, false);
                    }

                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_BPRNT].CALLAZA_p_SboItem.Enabled = false;
                    }


                    // The EM header items are shown to match the visible currency columns: all
                    // eight when both currencies are selected, otherwise only the set for the
                    // chosen currency.
                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena && callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                    {
                        //Zobraz vsetky prepinace matrixu
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM31].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM32].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM41].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM42].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM51].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM52].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM61].CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM62].CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_SystemovaMena)
                        {
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM32].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM42].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM52].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM62].CALLAZA_p_SboItem.Visible = true;

                            // In the system-only case the headers are moved left and widened to
                            // 188 or 304, roughly matching the 190 and 305 column widths set
                            // above, so they sit over the single visible column.
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM32].CALLAZA_p_SboItem.Left -= 95; this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM32].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM42].CALLAZA_p_SboItem.Left -= 95; this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM42].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM52].CALLAZA_p_SboItem.Left -= 153; this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM52].CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM62].CALLAZA_p_SboItem.Left -= 153; this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM62].CALLAZA_p_SboItem.Width = 304;
                        }
                        if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                        {
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM31].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM41].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM51].CALLAZA_p_SboItem.Visible = true;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM61].CALLAZA_p_SboItem.Visible = true;

                            // The company-only headers are widened without moving, because the
                            // company columns are the ones that stay in their original place.
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM31].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM41].CALLAZA_p_SboItem.Width = 188;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM51].CALLAZA_p_SboItem.Width = 304;
                            this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EM61].CALLAZA_p_SboItem.Width = 304;
                        }
                    }

                    //Nacitanie predchadzajucich hodnot z tabulky
                    if (!callaza_i_clsFDPROZCZ.CALLAZA_p_File.Equals(string.Empty))
                    {
                        switch (callaza_i_clsFDPROZCZ.CALLAZA_p_UdajePO)
                        {
                            case "3":
                                CALLAZA_m_LoadSuvahaVV("PP");
                                break;
                            case "4":
                                CALLAZA_m_LoadSuvahaVV("AP");
                                break;
                        };
                    }
                    //nastav zobrazenie prveho tabu
                    this.CALLAZA_p_SboForm.PaneLevel = 1;
                }
            }

            #region Exceptions

            catch (Exception ex)
            {
                // Only the message of the original exception is carried into the new one, prefixed
                // with the form and method name.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            #endregion
        }
        
        //Naplnenie hodnot PSU
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
        {
            // Reads the mapping of the given template and derives the four helper tables; all of
            // them, and the loaded flag, are replaced only when the procedure succeeds.
            try
            {

                ArrayList parameters = new ArrayList();
                // The template code is the only parameter; the procedure name is built from the
                // add-on's namespace prefix and code, so it differs per installation prefix.
                parameters.Add(callaza_a_sTemplateSuvaha);

                //Spustenie SP
                CALLAZA_ResultSP ret = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_ROZ_Ptab_CZ", parameters, false);
                // On error the description is shown and callaza_i_bValuesP stays false, so the
                // next matrix edit tries the load again.
                if (!ret.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPSU = ret.CALLAZA_p_ResultTable;
                    // Clone copies only the column schema, so the distinct table starts empty with
                    // the same columns and rows can be imported into it.
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();

                    DataRow[] dr_DataTR;
                    string sPoradieOUT = "";

                    // Keeps a row whenever column index 2 differs from the previous row's value,
                    // which removes only adjacent duplicates. For values 10, 10, 12, 10 it keeps
                    // 10, 12, 10, so it relies on rows arriving grouped by output.
                    dr_DataTR = callaza_i_dtValuesPSU.Select();
                    for (int x = 0; x < dr_DataTR.Length; x++)
                    {
                        if (sPoradieOUT != dr_DataTR[x].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(dr_DataTR[x]);
                            sPoradieOUT = dr_DataTR[x].ItemArray[2].ToString();
                        }
                    }

                    // The three subsets are filtered by column name, while the recalculation reads
                    // them by position (index 2 output, 3 sign, 4 and 5 asset inputs, 6
                    // liabilities input), so the procedure's column order must match those
                    // indexes.
                    callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                    dr_DataTR = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                    for (int x = 0; x < dr_DataTR.Length; x++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(dr_DataTR[x]);
                    }

                    callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                    dr_DataTR = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                    for (int x = 0; x < dr_DataTR.Length; x++)
                    {
                        callaza_i_dtValuesAkt2.ImportRow(dr_DataTR[x]);
                    }

                    callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                    dr_DataTR = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                    for (int x = 0; x < dr_DataTR.Length; x++)
                    {
                        callaza_i_dtValuesPas5.ImportRow(dr_DataTR[x]);
                    }

                    // Set only after all five tables are built, so a failure partway through
                    // leaves the flag false.
                    callaza_i_bValuesP = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ret.CALLAZA_p_ErrorDescription);
                }
            }

            #region Exceptions

            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + ex.Message);
            }
            #endregion
        }

        #region Vystup sestavy viazaneho FDF
        //Vystup vo forme .FDF
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                //Informacia o zacati nacitavania suvahy
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, Constants.CALLAZA_ItemForm.callaza_LOAD, "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                //Generovanie vystupu podla suvahy
                CALLAZA_Vykazy cl_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // save2 and the fdf type together select the FDF output path of CALLAZA_Vykazy;
                // the template name is the ESAB value with all spaces removed.
                cl_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;
                cl_Vykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this,
                                                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_p_Value.Replace(" ", ""),
                                                    callaza_i_TemplateDir, callaza_i_OutputDir, false, false, "");
            }
            #region Exceptions

            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + ex.Message);
            }
            finally
            {
                // Runs even after an error, so the warning does not stay in the status bar.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
            #endregion
        }
        #endregion Vystup sestavy viazaneho FDF

        //Nacitanie vybratej suvahy
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                //Zmrazenie formularu
                CALLAZA_p_SboForm.Freeze(true);

                Thread callaza_LoadingThread = new Thread(CALLAZA_m_ThreadLoadSuvaha);
                // The thread runs in a single-threaded apartment, as COM-based UI calls and common
                // file dialogs require; the handler returns as soon as the thread starts.
                callaza_LoadingThread.SetApartmentState(ApartmentState.STA);
                callaza_LoadingThread.Start();
            }
            #region Exceptions

            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + ex.Message);
            }
            #endregion
        }

        //Thread nacitania suvahy
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            // Both start empty, so a missing or inaccessible folder leaves sFile empty and skips
            // the load.
            string sPath = string.Empty;
            string sFile = string.Empty;

            try
            {
                //Nastav priznak vlakna
                callaza_i_bThread = true;
                
                sPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // With no configured output folder the dialog opens in the add-on's reports
                // folder; otherwise it opens in the configured one, provided that folder exists.
                if (sPath.Equals(string.Empty))
                {
                    sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sPath))
                    {
                        sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sPath + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        //Chybova hlaska, ak zadany adresar neexistuje alebo nie je pristupny
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // The %par1% placeholder in the message text is replaced by the folder
                        // path that was not found.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sPath));
                    }
                }

                if (!sFile.Equals(string.Empty))
                {
                    //Tab Generovanie
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_F1].CALLAZA_m_Click();
                    //Enable item s templatom suvahy
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_m_Click();

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_LoadSuvaha_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    //Odstranenie suvahy z vystupnej tabulky a vlozenie suvahy do tabulky
                    CALLAZA_Vykazy cl_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // Loads the chosen file into the form under the ESAB template with spaces
                    // removed; the last argument names the section the loader uses.
                    cl_Vykazy.CALLAZA_m_LoadVykaz2x(this, this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_p_Value.Replace(" ", ""), sFile, "", "ucPod1Suvaha");

                    //Prepocet hodnot
                    CALLAZA_m_NastavenieHodnot(false);
                }
            }
            #region Exceptions

            catch (Exception ex)
            {
                // The error is shown rather than rethrown, because an exception escaping a worker
                // thread would end the whole process.
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
            }
            #endregion
            finally
            {
                // Cleared first so the form can be closed again even if one of the UI calls below
                // fails.
                callaza_i_bThread = false;

                //Odmrazenie formularu
                this.CALLAZA_p_SboForm.Freeze(false);
                //Textbox button
                this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EICO].CALLAZA_m_Click();
                //Disable item s templatom suvahy
                this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_p_SboItem.Enabled = false;

                //Vykreslenie formularu
                this.CALLAZA_p_SboForm.Update();

                //Sprava o koncu nacitavania suvahy
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //Nacitavanie vstupnych a vystupnych udajov
        private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup)
        {
            // The template name gets the variant as a suffix: an ESAB value "SUV 18" with "PP"
            // becomes "SUV18_PP".
            string sTemplate = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_p_Value.Replace(" ", "") + "_" + callaza_a_sVstup;

            try
            {
                //Prebral som hodnoty z prev.UC
                string sFilePred = callaza_i_clsFDPROZCZ.CALLAZA_p_File;

                //Tab Generovanie
                this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_F1].CALLAZA_m_Click();
                //Zmrazenie formularu
                this.CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy cl_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Runs on the UI thread during form load; the finally block unfreezes the form,
                // moves focus to EICO and redraws, even on failure.
                cl_Vykazy.CALLAZA_m_LoadVykaz2x(this, sTemplate, sFilePred, "", "ucPod1Suvaha");
                
            }
            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + ex.Message);
            }
            finally
            {
                //Odmrazenie formularu
                this.CALLAZA_p_SboForm.Freeze(false);
                //Textbox button
                this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EICO].CALLAZA_m_Click();
                //Vykreslenie formularu
                this.CALLAZA_p_SboForm.Update();
            }
        }

        #region Zmeny v Matrixe

        //Prepocet zmien v Matrixe
        //Pozor - kvoli prehladnosti v zdrojovom kode oddelene nastavenie pre Aktiva a Pasiva
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol)
        {
            // dc_RowData is the current set of changed rows, as global row numbers, and
            // dc_newRowData collects the rows that depend on them; each pass of the loop below
            // moves one step along the dependencies.
            ArrayList dc_RowData = new ArrayList();
            ArrayList dc_newRowData = new ArrayList();

            // The last character of the column UID selects the case: ColSAE3 gives "3" and ColSPEA
            // gives "A". A code column such as ColSAC gives "C", which matches no case, so nothing
            // is recomputed.
            string sCol = callaza_a_sCol.Substring((callaza_a_sCol.Length - 1), 1);
            int iCol = 0;
            string sRowOUTP = "";

            string sItemOUT = "";
            string sRowIN = "";
            string sColP1 = "";

            double dCalc = 0;

            string sRowOUTPPas = "";

            string sRowOUTPd = "";
            string sCol1 = string.Empty;

            bool bBusy = false;

            string sColA = Constants.CALLAZA_ItemForm.callaza_ColSAE;
            string sColP = Constants.CALLAZA_ItemForm.callaza_ColSPE;

            double dPom = 0;

            // Global number of the first liabilities row. A liabilities matrix row r is global row
            // r + start − 1, so with start 79 local row 3 is row 81. The value is parsed before
            // the try, so a non-numeric cell raises a plain FormatException.
            int iStartOfPasiva = int.Parse(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(Constants.CALLAZA_ItemForm.callaza_ColSPC, 1));

            try
            {
                //Nacitanie vypoctovych hodnot
                if (!callaza_i_bValuesP)
                {
                    // Unlike the form load, this lazy load does not depend on the parent's update
                    // permission.
                    if ((callaza_a_sItemUID == Constants.CALLAZA_ItemForm.callaza_MSUVA) || (callaza_a_sItemUID == Constants.CALLAZA_ItemForm.callaza_MSUVP))
                    {
                        CALLAZA_m_GetValuesPSU(callaza_i_clsFDPROZCZ.CALLAZA_p_Template);
                    }
                }

                if ((callaza_a_sItemUID == Constants.CALLAZA_ItemForm.callaza_MSUVA) || (callaza_a_sItemUID == Constants.CALLAZA_ItemForm.callaza_MSUVP))
                {
                    // Nothing is recomputed without mapping rows, and the form is then never
                    // frozen.
                    if (callaza_i_dtValuesPSU != null)
                    {
                        if (callaza_i_dtValuesPSU.Rows.Count > 0)
                        {
                            //Informacia o zacati nacitavania suvahy
                            CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, Constants.CALLAZA_ItemForm.callaza_LOAD, "CALLAZA_m_LoadingBegin_03"), SAPbouiCOM.BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                            //Zmrazenie formularu
                            CALLAZA_p_SboForm.Freeze(true);
                            // Marks the form as frozen, so the finally block unfreezes it if an
                            // exception interrupts the propagation.
                            bBusy = true;

                            if (callaza_a_sItemUID == Constants.CALLAZA_ItemForm.callaza_MSUVA)
                            {
                                // Reads the row's code column, ColSAC or ColSPC, derived from the
                                // value column prefix. The seed row is the asset row itself, or
                                // the liabilities row shifted to its global number.
                                sItemOUT = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue(sColA.TrimEnd('E') + "C", callaza_a_iRow);
                                dc_RowData.Add(callaza_a_iRow);
                            }
                            else
                            {
                                sItemOUT = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(sColP.TrimEnd('E') + "C", callaza_a_iRow);
                                dc_RowData.Add(callaza_a_iRow + iStartOfPasiva - 1);
                            }
                            //Ak Aktiva je v stlpcoch E1 a E2 hodnota a zaroven je Aktivum vypoctovo
                            if (((sCol == "1") || (sCol == "2")) && (callaza_i_dtValuesPSU.Select("ItemOUT='" + sItemOUT + "'").Length == 0))
                            {
                                dCalc = CALLAZA_m_ParseDouble((callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "1", callaza_a_iRow))) - CALLAZA_m_ParseDouble((callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "2", callaza_a_iRow)));
                                if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena )
                                {                                    
                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sColA + "3", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                }
                                else
                                {
                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sColA + "7", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                }
                            }

                            //Pri vypocte riadkov zo stlpca E1, E2 a E5 a E6 sa ratajú všetky riadky, ktoré majú ako svoj vstup položku, ktorá bola prepísaná 
                            //a takisto sa prepocitaju aj ďalšie vstupy, ktoré z nich vychadzaju
                            while (dc_RowData.Count > 0)
                            {
                                dc_newRowData.Clear();
                                // The first set holds an int and later sets hold strings;
                                // Convert.ToString makes both compare equally with the table's
                                // text values.
                                foreach (object i in dc_RowData)
                                {
                                    dCalc = 0;
                                    // The duplicate guards are reset for each changed row, so they
                                    // only skip repeated consecutive mapping rows for the same
                                    // output within one row's scan.
                                    sRowOUTP = "";
                                    sRowOUTPPas = "";

                                    switch (sCol)
                                    {
                                        //Updaty pre Aktiva
                                        case "1": case "2":
                                            // For columns 1 and 2 the input row is read at index
                                            // iCol + 3, that is 4 or 5, the columns that the Akt1
                                            // and Akt2 subsets are filtered on.
                                            iCol = Convert.ToInt16(sCol);
                                            foreach (DataRow dr in callaza_i_dtValuesPSU.Rows)
                                            {
                                                // Matches mapping rows whose input is the changed
                                                // row. The output comparison skips a row whose
                                                // output equals the one just recomputed.
                                                if ((dr.ItemArray[iCol + 3].ToString() != "") && (Convert.ToString(i) == dr.ItemArray[iCol + 3].ToString()) && (dr.ItemArray[2].ToString() != sRowOUTP))
                                                {
                                                    sRowOUTP = dr.ItemArray[2].ToString();
                                                    sRowOUTPd = dr.ItemArray[2].ToString();
                                                    dc_newRowData.Add(sRowOUTPd);

                                                    //Prepocitat riadok v SCROZ
                                                    dCalc = 0;
                                                    switch (sCol)
                                                    {
                                                        case "1":
                                                            // Rebuilds the output from all its inputs: for
                                                            // output 15 defined as +12 +13 −14 with values 100,
                                                            // 50 and 30, the result is 120. Unknown signs add
                                                            // nothing.
                                                            foreach (DataRow dr2 in callaza_i_dtValuesAkt1.Rows)
                                                            {
                                                                if (dr2.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                                                {
                                                                    sRowIN = dr2.ItemArray[iCol + 3].ToString();
                                                                    switch (dr2.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            dCalc += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + iCol.ToString(), Convert.ToInt32(sRowIN)));
                                                                            break;
                                                                        case "-":
                                                                            dCalc -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + iCol.ToString(), Convert.ToInt32(sRowIN)));
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        case "2":
                                                            foreach (DataRow dr2 in callaza_i_dtValuesAkt2.Rows)
                                                            {
                                                                if (dr2.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                                                {
                                                                    sRowIN = dr2.ItemArray[iCol + 3].ToString();
                                                                    switch (dr2.ItemArray[3].ToString())
                                                                    {
                                                                        case "+":
                                                                            dCalc += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + iCol.ToString(), Convert.ToInt32(sRowIN)));
                                                                            break;
                                                                        case "-":
                                                                            dCalc -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + iCol.ToString(), Convert.ToInt32(sRowIN)));
                                                                            break;
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                    }

                                                    // The recomputed sum is written to the same column
                                                    // as the edit, on the output row, which uses the
                                                    // asset row number directly.
                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sColA + sCol, Convert.ToInt32(sRowOUTPd), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                                    dCalc = 0;

                                                    //Firemna alebo systemova mena
                                                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                                    {
                                                        sCol1 = "3";
                                                    }
                                                    else
                                                    {
                                                        sCol1 = "7";
                                                    }

                                                    // The output's column 3 or 7 is then rebuilt from
                                                    // its inputs using the Akt1 mapping and the
                                                    // ItemINAkt1 rows, for both column 1 and column 2
                                                    // edits.
                                                    foreach (DataRow dr2 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (dr2["ItemOUT"].ToString() == dr.ItemArray[2].ToString())
                                                        {
                                                            sRowIN = dr2["ItemINAkt1"].ToString();
                                                            switch (dr2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dCalc += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + sCol1, Convert.ToInt32(sRowIN)));
                                                                    break;
                                                                case "-":
                                                                    dCalc -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + sCol1, Convert.ToInt32(sRowIN)));
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sColA + sCol1, Convert.ToInt32(sRowOUTPd), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                                }

                                                //Zistenie ci row v Pasive
                                                if ((dr.ItemArray[6].ToString() != "") && (Convert.ToString(i) == dr.ItemArray[6].ToString()) && (dr.ItemArray[2].ToString() != sRowOUTPPas))
                                                {
                                                    sRowOUTPPas = dr.ItemArray[2].ToString();

                                                    if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                                    {
                                                        sColP1 = "5";
                                                    }
                                                    else
                                                    {
                                                        sColP1 = "9";
                                                    }

                                                    sRowOUTPd = dr.ItemArray[2].ToString();    //aby sa do DC pridal zaznam aj aktivum, ktore ovplyviluju pasiva
                                                    // The output is added to the next set as well, so
                                                    // that rows depending on this liabilities output are
                                                    // recomputed in the next pass.
                                                    dc_newRowData.Add(sRowOUTPd);

                                                    //Nacitat vypocet
                                                    dCalc = 0;
                                                    foreach (DataRow dr2 in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        dPom = 0;
                                                        if (dr2.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                                        {
                                                            sRowIN = dr2.ItemArray[6].ToString();
                                                            // Inputs numbered below the liabilities start are
                                                            // asset rows and are read from the asset matrix; the
                                                            // others are read from the liabilities matrix at the
                                                            // shifted row. Convert.ToInt16 limits these numbers
                                                            // to 32767.
                                                            if (Convert.ToInt16(dr2.ItemArray[6].ToString()) < iStartOfPasiva)
                                                            {
                                                                if (callaza_i_clsFDPROZCZ.CALLAZA_p_FiremnaMena)
                                                                {
                                                                    dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "3", Convert.ToInt32(sRowIN)));
                                                                }
                                                                else
                                                                {
                                                                    dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "7", Convert.ToInt32(sRowIN)));
                                                                }
                                                            }
                                                            else
                                                            {
                                                                dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sColP + sColP1, Convert.ToInt32(sRowIN) - iStartOfPasiva + 1));
                                                            }
                                                            switch (dr2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dCalc += dPom;
                                                                    break;
                                                                case "-":
                                                                    dCalc -= dPom;
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    // Written to the liabilities matrix at the local
                                                    // row, so with start 79 output row 85 lands on row
                                                    // 7.
                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sColP + sColP1, Convert.ToInt32(sRowOUTPd) - iStartOfPasiva + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                                    dCalc = 0;

                                                }
                                            }
                                            break;
                                        //Updaty pre Aktiva z definovanej meny 
                                        case "3": case "7": case "4": case "8":
                                            // For the currency columns 3, 7, 4 and 8 the asset
                                            // input is read at index 4, and the same column is
                                            // rebuilt on the output row from the Akt1 mapping.
                                            foreach (DataRow dr in callaza_i_dtValuesPSU.Rows)
                                            {
                                                if ((dr.ItemArray[4].ToString() != "") && (Convert.ToString(i) == dr.ItemArray[4].ToString()) && (dr.ItemArray[2].ToString() != sRowOUTP))
                                                {
                                                    sRowOUTP = dr.ItemArray[2].ToString();
                                                    sRowOUTPd = dr.ItemArray[2].ToString();
                                                    dc_newRowData.Add(sRowOUTPd);

                                                    dCalc = 0;
                                                    foreach (DataRow dr2 in callaza_i_dtValuesAkt1.Rows)
                                                    {
                                                        if (dr2.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                                        {
                                                            sRowIN = dr2.ItemArray[4].ToString();
                                                            switch (dr2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dCalc += CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + sCol, Convert.ToInt32(sRowIN)));
                                                                    break;
                                                                case "-":
                                                                    dCalc -= CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + sCol, Convert.ToInt32(sRowIN)));
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sColA + sCol, Convert.ToInt32(sRowOUTPd), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                                    dCalc = 0;
                                                }
                                                //Zistenie ci row v Pasive
                                                if ((dr.ItemArray[6].ToString() != "") && (Convert.ToString(i) == dr.ItemArray[6].ToString()) && (dr.ItemArray[2].ToString() != sRowOUTPPas))
                                                {
                                                    sRowOUTPPas = dr.ItemArray[2].ToString();

                                                    // Each asset currency column feeds its matching
                                                    // liabilities column: 3 to 5, 7 to 9, 4 to 6 and 8
                                                    // to A.
                                                    switch (sCol)
                                                    {
                                                        case "3":
                                                            sColP1 = "5";
                                                            break;
                                                        case "7":
                                                            sColP1 = "9";
                                                            break;
                                                        case "4":
                                                            sColP1 = "6";
                                                            break;
                                                        case "8":
                                                            sColP1 = "A";
                                                            break;
                                                    }
                                                    sRowOUTPd = dr.ItemArray[2].ToString();    //aby sa do DC pridal zaznam aj aktivum, ktore ovplyviluju pasiva
                                                    dc_newRowData.Add(sRowOUTPd);

                                                    //Nacitat vypocet
                                                    dCalc = 0;
                                                    foreach (DataRow dr2 in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        dPom = 0;
                                                        if (dr2.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                                        {
                                                            sRowIN = dr2.ItemArray[6].ToString();
                                                            if (Convert.ToInt16(dr2.ItemArray[6].ToString()) < iStartOfPasiva)
                                                            {
                                                                // Asset inputs are read from the same column that
                                                                // was edited; liabilities inputs are read from the
                                                                // matching column chosen above.
                                                                dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + sCol, Convert.ToInt32(sRowIN)));
                                                            }
                                                            else
                                                            {
                                                                dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sColP + sColP1, Convert.ToInt32(sRowIN) - iStartOfPasiva + 1));
                                                            }
                                                            switch (dr2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dCalc += dPom;
                                                                    break;
                                                                case "-":
                                                                    dCalc -= dPom;
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sColP + sColP1, Convert.ToInt32(sRowOUTPd) - iStartOfPasiva + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                                    dCalc = 0;
                                                }
                                            }
                                            break;

                                        //Updaty pre aktiva ci je zadefinovany pre pasiva
                                        case "5": case "6": case "9": case "A":

                                            // Liabilities edits scan only the Pas5 mapping, so
                                            // they can change other liabilities rows but never an
                                            // asset row.
                                            foreach (DataRow dr in callaza_i_dtValuesPas5.Rows)
                                            {
                                                //Zistenie ci row v Pasive
                                                if ((dr.ItemArray[6].ToString() != "") && (Convert.ToString(i) == dr.ItemArray[6].ToString()) && (dr.ItemArray[2].ToString() != sRowOUTPPas))
                                                {
                                                    sRowOUTPPas = dr.ItemArray[2].ToString();

                                                    sRowOUTPd = dr.ItemArray[2].ToString();    //aby sa do DC pridal zaznam aj aktivum, ktore ovplyviluju pasiva
                                                    dc_newRowData.Add(sRowOUTPd);

                                                    //Nacitat vypocet
                                                    dCalc = 0;
                                                    foreach (DataRow dr2 in callaza_i_dtValuesPas5.Rows)
                                                    {
                                                        dPom = 0;
                                                        if (dr2.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
                                                        {
                                                            sRowIN = dr2.ItemArray[6].ToString();
                                                            if (Convert.ToInt16(dr2.ItemArray[6].ToString()) < iStartOfPasiva)
                                                            {
                                                                // Asset inputs of a liabilities sum are read from
                                                                // the matching asset column: 5 reads 3, 6 reads 4, 9
                                                                // reads 7 and A reads 8.
                                                                switch (sCol)
                                                                {
                                                                    case "5":
                                                                        dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "3", Convert.ToInt32(sRowIN)));
                                                                        break;
                                                                    case "6":
                                                                        dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "4", Convert.ToInt32(sRowIN)));
                                                                        break;
                                                                    case "9":
                                                                        dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "7", Convert.ToInt32(sRowIN)));
                                                                        break;
                                                                    case "A":
                                                                        dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sColA + "8", Convert.ToInt32(sRowIN)));
                                                                        break;
                                                                    default:
                                                                        break;

                                                                }
                                                            }
                                                            else
                                                            {
                                                                dPom = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sColP + sCol, Convert.ToInt32(sRowIN) - iStartOfPasiva + 1));
                                                            }
                                                            switch (dr2.ItemArray[3].ToString())
                                                            {
                                                                case "+":
                                                                    dCalc += dPom;
                                                                    break;
                                                                case "-":
                                                                    dCalc -= dPom;
                                                                    break;
                                                            }
                                                        }
                                                    }

                                                    // The edited liabilities column is written on the
                                                    // output's local row, global row minus start plus
                                                    // one.
                                                    callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sColP + sCol, Convert.ToInt32(sRowOUTPd) - iStartOfPasiva + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dCalc.ToString()));
                                                    dCalc = 0;
                                                }
                                            }
                                            break;
                                    }
                                }
                                dc_RowData.Clear();
                                // The new set replaces the old one; when no dependency was found
                                // it is empty and the loop ends.
                                dc_RowData = (ArrayList)dc_newRowData.Clone();
                            }

                            //Ukoncenie prepoctu
                            //Zrusenie zmrazenia formularu
                            CALLAZA_p_SboForm.Freeze(false);
                            // Cleared once the form is unfrozen here, so the finally block does
                            // not unfreeze it a second time.
                            bBusy = false;

                            //Vykreslenie formularu
                            this.CALLAZA_p_SboForm.Update();
                            //Sprava o koncu nacitavania suvahy
                            CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                        }
                    }
                }
            }
            #region Exceptions

            catch (Exception ex)
            {
                // Only the message of the original exception is carried into the new one, prefixed
                // with the form and method name.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }

            #endregion
            finally
            {
                if (bBusy)
                {
                    //Ukoncenie prepoctu
                    //Zrusenie zmrazenia formularu
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        #endregion

        #region Exportovanie do XML

        //Ukladanie do XML
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The year and date parts are joined into the combined fields on the UI thread
                // before the export thread reads the form.
                CALLAZA_m_NastavenieHodnot(true);
                
                // The form is not frozen for the export; only callaza_i_bThread, set inside the
                // thread, blocks closing.
                Thread callaza_LoadingThread = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_LoadingThread.SetApartmentState(ApartmentState.STA);
                callaza_LoadingThread.Start();
            }
            #region Exceptions

            catch (Exception ex)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
            #endregion
        }

        //Thread ukladania do XML
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                //Nastav priznak vlakna
                callaza_i_bThread = true;

                //Suvaha - XML generovanie
                CALLAZA_Vykazy cl_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // save with the xml1 type selects the XML output of CALLAZA_Vykazy, using the same
                // template name, template folder and output folder as the FDF print.
                cl_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
                // The encoding is taken from callaza_i_sTypVystupu, which the constructor sets to
                // an empty string.
                cl_Vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                cl_Vykazy.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this,
                                                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ESAB].CALLAZA_p_Value.Replace(" ", ""),
                                                    callaza_i_TemplateDir, callaza_i_OutputDir, false, false, "");
            }

            #region Exceptions

            catch (Exception ex)
            {
                // Shown instead of rethrown, because an unhandled exception on this thread would
                // end the process.
                this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
            }
            #endregion
            finally
            {
                // Always cleared, so a failed export still lets the form close.
                callaza_i_bThread = false;
            }
        }

        #endregion

        /// <summary>
        /// With true, joins the label prefixes and combo values into the combined year and date
        /// fields; with false, splits those fields back into the combos.
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            try
            {
                if (callaza_a_bSetEditTexty)
                {
                    //Nastavenie hodnot v poliach
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ER].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LR].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CR].CALLAZA_p_Value;
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EROO].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LROO].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CROO].CALLAZA_p_Value; 
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EROD].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LROD].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CROD].CALLAZA_p_Value;
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ERPO].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LRPO].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRPO].CALLAZA_p_Value;
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ERPD].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LRPD].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRPD].CALLAZA_p_Value;

                    // Dates are built as day.month.prefix+year, so 31, 12, "20" and 24 give
                    // "31.12.2024", the 10-character form the split branch expects.
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EDATZ].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CDZ].CALLAZA_p_Value + "." + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CMZ].CALLAZA_p_Value + "." + 
                                                                                     this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LRZ].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRZ].CALLAZA_p_Value;
                    this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EDATS].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CDS].CALLAZA_p_Value + "." + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CMS].CALLAZA_p_Value + "." +
                                                                                     this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_LRS].CALLAZA_p_SboStaticText.Caption + this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRS].CALLAZA_p_Value;
                }
                else
                {
                    string sPom = "";
                    // A year is split only when it has exactly four characters: "2024" gives "24"
                    // to the combo, and any other length leaves the combo unchanged.
                    if (this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ER].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CR].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ER].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EROO].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CROO].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EROO].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EROD].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CROD].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EROD].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ERPO].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRPO].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ERPO].CALLAZA_p_Value.Substring(2, 2);
                    }
                    if (this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ERPD].CALLAZA_p_Value.Length == 4)
                    {
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRPD].CALLAZA_p_Value = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_ERPD].CALLAZA_p_Value.Substring(2, 2);
                    }
                    // Only a 10-character date is split, by fixed positions: "31.12.2024" gives
                    // day "31" (0–1), month "12" (3–4) and year "24" (8–9).
                    if (this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EDATZ].CALLAZA_p_Value.Length == 10)
                    {
                        sPom = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EDATZ].CALLAZA_p_Value;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CDZ].CALLAZA_p_Value = sPom.Substring(0, 2);
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CMZ].CALLAZA_p_Value = sPom.Substring(3, 2);
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRZ].CALLAZA_p_Value = sPom.Substring(8, 2);
                    }
                    if (this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EDATS].CALLAZA_p_Value.Length == 10)
                    {
                        sPom = this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_EDATS].CALLAZA_p_Value;
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CDS].CALLAZA_p_Value = sPom.Substring(0, 2);
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CMS].CALLAZA_p_Value = sPom.Substring(3, 2);
                        this.CALLAZA_p_Items[Constants.CALLAZA_ItemForm.callaza_CRS].CALLAZA_p_Value = sPom.Substring(8, 2);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are shown rather than rethrown, so CALLAZA_m_SaveToXML still starts its
                // export thread after a failure here.
                CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "");
            }
        }

        
    }
}
