/*
 * Lets the user set up a general ledger report and shows it through CALLAZA_ReportView. The user
 * picks a date range from year and month combos or by typing, picks accounts from a tree shown in
 * the CALLAZA_MUCT matrix, picks branches through the CALLAZA_FZPOB form, and sets several option
 * buttons and checkboxes. Account selection lives in two shared tables: callaza_i_dtVsetkyUcty
 * holds every account with its S_Row position and S_Mark flag, and callaza_i_dtUctyMatrixu holds
 * the rows shown at the chosen level. The marking methods keep both tables and the matrix in step.
 * The constructor must load the query texts before CALLAZA_m_LoadForm runs, and account levels
 * must be loaded before the accounts. Printing turns the marks into up to three parameter strings,
 * fills a schema-based DataSet, and hands everything to a separate STA thread.
 */
namespace CALLAZA.EVDEREN
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Threading;
    using SAPbouiCOM;
    using SAPbobsCOM;
    using CALLAZA.Base;
    using CALLAZA.Base.AddOn;
    using CALLAZA.Base.Bussiness;
    using CALLAZA.Base.DataClasses;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.Application;
    using DataTable = System.Data.DataTable;
    using DataColumn = System.Data.DataColumn;

    public class CALLAZA_FHK : CALLAZA_Form
    {
        /// <summary>
        /// Add-on passed to the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read
        /// through this field.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Level rows for the current chart type. Column 0 fills the CALLAZA_CUR combo, and the
        /// last row's Levels value becomes callaza_i_sUrovenUctovMax.
        /// </summary>
        private DataTable callaza_i_dtUrovneUctov;
        /// <summary>
        /// Every account for the current chart type. S_Row is the 1-based row position set in
        /// CALLAZA_m_NacitajUcty, and S_Mark is "x" or "". Together they hold the selection for the
        /// whole tree, including rows the matrix currently hides.
        /// </summary>
        private DataTable callaza_i_dtVsetkyUcty;
        /// <summary>
        /// Copy of callaza_i_dtVsetkyUcty without rows deeper than the chosen level. Its row i-1
        /// matches matrix row i.
        /// </summary>
        private DataTable callaza_i_dtUctyMatrixu;
        /// <summary>
        /// CALLAZA_FVU form opened by the CALLAZA_BHL button. It receives the last account range
        /// given to CALLAZA_m_OznacenieUctov.
        /// </summary>
        private CALLAZA_FVU callaza_i_clsFVU;
        /// <summary>
        /// Wrapper for the CALLAZA_MUCT matrix. It is assigned in CALLAZA_m_LoadForm, so every
        /// method that fills or marks the matrix depends on LoadForm having run first.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrix;
        /// <summary>
        /// Report data rebuilt on each print. The print thread reads it after
        /// CALLAZA_m_GenerujCryslatR returns.
        /// </summary>
        private DataSet callaza_i_dsHlavnaKniha;
        /// <summary>
        /// When true, the next form activation reads the branch selection. It is set through
        /// CALLAZA_p_ActiveFZPOB and cleared when the branch form opens and when the selection is
        /// read.
        /// </summary>
        private bool _bActiveFZPOB;
        /// <summary>
        /// Flags that load the CALLAZA_CSTR and CALLAZA_CPRJ combo values only on their first
        /// click. Once true, a flag stays true for the life of the form.
        /// </summary>
        private bool callaza_i_bCSTRLoad;
        private bool callaza_i_bCPRJLoad;
        /// <summary>
        /// Last error text. Date validation, CALLAZA_m_VyberUctov and the print path all use it; a
        /// print fault message box reads whatever VyberUctov left here.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Query texts fetched by index 0 to 10 in CALLAZA_m_SettingFormSelects. Several contain
        /// tokens that are replaced before execution.
        /// </summary>
        private string callaza_i_sSelectNastavenia = "";
        private string callaza_i_sSelectVsetkyUcty = "";
        private string callaza_i_sSelectUrovneUctov = "";
        private string callaza_i_sSelectVsetkyUctyRamcova = "";
        private string callaza_i_sSelectUrovneUctovRamcova = "";
        private string callaza_i_sSelectPopisy = "";
        private string callaza_i_sSelectOBPL = "";
        private string callaza_i_sSelectNazvyVybranychPobociek = "";
        private string callaza_i_sSelectOPRC = "";
        private string callaza_i_sSelectOPRJ = "";
        private string callaza_i_sSelectObdobie = "";
        /// <summary>
        /// Highest account level, taken from the last level row. CALLAZA_m_OznacenieUctov uses it
        /// to show every account before marking a range.
        /// </summary>
        private string callaza_i_sUrovenUctovMax = "";
        /// <summary>
        /// Level last chosen in CALLAZA_CUR.
        /// </summary>
        private string callaza_i_sUroven = string.Empty;
        private string[] callaza_i_aVybraneUcty = new string[3];
        /// <summary>
        /// Range bounds kept from the last CALLAZA_m_OznacenieUctov call so the next CALLAZA_FVU
        /// form opens with them.
        /// </summary>
        private string callaza_i_sUcetOd = "";
        private string callaza_i_sUcetDo = "";
        /// <summary>
        /// Starts as "1" and is overwritten from the add-on each time accounts are loaded.
        /// </summary>
        private string callaza_i_sVyberCislaUctov = "1";
        /// <summary>
        /// Mark that the next click on the Col1 header applies to every account. It starts as "x",
        /// so the first header click marks everything, and then toggles. Row clicks and range
        /// marking reset it to "", so the following header click clears everything.
        /// </summary>
        private string callaza_i_sZnakStlpecX = "x";
        private string callaza_i_sPociatocnyStav = "";
        /// <summary>
        /// Suffix appended to the report name: "", "_S" or "_E", chosen by the output option
        /// buttons.
        /// </summary>
        private string callaza_i_sTypVystupu = "";
        private string callaza_i_sUctovaOsnova = "";
        /// <summary>
        /// Chart type the account tables were last loaded for. CALLAZA_m_HandleHUCT compares it
        /// with callaza_i_sUctovaOsnova to skip a reload. It is "" until the first load.
        /// </summary>
        private string callaza_i_sUctovaOsnovaUcty = "";
        /// <summary>
        /// "2" makes the report header use the system currency; any other value uses the local
        /// currency.
        /// </summary>
        private string callaza_i_sMenaZostavy = "";
        /// <summary>
        /// Report name and location handed to the print thread through fields rather than
        /// arguments.
        /// </summary>
        private string callaza_i_sNameRpt = "";
        private string callaza_i_sLocation = "";
        /// <summary>
        /// Parameter table handed to the print thread.
        /// </summary>
        private Hashtable callaza_i_htParams = new Hashtable();
        /// <summary>
        /// Exchange table for the branch form. "DATA" holds the _htPob instance and "SELECT" holds
        /// the branch query.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Chosen branches, stored as keys. The same instance is stored under "DATA", so changes
        /// made through that entry show up here.
        /// </summary>
        private Hashtable _htPob = new Hashtable();
        /// <summary>
        /// Last accepted value of each date field. It is seeded in CALLAZA_m_LoadForm and used to
        /// undo an invalid entry.
        /// </summary>
        private Hashtable callaza_i_htValueOld = new Hashtable();

        /// <summary>Property CALLAZA_p_AddOn - CALLAZA_FHK</summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>Property CALLAZA_p_Bussiness - CALLAZA_FHK</summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }
		/// <summary>Property CALLAZA_p_Polozkova - CALLAZA_FHK</summary>
		public string CALLAZA_p_Polozkova
        {
            get
            {
                // Raw CALLAZA_HPOL value. "Y" selects the itemized schema and report name when
                // printing.
                return CALLAZA_p_Items["CALLAZA_HPOL"].CALLAZA_p_ValueConverted;
            }
        }
        /// <summary>Property CALLAZA_p_ZobrazitCelkoveSucty - CALLAZA_FHK</summary>
        public bool CALLAZA_p_ZobrazitCelkoveSucty
        {
            get
            {
                // True only when the checkbox value is exactly "Y"; any other value, including "",
                // gives false.
                if (CALLAZA_p_Items["CALLAZA_HCSHK"].CALLAZA_p_ValueConverted == "Y")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public bool CALLAZA_p_ZobrazMaDatDal
        {
            get
            {
                // Same rule for CALLAZA_HMDD. When true, it fills the ZobrazMaDatDal header field
                // and can add "_MD" to the report name.
                if (CALLAZA_p_Items["CALLAZA_HMDD"].CALLAZA_p_ValueConverted == "Y")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
		
        /// <summary>Property CALLAZA_p_IgnorovanieUprav - CALLAZA_FHK</summary>
        public string CALLAZA_p_IgnorovanieUprav
        {
            get
            {
                // Normalized to the string "Y" or "N" because it is passed as a report parameter,
                // not as a bool.
                if (CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted == "Y")
                {
                    return "Y";
                }
                else
                {
                    return "N";
                }
            }
        }

        /// <summary>Property CALLAZA_p_NazovCudziJazyk - CALLAZA_FHK</summary>
        public string CALLAZA_p_NazovCudziJazyk
        {
            get
            {
                // Same "Y"/"N" normalization for CALLAZA_HNCJ, sent as @NazovCudziJazyk.
                if (CALLAZA_p_Items["CALLAZA_HNCJ"].CALLAZA_p_ValueConverted == "Y")
                {
                    return "Y";
                }
                else
                {
                    return "N";
                }
            }
        }
		
		/// <summary>Property CALLAZA_p_VyberCislaUctov - CALLAZA_FHK</summary>
		public string CALLAZA_p_VyberCislaUctov
		{
			get
			{
				return callaza_i_sVyberCislaUctov;
			}
			set
			{
				callaza_i_sVyberCislaUctov = value;
			}
		}

		/// <summary>Property CALLAZA_p_FParamsFZPOB - CALLAZA_FHK</summary>
		public Hashtable CALLAZA_p_FParamsFZPOB
		{
			get
			{
				// Returns the live table, not a copy, so the branch form and this form share the
				// same entries.
				return _htFParamsFZPOB;
			}
		}

		/// <summary>Property CALLAZA_p_ActiveFZPOB - CALLAZA_FHK</summary>
		public bool CALLAZA_p_ActiveFZPOB
		{
			// Write-only. Setting true makes the next FORM_ACTIVATE copy the branch selection into
			// CALLAZA_EPob and CALLAZA_HPob.
			set
			{
				_bActiveFZPOB = value;
			}
        }

        /// <summary>CALLAZA_FHK - Constructor</summary>
        public CALLAZA_FHK(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be stored before the query load below, because CALLAZA_p_Bussiness reads this
            // field.
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingFormSelects();

            // Chart type "1" is the default until CALLAZA_OUOR is pressed.
            callaza_i_sUctovaOsnova = "1";
        }

        /// <summary>CALLAZA_m_SettingFormSelects -CALLAZA_FHK</summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Index 0 is the settings query used by CALLAZA_m_LoadForm. Indexes 1 to 10 feed the
            // account, level, description, branch, combo and period lookups.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectVsetkyUctyRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectUrovneUctovRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectNazvyVybranychPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectOPRJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
            callaza_i_sSelectObdobie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
        }

        #region ==== CALLAZA_m_FormLoadEvent ====
        
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own setup runs before the base load handler.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region ==== CALLAZA_m_COMBO_SELECT_BeforeActionFALSE ====

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // Changing month or year recomputes both CALLAZA_EDF and CALLAZA_EDT through
                // CALLAZA_m_SetYear, which replaces any dates typed earlier.
                case "CALLAZA_CM":
                case "CALLAZA_CY":
                    this.CALLAZA_m_SetYear();
                    break;

                // A new level rebuilds the matrix from the full account table. The copied rows
                // carry their S_Mark values with them.
                case "CALLAZA_CUR":
                    callaza_i_sUroven = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    this.CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUroven, false);
                    break;

                case "CALLAZA_CSTR":                    // Stredisko
                    if (pVal.ItemChanged)
                    {
                        // Acts only on a real change. An empty choice re-enables CALLAZA_HZSTR. A
                        // specific choice forces CALLAZA_HZSTR to "N" and disables it, so the two
                        // options are never both active.
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "")
                        {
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
            // The base handler always runs after the form's own handling.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ==== CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE ====

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // Builds the parameters and DataSet, then starts the report thread.
                case "CALLAZA_BPRNT":
                    this.CALLAZA_m_GenerujCryslatR();
                    break;

                // Passes false so focus moves away from the checkbox while the account items are
                // shown or hidden.
                case "CALLAZA_HUCT":
                    this.CALLAZA_m_HandleHUCT(false);
                    break;

                case "CALLAZA_BHL":
                    {
                        // Opens CALLAZA_FVU with this form as its parent and seeds it with the
                        // last range.
                        callaza_i_clsFVU = (CALLAZA_FVU)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU", this, true);

                        callaza_i_clsFVU.CALLAZA_p_UcetOd = callaza_i_sUcetOd;
                        callaza_i_clsFVU.CALLAZA_p_UcetDo = callaza_i_sUcetDo;
                    }
                    break;

                // The two buttons set the value sent as @PociatocneStavy.
                case "CALLAZA_OPSUO":
                    {
                        callaza_i_sPociatocnyStav = "1";
                    }
                    break;

                case "CALLAZA_OPSSO":
                    {
                        callaza_i_sPociatocnyStav = "2";
                    }
                    break;

                // The three output buttons set the suffix used in the report name.
                case "CALLAZA_OTVNV":
                    {
                        callaza_i_sTypVystupu = "";
                    }
                    break;

                case "CALLAZA_OTVNS":
                    {
                        callaza_i_sTypVystupu = "_S";
                    }
                    break;

                case "CALLAZA_OTVE":
                    {
                        callaza_i_sTypVystupu = "_E";
                    }
                    break;

                // Reloads levels and accounts only while the account list is shown. Otherwise
                // callaza_i_sUctovaOsnovaUcty no longer matches, so CALLAZA_m_HandleHUCT reloads
                // them when the list is next shown.
                case "CALLAZA_OUOU":
                    {
                        callaza_i_sUctovaOsnova = "1";
                        if (CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                        {
                            this.CALLAZA_m_NaplUrovneUctov();
                            this.CALLAZA_m_NacitajUcty();
                        }
                    }
                    break;

                // Same as CALLAZA_OUOU, but for chart type "2" and its pair of queries.
                case "CALLAZA_OUOR":
                    {
                        callaza_i_sUctovaOsnova = "2";
                        if (CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                        {
                            this.CALLAZA_m_NaplUrovneUctov();
                            this.CALLAZA_m_NacitajUcty();
                        }
                    }
                    break;

                // The two currency buttons set callaza_i_sMenaZostavy, which picks the currency
                // shown in the report header.
                case "CALLAZA_OFM":
                    {
                        callaza_i_sMenaZostavy = "1";
                    }
                    break;

                case "CALLAZA_OSM":
                    {
                        callaza_i_sMenaZostavy = "2";
                    }
                    break;
                // Opens the branch picker with the current selection.
                case "CALLAZA_BPob":
                    {
                        this.m_GetFZPOB();
                    }
                    break;

                // Checking opens the branch picker; unchecking drops every chosen branch.
                case "CALLAZA_HPob":
                    {
                        if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
                        {
                            this.m_GetFZPOB();
                        }
                        else
                        {
                            this._htPob.Clear();
                        }
                    }
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region ==== CALLAZA_m_VALIDATE_BeforeActionFALSE - CALLAZA_FHK ====
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_EDT":
                case "CALLAZA_EDF":
                    // Only a changed date field is checked.
                    if (pVal.ItemChanged)
                    {
                        if (!CALLAZA_p_Bussiness.m_VerifySqlDateTime(CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted, out callaza_i_sErrMsg))
                        {
                            if (callaza_i_sErrMsg != "")
                            {
                                CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                            }
                            // An invalid date is put back to the last accepted value.
                            // callaza_i_htValueOld is seeded in LoadForm, so both date fields must
                            // have entries before validation can run.
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
                        }
                        else
                        {
                            // After a valid typed date, the year and month combos are disabled.
                            // Their handler would otherwise overwrite both dates through
                            // CALLAZA_m_SetYear.
                            CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;

                            // Records the value so a later invalid entry reverts to it.
                            callaza_i_htValueOld[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
                        }
                    }
                    break;
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region ==== CALLAZA_m_CLICK_BeforeActionTRUE - CALLAZA_FHK ====

        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // The combo values come from the query only on the first click. Later clicks
                    // keep the list already loaded, including the empty entry added in
                    // CALLAZA_m_LoadForm.
                    case "CALLAZA_CSTR":
                        {
                            if (!callaza_i_bCSTRLoad)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                                CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                                this.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC, false);
                                callaza_i_bCSTRLoad = true;
                            }
                        }
                        break;
                    // Same lazy load for CALLAZA_CPRJ, using the callaza_i_sSelectOPRJ query.
                    case "CALLAZA_CPRJ":
                        {
                            if (!callaza_i_bCPRJLoad)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
                                CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
                                this.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRJ, false);
                                
                                callaza_i_bCPRJLoad = true;
                            }
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // CALLAZA_m_LoadingEnd runs on every click, even when nothing was loaded and
                // CALLAZA_m_LoadingBegin was not called.
                CALLAZA_m_LoadingEnd();
            }

            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ==== CALLAZA_m_CLICK_BeforeActionFALSE - CALLAZA_FHK ====

        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MUCT":
                    {
                        // Only Col1 clicks on data rows (Row > 0) change marks.
                        if (pVal.ColUID == "Col1" && pVal.Row > 0)          // Ucet
                        {
                            // After a single-row change, the next header click clears all marks
                            // instead of setting them.
                            callaza_i_sZnakStlpecX = "";

                            // An unmarked row gets "x" with all its descendants. A marked row is
                            // cleared with its descendants and all its ancestors, so no parent
                            // stays marked over a cleared child.
                            if (callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) != "x")
                            {
                                this.CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "x");
                            }
                            else
                            {
                                this.CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "");
                                this.CALLAZA_m_OdznacenieNadradenychUctov(pVal.Row, "");
                            }
                        }
                        else if (pVal.ColUID == "Col1" && pVal.Row == 0)    // Ucet
                        {
                            this.CALLAZA_m_OznacenieVsetkychUctov();
                        }
                    }
                    break;
            }
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ==== CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE - CALLAZA_FHK ====

        /// <param name="pVal">ItemEvent</param>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            try
            {
                // Acts only on the activation that follows the branch form setting the flag. Any
                // other activation leaves the branch fields untouched.
                if (_bActiveFZPOB)
                {
                    _bActiveFZPOB = false;
                    // Both fields are reset first, so an empty selection leaves the checkbox
                    // unchecked and the text blank.
                    CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
                    CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
                    // Any exception in this block, such as "DATA" not holding a Hashtable, is
                    // dropped by the empty catch below so the base handler still runs.
                    Hashtable _htTmp = (Hashtable)this._htFParamsFZPOB["DATA"];
                    if (_htTmp.Count > 0)
                    {
                        ArrayList al = new ArrayList(_htTmp.Keys);
                        // Keys are sorted as strings before joining with "|". For example, keys
                        // "2", "10" and "1" give "1|10|2".
                        al.Sort();
                        int _Row = 0;
                        string _Accounts = "";
                        foreach (string _key in al)
                        {
                            _Row = _Row + 1;
                            _Accounts = _Accounts + _key + "|";
                        }

                        if (_Accounts != "")
                        {
                            // Removes the trailing "|".
                            _Accounts = _Accounts.Substring(0, _Accounts.Length - 1);
                        }
                        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = _Accounts;
                        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
                    }
                }
            }
            catch
            {

            }

            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ==== CALLAZA_m_LoadForm - CALLAZA_FHK ====

        private void CALLAZA_m_LoadForm()
        {
            string _sMesiac = "";
            string _sRok = "";
            try
            {
                // Turns off all six toolbar icons for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MUCT"];

                // Fetches the settings row and copies its values into the form items.
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);

                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                // The month is padded to two digits, so 3 becomes "03". This keeps the yyyyMM and
                // yyyyMMdd strings built in CALLAZA_m_SetYear and CALLAZA_m_SetMonth well formed.
                _sMesiac = DateTime.Today.Month.ToString();
                _sRok = DateTime.Today.Year.ToString();

                if (_sMesiac.Length == 1)
                {
                    _sMesiac = "0" + _sMesiac;
                }

                CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value = _sRok;
                CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = _sMesiac;
                // Fills CALLAZA_EDF and CALLAZA_EDT from the current year and month.
                this.CALLAZA_m_SetYear();

                // Puts an empty-code entry first in both combos, with its text from the language
                // table. Printing compares against this text to decide whether to add " - ".
                CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
                // Selects the first CALLAZA_CTU entry by index.
                CALLAZA_p_Items["CALLAZA_CTU"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);

                // Passes true so focus is not moved while the form is still loading.
                this.CALLAZA_m_HandleHUCT(true);

                // The second currency option is enabled only when the local and system currencies
                // differ.
                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency != CALLAZA_p_AddOn.CALLAZA_p_SystemCurrency)
                {
                    CALLAZA_p_Items["CALLAZA_OSM"].CALLAZA_p_SboItem.Enabled = true;
                }

                // The branch checkbox and button are shown only when CALLAZA_m_EnableBranches
                // returns true.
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

                // Hashtable.Add throws on an existing key, so these seed lines work only on the
                // first CALLAZA_m_LoadForm call for this instance.
                callaza_i_htValueOld.Add("CALLAZA_EDF", CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
                callaza_i_htValueOld.Add("CALLAZA_EDT", CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region ==== CALLAZA_m_HandleHUCT - CALLAZA_FHK ====

        /// <param name="callaza_a_bLoad">Urcuje ci sa form nacitava</param>
        private void CALLAZA_m_HandleHUCT(bool callaza_a_bLoad)
        {
            try
            {
                // Focus moves to CALLAZA_CM only on a user toggle, not during load.
                if (!callaza_a_bLoad)
                {
                    CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CM";
                }

                if (CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                {
                    // Reloads only when the chart type differs from the last load. The first time
                    // the stored type is "", so the tables are always loaded.
                    if (callaza_i_sUctovaOsnovaUcty != callaza_i_sUctovaOsnova)
                    {
                        // Levels must come first, because CALLAZA_m_NacitajUcty reads
                        // callaza_i_dtUrovneUctov to choose the starting level.
                        this.CALLAZA_m_NaplUrovneUctov();
                        this.CALLAZA_m_NacitajUcty();
                    }

                    // Nastavi polozky viditelne
                    callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboItem.Visible = true;
                    CALLAZA_p_Items["CALLAZA_BHL"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    // Nastavi polozky neviditelne
                    callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_BHL"].CALLAZA_p_SboItem.Visible = false;
                }
            }
            catch (Exception e)
            {
                // Wraps the message with the form and method name; the original stack trace is not
                // carried over.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_HandleHUCT :: " + e.Message);
            }
        }

        #endregion

        #region ==== CALLAZA_m_SetYear - CALLAZA_FHK ====

        private void CALLAZA_m_SetYear()
        {
            try
            {
                // The period query has the token callaza_RokMesiac replaced with yyyyMM. If it
                // returns nothing, the period falls back to 1 January of the chosen year.
                string _dtMinDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectObdobie.Replace("callaza_RokMesiac", CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value)));
                if (_dtMinDatum == "")
                {
                    // The fallback builds yyyy0101 from the chosen year before converting it to
                    // the display format.
                    _dtMinDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + "0101");
                }
                CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value = _dtMinDatum;
                // CALLAZA_EDT is always recomputed after CALLAZA_EDF.
                this.CALLAZA_m_SetMonth();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region ==== CALLAZA_m_SetMonth - CALLAZA_FHK ====

        private void CALLAZA_m_SetMonth()
        {
            try
            {
                // Both combo values are parsed as integers, so non-numeric values throw
                // FormatException. For example, month "02" in a leap year gives 29.
                int iLastDay = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                // Joins year, two-digit month and last day into yyyyMMdd. The last day is always
                // 28 or more, so it never needs padding. For example, month "04" ends on day 30.
                string _dtMaxDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + iLastDay.ToString());
                CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value = _dtMaxDatum;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region ==== CALLAZA_m_NaplnMatrixMUCT - CALLAZA_FHK ====

        /// <param name="callaza_a_sUroven">Uroven uctov matrixu</param>
        /// <param name="callaza_a_bLoadForm">Urcuje ci sa form nacitava</param>
        private void CALLAZA_m_NaplnMatrixMUCT(string callaza_a_sUroven, bool callaza_a_bLoadForm)
        {
            // The level is parsed before the try, so a non-numeric level throws without the
            // form-name prefix.
            int callaza_l_iUroven = int.Parse(callaza_a_sUroven);

            try
            {
                // The loading message appears only for user-driven refreshes. During load,
                // CALLAZA_m_NacitajUcty shows its own.
                if (!callaza_a_bLoadForm)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                }

                // Rebuilt from the full table on every call, so the matrix copy never drifts from
                // callaza_i_dtVsetkyUcty.
                this.callaza_i_dtUctyMatrixu = this.callaza_i_dtVsetkyUcty.Copy();

                // Deletes rows whose Levels value is greater than the chosen level. For example,
                // level "2" keeps levels 1 and 2.
                foreach (DataRow callaza_l_drDelete in this.callaza_i_dtUctyMatrixu.Select("Levels>" + callaza_a_sUroven))
                {
                    callaza_l_drDelete.Delete();
                }

                // Napl‚cha Matrix
                this.CALLAZA_p_SboForm.Freeze(true);

                callaza_i_clsMatrix.CALLAZA_m_Clear();
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(this.callaza_i_dtUctyMatrixu, false);
                callaza_i_clsMatrix.CALLAZA_m_Update();

                this.CALLAZA_p_SboForm.Freeze(false);

                // CALLAZA_m_LoadingEnd runs only on user-driven refreshes.
                if (!callaza_a_bLoadForm)
                {
                    CALLAZA_m_LoadingEnd();
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT :: " + e.Message);
            }
            finally
            {
                // The status bar is cleared whether the refresh succeeded or failed.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #endregion

        #region ==== CALLAZA_m_NaplUrovneUctov - CALLAZA_FHK ====

        private void CALLAZA_m_NaplUrovneUctov()
        {
            try
            {
                // A chart type other than "1" or "2" leaves the previous level table in place.
                switch (callaza_i_sUctovaOsnova)
                {
                    case "1":
                        callaza_i_dtUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctov);
                        break;

                    case "2":
                        callaza_i_dtUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctovRamcova);
                        break;
                }

                // Vymaze Combobox
                while (CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Count > 0)
                {
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Remove(0, BoSearchKey.psk_Index);
                }

                // Naplni Combobox urovnami uctov
                if (this.callaza_i_dtUrovneUctov.Rows.Count > 0)
                {
                    foreach (DataRow callaza_l_drRow in this.callaza_i_dtUrovneUctov.Rows)
                    {
                        string callaza_l_sRow = callaza_l_drRow[0].ToString();

                        // Every level gets the same description text from the language table.
                        CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_l_sRow, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_02"));
                    }

                    // Selects the first level, which is also the level CALLAZA_m_NacitajUcty fills
                    // the matrix with.
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_Value = ((ValidValues)CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues).Item(0).Value;

                    // Takes the maximum from the last row, so the level query must return levels
                    // in ascending order.
                    callaza_i_sUrovenUctovMax = this.callaza_i_dtUrovneUctov.Rows[this.callaza_i_dtUrovneUctov.Rows.Count - 1]["Levels"].ToString();
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplUrovneUctov :: " + e.Message);
            }
        }

        #endregion

        #region ==== CALLAZA_m_NacitajUcty - CALLAZA_FHK ====

        private void CALLAZA_m_NacitajUcty()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Refreshes the stored value from the add-on on each load.
                callaza_i_sVyberCislaUctov = CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov;

                // Records which chart type these tables belong to, for the reload check in
                // CALLAZA_m_HandleHUCT.
                callaza_i_sUctovaOsnovaUcty = callaza_i_sUctovaOsnova;

                switch (callaza_i_sUctovaOsnova)
                {
                    case "1":   // Syntetick‚ ˙Qty
                        callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty);
                        break;

                    case "2":   // Ramcova
                        callaza_i_dtVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUctyRamcova);
                        break;
                }

                // Numbers the rows 1 to Count in table order. The first row gets S_Row 1, so S_Row
                // - 1 is always its index in this table.
                for (int callaza_l_iRow = 0; callaza_l_iRow < callaza_i_dtVsetkyUcty.Rows.Count; callaza_l_iRow++)
                {
                    callaza_i_dtVsetkyUcty.Rows[callaza_l_iRow]["S_Row"] = callaza_l_iRow + 1;
                }

                // The matrix starts at the first level. If no levels were returned, it falls back
                // to level 1. The true flag suppresses a second loading message.
                if (this.callaza_i_dtUrovneUctov.Rows.Count > 0)
                {
                    CALLAZA_m_NaplnMatrixMUCT(callaza_i_dtUrovneUctov.Rows[0]["Levels"].ToString(), true);
                }
                else
                {
                    CALLAZA_m_NaplnMatrixMUCT("1", true);
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitajUcty :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #endregion

        #region ==== CALLAZA_m_ZnaceniePodradenychUctov - CALLAZA_FHK ====

        /// <param name="callaza_a_iRowMatrix">Row matrixu</param>
        /// <param name="callaza_a_sZnak">Znak pre oznacenie</param>
        private void CALLAZA_m_ZnaceniePodradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
        {
            // Walks the tree below the clicked row one generation at a time and gives every
            // descendant the same mark in callaza_i_dtVsetkyUcty and in any visible matrix row.
            string callaza_l_sUcet = string.Empty;
            // The empty clones hold the current generation and the next one.
            DataTable callaza_l_dtTmp1 = callaza_i_dtVsetkyUcty.Clone();
            DataTable callaza_l_dtTmp2 = callaza_i_dtVsetkyUcty.Clone();
            DataRow callaza_l_drPomocny;
            // Col0 holds S_Row, so subtracting 1 gives the index in the full table. For example,
            // Col0 "5" gives row 4.
            int callaza_l_iRowVsetkyUcty = int.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;

            callaza_i_dtVsetkyUcty.Rows[callaza_l_iRowVsetkyUcty]["S_Mark"] = callaza_a_sZnak;
            callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_a_iRowMatrix, callaza_a_sZnak);

            callaza_l_sUcet = callaza_i_dtVsetkyUcty.Rows[callaza_l_iRowVsetkyUcty]["AcctCode_Account"].ToString();

            callaza_l_dtTmp1.Rows.Clear();
            // Direct children are rows whose FatherNum equals the clicked account's code.
            foreach (DataRow callaza_l_drPodradene in callaza_i_dtVsetkyUcty.Select("FatherNum='" + callaza_l_sUcet + "'"))
            {
                callaza_l_drPomocny = callaza_l_dtTmp1.NewRow();
                // Values are copied column by column, because a DataRow can belong to only one
                // table and cannot be added to the clone directly.
                foreach (DataColumn callaza_l_dcBunka in callaza_l_dtTmp1.Columns)
                {
                    callaza_l_drPomocny[callaza_l_dcBunka.ColumnName] = callaza_l_drPodradene[callaza_l_dcBunka.ColumnName];
                }
                callaza_l_dtTmp1.Rows.Add(callaza_l_drPomocny);
            }

            // Each pass handles one generation and gathers the next one. The loop ends when a
            // generation has no children.
            while (callaza_l_dtTmp1.Rows.Count > 0)
            {
                callaza_l_dtTmp2.Rows.Clear();
                foreach (DataRow callaza_l_drPodradene in callaza_l_dtTmp1.Rows)
                {
                    callaza_l_sUcet = callaza_l_drPodradene["AcctCode_Account"].ToString();
                    // S_Row is the 1-based position of the account in callaza_i_dtVsetkyUcty, so
                    // S_Row minus 1 indexes that table directly. The whole account tree keeps its
                    // marks this way, even for rows hidden at the current level.
                    callaza_i_dtVsetkyUcty.Rows[int.Parse(callaza_l_drPodradene["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;

                    // The matrix and callaza_i_dtUctyMatrixu have the same rows in the same order,
                    // with both using 1-based matrix numbering. Children are searched only below
                    // the clicked row, so the matrix must list children after their parent.
                    for (int callaza_l_iRow = callaza_a_iRowMatrix + 1; callaza_l_iRow <= callaza_i_dtUctyMatrixu.Rows.Count; callaza_l_iRow++)
                    {
                        if (callaza_i_dtUctyMatrixu.Rows[callaza_l_iRow - 1]["AcctCode_Account"].ToString() == callaza_l_sUcet)
                        {
                            callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_l_iRow, callaza_a_sZnak);
                        }
                    }

                    // The current account's own children become the next generation.
                    foreach (DataRow callaza_l_drPodradene2 in callaza_i_dtVsetkyUcty.Select("FatherNum='" + callaza_l_sUcet + "'"))
                    {
                        callaza_l_drPomocny = callaza_l_dtTmp2.NewRow();
                        foreach (DataColumn callaza_l_dcBunka in callaza_l_dtTmp2.Columns)
                        {
                            callaza_l_drPomocny[callaza_l_dcBunka.ColumnName] = callaza_l_drPodradene2[callaza_l_dcBunka.ColumnName];
                        }
                        callaza_l_dtTmp2.Rows.Add(callaza_l_drPomocny);
                    }
                }
                callaza_l_dtTmp1.Rows.Clear();
                // A copy is kept because callaza_l_dtTmp2 is cleared at the start of the next
                // pass.
                callaza_l_dtTmp1 = callaza_l_dtTmp2.Copy();
            }
        }

        #endregion

        #region ==== CALLAZA_m_OdznacenieNadradenychUctov - CALLAZA_FHK ====

        /// <param name="callaza_a_iRowMatrix">Row matrixu</param>
        /// <param name="callaza_a_sZnak">Znak pre oznacenie</param>
        private void CALLAZA_m_OdznacenieNadradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
        {
            // Clears the mark on every ancestor of the clicked row by following FatherNum upward
            // until no account matches.
            string callaza_l_sUcet = string.Empty;
            DataRow callaza_l_drNadradeny = null;
            DataRow callaza_l_drPomocny2 = null;
            int callaza_l_iRowVsetkyUcty = int.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;

            // Starts from the clicked account's parent code.
            callaza_l_sUcet = callaza_i_dtVsetkyUcty.Rows[callaza_l_iRowVsetkyUcty]["FatherNum"].ToString();

            // Keeps the last matching row. A top-level account has no match, so the loop below
            // does not run.
            foreach (DataRow callaza_l_drNadradeny2 in callaza_i_dtVsetkyUcty.Select("AcctCode_Account='" + callaza_l_sUcet + "'"))
            {
                callaza_l_drNadradeny = callaza_l_drNadradeny2;
            }

            while (callaza_l_drNadradeny != null)
            {
                callaza_l_drPomocny2 = null;

                // Clears the parent's mark in the full table, whether or not it is visible at this
                // level.
                callaza_i_dtVsetkyUcty.Rows[int.Parse(callaza_l_drNadradeny["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;

                // Searches only matrix rows above the clicked row, because parents are listed
                // before their children.
                for (int callaza_l_iRow = callaza_a_iRowMatrix - 1; callaza_l_iRow >= 1; callaza_l_iRow--)
                {
                    if (callaza_i_dtUctyMatrixu.Rows[callaza_l_iRow - 1]["AcctCode_Account"].ToString() == callaza_l_sUcet)
                    {
                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_l_iRow, callaza_a_sZnak);
                    }
                }

                // Steps to the grandparent code; an empty or unknown code ends the walk.
                callaza_l_sUcet = callaza_i_dtVsetkyUcty.Rows[int.Parse(callaza_l_drNadradeny["S_Row"].ToString()) - 1]["FatherNum"].ToString();
                foreach (DataRow callaza_l_drNadradeny2 in callaza_i_dtVsetkyUcty.Select("AcctCode_Account='" + callaza_l_sUcet + "'"))
                {
                    callaza_l_drPomocny2 = callaza_l_drNadradeny2;
                }
                callaza_l_drNadradeny = null;
                callaza_l_drNadradeny = callaza_l_drPomocny2;
            }
        }

        #endregion

        #region ==== CALLAZA_m_OznacenieVsetkychUctov - CALLAZA_FHK ====

        private void CALLAZA_m_OznacenieVsetkychUctov()
        {
            try
            {
                this.CALLAZA_p_SboForm.Freeze(true);
                // Applies the current toggle value and flips it for the next header click. For
                // example, "x" marks everything and leaves "" for the next click.
                string callaza_l_sZnak = callaza_i_sZnakStlpecX;
                callaza_i_sZnakStlpecX = callaza_i_sZnakStlpecX == "" ? "x" : "";

                // Every account in the full table gets the mark, including those hidden at the
                // current level.
                foreach (DataRow callaza_l_drRow in callaza_i_dtVsetkyUcty.Rows)
                {
                    callaza_l_drRow["S_Mark"] = callaza_l_sZnak;
                }

                // Matrix rows are numbered from 1 to CALLAZA_m_RowsCount.
                for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); callaza_l_iRow++)
                {
                    callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_l_iRow, callaza_l_sZnak);
                }

                callaza_i_clsMatrix.CALLAZA_m_Update();

                this.CALLAZA_p_SboForm.Freeze(false);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion

        #region ==== CALLAZA_m_VyberUctov - CALLAZA_FHK ====

        /// <param name="callaza_a_sZnaky">Urcuje co sa ma do parametra vlozit pred a za kazdym uctom, obycajne sa tu vklada ' alebo nic a to podla typu stavu databazy</param>
        private bool CALLAZA_m_VyberUctov(string callaza_a_sZnaky)
        {
            bool callaza_l_bVybraneUcty = false;
            string callaza_l_sVybraneUcty = string.Empty;
            string callaza_l_sPomocnyString = string.Empty;
            // Only rows whose S_Mark is exactly "x" are listed.
            DataRow[] callaza_l_aPole = this.callaza_i_dtVsetkyUcty.Select("S_Mark='x'");
            int callaza_l_iIndexPola = 0;
            char callaza_l_cNotLike = 'N';

            callaza_i_sErrMsg = string.Empty;

            // Nastavi aVybraneUcty na prazdne retazce
            for (int callaza_l_iIndex = 0; callaza_l_iIndex < this.callaza_i_aVybraneUcty.Length; callaza_l_iIndex++)
            {
                callaza_i_aVybraneUcty[callaza_l_iIndex] = string.Empty;
            }
            foreach (DataRow callaza_l_drRow in callaza_l_aPole)
            {
                // Each entry is written as N'code' when callaza_a_sZnaky is a quote, with a comma
                // before every entry except the first in a slot. The 'N' is a literal prefix on
                // each entry. For example, codes 311 and 321 give N'311',N'321'.
                callaza_l_sPomocnyString = callaza_l_sVybraneUcty + callaza_l_cNotLike + callaza_a_sZnaky + callaza_l_drRow["AcctCode_Account"].ToString() + callaza_a_sZnaky;

                // A piece goes into the current slot only while the slot plus the piece stays
                // under 3000 characters.
                if ((this.callaza_i_aVybraneUcty[callaza_l_iIndexPola].Length + callaza_l_sPomocnyString.Length) < 3000)
                {
                    this.callaza_i_aVybraneUcty[callaza_l_iIndexPola] = this.callaza_i_aVybraneUcty[callaza_l_iIndexPola] + callaza_l_sPomocnyString;
                }
                else
                {
                    // Moves on to the next slot.
                    callaza_l_iIndexPola++;
                    // Running past the third slot stores the error text and stops, leaving the
                    // remaining accounts out.
                    if (callaza_l_iIndexPola.Equals(callaza_i_aVybraneUcty.Length))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VyberUctov_01");
                        break;
                    }
                    // A new slot starts without a leading comma.
                    callaza_l_sVybraneUcty = string.Empty;
                    callaza_l_sPomocnyString = callaza_l_sVybraneUcty + callaza_l_cNotLike + callaza_a_sZnaky + callaza_l_drRow["AcctCode_Account"].ToString() + callaza_a_sZnaky;
                    callaza_i_aVybraneUcty[callaza_l_iIndexPola] = callaza_i_aVybraneUcty[callaza_l_iIndexPola] + callaza_l_sPomocnyString;
                }

                // Every piece after the first one is preceded by a comma.
                callaza_l_sVybraneUcty = ",";
            }

            // Returns false only after overflowing all three slots. With no marked accounts, it
            // returns true and all slots stay empty.
            if (callaza_l_iIndexPola < callaza_i_aVybraneUcty.Length)
            {
                callaza_l_bVybraneUcty = true;
            }

            return callaza_l_bVybraneUcty;
        }

        #endregion

        #region ==== CALLAZA_m_GenerujCryslatR - CALLAZA_FHK ====

        private void CALLAZA_m_GenerujCryslatR()
        {
            bool callaza_l_bVybraneUcty = true;
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                // Nastavi aVybraneUcty na prazdne retazce
                for (int callaza_l_iIndex = 0; callaza_l_iIndex < this.callaza_i_aVybraneUcty.Length; callaza_l_iIndex++)
                {
                    callaza_i_aVybraneUcty[callaza_l_iIndex] = string.Empty;
                }

                // Accounts are collected only when CALLAZA_HUCT is "Y". Otherwise the flag stays
                // true and printing goes ahead.
                if (CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
                {
                    callaza_l_bVybraneUcty = this.CALLAZA_m_VyberUctov("'");
                }

                if (callaza_l_bVybraneUcty)
                {
                    Hashtable callaza_l_htParams = new Hashtable();
                    DataRow callaza_l_drRiadokTlace;

                    // Dates use the converted item values.
                    callaza_l_htParams.Add("@DateFrom", CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
                    callaza_l_htParams.Add("@DateTo", CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
                    callaza_l_htParams.Add("@NulRiadok", CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value);
                    callaza_l_htParams.Add("@Stredisko", CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value);
                    callaza_l_htParams.Add("@Projekt", CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value);

                    callaza_l_htParams.Add("@SkupinyUctov1", callaza_i_aVybraneUcty[0]);
                    callaza_l_htParams.Add("@SkupinyUctov2", callaza_i_aVybraneUcty[1]);
                    callaza_l_htParams.Add("@SkupinyUctov3", callaza_i_aVybraneUcty[2]);

                    callaza_l_htParams.Add("@PociatocneStavy", callaza_i_sPociatocnyStav);
                    callaza_l_htParams.Add("@IgnorovanieUprav", CALLAZA_p_IgnorovanieUprav);
                    callaza_l_htParams.Add("@NazovCudziJazyk", CALLAZA_p_NazovCudziJazyk);

                    callaza_l_htParams.Add("@SyntetickeUcty", callaza_i_sUctovaOsnova);
                    callaza_l_htParams.Add("@p_Ucty", CALLAZA_p_Items["CALLAZA_CTU"].CALLAZA_p_Value);
                    callaza_l_htParams.Add("@p_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                    callaza_l_htParams.Add("@MenaZostavy", callaza_i_sMenaZostavy);
                    // Branch keys are joined with commas. When the checkbox is not "Y", an empty
                    // string is sent.
                    if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
                        callaza_l_htParams.Add("@p_Pobocky", this.m_SetValueFZPOB(_htPob));
                    else
                        callaza_l_htParams.Add("@p_Pobocky", "");

                    callaza_l_htParams.Add("@p_PoStrediskach", CALLAZA_p_Items["CALLAZA_HZSTR"].CALLAZA_p_Value);


                    callaza_l_drRiadokTlace = null;

                    // The DataSet shape comes from an XSD file. The itemized variant (CALLAZA_HPOL
                    // = "Y") uses a different schema and a different report name, and the two must
                    // match each other.
                    callaza_i_dsHlavnaKniha = CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + (CALLAZA_p_Polozkova == "Y" ? "CALLAZA_HlavnaKnihaPolozkova" : "CALLAZA_HlavnaKniha") + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                    string callaza_l_sHlavickaTlace = "";
                    string callaza_l_sFirmaSidlo = "";
                    string callaza_l_sSumDec = "";

                    // Header text, address and total decimals come from the company admin
                    // settings.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_l_sHlavickaTlace);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_l_sFirmaSidlo);
                    CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sSumDec);

                    // The HlavnaKniha table gets exactly one header row.
                    callaza_l_drRiadokTlace = callaza_i_dsHlavnaKniha.Tables["HlavnaKniha"].NewRow();
                    callaza_l_drRiadokTlace["UctoJedn"] = callaza_l_sHlavickaTlace;
                    // Carriage returns in the address become ", " so it prints on one line.
                    callaza_l_drRiadokTlace["Sidlo"] = callaza_l_sFirmaSidlo.Replace("\r", ", ");
                    callaza_l_drRiadokTlace["DateYearFrom"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    callaza_l_drRiadokTlace["DateYearTo"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
                    // Code and description are joined with " - ", unless the description equals
                    // the empty-entry text. For example, code A with description B gives "A - B".
                    callaza_l_drRiadokTlace["Stredisko"] = CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value + (CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_ComboDescription.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_01")) ? "" : " - ") + CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_ComboDescription;
                    callaza_l_drRiadokTlace["Projekt"] = CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value + (CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_ComboDescription.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_01")) ? "" : " - ") + CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_ComboDescription;
                    // Shows the _02 text only when the account list is used and at least one
                    // account was marked. Otherwise it shows the _01 text.
                    callaza_l_drRiadokTlace["Ucty"] = CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value.Equals("Y") ? (callaza_i_aVybraneUcty[0].Equals(string.Empty) ? CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_01") : CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_02")) : CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacHlavnaKniha", "CALLAZA_m_TlacHlavnaKniha_01");
                    // int.Parse throws if the stored totals accuracy is not a number.
                    callaza_l_drRiadokTlace["SumDec"] = int.Parse(callaza_l_sSumDec);
                    callaza_l_drRiadokTlace["ZobrazSpolu"] = CALLAZA_p_ZobrazitCelkoveSucty;
                    callaza_l_drRiadokTlace["ZobrazMaDatDal"] = CALLAZA_p_ZobrazMaDatDal;
                    callaza_l_drRiadokTlace["User"] = CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                    callaza_l_drRiadokTlace["Mena"] = callaza_i_sMenaZostavy == "2" ? CALLAZA_p_AddOn.CALLAZA_p_SystemCurrency : CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
                    // Branch names are looked up for the joined keys and listed with ", ". If the
                    // lookup returns no rows, Pobocka is left unset.
                    if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
                    {
                        string callaza_l_sPobocky = this.m_SetValueFZPOB(_htPob);
                        DataTable callaza_l_dtPobocky = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectNazvyVybranychPobociek.Replace("callaza_parameter", callaza_l_sPobocky));

                        if (callaza_l_dtPobocky.Rows.Count > 0)
                        {
                            String callaza_l_sPobockyText = "";
                            foreach (DataRow callaza_l_drPobocka in callaza_l_dtPobocky.Rows)
                            {
                                callaza_l_sPobockyText = callaza_l_sPobockyText + (callaza_l_sPobockyText != "" ? ", " : "") + callaza_l_drPobocka["BPLName"].ToString();
                            }

                            callaza_l_drRiadokTlace["Pobocka"] = callaza_l_sPobockyText;
                        }
                    }
                    else
                    {
                        callaza_l_drRiadokTlace["Pobocka"] = "";
                    }

                    callaza_i_dsHlavnaKniha.Tables["HlavnaKniha"].Rows.Add(callaza_l_drRiadokTlace);

                    // The description query gets the current message language in place of its
                    // token.
                    string callaza_l_sPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
                    DataTable callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sPopisy);

                    if (callaza_l_dtPopisy.Rows.Count > 0)
                    {
                        // Only one Popisy row is built, and only if the description query returned
                        // rows.
                        callaza_l_drRiadokTlace = callaza_i_dsHlavnaKniha.Tables["Popisy"].NewRow();
                        foreach (DataColumn callaza_l_dcSpolocne in callaza_i_dsHlavnaKniha.Tables["Popisy"].Columns)
                        {
                            // Each Popisy column is filled from the description row whose
                            // U_CALLAZA_ITM equals the column name. "|" in the stored text becomes
                            // a line break. If names repeat, the last match wins.
                            foreach (DataRow callaza_l_drTmp in callaza_l_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_l_dcSpolocne.ColumnName + "'"))
                            {
                                callaza_l_drRiadokTlace[callaza_l_dcSpolocne.ColumnName] = callaza_l_drTmp["U_CALLAZA_OBS"].ToString().Replace("|", "\r\n");
                            }
                        }
                        callaza_i_dsHlavnaKniha.Tables["Popisy"].Rows.Add(callaza_l_drRiadokTlace);
                        // Links the description row to the single header row. This relies on the
                        // schema defining a relation between these two tables.
                        callaza_i_dsHlavnaKniha.Tables["Popisy"].Rows[0].SetParentRow(callaza_i_dsHlavnaKniha.Tables["HlavnaKniha"].Rows[0]);
                    }

                    // The report file name is built from parts. For example, itemized with output
                    // "_E" and the debit/credit option gives CALLAZA_HlavnaKnihaPolozkova_E_MD.
                    // The "_MD" suffix is added only for "_E".
                    callaza_i_sNameRpt = (CALLAZA_p_Polozkova == "Y" ? "CALLAZA_HlavnaKnihaPolozkova" : "CALLAZA_HlavnaKniha") + callaza_i_sTypVystupu + (CALLAZA_p_ZobrazMaDatDal && callaza_i_sTypVystupu == "_E" ? "_MD" : "");
                    // The report name, location, parameters and DataSet are all stored in fields
                    // before the thread starts, because the thread reads them from there.
                    callaza_i_sLocation = "HlavnaKniha";
                    callaza_i_htParams = callaza_l_htParams;

                    // The report opens on its own STA thread, so this click handler returns
                    // without waiting for the viewer.
                    Thread thPrev = new Thread(new ThreadStart(this.CALLAZA_m_ThreadTlac));
                    thPrev.SetApartmentState(ApartmentState.STA);
                    thPrev.Start();
                }
                else
                {
                    // Shown when CALLAZA_m_VyberUctov ran out of slots.
                    CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
                // The finally block still clears the status bar after this return.
                return;
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #endregion

        #region ==== CALLAZA_m_ThreadTlac - CALLAZA_FHK ====

        /// <summary>CALLAZA_m_ThreadTlac - CALLAZA_FHK</summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                // The viewer is created on the print thread and reads the fields set just before
                // the thread started.
                CALLAZA_ReportView CrystalReportViewer1 = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                CrystalReportViewer1.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams, callaza_i_dsHlavnaKniha, true, false);
            }
            catch (Exception e)
            {
                // Errors are shown in a message box, since nothing on this thread would catch a
                // rethrown exception.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
            }
        }
        #endregion

        #region ==== m_GetFZPOB - CALLAZA_FHK ====

        /// <summary>Procedure m_GetFZPOB - CALLAZA_FHK</summary>
		private void m_GetFZPOB()
		{
			try
			{
				// The two keys are created on the first call and only reassigned afterward.
				if (this._htFParamsFZPOB.Count == 0)
				{
					this._htFParamsFZPOB.Add("DATA", "");
					this._htFParamsFZPOB.Add("SELECT", "");
				}
				// Stores the live selection table so the branch form works on it directly.
				this._htFParamsFZPOB["DATA"] = this._htPob;
				// The branch query gets the company user name in place of its token.
				this._htFParamsFZPOB["SELECT"] = this.callaza_i_sSelectOBPL.Replace("callaza_parameter", this.CALLAZA_p_SboCompany.UserName);
				// Cleared here; the branch form is expected to set it through
				// CALLAZA_p_ActiveFZPOB before this form is activated again.
				this._bActiveFZPOB = false;

				// Registers this form as the caller before the branch form is created.
				this.CALLAZA_p_CallerForm = this;
				this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

        /// <summary>Function m_SetValueFZPOB - CALLAZA_FHK</summary>
		private string m_SetValueFZPOB(Hashtable a_htTmp)
		{
			// Joins the keys with commas in Hashtable enumeration order, which is not sorted. For
			// example, keys 1 and 2 can give "1,2" or "2,1". An empty table gives "".
			string res = "";
			try
			{
				if (a_htTmp.Count > 0)
				{
					string _val;
					foreach (DictionaryEntry item in a_htTmp)
					{
						_val = item.Key.ToString();
						_val = _val + ",";
						res = res + _val;
					}
					if (res != "")
					{
						// Removes the trailing comma.
						res = res.Substring(0, res.Length - 1);
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return res;
		}

		#endregion
		
		#region ==== CALLAZA_m_OznacenieUctov - CALLAZA_FHK ====

		public void CALLAZA_m_OznacenieUctov(string callaza_a_sUcetOd, string callaza_a_sUcetDo, string callaza_a_sZnak)
        {
            try
            {
                // Resets the header toggle so the next header click clears all marks.
                callaza_i_sZnakStlpecX = "";
                callaza_i_sUcetOd = callaza_a_sUcetOd;
                callaza_i_sUcetDo = callaza_a_sUcetDo;

                // Both bounds are required. Otherwise the range is only stored for the next
                // CALLAZA_FVU form.
                if (callaza_a_sUcetOd != "" && callaza_a_sUcetDo != "")
                {
                    // Shows the highest level, so every account row is in the matrix and matrix
                    // row numbers equal S_Row.
                    CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_Value = callaza_i_sUrovenUctovMax;
                    CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUrovenUctovMax, false);

                    int callaza_l_iRow = 1;
                    // Compares S_Code as strings and keeps only rows with Postable='Y'. For
                    // example, "500" to "599" also takes "5000", because "5000" sorts between
                    // them.
                    foreach (DataRow callaza_l_drRow in callaza_i_dtVsetkyUcty.Select("S_Code >= '" + callaza_a_sUcetOd + "' AND S_Code <= '" + callaza_a_sUcetDo + "' AND Postable='Y'"))
                    {
                        // Works as a matrix row number only because the matrix now shows every
                        // account in table order.
                        callaza_l_iRow = int.Parse(callaza_l_drRow["S_Row"].ToString());
                        callaza_l_drRow["S_Mark"] = callaza_a_sZnak;
                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_l_iRow, callaza_a_sZnak);
                    }

                    // Pre Matrix Sap UI 2007
                    callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, true, false);
                    // Selects and then deselects the last marked row. With no matches, this is row
                    // 1.
                    callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, false, false);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        #endregion
    }
}
