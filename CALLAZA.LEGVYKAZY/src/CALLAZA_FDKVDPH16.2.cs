/*
 * Shows a VAT control statement as a form with one grid per statement section, built from a parent
 * CALLAZA_FDDPH12 form and from SQL templates read from an XML source. The constructor copies the
 * parent's values and fills most template placeholders. CALLAZA_m_LoadForm then runs the statement
 * once per section into a form data table, binds it to the matching grid and registers which edit
 * items hold column totals and which columns hold dates. The focus and validate handlers use those
 * registrations to keep the totals current as cells are edited. Buttons validate and export to
 * XML, load from XML, print the document list and verify partner VAT IDs. Export, load and
 * verification run on STA worker threads, and flag fields stop the form from closing while the
 * first two run.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;
using Item = SAPbouiCOM.Item;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDKVDPH16 : CALLAZA_Form
    {
        #region === KONŠTRUKTOR =======================================
        /// <summary>
        /// Builds the VAT control statement form from its parent form. Field values are reset
        /// first, then copied from the parent by CALLAZA_m_SettingParentForms, and only then
        /// spliced into the SQL templates. Moving the parent copy below the Replace calls would
        /// splice in empty strings instead.
        /// </summary>
        public CALLAZA_FDKVDPH16(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Every string field starts empty rather than null, so the Replace calls later in the
            // constructor and in CALLAZA_m_LoadForm never work on null.
            // CALLAZA_m_SettingParentForms overwrites only the fields it knows, and only when the
            // parent has the expected type.
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sCasovaZnacka = "";
            // "UTF8" is the encoding name that CALLAZA_m_ThreadSaveToXML hands to CALLAZA_Vykazy.
            // Nothing else in this class changes it.
            callaza_i_sTypVystupu = "UTF8";
            // These three collections are created once and only added to, never cleared.
            // callaza_i_htGrids maps a section key such as B31 to the pane its grid sits on.
            // callaza_i_htItemsCelkom maps a total item UID such as CALLAZA_EA15 to its section
            // key. callaza_i_alGridDateColumns holds grid UID plus column UID for each date
            // column. Because Hashtable.Add throws on a duplicate key, CALLAZA_m_LoadForm can fill
            // them only once per instance.
            callaza_i_htGrids = new Hashtable();
            callaza_i_htItemsCelkom = new Hashtable();
            callaza_i_alGridDateColumns = new ArrayList();
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sAkcia2 = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sTemplateDPH = "";
            callaza_i_sSelectSablonaKV = "";
            callaza_i_sSelectSekcie = "";
            callaza_i_sSelectExecDPHKV = "";
            callaza_i_sSelectLVNastavenia = "";
            
            // CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read through this field. It must
            // therefore be set before the first CALLAZA_m_GetSelectFromXml call below, or that
            // call fails on a null add-on.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run before the template queries below. It sets callaza_i_clsFDDPH12,
            // callaza_i_sCasovaZnacka and callaza_i_iFormNumber, which those queries read. If the
            // parent is not a CALLAZA_FDDPH12, callaza_i_clsFDDPH12 stays null and the next
            // statement throws.
            this.CALLAZA_m_SettingParentForms();

            //Šablóna DPH
            callaza_i_sSelectSablonaKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // The placeholder is replaced in every place it occurs, so one template code fills
            // every use of callaza_parameter in the query.
            callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
            // This table is read again in CALLAZA_m_LoadForm, where Rows[0] supplies the template
            // code and the template name shown on the form. That step needs at least one matching
            // row.
            callaza_i_dtSablonaKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);
            // Sections are loaded only when exactly one template row matches. With zero or several
            // matches callaza_i_dtSekcie stays unassigned, and every later loop over sections
            // depends on it.
            if (callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                //Súčasti DPH
                callaza_i_sSelectSekcie = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
                // U_CALLAZA_SAB from the single template row is the key that selects the section
                // rows.
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
                callaza_i_dtSekcie = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            //Príkaz pre spustenie výkazu
            callaza_i_sSelectExecDPHKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            // Builds the statement that produces the report. Placeholders that are known now are
            // filled here. callaza_DatumOd and callaza_ProcName are filled in CALLAZA_m_LoadForm,
            // and callaza_Akcia, callaza_Sekcia and callaza_DatabazaSKUP are filled per call. The
            // stored string therefore keeps those tokens until then.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", (CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode));
            // The template code from the parent replaces callaza_Sablona. The same code was
            // already spliced into the template query above, so the statement and the section list
            // refer to the same template.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
            // The time stamp comes from the parent through CALLAZA_m_SettingParentForms. It is
            // also handed to the document-list printer, so both work with the same stamp value.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            // The form number is spliced as its decimal text. For example, form number 7 becomes
            // "7".
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // The parent's rounding flag becomes a single letter. For example,
            // CALLAZA_p_Zaokruhlovanie true gives "Y" and false gives "N". The same flag also
            // decides whether the XML button is enabled.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
            // The currency conversion setting is spliced exactly as the parent supplies it, with
            // no mapping. The same value is kept in callaza_i_sPrepocetCM for the document-list
            // print.
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM);

            //Načítanie nastavení
            callaza_i_sSelectLVNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
        }

        //Nastavenie rodičovských foriem
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent, every field that the switch would copy keeps its reset value from
            // the constructor.
            if (this.CALLAZA_p_ParentObject != null)
            {
                // The comparison uses the runtime type's full name as a string. An object of a
                // class derived from CALLAZA_FDDPH12 therefore reports its own name and falls into
                // the default branch, just like an unrelated parent.
                switch (this.CALLAZA_p_ParentObject.GetType().FullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12":
                        // Keeps a reference to the parent form rather than copies of its items.
                        // CALLAZA_m_LoadForm later reads the parent's items through this
                        // reference, so it must run while the parent form is still open.
                        callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)this.CALLAZA_p_ParentObject;
                        callaza_i_iFormNumber = callaza_i_clsFDDPH12.CALLAZA_p_FormNumber;
                        callaza_i_sCasovaZnacka = callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka;
                        callaza_i_sDatumOd = callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
                        callaza_i_sDatumDo = callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
                        callaza_i_sPrepocetCM = callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
                        callaza_i_sTemplateDPH = callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH;
                        // For an additional statement the action suffix is "0", otherwise it is
                        // empty. CALLAZA_m_LoadForm appends it to action code "2", giving "20" or
                        // "2", and it is also passed to the document-list printer.
                        callaza_i_sAkcia2 = callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV == true ? "0" : "";
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion
        #region === DEKLARÁCIE PROPERTY ===============================
        /// <summary>
        /// The add-on held by this form. Every business and SBO access in this class goes through
        /// it.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Nothing is cached: each access reads the add-on's current business object.
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            // The company name is read from the form item, which CALLAZA_m_LoadForm fills from the
            // parent form.
            get { return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_Adresa
        {
            // Builds the address as street, a space, the number, a comma and space, then postcode,
            // a space and city. The separators are added even when items are empty, so four empty
            // items give a space, a comma and two spaces.
            get { return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }
        #endregion
        #region === DEKLARÁCIE METÓD ==================================
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own loading runs before the base handler, so the grids, data tables and
            // items are already filled when the base load logic runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs the statement with action code "3" once for the current company, using its
            // database name only when group VAT is on, and a second time for the group database.
            // The returned tables are discarded, so only the database-side execution matters.
            string callaza_l_sSelectExecDPHKV;

            // The base template is reused here, not the per-section copies, so only
            // callaza_DatabazaSKUP and callaza_Akcia still need filling.
            callaza_l_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", (callaza_i_bSkupinovaDPH == true ? this.CALLAZA_p_SboCompany.CompanyDB : ""));
            // callaza_Sekcia is never filled in the stored template, so this call keeps that token
            // as it is. Only the database and the action are set here.
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExecDPHKV.Replace("callaza_Akcia", "3"));

            // The second run targets the group database stored from the parent in
            // CALLAZA_m_LoadForm, and it happens only when group VAT was taken over from the
            // parent.
            if (callaza_i_bSkupinovaDPH == true)
            {
                callaza_l_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExecDPHKV.Replace("callaza_Akcia", "3"));
            }

            // The base close handling runs after both calls, so it is not reached if either call
            // throws.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Each folder button maps to a fixed pane. Pane 1 is the introduction, panes 2 to 9 are
        /// A.1 to D in order. Section index i is drawn on pane i + 2, which
        /// CALLAZA_m_ThreadLoadFromXML relies on.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // An exception from a pane switch or a help lookup is shown in a message box and not
            // rethrown. The finally block still calls the base handler, which assigns the out
            // parameter BubbleEvent, as C# requires on every path.
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUVOD":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FA1":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FA2":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FB1":
                        this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FB2":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FB3":
                        this.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FC1":
                        this.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FC2":
                        this.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FD":
                        this.CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                    default:
                        break;
                }

                // Every item whose UID contains CALLAZA_BH opens help for itself, whether or not a
                // folder matched above.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    // The help lookup is keyed by the form name and the pressed item's UID. Each
                    // help button needs only a UID containing CALLAZA_BH and a matching help
                    // entry.
                    this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception callaza_l_Exception)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Exception.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // These actions run after the press has been handled. Only CALLAZA_BXML is gated: the
            // export starts only when CALLAZA_m_KontrolaHodnot returns true. That happens when no
            // errors were found or the user chose to continue. If the check throws, the exception
            // leaves this method before the base handler runs.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                    if (!this.CALLAZA_m_KontrolaHodnot()) break;
                    this.CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_BZD":
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;
                // Starts the asynchronous import. The form stays frozen until the worker thread's
                // finally block unfreezes it.
                case "CALLAZA_BNXML":
                    this.CALLAZA_m_LoadFromXML();
                    break;
                // Asks the user first and only then starts verification on its own thread.
                // Pressing the button again while verification runs is not possible, because the
                // thread disables it.
                case "CALLAZA_BOIC":
                    this.CALLAZA_m_OverenieICDPH();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is refused outright while an export or import thread is running, because
            // those threads still write to the form. A running verification does not block
            // closing. Instead its flag is cleared, so its loops stop at the next check and its
            // finally block skips re-enabling items on the closing form.
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThreadSaveToXML == true || callaza_i_bThreadLoadFromXML == true)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH == true)
                {
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            {
            }

            if (BubbleEvent == true)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // A menu event whose FormUID equals "1300" is stopped here and never reaches the base
            // handler. Every other menu event is passed through unchanged.
            if (pVal.FormUID == "1300")
            {
                BubbleEvent = false;
            }
            if (BubbleEvent == true)
            {
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only grid items are handled, recognised by the CALLAZA_G prefix. The value captured
            // here is what CALLAZA_m_VALIDATE_BeforeActionFALSE later subtracts from the column
            // total.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Reset first, so a column with no registered total never leaves a stale old value
                // from an earlier cell.
                callaza_i_dOldValue = 0;
                // A total item key is the grid UID with CALLAZA_G replaced by CALLAZA_E, plus the
                // column UID. For example, grid CALLAZA_GA1 and column 5 give key CALLAZA_EA15.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // The data table name is the grid UID without CALLAZA_G. For example,
                    // CALLAZA_GA1 reads table A1. The cell is converted through its text with
                    // double.Parse, which follows the current culture's decimal separator.
                    callaza_i_dOldValue = double.Parse((this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row)).ToString());
                }
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            // Cleared on every validate so that a true left from an earlier cell cannot start a
            // recount in the after-action handler for a cell that is not a total column.
            callaza_i_bGridColCelkom = false;

            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // A total column takes priority over a date column. A column registered as both is
                // never checked for an empty date.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    callaza_i_bGridColCelkom = true;
                }
                else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                {
                    // A date cell that reads back as null stops the validation with a message.
                    // Because BubbleEvent is false, the base validate handler is not called for
                    // that event.
                    if (this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                    {
                        BubbleEvent = false;
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }

            if (BubbleEvent == true)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // The recount runs only when the before-action handler marked the cell as a total
                // column, the value actually changed and the validation succeeded. An unchanged
                // cell leaves the total untouched.
                if (callaza_i_bGridColCelkom == true && pVal.ItemChanged && pVal.ActionSuccess)
                {
                    // Because a grid name and a row are passed, CALLAZA_m_PrepocetCelkom takes its
                    // incremental path: total minus the old value captured on focus plus the new
                    // cell value. The pane level is ignored on that path.
                    this.CALLAZA_m_PrepocetCelkom(this.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
                    // Cleared after use, so a later recount with no new focus event subtracts
                    // nothing.
                    callaza_i_dOldValue = 0;
                }
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        //Načítanie formy
        private void CALLAZA_m_LoadForm()
        {
            // Set to false only by a failing section query. The finally block then closes the
            // form. Other exceptions are rethrown and leave the form open.
            Boolean callaza_l_bSuccess = true;

            try
            {
                // All six toolbar switches are turned off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                this.CALLAZA_p_SboForm.PaneLevel = 1;

                // The settings query from the constructor is applied to the form's items before
                // any parent values are copied. The parent values copied below therefore overwrite
                // any item both sources fill.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);
                //Načítanie údajov k použitej šablóne
                this.CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();

                //Načítanie údajov z parent formy
                this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;

                //Nastavenie organizácie
                this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;

                //Skupinová DPH z Parent formy
                this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                // Group VAT counts as on only when the copied item holds exactly "Y". Any other
                // value, including empty, turns it off.
                callaza_i_bSkupinovaDPH = (this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y");
                callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;

                //Doplnenie príkazu pre spustenie výkazu
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "",this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                // A template in the local currency uses the DPH_KV procedure. Any other currency
                // uses DPHCM_KV and always hides the group VAT item.
                if (callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony == this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");

                    if (callaza_i_bSkupinovaDPH == true)
                    {
                        // With group VAT in the local currency, the document-list button is
                        // disabled.
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                    }
                    else if (callaza_i_sDatabazaSKUP == "")
                    {
                        // Without group VAT and without a group database name, the group VAT item
                        // is hidden, since there is nothing to choose.
                        this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                }

                
                // The template and report directories are read once here and used by the XML
                // export thread.
                callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                //Nastavenie tlačidla XML a načítanie sekcií
                if (callaza_i_clsFDDPH12 != null)
                {
                    // With rounding off the XML export button is disabled.
                    // CALLAZA_m_ThreadOverenieICDPH reapplies the same rule when it re-enables its
                    // buttons.
                    if (callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie == false)
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                    //Načítanie dát jednotlivých dodaní/prijatí
                    SAPbouiCOM.Grid callaza_l_GridSpecific;
                    string callaza_l_sValue = "";
                    string callaza_l_sSekcia = "";
                    SAPbouiCOM.Item callaza_l_Item;
                    string callaza_l_sSelectExecDPHKV = "";
                    string callaza_l_sColPrefix = "";
                    string callaza_l_sColUID = "";
                    SAPbouiCOM.GridColumn callaza_l_GridColumn;
                    BoFieldsType callaza_l_FieldType;
                    string callaza_l_sFormItemUID = "";

                    // The section code with its dots removed, for example B.3.1 becoming B31,
                    // names both the grid (CALLAZA_GB31) and the data table (B31). Section codes
                    // must therefore still be unique once the dots are removed.
                    for (int callaza_l_i = 0; callaza_l_i < callaza_i_dtSekcie.Rows.Count; callaza_l_i++)
                    {
                        callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_i]["Sekcia"].ToString();
                        callaza_l_sValue = callaza_l_sSekcia.Replace(".", "");

                        // Action "2" plus the suffix from the parent gives "2" for a regular
                        // statement and "20" for an additional one.
                        callaza_l_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
                        callaza_l_sSelectExecDPHKV = callaza_l_sSelectExecDPHKV.Replace("callaza_Sekcia", callaza_l_sSekcia);
                        // The group database token is emptied for loading, so the grids always
                        // load through the current company.
                        callaza_l_sSelectExecDPHKV = callaza_l_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", "");

                        // Each section row needs a grid item named CALLAZA_G plus the section key.
                        // This lookup sits outside the inner try, so a missing grid goes to the
                        // outer catch, which rethrows without setting the failure flag.
                        callaza_l_Item = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sValue);
                        // Records the pane the grid sits on, under the section key.
                        // CALLAZA_m_PrepocetCelkom uses this to find every grid on a pane. A
                        // repeated section key makes Hashtable.Add throw.
                        callaza_i_htGrids.Add(callaza_l_sValue, callaza_l_Item.FromPane);

                        callaza_l_GridSpecific = callaza_l_Item.Specific;
                        // The form data table is named with the bare section key, which is how the
                        // event handlers find it by removing CALLAZA_G from the grid UID.
                        this.CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sValue);

                        try
                        {
                            this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sValue).ExecuteQuery(callaza_l_sSelectExecDPHKV);
                            callaza_l_GridSpecific.DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sValue);

                            // If the first row's last column reads as the text "null", that row is
                            // removed before the columns are styled and the totals are counted, so
                            // it never shows in the grid.
                            if (callaza_l_GridSpecific.DataTable.GetValue(callaza_l_GridSpecific.Columns.Count - 1, 0).ToString() == "null")
                            {
                                callaza_l_GridSpecific.DataTable.Rows.Remove(0);
                            }

                            // Each column is styled inside its own try with an empty catch, so one
                            // column that cannot be styled does not stop the others or the total
                            // count.
                            for (int callaza_l_y = 0; callaza_l_y < callaza_l_GridSpecific.Columns.Count; callaza_l_y++)
                            {
                                try
                                {
                                    callaza_l_GridColumn = callaza_l_GridSpecific.Columns.Item(callaza_l_y);
                                    callaza_l_sColUID = callaza_l_GridColumn.UniqueID;

                                    // Columns P and UZ share the header items CALLAZA_RP and
                                    // CALLAZA_RUZ. Only D.2 has its own header items.
                                    if (callaza_l_sColUID == "P")
                                    {
                                        if (callaza_l_sSekcia != "D.2")
                                        {
                                            callaza_l_sFormItemUID = "CALLAZA_RP";
                                        }
                                        else
                                        {
                                            callaza_l_sFormItemUID = "CALLAZA_RPD2";
                                        }
                                    }
                                    else if (callaza_l_sColUID == "UZ")
                                    {
                                        if (callaza_l_sSekcia != "D.2")
                                        {
                                            callaza_l_sFormItemUID = "CALLAZA_RUZ";
                                        }
                                        else
                                        {
                                            callaza_l_sFormItemUID = "CALLAZA_RUZD2";
                                        }

                                        // In every section except B.3.1, D.1 and D.2, the UZ
                                        // column is given a linked object type of "30". The cast
                                        // to EditTextColumn assumes the column is an edit-text
                                        // column. If it is not, the cast throws and the per-column
                                        // catch skips the rest of that column's setup.
                                        if (callaza_l_sSekcia != "B.3.1" && callaza_l_sSekcia != "D.1" && callaza_l_sSekcia != "D.2")
                                        {
                                            ((EditTextColumn)callaza_l_GridColumn).LinkedObjectType = "30";
                                        }
                                    }
                                    else
                                    {
                                        // All other columns take their width from the header item
                                        // CALLAZA_R plus the section key plus the column UID. When
                                        // an edit item CALLAZA_E with the same suffix exists, it
                                        // is registered as that column's total.
                                        callaza_l_sFormItemUID = "CALLAZA_R" + callaza_l_sValue + callaza_l_sColUID;
                                        try
                                        {
                                            // The edit item is checked through the form's item
                                            // wrapper, and then its UniqueID is read from the SBO
                                            // item. Both must exist for the column to get a total.
                                            if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_sValue + callaza_l_sColUID))
                                            {
                                                callaza_l_sColPrefix = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_l_sValue + callaza_l_sColUID).UniqueID;
                                                // Maps the total item UID to its section key.
                                                // CALLAZA_m_PrepocetCelkom and the edit handlers
                                                // find totals through this map.
                                                callaza_i_htItemsCelkom.Add(callaza_l_sColPrefix, callaza_l_sValue);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // The group database columns DB and UZDB are shown only with
                                    // group VAT. Their width is never taken from a header item.
                                    if (callaza_l_sColUID == "DB" || callaza_l_sColUID == "UZDB")
                                    {
                                        if (!callaza_i_bSkupinovaDPH)
                                        {
                                            callaza_l_GridColumn.Visible = false;
                                        } 
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The column is one unit narrower than its header
                                            // item. For example, a header 80 wide gives a column
                                            // 79 wide. A missing header item throws, and the
                                            // column is then hidden instead.
                                            callaza_l_GridColumn.Width = (this.CALLAZA_p_SboForm.Items.Item(callaza_l_sFormItemUID).Width) - 1;
                                        }
                                        catch
                                        {
                                            callaza_l_GridColumn.Visible = false;
                                        }
                                    }

                                    callaza_l_FieldType = callaza_l_GridSpecific.DataTable.Columns.Item(callaza_l_sColUID).Type;
                                    // Any field type other than undefined, alphanumeric, text or
                                    // date is treated as numeric and right-aligned. Dates stay
                                    // left-aligned and are registered for the empty-date check
                                    // instead.
                                    if (callaza_l_FieldType != BoFieldsType.ft_NotDefined && callaza_l_FieldType != BoFieldsType.ft_AlphaNumeric && callaza_l_FieldType != BoFieldsType.ft_Text && callaza_l_FieldType != BoFieldsType.ft_Date)
                                    {
                                        callaza_l_GridColumn.RightJustified = true;
                                    }
                                    if (callaza_l_FieldType == BoFieldsType.ft_Date)
                                    {
                                        // Registered with the grid UID, not the bare section key,
                                        // because CALLAZA_m_VALIDATE_BeforeActionTRUE builds its
                                        // lookup from pVal.ItemUID.
                                        callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_l_sValue + callaza_l_sColUID);
                                    }
                                }
                                catch
                                {
                                }
                            }
                            // A full recount for this grid only, with no column and row -1, fills
                            // every total item registered for the grid during the column loop
                            // above.
                            this.CALLAZA_m_PrepocetCelkom(callaza_l_Item.FromPane.ToString(), callaza_l_sValue, "", -1, 0);
                        }
                        catch (Exception exc)
                        {
                            // A failing query or data-table step stops loading of the remaining
                            // sections. The finally block closes the form after the message.
                            callaza_l_bSuccess = false;
                            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            break;
                        }
                    }
                }


                //dodatočné kontrolné hlásenie
                if (callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
                {
                    //Nastavenie readonly iba pre DodatocnyKV
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
                }
            }
            catch (Exception exc)
            {
                // Every other failure is rethrown with the form and method name as a prefix. The
                // finally block still runs, but it closes the form only if a section query failed.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
            }
            finally
            {
                if (!callaza_l_bSuccess)
                {
                    this.CALLAZA_p_SboForm.Close();
                }
            }
        }

        //Uloženie do XML
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on its own STA thread so the UI event returns. STA is the
                // apartment that Windows dialogs and COM UI calls require. The form cannot be
                // closed while callaza_i_bThreadSaveToXML is set.
                Thread callaza_l_thread = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_l_thread.SetApartmentState(ApartmentState.STA);
                callaza_l_thread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exc.Message);
            }
        }

        //Spustenie vlákna
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThreadSaveToXML = true;

                // A DataSet is built from the XSD that matches the template. Its tables shape the
                // XML that CALLAZA_Vykazy generates.
                DataSet callaza_l_DataSet = new DataSet();
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // The encoding name comes from callaza_i_sTypVystupu, which is "UTF8" unless it is
                // changed elsewhere.
                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string callaza_l_sTemplate = "";
                string callaza_l_sValue = "";
                callaza_l_sValue = "";
                // The template name shown on the form, taken from U_CALLAZA_KSAB, selects both the
                // schema file and the generation template.
                callaza_l_sTemplate = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                //Načítanie xsd schémy
                callaza_l_DataSet.ReadXmlSchema(this.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sTemplate + this.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                //Kontrola či neobsahuje element KOpr - ak áno a nie je to DodatocnyKV tak sa vymaže
                if (!callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
                {
                    // Every table in the schema is checked, not just the first, so a KOpr column
                    // is removed wherever it appears for a regular statement.
                    foreach (System.Data.DataTable callaza_l_DataTable2 in callaza_l_DataSet.Tables)
                    {
                        if (callaza_l_DataTable2.Columns.Contains("KOpr"))
                        {
                            callaza_l_DataTable2.Columns.Remove("KOpr");
                        }
                    }
                }

                //Vytvorenie XML
                callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_l_sTemplate, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_DataSet, null, false, callaza_l_sValue, false, 1);
            }
            catch (Exception exc)
            {
                // Errors are shown here because this worker thread has no caller that could catch
                // them.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally so that an export that fails still allows the form to close
                // again.
                callaza_i_bThreadSaveToXML = false;
            }
        }

        //Prepočet celkom v ráde a stĺpci
        private Boolean CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            // Returns false only when an exception was shown. The callers in this class do not
            // read the result.
            Boolean callaza_l_bSuccess = true;

            try
            {
                ArrayList callaza_l_alGrids = new ArrayList();
                ArrayList callaza_l_alItems = new ArrayList();
                string callaza_l_sGrid = "";
                double callaza_l_dValue = 0;
                double callaza_l_dCelkom = 0;
                string callaza_l_sColumn = "";

                // With no grid given, every grid whose recorded pane, compared as text, equals the
                // given pane is recounted. For example, pane "2" selects each section key stored
                // with FromPane 2.
                if (string.IsNullOrEmpty(callaza_a_sGrid))
                {
                    foreach (DictionaryEntry callaza_l_DictionaryEntry in callaza_i_htGrids)
                    {
                        if (callaza_l_DictionaryEntry.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_l_alGrids.Add(callaza_l_DictionaryEntry.Key);
                        }
                    }
                }
                else
                {
                    callaza_l_alGrids.Add(callaza_a_sGrid);
                }

                foreach (object callaza_l_oValue in callaza_l_alGrids)
                {
                    callaza_l_sGrid = callaza_l_oValue.ToString();
                    // With no column given, every total item registered for the grid is recounted.
                    // With a column given, the single item CALLAZA_E plus grid plus column is
                    // used, whether or not it was registered.
                    if (string.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (DictionaryEntry callaza_l_DictionaryEntry in callaza_i_htItemsCelkom)
                        {
                            if (callaza_l_DictionaryEntry.Value.ToString() == callaza_l_sGrid)
                            {
                                callaza_l_alItems.Add(callaza_l_DictionaryEntry.Key);
                            }
                        }
                    }
                    else
                    {
                        callaza_l_alItems.Add("CALLAZA_E" + callaza_l_sGrid + callaza_a_sColUID);
                    }

                    foreach (object callaza_l_oColUID in callaza_l_alItems)
                    {
                        callaza_l_dValue = 0;
                        // The current total is read from the item's converted value through
                        // CALLAZA_m_ParseDouble. It is needed only for the incremental path; the
                        // full recount below starts again from zero.
                        callaza_l_dCelkom = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_oColUID.ToString()].CALLAZA_p_ValueConverted);

                        callaza_l_sColumn = callaza_l_oColUID.ToString();
                        // The data column is the last character of the total item UID. For
                        // example, CALLAZA_EA15 reads column "5", so this works only for
                        // single-character column UIDs.
                        callaza_l_sColumn = callaza_l_sColumn[callaza_l_sColumn.Length - 1].ToString();

                        // Incremental path: for example, a total of 100 with an old cell value of
                        // 20 and a new value of 35 gives 100 - 20 + 35 = 115. The break leaves the
                        // item loop after the first item, which is the only one when a column was
                        // given.
                        if (callaza_a_iRow > -1)
                        {
                            callaza_l_dValue = double.Parse((this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_oValue.ToString()).GetValue(callaza_l_sColumn, callaza_a_iRow)).ToString());
                            callaza_l_dCelkom = callaza_l_dCelkom - callaza_a_dOldValue + callaza_l_dValue;
                            // The total is written back with double.ToString, which uses the
                            // current culture's number format.
                            this.CALLAZA_p_Items[callaza_l_oColUID.ToString()].CALLAZA_p_ValueConverted = callaza_l_dCelkom.ToString();
                            break;
                        }

                        // Sums every row of the column, starting from zero. Each cell is parsed
                        // with double.Parse, so an empty or non-numeric cell throws and aborts the
                        // recount.
                        callaza_l_dCelkom = 0;
                        for (int callaza_l_y = 0; callaza_l_y < this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_oValue.ToString()).Rows.Count; callaza_l_y++)
                        {
                            callaza_l_dValue = double.Parse((this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_oValue.ToString()).GetValue(callaza_l_sColumn, callaza_l_y)).ToString());
                            callaza_l_dCelkom += callaza_l_dValue;
                        }

                        // The recomputed sum replaces the item value. For example, cells 10, 20.5
                        // and 4 give 34.5.
                        this.CALLAZA_p_Items[callaza_l_oColUID.ToString()].CALLAZA_p_ValueConverted = callaza_l_dCelkom.ToString();
                    }
                }
            }
            catch (Exception exc)
            {
                callaza_l_bSuccess = false;
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            return callaza_l_bSuccess;
        }

        //Kontrolná metóda hodnot
        private Boolean CALLAZA_m_KontrolaHodnot()
        {
            Boolean callaza_l_bSuccess = true;

            try
            {
                SAPbouiCOM.Item callaza_l_ItemSectionGrid;
                SAPbouiCOM.DataTable callaza_l_DataTableSection;
                string callaza_l_sValue = "";
                string callaza_l_sSectionValue = "";
                string callaza_l_sValueAdd;
                Boolean callaza_l_bValidChyba;
                ArrayList callaza_l_alChybne = new ArrayList();
                string callaza_l_sSeparator = "";
                string callaza_l_sCheckValAdd = "";
                bool callaza_l_bIFP = false;
                int callaza_l_iPocetChyb = 0;
                bool callaza_l_bZaokruhlenie = false;
                // The error report goes to the reports directory under the form name.
                // CALLAZA_m_SetPath then applies the txt extension to that path.
                string callaza_l_sOutputFile = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName;
                callaza_l_sOutputFile = this.CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

                //Kontrola IČ DPH
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                // The four header checks (VAT ID, name, country, city) add their messages to one
                // line joined by ", ". For example, a missing name and city give one line with two
                // messages.
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIFP = true;
                    callaza_l_sSectionValue += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_l_sSeparator = ", ";
                }

                //Kontrola názvu
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIFP = true;
                    callaza_l_sSectionValue += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    callaza_l_sSeparator = ", ";
                }

                //Kontrola štát
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIFP = true;
                    callaza_l_sSectionValue += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    callaza_l_sSeparator = ", ";
                }

                //Kontrola mesto
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIFP = true;
                    callaza_l_sSectionValue += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    callaza_l_sSeparator = ", ";
                }

                // All header problems together count as a single error entry, however many header
                // fields are empty.
                if (callaza_l_bIFP == true)
                {
                    callaza_l_iPocetChyb += 1;
                    callaza_l_alChybne.Add(callaza_l_sSectionValue);
                }

                //Kontrola riadkov jednotlivých sekcií
                for (int callaza_l_i = 0; callaza_l_i < callaza_i_dtSekcie.Rows.Count; callaza_l_i++)
                {
                    callaza_l_sSectionValue = callaza_i_dtSekcie.Rows[callaza_l_i]["Sekcia"].ToString();
                    callaza_l_sValue = callaza_l_sSectionValue.Replace(".", "");
                    callaza_l_ItemSectionGrid = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sValue);
                    callaza_l_DataTableSection = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sValue);
                    // Cleared so that the column checks below do not see the section key left from
                    // the lookup.
                    callaza_l_sValue = "";

                    for (int callaza_l_y = 0; callaza_l_y < callaza_l_DataTableSection.Rows.Count; callaza_l_y++)
                    {
                        callaza_l_bValidChyba = false;
                        callaza_l_sValueAdd = "";
                        callaza_l_sCheckValAdd = "";
                        // Each row starts a fresh message list, so the ", " separator never
                        // carries over from the previous row.
                        callaza_l_sSeparator = "";

                        // DIC pre B.3.2 sa kontroluje rovnako
                        if (callaza_l_sSectionValue == "A.2" || callaza_l_sSectionValue == "B.2" || callaza_l_sSectionValue == "B.3.2")
                        {
                            callaza_l_sValue = callaza_l_DataTableSection.GetValue("1", callaza_l_y).ToString();
                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bValidChyba = true;
                                callaza_l_sCheckValAdd += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_l_sSeparator = ", ";
                            }
                        }

                        // Column "2" must be present and must not contain a space in sections A.1
                        // through C.2. An empty value and a value with a space give different
                        // messages, and only one of the two is reported per row.
                        if (callaza_l_sSectionValue == "A.1" || callaza_l_sSectionValue == "A.2" || callaza_l_sSectionValue == "B.1" || callaza_l_sSectionValue == "B.2" || callaza_l_sSectionValue == "C.1" || callaza_l_sSectionValue == "C.2")
                        {
                            callaza_l_sValue = callaza_l_DataTableSection.GetValue("2", callaza_l_y).ToString();
                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bValidChyba = true;
                                callaza_l_sCheckValAdd += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                callaza_l_sSeparator = ", ";
                            }
                            else if (callaza_l_sValue.IndexOf(" ") > -1)
                            {
                                callaza_l_bValidChyba = true;
                                callaza_l_sCheckValAdd += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                callaza_l_sSeparator = ", ";
                            }
                        }

                        // In the A and B sections a null or empty column "3" is an error and also
                        // sets callaza_l_bZaokruhlenie. That flag later removes the option to
                        // export anyway.
                        if (callaza_l_sSectionValue == "A.1" || callaza_l_sSectionValue == "A.2" || callaza_l_sSectionValue == "B.1" || callaza_l_sSectionValue == "B.2")
                        {
                            if (callaza_l_DataTableSection.GetValue("3", callaza_l_y) != null)
                            {
                                callaza_l_sValue = callaza_l_DataTableSection.GetValue("3", callaza_l_y).ToString();
                                if (callaza_l_sValue == "")
                                {
                                    callaza_l_bZaokruhlenie = true;
                                    callaza_l_bValidChyba = true;
                                    callaza_l_sCheckValAdd += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    callaza_l_sSeparator = ", ";
                                }
                            }
                            else
                            {
                                callaza_l_bZaokruhlenie = true;
                                callaza_l_bValidChyba = true;
                                callaza_l_sCheckValAdd += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                callaza_l_sSeparator = ", ";
                            }
                        }

                        // In C.1 and C.2, column "3" follows the same rules as column "2": it must
                        // be present and contain no space.
                        if (callaza_l_sSectionValue == "C.1" || callaza_l_sSectionValue == "C.2")
                        {
                            callaza_l_sValue = callaza_l_DataTableSection.GetValue("3", callaza_l_y).ToString();
                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bValidChyba = true;
                                callaza_l_sCheckValAdd += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                callaza_l_sSeparator = ", ";
                            }
                            else if (callaza_l_sValue.IndexOf(" ") > -1)
                            {
                                callaza_l_bValidChyba = true;
                                callaza_l_sCheckValAdd += callaza_l_sSeparator + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                callaza_l_sSeparator = ", ";
                            }
                        }

                        // An erroneous row produces one line: message 02, the section, ", UZ=" and
                        // the row's UZ value, then the identifying columns for that section,
                        // message 06 and the joined problems.
                        if (callaza_l_bValidChyba == true)
                        {
                            callaza_l_sValue = callaza_l_DataTableSection.GetValue("UZ", callaza_l_y).ToString();
                            callaza_l_sValueAdd = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02");
                            callaza_l_sValueAdd += callaza_l_sSectionValue;
                            callaza_l_sValueAdd += ", UZ=" + callaza_l_sValue;

                            if (callaza_l_sSectionValue == "A.1" || callaza_l_sSectionValue == "A.2" || callaza_l_sSectionValue == "B.1" || callaza_l_sSectionValue == "B.2")
                            {
                                callaza_l_sValueAdd += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_DataTableSection.GetValue("1", callaza_l_y).ToString();
                                callaza_l_sValueAdd += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_DataTableSection.GetValue("2", callaza_l_y).ToString();
                                callaza_l_sValue = "";
                                if (callaza_l_DataTableSection.GetValue("3", callaza_l_y) != null)
                                {
                                    callaza_l_sValue = callaza_l_DataTableSection.GetValue("3", callaza_l_y).ToString();
                                    // A stored date other than empty or "0" is parsed with
                                    // Convert.ToDateTime in the current culture and shown as
                                    // dd.MM.yyyy. For example, a date of 5 March 2016 shows as
                                    // 05.03.2016.
                                    if (callaza_l_sValue != "" && callaza_l_sValue != "0")
                                    {
                                        DateTime dt = Convert.ToDateTime(callaza_l_sValue);
                                        callaza_l_sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(dt, "dd.MM.yyyy");
                                    } 
                                }
                                callaza_l_sValueAdd += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_sValue;
                            }
                            else if (callaza_l_sSectionValue == "C.1" || callaza_l_sSectionValue == "C.2")
                            {
                                callaza_l_sValueAdd += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_DataTableSection.GetValue("1", callaza_l_y).ToString();
                                callaza_l_sValueAdd += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_DataTableSection.GetValue("2", callaza_l_y).ToString();
                            }
                            else if (callaza_l_sSectionValue == "B.3.2")
                            {
                                callaza_l_sValueAdd += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_DataTableSection.GetValue("1", callaza_l_y).ToString();
                            }

                            // Each erroneous row adds one to the error count. Only whether the
                            // count is above zero is used.
                            callaza_l_iPocetChyb += 1;
                            callaza_l_alChybne.Add(callaza_l_sValueAdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sCheckValAdd);
                        }
                    }
                }


                // Any error sets the result to false. The report is written only if the reports
                // directory exists; otherwise a message names the missing directory instead.
                if (callaza_l_iPocetChyb > 0)
                {
                    callaza_l_bSuccess = false;
                    if (!this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        callaza_i_sErrMsg += "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
                    }
                    else
                    {
                        this.CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alChybne);
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputFile);
                        // A first answer of 1, which is the Yes button, opens the report in
                        // Notepad. A failure to start Notepad is ignored.
                        if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            try
                            {
                                Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
                            }
                            catch
                            {
                            }
                        }
                    }
                    // When callaza_l_bZaokruhlenie is set, only an information message follows and
                    // the result stays false, so no export starts. Otherwise a Yes answer turns
                    // the result back to true and the export starts despite the listed errors.
                    if (callaza_l_bZaokruhlenie == true)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                    else if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        callaza_l_bSuccess = true;
                    }
                }
            }
            catch (Exception exc)
            {
                callaza_l_bSuccess = false;
                // The exception is rethrown with a prefix. It leaves
                // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE before the export can start.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + exc.Message);
            }
            return callaza_l_bSuccess;
        }

        //Zápis chybných hodnôt do súboru
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_l_StreamWriter = null;
            try
            {
                // Opening the StreamWriter with just a path replaces any existing file and writes
                // UTF-8. Each run therefore leaves only the latest errors in the report.
                callaza_l_StreamWriter = new StreamWriter(callaza_a_sOutputFile);
                string callaza_l_sLine;
                for (int callaza_l_i = 0; callaza_l_i < callaza_a_alChybne.Count; callaza_l_i++)
                {
                    callaza_l_sLine = callaza_a_alChybne[callaza_l_i].ToString();
                    // One error entry per line, in the order the checks added them: the header
                    // line first, then rows by section.
                    callaza_l_StreamWriter.WriteLine(callaza_l_sLine);
                }
            }
            catch (Exception exc)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + exc.Message);
            }
            finally
            {
                if (callaza_l_StreamWriter != null)
                {
                    // The writer is closed in finally, so the file is released even when a write
                    // fails and the rethrow goes up to CALLAZA_m_KontrolaHodnot.
                    callaza_l_StreamWriter.Close();
                }
            }
        }

        //Tlač zoznamu dokladov
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // A warning stays in the status bar while the list is printed. The finally block
                // clears it whether or not printing succeeds.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamDokladov callaza_l_TlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
                // The printer gets the template name, company name and address from the form
                // items. The form number, time stamp, action suffix, dates and conversion setting
                // come from the parent values stored in the constructor.
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // The state "SK" and the currency "EUR" are passed as fixed values, not read from
                // the template or the add-on.
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "SK";
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;
                callaza_l_TlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", "");
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //Načítanie z XML
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // The form is frozen here on the UI thread and unfrozen only in the worker
                // thread's finally block, so screen updates are held back for the whole import.
                this.CALLAZA_p_SboForm.Freeze(true);
                Thread callaza_l_thread = new Thread(CALLAZA_m_ThreadLoadFromXML);
                callaza_l_thread.SetApartmentState(ApartmentState.STA);
                callaza_l_thread.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + exc.Message);
            }
        }

        //Spustenie vlákna
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string callaza_l_sOutputDir = string.Empty;
            string callaza_l_sOutput = string.Empty;
            try
            {
                callaza_i_bThreadLoadFromXML = true;
                callaza_l_sOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // With no output directory configured, the file dialog opens in the reports
                // directory. A configured directory is used only if it exists. Otherwise a message
                // names it, the chosen file stays empty and nothing is loaded.
                if (callaza_l_sOutputDir.Equals(string.Empty))
                {
                    callaza_l_sOutput = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                    {
                        callaza_l_sOutput = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                    }
                }

                // An empty path, whether from a cancelled dialog or a missing directory, skips the
                // import and goes straight to the finally block.
                if (!callaza_l_sOutput.Equals(string.Empty))
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // The XML is loaded into this form using the template name from CALLAZA_ESAB
                    // and the fixed name "kv_dph_2016". The totals are not recomputed by this
                    // call, which is why the loop below follows.
                    callaza_l_Vykazy.CALLAZA_m_LoadVykaz2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sOutput, "kv_dph_2016");
                    for (int callaza_l_i = 0; callaza_l_i < callaza_i_dtSekcie.Rows.Count; callaza_l_i++)
                    {
                        // Section index i is recomputed as pane i + 2, which matches the folder
                        // button mapping in CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE. Reordering
                        // the section rows or the panes breaks this.
                        this.CALLAZA_m_PrepocetCelkom((callaza_l_i + 2).ToString(), callaza_i_dtSekcie.Rows[callaza_l_i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }

                    //Dáva odznačiť použité IČ DPH
                    this.CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception exc)
            {
                // The error is shown here, since no caller on this worker thread catches it.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The flag is cleared and the form unfrozen in finally, so a failed import neither
                // blocks closing nor leaves the form frozen.
                callaza_i_bThreadLoadFromXML = false;
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //Overenie IČ DPH
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                // The confirmation text has its %par1% placeholder replaced by a line break. Only
                // an answer of 1, the Yes button, starts the thread.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    Thread callaza_l_thread = new Thread(CALLAZA_m_ThreadOverenieICDPH);
                    callaza_l_thread.SetApartmentState(ApartmentState.STA);
                    callaza_l_thread.Start();
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + exc.Message);
            }
        }

        //Spustenie vlákna
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // The flag is set before the try block. It stays true until the finally block runs, or
            // until a close clears it to cancel the run.
            callaza_i_bThreadOverenieICDPH = true;
            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                //Vypnutie tlačidiel v čase overenia IČ DPH
                this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                ArrayList callaza_l_alICDPH = new ArrayList();
                SAPbouiCOM.DataTable callaza_l_DataTable;
                string callaza_l_sValue = "";
                string callaza_l_sSectionValue = "";
                SAPbouiCOM.Item callaza_l_Item = null;
                string callaza_l_sICDPH;
                CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_cls;
                string callaza_l_sCountryCode;
                string callaza_l_sVATNumber;
                SAPbouiCOM.Grid callaza_l_grid;

                //CAST PRE NACITAVANIE VSETKYCH IC DPH Z GRIDU PRE CIELE OT ICDPH
                for (int callaza_l_i = 0; callaza_l_i < callaza_i_dtSekcie.Rows.Count; callaza_l_i++)
                {
                    // The flag is checked at several points in every loop, so a close that clears
                    // it ends the thread at the next check.
                    if (callaza_i_bThreadOverenieICDPH == false) break;

                    callaza_l_sSectionValue = callaza_i_dtSekcie.Rows[callaza_l_i]["Sekcia"].ToString();

                    // Only sections A.1, A.2, B.1, B.2, C.1, C.2 and B.3.2 hold partner VAT IDs in
                    // column "1". This same list is repeated in the marking loop and in
                    // CALLAZA_m_OdznacenieICDPH.
                    if (callaza_l_sSectionValue != "A.1" && callaza_l_sSectionValue != "A.2" && callaza_l_sSectionValue != "B.1" && callaza_l_sSectionValue != "B.2" && callaza_l_sSectionValue != "C.1" && callaza_l_sSectionValue != "C.2" && callaza_l_sSectionValue != "B.3.2")
                    {
                        continue;
                    }
                    callaza_l_sValue = callaza_l_sSectionValue.Replace(".", "");
                    if (callaza_i_bThreadOverenieICDPH == false) break;

                    callaza_l_DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sValue);

                    callaza_l_sICDPH = "";
                    for (int callaza_l_y = 0; callaza_l_y < callaza_l_DataTable.Rows.Count; callaza_l_y++)
                    {
                        callaza_l_sICDPH = callaza_l_DataTable.GetValue("1", callaza_l_y).ToString();

                        // Only distinct, non-empty IDs that are not yet in the add-on's valid list
                        // are collected. IDs already marked valid in an earlier run are not sent
                        // to the service again. IDs in the invalid list are collected again.
                        if (callaza_l_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH) && !callaza_l_alICDPH.Contains(callaza_l_sICDPH))
                            callaza_l_alICDPH.Add(callaza_l_sICDPH);
                    }
                }

                callaza_l_cls = new CALLAZA.Base.VatService.CALLAZA_VatService();
                callaza_l_sCountryCode = "";
                callaza_l_sVATNumber = "";
                foreach (object callaza_l_oICDPH in callaza_l_alICDPH)
                {
                    if (callaza_i_bThreadOverenieICDPH == false)
                        break;

                    // An ID longer than two characters is split into a two-letter country code and
                    // the rest. For example, "AB123" gives "AB" and "123". IDs of two characters
                    // or fewer go straight to the invalid list without a service call.
                    if (callaza_l_oICDPH.ToString().Length > 2)
                    {
                        callaza_l_sCountryCode = (callaza_l_oICDPH.ToString().Substring(0, 2));
                        callaza_l_sVATNumber = callaza_l_oICDPH.ToString().Substring(2, callaza_l_oICDPH.ToString().Length - 2);
                        // The service's message lands in callaza_i_sErrMsg and is overwritten by
                        // each call. Only the true or false result decides the list.
                        if (callaza_l_cls.m_CheckVatService(callaza_l_sCountryCode, callaza_l_sVATNumber, out callaza_i_sErrMsg))
                        {
                            // The valid and invalid lists belong to the add-on, so results outlive
                            // this form and are shared by every form that reads them.
                            CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_oICDPH);
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(callaza_l_oICDPH);
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(callaza_l_oICDPH);
                    }
                }


                Boolean callaza_l_bChyba = false;
                Boolean callaza_l_bPlatny = false;

                //Zmrzne formu
                if (callaza_i_bThreadOverenieICDPH == true)
                {
                    // The grid is frozen only while the run is still active, which matches the
                    // unfreeze in finally that also runs only when the flag is still set.
                    this.CALLAZA_p_SboForm.Freeze(true);
                }

                //CAST PRE OZNACENIE GRIDU PRE CIELE OT ICDPH
                for (int callaza_l_i = 0; callaza_l_i < callaza_i_dtSekcie.Rows.Count; callaza_l_i++)
                {
                    if (callaza_i_bThreadOverenieICDPH == false)
                        break;

                    callaza_l_sSectionValue = callaza_i_dtSekcie.Rows[callaza_l_i]["Sekcia"].ToString();

                    if (callaza_l_sSectionValue != "A.1" && callaza_l_sSectionValue != "A.2" && callaza_l_sSectionValue != "B.1" && callaza_l_sSectionValue != "B.2" && callaza_l_sSectionValue != "C.1" && callaza_l_sSectionValue != "C.2" && callaza_l_sSectionValue != "B.3.2")
                    {
                        continue;
                    }

                    callaza_l_sValue = callaza_l_sSectionValue.Replace(".", "");

                    callaza_l_Item = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sValue);
                    callaza_l_grid = callaza_l_Item.Specific;
                    callaza_l_DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sValue);

                    callaza_l_sICDPH = "";
                    int callaza_l_color = 0;
                    for (int callaza_l_y = 0; callaza_l_y < callaza_l_DataTable.Rows.Count; callaza_l_y++)
                    {
                        callaza_l_sICDPH = callaza_l_DataTable.GetValue("1", callaza_l_y).ToString();
                        if (callaza_l_sICDPH != "")
                        {
                            if (callaza_i_bThreadOverenieICDPH == false)
                                break;

                            if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
                            {
                                callaza_l_bPlatny = true;
                                // The colour is packed as red in the low byte, green shifted 8 and
                                // blue shifted 16. For example, black gives 0 and red (255, 0, 0)
                                // gives 255.
                                callaza_l_color = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
                                // SetCellFontColor uses a row index one higher than the data-table
                                // row, so data row 0 is grid row 1. Column 1 is the VAT ID column.
                                callaza_l_grid.CommonSetting.SetCellFontColor(callaza_l_y + 1, 1, callaza_l_color);
                            }
                            else
                            {
                                callaza_l_bChyba = true;
                                callaza_l_color = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 16;
                                callaza_l_grid.CommonSetting.SetCellFontColor(callaza_l_y + 1, 1, callaza_l_color);
                            }
                        }
                    }
                }

                // The result message is 02 when every ID shown was valid, 01 when at least one was
                // not, and 06 when no section held any ID. A cancelled run shows none of them.
                if (!callaza_l_bChyba && callaza_l_bPlatny && callaza_i_bThreadOverenieICDPH == true)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if (callaza_l_bChyba && callaza_i_bThreadOverenieICDPH == true)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if (callaza_i_bThreadOverenieICDPH == true)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }
            catch (Exception exc)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + exc.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The unfreeze and the re-enabling happen only when the run was not cancelled by a
                // close. The status bar is cleared in both cases.
                if (callaza_i_bThreadOverenieICDPH == true)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);

                    callaza_i_bThreadOverenieICDPH = false;

                    this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // The export button follows the parent's rounding flag again, as in
                    // CALLAZA_m_LoadForm, instead of simply being enabled.
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie;
                }

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //Odznačenie použitého IČ DPH v ráde A.1, A.2, B.1, B.2, B.3.2, C.1, C.2
        private void CALLAZA_m_OdznacenieICDPH()
        {
            // Resets every non-empty VAT ID cell in the sections that hold partner IDs to black
            // (0). It does not touch the add-on's valid and invalid lists, so the next
            // verification still skips IDs already found valid.
            try
            {
                SAPbouiCOM.DataTable callaza_l_DataTable;
                string callaza_l_sValue = "";
                string callaza_l_sSectionValue = "";
                SAPbouiCOM.Item callaza_l_Item = null;
                string callaza_l_sICDPH;
                SAPbouiCOM.Grid callaza_l_grid;

                //CAST PRE OZNÁČENIE GRIDU PRE CIELE OT ICDPH
                for (int callaza_l_i = 0; callaza_l_i < callaza_i_dtSekcie.Rows.Count; callaza_l_i++)
                {
                    callaza_l_sSectionValue = callaza_i_dtSekcie.Rows[callaza_l_i]["Sekcia"].ToString();
                    if (callaza_l_sSectionValue != "A.1" && callaza_l_sSectionValue != "A.2" && callaza_l_sSectionValue != "B.1" && callaza_l_sSectionValue != "B.2" && callaza_l_sSectionValue != "C.1" && callaza_l_sSectionValue != "C.2" && callaza_l_sSectionValue != "B.3.2")
                    {
                        continue;
                    }

                    callaza_l_sValue = callaza_l_sSectionValue.Replace(".", "");

                    callaza_l_Item = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sValue);
                    callaza_l_grid = callaza_l_Item.Specific;
                    callaza_l_DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sValue);

                    callaza_l_sICDPH = "";
                    int callaza_l_color = 0;
                    for (int callaza_l_y = 0; callaza_l_y < callaza_l_DataTable.Rows.Count; callaza_l_y++)
                    {
                        callaza_l_sICDPH = callaza_l_DataTable.GetValue("1", callaza_l_y).ToString();
                        if (callaza_l_sICDPH != "")
                        {
                            callaza_l_color = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 16;
                            callaza_l_grid.CommonSetting.SetCellFontColor(callaza_l_y + 1, 1, callaza_l_color);
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                // The prefixed exception goes up to CALLAZA_m_ThreadLoadFromXML, whose catch shows
                // it in a message box.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + exc.Message);
            }
        }
        #endregion
    }
}
