/*
 * Builds and runs an SBO form for the VAT control statement, with one grid per statement section.
 * Each grid is filled by a stored procedure whose SQL comes from templates in an XML source file,
 * with placeholders filled from the parent CALLAZA_FDDPH12 form. The constructor reads the
 * template row and its sections and fills most placeholders. CALLAZA_m_LoadForm, started by the
 * load event, fills the rest, creates one form data table per section, sizes the grid columns from
 * header items and writes column totals into edit fields. Focus and validate events keep those
 * totals correct after single-cell edits. XML export, XML import and VAT number checks run on STA
 * worker threads that share flag fields with the close handler, and closing the form runs the
 * procedure again with action 3.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Formular pre kontrolny vykaz DPH.
    /// </summary>
    public class CALLAZA_FDKVDPH : CALLAZA_Form
    {
        /// <summary>
        /// The add-on passed to the constructor. The public CALLAZA_p_AddOn and CALLAZA_p_Bussiness
        /// properties read through this field, so it must be assigned before any query text is
        /// fetched or executed.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Shared buffer for localized message texts. Several methods overwrite it, and the VAT
        /// check thread also uses it as the out argument of the service call, so its content is
        /// only valid until the next of those uses.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Result of query 1 from the form's SQL source file. The form can only load when this
        /// table has exactly one row, whose U_CALLAZA_SAB and U_CALLAZA_KSAB columns supply the
        /// template shown in the form header.
        /// </summary>
        private System.Data.DataTable callaza_i_dtSablonaKV = null;
        /// <summary>
        /// One row per statement section, read from the "Sekcia" column, for example "A.1".
        /// Removing the dot gives the tag that names both the grid ("CALLAZA_G" + tag) and its form
        /// data table (tag). The table stays null unless the template query returned exactly one
        /// row.
        /// </summary>
        private System.Data.DataTable callaza_i_dtSekcie = null;

        /// <summary>
        /// Copied from the parent form and substituted into the procedure SQL for
        /// callaza_FormNumber and callaza_Znacka. Both are also handed to the document list print.
        /// </summary>
        private int callaza_i_iFormNumber = 0;
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Template and report directories of the add-on, assigned in CALLAZA_m_LoadForm and passed
        /// to the XML generator by the save thread.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Encoding name handed to the XML generator. Nothing in this class assigns any other
        /// value.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";
        /// <summary>
        /// Each flag is true while its worker thread runs. The close handler reads the two XML
        /// flags to refuse closing, and clears the VAT flag to ask that thread to stop. The flags
        /// are plain fields shared between threads without a lock.
        /// </summary>
        private bool callaza_i_bThreadSaveToXML = false;
        private bool callaza_i_bThreadLoadFromXML = false;
        private bool callaza_i_bThreadOverenieICDPH = false;

        /// <summary>
        /// Maps each section tag to the pane number of its grid item. It is filled once per section
        /// in CALLAZA_m_LoadForm and searched by CALLAZA_m_PrepocetCelkom when it must find all
        /// grids of one pane.
        /// </summary>
        private Hashtable callaza_i_htGrids = new Hashtable();
        /// <summary>
        /// Keys are UIDs of total edit fields ("CALLAZA_E" + tag + column ID), and values are
        /// section tags. Only grid columns with such a key get a total, and the focus and validate
        /// handlers use the key to decide whether a cell feeds a total.
        /// </summary>
        private Hashtable callaza_i_htItemsCelkom = new Hashtable();
        /// <summary>
        /// Holds the cell value read on GOT_FOCUS when the cell feeds a total. VALIDATE after the
        /// action passes it to CALLAZA_m_PrepocetCelkom as the old value and then resets it to 0.
        /// </summary>
        private double callaza_i_dOldValue = 0;
        /// <summary>
        /// Set by VALIDATE before the action when the edited cell feeds a total, and read by
        /// VALIDATE after the action to decide whether the total must be adjusted.
        /// </summary>
        private bool callaza_i_bGridColCelkom = false;

        /// <summary>
        /// Each entry is the grid UID followed by a column ID, for example "CALLAZA_GA13" for
        /// column "3" of grid A1. VALIDATE rejects a cell in these columns whose value is null.
        /// </summary>
        private ArrayList callaza_i_alGridDateColumns = new ArrayList();

        /// <summary>
        /// True when the CALLAZA_HSKDPH item reads "Y" after load. It keeps the DB and UZDB columns
        /// visible, disables the document list and makes closing run action 3 a second time against
        /// the group database.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH = false;
        /// <summary>
        /// Group database name taken from the parent form. It replaces callaza_DatabazaSKUP for the
        /// second action 3 call when the form closes.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";

        /// <summary>
        /// Either "" or "0". It is appended to the load action code "2" and is also passed to the
        /// document list print.
        /// </summary>
        private string callaza_i_sAkcia2 = "";
        /// <summary>
        /// Period bounds and the currency conversion value from the parent form. Only the start
        /// date goes into the SQL text; the end date and conversion value go to the document list
        /// print.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// SQL texts read from the form's SQL source file by index 1 to 4: the template row, the
        /// sections of that template, the procedure call with placeholders, and the settings record
        /// that fills form items at load.
        /// </summary>
        private string callaza_i_sSelectSablonaKV = "";
        private string callaza_i_sSelectSekcie = "";
        /// <summary>
        /// Procedure call text. The constructor fills the add-on prefix, template, time stamp, form
        /// number, rounding flag and conversion value, and CALLAZA_m_LoadForm fills the start date
        /// and procedure name. Action, section and group database are always replaced on a copy, so
        /// the field keeps those placeholders for later calls.
        /// </summary>
        private string callaza_i_sSelectExecDPHKV = "";
        private string callaza_i_sSelectLVNastavenia = "";

        //strukty pre parametre
        private CALLAZA_FDDPH12 callaza_i_clsFDDPH12 = null;

        /// <summary>
        /// Konstruktor formulara.
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Objekt reprezentujuci doplnok.</param>		
        /// <param name="callaza_a_sFormName">Nazov suboru reprezentujuceho formular.</param>
        /// <param name="callaza_a_ParentObject">Rodicovsky objekt.</param>
        public CALLAZA_FDKVDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Assigned first, because CALLAZA_p_Bussiness and CALLAZA_p_AddOn, used by every
            // following step, read this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run before the procedure SQL is built, because it sets the parent reference,
            // form number and time stamp that are substituted into the SQL below.
            this.CALLAZA_m_SettingParentForms();

            // Query 1 returns the statement template; its row count decides whether the sections
            // are read and whether the form can load at all.
            this.callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            this.callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSablonaKV);
            // Sections are read only when exactly one template row exists. CALLAZA_m_LoadForm
            // later reads row 0 of the same table.
            if (this.callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                this.callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
                // The text callaza_parameter is replaced by the template code from the single
                // template row, so query 2 returns the sections of this template only.
                this.callaza_i_sSelectSekcie = this.callaza_i_sSelectSekcie.Replace("callaza_parameter", this.callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());

                this.callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSekcie);
            }

            this.callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            // The text PrefixNamespaceAddOnCode becomes the namespace prefix followed by the
            // add-on code.
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", this.callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
            // The parent's rounding setting is passed to the SQL as "Y" or "N".
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", this.callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
            this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", this.callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM);

            // Query 4 is not executed here; CALLAZA_m_LoadForm passes it to the form data supply
            // to set item values from one record.
            this.callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
        }

        /// <summary>
        /// Nastavenie rodicovskych formularov.
        /// </summary>
        /// <remarks>Modifikovane: 19.07.2011</remarks>
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent, or a parent of another type, every parent-derived field keeps its
            // default value and callaza_i_clsFDDPH12 stays null.
            if (CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sParentFullName = CALLAZA_p_ParentObject.GetType().FullName;
                // The match is on the exact full type name, so only an object whose runtime type
                // is CALLAZA_FDDPH12 itself takes this branch.
                switch (callaza_l_sParentFullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12":
                        this.callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)CALLAZA_p_ParentObject;
                        this.callaza_i_iFormNumber = this.callaza_i_clsFDDPH12.CALLAZA_p_FormNumber;
                        this.callaza_i_sCasovaZnacka = this.callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka;
                        this.callaza_i_sDatumOd = this.callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
                        this.callaza_i_sDatumDo = this.callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
                        this.callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
                        this.callaza_i_sTemplateDPH = this.callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH;
                        // For an additional statement, "0" is appended to the action code, so
                        // loading uses action "20" instead of "2".
                        this.callaza_i_sAkcia2 = this.callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV ? "0" : "";
                        break;
                }
            }
        }

        #region Verejne vlastnosti.

        /// <summary>
        /// Objekt reprezentujuci doplnok.
        /// </summary>
        /// <remarks>Modifikovane: 30.09.2011</remarks>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Objekt reprezentujuci biznis vrstvu doplnku.
        /// </summary>
        /// <remarks>Modifikovane: 30.09.2011</remarks>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            // Company name shown in the form; CALLAZA_m_LoadForm copies it from the parent's
            // CALLAZA_ECN item, and the document list print uses it as a header value.
            get { return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_Adresa
        {
            // Joins street, street number, postcode and city from four form items as "street
            // number, postcode city", using one space, a comma with a space, and another space as
            // separators. Empty items still leave their separators in the text.
            get { return this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        #endregion Verejne vlastnosti.

        #region Udalosti SBO.

        #region Formular

        /// <summary>
        /// Udalost - Location / Load.
        /// </summary>
        /// <remarks>Modifikovane: 30.09.2011</remarks>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load handler runs. If CALLAZA_m_LoadForm fails it
            // closes the form in its finally block or rethrows; a rethrow skips the base handler.
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Udalost - Item / Type - FORM_CLOSE / BeforeAction - FALSE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs after the close has been accepted. Without group VAT the database placeholder
            // becomes an empty string; with group VAT the first call uses this company's database
            // name from the DI API connection.
            string callaza_l_sSelect = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");

            // Action 3 runs when the form closes. With group VAT it runs once with this company's
            // database and once with the configured group database.
            System.Data.DataTable callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));

            if (this.callaza_i_bSkupinovaDPH)
            {
                callaza_l_sSelect = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_sDatabazaSKUP);

                callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));
            }

            // The base handler is reached on every path, so BubbleEvent is always assigned by it.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost - Item / Type - ITEM_PRESSED / BeforeAction - TRUE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each folder item selects one pane. The order is intro, A.1, A.2, B.1, B.2, B.3,
                // C.1, C.2 and D. Grids whose item sits on the same pane are shown together.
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
                }

                // Any item whose UID contains CALLAZA_BH anywhere, not only at the start, opens
                // help for that item UID on this form.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception ex)
            {
                // An error is only shown to the user; the finally block still calls the base
                // handler, which assigns BubbleEvent.
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Udalost - Item / Type - ITEM_PRESSED / BeforeAction - FALSE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // These actions run after SBO has processed the click.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                    // The export starts only when the check finds nothing, or when the user
                    // confirms continuing despite errors that do not involve a missing date.
                    if (this.CALLAZA_m_KontrolaHodnot())
                    {
                        // Returns as soon as the worker thread has started; the export runs on
                        // that thread.
                        this.CALLAZA_m_SaveToXML();
                    }
                    break;

                case "CALLAZA_BZD":
                    // Printing runs on the UI thread and blocks the form until it finishes.
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;

                case "CALLAZA_BNXML":
                    // Freezes the form and starts the import thread; the thread unfreezes it.
                    this.CALLAZA_m_LoadFromXML();
                    break;

                case "CALLAZA_BOIC":
                    // Asks for confirmation first and only then starts the check thread.
                    this.CALLAZA_m_OverenieICDPH();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost - Item / Type - FORM_CLOSE / BeforeAction - TRUE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts as true, and the empty catch leaves it that way, so an exception inside the
            // check never blocks closing.
            BubbleEvent = true;

            try
            {
                // Closing is refused while XML save or load runs on a worker thread, because those
                // threads still use the form.
                if (this.callaza_i_bThreadSaveToXML || this.callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // The VAT number check is not waited for. Clearing the flag makes its loops
                    // stop at the next check.
                    this.callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch
            {
            }

            // The base close handling is skipped when closing has been refused.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Udalost - Item / Type - MENU_CLICK / BeforeAction - TRUE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Any other form UID passes through to the base handler.
            BubbleEvent = true;

            // Menu events from form UID "1300" are stopped here.
            if (pVal.FormUID == "1300")
            {
                BubbleEvent = false;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion Formular

        #region Grid

        /// <summary>
        /// Udalost - Item / Type - GOT_FOCUS / BeforeAction - FALSE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Grid item UIDs start with CALLAZA_G. Removing that prefix gives the section tag,
            // which is also the name of the grid's form data table.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Reset first, so a cell that does not feed a total leaves the old value at 0.
                this.callaza_i_dOldValue = 0;
                // The grid UID is turned into the matching total field key. For example,
                // "CALLAZA_GA1" with column "3" becomes "CALLAZA_EA13".
                if (this.callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // The value from before the edit is kept so VALIDATE can adjust the total by
                    // the difference.
                    this.callaza_i_dOldValue = double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
                }
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Udalost - Item / Type - VALIDATE / BeforeAction - TRUE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            // This flag is set before validation and read after it, so both events must fire for
            // the same cell in that order.
            this.callaza_i_bGridColCelkom = false;
            // Only grid items are checked. A totalled column is only marked here, while a date
            // column is checked for a null value.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                if (this.callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    this.callaza_i_bGridColCelkom = true;
                }
                else if (this.callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                {
                    // A null date value cancels validation and shows message 01 with a cancel
                    // button, so the user stays in the cell.
                    if (this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                    {
                        BubbleEvent = false;
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }

            // The base handler runs only when validation was not cancelled.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Udalost - Item / Type - VALIDATE / BeforeAction - FALSE.
        /// </summary>
        /// <param name="pVal">Nesie informacie o udalosti.</param>
        /// <param name="BubbleEvent">Ak je nastavena na false, tak ukoncia dalsie spracovanie udalosti.</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // All three conditions must hold: the cell feeds a total, its value changed, and SBO
            // reports the validation as successful.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                if (this.callaza_i_bGridColCelkom)
                {
                    if (pVal.ItemChanged)
                    {
                        if (pVal.ActionSuccess)
                        {
                            // The total is updated only when the value really changed and
                            // validation succeeded; otherwise the stored old value stays unused.
                            this.CALLAZA_m_PrepocetCelkom(this.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, this.callaza_i_dOldValue);
                            this.callaza_i_dOldValue = 0;
                        }
                    }
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion Grid

        #endregion Udalosti SBO.

        /// <summary>
        /// Nacitanie formulara.
        /// </summary>
        /// <remarks>Modifikovane: 30.09.2011</remarks>
        private void CALLAZA_m_LoadForm()
        {
            // A false value makes the finally block close the form. It is set when sections are
            // missing or when a section fails to load.
            bool callaza_l_bSuccess = true;

            try
            {
                // All six toolbar switches are turned off for this form.
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The form opens on the intro pane.
                this.CALLAZA_p_SboForm.PaneLevel = 1;
                // Items on the form get their values from the single record returned by the
                // settings query.
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(this.callaza_i_sSelectLVNastavenia);
                // The section table is only filled when the template query returned exactly one
                // row; otherwise the form is closed without reading the template.
                if (this.callaza_i_dtSekcie == null)
                {
                    callaza_l_bSuccess = false;
                    // The message shows the number of template rows found, which tells whether
                    // none or several matched.
                    this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + this.callaza_i_dtSablonaKV.Rows.Count.ToString(), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    return;
                }
                // Shows the template code and template key from the single template row; the
                // template key is later used for the schema file name, the XML loader and the
                // document list print.
                this.CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = this.callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();
                // The identification and address items are copied one to one from items with the
                // same UIDs on the parent form, so the parent must be a CALLAZA_FDDPH12 form for
                // this to work.
                this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = this.callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                // Group VAT follows the hidden item just copied from the parent; any value other
                // than "Y" turns it off.
                this.callaza_i_bSkupinovaDPH = (this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false);
                this.callaza_i_sDatabazaSKUP = this.callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP; //konfiguracne parametry
                // The start date is converted from the SBO date format to SQL format with the
                // company's settings. After this Replace the field no longer contains
                // callaza_DatumOd.
                this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

                // The procedure name depends on whether the template currency equals the local
                // currency. Group VAT is offered only for local currency.
                if (this.callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // The procedure name is written into the field itself, so every later call
                    // made with this text, including the close calls, uses the same procedure.
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    if (this.callaza_i_bSkupinovaDPH)
                    {
                        // The document list is disabled for group VAT.
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                    }
                    else if (this.callaza_i_sDatabazaSKUP == "")
                    {
                        // With local currency, no group VAT and no group database configured, the
                        // group VAT item is hidden.
                        this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    this.callaza_i_sSelectExecDPHKV = this.callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    // Templates in a foreign currency always use the other procedure and never
                    // show the group VAT item.
                    this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                }
                // Stored for the save thread, which passes them to the XML generator.
                this.callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                this.callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (this.callaza_i_clsFDDPH12 != null)
                {
                    // XML export is allowed only when the parent form has rounding turned on.
                    if (!this.callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie)
                    {
                        this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    Grid callaza_l_grdSkupina = null;
                    string callaza_l_sSekcia = "";
                    string callaza_l_sTag = "";
                    Item callaza_l_itGrid = null;
                    string callaza_l_sSelect = "";
                    string callaza_l_sUniqueId = "";
                    string callaza_l_sItemType = "";
                    GridColumn callaza_l_grcColumn = null;
                    BoFieldsType callaza_l_bftDataType;
                    string callaza_l_sItemUId = "";
                    // Each section row produces one loaded grid. The loop stops at the first
                    // section whose query or grid setup throws.
                    for (int callaza_l_iCount = 0; callaza_l_iCount < this.callaza_i_dtSekcie.Rows.Count; callaza_l_iCount++)
                    {
                        callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_iCount]["Sekcia"].ToString();
                        // For example, section "A.1" gives tag "A1", grid item "CALLAZA_GA1" and
                        // form data table "A1".
                        callaza_l_sTag = callaza_l_sSekcia.Replace(".", "");

                        // Each section is loaded with its own action and section code, and the
                        // group database is left empty.
                        callaza_l_sSelect = this.callaza_i_sSelectExecDPHKV.Replace("callaza_Akcia", "2" + this.callaza_i_sAkcia2);
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sekcia", callaza_l_sSekcia);
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatabazaSKUP", "");
                        // The grid item must exist on the form under this name; if it does not,
                        // the exception reaches the outer catch and is rethrown.
                        callaza_l_itGrid = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sTag);
                        // Maps the section tag to its pane. CALLAZA_m_PrepocetCelkom uses this to
                        // find every grid on a pane when no grid is named.
                        this.callaza_i_htGrids.Add(callaza_l_sTag, callaza_l_itGrid.FromPane);

                        callaza_l_grdSkupina = (Grid)callaza_l_itGrid.Specific;
                        // One form data table is created per section under the tag name, and the
                        // grid is bound to it after the query runs.
                        this.CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sTag);
                        try
                        {
                            // The procedure result sets the data table rows and columns. The
                            // column names become the column IDs checked below, such as P, UZ, DB,
                            // UZDB and single-character numbers.
                            this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTag).ExecuteQuery(callaza_l_sSelect);
                            callaza_l_grdSkupina.DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTag);
                            // A query can return a single placeholder row whose last column reads
                            // "null". It is removed so the grid starts empty and the totals count
                            // nothing.
                            if (callaza_l_grdSkupina.DataTable.GetValue(callaza_l_grdSkupina.Columns.Count - 1, 0).ToString() == "null")
                            {
                                callaza_l_grdSkupina.DataTable.Rows.Remove(0);
                            }
                            for (int callaza_l_jCount = 0; callaza_l_jCount < callaza_l_grdSkupina.Columns.Count; callaza_l_jCount++)
                            {
                                // Each column is set up in its own try block. A column that fails
                                // at any step, for example because its header item is missing,
                                // keeps its default width and alignment, and the remaining columns
                                // continue.
                                try
                                {
                                    // The column ID decides which header item gives the width: P
                                    // and UZ use shared header items, while every other column
                                    // uses a header item named after its own section and column.
                                    callaza_l_grcColumn = callaza_l_grdSkupina.Columns.Item(callaza_l_jCount);
                                    callaza_l_sUniqueId = callaza_l_grcColumn.UniqueID;

                                    if (callaza_l_sUniqueId == "P")
                                    {
                                        // D.2 has its own header items, so its P and UZ columns
                                        // take their width from separate items.
                                        if (callaza_l_sSekcia != "D.2")
                                        {
                                            callaza_l_sItemUId = "CALLAZA_RP";
                                        }
                                        else
                                        {
                                            callaza_l_sItemUId = "CALLAZA_RPD2";
                                        }
                                    }
                                    else if (callaza_l_sUniqueId == "UZ")
                                    {
                                        if (callaza_l_sSekcia != "D.2")
                                        {
                                            callaza_l_sItemUId = "CALLAZA_RUZ";
                                        }
                                        else
                                        {
                                            callaza_l_sItemUId = "CALLAZA_RUZD2";
                                        }

                                        // UZ gets a link object type "30" in every section except
                                        // B.3, D.1 and D.2.
                                        if (callaza_l_sSekcia != "B.3" && callaza_l_sSekcia != "D.1" && callaza_l_sSekcia != "D.2")
                                        {
                                            ((EditTextColumn)callaza_l_grcColumn).LinkedObjectType = "30";
                                        }
                                    }
                                    else
                                    {
                                        // For example, column "3" of section A.1 takes its width
                                        // from header item "CALLAZA_RA13".
                                        callaza_l_sItemUId = "CALLAZA_R" + callaza_l_sTag + callaza_l_sUniqueId;

                                        try
                                        {
                                            // A column gets a total only when an edit field named
                                            // "CALLAZA_E" + tag + column ID exists on the form,
                                            // for example "CALLAZA_EA13".
                                            if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_sTag + callaza_l_sUniqueId))
                                            {
                                                // The key stored is the item's own UniqueID, which
                                                // is the same name just checked. A duplicate key
                                                // makes Hashtable.Add throw, and the empty catch
                                                // below skips it.
                                                callaza_l_sItemType = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_l_sTag + callaza_l_sUniqueId).UniqueID;

                                                // Key is the total field's UID ("CALLAZA_E" + tag +
                                                // column) and the value is the tag. GOT_FOCUS and
                                                // VALIDATE use this key to detect columns that feed
                                                // a total.
                                                this.callaza_i_htItemsCelkom.Add(callaza_l_sItemType, callaza_l_sTag);
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }

                                    // The column width follows the header item above it, minus 1.
                                    // DB columns have no header and are shown only for group VAT.
                                    if (callaza_l_sUniqueId != "DB" && callaza_l_sUniqueId != "UZDB")
                                    {
                                        // For example, a header item 80 wide gives a column width
                                        // of 79.
                                        callaza_l_grcColumn.Width = this.CALLAZA_p_SboForm.Items.Item(callaza_l_sItemUId).Width - 1;
                                    }
                                    else
                                    {
                                        // Without group VAT the DB and UZDB columns are hidden;
                                        // with group VAT they stay visible at their default width.
                                        if (!this.callaza_i_bSkupinovaDPH)
                                        {
                                            callaza_l_grcColumn.Visible = false;
                                        }
                                    }

                                    // The type is read from the data table column that matches the
                                    // grid column ID.
                                    callaza_l_bftDataType = callaza_l_grdSkupina.DataTable.Columns.Item(callaza_l_sUniqueId).Type;
                                    // Every type except undefined, text and date is right-aligned
                                    // as a number.
                                    if (callaza_l_bftDataType != BoFieldsType.ft_NotDefined && callaza_l_bftDataType != BoFieldsType.ft_AlphaNumeric && callaza_l_bftDataType != BoFieldsType.ft_Text && callaza_l_bftDataType != BoFieldsType.ft_Date)
                                    {
                                        callaza_l_grcColumn.RightJustified = true;
                                    }

                                    if (callaza_l_bftDataType == BoFieldsType.ft_Date)
                                    {
                                        // Date columns are recorded so that VALIDATE can reject an
                                        // empty date.
                                        this.callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_l_sTag + callaza_l_sUniqueId);
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // After the columns are registered, every total of this grid is
                            // recounted from all rows. The empty column ID and row -1 select a
                            // full recount, and the pane argument is not used because a grid is
                            // named.
                            this.CALLAZA_m_PrepocetCelkom(callaza_l_itGrid.FromPane.ToString(), callaza_l_sTag, "", -1, 0);
                        }
                        catch (Exception ex)
                        {
                            callaza_l_bSuccess = false;
                            // The message names the form and method followed by the error text,
                            // and loading stops after this section.
                            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            // Loading stops at the first failing section, and the finally block
                            // closes the form.
                            break;
                        }
                    }
                }

                // For an additional statement, three option items are disabled so their values
                // stay as loaded.
                if (this.callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
                {
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
                }
            }
            catch (Exception ex)
            {
                // Any error outside the section loop is rethrown with the method name prefixed;
                // the finally block still runs before the exception leaves the method.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            finally
            {
                if (!callaza_l_bSuccess)
                {
                    // Closing here also covers the early return when the section table is null.
                    this.CALLAZA_p_SboForm.Close();
                }
            }
        }

        /// <summary>
        /// Ulozenie filter formulara z atributov do XML suboru.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            // Only starts the thread. The check in CALLAZA_m_KontrolaHodnot has already run on the
            // UI thread before this call.
            try
            {
                //Nastartuj novy thread.
                Thread callaza_l_thrRun = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
                // The worker thread is STA because it may show dialogs and use COM objects.
                callaza_l_thrRun.SetApartmentState(ApartmentState.STA);
                // While the thread runs, its flag makes the close handler refuse to close the
                // form.
                callaza_l_thrRun.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Ulozenie filter formulara z atributov do XML suboru.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Set first, so that an error later in the thread still reaches the finally block
                // that clears it.
                this.callaza_i_bThreadSaveToXML = true;
                // The dataset gets its tables and columns from the XSD schema of the template. It
                // holds no rows before it is handed to the generator.
                DataSet dsDataSet = new DataSet();
                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_l_clsVykazy.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;
                string sTemplateName = "";
                string pathXMLSchema = "";

                // An empty schema path is passed to the generator.
                pathXMLSchema = "";

                sTemplateName = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                // Nacitanie XMLSchema do datasetu.
                dsDataSet.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + sTemplateName + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // The KOpr column is removed from the schema unless this is an additional
                // statement, so it does not appear in the XML.
                if (!this.callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
                {
                    foreach (System.Data.DataTable dtTables in dsDataSet.Tables)
                    {
                        if (dtTables.Columns.Contains("KOpr"))
                        {
                            dtTables.Columns.Remove("KOpr");
                        }
                    }
                }

                // The generator receives this form, the template key, both directories and the
                // schema-shaped dataset; the remaining arguments are fixed values.
                callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, sTemplateName, callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, dsDataSet, null, false, pathXMLSchema, false, 1);
            }
            catch (Exception ex)
            {
                // Errors are only shown in a message box, because no caller on the UI thread waits
                // for this thread.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared on every path, so the form can be closed again after the export ends or
                // fails.
                this.callaza_i_bThreadSaveToXML = false;
            }
        }

        /// <summary>
        /// Prepocet celkovych hodnot v paneloch.
        /// </summary>
        /// <param name="callaza_a_sPaneLevel">Cislo panelu.</param>
        /// <param name="callaza_a_sGrid">Nazov grida.</param>
        /// <param name="callaza_a_sColUID">Nazov stlpca.</param>
        /// <param name="callaza_a_iRow">Cislo riadku.</param>
        /// <param name="callaza_a_dOldValue">Stara hodnota v py.</param>
        /// <returns>Vracia true, ak je metoda uspesna.</returns>
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            // Recalculates totals. An empty grid means every grid on the pane, an empty column
            // means every total of the grid, and row -1 means a full recount instead of a
            // single-cell change.
            bool callaza_l_bSuccess = true;

            try
            {
                // Grids to process and total fields to update; both lists are built for this call
                // only.
                ArrayList callaza_l_alGrids = new ArrayList();
                ArrayList callaza_l_alItems = new ArrayList();
                if (String.IsNullOrEmpty(callaza_a_sGrid))
                {
                    foreach (DictionaryEntry callaza_l_deEntry in this.callaza_i_htGrids)
                    {
                        // The stored pane number is compared as text with the pane argument, for
                        // example pane 2 matches the text "2".
                        if (callaza_l_deEntry.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_l_alGrids.Add(callaza_l_deEntry.Key);
                        }
                    }
                }
                else
                {
                    // A named grid is processed alone, and the pane argument is not used.
                    callaza_l_alGrids.Add(callaza_a_sGrid);
                }

                string callaza_l_sGrid = "";
                double callaza_l_dValue = 0;
                double callaza_l_dCelkom = 0;
                string callaza_l_sColUID = "";

                foreach (Object callaza_l_objObjekt in callaza_l_alGrids)
                {
                    callaza_l_sGrid = callaza_l_objObjekt.ToString();

                    // An empty column selects every total field registered for this grid, while a
                    // given column builds one field name from it, for example grid "A1" and column
                    // "3" give "CALLAZA_EA13".
                    if (string.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (DictionaryEntry callaza_l_deEntry in this.callaza_i_htItemsCelkom)
                        {
                            if (callaza_l_deEntry.Value.ToString() == callaza_l_sGrid)
                            {
                                callaza_l_alItems.Add(callaza_l_deEntry.Key);
                            }
                        }
                    }
                    else
                    {
                        callaza_l_alItems.Add("CALLAZA_E" + callaza_l_sGrid + callaza_a_sColUID);
                    }

                    foreach (Object callaza_l_objObjekt1 in callaza_l_alItems)
                    {
                        callaza_l_dValue = 0;
                        // The current total is read from the field and is only used in the
                        // single-cell path below; a full recount starts again from 0.
                        callaza_l_dCelkom = base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_objObjekt1.ToString()].CALLAZA_p_ValueConverted);
                        callaza_l_sColUID = callaza_l_objObjekt1.ToString();
                        // The column ID is taken as the last character of the total field's UID,
                        // so this only works for single-character grid column IDs. For example,
                        // "CALLAZA_EA13" gives column "3" of grid "A1".
                        callaza_l_sColUID = callaza_l_sColUID[callaza_l_sColUID.Length - 1].ToString();

                        // When a single cell was edited, the total is adjusted by the difference
                        // instead of being summed again. For example, a total of 100 where the
                        // cell goes from 20 to 35 gives 100 - 20 + 35 = 115.
                        if ((callaza_a_iRow > -1))
                        {
                            // The new cell value comes from the grid's form data table at the
                            // edited row and must parse with double.Parse.
                            callaza_l_dValue = double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_objObjekt.ToString()).GetValue(callaza_l_sColUID, callaza_a_iRow).ToString());
                            callaza_l_dCelkom = callaza_l_dCelkom - callaza_a_dOldValue + callaza_l_dValue;
                            this.CALLAZA_p_Items[callaza_l_objObjekt1.ToString()].CALLAZA_p_ValueConverted = callaza_l_dCelkom.ToString();
                            // Only one total field is listed when a row is given, so the loop can
                            // stop after it.
                            break;
                        }

                        callaza_l_dCelkom = 0;
                        // A full recount adds every row of the column; for example rows holding
                        // 10, 20 and 5 give 35, and an empty table gives 0.
                        for (int callaza_l_iRow = 0; callaza_l_iRow < this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_objObjekt.ToString()).Rows.Count; callaza_l_iRow++)
                        {
                            callaza_l_dValue = double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_objObjekt.ToString()).GetValue(callaza_l_sColUID, callaza_l_iRow).ToString());
                            callaza_l_dCelkom += callaza_l_dValue;
                        }

                        // The total is written back as text through the converted value of the
                        // field.
                        this.CALLAZA_p_Items[callaza_l_objObjekt1.ToString()].CALLAZA_p_ValueConverted = callaza_l_dCelkom.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the message names the method, and false is returned; totals already
                // written before the error keep their new values.
                callaza_l_bSuccess = false;

                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            return callaza_l_bSuccess;
        }

        /// <summary>
        /// Checks identification fields and the partner columns of sections A–C. Problems go to a
        /// text file and the method returns false unless the user chooses to continue.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            // Starts as true and becomes false when any problem is found, unless the user later
            // chooses to continue.
            bool callaza_l_bSuccess = true;

            try
            {
                SAPbouiCOM.DataTable callaza_l_dtTable;
                string callaza_l_sSekcia = "";
                string callaza_l_sTag = "";
                string callaza_l_sValue = "";
                DateTime callaza_l_dtDatum;
                ArrayList callaza_l_alErrMsg = new ArrayList();
                string callaza_l_sErrMsg = "";
                string callaza_l_sOddelovac = "";
                string callaza_l_sVeta = "";
                bool callaza_l_bIdentifikacia = false;
                int callaza_l_iPocetChyb = 0;
                bool callaza_l_bZaokruhlit = false;
                // The error file is named after the form in the reports directory and passed
                // through CALLAZA_m_SetPath with the extension "txt".
                string callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName;
                callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

                // Four header fields are checked: VAT number, company name, state and city. Each
                // missing one adds its message, joined with ", ", for example two missing fields
                // give "message 14, message 16".
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIdentifikacia = true;
                    callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_l_sOddelovac = ", ";
                }
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIdentifikacia = true;
                    callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    callaza_l_sOddelovac = ", ";
                }
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIdentifikacia = true;
                    callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    callaza_l_sOddelovac = ", ";
                }
                callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bIdentifikacia = true;
                    callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    callaza_l_sOddelovac = ", ";
                }
                // Missing identification fields are reported together as one line in the error
                // file.
                if (callaza_l_bIdentifikacia)
                {
                    callaza_l_iPocetChyb += 1;
                    callaza_l_alErrMsg.Add(callaza_l_sErrMsg);
                }

                // Every section of the template is scanned, but only sections A.1 to C.2 have
                // checks; rows of other sections never produce an error line.
                for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                {
                    callaza_l_sSekcia = this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_l_sTag = callaza_l_sSekcia.Replace(".", "");
                    this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sTag);
                    callaza_l_dtTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTag);
                    callaza_l_sValue = "";

                    // Each row starts with empty messages, so every error line lists only that
                    // row's problems.
                    for (int j = 0; j < callaza_l_dtTable.Rows.Count; j++)
                    {
                        callaza_l_bIdentifikacia = false;
                        callaza_l_sVeta = "";
                        callaza_l_sErrMsg = "";
                        callaza_l_sOddelovac = "";

                        // In A.2 and B.2 column "1" must not be empty.
                        if (callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.2")
                        {
                            callaza_l_sValue = callaza_l_dtTable.GetValue("1", j).ToString();
                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bIdentifikacia = true;
                                callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_l_sOddelovac = ", ";
                            }
                        }

                        // In all A, B and C sections column "2" must not be empty and must contain
                        // no space. An empty value gives message 08 and a value with a space gives
                        // message 09.
                        if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" ||
                            callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
                        {
                            callaza_l_sValue = callaza_l_dtTable.GetValue("2", j).ToString();
                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bIdentifikacia = true;
                                callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                callaza_l_sOddelovac = ", ";
                            }
                            else if (callaza_l_sValue.IndexOf(" ") > -1)
                            {
                                callaza_l_bIdentifikacia = true;
                                callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                callaza_l_sOddelovac = ", ";
                            }
                        }

                        if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2")
                        {
                            // A date that is null or empty counts as missing. It also sets the
                            // flag that later blocks continuing.
                            if (callaza_l_dtTable.GetValue("3", j) != null)
                            {
                                callaza_l_sValue = callaza_l_dtTable.GetValue("3", j).ToString();
                                if (callaza_l_sValue == "")
                                {
                                    callaza_l_bZaokruhlit = true;
                                    callaza_l_bIdentifikacia = true;
                                    callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    callaza_l_sOddelovac = ", ";
                                }
                            }
                            else
                            {
                                callaza_l_bZaokruhlit = true;
                                callaza_l_bIdentifikacia = true;
                                callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                callaza_l_sOddelovac = ", ";
                            }
                        }

                        // In C.1 and C.2 column "3" is text and gets the same empty and space
                        // checks as column "2", with messages 12 and 13.
                        if (callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
                        {
                            callaza_l_sValue = callaza_l_dtTable.GetValue("3", j).ToString();
                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bIdentifikacia = true;
                                callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                callaza_l_sOddelovac = ", ";
                            }
                            else if (callaza_l_sValue.IndexOf(" ") > -1)
                            {
                                callaza_l_bIdentifikacia = true;
                                callaza_l_sErrMsg += callaza_l_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                callaza_l_sOddelovac = ", ";
                            }
                        }

                        // The error line starts with message 02, the section and ", UZ=" plus the
                        // UZ value, then adds the values of columns "1" and "2", and for A and B
                        // sections also the date.
                        if (callaza_l_bIdentifikacia)
                        {
                            callaza_l_sValue = callaza_l_dtTable.GetValue("UZ", j).ToString();
                            callaza_l_sVeta = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_l_sSekcia + ", UZ=" + callaza_l_sValue;
                            switch (callaza_l_sSekcia)
                            {
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                    callaza_l_sValue = callaza_l_dtTable.GetValue("1", j).ToString();
                                    callaza_l_sVeta += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
                                    callaza_l_sValue = callaza_l_dtTable.GetValue("2", j).ToString();
                                    callaza_l_sVeta += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sValue;
                                    callaza_l_sValue = "";
                                    if (callaza_l_dtTable.GetValue("3", j) != null)
                                    {
                                        callaza_l_sValue = callaza_l_dtTable.GetValue("3", j).ToString();
                                        if (callaza_l_sValue != "" && callaza_l_sValue != "0")
                                        {
                                            // Empty and "0" dates are written to the error file as
                                            // they are; other values are shown as dd.MM.yyyy.
                                            callaza_l_dtDatum = System.Convert.ToDateTime(callaza_l_sValue);
                                            callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_dtDatum, "dd.MM.yyyy");
                                        }
                                    }
                                    callaza_l_sVeta += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_sValue;
                                    break;

                                case "C.1":
                                case "C.2":
                                    callaza_l_sValue = callaza_l_dtTable.GetValue("1", j).ToString();
                                    callaza_l_sVeta += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
                                    callaza_l_sValue = callaza_l_dtTable.GetValue("2", j).ToString();
                                    callaza_l_sVeta += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sValue;
                                    break;
                            }
                            // Each faulty row counts once, however many of its columns failed.
                            callaza_l_iPocetChyb += 1;
                            callaza_l_alErrMsg.Add(callaza_l_sVeta + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sErrMsg);
                        }
                    }
                }

                // When nothing was found the method returns true without writing a file or asking
                // anything.
                if (callaza_l_iPocetChyb > 0)
                {
                    callaza_l_bSuccess = false;

                    // Kontrola, ci existuje adresar pre vystupny subor.
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        callaza_i_sErrMsg += "\r\n";
                        callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
                    }
                    else
                    {
                        // The file is written before the user is asked whether to open it.
                        this.CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alErrMsg);

                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputFile);
                        // A return value of 1 means the first button, Yes, was chosen.
                        if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            try
                            {
                                // If Notepad cannot start, the error is ignored, because the file
                                // has already been written.
                                System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
                            }
                            catch
                            {
                                //do nothing
                            }
                        }
                    }

                    // When a date is missing, the user can only close the message and the export
                    // does not run. Otherwise the user may choose to export anyway.
                    if (callaza_l_bZaokruhlit)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"),
                            1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                    else if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"),
                                    2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        // Continuing is only possible when no date was missing; the error file has
                        // still been written.
                        callaza_l_bSuccess = true;
                    }
                }
            }   
            catch (Exception ex)
            {   
                callaza_l_bSuccess = false;   
                // Any error ends the method with an exception that names it, so no export starts.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + ex.Message); 
            }

            return callaza_l_bSuccess;
        }

        /// <summary> 
        /// Metoda precka chybne vety z pola a zapisuje ich do suboru.
        /// </summary>
        /// <param name="callaza_a_sOutputFile">Nazov a plna cesta vystupneho suboru.</param>
        /// <param name="callaza_a_alChybne">Pole chybnych viet, ktore sa zapisu do suboru.</param>
        /// <remarks>Modifikovane: 30.09.2011</remarks>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            // Kept outside the try block so the finally block can close the stream even when
            // writing fails.
            StreamWriter callaza_l_swStream = null;

            try
            {
                //vytvorenie objektov na zapis do suboru
                callaza_l_swStream = new StreamWriter(callaza_a_sOutputFile);

                // Each entry is written as one line in list order, with the header problems first
                // when there are any.
                for (int callaza_l_i = 0; callaza_l_i < callaza_a_alChybne.Count; callaza_l_i++)
                {
                    string callaza_l_sChyba = callaza_a_alChybne[callaza_l_i].ToString();

                    //zapis chybneho riadka do suboru
                    callaza_l_swStream.WriteLine(callaza_l_sChyba);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ex.Message);
            }
            finally
            {
                //uvolnenie streamu
                if (callaza_l_swStream != null)
                {
                    // Closing the stream also flushes the lines written so far.
                    callaza_l_swStream.Close();
                }
            }
        }

        /// <summary>
        /// Metoda pre tlac zoznamu dokladov.
        /// </summary>
        /// <remarks>Modifikovane: 20.10.2011</remarks>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // A warning stays in the status bar while the list is printed, and the finally
                // block clears it.
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                                                                  BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The printer gets the template key, company name, address, form number, time
                // stamp and action suffix from this form.
                CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                // The template country is always "SK".
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "SK";
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = this.callaza_i_sAkcia2;

                // The currency passed is always "EUR".
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKV(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sPrepocetCM, "EUR", "");

                // A normal return still runs the finally block, which clears the status bar.
                return;
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None); 
            }
        }

        /// <summary>
        /// Nacita hodnoty z XML do panelov.
        /// </summary>
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // The form is frozen here and unfrozen in the thread's finally block.
                this.CALLAZA_p_SboForm.Freeze(true);
                //Nastartuj novy thread
                Thread callaza_l_thrRun = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadFromXML));
                // Same STA requirement as for saving.
                callaza_l_thrRun.SetApartmentState(ApartmentState.STA);
                // While the thread runs, its flag makes the close handler refuse to close the
                // form.
                callaza_l_thrRun.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Nacita hodnoty z XML do panelov.
        /// </summary>
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string callaza_l_sOutputDir = string.Empty;
            string callaza_l_sInputFile = string.Empty;

            try
            {
                // Set first, so that the finally block always clears it and unfreezes the form.
                this.callaza_i_bThreadLoadFromXML = true;
                // When no output directory is configured, the open-file dialog starts in the
                // reports directory; otherwise it starts in the configured directory.
                callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sOutputDir.Equals(string.Empty))
                {
                    // The suggested file name is a localized text with ".xml" appended, and the
                    // filter is xml.
                    callaza_l_sInputFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,
                                                                        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
                    {
                        callaza_l_sInputFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir + "\\",
                                                                            CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        // When the configured directory is missing, only a message is shown and
                        // the input path stays empty.
                        this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
                    }
                }

                // An empty path skips loading, so nothing on the form changes.
                if (!callaza_l_sInputFile.Equals(string.Empty))
                {
                    this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"),
                                                                BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                    // The loader gets this form, the template key, the chosen file and the fixed
                    // name "kv_dph_2014".
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sInputFile, "kv_dph_2014");

                    for (int i = 0; i < this.callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        // Section i is assumed to be on pane i + 2 because pane 1 is the intro
                        // pane. This matches the pane numbers set in ITEM_PRESSED, where the first
                        // section tab sets PaneLevel 2.
                        this.CALLAZA_m_PrepocetCelkom((i + 2).ToString(), this.callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }

                    // All VAT number cells go back to black, because colours from an earlier check
                    // no longer apply to the loaded rows.
                    this.CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception ex)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                this.callaza_i_bThreadLoadFromXML = false;
                // The form is unfrozen even when no file was chosen or loading failed.
                this.CALLAZA_p_SboForm.Freeze(false);
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None); 
            }
        }

        /// <summary>
        /// Overenie platnosti IC DPH.
        /// </summary>
        /// <remarks>Modifikovane: 14.10.2011</remarks>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                // Message 03 asks whether to start the check.
                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                // %par1% becomes a line break in the confirmation text.
                this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                // The thread starts only when the user answers Yes.
                if (this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {
                    //Nastartuj novy thread 
                    Thread callaza_l_thrRun = new Thread(new ThreadStart(this.CALLAZA_m_ThreadOverenieICDPH));
                    // Like the XML threads, the check thread runs in STA mode.
                    callaza_l_thrRun.SetApartmentState(ApartmentState.STA);
                    callaza_l_thrRun.Start();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + ex.Message);
            }
        }

        /// <summary>
        /// Metoda, ktora spusta overenie platnosti IC DPH.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before the try block, so the finally block sees the flag even if the first UI
            // call fails.
            this.callaza_i_bThreadOverenieICDPH = true;

            try
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // The check, import and export buttons are disabled while the check runs and are
                // restored in the finally block.
                this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                // Distinct VAT numbers collected from column "1" of sections A.1 to C.2 that still
                // need a service call.
                ArrayList alICDPH = new ArrayList();
                for (int iCount = 0; iCount < this.callaza_i_dtSekcie.Rows.Count; iCount++)
                {
                    // Every loop in this thread checks the flag so that closing the form stops the
                    // work early.
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    string callaza_l_sSekcia = callaza_i_dtSekcie.Rows[iCount]["Sekcia"].ToString();

                    if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" ||
                        callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" ||
                        callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
                    {
                        string callaza_l_sTag = callaza_l_sSekcia.Replace(".", "");
                        if (this.callaza_i_bThreadOverenieICDPH)
                        {
                            SAPbouiCOM.DataTable callaza_l_dtTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTag);
                            string callaza_l_sValue = "";

                            for (int jCount = 0; jCount < callaza_l_dtTable.Rows.Count; jCount++)
                            {
                                // Column "1" holds the partner VAT number; empty cells are
                                // skipped.
                                callaza_l_sValue = callaza_l_dtTable.GetValue("1", jCount).ToString();

                                if (callaza_l_sValue != "")
                                {
                                    // Numbers already confirmed valid in this add-on session are
                                    // skipped, and each number is sent to the service only once.
                                    if (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sValue) && !alICDPH.Contains(callaza_l_sValue))
                                    {
                                        alICDPH.Add(callaza_l_sValue);
                                    }
                                }
                            }
                        }
                    }
                }

                // Each collected number is checked by this service object, one call per number.
                CALLAZA_VatService clsVatService = new CALLAZA_VatService();
                string callaza_l_sCountryCode = "";
                string callaza_l_sVatNumber = "";

                foreach (Object callaza_l_objObjekt in alICDPH)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    // The first two characters are the country code and the rest is the number;
                    // for example, "SK123" gives "SK" and "123". A value of two characters or
                    // fewer counts as invalid without a service call.
                    if (callaza_l_objObjekt.ToString().Length > 2)
                    {
                        callaza_l_sCountryCode = callaza_l_objObjekt.ToString().Substring(0, 2);
                        callaza_l_sVatNumber = callaza_l_objObjekt.ToString().Substring(2, callaza_l_objObjekt.ToString().Length - 2);

                        // The service result decides which add-on list gets the number. Both lists
                        // are on the add-on object, so results persist beyond this form.
                        if (clsVatService.m_CheckVatService(callaza_l_sCountryCode, callaza_l_sVatNumber, out this.callaza_i_sErrMsg))
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_objObjekt);
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(callaza_l_objObjekt);
                        }
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(callaza_l_objObjekt);
                    }
                }

                bool callaza_l_bChyba = false;
                bool callaza_l_bPlatny = false;
                // The form is frozen for recolouring only if the check was not cancelled; the
                // finally block unfreezes it under the same condition.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(true);
                }

                for (int iCounter = 0; iCounter < this.callaza_i_dtSekcie.Rows.Count; iCounter++)
                {
                    if (!this.callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    string callaza_l_sSekcia = callaza_i_dtSekcie.Rows[iCounter]["Sekcia"].ToString();

                    if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" ||
                        callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" ||
                        callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
                    {
                        string callaza_l_sTag = callaza_l_sSekcia.Replace(".", "");
                        Grid callaza_l_grdSkupina = (Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sTag).Specific;
                        SAPbouiCOM.DataTable callaza_l_dtTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTag);
                        string callaza_l_sValue = "";
                        int callaza_l_iColor = 0;

                        for (int callaza_l_iCount = 0; callaza_l_iCount < callaza_l_dtTable.Rows.Count; callaza_l_iCount++)
                        {
                            // Each non-empty VAT number cell is coloured again, including numbers
                            // checked by an earlier run.
                            callaza_l_sValue = callaza_l_dtTable.GetValue("1", callaza_l_iCount).ToString();

                            if (callaza_l_sValue != "")
                            {
                                if (!this.callaza_i_bThreadOverenieICDPH)
                                {
                                    break;
                                }

                                // Only numbers in the valid list turn black. A number in the
                                // invalid list, or one not checked because the run stopped early,
                                // turns red.
                                if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sValue))
                                {
                                    callaza_l_bPlatny = true;

                                    // SBO takes the color as an integer with red in the low byte,
                                    // then green, then blue. Black packs to 0 and red (255,0,0)
                                    // packs to 255.
                                    callaza_l_iColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G << 8 | System.Drawing.Color.Black.B << 16;
                                    // The grid row index is one higher than the data table row,
                                    // and column 1 holds the VAT number.
                                    callaza_l_grdSkupina.CommonSetting.SetCellFontColor(callaza_l_iCount + 1, 1, callaza_l_iColor);
                                }
                                else
                                {
                                    callaza_l_bChyba = true;

                                    callaza_l_iColor = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G << 8 | System.Drawing.Color.Red.B << 16;
                                    callaza_l_grdSkupina.CommonSetting.SetCellFontColor(callaza_l_iCount + 1, 1, callaza_l_iColor);
                                }
                            }
                        }
                    }
                }

                // "All valid" is reported only if at least one number was valid and none failed.
                // If no number was found, message 06 is shown.
                if (!callaza_l_bChyba && callaza_l_bPlatny && this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if (callaza_l_bChyba && this.callaza_i_bThreadOverenieICDPH)
                {
                    this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    this.callaza_i_sErrMsg = this.callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if (this.callaza_i_bThreadOverenieICDPH)
                {
                    // This branch is reached when no non-empty VAT number was found and the check
                    // was not cancelled.
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", ""); 
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box on the thread; the finally block still runs.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // The form and buttons are restored only if the flag is still set. If closing
                // cleared it, the form is being closed and is not touched.
                if (this.callaza_i_bThreadOverenieICDPH)
                {
                    this.CALLAZA_p_SboForm.Freeze(false);
                    this.callaza_i_bThreadOverenieICDPH = false;
                    this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // The export button goes back to the parent's rounding setting, as in
                    // CALLAZA_m_LoadForm, instead of simply being enabled.
                    this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = this.callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie;
                }
                // The status bar is cleared even when the check was cancelled.
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None); 
            }
        }

        /// <summary>
        /// Metoda, ktora v gride oznaci vsetky icdph nacierno.
        /// </summary>
        /// <remarks>Modifikovane: 21.11.2011</remarks>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                ArrayList callaza_l_alICDPH = new ArrayList();
                // Only sections A.1 to C.2 are touched, matching the sections whose VAT numbers
                // the check colours.
                for (int callaza_l_iCount = 0; callaza_l_iCount < this.callaza_i_dtSekcie.Rows.Count; callaza_l_iCount++)
                {
                    string callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_iCount]["Sekcia"].ToString();

                    if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" ||
                        callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" ||
                        callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
                    {
                        string callaza_l_sTag = callaza_l_sSekcia.Replace(".", "");
                        Grid callaza_l_grdSkupina = (Grid)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sTag).Specific;
                        SAPbouiCOM.DataTable callaza_l_dtTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sTag);
                        int callaza_l_iColor = 0;

                        for (int callaza_l_iCount1 = 0; callaza_l_iCount1 < callaza_l_dtTable.Rows.Count; callaza_l_iCount1++)
                        {
                            // Only non-empty VAT number cells are reset, the same cells the check
                            // thread colours.
                            if (callaza_l_dtTable.GetValue("1", callaza_l_iCount1).ToString() != "")
                            {
                                callaza_l_iColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G << 8 | System.Drawing.Color.Black.B << 16;
                                // Same packing and row offset as in the check thread; black is 0.
                                callaza_l_grdSkupina.CommonSetting.SetCellFontColor(callaza_l_iCount1 + 1, 1, callaza_l_iColor);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + ex.Message);
            }
        }
    }
}
