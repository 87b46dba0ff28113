/*
 * Fills a multi-pane report form from the first result row of a parent CALLAZA_FDPVZS form and
 * keeps that row, plus a hashtable of first-pane header values, in step with what the user edits.
 * Both, with a table of row descriptions, go to printing. Editing a cell whose UID contains
 * CALLAZA_E0 walks a dependency table and re-sums every dependent row in the same value column;
 * that table is fetched from a stored procedure for the template. Save, load and the _VV save each
 * run on a separate STA thread that sets a shared busy flag, and the form will not close while
 * that flag is set. CALLAZA_m_LoadForm has to run first, because it creates the hashtable entries
 * and picks the result row that the event handlers write into.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;
using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Form;

using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// The user form.
    /// </summary>
    public class CALLAZA_FDVZSNUJ84 : CALLAZA_Form
    {
        /// <summary>
        /// Add-on passed to the constructor; it backs the CALLAZA_p_AddOn and CALLAZA_p_Bussiness
        /// properties that hide the base ones.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Template and report directories, set in CALLAZA_m_LoadForm and passed to every report
        /// generation call.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";
        /// <summary>
        /// First-pane header values keyed by item UID. CALLAZA_m_PrvaStrana(true) creates the keys,
        /// and later code only overwrites them. The event handlers use ContainsKey to tell header
        /// items from result-row items.
        /// </summary>
        private Hashtable callaza_i_htPrvaStrana = new Hashtable();
        /// <summary>
        /// Set to true only after the dependency stored procedure succeeds, so a failed call is
        /// retried on the next recalculation.
        /// </summary>
        private bool callaza_i_bValuesPVZS;
        /// <summary>
        /// Dependency rows with ItemIN, ItemOUT and Operacia columns that drive
        /// CALLAZA_m_PrepocetHodnot.
        /// </summary>
        private DataTable callaza_i_dtValuesPVZS;
        /// <summary>
        /// Same schema as the dependency table, holding only the rows that start a new run of equal
        /// values in the third column; the enabling logic in CALLAZA_m_LoadForm queries it by
        /// ItemOUT.
        /// </summary>
        private DataTable callaza_i_dtDistinctPVZS;
        /// <summary>
        /// Parent form; it stays null unless the parent object has exactly the CALLAZA_FDPVZS type.
        /// </summary>
        private CALLAZA_FDPVZS callaza_i_clsFDPVZS;
        /// <summary>
        /// Template name, read back from CALLAZA_ESAB on load; it picks the optional CALLAZA_EM
        /// header field and the CALLAZA_EZAO text.
        /// </summary>
        private string callaza_i_sTemplateVZS = "";
        /// <summary>
        /// Copied from the parent on load. When false, printing asks for confirmation first.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Busy flag written by the worker threads and read by the close handler on the UI thread.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Scratch message text that several methods share and overwrite.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Row 0 of the parent's result table. This is the DataRow object itself, so every write
        /// here also changes the parent's table.
        /// </summary>
        private DataRow callaza_i_drResultVykazZiSt;
		/// <summary>
		/// Row descriptions handed to printing, keyed by Riadok.
		/// </summary>
		private DataTable callaza_i_dtPopisy;

        /// <summary>
        /// Initializes a new instance of the specified form.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">AddOn class.</param>
        /// <param name="callaza_a_sFormName">Form name.</param>
        /// <param name="callaza_a_ParentObject">Parent object form.</param>
        public CALLAZA_FDVZSNUJ84(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent has to be resolved here, because CALLAZA_m_LoadForm reads it through
            // CALLAZA_p_ParentFormFDPVZS.
            this.CALLAZA_m_SettingParentForms();
            // Because of the primary key on Riadok, adding a second row with the same Riadok
            // throws a ConstraintException, so each row id can be described only once.
            callaza_i_dtPopisy = new DataTable("Popisy");
            callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
            callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
            callaza_i_dtPopisy.Columns.Add("Ucet", typeof(string));			
			callaza_i_dtPopisy.Columns.Add("NazovItemu", typeof(string));			
            callaza_i_dtPopisy.PrimaryKey = new DataColumn[] {
				callaza_i_dtPopisy.Columns["Riadok"],
			};
		}

        /// <summary>
        /// Nastavuje rodicovsky formular, z ktoreho bol zavolany aktualny form.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent, callaza_i_clsFDPVZS stays null and CALLAZA_m_LoadForm skips all of
            // its filling.
            if (this.CALLAZA_p_ParentObject != null)
            {
                // Matching uses the full type name string, so a type derived from CALLAZA_FDPVZS
                // has a different name and is not taken as the parent.
                string callaza_lt_sClassName = this.CALLAZA_p_ParentObject.GetType().FullName;
                switch (callaza_lt_sClassName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS":
                        callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        /// <summary>
        /// Get the public variable CALLAZA_AddOn (overrides CALLAZA_Form.CALLAZA_p_AddOn).
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Declared with new, so only callers that hold this class type reach it; a call
            // through a CALLAZA_Form reference still reaches the base member.
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Get the public variable CALLAZA_Bussiness (overrides CALLAZA_Form.CALLAZA_p_Bussiness).
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read through the add-on on every access instead of being cached.
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Get the public variable CALLAZA_ParentFormFDPVZS (instance parent form CALLAZA_FDPVZS).
        /// </summary>
        public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
        {
            // Null when the form was opened without a CALLAZA_FDPVZS parent.
            get { return callaza_i_clsFDPVZS; }
        }

        /// <summary>
        /// Vykoná po prvýkrát pri zavolaní tohoto formulára nasledujúcu metodu.
        /// Method called on load form event.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load handling runs.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Ak je stlačený item.
        /// Method called on Item_Pressed before action TRUE.
        /// </summary>
        /// <param name="pVal">The item event.</param>
        /// <param name="BubbleEvent">A value indicating whether the event was trigered in this method.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The folder items CALLAZA_FS1 to CALLAZA_FS5 switch to pane levels 1 to 5. Any
                // other item leaves the pane unchanged.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FS1":
						CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FS2":
						CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FS3":
						CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FS4":
						CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FS5":
						CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors are shown to the user instead of being rethrown, so the event still
                // reaches the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // The base call runs in finally because it is what assigns the out BubbleEvent on
                // every path.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
		
		 /// <summary>
        /// Ak je stlačený item.
        /// Method called on Item_Pressed before action FALSE.
        /// </summary>
        /// <param name="pVal">The item event.</param>
        /// <param name="BubbleEvent">A value indicating whether the event was trigered in this method.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // These actions run after the press has been processed.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BPRNT":
                    //kontrola na zaokruhlovanie
                    int callaza_lt_iButtonSel = 1;
                    // A default of 1 means go ahead. The question is asked only when rounding is
                    // off, and the user's answer then replaces the default.
                    if (callaza_i_bZaokruhlovanie == false)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // MessageBox returns the 1-based number of the chosen button, so 1 means
                        // the first button, labelled with CALLAZA_p_MessageYes.
                        callaza_lt_iButtonSel = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo);
                    }
                    if (callaza_lt_iButtonSel == 1)
                    {
                        CALLAZA_m_PrintVykazZS();
                    }
                    break;
                case "CALLAZA_BUS":
                    // The save, load and _VV save buttons each start a worker thread and return at
                    // once.
                    CALLAZA_m_SaveVykazZS();
                    break;
                case "CALLAZA_BNS":
                    CALLAZA_m_LoadVykazZS();
                    break;
                case "CALLAZA_BUPO":
                    CALLAZA_m_SaveVykazZSVV();
                    break;
            }

            // The base handler runs for every item, whether or not it matched a case above.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Ak je item validovany.
        /// Method called on Validate before action FALSE.
        /// </summary>
        /// <param name="pVal">The item event.</param>
        /// <param name="BubbleEvent">A value indicating whether the event was trigered in this method.</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Nothing is stored unless the user really changed the value.
            if (pVal.ItemChanged == true)
            {
                // Only total-grid cells, with the "CALLAZA_E0" prefix, start a recalculation. That
                // method also copies the edited value into the result row.
                if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
                else
                {
                    // Header items go into the hashtable that printing reads.
                    if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID) == true)
                    {
                        callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    }
                    else
                    {
                        // Every other validated item must have a result-row column with the same
                        // name, and CALLAZA_m_LoadForm must already have set the row; otherwise
                        // the DataRow indexer fails.
                        callaza_i_drResultVykazZiSt[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;                        
                    }
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Ak je item zmenený.
        /// Method called on Item_ComboSelect before action FALSE.
        /// </summary>
        /// <param name="pVal">The item event.</param>
        /// <param name="BubbleEvent">A value indicating whether the event was trigered in this method.</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged == true)
            {
                if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID) == true)
                {
                    // For combos the description text is stored rather than the selected key, so
                    // printing gets the text that was shown.
                    callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
                }
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Ak uzivatel klikne.
        /// Method called on Click before action FALSE.
        /// </summary>
        /// <param name="pVal">The item event.</param>
        /// <param name="BubbleEvent">A value indicating whether the event was trigered in this method.</param>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only CALLAZA_OSPV1 is tracked here. A click marks it "1", and it goes back to "0"
            // only when CALLAZA_m_PrvaStrana(false) or the load thread reads the option button
            // again.
            if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID) == true)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_OSPV1":
                        callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "1";
                        break;
                }
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Ak je zatvarany formular.
        /// Method called on Form_Close before action TRUE.
        /// </summary>
        /// <param name="pVal">The item event.</param>
        /// <param name="BubbleEvent">A value indicating whether the event was trigered in this method.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default.
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread == true)
                {
                    // While a save or load thread is running, the close is cancelled.
                    BubbleEvent = false;
                }
            }
            catch
            {
            }
            finally
            {
                if (BubbleEvent == true)
                {
                    // The base handler runs only for an allowed close. A blocked close keeps
                    // BubbleEvent false and so cancels it.
                    base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
                }
            }
        }

        /// <summary>
        /// Nacita formular.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Set toolbar icons settings
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These directories are captured once and reused by the save threads.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                //get TEMPLATE name
                if (CALLAZA_p_ParentFormFDPVZS != null)
                {
                    // It must run only once per form instance, because it adds the hashtable keys
                    // with Hashtable.Add, which throws on a duplicate key.
                    this.CALLAZA_m_PrvaStrana(true);

                    // Everything below needs at least one parent result row; without one the
                    // result row stays null and the buttons keep their defaults.
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
                    {
                        //ziskanie eliminovanych riadkov
                        if (callaza_i_bValuesPVZS == false && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena == true)
                        {
                            // The dependency table is fetched here only when updating is allowed;
                            // otherwise CALLAZA_m_PrepocetHodnot fetches it on the first edit.
                            this.CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                        }

                        callaza_i_drResultVykazZiSt = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
                        // Only result columns that have an item of the same name are shown; other
                        // columns are still carried in the row for printing.
                        foreach (DataColumn callaza_lt_oResultColumn in callaza_i_drResultVykazZiSt.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_lt_oResultColumn.ColumnName) == true)
                            {
                                CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultVykazZiSt[callaza_lt_oResultColumn.ColumnName].ToString();

                                // CALLAZA_E0 and CALLAZA_E9 columns are value cells. This also
                                // covers the CALLAZA_E994 and CALLAZA_E995 rows, since their names
                                // contain CALLAZA_E9.
                                if (callaza_lt_oResultColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_lt_oResultColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
                                {
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena == true)
                                    {
                                        // With "Y" every value cell can be edited. Otherwise a
                                        // cell can be edited only when its row key does not appear
                                        // as ItemOUT in the distinct table. If that table is null
                                        // or empty, no value cell is enabled here.
                                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                        }
                                        else if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                        {
                                            // A total cell stays locked when its row appears as an
                                            // output in the dependency table, because its value is
                                            // derived. Substring(0, 12) drops the column suffix to
                                            // get that row key.
                                            if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_lt_oResultColumn.ColumnName.Substring(0, 12) + "'").Length == 0)
                                            {
                                                CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
                                            }
                                        }
                                    }

									// The last character of the column name is its value column,
									// for example "1" for "CALLAZA_E0381".
									String callaza_lt_sTyp = callaza_lt_oResultColumn.ColumnName.Substring(callaza_lt_oResultColumn.ColumnName.Length - 1, 1);
									if (callaza_lt_sTyp == "1") {
										// Characters 9 to 11 of the UID hold the row id. For
										// example, "CALLAZA_E0123" gives "012" (Substring(9,3))
										// only because the prefix is fixed; the printed key is
										// built from those three characters.
										String callaza_lt_sIDRiadku = callaza_lt_oResultColumn.ColumnName.Substring(9, 3);
										// For "CALLAZA_E0381" this adds Riadok "038A", with Popis
										// taken from the CALLAZA_LA038 label and NazovItemu
										// "CALLAZA_LA038".
										DataRow callaza_lt_dr = callaza_i_dtPopisy.NewRow();
										callaza_lt_dr["Riadok"] = callaza_lt_sIDRiadku+"A";
										callaza_lt_dr["Popis"] = CALLAZA_p_Items["CALLAZA_LA" + callaza_lt_sIDRiadku].CALLAZA_p_SboStaticText.Caption;
										// For the ids listed here no CALLAZA_LA<id>U caption is
										// read, so Ucet stays DBNull; "CALLAZA_E9941", for
										// example, gives row "994A" with no Ucet.
										if (callaza_lt_sIDRiadku != "038" && callaza_lt_sIDRiadku != "994" && callaza_lt_sIDRiadku != "074" && callaza_lt_sIDRiadku != "075" && callaza_lt_sIDRiadku != "078" && callaza_lt_sIDRiadku != "995") {
											callaza_lt_dr["Ucet"] = CALLAZA_p_Items["CALLAZA_LA" + callaza_lt_sIDRiadku + "U"].CALLAZA_p_SboStaticText.Caption;
										}
										callaza_lt_dr["NazovItemu"] = "CALLAZA_LA" + callaza_lt_sIDRiadku;
										
										
										// Only column "1" of each row id adds a description, so
										// each Riadok key is added once per load.
										callaza_i_dtPopisy.Rows.Add(callaza_lt_dr);
									}
                                    //aktivacne prepinace pre firemnu menu
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
                                    {
                                        // With CALLAZA_p_FiremnaMena set, columns "3" and "1" are
                                        // shown. They widen to 168 when CALLAZA_p_SystemovaMena is
                                        // off, since they are then the only value columns.
                                        callaza_lt_sTyp = callaza_lt_oResultColumn.ColumnName.Substring(callaza_lt_oResultColumn.ColumnName.Length - 1, 1);
                                        if (callaza_lt_sTyp == "3" || callaza_lt_sTyp == "1")
                                        {
                                            CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;

                                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == false)
                                            {
                                                CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Width = 168;
                                            }
                                        }
                                    }
                                    //aktivacne prepinace pre systemovu menu
                                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
                                    {
                                        // With CALLAZA_p_SystemovaMena set, columns "9" and "A"
                                        // are shown. When CALLAZA_p_FiremnaMena is off, they move
                                        // 90 to the left and widen to 168, so they sit where the
                                        // other pair would be.
                                        callaza_lt_sTyp = callaza_lt_oResultColumn.ColumnName.Substring(callaza_lt_oResultColumn.ColumnName.Length - 1, 1);
                                        if (callaza_lt_sTyp == "9" || callaza_lt_sTyp == "A")
                                        {
                                            CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == false)
                                            {
                                                CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Left = CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Left - 90;
                                                CALLAZA_p_Items[callaza_lt_oResultColumn.ColumnName].CALLAZA_p_SboItem.Width = 168;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        //aktivacne prepinace pre hlavicku pre obe meny
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true || CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == false)
                        {
                            // Saving, loading and the _VV save are disabled when
                            // CALLAZA_p_SystemovaMena is on or rounding is off.
                            CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
                            CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
                        {
                            // Printing is disabled whenever CALLAZA_p_SystemovaMena is on.
                            CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
                        }
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
                        {
                            // With both flags on, all four CALLAZA_EM column headers are shown at
                            // their designed width; with one flag, only its pair is shown, and the
                            // CALLAZA_p_FiremnaMena pair also widens.
                            CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
                            CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
                        }
                        else
                        {
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
                            {
                                CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM12"].CALLAZA_p_SboItem.Visible = true;
                            }
                            if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
                            {
                                CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Visible = true;
                                CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 168;
                                CALLAZA_p_Items["CALLAZA_EM11"].CALLAZA_p_SboItem.Width = 168;
                            }
                        }

                        //nacitanie XML suboru pre POKOJNE OBDOBIE
                        if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty) == false)
                        {
                            // With CALLAZA_p_UdajePO "3" and a file name set on the parent, the
                            // _VV data is loaded at once, on the UI thread.
                            this.CALLAZA_m_LoadVykazZSVV();
                        }

                        // Loading may have switched panes, so the form is set back to pane 1.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                    }
                }
            }
            catch (Exception callaza_lt_oException)
            {
                // Errors are rethrown with the form name and method name put in front of the
                // message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_lt_oException.Message);
            }
        }

        /// <summary>
        /// Volanie SP, vrati trojicu dotknuty riadok [vstup,vystup,oparacia] pre template vykazov.
        /// </summary>
        /// <param name="callaza_a_sTemplateVZS">Nazov template.</param>
        private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
        {
            try
            {                
                // The template name is the stored procedure's only parameter.
                ArrayList callaza_lt_oParameterList = new ArrayList();
				callaza_lt_oParameterList.Add(callaza_a_sTemplateVZS);
				
                // The procedure name is built from the add-on's namespace prefix and code around a
                // fixed suffix.
                CALLAZA_ResultSP callaza_lt_ResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_lt_oParameterList, false);
                if (callaza_lt_ResultSP.CALLAZA_p_IsError == false)
                {
                    callaza_i_dtValuesPVZS = callaza_lt_ResultSP.CALLAZA_p_ResultTable;
                    // Clone copies only the schema, so the distinct table starts with no rows.
                    callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                    DataRow[] callaza_lt_oDataRows = callaza_i_dtValuesPVZS.Select();
                    string callaza_lt_sDistinctValue = "";
                    for (int row_index = 0; row_index < callaza_lt_oDataRows.Length; row_index++)
                    {
                        // A row is imported only when its third column differs from that of the
                        // row just before it. For values A, A, B, A the rows with A, B and A are
                        // kept, so only runs of equal values are collapsed, and the result depends
                        // on the order the procedure returns.
                        if (callaza_lt_sDistinctValue != callaza_lt_oDataRows[row_index].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPVZS.ImportRow(callaza_lt_oDataRows[row_index]);
                            callaza_lt_sDistinctValue = callaza_lt_oDataRows[row_index].ItemArray[2].ToString();
                        }
                    }
                    // Marked as loaded only on success.
                    callaza_i_bValuesPVZS = true;
                }
                else
                {
                    // On failure the flag stays false, so the procedure is called again on the
                    // next value edit.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lt_ResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_lt_oException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + callaza_lt_oException.Message);
            }
        }

        /// <summary>
        /// Nacita alebo ulozi parametre prveho panela vykazu.
        /// </summary>
        /// <param name="callaza_a_bLoadForm">Load alebo Save prveho panela.</param>
        private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
        {
            if (callaza_a_bLoadForm == true)
            {
                // The template name comes from the parent and is locked;
                // CALLAZA_m_ThreadLoadVykazZS unlocks it only while it loads a file.
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                callaza_i_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                //Kontrola zaokruhlovania
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
                // With rounding off, the warning is written into CALLAZA_EOM2, and both it and
                // CALLAZA_EULC1 are locked against editing.
                if (callaza_i_bZaokruhlovanie == false)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
                    CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);
                }

                // The report period is copied from the parent's combos into this form's edit
                // fields.
                CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                // Load path: the keys are created with Add, which is why this path may run only
                // once.
                callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_EROO", CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_EROD", CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_OSPV1", CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
            }
            else
            {
                // Save path: the indexer overwrites existing keys with the current field values.
                callaza_i_htPrvaStrana["CALLAZA_EMOO"] = CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_EROO"] = CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_EMOD"] = CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_EROD"] = CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
            }

            if (callaza_a_bLoadForm == true)
            {
                // CALLAZA_EODD gets the message text followed by the caption of the parent option
                // button that matches CALLAZA_p_iTypOdDo. Any value other than 1, 2 or 3 leaves
                // the field as it was, and that value is still stored.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
                switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
                {
                    case 1:
                        CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 2:
                        CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                    case 3:
                        CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
                        break;
                }

                callaza_i_htPrvaStrana.Add("CALLAZA_EODD", CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_EODD"] = CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm == true)
            {
                callaza_i_htPrvaStrana.Add("CALLAZA_CD", CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CM", CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CR", CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
                // CALLAZA_EM is tracked only for this template; the save path below checks the
                // same name, so both paths always cover the same keys.
                if (callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_4")
                {
                    callaza_i_htPrvaStrana.Add("CALLAZA_EM", CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value);
                }
                callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
                callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_CD"] = CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CM"] = CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CR"] = CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_EOM2"] = CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value;
                if (callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_4")
                {
                    callaza_i_htPrvaStrana["CALLAZA_EM"] = CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value;
                }
                callaza_i_htPrvaStrana["CALLAZA_CDZ"] = CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CMZ"] = CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value;
                callaza_i_htPrvaStrana["CALLAZA_CRZ"] = CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
            }

            if (callaza_a_bLoadForm == true)
            {
                // The rounding text depends on the parent's flag. Templates whose name contains
                // "2009" then replace it with their own pair of texts.
                if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == false)
                {
                    CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_06");
                }

                if (callaza_i_sTemplateVZS.IndexOf("2009") > -1)
                {
                    if (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == true)
                    {
                        CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_07");
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");
                    }
                }
                callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value);
            }
            else
            {
                callaza_i_htPrvaStrana["CALLAZA_EZAO"] = CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Vytlacenie vykazu.
        /// </summary>
        private void CALLAZA_m_PrintVykazZS()
        {
            try
            {
                // The status bar text is shown while printing runs and is cleared in finally, even
                // when printing fails.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The printer gets the template name and three things: the result row with all
                // edited values, the header hashtable and the description table.
                CALLAZA_TlacVykazZiStNUJ84 callaza_lt_TlacVykazZiStNUJ84 = new CALLAZA_TlacVykazZiStNUJ84(CALLAZA_p_Bussiness);
                callaza_lt_TlacVykazZiStNUJ84.CALLAZA_p_TemplateVZS = callaza_i_sTemplateVZS;
                callaza_lt_TlacVykazZiStNUJ84.CALLAZA_m_TlacVykazZiStNUJ84(callaza_i_drResultVykazZiSt, callaza_i_htPrvaStrana,callaza_i_dtPopisy);                
            }
            catch (Exception callaza_lt_oException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZS :: " + callaza_lt_oException.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Ulozenie vykazu do suboru.
        /// </summary>
        private void CALLAZA_m_SaveVykazZS()
        {
            try
            {                
                // The work runs on its own thread so the UI thread stays free, and the try only
                // catches failures in creating or starting that thread.
                Thread callaza_lt_tSave = new Thread(CALLAZA_m_ThreadSaveVykazZS);
                // The apartment state has to be set before Start, because it cannot be changed
                // once the thread is running.
                callaza_lt_tSave.SetApartmentState(ApartmentState.STA);
                callaza_lt_tSave.Start();
            }
            catch (Exception callaza_lt_oException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + callaza_lt_oException.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveVykazZS()
        {
            try
            {
                // Setting this flag makes the close handler cancel any close until the thread
                // ends.
                callaza_i_bThread = true;

                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_lt_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // XML output is generated from this form's items with the template shown in
                // CALLAZA_ESAB and the two directories captured at load.
                callaza_lt_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception callaza_lt_Ex)
            {
                // Errors are shown from the worker thread because nothing is waiting to catch
                // them.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + callaza_lt_Ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The flag is cleared in finally, so a failed save does not leave the form
                // impossible to close.
                callaza_i_bThread = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_SaveVykazZSVV()
        {
            try
            {                
                Thread callaza_lt_tSave = new Thread(CALLAZA_m_ThreadSaveVykazZSVV);
                callaza_lt_tSave.SetApartmentState(ApartmentState.STA);
                callaza_lt_tSave.Start();
            }
            catch (Exception callaza_lt_oException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + callaza_lt_oException.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveVykazZSVV()
        {
            // The _VV variant appends "_VV" to the shown template name and otherwise saves the
            // same way, without any status bar text.
            string callaza_lt_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {   
                callaza_i_bThread = true;

                CALLAZA_Vykazy callaza_lt_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_lt_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_lt_sTemplateVZS, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
            }
            catch (Exception callaza_lt_Ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + callaza_lt_Ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Only the busy flag needs resetting, since this thread sets no status text.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Nacitanie vykazu zo suboru.
        /// </summary>
        private void CALLAZA_m_LoadVykazZS()
        {
            try
            {                
                Thread callaza_lt_tLoad = new Thread(CALLAZA_m_ThreadLoadVykazZS);
                callaza_lt_tLoad.SetApartmentState(ApartmentState.STA);
                callaza_lt_tLoad.Start();
            }
            catch (Exception callaza_lt_oException)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + callaza_lt_oException.Message);
            }
        }

        private void CALLAZA_m_ThreadLoadVykazZS()
        {
            string callaza_lt_sOutputDir = string.Empty;
            string callaza_lt_sFileName = string.Empty;
            try
            {                
                callaza_i_bThread = true;

                // The business layer supplies the folder to browse; when it is empty, the add-on's
                // reports directory is used instead.
                callaza_lt_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_lt_sOutputDir.Equals(string.Empty) == true)
                {
                    //Open File Dialog
                    callaza_lt_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lt_sOutputDir) == true)
                    {
                        //Open File Dialog
                        callaza_lt_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lt_sOutputDir + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // A configured folder that does not exist is reported with its path in
                        // place of %par1%. The return still runs finally, so the busy flag is
                        // cleared.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_lt_sOutputDir), 1, "", "", "");
                        return;
                    }
                }

                // An empty file name means no file was chosen, and nothing is loaded.
                if (callaza_lt_sFileName.Equals(string.Empty) == false)
                {
                    // Pane 1 is shown and CALLAZA_ESAB is enabled and clicked before loading, so
                    // the load can write into the first pane's fields.
                    CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_lt_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // The file is read into the form's items under the template named in
                    // CALLAZA_ESAB.
                    callaza_lt_Vykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_lt_sFileName);

                    //nacitanie parametrov prveho panelu
                    callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
                    // The first-pane values the file set on the form are read back into the
                    // hashtable.
                    this.CALLAZA_m_PrvaStrana(false);

                    //prepisanie hodnot z formulara do DataRow
                    foreach (CALLAZA_Item callaza_lt_Item in CALLAZA_p_Items)
                    {
                        // Every item that has a result-row column of the same name is copied into
                        // that row, so printing sees the loaded values.
                        if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_lt_Item.CALLAZA_p_ItemUID) == true)
                        {
                            callaza_i_drResultVykazZiSt[callaza_lt_Item.CALLAZA_p_ItemUID] = callaza_lt_Item.CALLAZA_p_ValueConverted;
                        }
                    }
                }
            }
            catch (Exception callaza_lt_Ex)
            {
                // Errors are shown from the worker thread, and finally still restores the form.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + callaza_lt_Ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                callaza_i_bThread = false;
                // Focus moves to CALLAZA_EDIC, so CALLAZA_ESAB no longer holds it when it is
                // locked again in the next step.
                CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_m_Click();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_SboForm.Update();
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_LoadVykazZSVV()
        {
            string callaza_lt_sTemplateVZS = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
            try
            {
                // The _VV file name comes from the parent form, so no dialog is shown.
                string callaza_lt_sFileName = CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;
                CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
                // The form is frozen during the load to avoid redrawing after every item; finally
                // unfreezes it.
                CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_lt_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_lt_Vykazy.CALLAZA_m_LoadVykaz(this, callaza_lt_sTemplateVZS, callaza_lt_sFileName);

                //prepisanie hodnot z formulara do DataRow
                foreach (CALLAZA_Item callaza_lt_Item in CALLAZA_p_Items)
                {
                    // As in the threaded load, the loaded item values are copied into the
                    // same-named result-row columns.
                    if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_lt_Item.CALLAZA_p_ItemUID) == true)
                    {
                        callaza_i_drResultVykazZiSt[callaza_lt_Item.CALLAZA_p_ItemUID] = callaza_lt_Item.CALLAZA_p_ValueConverted;
                    }
                }
            }
            catch (Exception callaza_lt_Ex)
            {
                // CALLAZA_m_LoadForm catches this and wraps it again with its own name.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + callaza_lt_Ex.Message);
            }
            finally
            {
                CALLAZA_p_SboForm.Freeze(false);
                // Focus is moved to CALLAZA_EDIC and the form is redrawn once at the end.
                CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
        }

        /// <summary>
        /// Prepocet hodnotovych riadkov.
        /// </summary>
        /// <param name="callaza_a_sItemUID">ID validovaneho editboxu.</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Row keys whose outputs are recomputed in the current pass, and those queued for the
            // next pass; each pass goes one level further down the dependency chain.
            ArrayList callaza_lt_arrItemIN = new ArrayList();
            ArrayList callaza_lt_arrItemOUT = new ArrayList();
            // The last character of the item UID selects the value column. It also picks the
            // column of every output written in this pass. For example, editing "CALLAZA_E0123"
            // recalculates column "3" of the dependent rows.
            string callaza_lt_sTyp = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
            string callaza_lt_sItemOUT = "";
            double callaza_lt_decimalValueOUT = 0;
            double callaza_lt_decimalValueCol = 0;
            string callaza_lt_sColPredchadzajuci = string.Empty;

            // Records whether this call froze the form, so finally unfreezes it only in that case.
            bool callaza_lt_bFreeze = false;
            try
            {
                if (callaza_i_bValuesPVZS == false)
                {
                    // The dependency table is fetched lazily when CALLAZA_m_LoadForm did not fetch
                    // it.
                    this.CALLAZA_m_GetValuesPVZS(CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
                }

                // The edited value is stored first, so it is in the row even when no dependency
                // rows exist.
                callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

                // With no dependency rows, only the edited cell changes.
                if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_lt_bFreeze = true;

                    //predchadzajuci stlpec pre dany typ - pouziva sa pri A9 a 94
                    if (callaza_lt_sTyp == "1" || callaza_lt_sTyp == "2" || callaza_lt_sTyp == "3" || callaza_lt_sTyp == "4" || callaza_lt_sTyp == "9" || callaza_lt_sTyp == "A")
                    {
                        // The first pass starts from the edited row's 12-character key, for
                        // example "CALLAZA_E010" from "CALLAZA_E0103". Any other value column
                        // leaves the list empty, so the loop makes one pass and does nothing.
                        callaza_lt_arrItemIN.Add(callaza_a_sItemUID.Substring(0, 12));
						// The previous column starts as the edited column itself. So for rows 994
						// and 995 the separate absolute-value total is not written over the
						// column's own total.
						callaza_lt_sColPredchadzajuci = callaza_lt_sTyp;
                    }

                    // The loop ends when a pass queues no new outputs. So it needs dependency rows
                    // without cycles, apart from CALLAZA_E994 and CALLAZA_E995, which are never
                    // queued.
                    do
                    {
                        foreach (object callaza_lt_sItemIN in callaza_lt_arrItemIN)
                        {
                            // Every output row that uses the current input key is recomputed.
                            foreach (DataRow callaza_lt_oDataRow in callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_lt_sItemIN.ToString() + "'"))
                            {
                                //vysledky prenasam do arrayListu pre dalsie pouzitie
                                if (callaza_lt_oDataRow["ItemOUT"].ToString() != "CALLAZA_E994" && callaza_lt_oDataRow["ItemOUT"].ToString() != "CALLAZA_E995")
                                {
                                    callaza_lt_arrItemOUT.Add(callaza_lt_oDataRow["ItemOUT"]);
                                }
                                //nazov itemu, do ktoreho sa bude zapisva nova hodnota
                                callaza_lt_sItemOUT = callaza_lt_oDataRow["ItemOUT"].ToString() + callaza_lt_sTyp;
                                callaza_lt_decimalValueOUT = 0;

                                // Each output is re-summed from scratch over all of its inputs,
                                // using the current item values. An output reached again from a
                                // later input is simply recomputed, and the last pass gives its
                                // final value.
                                foreach (DataRow callaza_lt_oDataRowIN in callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_lt_oDataRow["ItemOUT"].ToString() + "'"))
                                {
                                    switch (callaza_lt_oDataRowIN["Operacia"].ToString())
                                    {
                                        // Example: with "+" from CALLAZA_E010, "-" from
                                        // CALLAZA_E011 and values 50 and 20 in column "3",
                                        // CALLAZA_E0203 becomes 30. For CALLAZA_E994 and
                                        // CALLAZA_E995 absolute values are added, so inputs of -5
                                        // and 7 give 12. Any other Operacia value is ignored.
                                        case "+":	//scitovanie
                                            if (callaza_lt_oDataRow["ItemOUT"].ToString() == "CALLAZA_E994" || callaza_lt_oDataRow["ItemOUT"].ToString() == "CALLAZA_E995")
                                            {
                                                callaza_lt_decimalValueOUT += System.Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_lt_oDataRowIN["ItemIN"].ToString() + callaza_lt_sTyp].CALLAZA_p_ValueConverted));
                                                callaza_lt_decimalValueCol += System.Math.Abs(CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_lt_oDataRowIN["ItemIN"].ToString() + callaza_lt_sColPredchadzajuci].CALLAZA_p_ValueConverted));
                                            }
                                            else
                                            {
                                                callaza_lt_decimalValueOUT += this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_lt_oDataRowIN["ItemIN"].ToString() + callaza_lt_sTyp].CALLAZA_p_ValueConverted);
                                            }
                                            break;
                                        case "-":	//odcitavanie
                                            callaza_lt_decimalValueOUT -= this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_lt_oDataRowIN["ItemIN"].ToString() + callaza_lt_sTyp].CALLAZA_p_ValueConverted);
                                            break;
                                    }
                                }

                                // The item gets the text of the sum and the result row gets the
                                // double, so printing and the screen agree.
                                CALLAZA_p_Items[callaza_lt_sItemOUT].CALLAZA_p_ValueConverted = callaza_lt_decimalValueOUT.ToString();
                                callaza_i_drResultVykazZiSt[callaza_lt_sItemOUT] = callaza_lt_decimalValueOUT;
                                callaza_lt_decimalValueOUT = 0;

                                //prepocet 94 zavisi od 95
                                if ((callaza_lt_oDataRow["ItemOUT"].ToString() == "CALLAZA_E994" || callaza_lt_oDataRow["ItemOUT"].ToString() == "CALLAZA_E995") && callaza_lt_sTyp != callaza_lt_sColPredchadzajuci)
                                {
                                    CALLAZA_p_Items[callaza_lt_oDataRow["ItemOUT"].ToString() + callaza_lt_sColPredchadzajuci].CALLAZA_p_ValueConverted = callaza_lt_decimalValueCol.ToString();									
                                    callaza_i_drResultVykazZiSt[callaza_lt_oDataRow["ItemOUT"].ToString() + callaza_lt_sColPredchadzajuci] = callaza_lt_decimalValueCol;
                                    callaza_lt_decimalValueCol = 0;
                                }
                            }
                        }

                        // This pass's outputs become the next pass's inputs.
                        callaza_lt_arrItemIN.Clear();
                        callaza_lt_arrItemIN = (ArrayList)callaza_lt_arrItemOUT.Clone();
                        callaza_lt_arrItemOUT.Clear();
                    } while (callaza_lt_arrItemIN.Count > 0);

                    // If an exception is thrown in the loop, the finally block unfreezes the
                    // form.
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_lt_bFreeze = false;
                    // The form is redrawn once, after all passes have finished.
                    CALLAZA_p_SboForm.Update();

                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
            }
            catch (Exception callaza_lt_oException)
            {
                // Errors are rethrown with the form and method name put in front of the message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_lt_oException.Message);
            }
            finally
            {
                // The form is unfrozen here only if an exception skipped the normal unfreeze.
                if (callaza_lt_bFreeze)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }
    }
}
