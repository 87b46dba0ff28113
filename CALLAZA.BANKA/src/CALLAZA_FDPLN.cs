/*
 * Builds a SAP Business One form that lists open documents chosen by the filters of a parent
 * CALLAZA_FVPLN form and lets the user tick and edit rows. It validates the ticked rows and
 * inserts them under a batch series through SQL templates. It then creates a bank file or a draft,
 * and can print or e-mail payment advices. The constructor loads every SQL template from XML,
 * CALLAZA_m_LoadForm builds the matrix query from the parent's parameters and settings, and the
 * event handlers keep the DataTable callaza_i_dtMatrixFakt aligned with the matrix (table row i-1
 * is matrix row i). Sorting goes through the helper forms CALLAZA_FD996, CALLAZA_FDGET and
 * CALLAZA_FDSRTT, which hand results back through public properties and a flag handshake read when
 * this form is activated again.
 */
using System;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Threading;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using SAPbobsCOM;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// Třída formuláře Platební příkazy.
    /// </summary>
    public partial class CALLAZA_FDPLN: CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private ArrayList _alSortMatrix;
        /// <summary>
        /// Add-on object passed to the constructor; the AddOn and Bussiness properties read through
        /// it, so every SQL and helper call on this form depends on it being set.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Parent filter form, set only when the parent object's runtime type is
        /// CALLAZA.BANKA.CALLAZA_FVPLN. Loading, the bank-file and draft buttons all read its
        /// CALLAZA_p_FormParams and set its CALLAZA_p_ActiveFDPLN, so the form only works when
        /// opened from that parent.
        /// </summary>
        private CALLAZA_FVPLN callaza_i_clsFVPLN;
        /// <summary>
        /// Wrapper used to read and write matrix cells by column UID and 1-based row. After each
        /// refill through CALLAZA_m_FillMatrixFromDataTable it is fetched again from
        /// CALLAZA_p_Matrixes, so it always points at the wrapper registered after the latest
        /// refill.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrixFakt;
        /// <summary>
        /// Combo box of saved sort names; m_SortTableManage fills its valid values and the
        /// combo-select handler re-sorts the table by the chosen value.
        /// </summary>
        private ComboBox _sboCSrt;
        /// <summary>
        /// Row array returned by DataTable.Select with a sort expression; both
        /// CALLAZA_m_SortTable996 overloads copy it back into callaza_i_dtMatrixFakt with
        /// CopyToDataTable.
        /// </summary>
        private System.Data.DataRow[] callaza_i_draMatrixFakt;
        /// <summary>
        /// callaza_i_dtMatrixFakt mirrors the matrix, which is why every handler indexes Rows[row -
        /// 1]; its numeric columns S_Cast, S_CastUhr, S_SplZost, S_DiscP and S_DPoSpl hold
        /// zero-padded 20-character strings. _dtRptExport holds the payment-advice rows of one
        /// bank-file run and is released in a finally block.
        /// </summary>
        private System.Data.DataTable _dtRptExport, callaza_i_dtMatrixFakt;
        /// <summary>
        /// callaza_i_htRptParams carries report parameters to the print thread; callaza_i_htStr
        /// holds the keys FormCodeO, BankCode, FormCodeI and CurrType set in CALLAZA_m_LoadForm and
        /// read again in CALLAZA_m_PrepareDataToBank.
        /// </summary>
        private Hashtable callaza_i_htRptParams, callaza_i_htStr;
        /// <summary>
        /// Matrix object of item CALLAZA_MFakt, fetched in CALLAZA_m_LoadForm; used for row counts,
        /// column settings, cell font colours and typed cell access.
        /// </summary>
        private SAPbouiCOM.Matrix callaza_i_sboMatrixFakt;
        /// <summary>
        /// Last started print thread. Each print method waits until it is no longer alive before
        /// overwriting the report fields it reads, so only one report runs at a time.
        /// </summary>
        private Thread callaza_i_tPrintThread;
        /// <summary>
        /// The Activated, Selected and Canceled flags for GET and SRTT form a handshake with the
        /// helper forms CALLAZA_FDGET and CALLAZA_FDSRTT and are consumed in the activate handler.
        /// callaza_i_bZahrMet and callaza_i_bVseobMet follow the currency type "Z" or "G" of the
        /// chosen format and switch the form from the account column to the IBAN column.
        /// </summary>
        private bool _bDlhyVarSym, _bPAS, _bVerifyIBAN, callaza_i_bActivatedGET, callaza_i_bActivatedSRTT, callaza_i_bCanceledGET, callaza_i_bCanceledSRTT,
           callaza_i_bDle, callaza_i_bPA, callaza_i_bPNAK, callaza_i_bPrPap, callaza_i_bSelectedGET, callaza_i_bSelectedSRTT, callaza_i_bVseobMet, callaza_i_bZahrMet;
        /// <summary>
        /// _iColumnIBAN stays -1 until CALLAZA_m_LoadForm finds a visible Col5_1, and _bVerifyIBAN
        /// is only set together with it, so font-colour calls never receive -1.
        /// callaza_i_iContextMenuInfoRow is the last right-clicked matrix row, 0 when none.
        /// </summary>
        private int _iColorB, _iColorR, _iColumnIBAN, _iPoznMaxLength, callaza_i_iContextMenuInfoRow;
        /// <summary>
        /// Source-column settings (KS, SS, Pozn, KB, AC, IB, BP and their 30, 24 and PD variants)
        /// hold "-" when the matching setting is empty, and every later test compares with "-", not
        /// "". The callaza_i_sSelect fields hold SQL templates read once in the constructor and
        /// completed by String.Replace of their callaza_parameter markers.
        /// </summary>
        private string _sDatumIBAN, _sNewSorting, _sRptExportFile, _sRptExportFileAvizo, _sZDS, callaza_i_sAC24, callaza_i_sAC30, callaza_i_sACPD, callaza_i_sBP24,
           callaza_i_sBP30, callaza_i_sDSpl, callaza_i_sIB24, callaza_i_sIB30, callaza_i_sIBPD, callaza_i_sICPD, callaza_i_sKB24, callaza_i_sKB30, callaza_i_sKBPD,
           callaza_i_sKS, callaza_i_sKS24, callaza_i_sKS30, callaza_i_sMenuCALLAZA_1292, callaza_i_sMet, callaza_i_sOkamzP, callaza_i_sParamGET, callaza_i_sPozn,
           callaza_i_sPozn24, callaza_i_sPozn30, callaza_i_sRptLocation, callaza_i_sRptName, callaza_i_sSS, callaza_i_sSS24, callaza_i_sSS30, callaza_i_sSelectAmountS,
           callaza_i_sSelectCurrType, callaza_i_sSelectDeleteBABO1, callaza_i_sSelectDocType, callaza_i_sSelectForm, callaza_i_sSelectInsertBABO1,
           callaza_i_sSelectInsertBABO1_PD, callaza_i_sSelectMatrixBPM, callaza_i_sSelectMatrixPD, callaza_i_sSelectMatrixPD_N, callaza_i_sSelectMatrixPM,
           callaza_i_sSelectMatrixPMD, callaza_i_sSelectPLPR, callaza_i_sSelectTlacPlatAviza, callaza_i_sSelectTlacPlatAvizaPodpis, callaza_i_sSelectUpdateBABO1,
           callaza_i_sSelectUpdateBABO1Groupe, callaza_i_sSelectUpdateBABO1Groupe0, callaza_i_sSelectUpdateBABO1GroupeX, callaza_i_sSelectVV_Charges,
           callaza_i_sSelectVV_Charges_Dflt, callaza_i_sSelectVV_ODSC, callaza_i_sSelectValidPartner, callaza_i_sSelectZjednotSeries, callaza_i_sSelectZjednotSeries2,
           callaza_i_sSeries, callaza_i_sSeriesPD, callaza_i_sSeriesPDold, callaza_i_sStr, callaza_i_sStrOut, callaza_i_sSumDec;

        #region Konstruktory

        /// <summary>
        /// Runs after the base form constructor. It gives every string field a non-null value so
        /// later != "" tests behave, and loads each SQL template by its numeric key from
        /// CALLAZA_p_SqlSourceFileName; no query runs until the form loads.
        /// </summary>
        public CALLAZA_FDPLN(CALLAZA_AddOn callaza_a_clsAddOn
            , string callaza_a_sFormName
            , object callaza_a_ParentObject) 
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sFormName = "CALLAZA_FDPLN";

            callaza_i_sErrMsg = String.Empty;

            // Holds the saved Top and Left of item CALLAZA_NMet; it is filled once and the resize
            // handler restores the item from it.
            callaza_i_htResize = new Hashtable();
            // Filled in CALLAZA_m_LoadForm with the UID of every sortable matrix column; the
            // grid-sort handler only resyncs the table for these columns.
            _alSortMatrix = new ArrayList();

            // Nastavení default hodnot
            callaza_i_sDSpl = "";
            callaza_i_sMet = "";
            callaza_i_sStr = "";
            callaza_i_sStrOut = "";
            callaza_i_sSeries = "";
            callaza_i_sSeriesPD = "";
            callaza_i_sSeriesPDold = "";
            // Read only when a draft series is given; it picks which of the two draft queries
            // CALLAZA_m_LoadForm uses.
            callaza_i_bPNAK = true;
            callaza_i_sOkamzP = "";
            callaza_i_htStr = new Hashtable();

            callaza_i_sRptName = "";
            callaza_i_sRptLocation = "";
            _sRptExportFile = "";
            _sRptExportFileAvizo = "";
            callaza_i_htRptParams = new Hashtable();

            callaza_i_sMenuCALLAZA_1292 = "";

            callaza_i_sICPD = "";
            callaza_i_sKS = "";
            callaza_i_sSS = "";
            callaza_i_sPozn = "";
            callaza_i_sKBPD = "";
            callaza_i_sACPD = "";
            callaza_i_sIBPD = "";
            callaza_i_sKS30 = "";
            callaza_i_sSS30 = "";
            callaza_i_sPozn30 = "";
            callaza_i_sKB30 = "";
            callaza_i_sAC30 = "";
            callaza_i_sIB30 = "";
            callaza_i_sBP30 = "";
            callaza_i_sKS24 = "";
            callaza_i_sSS24 = "";
            callaza_i_sPozn24 = "";
            callaza_i_sKB24 = "";
            callaza_i_sAC24 = "";
            callaza_i_sIB24 = "";
            callaza_i_sBP24 = "";

            _sZDS = "";
            _sDatumIBAN = "";
            _iColumnIBAN = -1;
            // Color.Red has components 255, 0 and 0, so the OR gives 255; for Black all three are
            // 0, so _iColorB is 0. These ints are written with SetCellFontColor and compared with
            // GetCellFontColor to mark and unmark a rejected IBAN cell.
            _iColorR = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
            _iColorB = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;

            //Sorting,in Matrix
            _sNewSorting = "";

            //Parametry vracene z navazujiciho formulare
            callaza_i_sParamGET = "";

            callaza_i_sSumDec = "";
            callaza_i_sSelectForm = "";
            callaza_i_sSelectMatrixPM = "";
            callaza_i_sSelectMatrixPMD = "";
            callaza_i_sSelectMatrixBPM = "";
            callaza_i_sSelectAmountS = "";
            callaza_i_sSelectValidPartner = "";
            callaza_i_sSelectDocType = "";
            callaza_i_sSelectMatrixPD = "";
            callaza_i_sSelectMatrixPD_N = "";
            callaza_i_sSelectInsertBABO1_PD = "";
            callaza_i_sSelectDeleteBABO1 = "";
            callaza_i_sSelectUpdateBABO1 = "";
            callaza_i_sSelectInsertBABO1 = "";
            callaza_i_sSelectZjednotSeries = "";
            callaza_i_sSelectZjednotSeries2 = "";
            callaza_i_sSelectPLPR = "";
            callaza_i_sSelectCurrType = "";
            callaza_i_sSelectVV_Charges = "";
            callaza_i_sSelectVV_Charges_Dflt = "";
            callaza_i_sSelectVV_ODSC = "";
            callaza_i_sSelectUpdateBABO1Groupe = "";
            callaza_i_sSelectUpdateBABO1GroupeX = "";
            callaza_i_sSelectUpdateBABO1Groupe0 = "";
            callaza_i_sSelectTlacPlatAviza = "";
            callaza_i_sSelectTlacPlatAvizaPodpis = "";

            // Stored before the parent check so CALLAZA_p_AddOn and CALLAZA_p_Bussiness work for
            // the template loading below.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // The type test reads the base property CALLAZA_p_ParentObject after checking the
            // argument; any other parent type leaves callaza_i_clsFVPLN null.
            if (callaza_a_ParentObject != null
                && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPLN")
            {
                callaza_i_clsFVPLN = (CALLAZA_FVPLN)CALLAZA_p_ParentObject;
            }

            //Načtení SQL dotazů z xml souboru
            callaza_i_sSelectForm = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 1);
            // Keys 2, 21 and 3 are the matrix queries for a new selection; CALLAZA_m_LoadForm
            // picks one by the parent's CALLAZA_CFltPM value "N", "D" or anything else.
            callaza_i_sSelectMatrixPM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 2);
            callaza_i_sSelectMatrixPMD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 21);
            callaza_i_sSelectMatrixBPM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 3);
            // Used per ticked row in CALLAZA_m_PrepareDataToBank only when Col14 is non-zero, to
            // take the amount from the database rather than from the typed amount.
            callaza_i_sSelectAmountS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 4);
            // Used by CALLAZA_m_SpecificValidation; whether its "swift" column is empty decides if
            // the row passes.
            callaza_i_sSelectValidPartner = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 5);
            // Used by CALLAZA_m_GetInvoiceConstSymbol with a table name and a DocEntry.
            callaza_i_sSelectDocType = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 6);
            // Keys 7 and 71 load the rows of an existing draft series; 71 is chosen when the
            // parent's CALLAZA_HPNAK is not "Y".
            callaza_i_sSelectMatrixPD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 7);
            callaza_i_sSelectMatrixPD_N = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 71);
            // Keys 8 and 11 are row-insert templates: 8 when the order is built from a draft
            // series, 11 for a newly allocated series.
            callaza_i_sSelectInsertBABO1_PD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 8);
            // Delete template taking a series and a second value; callers pass "8" together with a
            // draft series and "0" together with a newly allocated one.
            callaza_i_sSelectDeleteBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 9);
            // Update template run on a draft series when the bank file is not created or the user
            // declines, with parameter2 "" and parameter3 "8".
            callaza_i_sSelectUpdateBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 10);
            callaza_i_sSelectInsertBABO1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 11);
            // Keys 12 and 13 merge a comma-separated list of draft series; 13 returns the single
            // series that remains.
            callaza_i_sSelectZjednotSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 12);
            callaza_i_sSelectZjednotSeries2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 13);
            // Wraps the whole matrix query when it contains the marker callaza_parameter##; its
            // first result value is a table name.
            callaza_i_sSelectPLPR = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 14);
            // Returns the currency type for an output format and bank code, which sets the foreign
            // and general modes.
            callaza_i_sSelectCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 16);
            // Keys 91 and 93 feed the valid values of Col11 and Col5; key 91 is completed with the
            // output format code.
            callaza_i_sSelectVV_Charges = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 91);
            callaza_i_sSelectVV_Charges_Dflt = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 92);
            callaza_i_sSelectVV_ODSC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 93);
            // Keys 95, 953 and 96 update the grouping of inserted rows by series; 953 replaces 95
            // on the draft path when setting U_WELRILIO_ZPPD is "Y".
            callaza_i_sSelectUpdateBABO1Groupe = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 95);
            callaza_i_sSelectUpdateBABO1GroupeX = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 953);
            callaza_i_sSelectUpdateBABO1Groupe0 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 96);
            // Keys 97 and 98 return the payment-advice rows of a series and the e-mail signature
            // fields of a user.
            callaza_i_sSelectTlacPlatAviza = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 97);
            callaza_i_sSelectTlacPlatAvizaPodpis = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(
                CALLAZA_p_SqlSourceFileName
                , 98);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Vrací objekt CALLAZA_AddOn.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Vrací objekt CALLAZA_Bussiness.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read on every SQL and helper call, so it always reflects the add-on's current
            // business object.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Nastaví nebo čte onen řetězec, který je přenášen formulářem CALLAZA_FDGET.
        /// </summary>
        public string CALLAZA_p_ParamGET
        {
            // Semicolon-separated string built by CALLAZA_m_SaveSortingBefore and split by
            // CALLAZA_m_SaveSortingAfter; the helper form can read and change it in between, and a
            // cancel clears it.
            set { callaza_i_sParamGET = value; }
            get { return callaza_i_sParamGET; }
        }

        /// <summary>
        /// Nastaví verzi formuláře CALLAZA_FDGET, která má být po jeho aktivaci uzavřena.
        /// </summary>
        public bool CALLAZA_p_ActivatedGET
        {
            // Set true before CALLAZA_FDGET opens; the activate handler only acts on the Selected
            // or Canceled flag once the helper has set this back to false.
            set { callaza_i_bActivatedGET = value; }
            get { return callaza_i_bActivatedGET; }
        }

        /// <summary>
        /// Nastaví, zda uživatel může pokračovat dále.
        /// </summary>
        public bool CALLAZA_p_SelectedGET
        {
            // Write-only; the activate handler consumes it, resets it and then saves the sorting.
            set { callaza_i_bSelectedGET = value; }
        }

        /// <summary>
        /// Nastaví, zda uživatel provedl odchod z formuláře.
        /// </summary>
        public bool CALLAZA_p_CanceledGET
        {
            // Write-only; when the activate handler sees it, it resets it and clears the parameter
            // string.
            set { callaza_i_bCanceledGET = value; }
        }

        /// <summary>
        /// Nastaví verzi formuláře CALLAZA_FDSRTT, která má být po jeho aktivaci uzavřena.
        /// </summary>
        public bool CALLAZA_p_ActivatedSRTT
        {
            // Set true when button CALLAZA_BSrt opens CALLAZA_FDSRTT; the same rule as for
            // CALLAZA_p_ActivatedGET applies.
            set { callaza_i_bActivatedSRTT = value; }
            get { return callaza_i_bActivatedSRTT; }
        }

        /// <summary>
        /// Nastaví, zda uživatel může pokračovat dále.
        /// </summary>
        public bool CALLAZA_p_SelectedSRTT
        {
            // Write-only; the activate handler consumes it and reloads the sort list.
            set { callaza_i_bSelectedSRTT = value; }
        }

        /// <summary>
        /// Nastaví, zda uživatel provedl odchod z formuláře.
        /// </summary>
        public bool CALLAZA_p_CanceledSRTT
        {
            // Write-only; the activate handler only resets it, with no other effect.
            set { callaza_i_bCanceledSRTT = value; }
        }

        #endregion
        #region Metody na zpracování událostí

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The whole form is built before the base load logic runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Opens the CALLAZA_FD996 sort form only when the matrix has rows, with this form as
        /// caller so the helper can call CALLAZA_m_SortTable996 and CALLAZA_m_SaveSortingBefore
        /// back. With an empty matrix BubbleEvent becomes false and the base handler is skipped.
        /// </summary>
        protected override void CALLAZA_m_SortTable_BeforeActionFALSE(ref SAPbouiCOM.Form callaza_a_sboForm
            , ref SAPbouiCOM.MenuEvent pVal
            , out bool BubbleEvent)
        {
            BubbleEvent = true;

            if (callaza_i_sboMatrixFakt.RowCount > 0)
            {
                CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FD996", this, true);
            }
            else
            {
                BubbleEvent = false;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_SortTable_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// On the first resize the position of CALLAZA_NMet is saved; on later ones it is put back
        /// before the base resize runs. CALLAZA_m_LoadForm already stores the position and sets
        /// callaza_i_bResize, so restoring is the usual path; errors are swallowed so resizing
        /// never fails.
        /// </summary>
        protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                //Vrátím pozice Popisu vyhledávacích kritérií
                if (callaza_i_bResize)
                {
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Top = (int)callaza_i_htResize["CALLAZA_NMet_T"];
                    CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Left = (int)callaza_i_htResize["CALLAZA_NMet_L"];
                }
                else
                {
                    callaza_i_htResize.Add("CALLAZA_NMet_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Top);
                    callaza_i_htResize.Add("CALLAZA_NMet_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Left);
                    callaza_i_bResize = true;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The menu entry is added only for data rows of CALLAZA_MFakt, and the row is remembered
        /// because the row-add handler needs it after the entry is used.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo
            , out bool BubbleEvent)
        {
            // Vytvoření položek do kontextového menu
            if (ContextMenuInfo.ItemUID == "CALLAZA_MFakt"
                && ContextMenuInfo.Row > 0)
            {
                CALLAZA_m_CreateContextMenu("CALLAZA_1292"
                    , callaza_i_sMenuCALLAZA_1292
                    , true);
                callaza_i_iContextMenuInfoRow = ContextMenuInfo.Row;
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// Resetting the row to 0 makes the row-add handler ignore later row additions not started
        /// from a matrix right-click.
        /// </summary>
        protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo
            , out bool BubbleEvent)
        {
            // Zrušení položek z kontextového menu
            if (ContextMenuInfo.ItemUID == "CALLAZA_MFakt")
            {
                callaza_i_iContextMenuInfoRow = 0;
                CALLAZA_m_RemoveContextMenu("CALLAZA_1292");
            }

            base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
        }

        /// <summary>
        /// Runs when a row is added while a matrix row is remembered from the right-click. That
        /// row's red IBAN mark is reset to black, then the row is validated alone
        /// (callaza_a_bAllRows false), which shows its own errors and unticks it if invalid. The
        /// extra message appears only when validation passed and the variable symbol was written
        /// back.
        /// </summary>
        protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref SAPbouiCOM.Form callaza_a_sboForm
            , ref SAPbouiCOM.MenuEvent pVal
            , out bool BubbleEvent)
        {
            // Zrušení označení duplikovanýho řádku (Nemá opakovat validace)
            if (callaza_a_sboForm.Settings.MatrixUID == "CALLAZA_MFakt"
                && callaza_i_iContextMenuInfoRow > 0)
            {
                bool bMark = false;
                // Invalid-IBAN counter required by the ref parameter; its value is not read here.
                int iAllErr = 0;

                if (_bVerifyIBAN
                    && callaza_i_sboMatrixFakt.CommonSetting.GetCellFontColor(callaza_i_iContextMenuInfoRow
                    , _iColumnIBAN) == _iColorR)
                {
                    callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(callaza_i_iContextMenuInfoRow
                        , _iColumnIBAN
                        , _iColorB);
                }

                CALLAZA_m_MarkEnabled(callaza_i_iContextMenuInfoRow, false, out bMark, ref iAllErr);
                if (bMark)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                        , callaza_i_sFormName
                        , "CALLAZA_m_RowAdd_BeforeActionTRUE_01");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            // The base handler runs first, then the helper-form results are handled.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

            try
            {
                // Each action runs once the helper has cleared its Activated flag, and the
                // Selected or Canceled flag is reset first, so activating the form again does not
                // repeat the action.
                if (callaza_i_bSelectedGET && !callaza_i_bActivatedGET)
                {
                    callaza_i_bSelectedGET = false;
                    CALLAZA_m_SaveSortingAfter();
                }
                else if (callaza_i_bCanceledGET && !callaza_i_bActivatedGET)
                {
                    callaza_i_bCanceledGET = false;
                    callaza_i_sParamGET = "";
                }

                if (callaza_i_bSelectedSRTT && !callaza_i_bActivatedSRTT)
                {
                    callaza_i_bSelectedSRTT = false;
                    // Rebuilds the sort list and re-sorts the table if the default sort changed in
                    // the helper.
                    m_SortTableManage(false);
                }
                else if (callaza_i_bCanceledSRTT && !callaza_i_bActivatedSRTT)
                {
                    callaza_i_bCanceledSRTT = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Copies an edited cell into the matching table row (row - 1), so a later refill or sort
        /// from the table keeps the edit. Only the listed columns are synced; other columns change
        /// only in the matrix.
        /// </summary>
        protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                if (pVal.Row > 0
                    && pVal.ItemUID == "CALLAZA_MFakt")
                {
                    Decimal dCastUhr;

                    switch (pVal.ColUID)
                    {
                        case "Col10":
                            // The amount is converted from the UI number format, stored with six
                            // decimals and padded to 20 characters, the same shape
                            // CALLAZA_m_LoadForm gives it, which keeps the table's string order in
                            // line with numeric order for non-negative amounts. The sum field is
                            // then refreshed from the ticked rows.
                            dCastUhr = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row)));
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(dCastUhr, 6, false).PadLeft(20, '0');
                            Decimal dSum = CALLAZA_m_GetSelectedInvoicesValue();
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm
                                , "CALLAZA_ESumar"
                                , CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dSum.ToString()));
                            break;
                        case "Col17":
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_ICPD"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                            break;
                        case "Col18":
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_KS"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                            break;
                        case "Col19":
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_SS"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                            break;
                        case "Col20":
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Pozn"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                            break;
                        case "Col5":
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_BankCode"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                            break;
                        case "Col5_0":
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Ucet"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                            break;
                        case "Col5_1":
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_IBAN"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
                            break;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A Col11 selection copies the fee option into S_Popl. For the sort combo, the value equal
        /// to _sNewSorting activates menu item "4869" under a freeze instead of sorting; any other
        /// value re-sorts the table by the saved sort of that name, provided the table has been
        /// loaded.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_MFakt":
                        if (pVal.Row > 0
                            && pVal.ColUID == "Col11")
                        {
                            callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Popl"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11"
                                , pVal.Row);
                        }
                        break;

                    case "CALLAZA_CSrt":
                        string sNewValue = _sboCSrt.Selected.Value;
                        if (sNewValue == _sNewSorting)
                        {
                            // bFrozen makes Freeze(false) run only when Freeze(true) succeeded.
                            bool bFrozen = false;
                            try
                            {
                                CALLAZA_p_SboForm.Freeze(true);
                                bFrozen = true;
                                CALLAZA_p_SboApplication.ActivateMenuItem("4869");
                            }
                            finally
                            {
                                if (bFrozen)
                                {
                                    CALLAZA_p_SboForm.Freeze(false);
                                }
                            }
                        }
                        else if (callaza_i_dtMatrixFakt != null)
                        {
                            CALLAZA_m_SortTable996(sNewValue);
                        }
                        break;
                }
            }
            catch
            { }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// A click on the Col12 check box resyncs S_Spr for every row, not just the clicked one,
        /// then recomputes the selected sum. The handler runs after the action, so the clicked box
        /// already shows its new state.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                if (pVal.Row > 0
                    && pVal.ItemUID == "CALLAZA_MFakt"
                    && pVal.ColUID == "Col12")
                {
                    int rowCount = callaza_i_sboMatrixFakt.RowCount;
                    for (int i = 1; i <= rowCount; i++)
                    {
                        callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col12"
                            , i) == "Y") ? "Y" : "N";
                    }

                    Decimal dSum = CALLAZA_m_GetSelectedInvoicesValue();
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm
                        , "CALLAZA_ESumar"
                        , CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dSum.ToString()));
                }
            }
            catch
            { }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// The Col2 link opens a G/L account for JX rows and a business partner for all others; the
        /// target is set before the default link action runs. A Col6 value shorter than two
        /// characters makes Substring throw, which the empty catch absorbs.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_MFakt"
                    && pVal.Row > 0
                    && pVal.ColUID == "Col2")
                {
                    string callaza_l_sPrefix = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6"
                        , pVal.Row).Substring(0, 2);
                    LinkedButton oLnk = (LinkedButton)
                        callaza_i_sboMatrixFakt.Columns.Item("Col2").ExtendedObject;
                    if (callaza_l_sPrefix == "JX")
                    {
                        oLnk.LinkedObject = BoLinkedObject.lf_GLAccounts;
                    }
                    else
                    {
                        oLnk.LinkedObject = BoLinkedObject.lf_BusinessPartner;
                    }
                }
            }
            catch
            {
            }
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Maps the two-letter Col6 prefix to a linked object and object type, for example "FA" to
        /// lf_PurchaseInvoice with "18", "PF" and "PZ" to lf_Drafts with "112". ZP uses its own
        /// link call and, like unknown prefixes, leaves the type empty so nothing more happens.
        /// </summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_MFakt"
                    && pVal.Row > 0
                    && pVal.ColUID == "Col6")
                {
                    string sDefType = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6"
                        , pVal.Row);
                    string sPrefix = sDefType.Substring(0, 2);
                    string sDocEntry = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6_1"
                        , pVal.Row);
                    BoLinkedObject sboLinkedObject = default(BoLinkedObject);
                    string sObjectType = "";
                    switch (sPrefix)
                    {
                        case "FA":
                            sboLinkedObject = BoLinkedObject.lf_PurchaseInvoice;
                            sObjectType = "18";
                            break;
                        case "ZP":
                            CALLAZA_p_Bussiness.CALLAZA_m_LinkToDocumentsSpec(sDefType);
                            break;
                        case "PF":
                        case "PZ":
                            sboLinkedObject = BoLinkedObject.lf_Drafts;
                            sObjectType = "112";
                            break;
                        case "JE":
                        case "JX":
                            sboLinkedObject = BoLinkedObject.lf_JournalPosting;
                            sObjectType = "30";
                            break;
                        case "OF":
                            sboLinkedObject = BoLinkedObject.lf_Invoice;
                            sObjectType = "13";
                            break;
                        case "OD":
                            sboLinkedObject = BoLinkedObject.lf_InvoiceCreditMemo;
                            sObjectType = "14";
                            break;
                        case "DP":
                            sboLinkedObject = BoLinkedObject.lf_Receipt;
                            sObjectType = "24";
                            break;
                        case "PC":
                            sboLinkedObject = BoLinkedObject.lf_PurchaseInvoiceCreditMemo;
                            sObjectType = "19";
                            break;
                        case "CU":
                            sboLinkedObject = BoLinkedObject.lf_CorrectionInvoice;
                            sObjectType = "163";
                            break;
                        case "CS":
                            sboLinkedObject = BoLinkedObject.lf_CorrectionInvoice;
                            sObjectType = "165";
                            break;
                        default:
                            break;
                    }
                    if (sObjectType != "")
                    {
                        // The DocEntry from Col6_1 goes into CALLAZA_EDEB, the link is bound to
                        // CALLAZA_NDEB and its arrow is clicked, which opens the document.
                        CALLAZA_p_Items.get_Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = sDocEntry;
                        CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", sboLinkedObject, sObjectType);
                        CALLAZA_p_Items.get_Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
                    }
                }
            }
            catch
            { }
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Pressing CALLAZA_NGLAc requires permission for oChartOfAccounts; without it BubbleEvent
        /// is false and the base handler is skipped. An exception here leaves BubbleEvent true.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                if (pVal.ItemUID == "CALLAZA_NGLAc")
                {
                    BubbleEvent = CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oChartOfAccounts"
                        , true);
                }
            }
            catch
            { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Button dispatcher: "3" creates the bank file, CALLAZA_BPDS stores the selection as a
        /// draft, CALLAZA_BPDC discards a draft series, "5" and "6" tick or untick all rows,
        /// CALLAZA_BSrt opens the sort helper. Any exception shows a message and, for a new series,
        /// deletes the rows already inserted.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "3":
                        // CALLAZA_m_Test may untick invalid rows and returns false when the user
                        // declines to continue, ending the press with no database change.
                        if (CALLAZA_m_Test())
                        {
                            // The demo check fills callaza_i_sErrMsg, which the else branch shows
                            // when the check fails.
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                            {
                                // Inserts the ticked rows under callaza_i_sSeries; with a draft
                                // series the draft insert template is used and that series is
                                // kept.
                                if (CALLAZA_m_PrepareDataToBank(callaza_i_sSeriesPD != ""))
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                        , callaza_i_sFormName
                                        , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                                    // MessageBox returns the 1-based index of the pressed button,
                                    // so 1 means the first (yes) button; any other answer runs the
                                    // cleanup in the else branch.
                                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg
                                        , 2
                                        , CALLAZA_p_Bussiness.CALLAZA_p_MessageYes
                                        , CALLAZA_p_Bussiness.CALLAZA_p_MessageNo
                                        , "") == 1)
                                    {
                                        //Sjednocení sérií z více příkazů
                                        if (callaza_i_sSeriesPD != "")
                                        {
                                            callaza_i_sSeriesPDold = callaza_i_sSeriesPD;
                                            // A comma means several draft series: template 12
                                            // merges them and template 13 returns the one left,
                                            // inside a single transaction. On failure the
                                            // transaction is rolled back and the exception
                                            // rethrown to the outer catch; on success that series
                                            // becomes both callaza_i_sSeriesPD and
                                            // callaza_i_sSeries.
                                            if (callaza_i_sSeriesPD.IndexOf(",") > -1)
                                            {
                                                string sZjednot = callaza_i_sSelectZjednotSeries.Replace("callaza_parameter1", callaza_i_sSeriesPD);
                                                CALLAZA_p_SboCompany.StartTransaction();
                                                try
                                                {
                                                    CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sZjednot);
                                                    sZjednot = callaza_i_sSelectZjednotSeries2.Replace("callaza_parameter1", callaza_i_sSeriesPD);
                                                    callaza_i_sSeriesPD = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sZjednot);
                                                    CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                                }
                                                catch
                                                {
                                                    if (CALLAZA_p_SboCompany.InTransaction)
                                                    {
                                                        try
                                                        {
                                                            CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                                        }
                                                        catch
                                                        {
                                                        }
                                                    }
                                                    throw;
                                                }
                                                callaza_i_sSeries = callaza_i_sSeriesPD;
                                            }
                                        }

                                        //Číslo účtu banky pro formáty C04O, C05O
                                        string sBankAccount = "";
                                        // For these two formats the bank account is the part of
                                        // CALLAZA_EBanka before "/", without a "prefix-" part,
                                        // padded to 10 digits. Example: "12-3456789/0100" gives
                                        // "12-3456789", then "3456789", then "0003456789". A value
                                        // without "/" makes Substring throw into the outer catch.
                                        if (callaza_i_sStrOut == "C04O" || callaza_i_sStrOut == "C05O")
                                        {
                                            sBankAccount = CALLAZA_p_Items.get_Item("CALLAZA_EBanka").CALLAZA_p_ValueConverted;
                                            sBankAccount = sBankAccount.Substring(0, sBankAccount.IndexOf("/"));
                                            if (sBankAccount.IndexOf("-") > -1)
                                            {
                                                sBankAccount = sBankAccount.Substring(sBankAccount.IndexOf("-") + 1);
                                            }
                                            sBankAccount = sBankAccount.PadLeft(10, '0');
                                        }

                                        bool bRollBack = false;
                                        // bRollBack reports that the file step undid its work; it
                                        // and a false result together drive the cleanup further
                                        // down.
                                        bool bCreated = CALLAZA_p_Bussiness.CALLAZA_m_CreateFileToBank(callaza_i_sMet
                                            , callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HGrp"].ToString() == "Y"
                                            , "PLN"
                                            , callaza_i_sStrOut
                                            , callaza_i_sSeries
                                            , sBankAccount
                                            , out bRollBack);
                                        if (bCreated)
                                        {
                                            // After a successful file from a draft, the draft
                                            // series rows are deleted with the value "8".
                                            if (callaza_i_sSeriesPD != "")
                                            {
                                                string sDelete = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
                                                sDelete = sDelete.Replace("callaza_parameter2", "8");
                                                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sDelete);
                                            }

                                            //Platební avíza
                                            if (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HGrp"].ToString() == "Y" && callaza_i_bPA)
                                            {
                                                _sRptExportFile = "";
                                                // With setting U_WELRILIO_TAS on, one PDF is
                                                // exported per advice row and then e-mailed;
                                                // otherwise one advice report is printed for the
                                                // whole series.
                                                if (_bPAS)
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            _dtRptExport = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectTlacPlatAviza.Replace("@Series", callaza_i_sSeries));
                                                            if (_dtRptExport != null && _dtRptExport.Rows.Count > 0)
                                                            {
                                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                    , callaza_i_sFormName
                                                                    , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_07");
                                                                CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg
                                                                    , BoMessageTime.bmt_Short
                                                                    , BoStatusBarMessageType.smt_Warning);
                                                                // The file prefix depends on BNAS_TAKOP of the first
                                                                // row only and is used for every export and later
                                                                // for the attachments.
                                                                _sRptExportFileAvizo = _dtRptExport.Rows[0]["BNAS_TAKOP"].ToString() == "Y" ? "AdviceOfPay" : "PlatAvizo";

                                                                string sAvizo = "";
                                                                // One export per row, each waiting for the previous
                                                                // print thread. Example: prefix "PlatAvizo", series
                                                                // "120", first column "C001", AVIZO "7" give
                                                                // PlatAvizo_120_C001_7.pdf in the reports directory.
                                                                foreach (DataRow drAvizo in _dtRptExport.Rows)
                                                                {
                                                                    sAvizo = drAvizo["AVIZO"].ToString();
                                                                    string sExportFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + _sRptExportFileAvizo
                                                                        + "_" + callaza_i_sSeries + "_" + drAvizo[0].ToString() + "_" + sAvizo + ".pdf";
                                                                    CALLAZA_m_TlacPlatAviza(callaza_i_sSeries, drAvizo[0].ToString(), sExportFile);
                                                                }

                                                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                    , callaza_i_sFormName
                                                                    , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_06");
                                                                // The message shows the reports path with a wildcard
                                                                // file pattern and the number of advice rows.
                                                                callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + _sRptExportFileAvizo
                                                                    + "_" + callaza_i_sSeries + "_*.pdf";
                                                                callaza_i_sErrMsg = callaza_i_sErrMsg + " (" + _dtRptExport.Rows.Count.ToString() + ")";
                                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

                                                                //Odeslání avíz e-mailem
                                                                if (_dtRptExport.Select("EMAIL<>''").Length != 0)
                                                                {
                                                                    // The last export runs on the print thread, so the
                                                                    // code waits until that thread ends before attaching
                                                                    // files it may still be writing.
                                                                    Thread.Sleep(1000);
                                                                    if (callaza_i_tPrintThread != null)
                                                                    {
                                                                        while (callaza_i_tPrintThread.IsAlive)
                                                                        {
                                                                            Thread.Sleep(1000);
                                                                        }
                                                                    }

                                                                    int iSent = 0;
                                                                    int iFailed = 0;
                                                                    string sSubject = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                        , callaza_i_sFormName
                                                                        , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_08");
                                                                    string sBody = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                        , callaza_i_sFormName
                                                                        , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_09");
                                                                    // Signature row of the current user, with quotes
                                                                    // doubled for the SQL literal. Rows[0] is read
                                                                    // without a row check, so an empty result throws
                                                                    // into the advice catch and is shown.
                                                                    System.Data.DataTable dtPodpis = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(
                                                                        callaza_i_sSelectTlacPlatAvizaPodpis.Replace("@UserCode", CALLAZA_p_SboCompany.UserName.Replace("'", "''")));
                                                                    // With a stored PODPIS text, template 091 is used
                                                                    // with that text; otherwise the default body is
                                                                    // filled with name, company, phone and e-mail.
                                                                    // %parLN% becomes a line break in both.
                                                                    if (dtPodpis.Rows[0]["PODPIS"].ToString() != "")
                                                                    {
                                                                        sBody = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                            , callaza_i_sFormName
                                                                            , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_091");
                                                                        sBody = sBody.Replace("%parLN%", "\r\n").Replace("%podpis%", dtPodpis.Rows[0]["PODPIS"].ToString());
                                                                    }
                                                                    else
                                                                    {
                                                                        sBody = sBody.Replace("%parLN%", "\r\n")
                                                                            .Replace("%podpisName%", dtPodpis.Rows[0]["U_NAME"].ToString())
                                                                            .Replace("%podpisFirma%", dtPodpis.Rows[0]["FIRMA"].ToString())
                                                                            .Replace("%podpisTel%", dtPodpis.Rows[0]["TEL"].ToString())
                                                                            .Replace("%podpisEmail%", dtPodpis.Rows[0]["E_MAIL"].ToString());
                                                                    }

                                                                    Hashtable htErrors = new Hashtable();
                                                                    int iAttachments = 0;
                                                                    // For each addressee the PDF is attached and the
                                                                    // mail sent; only a send after a successful attach
                                                                    // counts. A failure is counted and its message
                                                                    // stored under the first column value, so two
                                                                    // failures with the same key keep only the last
                                                                    // message.
                                                                    foreach (DataRow drMail in _dtRptExport.Select("EMAIL<>''"))
                                                                    {
                                                                        sAvizo = drMail["AVIZO"].ToString();
                                                                        try
                                                                        {
                                                                            if (CALLAZA_p_Bussiness.m_AddAttachments(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath
                                                                                , _sRptExportFileAvizo + "_" + callaza_i_sSeries + "_" + drMail[0].ToString() + "_" + sAvizo + ".pdf"
                                                                                , out iAttachments))
                                                                            {
                                                                                CALLAZA_p_Bussiness.m_SendEMail(sSubject.Replace("%par1%", sAvizo)
                                                                                    , sBody.Replace("%par1%", sAvizo)
                                                                                    , drMail["NAME_TO"].ToString()
                                                                                    , drMail["EMAIL"].ToString()
                                                                                    , drMail[0].ToString()
                                                                                    , "ContactPerson"
                                                                                    , iAttachments);
                                                                                iSent++;
                                                                            }
                                                                        }
                                                                        catch (Exception exMail)
                                                                        {
                                                                            iFailed++;
                                                                            htErrors[drMail[0].ToString()] = exMail.Message;
                                                                        }
                                                                    }

                                                                    callaza_i_sErrMsg = "";
                                                                    if (iSent > 0)
                                                                    {
                                                                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                            , callaza_i_sFormName
                                                                            , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_10").Replace("%par1%", iSent.ToString());
                                                                    }
                                                                    if (iFailed > 0)
                                                                    {
                                                                        callaza_i_sErrMsg += callaza_i_sErrMsg != "" ? "\r\n" : "";
                                                                        callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                                                            , callaza_i_sFormName
                                                                            , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_11").Replace("%par1%", iFailed.ToString());
                                                                        // At most ten errors are listed; with 12 failures
                                                                        // the message holds ten error lines followed by
                                                                        // "....".
                                                                        int iListed = 0;
                                                                        foreach (DictionaryEntry deError in htErrors)
                                                                        {
                                                                            callaza_i_sErrMsg += "\r\n";
                                                                            callaza_i_sErrMsg = callaza_i_sErrMsg + deError.Key.ToString() + ":" + deError.Value.ToString();
                                                                            iListed++;
                                                                            if (iListed == 10)
                                                                            {
                                                                                callaza_i_sErrMsg += "\r\n";
                                                                                callaza_i_sErrMsg += "....";
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                    // When no attachment succeeded and nothing failed,
                                                                    // the message shown is empty.
                                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                                }
                                                            }
                                                        }
                                                        catch (Exception exAvizo)
                                                        {
                                                            // An error anywhere in the advice block is shown but
                                                            // does not stop the order print or closing of the
                                                            // form.
                                                            callaza_i_sErrMsg = exAvizo.Message;
                                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                                        }
                                                    }
                                                    finally
                                                    {
                                                        // Runs even after errors: releases the advice table
                                                        // and clears the status-bar warning.
                                                        CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(_dtRptExport);
                                                        CALLAZA_p_SboApplication.StatusBar.SetText(""
                                                            , BoMessageTime.bmt_Short
                                                            , BoStatusBarMessageType.smt_None);
                                                    }
                                                }
                                                else
                                                {
                                                    // Without per-partner export, one advice report
                                                    // covers the series with no partner and no export
                                                    // file.
                                                    CALLAZA_m_TlacPlatAviza(callaza_i_sSeries, "", "");
                                                }
                                            }

                                            // The order itself is printed after the advices when
                                            // the parent asked for paper output.
                                            if (callaza_i_bPrPap)
                                            {
                                                CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
                                            }
                                        }

                                        // On failure the inserted rows are undone: a draft series
                                        // is reset with the update template, a new series deleted
                                        // with "0". On success the parent's flag records whether a
                                        // draft was used and the form closes.
                                        if (bRollBack || !bCreated)
                                        {
                                            if (callaza_i_sSeriesPD != "")
                                            {
                                                string sSelect = callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
                                                sSelect = sSelect.Replace("callaza_parameter2", "");
                                                sSelect = sSelect.Replace("callaza_parameter3", "8");
                                                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                                            }
                                            else if (callaza_i_sSeries != "")
                                            {
                                                string sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                                sSelect = sSelect.Replace("callaza_parameter2", "0");
                                                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                                            }
                                        }
                                        else
                                        {
                                            callaza_i_clsFVPLN.CALLAZA_p_ActiveFDPLN = callaza_i_sSeriesPD != "";
                                            CALLAZA_p_SboForm.Close();
                                        }
                                    }
                                    else
                                    {
                                        // The user declined after the rows were inserted, so the
                                        // same cleanup runs and no inserted rows stay behind.
                                        if (callaza_i_sSeriesPD != "")
                                        {
                                            string sSelect = callaza_i_sSelectUpdateBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
                                            sSelect = sSelect.Replace("callaza_parameter2", "");
                                            sSelect = sSelect.Replace("callaza_parameter3", "8");
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                                        }
                                        else if (callaza_i_sSeries != "")
                                        {
                                            string sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                            sSelect = sSelect.Replace("callaza_parameter2", "0");
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;

                    // Draft save always allocates a new series (false). After a yes the parent's
                    // CALLAZA_p_ActiveFDPLN is set true and the form closes whatever
                    // CALLAZA_m_CreateDraft returned; printing needs both a successful draft and
                    // the paper flag. A no deletes the new series with "0".
                    case "CALLAZA_BPDS":
                        if (CALLAZA_m_Test())
                        {
                            if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
                            {
                                if (CALLAZA_m_PrepareDataToBank(false))
                                {
                                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                        , callaza_i_sFormName
                                        , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
                                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg
                                        , 2
                                        , CALLAZA_p_Bussiness.CALLAZA_p_MessageYes
                                        , CALLAZA_p_Bussiness.CALLAZA_p_MessageNo
                                        , "") == 1)
                                    {
                                        if (CALLAZA_p_Bussiness.CALLAZA_m_CreateDraft(callaza_i_sSeries) && callaza_i_bPrPap)
                                        {
                                            CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
                                        }
                                        callaza_i_clsFVPLN.CALLAZA_p_ActiveFDPLN = true;
                                        CALLAZA_p_SboForm.Close();
                                    }
                                    else if (callaza_i_sSeries != "")
                                    {
                                        string sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                                        sSelect = sSelect.Replace("callaza_parameter2", "0");
                                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                                    }
                                }
                            }
                            else
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                        }
                        break;
                    // Discarding a draft deletes the draft series rows with "8" after
                    // confirmation; the form closes only after a yes.
                    case "CALLAZA_BPDC":
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_05");
                        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg
                            , 2
                            , CALLAZA_p_Bussiness.CALLAZA_p_MessageYes
                            , CALLAZA_p_Bussiness.CALLAZA_p_MessageNo
                            , "") == 1)
                        {
                            if (callaza_i_sSeriesPD != "")
                            {
                                string sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeriesPD);
                                sSelect = sSelect.Replace("callaza_parameter2", "8");
                                CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                            }
                            callaza_i_clsFVPLN.CALLAZA_p_ActiveFDPLN = true;
                            CALLAZA_p_SboForm.Close();
                        }
                        break;
                    case "4":
                        CALLAZA_p_SboForm.Close();
                        break;
                    // Ticking all writes "Y" into S_Spr, rebuilds the matrix from the table,
                    // fetches the wrapper again and recomputes the sum. Because the matrix is
                    // rebuilt from the table, only edits already copied by the lost-focus or combo
                    // handlers survive.
                    case "5":
                        if (callaza_i_sboMatrixFakt.RowCount > 0)
                        {
                            CALLAZA_p_SboForm.Freeze(true);

                            int iRowCount = callaza_i_sboMatrixFakt.RowCount;

                            for (int i = 1; i <= iRowCount; i++)
                            {
                                callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = "Y";
                            }

                            CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm
                                , ref callaza_i_sboMatrixFakt
                                , ref callaza_i_dtMatrixFakt
                                , false);
                            callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes.get_Item("CALLAZA_MFakt");
                            Decimal dSum = CALLAZA_m_GetSelectedInvoicesValue();
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm
                                , "CALLAZA_ESumar"
                                , CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dSum.ToString()));

                            CALLAZA_p_SboForm.Freeze(false);
                            CALLAZA_p_SboForm.Update();
                        }
                        break;
                    // Unticking all works the same way, and the sum is set to "0" directly since
                    // no row is selected.
                    case "6":
                        if (callaza_i_sboMatrixFakt.RowCount > 0)
                        {
                            CALLAZA_p_SboForm.Freeze(true);

                            int iRowCount = callaza_i_sboMatrixFakt.RowCount;

                            for (int i = 1; i <= iRowCount; i++)
                            {
                                callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = "N";
                            }

                            CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm
                                , ref callaza_i_sboMatrixFakt
                                , ref callaza_i_dtMatrixFakt
                                , false);
                            callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes.get_Item("CALLAZA_MFakt");
                            CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm
                                , "CALLAZA_ESumar"
                                , "0");

                            CALLAZA_p_SboForm.Freeze(false);
                            CALLAZA_p_SboForm.Update();
                        }
                        break;
                    case "CALLAZA_BSrt":
                        // The flags are reset before the helper opens, so the activate handler
                        // waits for the helper's own answer.
                        callaza_i_bActivatedSRTT = true;
                        callaza_i_bSelectedSRTT = false;
                        callaza_i_bCanceledSRTT = false;
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSRTT", this, true);
                        break;
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                // Only a new series is deleted here; a draft series is left as stored.
                if (callaza_i_sSeriesPD == "" && callaza_i_sSeries != "")
                {
                    string sSelect = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
                    sSelect = sSelect.Replace("callaza_parameter2", "0");
                    CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect);
                }
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Clicking a sortable column header reorders only the matrix; re-reading it into the table
        /// keeps table row i-1 aligned with matrix row i.
        /// </summary>
        protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal
            , out bool BubbleEvent)
        {
            try
            {
                if (_alSortMatrix.Contains(pVal.ColUID))
                {
                    CALLAZA_m_SortMatrix();
                }
            }
            catch
            {
            }
            base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion
        #region Privátní metody classy

        /// <summary>
        /// Nahraje data na formulář
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Reads the parent's filter values and the add-on settings, builds the matrix query
            // from a template by string replacement, fills the DataTable and the matrix,
            // configures columns, and ends in OK mode. An exception shows a message and leaves the
            // form partly set up.
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Number of decimals for totals, stored in callaza_i_sSumDec.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_i_sSumDec);

                string sMet = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CMet"].ToString();
                callaza_i_sMet = sMet;
                // Single quotes are doubled because these values are placed inside quoted SQL
                // literals below.
                String sDatOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDatOd"].ToString().Replace("'", "''");
                String sDatDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDatDo"].ToString().Replace("'", "''");

                String sPomDod = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HDod"].ToString();
                String sDodOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDodOd"].ToString().Replace("'", "''");
                String sDodDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDodDo"].ToString().Replace("'", "''");
                String sDodSku = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CSkup"].ToString();
                String sDodPM = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CDodPM"].ToString();
                // With the supplier filter off, the PM value becomes the literal
                // callaza_parameter(XXX), which later replaces a placeholder in template 21.
                if (sPomDod == "N")
                {
                    sDodPM = "callaza_parameter(XXX)";
                }
                String sPomOdb = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HOdb"].ToString();
                String sOdbOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EOdbOd"].ToString().Replace("'", "''");
                String sOdbDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EOdbDo"].ToString().Replace("'", "''");
                String sOdbSku = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CSkupO"].ToString();
                String sOdbPM = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_COdbPM"].ToString();
                if (sPomOdb == "N")
                {
                    sOdbPM = "callaza_parameter(XXX)";
                }
                bool bPob = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPob"].ToString() == "Y");
                String sPob = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EPob"].ToString();
                String sCasOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_ECasOd"].ToString();
                String sCasDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_ECasDo"].ToString();

                String sMen = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CMen"].ToString();
                String sFltPM = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CFltPM"].ToString();
                String sUcOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CUcOd"].ToString().Replace("'", "''");
                String sUcDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CUcDo"].ToString().Replace("'", "''");
                String sPrj = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CPrj"].ToString();
                String sPrjOd = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CPrjOd"].ToString().Replace("'", "''");
                String sPrjDo = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CPrjDo"].ToString().Replace("'", "''");

                callaza_i_bDle = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HDle"].ToString() == "Y");
                _sZDS = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EZDS"].ToString();
                // A positive shift gets an explicit sign: "5" becomes "+5", used both in the
                // Col8_1 caption and in ADD_DAYS(…,+5). "0", negative values and non-numbers stay
                // unchanged.
                if (CALLAZA_m_ParseInt(_sZDS) > 0 && !_sZDS.StartsWith("+"))
                {
                    _sZDS = "+" + _sZDS;
                }
                callaza_i_sDSpl = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_EDSpl"].ToString();
                callaza_i_bPrPap = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPrPap"].ToString() == "Y");

                callaza_i_bPA = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPA"].ToString() == "Y");
                _bPAS = (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_TAS"].ToString() == "Y");
                _bDlhyVarSym = (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_DVS"].ToString() == "Y");

                callaza_i_sSeriesPD = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_CPD"].ToString();
                // With a draft series only discarding it is possible; without one only saving a
                // draft.
                if (callaza_i_sSeriesPD != "")
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_BPDS").CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items.get_Item("CALLAZA_BPDC").CALLAZA_p_SboItem.Enabled = true;
                    callaza_i_bPNAK = (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HPNAK"].ToString() == "Y");
                }
                else
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_BPDS").CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items.get_Item("CALLAZA_BPDC").CALLAZA_p_SboItem.Enabled = false;
                }
                callaza_i_sOkamzP = callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HOkaP"].ToString();

                String sMena = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;

                // The form data source is filled from template 1 with the payment method and the
                // currency filter.
                string sSelectComboBox = callaza_i_sSelectForm.Replace("callaza_parameter1", sMet);
                sSelectComboBox = sSelectComboBox.Replace("callaza_parameter2", sMen);
                //Nacteni dat
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(sSelectComboBox);
                CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();

                //Predpripravy
                callaza_i_sStr = CALLAZA_p_Items.get_Item("CALLAZA_EStr").CALLAZA_p_ValueConverted;
                // CALLAZA_EStr holds at least two ';'-separated parts, format code then bank code;
                // fewer parts make the index throw into the catch. Example: "M04;0100" gives
                // FormCodeO "M04", BankCode "0100" and the output format "M04O".
                string[] sStr = callaza_i_sStr.Split(new char[] { ';' });
                callaza_i_htStr.Add("FormCodeO", sStr[0]);     //Mandát platby
                callaza_i_htStr.Add("BankCode", sStr[1]);      //Číslo banky platby
                callaza_i_htStr.Add("FormCodeI", "");
                callaza_i_sStrOut = "";
                callaza_i_sStrOut += callaza_i_htStr["FormCodeO"].ToString();
                callaza_i_sStrOut += "O";
                // The currency type of format plus bank: "Z" turns on foreign mode, "G" general
                // mode, anything else domestic mode.
                string sSelect = callaza_i_sSelectCurrType.Replace("callaza_parameter1"
                    , callaza_i_sStrOut);
                sSelect = sSelect.Replace("callaza_parameter2"
                    , callaza_i_htStr["BankCode"].ToString());
                string sCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                callaza_i_htStr.Add("CurrType", sCurrType);
                callaza_i_bZahrMet = (sCurrType == "Z");
                callaza_i_bVseobMet = (sCurrType == "G");

                //Rozlišení Zahraniční, všeobecné
                callaza_i_sboMatrixFakt = (SAPbouiCOM.Matrix)
                    (CALLAZA_p_SboForm.Items.Item("CALLAZA_MFakt").Specific);
                // In foreign mode Col18 gets a different caption from the language resources.
                if (callaza_i_bZahrMet)
                {
                    callaza_i_sboMatrixFakt.Columns.Item("Col18").TitleObject.Caption =
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                        , callaza_i_sFormName
                        , "CALLAZA_m_LoadForm_02");
                }

                //Délka poznámky
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "G02O":
                    case "G03O":
                    case "V01O":
                    case "V02O":
                    case "M01O":
                    case "M03O":
                    case "M02O":
                    case "M04O":
                    case "A01O":
                    case "A02O":
                    case "C01O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C04O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                    case "S04O":
                    case "B01O":
                        _iPoznMaxLength = 35;
                        _bDlhyVarSym = (callaza_i_sStrOut == "M04O" && CALLAZA_p_Bussiness.p_DlhyVarSym);
                        break;
                    case "D01O":
                        _iPoznMaxLength = 20;
                        break;
                    case "P01O":
                        _iPoznMaxLength = 24;
                        break;
                    default:
                        _iPoznMaxLength = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col11").Visible = false;
                        break;
                }

                //Alternativní zdroje dat
                callaza_i_sICPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ICPD"].ToString();
                callaza_i_sICPD = (callaza_i_sICPD == "") ? "-" : callaza_i_sICPD;
                callaza_i_sKS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KS"].ToString();
                callaza_i_sKS = (callaza_i_sKS == "") ? "-" : callaza_i_sKS;
                callaza_i_sSS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SS"].ToString();
                callaza_i_sSS = (callaza_i_sSS == "") ? "-" : callaza_i_sSS;
                // With no note limit the note source is off, so Col20 ends up hidden unless
                // another note source is set.
                if (_iPoznMaxLength > 0)
                {
                    callaza_i_sPozn = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_POZN"].ToString();
                    callaza_i_sPozn = (callaza_i_sPozn == "") ? "-" : callaza_i_sPozn;
                }
                else
                {
                    callaza_i_sPozn = "-";
                }
                String sPZD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PZD"].ToString();
                String sPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_PD"].ToString();
                string sDP = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_DP"].ToString();
                string sJE = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JE"].ToString();
                string sJEX = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_JEX"].ToString();
                string CDPA = "";

                CDPA = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_CDPA"].ToString();
                CDPA = (CDPA == "") ? "-" : CDPA;

                // Journal sources are read only when the JE or JEX setting is "Y"; otherwise all
                // of them are "-".
                if (sJE == "Y" || sJEX == "Y")
                {
                    callaza_i_sKS30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KS30"].ToString();
                    callaza_i_sKS30 = (callaza_i_sKS30 == "") ? "-" : callaza_i_sKS30;
                    callaza_i_sSS30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SS30"].ToString();
                    callaza_i_sSS30 = (callaza_i_sSS30 == "") ? "-" : callaza_i_sSS30;
                    if (_iPoznMaxLength > 0)
                    {
                        callaza_i_sPozn30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_POZN30"].ToString();
                        callaza_i_sPozn30 = (callaza_i_sPozn30 == "") ? "-" : callaza_i_sPozn30;
                    }
                    else
                    {
                        callaza_i_sPozn30 = "-";
                    }
                    callaza_i_sKB30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KB30"].ToString();
                    callaza_i_sKB30 = (callaza_i_sKB30 == "") ? "-" : callaza_i_sKB30;
                    callaza_i_sAC30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_AC30"].ToString();
                    callaza_i_sAC30 = (callaza_i_sAC30 == "") ? "-" : callaza_i_sAC30;
                    callaza_i_sIB30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IB30"].ToString();
                    callaza_i_sIB30 = (callaza_i_sIB30 == "") ? "-" : callaza_i_sIB30;
                    callaza_i_sBP30 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_BP30"].ToString();
                    callaza_i_sBP30 = (callaza_i_sBP30 == "") ? "-" : callaza_i_sBP30;
                }
                else
                {
                    callaza_i_sKS30 = "-";
                    callaza_i_sSS30 = "-";
                    callaza_i_sPozn30 = "-";
                    callaza_i_sKB30 = "-";
                    callaza_i_sAC30 = "-";
                    callaza_i_sIB30 = "-";
                    callaza_i_sBP30 = "-";
                }
                // DP sources follow the same rule under setting U_WELRILIO_DP.
                if (sDP == "Y")
                {
                    callaza_i_sKS24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KS24"].ToString();
                    callaza_i_sKS24 = (callaza_i_sKS24 == "") ? "-" : callaza_i_sKS24;
                    callaza_i_sSS24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_SS24"].ToString();
                    callaza_i_sSS24 = (callaza_i_sSS24 == "") ? "-" : callaza_i_sSS24;
                    if (_iPoznMaxLength > 0)
                    {
                        callaza_i_sPozn24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_POZN24"].ToString();
                        callaza_i_sPozn24 = (callaza_i_sPozn24 == "") ? "-" : callaza_i_sPozn24;
                    }
                    else
                    {
                        callaza_i_sPozn24 = "-";
                    }
                    callaza_i_sKB24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KB24"].ToString();
                    callaza_i_sKB24 = (callaza_i_sKB24 == "") ? "-" : callaza_i_sKB24;
                    callaza_i_sAC24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_AC24"].ToString();
                    callaza_i_sAC24 = (callaza_i_sAC24 == "") ? "-" : callaza_i_sAC24;
                    callaza_i_sIB24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IB24"].ToString();
                    callaza_i_sIB24 = (callaza_i_sIB24 == "") ? "-" : callaza_i_sIB24;
                    callaza_i_sBP24 = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_BP24"].ToString();
                    callaza_i_sBP24 = (callaza_i_sBP24 == "") ? "-" : callaza_i_sBP24;
                }
                else
                {
                    callaza_i_sKS24 = "-";
                    callaza_i_sSS24 = "-";
                    callaza_i_sPozn24 = "-";
                    callaza_i_sKB24 = "-";
                    callaza_i_sAC24 = "-";
                    callaza_i_sIB24 = "-";
                    callaza_i_sBP24 = "-";
                }
                // Bank-field sources for ordinary documents follow the same rule under setting
                // U_WELRILIO_PD.
                if (sPD == "Y")
                {
                    callaza_i_sKBPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_KBPD"].ToString();
                    callaza_i_sKBPD = (callaza_i_sKBPD == "") ? "-" : callaza_i_sKBPD;
                    callaza_i_sACPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ACPD"].ToString();
                    callaza_i_sACPD = (callaza_i_sACPD == "") ? "-" : callaza_i_sACPD;
                    callaza_i_sIBPD = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_IBPD"].ToString();
                    callaza_i_sIBPD = (callaza_i_sIBPD == "") ? "-" : callaza_i_sIBPD;
                }
                else
                {
                    callaza_i_sKBPD = "-";
                    callaza_i_sACPD = "-";
                    callaza_i_sIBPD = "-";
                }

                //Sorting
                _sboCSrt = (ComboBox)(CALLAZA_p_SboForm.Items.Item("CALLAZA_CSrt").Specific);
                _sboCSrt.ExpandType = BoExpandType.et_ValueOnly;

                // Returns the ORDER BY text of the default saved sort and selects it in the combo.
                string sOrderClause = m_SortTableManage(true);

                //Načtení matrixu
                if (callaza_i_sSeriesPD != "")
                {
                    if (!callaza_i_bPNAK)
                    {
                        sSelect = callaza_i_sSelectMatrixPD_N.Replace("callaza_parameter0", callaza_i_sSeriesPD);
                    }
                    else
                    {
                        sSelect = callaza_i_sSelectMatrixPD.Replace("callaza_parameter0", callaza_i_sSeriesPD);
                    }
                    sSelect = sSelect.Replace("callaza_parameter1", sMena);
                    sSelect = sSelect.Replace("callaza_parameterA", "-1");
                    if (callaza_i_sICPD == "-")
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = false;
                    }
                    else
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 60;
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = true;
                    }
                    if (callaza_i_sKS == "-" && callaza_i_sKS30 == "-" && callaza_i_sKS24 == "-")
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = false;
                    }
                    else
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 40;
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = true;
                    }
                    if (callaza_i_sSS == "-" && callaza_i_sSS30 == "-" && callaza_i_sSS24 == "-")
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = false;
                    }
                    else
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 60;
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = true;
                    }
                    if (callaza_i_sPozn == "-" && callaza_i_sPozn30 == "-" && callaza_i_sPozn24 == "-")
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = false;
                    }
                    else
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 80;
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = true;
                    }
                }
                else
                {
                    // New-selection path: the template depends on CALLAZA_CFltPM; "N" also needs
                    // the payment method, "D" the supplier and customer PM values, anything else
                    // only the currency.
                    switch (sFltPM)
                    {
                        case "N":
                            sSelect = callaza_i_sSelectMatrixPM.Replace("callaza_parameter1", sMena);
                            sSelect = sSelect.Replace("callaza_parameter3", sMet);
                            break;
                        case "D":
                            sSelect = callaza_i_sSelectMatrixPMD.Replace("callaza_parameter1", sMena);
                            sSelect = sSelect.Replace("callaza_parameter(PMDD)", sDodPM);
                            sSelect = sSelect.Replace("callaza_parameter(PMDO)", sOdbPM);
                            break;
                        default:
                            sSelect = callaza_i_sSelectMatrixBPM.Replace("callaza_parameter1", sMena);
                            break;
                    }
                    sSelect = sSelect.Replace("callaza_parameterPRJ", sPrj);
                    // Each optional column is either injected as an extra SELECT item ending with
                    // a comma or its placeholder removed; the other branch's placeholder gets ''
                    // AS the same alias, so all query branches return the same columns.
                    if (callaza_i_sICPD == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameter6", "");
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = false;
                        sSelect = sSelect.Replace("callaza_parameterB", "");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameter6", "TO_VARCHAR(T0.\"" + callaza_i_sICPD + "\") AS \"S_ICPD\",");
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Width = 60;
                        callaza_i_sboMatrixFakt.Columns.Item("Col17").Editable = true;
                        sSelect = sSelect.Replace("callaza_parameterB", "'' AS \"S_ICPD\",");
                    }
                    if (callaza_i_sKS == "-" && callaza_i_sKS30 == "-" && callaza_i_sKS24 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameter7", "");
                        sSelect = sSelect.Replace("callaza_parameterC", "");
                        sSelect = sSelect.Replace("callaza_parameterR", "");
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = false;
                    }
                    else
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Width = 40;
                        callaza_i_sboMatrixFakt.Columns.Item("Col18").Editable = true;
                        // Blank constant symbols get a default in SQL: '120' in foreign mode,
                        // otherwise '0308' when DocType is 'S' and '0008' else; the journal and DP
                        // branches use '0308' outside foreign mode.
                        if (callaza_i_sKS != "-")
                        {
                            //Rozlišeni Zahraniční, všeobecné
                            if (callaza_i_bZahrMet)
                            {
                                sSelect = sSelect.Replace("callaza_parameter7", "CASE WHEN T0.\"" + callaza_i_sKS + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sKS + "\")='' THEN '120' ELSE TO_VARCHAR(T0.\"" + callaza_i_sKS + "\") END AS \"S_KS\",");
                            }
                            else
                            {
                                sSelect = sSelect.Replace("callaza_parameter7", "CASE WHEN T0.\"" + callaza_i_sKS + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sKS + "\")='' THEN CASE \"DocType\" WHEN 'S' THEN '0308' ELSE '0008' END ELSE TO_VARCHAR(T0.\"" + callaza_i_sKS + "\") END AS \"S_KS\",");
                            }
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameter7", "'' AS \"S_KS\",");
                        }
                        if (callaza_i_sKS30 != "-")
                        {
                            //Rozlišeni Zahraniční, všeobecné
                            if (callaza_i_bZahrMet)
                            {
                                sSelect = sSelect.Replace("callaza_parameterC", "CASE WHEN T01.\"" + callaza_i_sKS30 + "\" IS NULL OR TO_VARCHAR(T01.\"" + callaza_i_sKS30 + "\")='' THEN '120' ELSE TO_VARCHAR(T01.\"" + callaza_i_sKS30 + "\") END AS \"S_KS\",");
                            }
                            else
                            {
                                sSelect = sSelect.Replace("callaza_parameterC", "CASE WHEN T01.\"" + callaza_i_sKS30 + "\" IS NULL OR TO_VARCHAR(T01.\"" + callaza_i_sKS30 + "\")='' THEN '0308' ELSE TO_VARCHAR(T01.\"" + callaza_i_sKS30 + "\") END AS \"S_KS\",");
                            }
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameterC", "'' AS \"S_KS\",");
                        }
                        if (callaza_i_sKS24 != "-")
                        {
                            //Rozlišeni Zahraniční, všeobecné
                            if (callaza_i_bZahrMet)
                            {
                                sSelect = sSelect.Replace("callaza_parameterR", "CASE WHEN T0.\"" + callaza_i_sKS24 + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sKS24 + "\")='' THEN '120' ELSE TO_VARCHAR(T0.\"" + callaza_i_sKS24 + "\") END AS \"S_KS\",");
                            }
                            else
                            {
                                sSelect = sSelect.Replace("callaza_parameterR", "CASE WHEN T0.\"" + callaza_i_sKS24 + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sKS24 + "\")='' THEN '0308' ELSE TO_VARCHAR(T0.\"" + callaza_i_sKS24 + "\") END AS \"S_KS\",");
                            }
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameterR", "'' AS \"S_KS\",");
                        }
                    }
                    if (callaza_i_sSS == "-" && callaza_i_sSS30 == "-" && callaza_i_sSS24 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameter8", "");
                        sSelect = sSelect.Replace("callaza_parameterD", "");
                        sSelect = sSelect.Replace("callaza_parameterS", "");
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = false;
                    }
                    else
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Width = 60;
                        callaza_i_sboMatrixFakt.Columns.Item("Col19").Editable = true;
                        if (callaza_i_sSS != "-")
                        {
                            // Blank specific symbols default to ten zeros in every branch.
                            sSelect = sSelect.Replace("callaza_parameter8", "CASE WHEN T0.\"" + callaza_i_sSS + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sSS + "\")='' THEN '0000000000' ELSE TO_VARCHAR(T0.\"" + callaza_i_sSS + "\") END AS \"S_SS\",");
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameter8", "'' AS \"S_SS\",");
                        }
                        if (callaza_i_sSS30 != "-")
                        {
                            sSelect = sSelect.Replace("callaza_parameterD", "CASE WHEN T01.\"" + callaza_i_sSS30 + "\" IS NULL OR TO_VARCHAR(T01.\"" + callaza_i_sSS30 + "\")='' THEN '0000000000' ELSE TO_VARCHAR(T01.\"" + callaza_i_sSS30 + "\") END AS \"S_SS\",");
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameterD", "'' AS \"S_SS\",");
                        }
                        if (callaza_i_sSS24 != "-")
                        {
                            sSelect = sSelect.Replace("callaza_parameterS", "CASE WHEN T0.\"" + callaza_i_sSS24 + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sSS24 + "\")='' THEN '0000000000' ELSE TO_VARCHAR(T0.\"" + callaza_i_sSS24 + "\") END AS \"S_SS\",");
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameterS", "'' AS \"S_SS\",");
                        }
                    }
                    if (callaza_i_sPozn == "-" && callaza_i_sPozn30 == "-" && callaza_i_sPozn24 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterG", "");
                        sSelect = sSelect.Replace("callaza_parameterH", "");
                        sSelect = sSelect.Replace("callaza_parameterT", "");
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 0;
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = false;
                    }
                    else
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Width = 80;
                        callaza_i_sboMatrixFakt.Columns.Item("Col20").Editable = true;
                        if (callaza_i_sPozn != "-")
                        {
                            sSelect = sSelect.Replace("callaza_parameterG", "CASE WHEN T0.\"" + callaza_i_sPozn + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sPozn + "\")='' THEN '' ELSE TO_VARCHAR(T0.\"" + callaza_i_sPozn + "\") END AS \"S_Pozn\",");
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameterG", "'' AS \"S_Pozn\",");
                        }
                        if (callaza_i_sPozn30 != "-")
                        {
                            sSelect = sSelect.Replace("callaza_parameterH", "CASE WHEN T01.\"" + callaza_i_sPozn30 + "\" IS NULL OR TO_VARCHAR(T01.\"" + callaza_i_sPozn30 + "\")='' THEN '' ELSE TO_VARCHAR(T01.\"" + callaza_i_sPozn30 + "\") END AS \"S_Pozn\",");
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameterH", "'' AS \"S_Pozn\",");
                        }
                        if (callaza_i_sPozn24 != "-")
                        {
                            sSelect = sSelect.Replace("callaza_parameterT", "CASE WHEN T0.\"" + callaza_i_sPozn24 + "\" IS NULL OR TO_VARCHAR(T0.\"" + callaza_i_sPozn24 + "\")='' THEN '' ELSE TO_VARCHAR(T0.\"" + callaza_i_sPozn24 + "\") END AS \"S_Pozn\",");
                        }
                        else
                        {
                            sSelect = sSelect.Replace("callaza_parameterT", "'' AS \"S_Pozn\",");
                        }
                    }
                    // Bank code, account, IBAN and payment block for journal rows: with a source
                    // column set, its non-empty value wins over the partner defaults on JE rows,
                    // while JX rows use only that column. Without it JE rows take the partner
                    // fields and JX rows get ''. The bank code is BankCode||'|'||BankCountr, the
                    // shape the Col5 check in CALLAZA_m_MarkEnabled expects.
                    if (callaza_i_sKB30 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterM_JE", "T1.\"BankCode\"||'|'||T1.\"BankCountr\"");
                        sSelect = sSelect.Replace("callaza_parameterM_JX", "''");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterM_JE", "CASE WHEN IFNULL(T01.\"" + callaza_i_sKB30 + "\",'')!='' THEN IFNULL(T01.\"" + callaza_i_sKB30 + "\",'') ELSE T1.\"BankCode\"||'|'||T1.\"BankCountr\" END");
                        sSelect = sSelect.Replace("callaza_parameterM_JX", "IFNULL(T01.\"" + callaza_i_sKB30 + "\",'')");
                    }
                    if (callaza_i_sAC30 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterN_JE", "T1.\"DflAccount\"");
                        sSelect = sSelect.Replace("callaza_parameterN_JX", "''");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterN_JE", "CASE WHEN IFNULL(T01.\"" + callaza_i_sAC30 + "\",'')!='' THEN IFNULL(T01.\"" + callaza_i_sAC30 + "\",'') ELSE T1.\"DflAccount\" END");
                        sSelect = sSelect.Replace("callaza_parameterN_JX", "IFNULL(T01.\"" + callaza_i_sAC30 + "\",'')");
                    }
                    if (callaza_i_sIB30 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterO_JE", "T1.\"DflIBAN\"");
                        sSelect = sSelect.Replace("callaza_parameterO_JX", "''");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterO_JE", "CASE WHEN IFNULL(T01.\"" + callaza_i_sIB30 + "\",'')!='' THEN IFNULL(T01.\"" + callaza_i_sIB30 + "\",'') ELSE T1.\"DflIBAN\" END");
                        sSelect = sSelect.Replace("callaza_parameterO_JX", "IFNULL(T01.\"" + callaza_i_sIB30 + "\",'')");
                    }
                    // The payment block comes from PayBlock unless BP30 names a column, whose
                    // value is upper-cased with 'N' for null.
                    if (callaza_i_sBP30 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterP_JE", "T01.\"PayBlock\"");
                        sSelect = sSelect.Replace("callaza_parameterP_JX", "T01.\"PayBlock\"");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterP_JE", "UPPER(IFNULL(T01.\"" + callaza_i_sBP30 + "\",'N'))");
                        sSelect = sSelect.Replace("callaza_parameterP_JX", "UPPER(IFNULL(T01.\"" + callaza_i_sBP30 + "\",'N'))");
                    }
                    // DP and PD rows follow the same fallback with T0 columns; without BP24, DP
                    // rows get 'N' as payment block.
                    if (callaza_i_sKB24 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterM_DP", "T1.\"BankCode\"||'|'||T1.\"BankCountr\"");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterM_DP", "CASE WHEN IFNULL(T0.\"" + callaza_i_sKB24 + "\",'')!='' THEN IFNULL(T0.\"" + callaza_i_sKB24 + "\",'') ELSE T1.\"BankCode\"||'|'||T1.\"BankCountr\" END");
                    }
                    if (callaza_i_sAC24 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterN_DP", "T1.\"DflAccount\"");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterN_DP", "CASE WHEN IFNULL(T0.\"" + callaza_i_sAC24 + "\",'')!='' THEN IFNULL(T0.\"" + callaza_i_sAC24 + "\",'') ELSE T1.\"DflAccount\" END");
                    }
                    if (callaza_i_sIB24 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterO_DP", "T1.\"DflIBAN\"");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterO_DP", "CASE WHEN IFNULL(T0.\"" + callaza_i_sIB24 + "\",'')!='' THEN IFNULL(T0.\"" + callaza_i_sIB24 + "\",'') ELSE T1.\"DflIBAN\" END");
                    }
                    if (callaza_i_sBP24 == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterP_DP", "'N'");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterP_DP", "UPPER(IFNULL(T0.\"" + callaza_i_sBP24 + "\",'N'))");
                    }
                    if (callaza_i_sKBPD == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterM_PD", "T1.\"BankCode\"||'|'||T1.\"BankCountr\"");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterM_PD", "CASE WHEN IFNULL(T0.\"" + callaza_i_sKBPD
                            + "\",'')!='' THEN IFNULL(T0.\"" + callaza_i_sKBPD + "\",'') ELSE T1.\"BankCode\"||'|'||T1.\"BankCountr\" END");
                    }
                    if (callaza_i_sACPD == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterN_PD", "T1.\"DflAccount\"");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterN_PD", "CASE WHEN IFNULL(T0.\"" + callaza_i_sACPD
                            + "\",'')!='' THEN IFNULL(T0.\"" + callaza_i_sACPD + "\",'') ELSE T1.\"DflAccount\" END");
                    }
                    if (callaza_i_sIBPD == "-")
                    {
                        sSelect = sSelect.Replace("callaza_parameterO_PD", "T1.\"DflIBAN\"");
                    }
                    else
                    {
                        sSelect = sSelect.Replace("callaza_parameterO_PD", "CASE WHEN IFNULL(T0.\"" + callaza_i_sIBPD
                            + "\",'')!='' THEN IFNULL(T0.\"" + callaza_i_sIBPD + "\",'') ELSE T1.\"DflIBAN\" END");
                    }
                }

                // The CDPA column value, or '' when no column is configured.
                if (CDPA == "-")
                {
                    sSelect = sSelect.Replace("callaza_CDPAparameter", "''");
                }
                else
                {
                    sSelect = sSelect.Replace("callaza_CDPAparameter", "TO_VARCHAR(T0.\"" + CDPA + "\")");
                }

                // The instant-payment flag goes in as the raw HOkaP value, then the currency
                // filter and the output format code.
                sSelect = sSelect.Replace("callaza_InstPparameter", callaza_i_sOkamzP);
                sSelect = sSelect.Replace("callaza_parameter2", sMen);
                sSelect = sSelect.Replace("callaza_parameter4", callaza_i_sStrOut);

                // Col8_1 shows Col8's caption with the shift appended, for example "…+5"; it is
                // hidden when dates are not shifted or the shift is "0".
                callaza_i_sboMatrixFakt.Columns.Item("Col8_1").TitleObject.Caption = callaza_i_sboMatrixFakt.Columns.Item("Col8").TitleObject.Caption + _sZDS;
                if (!callaza_i_bDle || _sZDS == "0")
                {
                    callaza_i_sboMatrixFakt.Columns.Item("Col8_1").Visible = false;
                }

                // With bDle the payment date is the due date plus _sZDS days but never before
                // today, as YYYYMMDD text. Example with "+5": a due date three days ago gives two
                // days ahead; ten days ago gives today. Without bDle every row gets the fixed date
                // callaza_i_sDSpl.
                if (callaza_i_bDle)
                {
                    sSelect = sSelect.Replace("callaza_parameter5", "CASE WHEN TO_VARCHAR(ADD_DAYS(T0.\"DocDueDate\"," + _sZDS + "),'YYYYMMDD')<=TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') THEN TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') ELSE TO_VARCHAR(ADD_DAYS(T0.\"DocDueDate\"," + _sZDS + "),'YYYYMMDD') END");
                    sSelect = sSelect.Replace("callaza_parameterW", "CASE WHEN TO_VARCHAR(ADD_DAYS(T06.\"DueDate\"," + _sZDS + "),'YYYYMMDD')<=TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') THEN TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') ELSE TO_VARCHAR(ADD_DAYS(T06.\"DueDate\"," + _sZDS + "),'YYYYMMDD') END");
                    sSelect = sSelect.Replace("callaza_parameterY", "CASE WHEN TO_VARCHAR(ADD_DAYS(T01.\"DueDate\"," + _sZDS + "),'YYYYMMDD')<=TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') THEN TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') ELSE TO_VARCHAR(ADD_DAYS(T01.\"DueDate\"," + _sZDS + "),'YYYYMMDD') END");
                }
                else
                {
                    sSelect = sSelect.Replace("callaza_parameter5", "'" + callaza_i_sDSpl + "'");
                    sSelect = sSelect.Replace("callaza_parameterW", "'" + callaza_i_sDSpl + "'");
                    sSelect = sSelect.Replace("callaza_parameterY", "'" + callaza_i_sDSpl + "'");
                }
                // These four placeholders always get the shifted expression, whatever bDle is.
                sSelect = sSelect.Replace("callaza_parameter(5)", "CASE WHEN TO_VARCHAR(ADD_DAYS(\"DocDueDate\"," + _sZDS + "),'YYYYMMDD')<=TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') THEN TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') ELSE TO_VARCHAR(ADD_DAYS(\"DocDueDate\"," + _sZDS + "),'YYYYMMDD') END");
                sSelect = sSelect.Replace("callaza_parameter(W)", "CASE WHEN TO_VARCHAR(ADD_DAYS(\"DueDate\"," + _sZDS + "),'YYYYMMDD')<=TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') THEN TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') ELSE TO_VARCHAR(ADD_DAYS(\"DueDate\"," + _sZDS + "),'YYYYMMDD') END");

                sSelect = sSelect.Replace("callaza_parameter(51)", "CASE WHEN TO_VARCHAR(ADD_DAYS(T0.\"DocDueDate\"," + _sZDS + "),'YYYYMMDD')<=TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') THEN TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') ELSE TO_VARCHAR(ADD_DAYS(T0.\"DocDueDate\"," + _sZDS + "),'YYYYMMDD') END");
                sSelect = sSelect.Replace("callaza_parameter(W1)", "CASE WHEN TO_VARCHAR(ADD_DAYS(T6.\"DueDate\"," + _sZDS + "),'YYYYMMDD')<=TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') THEN TO_VARCHAR(CURRENT_DATE,'YYYYMMDD') ELSE TO_VARCHAR(ADD_DAYS(T6.\"DueDate\"," + _sZDS + "),'YYYYMMDD') END");

                // The fee column Col11 is visible only for the second group, whose valid values
                // come from template 91 completed with the format code; formats in neither list
                // keep the visibility set earlier.
                SAPbouiCOM.Column sboColumn = callaza_i_sboMatrixFakt.Columns.Item("Col11");
                switch (callaza_i_sStrOut)
                {
                    case "K01O":
                    case "G01O":
                    case "V01O":
                    case "M01O":
                    case "M03O":
                    case "A01O":
                    case "C01O":
                    case "D01O":
                    case "C04O":
                    case "P01O":
                        sboColumn.Visible = false;
                        break;
                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "M02O":
                    case "M04O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                    case "A02O":
                    case "S04O":
                    case "B01O":
                    case "M05O":
                        sboColumn.Visible = true;
                        string sSelect1 = callaza_i_sSelectVV_Charges.Replace("callaza_parameter", callaza_i_sStrOut);
                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col11", sSelect1, false);
                        break;
                }

                // The instant-payment check box Col26 is shown and editable only for this format
                // when payments are not grouped; CALLAZA_m_PrepareDataToBank reads it only when it
                // is editable.
                sboColumn = callaza_i_sboMatrixFakt.Columns.Item("Col26");
                if (callaza_i_sStrOut == "doplnitKonkretne"
                    && callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HGrp"].ToString() != "Y")
                {
                    sboColumn.Visible = true;
                    sboColumn.Editable = true;
                }

                //Rozlišení Zahraniční, všeobecné
                callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Visible = !callaza_i_bZahrMet && !callaza_i_bVseobMet;
                callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible = !callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Visible;


                // Every appended fragment ends with " AND", and the last one is cut off before
                // ORDER BY, so even with no filters the query stays valid.
                sSelect = sSelect + " AND";
                // Filters apply only to a new selection; a draft series' rows are taken as stored.
                if (callaza_i_sSeriesPD == "")
                {
                    //Interval datumu splatnosti
                    if (sDatOd != "" && sDatDo != "")
                    {
                        // The due-date range compares S_Spl with the given bounds, open on a
                        // missing side.
                        sSelect = sSelect + " \"S_Spl\">='" + sDatOd + "' AND \"S_Spl\"<='" + sDatDo + "'";
                        sSelect = sSelect + " AND";
                    }
                    else if (sDatOd != "" && sDatDo == "")
                    {
                        sSelect = sSelect + " \"S_Spl\">='" + sDatOd + "'";
                        sSelect = sSelect + " AND";
                    }
                    else if (sDatOd == "" && sDatDo != "")
                    {
                        sSelect = sSelect + " \"S_Spl\"<='" + sDatDo + "'";
                        sSelect = sSelect + " AND";
                    }

                    //Filtrování podle skupiny dodavatelů
                    String sFilDod = "";
                    // Supplier part: with the flag on, CardType 'S' plus an optional code range
                    // and group list; with it off, CardType '-', so the placeholder never becomes
                    // 1=1.
                    if (sPomDod == "Y")
                    {
                        if (sDodOd != "" && sDodDo != "")
                        {
                            sFilDod = "T1.\"CardType\"='S' AND T1.\"CardCode\">=N'" + sDodOd + "' AND T1.\"CardCode\"<=N'" + sDodDo + "'";
                        }
                        else if (sDodOd != "" && sDodDo == "")
                        {
                            sFilDod = "T1.\"CardType\"='S' AND T1.\"CardCode\">=N'" + sDodOd + "'";
                        }
                        else if (sDodOd == "" && sDodDo != "")
                        {
                            sFilDod = "T1.\"CardType\"='S' AND T1.\"CardCode\"<=N'" + sDodDo + "'";
                        }
                        else
                        {
                            sFilDod = "T1.\"CardType\"='S'";
                        }
                        if (sDodSku != "")
                        {
                            if (sFilDod != "")
                            {
                                sFilDod = sFilDod + " AND T1.\"GroupCode\" IN (" + sDodSku + ")";
                            }
                            else
                            {
                                sFilDod = "T1.\"GroupCode\" IN (" + sDodSku + ")";
                            }
                        }
                    }
                    else
                    {
                        sFilDod = "T1.\"CardType\"='-'";
                    }

                    sSelect = sSelect.Replace("callaza_parameterI", (sFilDod == "") ? "1=1" : sFilDod);

                    //Filtrování podle skupiny odběratelů
                    String sFilOdb = "";
                    if (sPomOdb == "Y")
                    {
                        // The customer part is built only when the PD, DP or JE setting is on;
                        // otherwise it stays empty and its placeholder becomes 1=1.
                        if (sPD == "Y" || sDP == "Y" || sJE == "Y")
                        {
                            if (sOdbOd != "" && sOdbDo != "")
                            {
                                sFilOdb = "T1.\"CardType\"='C' AND T1.\"CardCode\">=N'" + sOdbOd + "' AND T1.\"CardCode\"<=N'" + sOdbDo + "'";
                            }
                            else if (sOdbOd != "" && sOdbDo == "")
                            {
                                sFilOdb = "T1.\"CardType\"='C' AND T1.\"CardCode\">=N'" + sOdbOd + "'";
                            }
                            else if (sOdbOd == "" && sOdbDo != "")
                            {
                                sFilOdb = "T1.\"CardType\"='C' AND T1.\"CardCode\"<=N'" + sOdbDo + "'";
                            }
                            else
                            {
                                sFilOdb = "T1.\"CardType\"='C'";
                            }
                            if (sOdbSku != "")
                            {
                                if (sFilOdb != "")
                                {
                                    sFilOdb = sFilOdb + " AND T1.\"GroupCode\" IN (" + sOdbSku + ")";
                                }
                                else
                                {
                                    sFilOdb = "T1.\"GroupCode\" IN (" + sOdbSku + ")";
                                }
                            }
                        }
                    }
                    else
                    {
                        sFilOdb = "T1.\"CardType\"='-'";
                    }

                    sSelect = sSelect.Replace("callaza_parameterJ", (sFilOdb == "") ? "1=1" : sFilOdb);

                    //Sjednocení Zavazky+Pohledavky+InterniDoklady
                    String sFilZav = "";
                    // Placeholder K gets the OR of both parts when both exist, otherwise whichever
                    // part exists, or 1=1.
                    if (sFilDod != "" && sFilOdb != "")
                    {
                        sFilZav = "((" + sFilDod + ") OR (" + sFilOdb + "))";
                    }
                    else if (sFilDod != "" && sFilOdb == "")
                    {
                        sFilZav = sFilDod;
                    }
                    else if (sFilDod == "" && sFilOdb != "")
                    {
                        sFilZav = sFilOdb;
                    }
                    sSelect = sSelect.Replace("callaza_parameterK", (sFilZav == "") ? "1=1" : sFilZav);

                    //Pobočka
                    string sFilPob = "1=1";
                    string sMultiplePlacesSelected = "N";
                    // Branch filter: BPLId in the chosen list with flag "Y"; otherwise 1=1 and
                    // "N".
                    if (bPob)
                    {
                        sFilPob = "\"BPLId\" IN (" + sPob + ")";
                        sMultiplePlacesSelected = "Y";
                    }
                    sSelect = sSelect.Replace("callaza_parameterU", sFilPob);
                    sSelect = sSelect.Replace("callaza_parameterV", sMultiplePlacesSelected);

                    //Dodatkové konstanty
                    sSelect = sSelect + " \"S_CastUhr\">=" + CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(sCasOd).ToString() + " AND \"S_CastUhr\"<=" + CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(sCasDo).ToString();
                    sSelect = sSelect + " AND";

                    //Interval obched.partnera
                    if (sUcOd != "" && sUcDo != "")
                    {
                        // JX- rows are exempt from the account range, so journal rows pass
                        // whatever range is chosen.
                        sSelect = sSelect + " ((\"DebPayAcct\">=N'" + sUcOd + "' AND \"DebPayAcct\"<=N'" + sUcDo + "') OR SUBSTRING(\"S_Inter\",1,3)='JX-')";
                        sSelect = sSelect + " AND";
                    }
                    else if (sUcOd != "" && sUcDo == "")
                    {
                        sSelect = sSelect + " ((\"DebPayAcct\">=N'" + sUcOd + "') OR SUBSTRING(\"S_Inter\",1,3)='JX-')";
                        sSelect = sSelect + " AND";
                    }
                    else if (sUcOd == "" && sUcDo != "")
                    {
                        sSelect = sSelect + " ((\"DebPayAcct\"<=N'" + sUcDo + "') OR SUBSTRING(\"S_Inter\",1,3)='JX-')";
                        sSelect = sSelect + " AND";
                    }

                    //Interval projektu
                    if (sPrj == "P")
                    {
                        // The project column is ProjectCod when CALLAZA_CPrj is "P", otherwise
                        // Project.
                        if (sPrjOd != "" && sPrjDo != "")
                        {
                            sSelect = sSelect + " \"ProjectCod\">=N'" + sPrjOd + "' AND \"ProjectCod\"<=N'" + sPrjDo + "'";
                            sSelect = sSelect + " AND";
                        }
                        else if (sPrjOd != "" && sPrjDo == "")
                        {
                            sSelect = sSelect + " \"ProjectCod\">=N'" + sPrjOd + "'";
                            sSelect = sSelect + " AND";
                        }
                        else if (sPrjOd == "" && sPrjDo != "")
                        {
                            sSelect = sSelect + " \"ProjectCod\"<=N'" + sPrjDo + "'";
                            sSelect = sSelect + " AND";
                        }
                    }
                    else
                    {
                        if (sPrjOd != "" && sPrjDo != "")
                        {
                            sSelect = sSelect + " \"Project\">=N'" + sPrjOd + "' AND \"Project\"<=N'" + sPrjDo + "'";
                            sSelect = sSelect + " AND";
                        }
                        else if (sPrjOd != "" && sPrjDo == "")
                        {
                            sSelect = sSelect + " \"Project\">=N'" + sPrjOd + "'";
                            sSelect = sSelect + " AND";
                        }
                        else if (sPrjOd == "" && sPrjDo != "")
                        {
                            sSelect = sSelect + " \"Project\"<=N'" + sPrjDo + "'";
                            sSelect = sSelect + " AND";
                        }
                    }
                }

                //Define the collumn.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCReq != "SK")
                {
                    // Col22 stays visible only when CALLAZA_p_CLCReq is "SK".
                    callaza_i_sboMatrixFakt.Columns.Item("Col22").Visible = false;
                }

                // Document-kind switches: an enabled kind gets its code and a disabled one a value
                // the template compares against ("X", "'X'" or "XX").
                sSelect = sSelect.Replace("callaza_parameter9", ((sPZD == "Y") ? "O" : "X"));
                sSelect = sSelect.Replace("callaza_parameterL", ((sPD == "Y") ? "O" : "X"));
                sSelect = sSelect.Replace("callaza_parameterQ", ((sDP == "Y") ? "'C','S'" : "'X'"));
                sSelect = sSelect.Replace("callaza_parameterE", ((sJE == "Y") ? "30" : "XX"));
                sSelect = sSelect.Replace("callaza_parameterF", ((sJEX == "Y") ? "30" : "XX"));
                sSelect = sSelect.Replace("callaza_parameterA", "-1");

                // Removes the trailing " AND" (four characters) before the ORDER BY clause is
                // appended.
                sSelect = sSelect.Substring(0, sSelect.Length - 4);
                sSelect = sSelect + " ORDER BY " + sOrderClause;

                //Sort columns list
                foreach (SAPbouiCOM.Column oColumn in callaza_i_sboMatrixFakt.Columns)
                {
                    if (oColumn.TitleObject.Sortable)
                    {
                        _alSortMatrix.Add(oColumn.UniqueID);
                    }
                }

                try
                {
                    // The final query is written to PLPR_<yyyyMMddHHmmss>.log in the logs
                    // directory; a failure only shows a message and loading goes on.
                    string sFileName = "PLPR_"
                        + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
                    StreamWriter f = new StreamWriter(CALLAZA_p_AddOn.CALLAZA_p_LogsDirectoryPath
                        + sFileName, false, System.Text.Encoding.Default);
                    f.WriteLine(sSelect);
                    f.Flush(); f.Close();
                    f.Dispose();
                }
                catch (Exception e)
                {
                    CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                }

                // With the marker callaza_parameter## at a position above 0, quotes are doubled, a
                // ")" is appended and the query is put into template 14, which returns a table
                // name. Rows are read from that table when a name comes back; otherwise sSelect
                // runs as it now stands.
                if (sSelect.IndexOf("callaza_parameter##") > 0)
                {
                    sSelect = sSelect.Replace("'", "''");
                    sSelect = sSelect + ")";
                    string sPLPR = callaza_i_sSelectPLPR.Replace("callaza_parameter(select)", sSelect);
                    string sTableName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sPLPR);
                    if (sTableName != "")
                    {
                        callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable("SELECT * FROM \"" + sTableName + "\"", true);
                    }
                    else
                    {
                        callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect, true);
                    }
                }
                else
                {
                    callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect, true);
                }

                // MFakt numbers rows from 1; the amounts are reformatted as in the lost-focus
                // handler, and the day count S_DPoSpl is padded to 20 digits, so 7 becomes
                // "00000000000000000007".
                int iRowNum = 0;
                foreach (DataRow callaza_l_dtrMatrix in callaza_i_dtMatrixFakt.Rows)
                {
                    callaza_l_dtrMatrix["MFakt"] = (++iRowNum);
                    callaza_l_dtrMatrix["S_Cast"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_CastUhr"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_SplZost"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_SplZost"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_DiscP"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_DiscP"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_DPoSpl"] = CALLAZA_m_ParseInt(callaza_l_dtrMatrix["S_DPoSpl"].ToString()).ToString().PadLeft(20, '0');
                }

                CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm
                    , ref callaza_i_sboMatrixFakt
                    , ref callaza_i_dtMatrixFakt
                    , false);
                // The wrapper is fetched after the fill so cell access uses the refreshed matrix.
                callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes.get_Item("CALLAZA_MFakt");
                // Caption of the context-menu entry added on right-click.
                callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                    , callaza_i_sFormName
                    , "CALLAZA_m_LoadForm_01");

                // Saved so the resize handler can put CALLAZA_NMet back after each resize.
                callaza_i_htResize.Add("CALLAZA_NMet_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Top);
                callaza_i_htResize.Add("CALLAZA_NMet_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMet").Left);
                callaza_i_bResize = true;

                CALLAZA_p_SboForm.State = BoFormStateEnum.fs_Maximized;

                //Zjištím možnost editace bankovního spojení
                SAPbouiCOM.Cells callaza_l_sboCells = callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells;
                int iCountRows = callaza_i_sboMatrixFakt.RowCount;
                for (int i = 1; i <= iCountRows; i++)
                {
                    SAPbouiCOM.EditText callaza_l_sboEText = (SAPbouiCOM.EditText)
                        (callaza_l_sboCells.Item(i).Specific);
                    if (callaza_l_sboEText.String.Substring(0, 2) == "JX"
                        || callaza_l_sboEText.String.Substring(0, 2) == "JE")
                    {
                        callaza_i_sboMatrixFakt.Columns.Item("Col5").Editable = true;
                        if (callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible)
                        {
                            callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Editable = true;
                        }
                        else
                        {
                            callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Editable = true;
                        }

                        CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt
                            , "Col5"
                            , callaza_i_sSelectVV_ODSC
                            , false);
                        break;
                    }
                }

                //Platnost IBAN
                _sDatumIBAN = callaza_i_clsFVPLN.p_DatumIBAN;
                if (_sDatumIBAN != "")
                {
                    for (int iCol = 0; iCol < callaza_i_sboMatrixFakt.Columns.Count; iCol++)
                    {
                        if (callaza_i_sboMatrixFakt.Columns.Item(iCol).UniqueID == "Col5_1")
                        {
                            if (!callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible)
                            {
                                break;
                            }
                            _iColumnIBAN = iCol;
                            _bVerifyIBAN = true;
                            break;
                        }
                    }
                }

                // The form is brought to the front and set to OK mode once fully built.
                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }
                CALLAZA_m_ModeOk();
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Validates one row and returns true when every check passes. Messages collect in sIsMen,
        /// each after "\n", and end up in callaza_i_sErrMsg. An IBAN problem increments
        /// a_iInvalidIBAN and may colour the cell red but does not change the result.
        /// callaza_a_bModifiedRow is true only when the row passed and its variable symbol was
        /// written back.
        /// </summary>
        private bool CALLAZA_m_MarkEnabled(int callaza_a_iRow, bool callaza_a_bAllRows, out bool callaza_a_bModifiedRow, ref int a_iInvalidIBAN)
        {
            bool callaza_l_bEnabled = false;
            callaza_a_bModifiedRow = false;

            try
            {
                bool bEnabled = true;
                String sIsMen = "";

                string sDefType = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", callaza_a_iRow);
                string sPrefix = sDefType.Substring(0, 2);

                bool bAll = false;
                bool bJZ = false;
                bool bIK = false;
                // Prefixes JE and JX take the journal source rules, DP the DP rules, everything
                // else the ordinary rules.
                switch (sPrefix)
                {
                    case "JE":
                    case "JX":
                        bJZ = true;
                        break;
                    case "DP":
                        bIK = true;
                        break;
                    default:
                        bAll = true;
                        break;
                }

                //Variabilní symbol
                String sVarSym = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow);
                // Checks the variable symbol against 10 digits, with the long-symbol flag passed
                // in; the call may rewrite sVarSym, which is written back to Col4 only when the
                // whole row passes.
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref sVarSym
                    , 10
                    , true
                    , _bDlhyVarSym))
                {
                    bEnabled = false;
                    sIsMen = sIsMen + "\n" +
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode,
                        callaza_i_sFormName,
                        "CALLAZA_m_MarkEnabled_02");
                }

                //Konstantni symbol
                if ((bAll && callaza_i_sKS != "-")
                    || (bJZ && callaza_i_sKS30 != "-")
                    || (bIK && callaza_i_sKS24 != "-"))
                {
                    String callaza_l_sConstSym = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col18"
                        , callaza_a_iRow);
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sConstSym
                        , callaza_i_bZahrMet ? 3 : 4
                        , false
                        , false))
                    {
                        bEnabled = false;
                        if (callaza_i_bZahrMet)
                        {
                            sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_MarkEnabled_11");
                        }
                        else
                        {
                            sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_MarkEnabled_09");
                        }
                    }
                }

                //Specificky symbol
                if ((bAll && callaza_i_sSS != "-")
                    || (bJZ && callaza_i_sSS30 != "-")
                    || (bIK && callaza_i_sSS24 != "-"))
                {
                    String callaza_l_sSpecSym = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col19"
                        , callaza_a_iRow);
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sSpecSym
                        , 10
                        , false
                        , false))
                    {
                        bEnabled = false;
                        sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_MarkEnabled_10");
                    }
                }

                //Poznamka
                if ((bAll && callaza_i_sPozn != "-")
                    || (bJZ && callaza_i_sPozn30 != "-")
                    || (bIK && callaza_i_sPozn24 != "-"))
                {
                    // With a limit of 35, a 36-character note fails and the message gets "35" for
                    // %par1%.
                    if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col20"
                        , callaza_a_iRow).Length > _iPoznMaxLength)
                    {
                        bEnabled = false;
                        sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_MarkEnabled_12")
                            .Replace("%par1%", _iPoznMaxLength.ToString());
                    }
                }

                //Banka + ucet pro bankovni ucty u partnera
                String sAccount = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
                // Col5 must contain "|", as in "0100|CZ", the bank-code and country shape built by
                // the query.
                if (sAccount == "" || sAccount.IndexOf("|") < 0)
                {
                    bEnabled = false;
                    sIsMen = sIsMen + "\n"
                        + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                        , callaza_i_sFormName
                        , "CALLAZA_m_MarkEnabled_13");
                }

                // Foreign and general modes only require an IBAN; domestic mode requires an
                // account that also passes the modulo-11 check on its prefix and number.
                if (callaza_i_bZahrMet || callaza_i_bVseobMet)
                {
                    if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow) == "")
                    {
                        bEnabled = false;
                        sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_MarkEnabled_07");
                    }
                }
                else
                {
                    String callaza_l_sAccount = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_0", callaza_a_iRow);
                    if (callaza_l_sAccount == "")
                    {
                        bEnabled = false;
                        sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_MarkEnabled_03");
                    }
                    else if (!CALLAZA_p_Bussiness.CALLAZA_m_CheckModulo11(CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_sAccount)))
                    {
                        bEnabled = false;
                        sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_MarkEnabled_04");
                    }
                }

                //Datum splatnosti nesmi byt pro pohledavky, zavazky v minulosti
                if (callaza_i_bDle)
                {
                    //Datum splatnosti dokladu
                    String sDSpl = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(
                        _sZDS != "0" ? "Col8_1" : "Col8"
                        , callaza_a_iRow)
                        , false, CALLAZA_p_SboCompany);
                    string sDneska = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);

                    if (CALLAZA_m_ParseInt(sDneska) > CALLAZA_m_ParseInt(sDSpl))
                    {
                        bEnabled = false;
                        sIsMen = sIsMen + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , _sZDS != "0" ? "CALLAZA_m_MarkEnabled_14" : "CALLAZA_m_MarkEnabled_05");
                    }
                }

                //Pro vicestranne doklady doplnit poplatky
                switch (callaza_i_sStrOut)
                {
                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "M02O":
                    case "M04O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                    case "A02O":
                    case "S04O":
                    case "B01O":
                    case "M05O":
                        if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11"
                            , callaza_a_iRow) == "")
                        {
                            bEnabled = false;
                            sIsMen = sIsMen + "\n"
                                + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                                , callaza_i_sFormName
                                , "CALLAZA_m_MarkEnabled_06");
                        }
                        break;
                }

                //Castka-zaklad ruzny od nuly a mensi nebo rovna Castce k uhrade
                Decimal callaza_l_dZaklad = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow)));
                Decimal callaza_l_dCastka = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col13", callaza_a_iRow)));
                if (callaza_l_dZaklad <= (Decimal)0.0 || callaza_l_dZaklad > callaza_l_dCastka)
                {
                    bEnabled = false;
                    sIsMen = sIsMen + "\n"
                        + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                        , callaza_i_sFormName
                        , "CALLAZA_m_MarkEnabled_08");
                }

                //Specificka validace
                string callaza_l_sVrati = CALLAZA_m_SpecificValidation(callaza_a_iRow);
                if (callaza_l_sVrati != "")
                {
                    bEnabled = false;
                    sIsMen += callaza_l_sVrati;
                }

                String callaza_l_sRetez = "";
                // The IBAN check skips JX rows; any returned text counts as an invalid IBAN, and
                // the cell turns red only when the helper reports it cannot be edited. That text
                // is not added to the row's message.
                if (_bVerifyIBAN
                    && sPrefix != "JX")
                {
                    String sTyp = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col2", callaza_a_iRow);
                    String sUcet = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
                    bool bNelzeEditovat = false;
                    callaza_l_sRetez = CALLAZA_p_Bussiness.m_ObuValidation(sTyp, sUcet, _sDatumIBAN, ref bNelzeEditovat);
                    if (callaza_l_sRetez != "")
                    {
                        callaza_l_sRetez = "\n" + callaza_l_sRetez;
                        a_iInvalidIBAN = a_iInvalidIBAN + 1;
                        if (bNelzeEditovat)
                        {
                            callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(callaza_a_iRow
                                , _iColumnIBAN
                                , _iColorR);
                        }
                    }
                }

                // In single-row mode the collected message is shown, and the box is unticked only
                // when a validation failed, not for an IBAN finding alone.
                if (!bEnabled || callaza_l_sRetez != "")
                {
                    callaza_i_sErrMsg = sIsMen;
                    if (!callaza_a_bAllRows)
                    {
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        if (!bEnabled)
                        {
                            callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col12"
                                , callaza_a_iRow
                                , "N");
                        }
                    }
                }
                else if (sVarSym != "")
                {
                    callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col4"
                        , callaza_a_iRow
                        , sVarSym);
                    callaza_a_bModifiedRow = true;
                }

                callaza_l_bEnabled = bEnabled;
            }
            catch (Exception e)
            {
                // Rethrown to the caller, which decides how to report it.
                throw e;
            }
            return callaza_l_bEnabled;
        }   // CALLAZA_m_MarkEnabled

        /// <summary>
        /// Sums S_CastUhr of rows with S_Spr 'Y': "…100.000000" and "…50.500000" give 150.5. Any
        /// exception leaves the sum built so far, or 0.
        /// </summary>
        private Decimal CALLAZA_m_GetSelectedInvoicesValue()
        {
            Decimal callaza_l_dRet;
            callaza_l_dRet = 0;

            try
            {
                foreach (DataRow callaza_l_drInv in callaza_i_dtMatrixFakt.Select("S_Spr='Y'"))
                {
                    callaza_l_dRet = callaza_l_dRet + CALLAZA_m_ParseDecimal(callaza_l_drInv["S_CastUhr"].ToString());
                }
            }
            catch
            {
            }
            return callaza_l_dRet;
        }

        /// <summary>
        /// Derives a constant symbol: "120" in foreign mode, "0000" for JE, JX and DP rows. Other
        /// prefixes pick a table and query the document type: "" gives "0000", "I" "0008", "S"
        /// "0308", other values are returned as they are. An unknown prefix passes an empty table
        /// name.
        /// </summary>
        private String CALLAZA_m_GetInvoiceConstSymbol(string callaza_a_sInvoiceType, string callaza_a_sDocEntry)
        {
            String callaza_l_sVs = "";

            try
            {
                if (callaza_i_bZahrMet)
                {
                    callaza_l_sVs = "120";
                }
                else if (callaza_a_sInvoiceType == "JE"
                    || callaza_a_sInvoiceType == "JX"
                    || callaza_a_sInvoiceType == "DP")
                {
                    callaza_l_sVs = "0000";
                }
                else
                {
                    string callaza_l_sBaTa = "";
                    switch (callaza_a_sInvoiceType)
                    {
                        case "FA":
                            callaza_l_sBaTa = "OPCH";
                            break;
                        case "ZP":
                            callaza_l_sBaTa = "ODPO";
                            break;
                        case "PC":
                            callaza_l_sBaTa = "ORPC";
                            break;
                        case "CU":
                            callaza_l_sBaTa = "OCPI";
                            break;
                        case "PF":
                        case "PZ":
                            callaza_l_sBaTa = "ODRF";
                            break;
                        case "OF":
                            callaza_l_sBaTa = "OINV";
                            break;
                        case "CS":
                            callaza_l_sBaTa = "OCSI";
                            break;
                        case "OD":
                            callaza_l_sBaTa = "ORIN";
                            break;
                    }
                    string callaza_l_sSelect = callaza_i_sSelectDocType.Replace("callaza_parameter1", callaza_l_sBaTa);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter2", callaza_a_sDocEntry);
                    callaza_l_sVs = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSelect);
                    switch (callaza_l_sVs)
                    {
                        case "":
                            callaza_l_sVs = "0000";
                            break;
                        case "I":
                            callaza_l_sVs = "0008";
                            break;
                        case "S":
                            callaza_l_sVs = "0308";
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return callaza_l_sVs;
        }

        /// <summary>
        /// Reads the matrix back into the table after the user sorted it, then restores the padded
        /// number format, since the matrix holds display-formatted values.
        /// </summary>
        private void CALLAZA_m_SortMatrix()
        {
            try
            {
                CALLAZA_p_Bussiness.CALLAZA_m_FillDataTableFromMatrix(CALLAZA_p_SboForm
                    , ref callaza_i_sboMatrixFakt
                    , ref callaza_i_dtMatrixFakt
                    , false);

                foreach (DataRow callaza_l_dtrMatrix in callaza_i_dtMatrixFakt.Rows)
                {
                    callaza_l_dtrMatrix["S_Cast"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_CastUhr"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_SplZost"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_SplZost"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_DiscP"]
                        = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(
                        CALLAZA_m_ParseDecimal(callaza_l_dtrMatrix["S_DiscP"].ToString()), 6, false).PadLeft(20, '0');
                    callaza_l_dtrMatrix["S_DPoSpl"] = CALLAZA_m_ParseInt(callaza_l_dtrMatrix["S_DPoSpl"].ToString()).ToString().PadLeft(20, '0');
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Sorts by the rules listed in the CALLAZA_FD996 matrix. Each row names a column and a
        /// direction; rows with an empty column or the first valid value are skipped. UDS2 "2"
        /// means DESC, anything else ASC, so two rules give "aliasA ASC,aliasB DESC". The matrix is
        /// then rebuilt from the re-sorted table.
        /// </summary>
        public void CALLAZA_m_SortTable996(Matrix callaza_a_sboMatrix996
            , UserDataSource callaza_a_sboUDS1
            , UserDataSource callaza_a_sboUDS2)
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                string sSortExp = "";
                SAPbouiCOM.ValidValues callaza_l_ohtValues = callaza_a_sboMatrix996.Columns.Item(1).ValidValues;

                //Prevedla jsem na jmena sloupcu
                int rowCount = callaza_a_sboMatrix996.RowCount;
                for (int i = 1; i <= rowCount; i++)
                {
                    // GetLineData loads row i into the bound user data sources UDS1 and UDS2.
                    callaza_a_sboMatrix996.GetLineData(i);
                    if (callaza_a_sboUDS1.ValueEx != ""
                        && callaza_a_sboUDS1.ValueEx != callaza_l_ohtValues.Item(0).Value)
                    {
                        string sColName = callaza_i_sboMatrixFakt.Columns.Item(callaza_a_sboUDS1.ValueEx).DataBind.Alias;
                        string sOrder = (callaza_a_sboUDS2.ValueEx == "2") ? "DESC" : "ASC";
                        sSortExp = sSortExp + sColName + " " + sOrder + ",";
                    }
                }

                // With no usable rule the string is empty, Substring(0, -1) throws, and the catch
                // shows the error while the finally still unfreezes the form.
                sSortExp = sSortExp.Substring(0, sSortExp.Length - 1);

                // "1=1" selects every row; CopyToDataTable throws on an empty array, so an empty
                // table ends in the catch too.
                callaza_i_draMatrixFakt = callaza_i_dtMatrixFakt.Select("1=1", sSortExp);
                callaza_i_dtMatrixFakt = callaza_i_draMatrixFakt.CopyToDataTable();

                CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm
                    , ref callaza_i_sboMatrixFakt
                    , ref callaza_i_dtMatrixFakt
                    , false);
                callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes.get_Item("CALLAZA_MFakt");
                return;
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                return;
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();
            }
        }   // CALLAZA_m_SortTable996

        /// <summary>
        /// Sorts by a saved sort name; m_SortTableTestName with "sort" returns the stored order,
        /// and a false result leaves the matrix as it is.
        /// </summary>
        public void CALLAZA_m_SortTable996(string a_sSortName)
        {
            bool bFrozen = false;
            try
            {
                CALLAZA_p_SboForm.Freeze(true);
                bFrozen = true;

                string sSelect = "";
                string sOrder = "";

                if (CALLAZA_p_Bussiness.m_SortTableTestName(callaza_i_sFormName, a_sSortName, "sort", ref sSelect, ref sOrder))
                {
                    // The stored order quotes aliases the SQL way, which DataTable sort
                    // expressions do not use, so the quotes are removed.
                    sOrder = sOrder.Replace("\"", "");

                    callaza_i_draMatrixFakt = callaza_i_dtMatrixFakt.Select("1=1", sOrder);
                    callaza_i_dtMatrixFakt = callaza_i_draMatrixFakt.CopyToDataTable();

                    CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm
                        , ref callaza_i_sboMatrixFakt
                        , ref callaza_i_dtMatrixFakt
                        , false);
                    callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes.get_Item("CALLAZA_MFakt");
                }
                return;
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
                return;
            }
            finally
            {
                if (bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
                CALLAZA_p_SboForm.Update();
            }
        }   // CALLAZA_m_SortTable996

        /// <summary>
        /// Turns the CALLAZA_FD996 rules into a quoted SQL order and a caption list, then checks
        /// them with m_SortTableTestColsC. Only a result below 2 opens CALLAZA_FDGET, with the
        /// parameter string name;order;captions;N;table;result;helper form UID, for example
        /// A;"S_Kod" ASC;Code ASC;N;T1;0;F1.
        /// </summary>
        public void CALLAZA_m_SaveSortingBefore(string a_sFormUID996
            , Matrix a_sboMatrix996
            , UserDataSource a_sboUDS1
            , UserDataSource a_sboUDS2)
        {
            try
            {
                string sSortExp = "";
                string sS2SLSortExp = "";
                string sOrder, sPar;

                SAPbouiCOM.ValidValues callaza_l_ohtValues = a_sboMatrix996.Columns.Item(1).ValidValues;

                //Prevedla jsem na jmena sloupcu
                int rowCount = a_sboMatrix996.RowCount;
                for (int i = 1; i <= rowCount; i++)
                {
                    a_sboMatrix996.GetLineData(i);
                    if (a_sboUDS1.ValueEx != ""
                        && a_sboUDS1.ValueEx != callaza_l_ohtValues.Item(0).Value)
                    {
                        sPar = "\"" + callaza_i_sboMatrixFakt.Columns.Item(a_sboUDS1.ValueEx).DataBind.Alias + "\"";
                        sOrder = (a_sboUDS2.ValueEx == "2") ? "DESC" : "ASC";
                        sSortExp = sSortExp + sPar + " " + sOrder + ",";
                        sS2SLSortExp = sS2SLSortExp + callaza_i_sboMatrixFakt.Columns.Item(a_sboUDS1.ValueEx).TitleObject.Caption + " " + sOrder + ",";
                    }
                }

                // With no usable rule both strings are empty and Substring(0, -1) throws, so the
                // check below is reached only with at least one rule.
                sSortExp = sSortExp.Substring(0, sSortExp.Length - 1);
                sS2SLSortExp = sS2SLSortExp.Substring(0, sS2SLSortExp.Length - 1);

                if (sSortExp != "")
                {
                    string sTableName = "";
                    string sNameCs = "";
                    
                    int iNameTest = CALLAZA_p_Bussiness.m_SortTableTestColsC(callaza_i_sFormName
                        , sSortExp
                        , out sTableName
                        , out sNameCs);

                    if (iNameTest < 2)
                    {
                        callaza_i_bActivatedGET = true;
                        callaza_i_bSelectedGET = false;
                        callaza_i_bCanceledGET = false;
                        callaza_i_sParamGET = sNameCs + ";" + sSortExp + ";" + sS2SLSortExp + ";N;" + sTableName + ";"
                            + iNameTest.ToString() + ";" + a_sFormUID996;
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }   // CALLAZA_m_SaveSortingBefore()

        /// <summary>
        /// Called from the activate handler after CALLAZA_FDGET returned a selection. It splits the
        /// parameter string and reads its first six fields, so fewer parts throw into the catch.
        /// The name is checked with "add", then the sort is saved with the default flag from field
        /// four and the test result "1", and on success the sort list is rebuilt.
        /// </summary>
        public void CALLAZA_m_SaveSortingAfter()
        {
            try
            {
                string[] sParam = callaza_i_sParamGET.Split(new char[] { ';' });
                string callaza_l_sNameCs = sParam[0];
                string callaza_l_sSortExp = sParam[1];
                string callaza_l_sS2SLSortExp = sParam[2];
                string callaza_l_sDflt = sParam[3];
                string callaza_l_sTableName = sParam[4];
                string callaza_l_sNameTest = sParam[5];

                string sPar1 = "";
                string sPar2 = "";

                if (CALLAZA_p_Bussiness.m_SortTableTestName(callaza_i_sFormName, callaza_l_sNameCs, "add", ref sPar1, ref sPar2))
                {
                    if (CALLAZA_p_Bussiness.m_SortTableUpSert(callaza_i_sFormName
                        , sPar1
                        , callaza_l_sSortExp
                        , callaza_l_sS2SLSortExp
                        , (callaza_l_sDflt == "Y")
                        , (callaza_l_sNameTest == "1")
                        , callaza_l_sTableName
                        , out callaza_i_sErrMsg))
                    {
                        m_SortTableManage(false);
                    }
                    else
                    {
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
        }   // CALLAZA_m_SaveSortingAfter()

        /// <summary>
        /// Returns "\n"-prefixed messages for format rules, or "" when the row passes.
        /// </summary>
        private string CALLAZA_m_SpecificValidation(int callaza_a_iRow)
        {
            String callaza_l_sRetez = "";

            try
            {
                ArrayList callaza_l_alChyby = new ArrayList();
                string sJdnVal = "";

                // The partner query runs only in foreign or general mode or for C06O; other
                // formats leave sJdnVal empty, but only the formats listed below turn that into an
                // error.
                if (callaza_i_bZahrMet || callaza_i_bVseobMet || callaza_i_sStrOut == "C06O")
                {
                    string sCheckVal = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
                    string sCheckVal1 = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_0", callaza_a_iRow);
                    string sCheckVal2 = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
                    string sMatUID = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col2", callaza_a_iRow);
                    string sPrefix = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", callaza_a_iRow).Substring(0, 2);

                    string sSelect = callaza_i_sSelectValidPartner.Replace("callaza_parameter1", sCheckVal.Replace("'", "''"));
                    sSelect = sSelect.Replace("callaza_parameter2", sMatUID.Replace("'", "''"));
                    sSelect = sSelect.Replace("callaza_parameter3", sCheckVal1.Replace("'", "''"));
                    sSelect = sSelect.Replace("callaza_parameter4", sCheckVal2.Replace("'", "''"));
                    sSelect = sSelect.Replace("callaza_parameter5", sPrefix);

                    System.Data.DataTable dtValidPartner
                        = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect, true);
                    if (dtValidPartner.Rows.Count > 0)
                    {
                        sJdnVal = dtValidPartner.Rows[0]["swift"].ToString();
                    }
                }
                // A row of these formats fails when the partner query gave no swift value; B01O is
                // not listed, so its rows skip this check.
                switch (callaza_i_sStrOut)
                {
                    case "G02O":
                    case "G03O":
                    case "V02O":
                    case "M02O":
                    case "M04O":
                    case "C02O":
                    case "D02O":
                    case "C03O":
                    case "S01O":
                    case "C05O":
                    case "S02O":
                    case "G04O":
                    case "C06O":
                    case "C07O":
                    case "S03O":
                    case "A02O":
                    case "S04O":
                    case "M05O":
                        if (sJdnVal == "")
                        {
                            callaza_l_alChyby.Add("CALLAZA_m_SpecificValidation_01");
                        }
                        break;
                }

                if (callaza_l_alChyby.Count > 0)
                {
                    foreach (string callaza_l_sErr in callaza_l_alChyby)
                    {
                        callaza_l_sRetez = callaza_l_sRetez + "\n"
                            + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , callaza_l_sErr);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_sRetez;
        }   // CALLAZA_m_SpecificValidation

        /// <summary>
        /// Builds one insert statement per ticked row, gets a series (the draft series, or a new
        /// one from a stored procedure) and runs all inserts and the grouping update in one
        /// transaction. Returns true only after commit; otherwise a message is shown and false
        /// returned.
        /// </summary>
        private bool CALLAZA_m_PrepareDataToBank(bool callaza_a_bFromDraft)
        {
            bool callaza_l_bEnabled = false;

            try
            {
                bool bMena = true;

                //Kontrola meny a formatu
                string sCurrTypeSel = callaza_i_htStr["CurrType"].ToString();
                // The selected currency counts as "T" when it is the local currency, else "Z". A
                // mismatch with the format's type asks the user, and a no ends with false; type
                // "G" never prompts.
                string sCurrTypeSQL = CALLAZA_p_Items.get_Item("CALLAZA_EMena").CALLAZA_p_ValueConverted
                    == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency ? "T" : "Z";
                if (sCurrTypeSQL != sCurrTypeSel)
                {
                    if (sCurrTypeSel == "T")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_PrepareDataToBank_04");
                        bMena = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg
                            , 2
                            , CALLAZA_p_Bussiness.CALLAZA_p_MessageYes
                            , CALLAZA_p_Bussiness.CALLAZA_p_MessageNo
                            , "") == 1);
                    }
                    else if (sCurrTypeSel == "Z")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_PrepareDataToBank_03");
                        bMena = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg
                            , 2
                            , CALLAZA_p_Bussiness.CALLAZA_p_MessageYes
                            , CALLAZA_p_Bussiness.CALLAZA_p_MessageNo
                            , "") == 1);
                    }
                }
                if (!bMena)
                {
                    return callaza_l_bEnabled;
                }

                //Test na sdružení
                int iSdruzeni;
                if (callaza_i_clsFVPLN.CALLAZA_p_FormParams["CALLAZA_HGrp"].ToString() == "Y")
                {
                    iSdruzeni = 1;
                } 
                else
                {
                    iSdruzeni = 0;
                }
                
                //Předpřípravy
                String sMena = CALLAZA_p_Items.get_Item("CALLAZA_EMena").CALLAZA_p_ValueConverted;
                // The ordering account is the payment method's account (M04O passed as a flag),
                // "/" and the bank code.
                String sUcet = CALLAZA_p_Bussiness.CALLAZA_m_GetAccountNumber(callaza_i_sMet, callaza_i_sStrOut == "M04O")
                    + "/"
                    + callaza_i_htStr["BankCode"].ToString();
                int iUserSign = CALLAZA_p_SboCompany.UserSignature;
                String sCurDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                String sDateReq = "";
                // With shifted dates no requested date is stored ("NULL"), otherwise the fixed
                // date is quoted.
                if (callaza_i_bDle)
                {
                    sDateReq = "NULL";
                }
                else
                {
                    sDateReq = "'" + callaza_i_sDSpl + "'";
                }
                string sInstPay = callaza_i_sOkamzP == "Y" ? "1" : "0";

                //Vytáhnu z matrixu
                String sVarSym;
                String sCardCode;
                String sCardName;
                String sPozn;
                String sAmount;
                String sAmountS;
                String sPrefix;
                String sDocNum;
                SAPbouiCOM.EditText callaza_l_sboEText;
                string sBankCode;
                string sConstSym;
                string sSpecSym;
                string sIban;
                string sAccount;
                string sAbo1;
                string sInstrP;
                String sCharges = "";
                String sIntCis;
                String sRefNum;
                String sCdpa;
                String sDue;
                string sDocEntry;
                string sLineNum;

                string callaza_l_sSql;
                ArrayList alSql = new ArrayList();
                bMena = true;
                bool bModifRow = false;

                int boundaryRow;
                {
                    boundaryRow = callaza_i_sboMatrixFakt.RowCount;
                    for (int callaza_l_iRow = 1; callaza_l_iRow <= boundaryRow; callaza_l_iRow++)
                    {
                        SAPbouiCOM.CheckBox checkBox
                            = (SAPbouiCOM.CheckBox)callaza_i_sboMatrixFakt.Columns.Item("Col12")
                            .Cells.Item(callaza_l_iRow).Specific;
                        // Only ticked rows are read; values come from the typed cells, not from
                        // the table.
                        if (checkBox.Checked)
                        {
                            sBankCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_l_iRow);
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col5_0").Cells.Item(callaza_l_iRow).Specific;
                            sAccount = callaza_l_sboEText.String;
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Cells.Item(callaza_l_iRow).Specific;
                            sIban = CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_sboEText.String);
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col4").Cells.Item(callaza_l_iRow).Specific;
                            // Pads then cuts to 10 characters: "12345" becomes "0000012345", a
                            // 12-character value keeps its first 10.
                            sVarSym = callaza_l_sboEText.String.PadLeft(10, '0');
                            sVarSym = sVarSym.Substring(0, 10);
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col24").Cells.Item(callaza_l_iRow).Specific;
                            sRefNum = callaza_l_sboEText.String;
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col25").Cells.Item(callaza_l_iRow).Specific;
                            sCdpa = callaza_l_sboEText.String;
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells.Item(callaza_l_iRow).Specific;
                            // Col6 is "XX-" then the document part. "FA-1001|2" gives doc "1001"
                            // and line "2"; "JE-55|3" gives doc "55" and line "2", since journal
                            // lines take the cell value minus 1. Other prefixes keep line "-1".
                            sDocNum = callaza_l_sboEText.String.Substring(3);
                            sPrefix = callaza_l_sboEText.String.Substring(0, 2);
                            sLineNum = "-1";
                            if (sPrefix == "JE" || sPrefix == "JX")
                            {
                                sLineNum = (CALLAZA_m_ParseInt(sDocNum.Split(new char[] { '|' })[1]) - 1).ToString();
                                sDocNum = sDocNum.Split(new char[] { '|' })[0];
                            }
                            else if (sPrefix == "FA" || sPrefix == "PF" || sPrefix == "CU")
                            {
                                sLineNum = CALLAZA_m_ParseInt(sDocNum.Split(new char[] { '|' })[1]).ToString();
                                sDocNum = sDocNum.Split(new char[] { '|' })[0];
                            }
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col6_1").Cells.Item(callaza_l_iRow).Specific;
                            sDocEntry = callaza_l_sboEText.String;
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col2").Cells.Item(callaza_l_iRow).Specific;
                            sCardCode = callaza_l_sboEText.String;
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(callaza_l_iRow).Specific;
                            sCardName = CALLAZA_p_Bussiness.CALLAZA_m_GetStringAsSqlString(callaza_l_sboEText.String);

                            if (callaza_i_sboMatrixFakt.Columns.Item("Col11").Visible)
                            {
                                SAPbouiCOM.ComboBox callaza_l_sboCombo = (SAPbouiCOM.ComboBox)callaza_i_sboMatrixFakt.Columns.Item("Col11").Cells.Item(callaza_l_iRow).Specific;
                                sCharges = callaza_l_sboCombo.Selected.Value;
                            }
                            else
                            {
                                sCharges = "";
                            }

                            //Interní číslo
                            if (callaza_i_sICPD != "-")
                            {
                                callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col17").Cells.Item(callaza_l_iRow).Specific;
                                sIntCis = callaza_l_sboEText.String.Trim();
                            }
                            else
                            {
                                sIntCis = "";
                            }

                            //Konst.symbol
                            if (callaza_i_sKS != "-"
                                || callaza_i_sKS30 != "-"
                                || callaza_i_sKS24 != "-")
                            {
                                callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col18").Cells.Item(callaza_l_iRow).Specific;
                                sConstSym = callaza_l_sboEText.String.Trim();
                                // A blank constant symbol is derived from the document; a typed
                                // one is padded, so "8" becomes "0008", or "008" in foreign mode.
                                if (sConstSym.Length == 0)
                                {
                                    sConstSym = CALLAZA_m_GetInvoiceConstSymbol(sPrefix, sDocEntry);
                                }
                                else
                                {
                                    sConstSym = sConstSym.PadLeft(callaza_i_bZahrMet ? 3 : 4, '0');
                                }
                            }
                            else
                            {
                                sConstSym = CALLAZA_m_GetInvoiceConstSymbol(sPrefix, sDocEntry);
                            }

                            //Spec.symbol
                            if (callaza_i_sSS != "-"
                                || callaza_i_sSS30 != "-"
                                || callaza_i_sSS24 != "-")
                            {
                                callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col19").Cells.Item(callaza_l_iRow).Specific;
                                // A typed specific symbol is padded to 10 digits; without any
                                // source column ten zeros are used.
                                sSpecSym = callaza_l_sboEText.String.Trim().PadLeft(10, '0');
                            }
                            else
                            {
                                sSpecSym = "0000000000";
                            }

                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(callaza_l_iRow).Specific;
                            sAmount = callaza_l_sboEText.String;

                            // The due date is taken per row from Col8_1 with shifted dates,
                            // otherwise the fixed date.
                            if (callaza_i_bDle)
                            {
                                callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col8_1").Cells.Item(callaza_l_iRow).Specific;
                                sDue = callaza_l_sboEText.String;
                                sDue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(sDue, false, CALLAZA_p_SboCompany);
                            }
                            else
                            {
                                sDue = callaza_i_sDSpl;
                            }
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col14").Cells.Item(callaza_l_iRow).Specific;
                            // When Col14 is non-zero, the amount comes from template 4, filled
                            // with Col15, the document, line, due date, typed amount and the table
                            // for FA, PF, PC or CU; other prefixes give an empty table name.
                            if (CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sboEText.String)) != 0)
                            {
                                callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col15").Cells.Item(callaza_l_iRow).Specific;
                                string sCol15 = callaza_l_sboEText.String;
                                decimal callaza_l_dCast = CALLAZA_m_ParseDecimal(
                                    CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sAmount));

                                string sPom = callaza_i_sSelectAmountS.Replace("callaza_parameter1"
                                    , sCol15);
                                sPom = sPom.Replace("callaza_parameter2"
                                    , sDocEntry);
                                sPom = sPom.Replace("callaza_parameter6"
                                    , sLineNum);
                                sPom = sPom.Replace("callaza_parameter3"
                                    , "'" + sDue + "'");
                                sPom = sPom.Replace("callaza_parameter4"
                                    , callaza_l_dCast.ToString());
                                string sInvTable;
                                switch (sPrefix)
                                {
                                    case "FA":
                                        sInvTable = "OPCH";
                                        break;
                                    case "PF":
                                        sInvTable = "ODRF";
                                        break;
                                    case "PC":
                                        sInvTable = "ORPC";
                                        break;
                                    case "CU":
                                        sInvTable = "OCPI";
                                        break;
                                    default:
                                        sInvTable = "";
                                        break;
                                }
                                sPom = sPom.Replace("callaza_parameter5"
                                    , sInvTable);
                                sAmountS = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sPom);
                            }
                            else
                            {
                                sAmountS = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sAmount);
                            }

                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col20").Cells.Item(callaza_l_iRow).Specific;
                            sPozn = callaza_l_sboEText.String;
                            callaza_l_sboEText = (SAPbouiCOM.EditText)callaza_i_sboMatrixFakt.Columns.Item("Col1").Cells.Item(callaza_l_iRow).Specific;
                            sAbo1 = callaza_l_sboEText.String;
                            // The instant-payment flag comes from the row when Col26 is editable,
                            // otherwise from the form-wide HOkaP value ("Y" gives "1").
                            if (callaza_i_sboMatrixFakt.Columns.Item("Col26").Editable)
                            {
                                SAPbouiCOM.CheckBox callaza_l_sboCheck
                                    = (SAPbouiCOM.CheckBox)callaza_i_sboMatrixFakt.Columns.Item("Col26")
                                    .Cells.Item(callaza_l_iRow).Specific;
                                sInstrP = callaza_l_sboCheck.Checked ? "1"
                                    : "0";
                            }
                            else
                            {
                                sInstrP = sInstPay;
                            }
                            // Marks that at least one ticked row was found.
                            bModifRow = true;

                            if (callaza_a_bFromDraft)
                            {
                                //Z prikazu
                                callaza_l_sSql = callaza_i_sSelectInsertBABO1_PD;
                            }
                            else
                            {
                                //Standardní postup
                                callaza_l_sSql = callaza_i_sSelectInsertBABO1;
                            }

                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(CardCode)"
                                , CALLAZA_p_Bussiness.CALLAZA_m_OcistiRetazecPreSQL(sCardCode));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(CardName)"
                                , CALLAZA_p_Bussiness.CALLAZA_m_OcistiRetazecPreSQL(sCardName));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(VarSym)"
                                , sVarSym.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(ConsSym)"
                                , sConstSym.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(SpecSym)"
                                , sSpecSym.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(BankCode)"
                                , sBankCode.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Account)"
                                , sAccount.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DocCur)"
                                , sMena);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DocNum)"
                                , sDocNum);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Amount)"
                                , CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(sAmount));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(AmountS)"
                                , sAmountS);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(InvType)"
                                , sPrefix);
                            // Draft rows copy their stored grouping column; new rows start with 0
                            // and the grouping update sets it later.
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Grouped)"
                                , callaza_a_bFromDraft ? "\"U_WELRILIO_Grouped\"" : "0");
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(AccountF)"
                                , sUcet);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DueDate)"
                                , sDue);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Charges)"
                                , sCharges);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DocEntry)"
                                , sDocEntry);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(LineNum)"
                                , sLineNum);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(UserSign)"
                                , iUserSign.ToString());
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Date)"
                                , sCurDate);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(PayMethCod)"
                                , callaza_i_sMet);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(IBAN)"
                                , sIban.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DateReq)"
                                , sDateReq);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(IntCis)"
                                , sIntCis.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Pozn)"
                                , CALLAZA_p_Bussiness.CALLAZA_m_OcistiRetazecPreSQL(sPozn));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(ABO1)"
                                , sAbo1);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(RefNum)"
                                , sRefNum.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(CDPA)"
                                , sCdpa.Replace("'", "''"));
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(InstP)"
                                , sInstrP);

                            // Statements are only collected here, so no SQL runs before the series
                            // is known and nothing runs when no row is ticked.
                            alSql.Add(callaza_l_sSql);
                        }
                    }

                    //Pokud není vybrán ani jeden doklad, tak upozornění.
                    if (bMena && !bModifRow)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                            , callaza_i_sFormName
                            , "CALLAZA_m_PrepareDataToBank_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        return callaza_l_bEnabled;
                    }

                    //Přivlastnění série
                    if (callaza_a_bFromDraft)
                    {
                        // A draft reuses callaza_i_sSeriesPD; a new order calls the stored
                        // procedure sp_<prefix><add-on code>_AllocateBABO1 with the row count, and
                        // a result row with CALLAZA_LogErrCode "0" carries the series. An empty
                        // series returns false without a message.
                        callaza_i_sSeries = callaza_i_sSeriesPD;
                    }
                    else
                    {
                        callaza_i_sSeries = "";
                        ArrayList alParams = new ArrayList();
                        alParams.Add(alSql.Count);
                        CALLAZA_ResultSP callaza_l_rspAllSeries = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_"
                            + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace
                            + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode
                            + "_AllocateBABO1", alParams);

                        if (callaza_l_rspAllSeries.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rspAllSeries.CALLAZA_p_ErrorMsg, 1, "", "", "");
                            return callaza_l_bEnabled;
                        }
                        else if (callaza_l_rspAllSeries.CALLAZA_p_ResultTable.Rows.Count > 0)
                        {
                            if (callaza_l_rspAllSeries.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString()
                                == "0")
                            {
                                callaza_i_sSeries = callaza_l_rspAllSeries.CALLAZA_p_ResultTable.Rows[0]["series"].ToString();
                            }
                            else
                            {
                                callaza_i_sErrMsg = callaza_l_rspAllSeries.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                return callaza_l_bEnabled;
                            }
                        }
                        if (callaza_i_sSeries == "")
                        {
                            return callaza_l_bEnabled;
                        }
                    }

                    //Naplnění tabulky
                    if (callaza_a_bFromDraft)
                    {
                        // Draft path: all inserts and the grouping update share one transaction;
                        // any failure clears the series, rolls back and shows the error.
                        CALLAZA_p_SboCompany.StartTransaction();
                        foreach (object callaza_l_sOneInsert in alSql)
                        {
                            callaza_l_sSql = (string)callaza_l_sOneInsert;
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg))
                            {
                                callaza_i_sSeries = "";
                                CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                return callaza_l_bEnabled;
                            }
                        }
                        //Pokud u Sdružení je nastaveno Ano, aby zaúčt. platby byly sdruženy.
                        if (iSdruzeni == 1)
                        {
                            // The template field is overwritten here, so the 953 variant stays in
                            // place for later calls on this form.
                            if (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_ZPPD"].ToString()
                                == "Y")
                            {
                                callaza_i_sSelectUpdateBABO1Groupe = callaza_i_sSelectUpdateBABO1GroupeX;
                            }
                            callaza_l_sSql = callaza_i_sSelectUpdateBABO1Groupe.Replace("callaza_parameter(Series)"
                                , callaza_i_sSeries);
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg))
                            {
                                callaza_i_sSeries = "";
                                CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                CALLAZA_p_SboApplication.MessageBox("UpdateBABO1Groupe:" + callaza_i_sErrMsg, 1, "", "", "");
                                return callaza_l_bEnabled;
                            }
                        }
                        else
                        {
                            callaza_l_sSql = callaza_i_sSelectUpdateBABO1Groupe0.Replace("callaza_parameter(Series)"
                                , callaza_i_sSeries);
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg))
                            {
                                callaza_i_sSeries = "";
                                CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                CALLAZA_p_SboApplication.MessageBox("UpdateBABO1Groupe0:" + callaza_i_sErrMsg, 1, "", "", "");
                                return callaza_l_bEnabled;
                            }
                        }
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                    }
                    else
                    {
                        // New-series path: the Series and Finished placeholders are filled per
                        // statement, and Finished is "0" because this branch only runs for a new
                        // series.
                        CALLAZA_p_SboCompany.StartTransaction();
                        foreach (object callaza_l_sOneInsert in alSql)
                        {
                            callaza_l_sSql = ((string)callaza_l_sOneInsert).Replace("callaza_parameter(Series)"
                                , callaza_i_sSeries);
                            callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Finished)"
                                , callaza_a_bFromDraft ? "8" : "0");
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg))
                            {
                                callaza_i_sSeries = "";
                                CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                                return callaza_l_bEnabled;
                            }
                        }
                        //Pokud u Sdružení je nastaveno Ano, aby zaúčt. platby byly sdruženy.
                        if (iSdruzeni == 1)
                        {
                            // The grouping update runs only when grouping is on; this path has no
                            // Groupe0 update.
                            callaza_l_sSql = callaza_i_sSelectUpdateBABO1Groupe.Replace("callaza_parameter(Series)"
                                , callaza_i_sSeries);
                            if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg))
                            {
                                callaza_i_sSeries = "";
                                CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                CALLAZA_p_SboApplication.MessageBox("UpdateBABO1Groupe:" + callaza_i_sErrMsg, 1, "", "", "");
                                return callaza_l_bEnabled;
                            }
                        }
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                    }
                }
                callaza_l_bEnabled = true;
            }
            catch (Exception e)
            {
                // Clearing the series makes later cleanup keyed on callaza_i_sSeries skip rows
                // that were rolled back.
                callaza_i_sSeries = "";
                if (CALLAZA_p_SboCompany.InTransaction)
                {
                    CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return callaza_l_bEnabled;
        }   // CALLAZA_m_PrepareDataToBank

        /// <summary>
        /// Validates every ticked row in all-rows mode (no pop-ups), unticks failures in matrix and
        /// table, and asks the user whether to continue. Returns false when the user declines;
        /// exceptions are rethrown to the button handler.
        /// </summary>
        private bool CALLAZA_m_Test()
        {
            bool callaza_l_bRes = true;
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                string callaza_l_sRetez = "";
                string sBadIBAN = "";
                bool bNelzeEditovat = false;
                int iAllErr = 0;
                int callaza_l_iCountRows = callaza_i_sboMatrixFakt.RowCount;
                for (int iRow = 1; iRow <= callaza_l_iCountRows; iRow++)
                {
                    // Red IBAN marks from an earlier run are reset before each row is checked
                    // again.
                    if (_bVerifyIBAN
                        && callaza_i_sboMatrixFakt.CommonSetting.GetCellFontColor(iRow
                        , _iColumnIBAN) == _iColorR)
                    {
                        callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(iRow
                            , _iColumnIBAN
                            , _iColorB);
                    }
                    if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col12", iRow) == "Y")
                    {
                        if (!CALLAZA_m_MarkEnabled(iRow, true, out bNelzeEditovat, ref iAllErr))
                        {
                            callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col12", iRow, "N");
                            callaza_i_dtMatrixFakt.Rows[iRow - 1]["S_Spr"] = "N";
                            // Failures are listed as Col0[messages joined by ";"], giving for
                            // example " 3[A;B] 7[C]"; the leading space is removed before display.
                            callaza_l_sRetez = callaza_l_sRetez + " " + callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col0", iRow) + "[" + callaza_i_sErrMsg.Replace("\n", ";").TrimStart(new char[] { ';' }) + "]";
                        }
                        else if (_bVerifyIBAN
                            && callaza_i_sboMatrixFakt.CommonSetting.GetCellFontColor(iRow
                            , _iColumnIBAN) == _iColorR)
                        {
                            sBadIBAN = sBadIBAN + " " +
                                callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col0", iRow);
                        }
                    }
                }
                // The sum is refreshed because failed rows were unticked.
                Decimal dSum = CALLAZA_m_GetSelectedInvoicesValue();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm
                    , "CALLAZA_ESumar"
                    , CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dSum.ToString()));
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_SboForm.Update();

                // Informs that invalid IBANs were found, with the IBAN date from the parent as
                // %par1%.
                if (iAllErr > 0)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                        , callaza_i_sFormName
                        , "CALLAZA_m_Test_03");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", _sDatumIBAN).Replace("%par2%", "\r\n");
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                if (callaza_l_sRetez != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode
                        , callaza_i_sFormName
                        , "CALLAZA_m_Test_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%"
                        , "\r\n"
                        + callaza_l_sRetez.Substring(1)
                        + "\r\n");
                    // The first button continues; any other answer makes the method return false.
                    callaza_l_bRes = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
                }
                if (sBadIBAN != "")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Test_02");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n"
                        + sBadIBAN.Substring(1) + "\r\n");
                    // When both prompts appear, the answer to this IBAN prompt is the one
                    // returned.
                    callaza_l_bRes = (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1);
                }
            } 
            catch (Exception e) 
            {
                throw e;
            }
            return callaza_l_bRes;
        }           // CALLAZA_m_Test()

        /// <summary>
        /// Waits for any running print, fills the shared report fields for the order of the given
        /// series and starts a new print thread. PrikazZ is used in foreign or general mode,
        /// PrikazT otherwise, with no export file.
        /// </summary>
        private void CALLAZA_m_TlacPrikaz(string callaza_a_sSeries)
        {
            try
            {
                if (callaza_i_tPrintThread != null)
                {
                    while (callaza_i_tPrintThread.IsAlive)
                    {
                        Thread.Sleep(1000);
                    }
                }
                _sRptExportFile = "";
                callaza_i_sRptName = "";
                callaza_i_sRptLocation = "";
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                if (callaza_i_bZahrMet || callaza_i_bVseobMet)
                {
                    callaza_i_sRptName = "PrikazZ";
                }
                else
                {
                    callaza_i_sRptName = "PrikazT";
                }
                callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                // The apartment state must be set before Start, which is why it comes between
                // creating and starting the thread.
                callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
                callaza_i_tPrintThread.Start();
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName
                    + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Same pattern for one payment advice; a partner code and export path limit it to one
        /// partner and write a file, while empty values print for the whole series.
        /// </summary>
        private void CALLAZA_m_TlacPlatAviza(string callaza_a_sSeries, string a_sCardCode, String a_sRptExportFile)
        {
            try
            {
                if (callaza_i_tPrintThread != null) {
                    while (callaza_i_tPrintThread.IsAlive) {
                        Thread.Sleep(1000);
                    }
                }
                callaza_i_sRptName = "PlatAvizo";
                callaza_i_sRptLocation = "";
                _sRptExportFile = a_sRptExportFile;
                callaza_i_htRptParams = new Hashtable();
                callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
                callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
                callaza_i_htRptParams.Add("CardCode", a_sCardCode);
                callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
                callaza_i_tPrintThread.Start();
            }
            catch (Exception e) {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName +
                    ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Thread body; it reads the report name, location, parameters and export file set just
        /// before Start, which is why callers wait for the previous thread before changing them.
        /// </summary>
        private void CALLAZA_m_ThreadTlac() {
            CALLAZA_ReportView callaza_l_clsReview = null;
            try {
                callaza_l_clsReview = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                callaza_l_clsReview.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation,
                    callaza_i_htRptParams, _sRptExportFile);
            }
            catch (Exception e) {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName +
                    ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
            }
            finally {
                if (callaza_l_clsReview != null) {
                    callaza_l_clsReview = null;
                }
            }
        }

        /// <summary>
        /// Sorting.
        /// </summary>
        public String m_SortTableManage(bool a_bDefault)
        {
            // Rebuilds the sort combo and applies the default saved sort. In default mode it
            // returns the ORDER BY text for the first load; otherwise it re-sorts the table when
            // the default differs from the selection before the rebuild and returns "". An error
            // shows a message and returns "".
            string sRet = "";

            try
            {
                //Get default from BookMark for given B/P
                string sDefColName = callaza_i_sboMatrixFakt.Columns.Item("Col2").TitleObject.Caption;
                string sDefOrderNameCs = "\"S_Kod\" ASC";
                string sDefOrderNameS2s = callaza_i_sboMatrixFakt.Columns.Item("Col2")
                    .TitleObject.Caption + " ASC";
                string sDefOrderName = "";
                string sDefOrderNameS2 = "";
                CALLAZA_p_Bussiness.m_SortTableGetDflt(callaza_i_sFormName
                    , sDefColName
                    , sDefOrderNameCs
                    , sDefOrderNameS2s
                    , out sDefOrderName
                    , out sDefOrderNameS2);

                //Get current of original
                string callaza_l_sOriSortNameCs = "";
                string callaza_l_sOriSortNameS2s = "";
                // The current selection is read before the valid values are replaced, since
                // rebuilding the list changes the selection.
                if (!a_bDefault)
                {
                    callaza_l_sOriSortNameCs = _sboCSrt.Selected.Value;
                    callaza_l_sOriSortNameS2s = _sboCSrt.Selected.Description;
                }

                //Get ValidValues list
                string callaza_l_sValVal = CALLAZA_p_Bussiness.m_SortTableGetVV(callaza_i_sFormName, out _sNewSorting);
                CALLAZA_m_SetItemValidValuesDB(_sboCSrt, callaza_l_sValVal, true);
                _sboCSrt.Select(sDefOrderName, BoSearchKey.psk_ByValue);

                if (a_bDefault)
                {
                    sRet = sDefOrderName;   // the ORDER BY text of the query (sDefOrderNameS2 is the text shown)
                }
                else
                {
                    // Re-sorts only when the default's order or display text differs from what was
                    // selected before.
                    if ((sDefOrderName != callaza_l_sOriSortNameCs)
                        || (sDefOrderNameS2 != callaza_l_sOriSortNameS2s))
                    {
                        CALLAZA_m_SortTable996(sDefOrderName);
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
            }
            return sRet;
        }   // m_SortTableManage

        #endregion
    }
}
