/*
 * Collects report settings on an SAP Business One form, runs one stored procedure with them and
 * keeps the returned DataTable for the report form it opens next. The SBO event overrides copy
 * item values into private fields as the user edits them. CALLAZA_m_GenerujZostavu checks
 * mandatory items, looks up the report form name for the chosen template and calls
 * CALLAZA_m_Generuj, either directly or on a separate STA thread; CALLAZA_m_Generuj passes those
 * fields to CALLAZA_m_GetValues. CALLAZA_m_NastavCUPO removes and restores CUPO combo options as
 * the update permission and the currency choice change. A branch list is filled through the
 * CALLAZA_FZPOB form and read back when this form is activated again.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;


using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
    // ReSharper disable ConvertPropertyToExpressionBody
    // ReSharper disable InconsistentNaming
    // ReSharper disable IdentifierTypo
    public class CALLAZA_FDPVZSCZ : CALLAZA_Form
	{
        /// <summary>
        /// Add-on passed to the constructor; CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read
        /// through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Shared message buffer. The CSTR click handler, the SQL client path of
        /// CALLAZA_m_GetValues and CALLAZA_m_ThreadSetFile each overwrite it, so its value means
        /// something only right after the call that set it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// True only while CALLAZA_m_ThreadSetFile runs its file dialog, and
        /// CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to close the form while it is set. The
        /// report generation thread does not touch it.
        /// </summary>
        private bool callaza_i_bThread;
        private string callaza_i_sTemplate = "";
        /// <summary>
        /// Range start and end, either concatenated from the month and year combos by
        /// CALLAZA_m_SetObdobie or taken from the converted EOOD and EODD values after a manual
        /// edit. They go to the stored procedure as its first two parameters.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Selected CUPO value. CALLAZA_m_HandleCSAB resets it to "1" on a template change, and
        /// CALLAZA_m_NastavCUPO resets it when the option it names is removed.
        /// </summary>
        private string callaza_i_sUdajePO = "";
        /// <summary>
        /// Result of the last CALLAZA_m_GetValues call. It is null before the first run and after a
        /// failed DI-path call.
        /// </summary>
        private DataTable callaza_i_dtResultVZS;
        private string callaza_i_sInputDir = "";
        private string callaza_i_sFile = "";
        /// <summary>
        /// Mirrors HZAO. CALLAZA_m_LoadForm checks HZAO and then calls CALLAZA_m_HandleHZAO, so the
        /// field starts true on every load.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// CALLAZA_m_HandleHSMaHSFM always sets the system and company currency flags opposite to
        /// each other. CALLAZA_m_NastavCUPO offers CUPO options 3 and 4 only while the company flag
        /// is set and the system flag is not.
        /// </summary>
        private bool callaza_i_bSystemovaMena;
        private bool callaza_i_bFiremnaMena = true;
        /// <summary>
        /// Update permission; false hides CUPO options 2, 3 and 4. It changes only through the
        /// public property setter, which reapplies the CUPO rules at once.
        /// </summary>
        private bool callaza_i_bAktualizaciaPovolena;
        /// <summary>
        /// Descriptions of removed CUPO options. An empty string means the option is in the combo.
        /// A non-empty one means it was removed and holds the text needed to add it back.
        /// </summary>
        private string callaza_i_sPopisCUPO2 = "";
        private string callaza_i_sPopisCUPO3 = "";
        private string callaza_i_sPopisCUPO4 = "";
        /// <summary>
        /// Date-range type sent to the stored procedure: 1, 2 or 3 from the OUCT, ODOK and ODPH
        /// option buttons. It is 0 until one is pressed, and CALLAZA_m_LoadForm clicks OUCT.
        /// </summary>
        private int callaza_i_iTypOdDo;
        /// <summary>
        /// Report form name read from U_CALLAZA_FORM for the current template.
        /// CALLAZA_m_GenerujZostavu clears it before each lookup, and CALLAZA_m_OpenForm uses it
        /// when BO is pressed.
        /// </summary>
        private string callaza_i_sForm = "";
        /// <summary>
        /// Set false by CALLAZA_m_GetValues after a DI error, a SQL client error message or an
        /// exception.
        /// </summary>
        private bool callaza_i_bReturn = true;
        /// <summary>
        /// Copied from HG when generation starts; CALLAZA_m_Generuj clears it in its finally block.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// Read again from the module parameter on every CALLAZA_m_GetValues call, so a change to
        /// the parameter takes effect on the next generation.
        /// </summary>
        private bool callaza_i_bSQLClient;
        private string callaza_i_sStredisko = "";
        /// <summary>
        /// Set once the CSTR combo has been filled from the OPRC select on its first click, so
        /// later clicks skip the database load.
        /// </summary>
        private bool callaza_i_bCSTRLoad;
        /// <summary>
        /// Parameter table shared with the CALLAZA_FZPOB form. m_GetFZPOB fills key "DATA" with the
        /// branch Hashtable and key "SELECT" with the branch query.
        /// </summary>
        private Hashtable _htFParamsFZPOB = new Hashtable();
        /// <summary>
        /// Selected branch codes, held as the keys. m_SetValueFZPOB joins them into the comma list
        /// sent to the stored procedure.
        /// </summary>
        private Hashtable _htPob = new Hashtable();
        /// <summary>
        /// CSAB value captured before a template combo select, and cleared after a changed
        /// selection is handled.
        /// </summary>
        private string callaza_i_sSablonaOld = "";
        private bool _bActiveFZPOB;

        // SELECTS
        private string callaza_i_sSelectNastavenia = "";
        /// <summary>
        /// Report-form lookup query. CALLAZA_m_GenerujZostavu replaces the token callaza_parameter1
        /// in it with the template name.
        /// </summary>
        private string callaza_i_sSelectFormular = "";
        /// <summary>
        /// Returns the default template in column NazovSablony, which CALLAZA_m_LoadForm applies
        /// only when exactly one row comes back.
        /// </summary>
        private string callaza_i_sSelectNastavenia2 = "";
        /// <summary>
        /// Returns one row whose column names are item UIDs; CALLAZA_m_LoadForm writes each
        /// column's value into the item of the same name.
        /// </summary>
        private string callaza_i_sSelectPrednastavenia = "";
        /// <summary>
        /// Fills the CSTR combo on its first click.
        /// </summary>
        private string callaza_i_sSelectOPRC = "";
        /// <summary>
        /// Branch query. m_GetFZPOB replaces the token callaza_parameter with the company user name
        /// before handing it to CALLAZA_FZPOB.
        /// </summary>
        private string callaza_i_sSelectOBPL = "";

        public CALLAZA_FDPVZSCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
	        callaza_i_clsAddOn = callaza_a_clsAddOn;
	        // Loads all SQL texts during construction, so they exist before the form load event
	        // runs CALLAZA_m_LoadForm.
	        CALLAZA_m_SettingFormSelects();
        }


        private void CALLAZA_m_SettingFormSelects()
        {
	        // Each query is taken by its index from the source named by
	        // CALLAZA_p_SqlSourceFileName; indices 0, 1, 2, 4, 5 and 6 are used.
	        callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
	        callaza_i_sSelectFormular = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
	        callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
	        callaza_i_sSelectPrednastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
	        callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
	        callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
        }


		/// <summary>
		/// Returns the CALLAZA_clsAddOn class
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}


        /// <summary>
        /// Returns the CALLAZA_clsBussiness class
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }


		/// <summary>
		/// Returns the result of the profit and loss statement
		/// </summary>
		/// <value>DataTable</value>
        public DataTable CALLAZA_p_ResultVZS
		{
			get { return callaza_i_dtResultVZS; }
		}


        /// <summary>
        /// Returns the name of template that is selected
        /// </summary>
        /// <value>String</value>
        public string CALLAZA_p_Template
        {
            get { return callaza_i_sTemplate; }
        }


        /// <summary>
        /// Returns if generate is rounded
        /// </summary>
        /// <value>bool</value>
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return callaza_i_bZaokruhlovanie; }
        }


        /// <summary>
        /// Returns the selected option of the CUPO combo box
        /// </summary>
        /// <value>String</value>
        public string CALLAZA_p_UdajePO
        {
            get { return callaza_i_sUdajePO; }
        }


        /// <summary>
        /// Returns the path of the output file
        /// </summary>
        /// <value>String</value>
        public string CALLAZA_p_File
        {
            get { return callaza_i_sFile; }
        }


        /// <summary>
        /// Returns if user wants to use system currency
        /// </summary>
        /// <value>bool</value>
        public bool CALLAZA_p_SystemovaMena
        {
            get { return callaza_i_bSystemovaMena; }
        }


        /// <summary>
        /// Returns if user wants to use company currency
        /// </summary>
        /// <value>bool</value>
        public bool CALLAZA_p_FiremnaMena
        {
            get { return callaza_i_bFiremnaMena; }
        }


        /// <summary>
        /// Sets or returns if actualization is allowed
        /// </summary>
        /// <value>bool</value>
        public bool CALLAZA_p_AktualizaciaPovolena
        {
            get { return callaza_i_bAktualizaciaPovolena; }
            set 
            { 
	            callaza_i_bAktualizaciaPovolena = value;
	            // Turning the permission off resets CUPO from 2, 3 or 4 back to 1 and removes
	            // those options. Turning it on adds them back, with 3 and 4 only in company
	            // currency.
	            CALLAZA_m_NastavCUPO("1");
            }
        }


        /// <summary>
        /// Uvadza ci povoliť aktualizačné sumačný riadok vo výstupe
        /// </summary>
        /// <value>String</value>
        public string CALLAZA_p_AktualizaciaSumacnyRiadkov
        {
            // Reads the HSUMR item on each call instead of a cached field, so it reflects the
            // check box as it is now.
            get { return CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Returns the selected type of the date range (1, 2 or 3)
        /// </summary>
        /// <value>int</value>
        public int CALLAZA_p_iTypOdDo
        {
            get { return callaza_i_iTypOdDo; }
        }


        /// <summary>
        /// Returns the kod of the strediska
        /// </summary>
        /// <value>String</value>
        public string CALLAZA_p_Stredisko
        {
            get { return callaza_i_sStredisko; }
        }


        /// <summary>
        /// Returns the kod of the strediska with description
        /// </summary>
        /// <value>String</value>
        public string CALLAZA_p_StrediskoPopis
        {
            // Joins the code cached at the last generation with the description of the CSTR entry
            // selected now, so the two parts differ if the combo was changed after generating.
            get { return callaza_i_sStredisko + " " + CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.Selected.Description; }
        }


        /// <summary>
        /// Returns the list of kod of the pobocky
        /// </summary>
        /// <value>Hashtable</value>
        public Hashtable CALLAZA_p_FParamsFZPOB
        {
            // Returns the live Hashtable, not a copy. The branch form reads DATA and SELECT from
            // it, and any change made through it is seen here.
            get { return _htFParamsFZPOB; }
        }


        /// <summary>
        /// Sets if the branch selection was returned
        /// </summary>
        public bool CALLAZA_p_ActiveFZPOB
        {
            set { _bActiveFZPOB = value; }
        }


        #region SBO EVENTS
        /// <summary>
        /// Loads the window
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }


        /// <summary>
        /// Event occure when a combo select is occure (before select base event)
        /// </summary>
        /// <param name="pVal"></param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    callaza_i_sSablonaOld = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Event occure when a combo select is occure (after select base event)
        /// </summary>
        /// <param name="pVal"></param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
	                // ItemChanged filters out a select of the template already chosen, so CUPO is
	                // not reset without a real change.
	                if (pVal.ItemChanged)
	                {
		                if (!CALLAZA_m_HandleCSAB()) BubbleEvent = false;
		                callaza_i_sSablonaOld = "";
	                }
	                break;
                case "CALLAZA_CUPO":
                    CALLAZA_m_HandleCUPO(pVal);
                    break;
                case "CALLAZA_CMOO":
                case "CALLAZA_CROO":
                case "CALLAZA_CMOD":
                case "CALLAZA_CROD":
                    // Any change of a month or year combo rebuilds both dates and overwrites EOOD
                    // and EODD, including a range typed by hand.
                    CALLAZA_m_SetObdobie();
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Event occure when click (After a click: button, option button ...)
        /// </summary>
        /// <param name="pVal"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    CALLAZA_m_GenerujZostavu();
                    break;
                case "CALLAZA_BO":
                    CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_HZAO":
                    CALLAZA_m_HandleHZAO(pVal.ItemUID);
                    break;
                case "CALLAZA_BF":
                    CALLAZA_m_SetFile();
                    break;
                case "CALLAZA_HSM":
                    CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
                    break;
                case "CALLAZA_BPASS":
                    CALLAZA_m_AktivujHeslo();
                    break;
                case "CALLAZA_OUCT":
	                // The option buttons set the range type sent as the sixth stored procedure
	                // parameter: 1 for OUCT, 2 for ODOK and 3 for ODPH.
	                callaza_i_iTypOdDo = 1;
	                break;
                case "CALLAZA_ODOK":
	                callaza_i_iTypOdDo = 2;
	                break;
                case "CALLAZA_ODPH":
	                callaza_i_iTypOdDo = 3;
	                break;
                case "CALLAZA_BPob":
	                // Opens the branch selection form with the current selection.
	                m_GetFZPOB();
	                break;
                case "CALLAZA_HPob":
	                // Checking HPob opens the branch form. Unchecking empties _htPob, and after
	                // m_GetFZPOB has run, DATA refers to the same Hashtable, so the branch form
	                // sees the empty set too.
	                if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked) m_GetFZPOB();
	                else _htPob.Clear();
	                break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Event occure before value of item is changed (after validation of value)
        /// </summary>
        /// <param name="pVal"></param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EFPO":
                        // A typed path replaces the one chosen in the file dialog.
                        callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EOOD":
                    case "CALLAZA_EODD":
                        if (pVal.ItemChanged)
                        {
                            // A manual date edit disables the month and year combos, so
                            // CALLAZA_m_SetObdobie cannot overwrite the typed range. Nothing in
                            // this class enables them again.
                            CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_SboItem.Enabled = false;

                            // Both dates are read again even if only one field changed, which
                            // keeps the pair consistent.
                            callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted;
                            callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted;
                        }
                        break;
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Event occure when form is about to close
        /// </summary>
        /// <param name="pVal"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // Blocks closing while the file dialog thread runs, because that thread writes
                // EFPO back into this form when it ends.
                if (callaza_i_bThread) BubbleEvent = false;
            }
            catch
            {
            }
            
            // The base close handler runs only when closing is allowed.
            if (BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }


        /// <summary>
        /// Event occure when an item is clicked (before click base event)
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
	        try
	        {
		        switch (pVal.ItemUID)
		        {
			        case "CALLAZA_CSTR":
				        // The combo is filled only on the first click, and the text shown while
				        // loading comes from the language resources.
				        if (!callaza_i_bCSTRLoad)
				        {
					        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
					        CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
					        CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC, false);
					        callaza_i_bCSTRLoad = true;
				        }
				        break;
		        }
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        throw callaza_l_GeneralException;
	        }
	        finally
	        {
		        // Runs on every click, including clicks on other items, so CALLAZA_m_LoadingEnd is
		        // called even when CALLAZA_m_LoadingBegin was not.
		        CALLAZA_m_LoadingEnd();
	        }

	        // Standard Base Event on the end
	        base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }


        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
	        try
	        {
		        // The branch selection form sets this flag through CALLAZA_p_ActiveFZPOB. The list
		        // is rebuilt only on the first activation after that form returns.
		        if (_bActiveFZPOB)
		        {
			        _bActiveFZPOB = false;
			        // The check box and text field are reset first, so an empty selection leaves
			        // HPob unchecked and EPob blank.
			        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
			        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
			        // Reads DATA rather than _htPob. m_GetFZPOB stores _htPob there, so both name
			        // the same table unless the entry is replaced.
			        Hashtable callaza_l_htTemp = (Hashtable)_htFParamsFZPOB["DATA"];
			        if (callaza_l_htTemp.Count > 0)
			        {
				        ArrayList callaza_l_arlKeys = new ArrayList(callaza_l_htTemp.Keys);
				        // Keys are sorted before they are joined, so the displayed text is stable.
				        // For keys "B2" and "A1", EPob shows "A1|B2".
				        callaza_l_arlKeys.Sort();

				        int callaza_l_iN = 0;
				        string callaza_l_sFilter = "";
				        foreach (string callaza_l_sKey in callaza_l_arlKeys)
				        {
					        ++callaza_l_iN;
					        callaza_l_sFilter = callaza_l_sFilter + callaza_l_sKey + "|";
				        }
				        if (callaza_l_sFilter != "")
				        {
					        // Drops the trailing separator left by the loop.
					        callaza_l_sFilter = callaza_l_sFilter.Substring(0, callaza_l_sFilter.Length - 1);
				        }
				        CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = callaza_l_sFilter;
				        // HPob is checked only when at least one branch is selected.
				        // CALLAZA_m_GetValues sends the branch list only while HPob is "Y".
				        CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
			        }
		        }
	        }
	        catch
	        {
	        }
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion //SBO EVENTS


        #region functions

        /// <summary>
        /// Loads first setting for item and forms
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // CALLAZA_DataSupply
            CALLAZA_DataSupply callaza_l_clsDataSupply = null;
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Loads the settings query into the form's data supply and copies row 0 into the
                // bound items.
                CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);

                CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                // Start folder for the file dialog when no output directory is configured.
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
                // Company currency is checked by default, matching callaza_i_bFiremnaMena = true.
                CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
                // Rounding is on by default; CALLAZA_m_HandleHZAO copies the check box into
                // callaza_i_bZaokruhlovanie.
                CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
                CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
                // Update permission is still false here, so CUPO options 2, 3 and 4 are removed
                // and their descriptions saved.
                CALLAZA_m_NastavCUPO("1");

                callaza_l_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                // The default template is applied only when the query returns exactly one row with
                // a non-empty NazovSablony.
                if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_l_sTemplateCUPO = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (callaza_l_sTemplateCUPO != "")
                    {
                        try
                        {
                            // CALLAZA_m_HandleCSAB is called directly to copy the template into
                            // callaza_i_sTemplate and reset CUPO. When it reports failure the
                            // combo is cleared. Any exception, such as a value not in the combo,
                            // is swallowed so loading goes on without a template.
                            CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox.Select(callaza_l_sTemplateCUPO, SAPbouiCOM.BoSearchKey.psk_ByValue);
                            if (!CALLAZA_m_HandleCSAB())
                            {
                                CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                callaza_l_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectPrednastavenia);
                // Presets are applied only for exactly one row. Each column name must be an item
                // UID on this form, because CALLAZA_p_Items is indexed by it.
                if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                {
                    foreach (CALLAZA_Column callaza_l_clsColumn in callaza_l_clsDataSupply.CALLAZA_p_Columns)
                    {
                        CALLAZA_p_Items[callaza_l_clsColumn.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_l_clsColumn.CALLAZA_p_Value;
                    }
                }

                // Selects the first range option; the ITEM_PRESSED handler maps OUCT to range type
                // 1.
                CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();

                // Adds an entry with an empty value whose description comes from the language
                // resources. While it stays selected, CALLAZA_m_Generuj passes an empty string as
                // the CSTR parameter.
                CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));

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
                // Fills the date fields from the month and year combos last, after the presets may
                // have set those combos.
                CALLAZA_m_SetObdobie();
            }
            catch (Exception callaza_l_GeneralException)
            {
                // Errors are rethrown with the form and method name as a prefix, and only the
                // message text is kept.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_l_GeneralException.Message);
            }
            finally
            {
                if (callaza_l_clsDataSupply != null)
                {
                    callaza_l_clsDataSupply.Dispose();
                }
            }
        }


        /// <summary>
        /// Returns result of the stored procedure for all rep items
        /// </summary>
        /// <param name="callaza_a_sDatumOdRRRMMDD">date from</param>
        /// <param name="callaza_a_sDatumDoRRRMMDD">date to</param>
        /// <param name="callaza_a_sUdajePO">string with user preffered symbols</param>
        /// <param name="callaza_a_sZaukruhleneNa">rounding flag</param>
        /// <param name="callaza_a_sTemplate">template name</param>
        /// <param name="callaza_a_iTypOdDo">type of the date range</param>
        /// <param name="callaza_a_sPredchObdobieRok">previous period flag</param>
        /// <param name="callaza_a_sIgnorovanieUprav">ignore adjustments flag</param>
        /// <param name="callaza_a_CAST">part of the stored procedure name</param>
        /// <returns>dataTable with values</returns>
        private DataTable CALLAZA_m_GetValues(string callaza_a_sDatumOdRRRMMDD, string callaza_a_sDatumDoRRRMMDD, string callaza_a_sUdajePO, string callaza_a_sZaukruhleneNa,
	        string callaza_a_sTemplate, int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok, string callaza_a_sIgnorovanieUprav, string callaza_a_CAST)
        {
	        ArrayList callaza_l_arlParameters = null;
	        DataTable callaza_l_dtResult = null;
			// The SQL client path calls the same procedure as the DI path below; for CAST "VZS"
			// the name ends in "_VZS_CZ".
			string callaza_l_sRunStoredProc = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_CAST + "_CZ";

			// Reset on every call. Callers read callaza_i_bReturn afterwards to decide whether to
			// open the report form or show the completion message.
			callaza_i_bReturn = true;
	        try
	        {
		        callaza_l_arlParameters = new ArrayList();
		        // The list is positional: date from, date to, template, CUPO value, rounding flag,
		        // range type, previous-period flag and adjustments flag, then CSTR for VZS only,
		        // then the branch list. Adding or moving an entry changes which value lands in
		        // which place.
		        callaza_l_arlParameters.Add(callaza_a_sDatumOdRRRMMDD);
		        callaza_l_arlParameters.Add(callaza_a_sDatumDoRRRMMDD);
		        callaza_l_arlParameters.Add(callaza_a_sTemplate);
		        callaza_l_arlParameters.Add(callaza_a_sUdajePO);
		        callaza_l_arlParameters.Add(callaza_a_sZaukruhleneNa);
		        callaza_l_arlParameters.Add(callaza_a_iTypOdDo);
		        callaza_l_arlParameters.Add(callaza_a_sPredchObdobieRok);
		        callaza_l_arlParameters.Add(callaza_a_sIgnorovanieUprav);
                // Only the VZS call gets the CSTR code, so other CAST values send one parameter
                // fewer. CALLAZA_m_Generuj always passes "VZS".
                if (callaza_a_CAST == "VZS") callaza_l_arlParameters.Add(callaza_i_sStredisko);
                // When HPob is "Y", the selected branch codes go as one comma-separated string;
                // otherwise an empty string is sent.
                if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y") callaza_l_arlParameters.Add(m_SetValueFZPOB(_htPob));
                else callaza_l_arlParameters.Add("");

                callaza_i_bSQLClient = (CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1");
		        if (!callaza_i_bSQLClient)
		        {
			        CALLAZA_ResultSP resultSP;
			        // On a DI-path error the message is shown and null is returned, which leaves
			        // callaza_i_dtResultVZS null.
			        resultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_CAST + "_CZ", callaza_l_arlParameters, false);
			        if (!resultSP.CALLAZA_p_IsError)
			        {
				        callaza_l_dtResult = resultSP.CALLAZA_p_ResultTable;
			        }
			        else
			        {
				        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resultSP.CALLAZA_p_ErrorDescription);
				        callaza_i_bReturn = false;
				        return callaza_l_dtResult;
			        }
		        }
		        else
		        {
			        // On the SQL client path an error is detected by a non-empty message. The
			        // table returned with it is still passed back.
			        callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP(callaza_l_sRunStoredProc, callaza_l_arlParameters, out callaza_i_sErrMsg, false);
			        if (callaza_i_sErrMsg != "")
			        {
				        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				        callaza_i_bReturn = false;
			        }
		        }
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        // Any exception marks the run as failed and is rethrown with the method name as a
		        // prefix.
		        callaza_i_bReturn = false;
		        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValues :: " + callaza_l_GeneralException.Message);
	        }

	        return callaza_l_dtResult;
        }


        /// <summary>
        /// Generates the report and opens the report form
        /// </summary>
        private void CALLAZA_m_GenerujZostavu()
        {
	        string callaza_l_sSelectGenerujZostavu = string.Empty;

	        try
	        {
		        string callaza_l_sInfoMsg = "";
		        // Kontrola povinnych poloziek
		        if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sInfoMsg))
		        {

			        // The template name is inserted as text into the lookup query in place of
			        // callaza_parameter1.
			        callaza_l_sSelectGenerujZostavu = callaza_i_sSelectFormular.Replace("callaza_parameter1", callaza_i_sTemplate);
			        CALLAZA_DataSupply callaza_l_clsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelectGenerujZostavu);
			        callaza_i_sForm = "";
			        // Exactly one row is required. Zero or several rows show the _01 message, and
			        // nothing is generated.
			        if (callaza_l_clsDataSupply.CALLAZA_p_Rows.Count == 1)
			        {
				        callaza_i_sForm = callaza_l_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value;

				        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
					        CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), SAPbouiCOM.BoMessageTime.bmt_Long);

				        // HG decides between a background and a foreground run. The choice is
				        // stored in a field because CALLAZA_m_Generuj takes no parameters.
				        callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y");
				        if (callaza_i_bGenerovatVPozadi)
				        {
					        // A background run returns at once. The user opens the report later
					        // with BO, which the thread enables on success.
					        CALLAZA_m_Generuj0();
				        }
				        else
				        {
					        // BO stays disabled during a foreground run, because the report form
					        // is opened directly instead.
					        CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
					        CALLAZA_m_Generuj();
					        if (callaza_i_bReturn)
					        {
						        // Passes this form, whose public properties expose the result
						        // table and the chosen options.
						        CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
					        }
				        }
			        }
			        else
			        {
				        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
					        CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"));
			        }
		        }
		        else
		        {
			        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sInfoMsg);
		        }
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + callaza_l_GeneralException.Message);
	        }
	        finally
	        {
		        // Clears the status text on every exit, failures included.
		        CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
	        }
        }


        /// <summary>
        /// Opens new form based on value in q_FORM database
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
	        try
	        {
		        // Uses the form name from the last lookup; when no lookup has found one, an empty
		        // name is passed.
		        CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_l_GeneralException.Message);
	        }
        }


        /// <summary>
        /// Generates a new thread
        /// </summary>
        private void CALLAZA_m_Generuj0()
        {
	        try
	        {
		        Thread callaza_l_thStart = new Thread(CALLAZA_m_Generuj);
		        // The apartment state is set before Start, since it cannot be changed once the
		        // thread is running.
		        callaza_l_thStart.SetApartmentState(ApartmentState.STA);
		        callaza_l_thStart.Start();
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_Generuj0 :: " + callaza_l_GeneralException.Message);
	        }
        }


        /// <summary>
        /// Generates the data in new thread
        /// </summary>
        private void CALLAZA_m_Generuj()
        {
	        // The flag is copied before anything else, because the finally block clears
	        // callaza_i_bGenerovatVPozadi. The catch block must still know whether this run was in
	        // the background.
	        bool callaza_l_bProcess = callaza_i_bGenerovatVPozadi;

	        try
	        {
		        // In background mode both buttons are disabled while the thread runs. BPRNT is
		        // enabled again in finally, and BO only on success.
		        if (callaza_l_bProcess)
		        {
			        CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
			        CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
		        }

		        // CSTR is read when generation runs and then cached, so CALLAZA_p_Stredisko
		        // reports the code that was actually used.
		        callaza_i_sStredisko = CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value;


                // Most options come from fields the event handlers keep current. HZAO, HBPOR and
                // HIU are read from the items here.
                callaza_i_dtResultVZS = CALLAZA_m_GetValues(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO, CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value,
	                callaza_i_sTemplate, callaza_i_iTypOdDo, CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted, "VZS");
		        // Only a successful background run enables BO and shows the completion message. A
		        // foreground run leaves the next step to CALLAZA_m_GenerujZostavu.
		        if (callaza_l_bProcess && callaza_i_bReturn)
		        {
			        CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
			        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
				        "CALLAZA_m_Generuj_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);

		        }
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        // An "Invalid Form" error during a background run is not shown; the form is handed
		        // to CALLAZA_m_FormNull instead. Any other error, or any error in a foreground
		        // run, goes to a message box and is not rethrown.
		        if (callaza_l_GeneralException.Message.IndexOf("Invalid Form") < 0 || !callaza_l_bProcess)
		        {
			        CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_Generuj: " + callaza_l_GeneralException.Message);
		        }
		        else
		        {
			        CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
		        }

	        }
	        finally
	        {
				callaza_i_bGenerovatVPozadi = false;
				CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
				// BPRNT is enabled again on every exit, after success or failure.
				CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
	        }
        }


        /// <summary>
        /// Refreshes the template
        /// </summary>
        private bool CALLAZA_m_HandleCSAB()
        {
	        // Returns false only when reading or writing the items throws. The message is shown
	        // here, so callers only act on the flag.
	        bool callaza_l_bHandleCSAB = true;

	        try
	        {
		        // A template change always resets CUPO to "1". Reading the value back keeps
		        // callaza_i_sUdajePO in the item's form.
		        callaza_i_sTemplate = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

		        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
		        callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        callaza_l_bHandleCSAB = false;
		        CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB: " + callaza_l_GeneralException.Message);
	        }

	        return callaza_l_bHandleCSAB;
        }


        /// <summary>
        /// Sets the obdobie colum based on value
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
	        // Both dates are cleared first, so a parse failure leaves them empty rather than half
	        // updated.
	        callaza_i_sDatumOd = "";
			callaza_i_sDatumDo = "";

	        try
	        {
				// The day count comes from the end year and end month: month 02 in a leap year
				// gives 29, and month 04 gives 30. A non-numeric combo value makes int.Parse
				// throw.
				int callaza_l_iDays = DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));

				// The start is year, month and "01" concatenated. The end appends the day count as
				// a number, which always has two digits because months have 28 to 31 days.
				callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
				callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + callaza_l_iDays;

				// Writes the built dates back into EOOD and EODD so the fields show the computed
				// range.
				CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted = callaza_i_sDatumOd;
				CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted = callaza_i_sDatumDo;
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + callaza_l_GeneralException.Message);
            }
        }


        /// <summary>
        /// Innovates the HZAO
        /// </summary>
        /// <param name="callaza_a_sItemUID">HZAO UID</param>
        private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
        {
	        // Any value other than "Y", including an empty one, turns rounding off.
	        if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
	        {
		        callaza_i_bZaokruhlovanie = true;
	        }
	        else
	        {
		        callaza_i_bZaokruhlovanie = false;
	        }
        }


        /// <summary>
        /// Handles the CUPO
        /// </summary>
        /// <param name="pVal">Item Event Attr</param>
        private void CALLAZA_m_HandleCUPO(SAPbouiCOM.ItemEvent pVal)
        {
	        string callaza_l_sCUPO = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
	        // Options 3 and 4 open the file dialog on a separate thread and keep its result; any
	        // other option clears the stored path.
	        if (callaza_l_sCUPO == "3" || callaza_l_sCUPO == "4")
	        {
		        CALLAZA_m_SetFile();
	        }
	        else
	        {
		        callaza_i_sFile = "";
	        }
	        // The CUPO value is stored at once, while the file dialog thread may still be open.
	        callaza_i_sUdajePO = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
        }


        /// <summary>
        /// Creates a new thread
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
	        try
	        {
		        // The dialog runs on its own STA thread, so the event handler returns without
		        // waiting for the user's choice.
		        Thread callaza_l_thStart = new Thread(CALLAZA_m_ThreadSetFile);
		        callaza_l_thStart.SetApartmentState(ApartmentState.STA);
		        callaza_l_thStart.Start();
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + callaza_l_GeneralException.Message);
	        }
        }


        /// <summary>
        /// Sets the output file and path
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
	        string callaza_l_sRepDir = string.Empty;
	        try
	        {
		        // Set first, so closing the form is refused for the whole time the dialog is open.
		        callaza_i_bThread = true;
		        //Open file dialog
		        callaza_l_sRepDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
		        // An empty configured output directory starts the dialog in the add-on reports
		        // directory. A configured directory is used only if it exists.
		        if (callaza_l_sRepDir.Equals(string.Empty))
		        {
			        // The default file name is a language-resource text with ".xml" appended, and
			        // only xml files are offered.
			        callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir,
				        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
		        }
		        else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sRepDir))
		        {
			        callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sRepDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.
				        CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
		        }
		        else
		        {
			        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
			        // %par1% in the message is replaced by the missing directory path.
			        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sRepDir));
		        }
		        // This runs on every path, including when the directory is missing. In that case
		        // callaza_i_sFile keeps its previous value and that value is written back.
		        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
	        }
	        catch (Exception callaza_l_GeneralException)
	        {
		        // Errors are shown and not rethrown, because an exception leaving a thread method
		        // is unhandled.
		        CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + callaza_l_GeneralException.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
	        }
	        finally
	        {
		        // Cleared on every exit, so the form can close again.
		        callaza_i_bThread = false;
	        }
        }


        /// <summary>
        /// Handles HSM and HSFM
        /// </summary>
        /// <param name="callaza_a_sItemUID">matching ItemUID</param>
        private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
        {
	        // Only HSM is handled: HFM is set from it, so the two check boxes and the two flags
	        // stay opposite. The currency rules for CUPO are applied again afterwards for any UID.
	        if (callaza_a_sItemUID == "CALLAZA_HSM")
	        {
		        if (CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value == "Y")
		        {
			        callaza_i_bSystemovaMena = true;
			        callaza_i_bFiremnaMena = false;
			        CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
		        }
		        else
		        {
			        callaza_i_bSystemovaMena = false;
			        callaza_i_bFiremnaMena = true;
			        CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
		        }
	        }
	        CALLAZA_m_NastavCUPO("2");
        }


        /// <summary>
        /// Opens new form "CALLAZA_FPASSR.cs"
        /// </summary>
        private void CALLAZA_m_AktivujHeslo()
        {
	        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
        }


        /// <summary>
        /// Sets the CUPO values
        /// </summary>
        /// <param name="callaza_a_sUdalost">Event ("1" or "2")</param>
        private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
        {
	        // Keeps the CUPO combo in line with two rules: options 2, 3 and 4 appear only while
	        // updates are allowed, and 3 and 4 only in company currency. On load with updates off,
	        // all three are removed and their descriptions saved. When the setter later passes
	        // true, option 2 returns, and with company currency still on, 3 and 4 return too.
	        switch (callaza_a_sUdalost)
	        {
		        case "1": // LOAD
			        // Ak nie je povolena aktualizacia oprav CUPO
			        if (!callaza_i_bAktualizaciaPovolena)
			        {
				        // a je aktualizovana nejaka polozka, potom vratim na defaultnu hodnotu
				        if (callaza_i_sUdajePO == "2" || callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
				        {
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
					        // The field is read back from the item after the write, so the field
					        // and the combo agree.
					        callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
				        }
			        }

			        // odober option
			        if (!callaza_i_bAktualizaciaPovolena && callaza_i_sPopisCUPO2 == "")
			        {
				        // The description is saved before removal. Its non-empty value later marks
				        // option 2 as removed.
				        callaza_i_sPopisCUPO2 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
				        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2", SAPbouiCOM.BoSearchKey.psk_ByValue);
			        }
			        if (!callaza_i_bAktualizaciaPovolena)
			        {
				        if (callaza_i_sPopisCUPO3 == "")
				        {
					        callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", SAPbouiCOM.BoSearchKey.psk_ByValue);
				        }
				        if (callaza_i_sPopisCUPO4 == "")
				        {
					        callaza_i_sPopisCUPO4 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", SAPbouiCOM.BoSearchKey.psk_ByValue);
				        }
			        }


			        // daj naspet odobrane option
			        if (callaza_i_bAktualizaciaPovolena)
			        {
				        if (callaza_i_sPopisCUPO2 != "")
				        {
					        // Option 2 returns whenever updates are allowed, whatever the
					        // currency.
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", callaza_i_sPopisCUPO2);
					        callaza_i_sPopisCUPO2 = "";
				        }
				        // Options 3 and 4 return only in company currency. In system currency
				        // their descriptions stay saved until case "2" sees company currency
				        // again.
				        if (callaza_i_sPopisCUPO3 != "" && callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena)
				        {
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
					        callaza_i_sPopisCUPO3 = "";
				        }
				        if (callaza_i_sPopisCUPO4 != "" && callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena)
				        {
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);
					        callaza_i_sPopisCUPO4 = "";
				        }
			        }
			        break;

		        case "2": // HSM alebo HSFM
			        // Case "2" runs after an HSM change. System currency drops options 3 and 4
			        // even when updates are allowed.
			        if (callaza_i_bSystemovaMena)
                    {
				        if (callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
				        {
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
					        callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
				        }									
				        if (callaza_i_sPopisCUPO3 == "")
				        {
					        callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", SAPbouiCOM.BoSearchKey.psk_ByValue);
				        }
				        if (callaza_i_sPopisCUPO4 == "")
				        {
					        callaza_i_sPopisCUPO4 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", SAPbouiCOM.BoSearchKey.psk_ByValue);
				        }
			        }

			        // pridaj spat option vo firemnej mene
			        if (callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena && callaza_i_bAktualizaciaPovolena)
			        {
				        // Adding them back needs both company currency and update permission. With
				        // permission off they stay removed until the setter passes true.
				        if (callaza_i_sPopisCUPO3 != "")
				        {
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
					        callaza_i_sPopisCUPO3 = "";
				        }
				
				        if (callaza_i_sPopisCUPO4 != "")
				        {
					        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);
					        callaza_i_sPopisCUPO4 = "";
				        }
			        }
			        break;
        }
    }


    /// <summary>
    /// Opens the form for selecting branches
    /// </summary>
    private void m_GetFZPOB()
    {
	    try
	    {
			    // The two keys are created once; later calls only replace their values.
			    if (_htFParamsFZPOB.Count == 0)
			    {
				    _htFParamsFZPOB.Add("DATA", ""); //data
				    _htFParamsFZPOB.Add("SELECT", ""); //select
			    }
			    // Stores the _htPob instance itself, so the branch form works on the same
			    // Hashtable this form sends to the stored procedure.
			    _htFParamsFZPOB["DATA"] = _htPob;
			    // The company user name is inserted as text in place of callaza_parameter.
			    _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", CALLAZA_p_SboCompany.UserName);
			    // Cleared before the branch form opens, so only that form's return sets the flag.
			    _bActiveFZPOB = false;
			    // Registers this form as the caller before CALLAZA_FZPOB is created.
			    CALLAZA_p_CallerForm = this;
			    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
        }
	    catch (Exception callaza_l_a_GeneralException)
	    {
		    // Errors are shown in a message box and not rethrown.
		    CALLAZA_p_SboApplication.MessageBox(callaza_l_a_GeneralException.Message);
	    }
    }

    #region FZPOB

    /// <summary>
    /// Returns the selected branch codes separated by comma
    /// </summary>
    /// <returns>string with codes of the branches</returns>
    private string m_SetValueFZPOB(Hashtable a_htTmp)
    {
	    string callaza_l_sParameter = "";
	    try
	    {
		    // An empty table returns an empty string, the same value that is sent when HPob is
		    // off.
		    if (a_htTmp.Count > 0)
		    {
			    string callaza_l_sValue;
			    // Keys come in Hashtable enumeration order, which is not sorted, unlike the sorted
			    // text shown in EPob. Keys "A1" and "B2" can give either "A1,B2" or "B2,A1".
			    foreach (DictionaryEntry callaza_l_loEntry in a_htTmp)
			    {
				    callaza_l_sValue = callaza_l_loEntry.Key.ToString();
				    callaza_l_sValue += ",";
				    callaza_l_sParameter += callaza_l_sValue;
			    }
			    if (callaza_l_sParameter != "")
			    {
				    // Removes the last comma.
				    callaza_l_sParameter = callaza_l_sParameter.Substring(0, callaza_l_sParameter.Length - 1);
			    }
		    }
	    }
	    catch (Exception callaza_l_GeneralException)
	    {
		    // On error the message is shown, and the text built so far is returned.
		    CALLAZA_p_SboApplication.MessageBox(callaza_l_GeneralException.Message);
	    }
	    return callaza_l_sParameter;
    }

    #endregion //FZPOB

    #endregion //functions
}
    // ReSharper restore IdentifierTypo
    // ReSharper restore InconsistentNaming
    // ReSharper restore ConvertPropertyToExpressionBody
}
