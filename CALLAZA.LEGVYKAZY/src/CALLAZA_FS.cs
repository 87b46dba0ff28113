/*
 * Drives a report form for a trial balance. The user sets a date range from year and month combos
 * or by typing dates, picks optional division, project and branch filters, and can mark accounts
 * in a matrix tree. When the print button is pressed, it builds a parameter table and a dataset
 * from an XSD schema, then opens the report viewer on its own thread. The full account table
 * `callaza_i_dtVsetkyUcty` is shared state: its `S_Row` column links matrix rows back to table
 * rows, and its `S_Mark` column records which accounts are selected. Account levels must be loaded
 * before the accounts, because the account loader fills the matrix from the first level row.
 * Branches are chosen in a separate form through a shared Hashtable, and the choice is read back
 * when this form is activated again.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using Lang = CALLAZA.Base.CALLAZA_Lang;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Definition of the CALLAZA_FS class
    /// </summary>
    //----------------------------------------------------------------------------------------------
    public class CALLAZA_FS : CALLAZA_Form
    {
        //------------------------------------------------------------------------------------------
        #region Declaration
        //------------------------------------------------------------------------------------------
        #region Variables
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Module name + class name
        /// </summary>
        private string callaza_i_sFormName = "CALLAZA_FS";

        /// <summary>
        /// Reference to the loaded add-on  
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Error message
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Datatable containing levels of accounts.
        /// </summary>
        private DataTable callaza_i_dtUrovneUctov;

        /// <summary>
        /// Datatable containing all accounts.
        /// </summary>
        private DataTable callaza_i_dtVsetkyUcty;

        /// <summary>
        /// Datatable containing all visible accounts in matrix.
        /// </summary>
        private DataTable callaza_i_dtUctyMatrixu;

        /// <summary>
        /// SQL select of levels of accounts.
        /// </summary>
        private string callaza_i_sSelectUrovneUctov = "";

        /// <summary>
        /// SQL select of the accounts.
        /// </summary>
        private string callaza_i_sSelectVsetkyUcty = "";

        /// <summary>
        /// SQL select of the settings of the report.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";

        /// <summary>
        /// SQL select of the framework accounts.
        /// </summary>
        private string callaza_i_sSelectVsetkyUctyRamcova = "";

        /// <summary>
        /// SQL select of levels of framework accounts.
        /// </summary>
        private string callaza_i_sSelectUrovneUctovRamcova = "";

        /// <summary>
        /// SQL select of the descriptions of the report.
        /// </summary>
        private string callaza_i_sSelectPopisy = "";

        /// <summary>
        /// SQL select of divisions.
        /// </summary>
        private string callaza_i_sSelectOPRC = "";

        /// <summary>
        /// SQL select of the projects.
        /// </summary>
        private string callaza_i_sSelectOPRJ = "";

        /// <summary>
        /// SQL select of the branches.
        /// </summary>
        private string callaza_i_sSelectOBPL = "";

        /// <summary>
        /// SQL select of the branch names.
        /// </summary>
        private string callaza_i_sSelectNazvyVybranychPobociek = "";

        /// <summary>
        /// Maximal level of accounts in tab Specified account.
        /// </summary>
        private string callaza_i_sUrovenUctovMax = "";

        /// <summary>
        /// Selected level of accounts in tab Specified account.
        /// </summary>
        private string callaza_i_sUroven = string.Empty;

        /// <summary>
        /// Reference to a matrix on the form  
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrix;

        /// <summary>
        /// Array containing chosen accounts.
        /// </summary>
        private string[] callaza_i_aVybraneUcty = new string[3];

        /// <summary>
        /// Dataset containing data of the trial balance.
        /// </summary>
        private DataSet callaza_i_dsObratovaPredvaha;

        /// <summary>
        /// Reference to the form FVU
        /// </summary>
        private CALLAZA_FVU callaza_i_clsFVU;

        /// <summary>
        /// Hashtable containing parameters for print
        /// </summary>
        private Hashtable callaza_i_htParams = new Hashtable();

        /// <summary>
        /// Search account from.
        /// </summary>
        private string callaza_i_sUcetOd = "";

        /// <summary>
        /// Search account to.
        /// </summary>
        private string callaza_i_sUcetDo = "";

        /// <summary>
        /// Divisions already loaded into the combo box.
        /// </summary>
        private bool callaza_i_bCSTRLoad;

        /// <summary>
        /// Set after the project combo has been filled from the database on its first click, so
        /// later clicks do not query again.
        /// </summary>
        private bool callaza_i_bCPRJLoad;

        /// <summary>
        /// Starts as "1" and is overwritten from the add-on each time the accounts are reloaded. It
        /// is exposed through `CALLAZA_p_VyberCislaUctov`.
        /// </summary>
        private string callaza_i_sVyberCislaUctov = "1";
        /// <summary>
        /// The mark that the next click on the matrix header writes to every account. Each header
        /// click toggles it between "x" and "", and any click on a single row clears it.
        /// </summary>
        private string callaza_i_sZnakStlpecX = "x";
        /// <summary>
        /// Suffix appended to the report name: "" for the default output, "_S" or "_E" from the
        /// output option buttons.
        /// </summary>
        private string callaza_i_sTypVystupu = "";
        private string callaza_i_sUctovaOsnova = "";
        /// <summary>
        /// Chart for which `callaza_i_dtVsetkyUcty` was last loaded. It starts empty, so the first
        /// time the account checkbox is on, the accounts are loaded.
        /// </summary>
        private string callaza_i_sUctovaOsnovaUcty = "";
        /// <summary>
        /// Report name and location. Both are set just before the print thread starts, and the
        /// thread reads them from these fields.
        /// </summary>
        private string callaza_i_sNameRpt = "";
        private string callaza_i_sLocation = "";

        /// <summary>
        /// Parameters for the form FZPOB
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Branches chosen in the branch form, keyed by branch. Only the keys are used, when
        /// building the comma list for the report and the branch-name query.
        /// </summary>
        private Hashtable _htPob = new Hashtable();
        /// <summary>
        /// Raised by the branch form through `CALLAZA_p_ActiveFZPOB`. It tells the next activation
        /// of this form to read back the branch choice.
        /// </summary>
        private bool _bActiveFZPOB = false;

        /// <summary>
        /// Last accepted value of each date field, keyed by item UID. When validation rejects a
        /// typed date, the field is restored from here.
        /// </summary>
        private Hashtable callaza_i_htValueOld = new Hashtable();
        #endregion
        //------------------------------------------------------------------------------------------
        #region Constructors
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Constructor when creating an instance of the class
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Reference to the loaded add-on</param>
        /// <param name="callaza_a_sFormName">Form name</param>
        /// <param name="callaza_a_ParentObject">Object instance in process of creation</param>
        //--------------------------------------------------------
        public CALLAZA_FS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The add-on reference is stored before the selects are read, because
            // `CALLAZA_p_Bussiness` goes through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Loading the SQL texts in the constructor makes them available before the form load
            // event fills the form from them.
            CALLAZA_m_SettingFormSelects();
            // Defaults to the ordinary chart of accounts. The matching option button on the form
            // sets the same value when pressed.
            callaza_i_sUctovaOsnova = "1";
        }

        //--------------------------------------------------------
        private void CALLAZA_m_SettingFormSelects()
        {
            // Each index picks one statement from the form's SQL source file: 0 settings, 1–2
            // accounts and levels, 3–4 their framework variants, 5 descriptions, 6–8 divisions,
            // projects and branches, 9 branch names. Some of these contain placeholder text that
            // is replaced with `Replace` before they run.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectVsetkyUctyRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectUrovneUctovRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectOPRJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectNazvyVybranychPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
        }
        #endregion
        //------------------------------------------------------------------------------------------
        #region Properties
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Reference to the loaded add-on  
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }

        /// <summary>
        /// Reference to the business layer
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

        /// <summary>
        /// CRYSTAL - itemized report or not.
        /// </summary>
        //--------------------------------------------------------
        public string CALLAZA_p_Polozkova
        {
            get
            {
                // Returns the item's converted value unchanged, so callers compare it with "Y"
                // themselves.
                return CALLAZA_p_Items["CALLAZA_HPOL"].CALLAZA_p_ValueConverted; 
            }
        }

        /// <summary>
        /// CRYSTAL - show grand Total?
        /// </summary>
        //--------------------------------------------------------
        public bool CALLAZA_p_ZobrazitCelkoveSucty
        {
            get
            {
                // Any value other than "Y", including an empty one, gives false.
                if (CALLAZA_p_Items["CALLAZA_HCSHK"].CALLAZA_p_ValueConverted == "Y")
                {
                    return true;
                }
                return false;
            }
        }

        public bool CALLAZA_p_ZobrazMaDatDal
        {
            get
            {
                // Shows debit and credit columns in the report, and with the "_E" output it also
                // adds the "_MD" suffix to the report name.
                if (CALLAZA_p_Items["CALLAZA_HMDD"].CALLAZA_p_ValueConverted == "Y")
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// CRYSTAL - ignore adjusting transactions.
        /// </summary>
        //--------------------------------------------------------
        public string CALLAZA_p_IgnorovanieUprav
        {
            get
            {
                // Normalises the checkbox to exactly "Y" or "N" for the report parameter, whatever
                // else the item holds.
                if (CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted == "Y")
                {
                    return "Y";
                }
                return "N";
            }
        }

        /// <summary>
        /// CRYSTAL - account names in foreign language.
        /// </summary>
        //--------------------------------------------------------
        public string CALLAZA_p_NazovCudziJazyk
        {
            get
            {
                // Normalises the checkbox to "Y" or "N" for the `@NazovCudziJazyk` report
                // parameter.
                if (CALLAZA_p_Items["CALLAZA_HNCJ"].CALLAZA_p_ValueConverted == "Y")
                {
                    return "Y";
                }
                return "N";
            }
        }

        public string CALLAZA_p_VyberCislaUctov
        {
            // Holds the account number choice loaded from the add-on in `CALLAZA_m_NacitajUcty`.
            get { return callaza_i_sVyberCislaUctov; }
            set { callaza_i_sVyberCislaUctov = value; }
        }

        /// <summary>
        /// Parameters for the branch selection form.
        /// </summary>
        //--------------------------------------------------------
        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            get
            {
                // Holds two keys, "DATA" and "SELECT", once `m_GetFZPOB` has run. The branch form
                // reads and updates this table.
                return _htFParamsFZPOB;
            }
        }

        /// <summary>
        /// Flag set by the branch selection form.
        /// </summary>
        //--------------------------------------------------------
        public bool CALLAZA_p_ActiveFZPOB
        {
            set
            {
                // Write-only, so the branch form can only raise the flag.
                // `CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE` reads it and clears it.
                _bActiveFZPOB = value;
            }
        }
        #endregion
        //------------------------------------------------------------------------------------------
        #endregion
        //------------------------------------------------------------------------------------------
        #region Function and subprocedure
        //------------------------------------------------------------------------------------------
        #region Event function and subprocedure
        //------------------------------------------------------------------------------------------
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's items, matrix reference and stored date values are set up before the base
            // load handling runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CM":
                    case "CALLAZA_CY":
                        // Changing either the month or the year recomputes both date fields to the
                        // first and last day of that month.
                        CALLAZA_m_SetObdobie();
                        break;
                    case "CALLAZA_CUR":
                        // The chosen level decides which accounts the matrix shows: every account
                        // at that level or above.
                        callaza_i_sUroven = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                        //Nahadzovanie jednotlivych uctov do matice
                        CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUroven, false);
                        break;
                    case "CALLAZA_CSTR":
                        // Reacts only when the value really changed, so re-selecting the same
                        // division leaves the checkbox alone.
                        if (pVal.ItemChanged)
                        {
                            if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "")
                            {
                                // The per-division breakdown checkbox (sent as `@p_PoStrediskach`)
                                // can be used only while no division is chosen. Picking one forces
                                // it to "N" and disables it.
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HZSTR", true);
                            }
                            else
                            {
                                CALLAZA_p_Items["CALLAZA_HZSTR"].CALLAZA_p_Value = "N";
                                CALLAZA_m_SwitchItemEnable("CALLAZA_HZSTR", false);
                            }
                        }                       
                        break;
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //--------------------------------------------
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BPRNT":
                        // Builds the parameters and the dataset, then starts the report viewer
                        // thread.
                        CALLAZA_m_GenerujCryslatR();
                        break;
                    case "CALLAZA_HUCT":
                        // Passing false also moves focus to the month combo before showing or
                        // hiding the account controls.
                        CALLAZA_m_HandleHUCT(false);
                        break;
                    case "CALLAZA_BHL":
                        // Opens the range search form as a child of this form and pre-fills it
                        // with the last range applied through `CALLAZA_m_OznacenieUctov`.
                        callaza_i_clsFVU = (CALLAZA_FVU)this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU", this, true);
                        callaza_i_clsFVU.CALLAZA_p_UcetOd = callaza_i_sUcetOd;
                        callaza_i_clsFVU.CALLAZA_p_UcetDo = callaza_i_sUcetDo;
                        break;
                    case "CALLAZA_OORNV":
                        callaza_i_sTypVystupu = "";
                        break;
                    case "CALLAZA_OORNS":
                        callaza_i_sTypVystupu = "_S";
                        break;
                    case "CALLAZA_OORE":
                        callaza_i_sTypVystupu = "_E";
                        break;
                    case "CALLAZA_OUOU":
                        // Switching the chart reloads levels and accounts at once only when the
                        // account section is visible. Otherwise the reload waits for
                        // `CALLAZA_m_HandleHUCT`, which compares the chart with the one last
                        // loaded.
                        callaza_i_sUctovaOsnova = "1";
                        if(CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                        {
                            CALLAZA_m_NaplUrovneUctov();
                            CALLAZA_m_NacitajUcty();
                        }
                        break;
                    case "CALLAZA_OUOR":
                        callaza_i_sUctovaOsnova = "2";
                        if (CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                        {
                            CALLAZA_m_NaplUrovneUctov();
                            CALLAZA_m_NacitajUcty();
                        }                            
                        break;
                    case "CALLAZA_BPob":
                        m_GetFZPOB();
                        break;
                    case "CALLAZA_HPob":
                        // Checking the branch box opens the branch form. Unchecking it discards
                        // every chosen branch.
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            m_GetFZPOB();
                        }
                        else
                        {
                            _htPob.Clear();
                        }
                        break;
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //--------------------------------------------
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":
                    if (pVal.ItemChanged)
                    {
                        // The converted date text is checked as a valid SQL date.
                        // `callaza_i_sErrMsg` receives the reason when the check fails.
                        if (!CALLAZA_p_Bussiness.m_VerifySqlDateTime(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg))
                        {
                            if (callaza_i_sErrMsg != "")
                            {
                                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            }
                            // Reverts to the last accepted value stored in `callaza_i_htValueOld`.
                            // `CALLAZA_m_LoadForm` seeds both keys, so the lookup finds a value
                            // after load.
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
                        }
                        else
                        {
                            // After a date is typed by hand, the year and month combos are
                            // disabled. They can then no longer overwrite the manual range through
                            // `CALLAZA_m_SetObdobie`.
                            CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
                            // Records the accepted value so that a later invalid entry can fall
                            // back to it.
                            callaza_i_htValueOld[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                        }
                    }
                    break;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //--------------------------------------------
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_CSTR":
                        // The division and project combos are filled from the database lazily, on
                        // their first click only. The flag stops a second query for the life of
                        // the form.
                        if(!callaza_i_bCSTRLoad)
                        {
                            callaza_i_sErrMsg = Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                            CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC, false);
                            callaza_i_bCSTRLoad = true;
                        }
                        break;
                    case "CALLAZA_CPRJ":
                        if (!callaza_i_bCPRJLoad)
                        {
                            callaza_i_sErrMsg = Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                            CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRJ, false);
                            callaza_i_bCPRJLoad = true;
                        }
                        break;
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            finally
            {
                // `CALLAZA_m_LoadingEnd` runs after every handled click, whether or not a loading
                // message was started.
                CALLAZA_m_LoadingEnd();
            }
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        //--------------------------------------------
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MUCT":
                    // Row 0 is the column header, and rows from 1 up are data rows. Only clicks in
                    // the mark column `Col1` are handled.
                    if (pVal.ColUID == "Col1" && pVal.Row > 0)
                    {
                        callaza_i_sZnakStlpecX = ""; //ak by sa vonu nechalo kliknutie povodne 
                        // Marking a row also marks all its descendants. Clearing a row clears its
                        // descendants and also clears the mark on each of its ancestors, since
                        // those are no longer fully selected.
                        if (callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) != "x")
                        {
                            CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "x");
                        }
                        else
                        {
                            CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "");
                            CALLAZA_m_OdznacenieNadradenychUctov(pVal.Row, "");
                        }
                    }
                    else if (pVal.ColUID == "Col1" && pVal.Row == 0)
                    {
                        CALLAZA_m_OznacenieVsetkychUctov();
                    }
                    break;
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        //--------------------------------------------

        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The branch form raises this flag before control returns here, so the branch
                // choice is read back only once per visit to that form.
                if (_bActiveFZPOB == true)
                {
                    _bActiveFZPOB = false;
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";

                    // This is the same Hashtable instance as `_htPob` when `m_GetFZPOB` set it, so
                    // the keys read here are the chosen branches.
                    Hashtable htData = (Hashtable)_htFParamsFZPOB["DATA"];
                    if (htData.Count > 0)
                    {
                        // Keys are sorted and joined with "|" for display. For example, keys "3"
                        // and "1" give "1|3". With no keys, the checkbox stays "N" and the field
                        // stays empty.
                        ArrayList sorted = new ArrayList(htData.Keys);
                        sorted.Sort();
                        int idx = 0;
                        string sData = "";
                        foreach (string sEntry in sorted)
                        {
                            idx++;
                            sData += (sEntry + "|");
                        }

                        if (sData != "")
                        {
                            // Removes the trailing "|" left by the loop.
                            sData = sData.Substring(0, sData.Length - 1);
                        }
                        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sData;
                        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch
            {

            }
            // Any exception while reading the branch choice is discarded, so activation still
            // reaches the base handler.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion
        //------------------------------------------------------------------------------------------
        #region Private procedure
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Form load subprocedure
        /// </summary>
        //--------------------------------------------------------
        private void CALLAZA_m_LoadForm()
        {
            string sMesiac = "";
            string sRok = "";
            try
            {
                //----------------------------------------
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                //***
                //----------------------------------------
                // Priradenie odkazu na matrix
                callaza_i_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MUCT"];
                //***

                //----------------------------------------
                // Datova podpora vo formulari
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                // The settings select fills the form's data source, and row 0 supplies the initial
                // item values.
                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                //***

                //----------------------------------------
                //obdobie vlastne
                sMesiac = DateTime.Today.Month.ToString();
                // A one-digit month gets a leading zero, so "3" becomes "03".
                // `CALLAZA_m_SetObdobie` concatenates year, month and day and relies on two-digit
                // months.
                sRok = DateTime.Today.Year.ToString();
                if (sMesiac.Length == 1)
                {
                    sMesiac = ("0" + sMesiac);
                }
                CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value = sRok;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = sMesiac;
                // Fills both date fields from the current year and month before their values are
                // recorded as the last accepted ones.
                CALLAZA_m_SetObdobie();
                //***
                CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_SboComboBox.ValidValues.Add("", Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));

                // `true` means load time: focus is not moved, but accounts are loaded if the
                // account checkbox starts as "Y".
                CALLAZA_m_HandleHUCT(true);//Show or hide combobox "CUR", matrix "MUCT" and button "BHL"

                // The branch checkbox and button are shown only when the business layer reports
                // branches enabled. Otherwise the branch parameter stays empty because the
                // checkbox cannot become "Y".
                if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;

                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;                   
                }
                // `Hashtable.Add` throws on a duplicate key, so this seeding works once per form
                // instance.
                callaza_i_htValueOld.Add("CALLAZA_EDF", CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
                callaza_i_htValueOld.Add("CALLAZA_EDT", CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);

            }
            catch (Exception error)
            {
                throw error;
            }
        }

        //--------------------------------------------
        private void CALLAZA_m_HandleHUCT(bool callaza_a_bLoad)//Show or hide combobox "CUR", matrix "MUCT" and button "BHL"
        {
            try
            {
                // On a user click, focus goes to the month combo before the account controls may
                // be hidden.
                if(callaza_a_bLoad == false )
                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CM";

                if (CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                {
                    // Reloads only when the chart differs from the one the accounts were last
                    // loaded for. Toggling the checkbox off and on again with the same chart keeps
                    // the existing marks.
                    if(callaza_i_sUctovaOsnovaUcty != callaza_i_sUctovaOsnova)
                    {
                        CALLAZA_m_NaplUrovneUctov();
                        CALLAZA_m_NacitajUcty();
                    }

                    callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_BHL"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_BHL"].CALLAZA_p_SboItem.Visible = false;                    
                }
            }
            catch (Exception error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleHUCT :: " + error.Message);
            }
        }

        //--------------------------------------------
        private void CALLAZA_m_SetObdobie()
        {
            try
            {
                // The day is fixed to "01". For example, year "2023" and month "02" give
                // "20230201", which is then converted to the form's date format.
                string odDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value +
                                  CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value +
                                  "01");
                CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value = odDate;
                                
                // `DaysInMonth` gives the last day, 28 for month 02 in a non-leap year. It is
                // always two digits, so the end date string keeps the same eight-character shape.
                int days = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                // Switches the add-on to US culture before the second conversion.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                odDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value +
                                  CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value +
                                  days.ToString());
                CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value = odDate;
            }
            catch (Exception error)
            {
                throw(error);
            }
        }      

        //-------------------------------------------- 
        private void CALLAZA_m_NaplnMatrixMUCT(string callaza_a_sUroven, bool callaza_a_bLoadForm)
        {
            // Parsing throws for a non-numeric level before the filter expression is built from
            // the same text. This happens outside the try, so the exception is not wrapped.
            int iUroven = int.Parse(callaza_a_sUroven);
            try
            {
                // During form or account loading, the caller manages status messages, so the
                // loading message and `CALLAZA_m_LoadingEnd` are skipped here.
                if (!callaza_a_bLoadForm)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                }      
                
                // Vybranie uctov, ktore zodpovedaju zadanej urovni uctov.
                callaza_i_dtUctyMatrixu = callaza_i_dtVsetkyUcty.Copy();
                foreach (DataRow row in callaza_i_dtUctyMatrixu.Select("Levels>" + callaza_a_sUroven))
                    row.Delete();
                callaza_i_dtUctyMatrixu.AcceptChanges();

                //----------------------------------------
                CALLAZA_p_SboForm.Freeze(true);
                callaza_i_clsMatrix.CALLAZA_m_Clear();
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_i_dtUctyMatrixu, false);
                callaza_i_clsMatrix.CALLAZA_m_Update();//--------------------------------------
                CALLAZA_p_SboForm.Freeze(false);
                //***

                if (!callaza_a_bLoadForm)
                {
                    CALLAZA_m_LoadingEnd();
                }
            }
            catch (Exception error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT :: " + error.Message);
            }
            finally
            {
                // The status bar is cleared whether the fill succeeded or not.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_NaplUrovneUctov()
        {
            // Picks the level select for the current chart. Any other value leaves the previous
            // table in place.
            switch (callaza_i_sUctovaOsnova)
            {
                case "1":
                    callaza_i_dtUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctov);
                    break;
                case "2":
                    callaza_i_dtUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctovRamcova);
                    break;
            }

            // Removes entries from index 0 until none remain, so levels from a previous chart do
            // not stay in the combo.
            while (CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Count > 0)
                CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Remove(0, BoSearchKey.psk_ByIndex);

            if (callaza_i_dtUrovneUctov.Rows.Count > 0)
            {
                string sValue;
                foreach (DataRow row in callaza_i_dtUrovneUctov.Rows)
                {
                    sValue = row[0].ToString();
                    // Every entry gets the same localized description, and only the value differs.
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Add(sValue, Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_02"));
                }
                // The first level becomes the selection. The last row's `Levels` is kept as the
                // deepest level, so the select's row order decides which is the first and which is
                // the maximum. An empty result leaves both untouched.
                CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Item(0).Value;
                callaza_i_sUrovenUctovMax = callaza_i_dtUrovneUctov.Rows[callaza_i_dtUrovneUctov.Rows.Count-1]["Levels"].ToString();
            }
        }

        //--------------------------------------------
        private void CALLAZA_m_NacitajUcty()
        {
            try
            {
                // Naplnenie DT urovni uctov
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                // The account number choice is refreshed from the add-on on each reload.
                callaza_i_sVyberCislaUctov = CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov;
                // Records the chart these accounts belong to, which `CALLAZA_m_HandleHUCT`
                // compares to avoid reloading.
                callaza_i_sUctovaOsnovaUcty = callaza_i_sUctovaOsnova;
                switch (callaza_i_sUctovaOsnova)
                {
                    case "1":
                        callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty);
                        break;
                    case "2":
                        callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUctyRamcova);
                        break;
                }

                for (int i = 0; i < callaza_i_dtVsetkyUcty.Rows.Count; i++)
                {
                    // S_Row is a 1-based position in callaza_i_dtVsetkyUcty. Matrix column Col0
                    // and the marking methods subtract 1 from it to get back to the row index, so
                    // renumber it whenever the table is reloaded.
                    callaza_i_dtVsetkyUcty.Rows[i]["S_Row"] = i + 1;
                }
                // Naplnanie Matrixu
                CALLAZA_m_NaplnMatrixMUCT(callaza_i_dtUrovneUctov.Rows[0]["Levels"].ToString(), true);
            }
            catch (Exception error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitajUcty :: " + error.Message);
            }
            finally
            {
                // The loading message is cleared even when loading fails.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        //--------------------------------------------
        private void CALLAZA_m_ZnaceniePodradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
        {
            string sCisloUctu = string.Empty;
            // `Clone` copies only the columns, so the two work tables start empty with the same
            // schema. Rows are then copied column by column, because a row cannot belong to two
            // tables.
            DataTable dtBufVsetkyUctyParent = callaza_i_dtVsetkyUcty.Clone();
            DataTable dtBufVsetkyUctyChild = callaza_i_dtVsetkyUcty.Clone();
            DataRow drNewRow;

            // - nastavenie - matrix riadok cislujeme od 1
            int iMatrixBufRow = int.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;
            // The clicked account is marked both in the full table and in its matrix cell. Its
            // code then becomes the parent code for the descendant search.
            callaza_i_dtVsetkyUcty.Rows[iMatrixBufRow]["S_Mark"] = callaza_a_sZnak;
            callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_a_iRowMatrix, callaza_a_sZnak);
            sCisloUctu = callaza_i_dtVsetkyUcty.Rows[iMatrixBufRow]["AcctCode_Account"].ToString();

            // - nastavenie - ostatne pocky
            dtBufVsetkyUctyParent.Rows.Clear();

            // -------------------- level 0
            foreach (DataRow row in callaza_i_dtVsetkyUcty.Select("FatherNum='" + sCisloUctu + "'"))
            {
                drNewRow = dtBufVsetkyUctyParent.NewRow();
                foreach (DataColumn column in dtBufVsetkyUctyParent.Columns)
                {
                    drNewRow[column.ColumnName] = row[column.ColumnName];
                }
                dtBufVsetkyUctyParent.Rows.Add(drNewRow);
            }
            // -------------------- level > 0
            while (dtBufVsetkyUctyParent.Rows.Count > 0)
            {
                dtBufVsetkyUctyChild.Rows.Clear();
                foreach (DataRow eachRow in dtBufVsetkyUctyParent.Rows)
                {
                    sCisloUctu = eachRow["AcctCode_Account"].ToString();
                    // The full table is always updated, even for accounts deeper than the level
                    // the matrix currently shows.
                    callaza_i_dtVsetkyUcty.Rows[int.Parse(eachRow["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;

                    //matrix
                    for (int iRow = callaza_a_iRowMatrix + 1; iRow <= callaza_i_dtUctyMatrixu.Rows.Count; iRow++)
                    {
                        if (callaza_i_dtUctyMatrixu.Rows[iRow - 1]["AcctCode_Account"].ToString() == sCisloUctu)
                        {
                            callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", iRow, callaza_a_sZnak);
                        }
                    }

                    //ostatne pocky
                    foreach (DataRow row in callaza_i_dtVsetkyUcty.Select("FatherNum='" + sCisloUctu + "'"))
                    {
                        drNewRow = dtBufVsetkyUctyChild.NewRow();
                        foreach (DataColumn column in dtBufVsetkyUctyChild.Columns)
                        {
                            drNewRow[column.ColumnName] = row[column.ColumnName];
                        }
                        dtBufVsetkyUctyChild.Rows.Add(drNewRow);
                    }
                }
                dtBufVsetkyUctyParent.Rows.Clear();
                // The next pass works on the children collected in this pass.
                dtBufVsetkyUctyParent = dtBufVsetkyUctyChild.Copy();
            }
        }

        //--------------------------------------------
        private void CALLAZA_m_OdznacenieNadradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
        {
            string sCisloUctu = string.Empty;
            DataRow drRowParent = null;
            DataRow drRowChild = null;

            // - nastavenie - matrix riadok cislujeme od 1
            int iMatrixBufRow = int.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;
            sCisloUctu = callaza_i_dtVsetkyUcty.Rows[iMatrixBufRow]["FatherNum"].ToString();

            // - nastavenie - ostatne
            foreach (DataRow row in callaza_i_dtVsetkyUcty.Select("AcctCode_Account='" + sCisloUctu + "'"))
            {
                drRowParent = row;
            }

            // Climbs one ancestor per pass. For example, clearing 501 clears 50, then 5. The loop
            // stops when `FatherNum` of 5 matches no account.
            while (drRowParent != null)
            {
                drRowChild = null;
                callaza_i_dtVsetkyUcty.Rows[int.Parse(drRowParent["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;

                //matrix
                for (int iRow = callaza_a_iRowMatrix - 1; iRow >= 1; iRow--)
                {
                    if (callaza_i_dtUctyMatrixu.Rows[iRow - 1]["AcctCode_Account"].ToString() == sCisloUctu)
                    {
                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", iRow, callaza_a_sZnak);
                    }
                }

                // Moves to the next ancestor: its parent code is read from the full table and then
                // looked up by account code.
                sCisloUctu = callaza_i_dtVsetkyUcty.Rows[int.Parse(drRowParent["S_Row"].ToString()) - 1]["FatherNum"].ToString();

                //ostatne
                foreach (DataRow row in callaza_i_dtVsetkyUcty.Select("AcctCode_Account='" + sCisloUctu + "'"))
                {
                    drRowChild = row;
                }
                drRowParent = drRowChild;
            }
        }

        //--------------------------------------------
        private void CALLAZA_m_OznacenieVsetkychUctov()
        {
            try
            {
                CALLAZA_p_SboForm.Freeze(true);

                // The current mark is applied, and the flag is flipped for the next header click.
                // From "x", all accounts are marked and the flag becomes ""; the next header click
                // clears them all.
                string sZnak = callaza_i_sZnakStlpecX;
                callaza_i_sZnakStlpecX = (callaza_i_sZnakStlpecX == "") ? "x" : "";

                // Every row of the full table gets the mark, including accounts not shown at the
                // current level. Only the visible matrix rows are written as cells.
                foreach (DataRow row in callaza_i_dtVsetkyUcty.Rows)
                {
                    row["S_Mark"] = sZnak;
                }

                for (int iRow = 1; iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); iRow++)
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", iRow, sZnak);
                }

                callaza_i_clsMatrix.CALLAZA_m_Update();
                CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception error)
            {
                throw error;
            }
        }

        //--------------------------------------------
        private bool CALLAZA_m_VyberUctov(string callaza_a_sZnaky)
        {
            // Returns true when every marked account fits into the three slots of
            // `callaza_i_aVybraneUcty`, and false with `callaza_i_sErrMsg` set when they do not.
            // With no marked accounts, all slots stay empty and it returns true.
            bool bErr = false;
            string sFatherBuf = string.Empty;//father
            string sWhereBuf = string.Empty;
            int iWhereBuf = 0;
            callaza_i_sErrMsg = string.Empty;

            for (int i = 0; i < callaza_i_aVybraneUcty.Length; i++)
            {
                callaza_i_aVybraneUcty[i] = string.Empty;
            }

            foreach (DataRow row in callaza_i_dtVsetkyUcty.Select("S_Mark='x'"))
            {
                // Each marked account adds an entry such as N'501000' (the quote comes from
                // callaza_a_sZnaky), with a comma before every entry except the first in a chunk.
                // For account 501000 that is 9 characters, or 10 with the comma.
                sWhereBuf = sFatherBuf + "N" + callaza_a_sZnaky + row["AcctCode_Account"].ToString() + callaza_a_sZnaky;
                // A slot only takes an entry that keeps it under 3000 characters. Otherwise the
                // entry starts the next slot.
                if ((callaza_i_aVybraneUcty[iWhereBuf].Length + sWhereBuf.Length) < 3000)
                {
                    callaza_i_aVybraneUcty[iWhereBuf] = callaza_i_aVybraneUcty[iWhereBuf] + sWhereBuf;
                }
                else
                {
                    // Moving past the last of the three slots stops collecting. The error message
                    // is looked up, and `iWhereBuf` equal to the array length makes the result
                    // false.
                    iWhereBuf++;
                    if (iWhereBuf.Equals(callaza_i_aVybraneUcty.Length))
                    {
                        callaza_i_sErrMsg = Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_VyberUctov_01");
                        break;
                    }
                    // The first entry of a new slot gets no leading comma, so each slot is a valid
                    // comma-separated list on its own.
                    sFatherBuf = string.Empty;
                    sWhereBuf = sFatherBuf + "N" + callaza_a_sZnaky + row["AcctCode_Account"].ToString() + callaza_a_sZnaky;
                    callaza_i_aVybraneUcty[iWhereBuf] = callaza_i_aVybraneUcty[iWhereBuf] + sWhereBuf;
                }                
                // Every entry after the first in a slot is preceded by a comma.
                sFatherBuf = ",";
            }

            if (iWhereBuf < callaza_i_aVybraneUcty.Length)
            {
                bErr = true;
            }
            return bErr;
        }

        //--------------------------------------------
        private void CALLAZA_m_GenerujCryslatR()
        {
            bool isValid = true;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                // The slots are emptied so that, when the account section is off, the report gets
                // three empty account parameters.
                for (int i = 0; i < callaza_i_aVybraneUcty.Length; i++)
                {
                    callaza_i_aVybraneUcty[i] = string.Empty;
                }

                if (CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                {
                    // Only with the account checkbox on are the marked accounts turned into quoted
                    // lists. A false result skips the report and shows the message.
                    isValid = CALLAZA_m_VyberUctov("'");
                }

                if (isValid)
                {                    
                    //Create hashtable and prepare values
                    Hashtable htParamsPrint = new Hashtable();
                    // Keys are the report's parameter names. The three account slots go out as
                    // `@SkupinyUctov1` to `@SkupinyUctov3`, in the order they were filled.
                    htParamsPrint.Add("@DateFrom", CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
                    htParamsPrint.Add("@DateTo", CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
                    htParamsPrint.Add("@NulRiadok", CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value);
                    htParamsPrint.Add("@Stredisko", CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value);
                    htParamsPrint.Add("@Projekt", CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value);
                    htParamsPrint.Add("@SkupinyUctov1", callaza_i_aVybraneUcty[0]);
                    htParamsPrint.Add("@SkupinyUctov2", callaza_i_aVybraneUcty[1]);
                    htParamsPrint.Add("@SkupinyUctov3", callaza_i_aVybraneUcty[2]);
                    htParamsPrint.Add("@IgnorovanieUprav", CALLAZA_p_IgnorovanieUprav);
                    htParamsPrint.Add("@NazovCudziJazyk", CALLAZA_p_NazovCudziJazyk);
                    htParamsPrint.Add("@SyntetickeUcty", callaza_i_sUctovaOsnova);
                    htParamsPrint.Add("@p_Lng", Lang.CALLAZA_p_MessagesLng);
                    htParamsPrint.Add("@Identifikator", "");
                    // The branch list is sent as comma-joined keys of `_htPob`, in the Hashtable's
                    // own enumeration order.
                    if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")                    
                        htParamsPrint.Add("@p_Pobocky", m_SetValueFZPOB(_htPob));
                    else
                        htParamsPrint.Add("@p_Pobocky", "");

                    htParamsPrint.Add("@p_PoStrediskach", CALLAZA_p_Items["CALLAZA_HZSTR"].CALLAZA_p_Value);

                    DataRow dr = null;                    
                    // The XSD file name is chosen by the itemized flag and must match the report
                    // chosen at the end. The same base name is used for both.
                    callaza_i_dsObratovaPredvaha = CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + 
                        ((CALLAZA_p_Polozkova == "Y") ? "CALLAZA_ObratovaPredvahaPolozkova" : "CALLAZA_ObratovaPredvaha") + 
                        CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                    string sUctoJedn = "";
                    string sSidlo = "";
                    string sPrintingHeader = "";

                    // Note the variable pairing: the admin "PrintingHeader" fills `sUctoJedn`,
                    // while "TotalsAccuracy" fills `sPrintingHeader`. That last value is parsed as
                    // an integer for `SumDec`, so a non-numeric value throws.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref sUctoJedn);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref sSidlo);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sPrintingHeader);

                    //Pripravenie riadka do suvahy
                    dr = callaza_i_dsObratovaPredvaha.Tables["Suvaha"].NewRow();
                    dr["UctoJedn"] = sUctoJedn;
                    // Carriage returns in the address become ", " so the address prints on one
                    // line.
                    dr["Sidlo"] = sSidlo.Replace("\r", ", ");
                    dr["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    dr["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Joins value and description with " - ", except when the description equals
                    // localized text _01, where nothing is joined. The same rule applies to the
                    // project.
                    dr["Stredisko"] = CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value + (CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_ComboDescription.Equals(Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01")) ? "" : " - ") + CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_ComboDescription;
                    dr["Projekt"] = CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value + (CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_ComboDescription.Equals(Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01")) ? "" : " - ") + CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_ComboDescription;

                    // Text _01 is used when no accounts were collected into the first slot, and
                    // text _02 otherwise.
                    dr["Ucty"] = callaza_i_aVybraneUcty[0].Equals(string.Empty) ? Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01") : Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_02");
                    // Text _03 is used only when both the division and the project values equal
                    // localized text _01, and text _04 otherwise.
                    dr["Popis1"] = (((CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value.Equals(Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01"))) && (CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value.Equals(Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01")))) ? Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_03") : Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_04"));
                    dr["SumDec"] = int.Parse(sPrintingHeader);
                    dr["ZobrazSpolu"] = CALLAZA_p_ZobrazitCelkoveSucty;
                    dr["ZobrazMaDatDal"] = CALLAZA_p_ZobrazMaDatDal;
                    dr["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);

                    if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
                    {
                        // The comma list of chosen branches replaces the placeholder in the
                        // branch-name select, with single quotes doubled. Names are joined with ",
                        // ". With no rows, the `Pobocka` column is left unset.
                        DataTable dtBranchNames = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNazvyVybranychPobociek.Replace("callaza_parameter", m_SetValueFZPOB(_htPob).Replace("'", "''")));
                        if (dtBranchNames.Rows.Count > 0)
                        {
                            string sDescriptionBranches = "";
                            foreach (DataRow drData in dtBranchNames.Rows)
                            {
                                sDescriptionBranches += (sDescriptionBranches != "" ? ", " : "") + drData["BPLName"].ToString();
                            }
                            dr["Pobocka"] = sDescriptionBranches;
                        }
                    }
                    else
                    {
                        dr["Pobocka"] = "";
                    }
                    callaza_i_dsObratovaPredvaha.Tables["Suvaha"].Rows.Add(dr);
                    //***

                    // Pridanie textov popisov do obratovej predvahy
                    string sSelect = callaza_i_sSelectPopisy.Replace("callaza_parameter1", Lang.CALLAZA_p_MessagesLng);
                    DataTable dtBufData = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
                    if (dtBufData.Rows.Count > 0)
                    {
                        // A single `Popisy` row is built only when the description select returns
                        // rows.
                        dr = callaza_i_dsObratovaPredvaha.Tables["Popisy"].NewRow();
                        foreach (DataColumn column in callaza_i_dsObratovaPredvaha.Tables["Popisy"].Columns)
                        {
                            // Each column of Popisy is filled from the row whose U_CALLAZA_ITM
                            // equals the column name. Columns with no match stay unset.
                            foreach (DataRow row in dtBufData.Select("U_CALLAZA_ITM='" + column.ColumnName + "'"))
                            {
                                // A "|" in the stored text becomes a line break in the report. If
                                // several rows match one column, the last one wins.
                                dr[column.ColumnName] = row["U_CALLAZA_OBS"].ToString().Replace("|", "\r\n");
                            }
                        }
                        callaza_i_dsObratovaPredvaha.Tables["Popisy"].Rows.Add(dr);
                        // Ties the description row to the single header row, through the parent
                        // relation defined in the XSD schema.
                        callaza_i_dsObratovaPredvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_i_dsObratovaPredvaha.Tables["Suvaha"].Rows[0]);
                    }
                    //***

                    //Launch Crystal Viewer
                    callaza_i_sNameRpt = ((CALLAZA_p_Polozkova == "Y") ? "CALLAZA_ObratovaPredvahaPolozkova" : "CALLAZA_ObratovaPredvaha") + callaza_i_sTypVystupu
                        + (CALLAZA_p_ZobrazMaDatDal && callaza_i_sTypVystupu == "_E" ? "_MD" : "");
                    callaza_i_sLocation = "ObratovaPredvaha";
                    // The print thread reads the report name, location, parameters and dataset
                    // from fields, so all four are assigned before the thread starts.
                    callaza_i_htParams = htParamsPrint;
                    Thread newThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
                    // The apartment state must be set to STA before `Start`, and the viewer runs
                    // on this thread rather than on the form's event thread.
                    newThread.SetApartmentState(ApartmentState.STA);
                    newThread.Start();
                }
                else
                {
                    // Reached only when the accounts did not fit into the three slots. It shows
                    // the message set by `CALLAZA_m_VyberUctov`.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + error.Message);
            }
            finally
            {
                // The loading message is cleared when the handler ends, while the report may still
                // be opening on its own thread.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // Runs on the separate print thread and builds the viewer from the fields set just
                // before the thread started.
                CALLAZA_ReportView callaza_l_clsReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
                callaza_l_clsReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams, callaza_i_dsObratovaPredvaha, true, false);
            }
            catch (Exception error)
            {
                // Errors are shown in a message box here, since an exception left unhandled on a
                // worker thread would end the process instead of reaching the form's handlers.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + error.Message);
            }
        }

        private void m_GetFZPOB()
        {
            try
            {
                // Both keys are created on the first call only. Later calls just overwrite their
                // values.
                if (_htFParamsFZPOB.Count == 0)
                {
                    _htFParamsFZPOB.Add("DATA", "");
                    _htFParamsFZPOB.Add("SELECT", "");
                }
                // `DATA` receives the same `_htPob` instance rather than a copy, so branches
                // changed through `DATA` are the ones later read from `_htPob`.
                _htFParamsFZPOB["DATA"] = _htPob;
                // The user name replaces the placeholder in the branch select, with single quotes
                // doubled.
                _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", CALLAZA_p_SboCompany.UserName.Replace("'", "''"));
                // The flag is cleared before the branch form opens, so only that form's later
                // signal makes activation read the choice back.
                _bActiveFZPOB = false;
                CALLAZA_p_CallerForm = this;
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
        }
       
        /// <summary>
        /// Joins the Hashtable's keys with commas. For example, keys 1 and 3 give "1,3" or "3,1",
        /// depending on enumeration order. An empty table gives "". Errors are shown in a message
        /// box, and whatever was built so far is returned.
        /// </summary>
        private string m_SetValueFZPOB(Hashtable a_htTmp)
        {
            string sValues = "";
            try
            {
                if (a_htTmp.Count > 0)
                {
                    string sData = "";
                    foreach (DictionaryEntry sEntry in a_htTmp)
                    {
                        sData = sEntry.Key.ToString() + (",");
                        sValues += sData;
                    }

                    if(sValues != "")
                    {
                        sValues = sValues.Substring(0, sValues.Length - 1);//Just remove the last comma (,)
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
            }
            return sValues;
        }

        #endregion
        //------------------------------------------------------------------------------------------
        #region Public procedure
        //------------------------------------------------------------------------------------------
        /// <summary>
        /// Oznaci polozky v maticovy vo formy s cisla uctov
        /// </summary>
        /// <param name="callaza_a_sUcetOd">Od</param>
        /// <param name="callaza_a_sUcetDo">Do</param>
        /// <param name="callaza_a_sZnak">Znak</param>
        //------------------------------------------------------------------------------------------
        public void CALLAZA_m_OznacenieUctov(string callaza_a_sUcetOd, string callaza_a_sUcetDo, string callaza_a_sZnak)
        {
            try
            {
                // Clearing the header mark means the next header click clears all accounts, as
                // after a single-row click.
                callaza_i_sZnakStlpecX = ""; //ak by sa vonu nechalo kliknutie povodne 
                callaza_i_sUcetOd = callaza_a_sUcetOd; // ulozenie v pripade nekolkych otvorenych formularov detto FVU ked sa otvory znovu tato vyhladavacka tak bude nastaveny na rovnake cisla uctov
                callaza_i_sUcetDo = callaza_a_sUcetDo;
                // Does nothing unless both ends of the range are given. The stored range is
                // updated even then.
                if (callaza_a_sUcetOd != "" && callaza_a_sUcetDo != "")
                {
                    // Switches the combo and the matrix to the deepest level, so that `S_Row` is
                    // used directly as the matrix row number below.
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_Value = callaza_i_sUrovenUctovMax;
                    CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUrovenUctovMax, false);
                    int iRow = 1;
                    // `S_Code` is compared as text, so for the range "500" to "599", "5100" falls
                    // inside it. Only accounts with `Postable` equal to "Y" are marked, and only
                    // in the full table's `S_Mark` and their matrix cells.
                    foreach (DataRow eachRow in callaza_i_dtVsetkyUcty.Select("S_Code >= '" + callaza_a_sUcetOd + "' AND S_Code <= '" + callaza_a_sUcetDo + "' AND Postable='Y'"))
                    {
                        iRow = int.Parse(eachRow["S_Row"].ToString());
                        eachRow["S_Mark"] = callaza_a_sZnak;
                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", iRow, callaza_a_sZnak);
                    }
                    // Selects and then deselects the last marked row, leaving no row selected.
                    // `iRow` stays 1 when nothing matched.
                    callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(iRow, true, false);
                    callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(iRow, false, false);
                }
            }
            catch (Exception error)
            {
                throw error;
            }
        }


        #endregion
        //------------------------------------------------------------------------------------------
        #endregion
        //------------------------------------------------------------------------------------------
    }
    //----------------------------------------------------------------------------------------------
}
