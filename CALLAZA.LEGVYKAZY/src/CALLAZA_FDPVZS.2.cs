/*
 * Drives a report form that produces either a statement computed by a per-template stored
 * procedure or, under the "CZ" localization, a report shown through CALLAZA_ReportView on a worker
 * thread. The constructor loads seven SQL texts, the load event fills and presets the items, and
 * combo, button and check-box events keep shared fields such as the template, period, currency
 * flags and CUPO choice in step with the items. Pressing CALLAZA_BGZ validates the items and
 * computes the period. It then either stores a result table for a child form opened next, or hands
 * a parameter table to a printing thread. Two STA threads, one for a file dialog and one for
 * printing, read and write the same instance fields as the event handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.Xml;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDPVZS : CALLAZA_Form
    {
        #region Constructors

        /// <summary>
        /// Only sets fields and loads the SQL texts; all work on items waits for the form-load
        /// event, since the items are not touched here.
        /// </summary>
        public CALLAZA_FDPVZS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base((CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {

            callaza_i_sErrMsg = String.Empty;

            // Stays empty until a template is chosen in CALLAZA_CSAB, either by the load preset or
            // by the user; CALLAZA_m_HandleCSAB then copies the combo value here.
            callaza_i_sTemplateVZS = "";

            // Filled from CALLAZA_CPS by CALLAZA_m_HandleCPS; the load routine sets CPS to "2" and
            // hides it, so in practice this holds "2".
            callaza_i_sStrana1 = "";
            // Both period bounds are rebuilt as year + month + day strings by CALLAZA_m_SetObdobie
            // just before each generation, and are cleared first, so a failed build leaves them
            // empty.
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            // Company currency is on by default, matching the CALLAZA_HFM check box that the load
            // routine sets to "Y".
            callaza_i_bFiremnaMena = true;
            // Mirrors the CALLAZA_CUPO choice ("1", "2" or "3"); CALLAZA_m_NastavCUPO and
            // CALLAZA_m_HandleCSAB can force it back to "1".
            callaza_i_sUdajePO = "";
            // Set to the reports directory at load; the file dialog starts here when the business
            // layer reports no output directory.
            callaza_i_sInputDir = "";
            // Input file for CUPO option "3"; written by the dialog thread, by typing into
            // CALLAZA_EFPO, or cleared when another CUPO option is chosen.
            callaza_i_sFile = "";
            // A non-empty description means option "2" is currently removed from CALLAZA_CUPO and
            // can be re-added with this text; the same rule holds for option "3" on the next line.
            callaza_i_sPopisCUPO2 = "";
            callaza_i_sPopisCUPO3 = "";
            // Set to "R" or "T" by the date option buttons and passed to the non-QUAMEZO report as
            // _TypData@.
            callaza_i_sTypDate = "";

            // Report name and location are set by the generation routine and read later by the
            // print thread.
            callaza_i_sNameRpt = "";
            callaza_i_sLocation = "";
            // Parameters for the print thread; each generation replaces this table with a new one.
            callaza_i_htParams = new Hashtable();

            // Value of CALLAZA_CSTR taken at generation time; the procedure receives it only for
            // vykazZiStROPO2009sk_1.
            callaza_i_sStredisko = "";
            // Holds the original CALLAZA_CUZC combo entries so the full list can be rebuilt after
            // the QUAMEZO templates remove "H" and "S".
            callaza_i_htCUZC = new Hashtable();

            // SQL texts filled by CALLAZA_m_SettingFormSelects; the placeholders
            // callaza_parameter1 and callaza_parameter2 in some of them are replaced just before
            // use.
            callaza_i_sSelectNastavenia = "";
            callaza_i_sSelectFormular = "";
            callaza_i_sSelectNastavenia2 = "";
            callaza_i_sSelectPopisy = "";
            callaza_i_sSelectPrednastavenia = "";
            callaza_i_sSelectPredloha = "";
            callaza_i_sSelectNastavenia3 = "";

            // Must come before the next call: CALLAZA_p_Bussiness reads through this field, so
            // without it loading the SQL texts would fail on a null add-on.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The SQL texts must be loaded here, before the form-load event, because
            // CALLAZA_m_LoadForm runs the first three of them straight away.
            CALLAZA_m_SettingFormSelects();
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Reads entries 0 to 6 of the form's SQL source file; 0 fills the form, 1 finds the result
        /// form, 2 and 4 give the saved template and item presets, 3 the label texts, 5 the QUAMEZO
        /// script file and 6 the business subject.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 0);
            callaza_i_sSelectFormular = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectNastavenia2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectPrednastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectPredloha = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);

            callaza_i_sSelectNastavenia3 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 6);
        }

        /// <summary>
        /// Runs on form load: fills items from the settings query, sets rounding, currency, pane
        /// and combo defaults, then applies the saved template and item presets, in that order, so
        /// later steps can overwrite earlier ones.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            CALLAZA_DataSupply callaza_lc_clsDataSupply = null;

            try
            {
                // All six toolbar icons are switched off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Loads the settings query into the form's own data supply and writes its first
                // row into the items.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                callaza_i_sInputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Update mode is set before the check boxes are changed.
                this.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;
                // Company currency and rounding start checked; the rounding flag is then read back
                // from the item so field and item agree.
                this.CALLAZA_p_Items.Item("CALLAZA_HFM").CALLAZA_p_Value = "Y";
                this.CALLAZA_p_Items.Item("CALLAZA_HZAO").CALLAZA_p_Value = "Y";
                CALLAZA_m_HandleHZAO("CALLAZA_HZAO");

                // Applies the current update permission to the CUPO options, removing "2" and "3"
                // while updates are not allowed.
                CALLAZA_m_NastavCUPO("1");

                // An entry with an empty value lets the user leave CALLAZA_CSTR unset, in which
                // case "" is passed as the stredisko.
                this.CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));

                int callaza_lc_iPane = 0;
                // The CZ localization works on pane 2 and every other localization on pane 1.
                if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
                {
                    callaza_lc_iPane = 2;
                    // Only the CZ path keeps a copy of the CALLAZA_CUZC entries, because only the
                    // CZ branch of CALLAZA_m_HandleCSAB removes and rebuilds them; Hashtable.Add
                    // throws on a repeated value, which the outer catch reports as a load error.
                    foreach (ValidValue callaza_lc_ValidValue in this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.ValidValues)
                    {
                        callaza_i_htCUZC.Add(callaza_lc_ValidValue.Value, callaza_lc_ValidValue.Description);
                    }
                }
                else
                    callaza_lc_iPane = 1;

                this.CALLAZA_p_SboForm.PaneLevel = callaza_lc_iPane;
                foreach (CALLAZA_Item callaza_lc_clsItem in this.CALLAZA_p_Items)
                {
                    // Items not shown on the chosen pane lose their mandatory flag, so they cannot
                    // block generation; e.g. on pane 1 an item with FromPane 2 and ToPane 2 has 2
                    // > 1 and is no longer mandatory.
                    if (callaza_lc_clsItem.CALLAZA_p_SboItem.FromPane > callaza_lc_iPane || callaza_lc_clsItem.CALLAZA_p_SboItem.ToPane < callaza_lc_iPane)
                        callaza_lc_clsItem.CALLAZA_p_Mandatory = false;
                }

                callaza_lc_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
                // The saved template is applied only when the query returns exactly one row with a
                // non-empty NazovSablony.
                if (callaza_lc_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                {
                    string callaza_lc_sReport = callaza_lc_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
                    if (callaza_lc_sReport != "")
                    {
                        // If the saved template is no longer in CALLAZA_CSAB, Select throws and
                        // the form simply opens without a template.
                        try
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_CSAB").CALLAZA_p_SboComboBox.Select(callaza_lc_sReport, BoSearchKey.psk_ByValue);
                            CALLAZA_m_HandleCSAB(true);
                        }
                        catch { }
                    }
                }

                // Strana1 is fixed to "2": the value is set, copied into the field, and then the
                // combo and its label are disabled and hidden so it cannot change.
                this.CALLAZA_p_Items.Item("CALLAZA_CPS").CALLAZA_p_Value = "2";
                CALLAZA_m_HandleCPS();
                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CPS", false);
                this.CALLAZA_p_Items.Item("CALLAZA_CPS").CALLAZA_p_SboItem.Visible = false;
                this.CALLAZA_p_Items.Item("CALLAZA_LPS").CALLAZA_p_SboItem.Visible = false;

                // Default calculation start for CALLAZA_CPOD.
                this.CALLAZA_p_Items.Item("CALLAZA_CPOD").CALLAZA_p_SboComboBox.Select("UZA", BoSearchKey.psk_ByValue);

                callaza_lc_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectPrednastavenia);
                if (callaza_lc_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                {
                    // Each column name of the preset row is used as an item UID, so every column
                    // must match an item on the form; values are written through
                    // CALLAZA_p_ValueConverted.
                    foreach (CALLAZA_Column callaza_lc_clsColumn in callaza_lc_clsDataSupply.CALLAZA_p_Columns)
                    {
                        this.CALLAZA_p_Items.Item(callaza_lc_clsColumn.CALLAZA_p_Name).CALLAZA_p_ValueConverted = callaza_lc_clsColumn.CALLAZA_p_Value;
                    }
                    // Applies whatever currency mode the preset wrote into CALLAZA_CM, setting the
                    // currency and rate items to match.
                    CALLAZA_m_HandleCM();
                }

                // Runs after the presets, so the language combo always starts at the add-on's
                // CLCEx code even if a preset held another value.
                this.CALLAZA_p_Items.Item("CALLAZA_CJAZ").CALLAZA_p_ValueConverted = this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx;

            }
            catch (Exception callaza_a_Error)
            {
                // Any failure is rethrown with the form and method name prefixed.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_a_Error.Message);
            }
            finally
            {
                // The finally block also runs when an earlier step throws, so the data supply last
                // read is disposed before the exception leaves.
                if (callaza_lc_clsDataSupply != null)
                    callaza_lc_clsDataSupply.Dispose();
            }
        }

        /// <summary>
        /// Builds the parameter list for the template's stored procedure and returns its result
        /// table, or null after showing the procedure's error. Parameters are added in a fixed
        /// order, and some are left out per template, so the list length varies. Example for
        /// vykazZiSt2009sk_1: DatumOd, DatumDo, rounding, Strana1, UdajePO, TypOdDo,
        /// previous-period year, adjustment-ignore and the empty output directory, nine entries in
        /// all.
        /// </summary>
        private DataTable CALLAZA_m_GetValuesVykazZS(string callaza_a_sDatumOd, string callaza_a_sDatumDo,
                                                 string callaza_a_sZaokruhleneNa, string callaza_a_sStrana1, string callaza_a_sUdajePO,
                                                 string callaza_a_sTemplateVZS, int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok,
                                                 string callaza_a_sIgnorovanieUprav)
        {
            DataTable callaza_lc_clsResultTable = null;
            string callaza_lc_sOutputDir = string.Empty;

            try
            {
                ArrayList callaza_lc_alParams = new ArrayList();
                callaza_lc_alParams.Add(callaza_a_sDatumOd);
                callaza_lc_alParams.Add(callaza_a_sDatumDo);
                // The rounding value is the raw CALLAZA_HZAO item value, "Y" or "N", not the
                // callaza_i_bZaokruhlovanie flag.
                callaza_lc_alParams.Add(callaza_a_sZaokruhleneNa);

                // Strana1 goes in third place only for the eight templates listed here; other
                // templates get UdajePO in that place.
                switch (callaza_a_sTemplateVZS)
                {
                    case "vykazZiSt2003sk_1":
                    case "vykazZiSt2007sk_1":
                    case "vykazZiSt2009sk_1":
                    case "vykazZiStNUJ2006sk_1":
                    case "vykazZiStNUJ2008sk_1":
                    case "vykazZiStNUJ2008sk_4":
                    case "vykazZiStROPO2006sk_1":
                    case "vykazZiStROPO2007sk_1":
                        callaza_lc_alParams.Add(callaza_a_sStrana1);
                        break;
                }

                callaza_lc_alParams.Add(callaza_a_sUdajePO);

                // NUJ and ROPO templates take two more flags, company currency then system
                // currency, each "1" or "0"; e.g. with CALLAZA_HFSM checked both are "1".
                if (callaza_i_sTemplateVZS.IndexOf("vykazZiStNUJ") > -1 ||
                    callaza_i_sTemplateVZS.IndexOf("vykazZiStROPO") > -1)
                {
                    if (callaza_i_bFiremnaMena)
                        callaza_lc_alParams.Add("1");
                    else
                        callaza_lc_alParams.Add("0");
                    if (callaza_i_bSystemovaMena)
                        callaza_lc_alParams.Add("1");
                    else
                        callaza_lc_alParams.Add("0");
                }

                // TypOdDo is 1, 2 or 3 after one of the date options has been pressed.
                callaza_lc_alParams.Add(callaza_a_iTypOdDo);

                // Templates without the previous-period-year option skip this parameter. This list
                // matches the templates that hide CALLAZA_HBPOR in CALLAZA_m_HandleCSAB.
                if (!callaza_a_sTemplateVZS.Equals("vykazZiSt2003sk_1") &
                    !callaza_a_sTemplateVZS.Equals("vykazZiStROPO2006sk_1") &
                    !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2006sk_1") &
                    !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2008sk_4") &
                    !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2009sk_4"))
                    callaza_lc_alParams.Add(callaza_a_sPredchObdobieRok);

                // Likewise the adjustment-ignore parameter is left out for the templates that hide
                // CALLAZA_HIU.
                if (!callaza_a_sTemplateVZS.Equals("vykazZiSt2003sk_1") &
                    !callaza_a_sTemplateVZS.Equals("vykazZiStROPO2006sk_1") &
                    !callaza_a_sTemplateVZS.Equals("vykazZiStNUJ2006sk_1") &
                    !callaza_a_sTemplateVZS.Equals("vykazZiStROPO2007sk_1"))
                    callaza_lc_alParams.Add(callaza_a_sIgnorovanieUprav);

                // Only the ROPO 2009 template receives the stredisko value.
                if (callaza_a_sTemplateVZS == "vykazZiStROPO2009sk_1")
                    callaza_lc_alParams.Add(this.callaza_i_sStredisko);

                // An empty output directory is always the last parameter.
                callaza_lc_sOutputDir = String.Empty;
                callaza_lc_alParams.Add(callaza_lc_sOutputDir);

                // The procedure name is built from the add-on's namespace prefix and code plus the
                // template, e.g. "sp_" + prefix + code + "_vykazZiSt2009sk_1".
                CALLAZA_ResultSP callaza_lc_clsResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +
                                                                                                   this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_sTemplateVZS,
                                                                                                   callaza_lc_alParams, false);
                if (!callaza_lc_clsResultSP.CALLAZA_p_IsError)
                {
                    callaza_lc_clsResultTable = callaza_lc_clsResultSP.CALLAZA_p_ResultTable;
                }
                else
                {
                    // A procedure error is shown to the user instead of being thrown, so the
                    // method returns null to its caller.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_a_Error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesVykazZS :: " + callaza_a_Error.Message);
            }
            // Null when the procedure reported an error.
            return callaza_lc_clsResultTable;
        }

        /// <summary>
        /// Checks mandatory items and the CALLAZA_CUZ rules, computes the statement through the
        /// stored procedure, and opens the result form named by the form query for the template.
        /// </summary>
        private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateVZS)
        {
            string callaza_lc_formularSelect = string.Empty;

            try
            {

                string callaza_lc_sErrorMsg = "";
                // The mandatory check fills the error message that is shown in the final else
                // branch when it fails.
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lc_sErrorMsg))
                {
                    // For vykazZiStROPO2006sk_1 the CUZ check is not evaluated at all, and for
                    // vykazZiStNUJ2006sk_1 its failure does not stop generation, because the last
                    // condition is then false.
                    if (this.callaza_i_sTemplateVZS != "vykazZiStROPO2006sk_1" && !this.CALLAZA_m_TestCUZ(out callaza_lc_sErrorMsg) && this.callaza_i_sTemplateVZS != "vykazZiStNUJ2006sk_1")
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrorMsg, 1, "", "", "");
                        return;
                    }

                    // The template name fills callaza_parameter1 as a SQL string literal with
                    // quotes doubled, e.g. O'X becomes O''X.
                    callaza_lc_formularSelect = callaza_i_sSelectFormular.Replace("callaza_parameter1", (callaza_i_sTemplateVZS ?? "").Replace("'", "''"));

                    CALLAZA_DataSupply callaza_lc_clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_lc_formularSelect);
                    // Exactly one form row is required; zero or several rows show the message in
                    // the else branch instead.
                    if (callaza_lc_clsDataSupply.CALLAZA_p_Rows.Count == 1)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // The result is stored before the result form is created, so that form can
                        // read it through CALLAZA_p_ResultVZS while it opens.
                        callaza_i_dtResultVZS = CALLAZA_m_GenerujVykazZS(callaza_a_sTemplateVZS);

                        // The U_CALLAZA_FORM column names the form to create, with this form
                        // passed as its parent.
                        this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_lc_clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString(), this);
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1, "", "", "");
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrorMsg, 1, "", "", "");
                }
                return;
            }
            catch (Exception callaza_a_Error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + callaza_a_Error.Message);
            }
            finally
            {
                // Clears the progress text set above on every exit, including early returns and
                // exceptions.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Refreshes the period and stredisko fields from the items and passes them, with the
        /// current rounding, CUPO, TypOdDo, previous-period and adjustment values, to the
        /// stored-procedure call.
        /// </summary>
        private DataTable CALLAZA_m_GenerujVykazZS(string callaza_a_sTemplateVZS)
        {
            // Must run first, since the period bounds passed below are read from the fields it
            // fills.
            CALLAZA_m_SetObdobie();

            callaza_i_sStredisko = this.CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_Value;

            // HBPOR and HIU are passed as converted values even when CALLAZA_m_HandleCSAB has
            // hidden them; the called method then decides whether to include them.
            return CALLAZA_m_GetValuesVykazZS(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.CALLAZA_p_Items.Item("CALLAZA_HZAO").CALLAZA_p_Value, this.callaza_i_sStrana1,
                                          this.callaza_i_sUdajePO, callaza_a_sTemplateVZS, this.callaza_i_iTypOdDo, this.CALLAZA_p_Items.Item("CALLAZA_HBPOR").CALLAZA_p_ValueConverted,
                                          this.CALLAZA_p_Items.Item("CALLAZA_HIU").CALLAZA_p_ValueConverted);
        }

        /// <summary>
        /// Keeps the system-currency and both-currencies check boxes exclusive and sets the two
        /// currency flags. HSM on gives system only, HFSM on gives both, and either box turned off
        /// gives company only; CALLAZA_HFM shows "N" whenever system currency is on.
        /// </summary>
        private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
        {
            switch (callaza_a_sItemUID)
            {
                case "CALLAZA_HSM":
                    if (this.CALLAZA_p_Items.Item("CALLAZA_HSM").CALLAZA_p_Value == "Y")
                    {
                        this.callaza_i_bSystemovaMena = true;
                        this.callaza_i_bFiremnaMena = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_HFM").CALLAZA_p_Value = "N";
                    }
                    else
                    {
                        this.callaza_i_bSystemovaMena = false;
                        this.callaza_i_bFiremnaMena = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_HFM").CALLAZA_p_Value = "Y";
                    }

                    // Checking or clearing HSM always clears HFSM, so at most one of the two stays
                    // checked.
                    this.CALLAZA_p_Items.Item("CALLAZA_HFSM").CALLAZA_p_Value = "N";
                    break;
                case "CALLAZA_HFSM":
                    if (this.CALLAZA_p_Items.Item("CALLAZA_HFSM").CALLAZA_p_Value == "Y")
                    {
                        this.callaza_i_bSystemovaMena = true;
                        this.callaza_i_bFiremnaMena = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_HFM").CALLAZA_p_Value = "N";
                    }
                    else
                    {
                        this.callaza_i_bSystemovaMena = false;
                        this.callaza_i_bFiremnaMena = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_HFM").CALLAZA_p_Value = "Y";
                    }

                    // Likewise, any press on HFSM clears HSM.
                    this.CALLAZA_p_Items.Item("CALLAZA_HSM").CALLAZA_p_Value = "N";
                    break;
            }

            // A currency change can remove or restore CUPO option "3", which only makes sense for
            // company currency alone.
            CALLAZA_m_NastavCUPO("2");
        }

        /// <summary>
        /// Applies a newly chosen template. It resets CUPO to "1" and, per localization, shows or
        /// hides template-specific items (SK) or locks or unlocks the options that QUAMEZO
        /// templates fix (CZ). With callaza_a_bLoad true, the CZ default branch does not re-enable
        /// items or rebuild CALLAZA_CUZC.
        /// </summary>
        private void CALLAZA_m_HandleCSAB(bool callaza_a_bLoad)
        {
            callaza_i_sTemplateVZS = this.CALLAZA_p_Items.Item("CALLAZA_CSAB").CALLAZA_p_Value;
            // Any template change resets the CUPO choice to "1" and copies it into the field at
            // once.
            this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_ValueConverted = "1";
            this.callaza_i_sUdajePO = this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_Value;

            switch (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
            {
                case "SK":
                    // The hidden-HBPOR list here must match the list in CALLAZA_m_GetValuesVykazZS
                    // that leaves out the previous-period year.
                    switch (callaza_i_sTemplateVZS)
                    {
                        case "vykazZiSt2003sk_1":
                        case "vykazZiStROPO2006sk_1":
                        case "vykazZiStNUJ2006sk_1":
                        case "vykazZiStNUJ2008sk_4":
                        case "vykazZiStNUJ2009sk_4":
                            this.CALLAZA_p_Items.Item("CALLAZA_HBPOR").CALLAZA_p_SboItem.Visible = false;
                            break;
                        default:
                            this.CALLAZA_p_Items.Item("CALLAZA_HBPOR").CALLAZA_p_SboItem.Visible = true;
                            break;
                    }
                    // The hidden-HIU list must likewise match the templates that skip the
                    // adjustment-ignore parameter.
                    switch (this.callaza_i_sTemplateVZS)
                    {
                        case "vykazZiSt2003sk_1":
                        case "vykazZiStROPO2006sk_1":
                        case "vykazZiStNUJ2006sk_1":
                        case "vykazZiStROPO2007sk_1":
                            this.CALLAZA_p_Items.Item("CALLAZA_HIU").CALLAZA_p_SboItem.Visible = false;
                            break;
                        default:
                            this.CALLAZA_p_Items.Item("CALLAZA_HIU").CALLAZA_p_SboItem.Visible = true;
                            break;
                    }
                    // The stredisko combo and its label are shown only for the ROPO 2009 template,
                    // the only one whose procedure receives that value.
                    if (this.callaza_i_sTemplateVZS == "vykazZiStROPO2009sk_1")
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_LSTR").CALLAZA_p_SboItem.Visible = true;
                        this.CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_SboItem.Visible = true;
                    }
                    else
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_LSTR").CALLAZA_p_SboItem.Visible = false;
                        this.CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_SboItem.Visible = false;
                    }
                    break;
                case "CZ":
                    switch (callaza_i_sTemplateVZS)
                    {
                        // The QUAMEZO templates force accounting date, local currency and the PRE-12M
                        // method, and allow only level "T". Removing "H" and "S" may fail if they
                        // are already gone, so those errors are ignored.
                        case "QUAMEZO VYSLEDOVKA CZ 2016":
                        case "QUAMEZO VYSLEDOVKA CZ 2018":
                            // Clicking the accounting-date option before disabling it lets its
                            // pressed handler set TypOdDo and the date type as for a user click.
                            this.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_m_Click();
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", false);
                            // Currency mode "0" is set and applied through CALLAZA_m_HandleCM
                            // before the combo is locked, so the currency and rate items match the
                            // mode.
                            this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value = "0";
                            CALLAZA_m_HandleCM();
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CM", false);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", false);
                            this.CALLAZA_p_Items.Item("CALLAZA_CSV").CALLAZA_p_SboComboBox.Select("PRE-12M", BoSearchKey.psk_ByValue);
                            this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", false);

                            try
                            {
                                this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.ValidValues.Remove("H", BoSearchKey.psk_ByValue);
                            }
                            catch { }
                            try
                            {
                                this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.ValidValues.Remove("S", BoSearchKey.psk_ByValue);
                            }
                            catch { }
                            this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.Select("T", BoSearchKey.psk_ByValue);
                            break;
                        default:
                            // On load the items are still in their first state, so nothing needs
                            // to be re-enabled or rebuilt.
                            if (!callaza_a_bLoad)
                            {
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CM", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", true);
                                this.CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", true);
                                // Removing by index from the end keeps the remaining indices valid
                                // while the list shrinks; afterwards the full list is restored
                                // from the copy taken at load.
                                for (int i = this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.ValidValues.Count - 1; i >= 0; i--)
                                {
                                    this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.ValidValues.Remove(i, BoSearchKey.psk_Index);
                                }
                                foreach (DictionaryEntry callaza_lc_hteRow in this.callaza_i_htCUZC)
                                {

                                    this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.ValidValues.Add(callaza_lc_hteRow.Key.ToString(), callaza_lc_hteRow.Value.ToString());
                                }
                                this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_SboComboBox.Select("T", BoSearchKey.psk_ByValue);
                            }
                            // Every template outside the QUAMEZO pair selects the OBD-12M method,
                            // on load as well.
                            this.CALLAZA_p_Items.Item("CALLAZA_CSV").CALLAZA_p_SboComboBox.Select("OBD-12M", BoSearchKey.psk_ByValue);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the CALLAZA_CPS value into the Strana1 field that the stored-procedure call uses.
        /// </summary>
        private void CALLAZA_m_HandleCPS()
        {
            this.callaza_i_sStrana1 = this.CALLAZA_p_Items.Item("CALLAZA_CPS").CALLAZA_p_Value;
        }

        /// <summary>
        /// Sets the rounding flag from the check box; anything but "Y" counts as off.
        /// </summary>
        private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
        {
            if (this.CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_Value == "Y")
                this.callaza_i_bZaokruhlovanie = true;
            else
                this.callaza_i_bZaokruhlovanie = false;
        }

        /// <summary>
        /// Option "3" starts the file dialog on its own thread; any other option clears the chosen
        /// file. The field is updated right away, before the dialog has closed.
        /// </summary>
        private void CALLAZA_m_HandleCUPO(ItemEvent pVal)
        {
            if (this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value == "3")
                CALLAZA_m_SetFile();
            else
                this.callaza_i_sFile = "";

            callaza_i_sUdajePO = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
        }

        /// <summary>
        /// Currency mode "2" makes currency and rate editable and mandatory. Modes "0" and "1" fill
        /// the local or system currency from the company settings, set the rate to "0" and lock
        /// both items; any other mode only resets and locks them.
        /// </summary>
        private void CALLAZA_m_HandleCM()
        {
            if (this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value == "2")
            {
                CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", true);

                this.CALLAZA_p_Items.Item("CALLAZA_CKM").CALLAZA_p_Mandatory = true;
                this.CALLAZA_p_Items.Item("CALLAZA_EKUR").CALLAZA_p_Mandatory = true;
            }
            else
            {
                string callaza_lc_sCurrency = "";
                switch (this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value)
                {
                    case "0":
                        // The currency code comes back through the ref argument, so an empty
                        // string stays in the item if nothing is returned.
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_lc_sCurrency);
                        this.CALLAZA_p_Items.Item("CALLAZA_CKM").CALLAZA_p_Value = callaza_lc_sCurrency;
                        break;
                    case "1":
                        this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("SystemCurrency", ref callaza_lc_sCurrency);
                        this.CALLAZA_p_Items.Item("CALLAZA_CKM").CALLAZA_p_Value = callaza_lc_sCurrency;
                        break;
                }
                // The zero rate is harmless here because CALLAZA_m_TestHodnot checks the rate only
                // in mode "2".
                this.CALLAZA_p_Items.Item("CALLAZA_EKUR").CALLAZA_p_ValueConverted = "0";

                CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", false);

                this.CALLAZA_p_Items.Item("CALLAZA_CKM").CALLAZA_p_Mandatory = false;
                this.CALLAZA_p_Items.Item("CALLAZA_EKUR").CALLAZA_p_Mandatory = false;
            }
        }

        /// <summary>
        /// The file dialog runs on its own STA thread, which Windows Forms dialogs need. The call
        /// returns at once, and the file is written into CALLAZA_EFPO when the dialog closes.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                // Start returns at once, so callers continue while the dialog is open.
                System.Threading.Thread callaza_lc_thread = new System.Threading.Thread(CALLAZA_m_ThreadSetFile);
                callaza_lc_thread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_lc_thread.Start();
            }
            catch (Exception callaza_a_Error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + callaza_a_Error.Message);
            }
        }

        /// <summary>
        /// Runs on the STA thread: picks the dialog start folder, shows the dialog and writes the
        /// chosen file into CALLAZA_EFPO. Errors are shown here, since no caller is waiting for
        /// them.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string callaza_lc_sOutputDir = string.Empty;

            try
            {
                // While the dialog thread runs, this flag blocks the form from closing (see
                // CALLAZA_m_FORM_CLOSE_BeforeActionTRUE).
                callaza_i_bThread = true;

                // An empty output directory falls back to the reports directory stored at load.
                callaza_lc_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (callaza_lc_sOutputDir.Equals(string.Empty))
                {
                    callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                        "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    // A configured directory is used only if it exists; otherwise the message
                    // names it through %par1% and no dialog opens.
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lc_sOutputDir))
                    {
                        callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lc_sOutputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                        "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");

                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_lc_sOutputDir), 1, "", "", "");
                    }
                }
                // The item is always written, so when no dialog opened CALLAZA_EFPO gets the file
                // value kept from before.
                this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
                return;
            }
            catch (Exception callaza_a_Error)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + callaza_a_Error.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                return;
            }
            finally
            {
                // Cleared on every exit, so the form can close again once the dialog is gone.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Opens CALLAZA_FPASSR with this form as parent.
        /// </summary>
        private void CALLAZA_m_AktivujHeslo()
        {
            this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
        }

        /// <summary>
        /// Adds or removes CUPO options "2" and "3", keeping each removed option's description in
        /// its Popis field. A Popis field is empty exactly when its option is in the combo, so
        /// Item("2") and Item("3") are read only while present. Event "1" follows the update
        /// permission, event "2" follows the currency flags.
        /// </summary>
        private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
        {
            switch (callaza_a_sUdalost)
            {
                case "1":
                    // Without update permission, a current choice of "2" or "3" falls back to "1"
                    // before those options are removed.
                    if (!this.callaza_i_bAktualizaciaPovolena)
                    {
                        if (this.callaza_i_sUdajePO == "2" || this.callaza_i_sUdajePO == "3")
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_Value = "1";
                            this.callaza_i_sUdajePO = this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_Value;
                        }
                    }
                    if (!this.callaza_i_bAktualizaciaPovolena)
                    {
                        // Save the description, then remove; an empty Popis field shows the option
                        // is still present.
                        if (this.callaza_i_sPopisCUPO2 == "")
                        {
                            this.callaza_i_sPopisCUPO2 = this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
                            this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Remove("2", BoSearchKey.psk_ByValue);
                        }

                        if (this.callaza_i_sPopisCUPO3 == "")
                        {
                            this.callaza_i_sPopisCUPO3 = this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                            this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
                        }
                    }
                    // With permission, option "2" always returns, but option "3" returns only for
                    // company currency alone; e.g. with system currency on it stays removed until
                    // HSM and HFSM are cleared.
                    if (this.callaza_i_bAktualizaciaPovolena)
                    {
                        if (this.callaza_i_sPopisCUPO2 != "")
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Add("2", this.callaza_i_sPopisCUPO2);
                            this.callaza_i_sPopisCUPO2 = "";
                        }

                        if (this.callaza_i_sPopisCUPO3 != "" && this.callaza_i_bFiremnaMena && !this.callaza_i_bSystemovaMena)
                        {
                            this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Add("3", this.callaza_i_sPopisCUPO3);
                            this.callaza_i_sPopisCUPO3 = "";
                        }
                    }
                    break;
                case "2":
                    // With system currency on, a selected "3" falls back to "1" and option "3" is
                    // removed if still present.
                    if (this.callaza_i_bSystemovaMena && this.callaza_i_sUdajePO == "3")
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_Value = "1";
                        this.callaza_i_sUdajePO = this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_Value;
                    }
                    if (this.callaza_i_bSystemovaMena && this.callaza_i_sPopisCUPO3 == "")
                    {
                        this.callaza_i_sPopisCUPO3 = this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
                        this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
                    }

                    // Option "3" comes back only when company currency alone is active and updates
                    // are allowed.
                    if (this.callaza_i_bFiremnaMena && !this.callaza_i_bSystemovaMena && this.callaza_i_sPopisCUPO3 != "" && this.callaza_i_bAktualizaciaPovolena)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_CUPO").CALLAZA_p_SboComboBox.ValidValues.Add("3", this.callaza_i_sPopisCUPO3);
                        this.callaza_i_sPopisCUPO3 = "";
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks CALLAZA_CUZ: it must be filled, and value "3" is refused for the four templates
        /// named in the else-if branch.
        /// </summary>
        private bool CALLAZA_m_TestCUZ(out string callaza_a_sErrMessage)
        {
            callaza_a_sErrMessage = "";
            bool callaza_lc_bResult = true;

            if (this.CALLAZA_p_Items.Item("CALLAZA_CUZ").CALLAZA_p_Value == "")
            {
                callaza_lc_bResult = false;
                callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestCUZ_01");
            }
            else if (this.callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_1" | this.callaza_i_sTemplateVZS == "vykazZiStROPO2007sk_1" | this.callaza_i_sTemplateVZS == "vykazZiStROPO2009sk_1" | this.callaza_i_sTemplateVZS == "vykazZiStNUJ2009sk_1" && this.CALLAZA_p_Items.Item("CALLAZA_CUZ").CALLAZA_p_Value == "3")
            {
                // Reached only when the template is vykazZiStNUJ2008sk_1, vykazZiStROPO2007sk_1,
                // vykazZiStROPO2009sk_1 or vykazZiStNUJ2009sk_1 and CALLAZA_CUZ is "3"; the |
                // operators bind tighter than &&, so the value test applies to all four.
                callaza_lc_bResult = false;
                callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestCUZ_02");
            }

            return callaza_lc_bResult;
        }

        /// <summary>
        /// For a foreign currency the rate must be above 0. Example: "0" or "-1" fails and "25,1"
        /// passes, if CALLAZA_m_ParseDecimal accepts the decimal comma.
        /// </summary>
        private bool CALLAZA_m_TestHodnot(out string callaza_a_sErrMsg)
        {
            // Starts false, so only the two passing branches return true; modes other than "2"
            // pass without looking at the rate.
            bool callaza_lc_bResult = false;
            callaza_a_sErrMsg = "";

            try
            {
                if (this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value == "2")
                {
                    if (CALLAZA_m_ParseDecimal(this.CALLAZA_p_Items.Item("CALLAZA_EKUR").CALLAZA_p_ValueConverted) > new decimal(0))
                    {
                        callaza_lc_bResult = true;
                    }
                    else
                    {
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestHodnot_01");
                        // %par1% becomes the caption of the label CALLAZA_LKUR, so the message
                        // names the field as the user sees it.
                        this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_Items.Item("CALLAZA_LKUR").CALLAZA_p_SboStaticText.Caption);
                    }
                }
                else
                    callaza_lc_bResult = true;
            }
            catch (Exception callaza_a_Error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_TestHodnot :: " + callaza_a_Error.Message);
            }

            return callaza_lc_bResult;
        }

        /// <summary>
        /// CZ generation: validates the items, computes the period, builds report parameters for a
        /// QUAMEZO or non-QUAMEZO template and starts the print thread, which opens the report
        /// after this method has returned.
        /// </summary>
        private void CALLAZA_m_GenerujVykazZSCryslatR(string callaza_a_sTemplateVysledovka)
        {
            try
            {
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out this.callaza_i_sErrMsg))
                {
                    // The caller passes the field callaza_i_sErrMsg itself as the out argument, so
                    // the text that CALLAZA_m_TestHodnot writes into that field is the one shown
                    // in the else branch.
                    if (this.CALLAZA_m_TestHodnot(out this.callaza_i_sErrMsg))
                    {

                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // Fills the period fields read by the parameter table below.
                        CALLAZA_m_SetObdobie();

                        // Each generation builds a fresh table, so keys from a previous run never
                        // carry over.
                        Hashtable callaza_lc_htParams = new Hashtable();

                        // Templates that are not QUAMEZO use the "Vysledovka" report with detailed
                        // parameters, plus label texts taken from the template's XSD dataset.
                        if (!callaza_a_sTemplateVysledovka.StartsWith("QUAMEZO"))
                        {

                            callaza_lc_htParams.Add("Schema@", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                            callaza_lc_htParams.Add("_TypData@", callaza_i_sTypDate);
                            callaza_lc_htParams.Add("_Dat_OD@", callaza_i_sDatumOd);
                            callaza_lc_htParams.Add("_Dat_DO@", callaza_i_sDatumDo);
                            callaza_lc_htParams.Add("_Uroven@", this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_Value);
                            callaza_lc_htParams.Add("_TypMeny@", this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value);
                            callaza_lc_htParams.Add("_CiziMena@CZK", this.CALLAZA_p_Items.Item("CALLAZA_CKM").CALLAZA_p_Value);
                            callaza_lc_htParams.Add("_Kurz@", this.CALLAZA_p_Items.Item("CALLAZA_EKUR").CALLAZA_p_ValueConverted);
                            callaza_lc_htParams.Add("_PocitatOD@", this.CALLAZA_p_Items.Item("CALLAZA_CPOD").CALLAZA_p_Value);
                            callaza_lc_htParams.Add("_Zpusob@", this.CALLAZA_p_Items.Item("CALLAZA_CSV").CALLAZA_p_Value);
                            // The label dataset is created from the template's XSD file, found in
                            // the schema directory under the template name plus the schema
                            // extension.
                            this.callaza_i_dsPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + callaza_a_sTemplateVysledovka + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                            // callaza_parameter1 takes the selected template and
                            // callaza_parameter2 the language code, each with quotes doubled for a
                            // SQL literal.
                            String callaza_lc_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", (CALLAZA_p_Items.Item("CALLAZA_CSAB").CALLAZA_p_Value ?? "").Replace("'", "''"));
                            callaza_lc_sSelectPopisy = callaza_lc_sSelectPopisy.Replace("callaza_parameter2", (this.CALLAZA_p_Items.Item("CALLAZA_CJAZ").CALLAZA_p_Value ?? "").Replace("'", "''"));
                            DataTable callaza_lc_dtPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSelectPopisy);

                            // Without label rows the dataset keeps its schema but gets no text
                            // row.
                            if (callaza_lc_dtPopisy.Rows.Count > 0)
                            {
                                // Exactly one text row is built and added to VysledovkaCZ_Texty.
                                DataRow callaza_lc_drRow = callaza_i_dsPopisy.Tables["VysledovkaCZ_Texty"].NewRow();
                                foreach (DataColumn callaza_lc_clmColumn in callaza_i_dsPopisy.Tables["VysledovkaCZ_Texty"].Columns)
                                {
                                    // Each schema column gets the text from the row whose
                                    // U_CALLAZA_ITM matches its name; if more than one row
                                    // matches, the last one wins. A "|" in the text becomes a line
                                    // break.
                                    foreach (DataRow callaza_lc_drPopis in callaza_lc_dtPopisy.Select("U_CALLAZA_ITM='" + callaza_lc_clmColumn.ColumnName + "'"))
                                    {
                                        callaza_lc_drRow[callaza_lc_clmColumn.ColumnName] = callaza_lc_drPopis["U_CALLAZA_OBS"].ToString().Replace("|", "\r\n");
                                    }
                                }
                                callaza_i_dsPopisy.Tables["VysledovkaCZ_Texty"].Rows.Add(callaza_lc_drRow);
                            }

                            // The report name is the template name unchanged for this branch.
                            this.callaza_i_sNameRpt = callaza_a_sTemplateVysledovka;
                            this.callaza_i_sLocation = "Vysledovka";
                        }
                        else
                        {
                            callaza_lc_htParams.Add("Schema@", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
                            // QUAMEZO reports get no label dataset, so a dataset left from an
                            // earlier run is cleared.
                            this.callaza_i_dsPopisy = null;

                            // The template name, quotes doubled, fills the Predloha query; its
                            // first value is the script file name passed as Vysledovka@.
                            string callaza_lc_sVysledovkaScriptFileName = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectPredloha.Replace("callaza_parameter1", callaza_a_sTemplateVysledovka.Replace("'", "''")));
                            // The business subject comes from the first value of the seventh SQL
                            // text, which has no placeholders.
                            string callaza_lc_sVysledovkaPredmet = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectNastavenia3);
                            callaza_lc_htParams.Add("DatumOD", callaza_i_sDatumOd);
                            callaza_lc_htParams.Add("DatumDO", callaza_i_sDatumDo);
                            // Rounding is on unless CALLAZA_CUZC is "K"; e.g. level "T", the one
                            // the QUAMEZO branch selects, gives true.
                            callaza_lc_htParams.Add("Zaokrouhleni", this.CALLAZA_p_Items.Item("CALLAZA_CUZC").CALLAZA_p_Value == "K" ? false : true);
                            callaza_lc_htParams.Add("Vysledovka@", callaza_lc_sVysledovkaScriptFileName);
                            callaza_lc_htParams.Add("PredmetPodnikani", callaza_lc_sVysledovkaPredmet);

                            // The QUAMEZO report name is the template name with spaces removed, e.g.
                            // "QUAMEZO VYSLEDOVKA CZ 2018" gives "AB1AVYSLEDOVKACZ2018". The location
                            // is set on every run, as in the other branch.
                            this.callaza_i_sNameRpt = callaza_a_sTemplateVysledovka.Replace(" ", "");
                            this.callaza_i_sLocation = "Vysledovka";
                        }

                        // Name, location, parameters and label dataset are all stored in fields
                        // because the print thread reads them after this method returns.
                        this.callaza_i_htParams = callaza_lc_htParams;
                        System.Threading.Thread callaza_lc_Thread = new System.Threading.Thread(this.CALLAZA_m_ThreadTlac);
                        callaza_lc_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
                        callaza_lc_Thread.Start();
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                    }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                }

                return;
            }
            catch (Exception callaza_a_Error)
            {
                // The finally block below clears the status text without waiting for the print
                // thread.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahuCryslatR :: " + callaza_a_Error.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// Runs on the STA print thread and shows the report from the fields filled by the
        /// generation routine; errors are shown from this thread.
        /// </summary>
        private void CALLAZA_m_ThreadTlac()
        {
            try
            {
                CALLAZA_ReportView callaza_lc_clsReport = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
                callaza_lc_clsReport.CALLAZA_m_ShowReport(this.callaza_i_sNameRpt, this.callaza_i_sLocation, callaza_i_htParams, this.callaza_i_dsPopisy, true, false);
            }
            catch (Exception callaza_a_Error)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + callaza_a_Error.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Builds both period bounds as concatenated year, month and day strings from the four
        /// period combos.
        /// </summary>
        private void CALLAZA_m_SetObdobie()
        {
            this.callaza_i_sDatumOd = "";
            this.callaza_i_sDatumDo = "";
            try
            {
                // The end day is the last day of the to-month, taken from CALLAZA_CROD and
                // CALLAZA_CMOD; e.g. month 2 in a leap year gives 29. This is never below 28, so
                // the day always has two digits. A non-numeric year or month makes int.Parse
                // throw, leaving both bounds empty.
                int callaza_lc_iDays = DateTime.DaysInMonth(int.Parse(this.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value), int.Parse(this.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value));
                // The start is day "01" of the from-month; as the parts are concatenated, the
                // result has eight characters only if the month value carries its leading zero.
                this.callaza_i_sDatumOd = this.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value + this.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value + "01";
                this.callaza_i_sDatumDo = this.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value + this.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value + callaza_lc_iDays.ToString();
            }
            catch (Exception callaza_a_Error)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + callaza_a_Error.Message);
            }
        }

        #endregion


        #region Public Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Read through the add-on each time, so this depends on the field set in the
            // constructor.
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public bool CALLAZA_p_Zaokruhlovanie
        {
            // Reflects the last CALLAZA_HZAO handling, not the item at the moment of reading.
            get { return this.callaza_i_bZaokruhlovanie; }
        }

        public string CALLAZA_p_TemplateVZS
        {
            get { return this.callaza_i_sTemplateVZS; }
        }

        public DataTable CALLAZA_p_ResultVZS
        {
            // Null until a generation has run, and null after a procedure error.
            get { return this.callaza_i_dtResultVZS; }
        }

        public bool CALLAZA_p_SystemovaMena
        {
            get { return this.callaza_i_bSystemovaMena; }
        }

        public bool CALLAZA_p_FiremnaMena
        {
            get { return this.callaza_i_bFiremnaMena; }
        }

        /// <summary>
        /// Setting this reapplies the CUPO option rules at once, adding or removing options "2" and
        /// "3".
        /// </summary>
        public bool CALLAZA_p_AktualizaciaPovolena
        {
            get
            {
                return this.callaza_i_bAktualizaciaPovolena;
            }

            set
            {
                this.callaza_i_bAktualizaciaPovolena = value;
                this.CALLAZA_m_NastavCUPO("1");
            }
        }

        public string CALLAZA_p_AktualizaciaSumacnyRiadkov
        {
            get
            {
                // Read live from CALLAZA_HSUMR on each access.
                return this.CALLAZA_p_Items.Item("CALLAZA_HSUMR").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_UdajePO
        {
            get { return this.callaza_i_sUdajePO; }
        }

        public string CALLAZA_p_File
        {

            get { return this.callaza_i_sFile; }
        }

        /// <summary>
        /// 1, 2 or 3 after one of the date options has been pressed.
        /// </summary>
        public int CALLAZA_p_iTypOdDo
        {
            get { return this.callaza_i_iTypOdDo; }
        }

        public string CALLAZA_p_Stredisko
        {
            get { return this.callaza_i_sStredisko; }
        }

        public string CALLAZA_p_StrediskoPopis
        {
            get
            {
                // Joins the stored code with the description of the selected CALLAZA_CSTR entry,
                // separated by one space.
                return this.callaza_i_sStredisko + " " + this.CALLAZA_p_Items.Item("CALLAZA_CSTR").CALLAZA_p_SboComboBox.Selected.Description;
            }
        }

        #endregion


        #region Protected Methods

      /// <summary>
      /// The form is filled and preset before the base load handling runs.
      /// </summary>
      protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {

            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    // Template handling runs only on a real change, so reselecting the same
                    // template keeps the current CUPO choice and items.
                    if (pVal.ItemChanged)
                        CALLAZA_m_HandleCSAB(false);
                    break;
                case "CALLAZA_CPS":
                    CALLAZA_m_HandleCPS();
                    break;
                case "CALLAZA_CUPO":
                    CALLAZA_m_HandleCUPO(pVal);
                    break;
                case "CALLAZA_CM":
                    CALLAZA_m_HandleCM();
                    break;
            }
            // The base handler always runs after the local handling and sets BubbleEvent.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // The CZ localization prints a report; every other localization runs the stored
                // procedure and opens the result form.
                case "CALLAZA_BGZ":
                    if (this.CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
                    {
                        CALLAZA_m_GenerujVykazZSCryslatR(this.callaza_i_sTemplateVZS);
                    }
                    else
                    {
                        CALLAZA_m_GenerujZostavu(this.callaza_i_sTemplateVZS);
                    }
                    break;
                case "CALLAZA_HZAO":
                    CALLAZA_m_HandleHZAO(pVal.ItemUID);
                    break;
                case "CALLAZA_HSM":
                case "CALLAZA_HFSM":
                    CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
                    break;
                case "CALLAZA_BPASS":
                    CALLAZA_m_AktivujHeslo();
                    break;
                case "CALLAZA_BF":
                    CALLAZA_m_SetFile();
                    break;
                case "CALLAZA_OUCT":
                    // Accounting-date option: TypOdDo 1 and date type "R".
                    this.callaza_i_iTypOdDo = 1;
                    this.callaza_i_sTypDate = "R";
                    break;
                case "CALLAZA_ODOK":
                    // Document-date option: TypOdDo 2 and date type "T".
                    this.callaza_i_iTypOdDo = 2;
                    this.callaza_i_sTypDate = "T";
                    break;
                // The third date option sets only TypOdDo, so the date type keeps its previous
                // value.
                case "CALLAZA_ODPH":
                    this.callaza_i_iTypOdDo = 3;
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    // A path typed into CALLAZA_EFPO replaces the chosen file, as the dialog
                    // thread does.
                    case "CALLAZA_EFPO":
                        callaza_i_sFile = this.CALLAZA_p_Items.Item("CALLAZA_EFPO").CALLAZA_p_Value;
                        break;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Blocks closing while the file-dialog thread runs, so its later writes to the form's
        /// items find the form still open.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                // Only the file-dialog thread sets this flag; a running print thread does not stop
                // the form from closing.
                if (this.callaza_i_bThread)
                    BubbleEvent = false;
            }
            catch
            {
            }

            // The base close handling runs only when the close is allowed.
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion
    }
}
