/*
 * Shows a VAT control statement as one grid per section and keeps the section total fields in step
 * with the grid cells. The constructor reads the parent form's settings and builds SQL texts from
 * numbered queries by replacing placeholders. Loading then runs the procedure once per section
 * into form DataTables and registers the total items. Focus and validate handlers pass the old
 * cell value to the total recalculation. Buttons run a check then XML export, a document list
 * print, XML import and an online VAT number check; the last three run on STA threads whose flags
 * block or cancel closing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using System.Diagnostics;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Form for the VAT control statement. Each report section becomes one grid whose item UID is
    /// "CALLAZA_G" plus the section code without dots, bound to a form DataTable named by that same
    /// code. For example, section "B.3.1" gives grid "CALLAZA_GB31" and DataTable "B31". Section
    /// totals are edit items named "CALLAZA_E" + grid code + column UID.
    /// </summary>
    public class CALLAZA_FDKVDPH21 : CALLAZA_Form
    {
        #region "Member Variables"

        /// <summary>
        /// Set in the constructor after the base constructor has run. CALLAZA_p_AddOn and
        /// CALLAZA_p_Bussiness both read through it, so every query built in the constructor
        /// depends on it being assigned first.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Shared message buffer that several methods overwrite in turn. It also receives the error
        /// text from the online VAT service as an out argument, so its content is only meaningful
        /// right after the call that filled it.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        /// <summary>
        /// Result of query 1. Only a result of exactly one row is accepted; its U_CALLAZA_SAB
        /// column feeds the section query and the CALLAZA_EDPH@ item, and U_CALLAZA_KSAB feeds
        /// CALLAZA_ESAB.
        /// </summary>
        private System.Data.DataTable callaza_i_dtSablonaKV;
        /// <summary>
        /// Section list read from column "Sekcia". Its row order drives grid loading, the
        /// pre-export check, the VAT check, the colour reset and the total recalculation after
        /// import. It is null when the template query did not return exactly one row.
        /// </summary>
        private System.Data.DataTable callaza_i_dtSekcie;

        // vstup
        private int callaza_i_iFormNumber;
        /// <summary>
        /// Copied from the add-on's templates directory during load and passed to the XML
        /// generator.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        /// <summary>
        /// Copied from the add-on's reports directory during load and passed to the XML generator
        /// as the output location.
        /// </summary>
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Taken from the parent form and put into the "callaza_Znacka" placeholder of the
        /// procedure queries. It stays empty when there is no matching parent.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Passed to the report class as its encoding name before each XML export.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";

        // mapovanie
        private Hashtable callaza_i_htGrids = new Hashtable();
        /// <summary>
        /// Keys are total edit item UIDs such as "CALLAZA_EA12", values are grid codes such as
        /// "A1". Only columns that have a matching edit item are registered, so focus and validate
        /// lookups treat every other column as not contributing to a total.
        /// </summary>
        private Hashtable callaza_i_htItemsCelkom = new Hashtable();
        /// <summary>
        /// Entries have the form "CALLAZA_G" + grid code + column UID, which is exactly the item
        /// UID plus column UID that the validate handler builds for its lookup.
        /// </summary>
        private ArrayList callaza_i_alGridDateColumns = new ArrayList();

        // upresnenie
        private string callaza_i_sDatabazaSKUP = "";
        /// <summary>
        /// Suffix appended to action "2" when sections are loaded and passed to the document list
        /// print. It is "" for a normal statement and "0" for a supplementary one.
        /// </summary>
        private string callaza_i_sAkcia2 = "";

        /// <summary>
        /// True while the export thread runs. The close handler reads it and refuses to close the
        /// form.
        /// </summary>
        private bool callaza_i_bThreadSaveToXML = false;
        /// <summary>
        /// True while the import thread runs. The close handler reads it and refuses to close the
        /// form.
        /// </summary>
        private bool callaza_i_bThreadLoadFromXML = false;
        /// <summary>
        /// True while the VAT number check runs. The close handler clears it, and the check thread
        /// treats a cleared flag as a request to stop and to skip its cleanup.
        /// </summary>
        private bool callaza_i_bThreadOverenieICDPH = false;

        /// <summary>
        /// Holds the cell value read when a total column got focus. The validate-after handler
        /// passes it to the recalculation and then sets it back to 0.
        /// </summary>
        private double callaza_i_dOldValue = 0;
        /// <summary>
        /// Written by the validate-before handler and read by the validate-after handler for the
        /// same cell, which ties the two calls together.
        /// </summary>
        private bool callaza_i_bGridColCelkom = false;
        /// <summary>
        /// Set during load from the CALLAZA_HSKDPH item being "Y". It decides whether the group
        /// database combo and the DB and UZDB columns show, and whether closing makes a second
        /// procedure call.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH = false;

        // internГ  progress bar
        private CALLAZA_ProgressBar callaza_i_clsProgressBar = null;
        /// <summary>
        /// Bound to item CALLAZA_EPS only in CALLAZA_m_InitItems. CALLAZA_m_ProgressMessage writes
        /// to it, so it must not run before that method.
        /// </summary>
        private SAPbouiCOM.EditText callaza_i_sboEPS = null;

        /// <summary>
        /// Compared with ArrayList.Contains, which uses string equality, so the match is
        /// case-sensitive: "kg" passes and "KG" is reported as an error.
        /// </summary>
        ArrayList callaza_i_alPovoleneMerneJednotky = new ArrayList();

        // parametre
        private string callaza_i_sDatumOd = "";
        /// <summary>
        /// Start date from the parent in SAP format. It is converted to SQL format before it
        /// replaces the "callaza_DatumOd" placeholder.
        /// </summary>
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// End date from the parent, used only for the document list print.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        /// <summary>
        /// Value from the parent that is passed on to the document list print.
        /// </summary>
        private string callaza_i_sTemplateDPH = "";
        /// <summary>
        /// Copied from the parent at the end of load. When true, three header options are disabled
        /// and the "KOpr" column is kept in the export schema.
        /// </summary>
        private bool callaza_i_bDodatocnyKV = false;

        /// <summary>
        /// Query 1 with "callaza_parameter" and "callaza_DatumOd" replaced from the parent's
        /// template and start date.
        /// </summary>
        private string callaza_i_sSelectSablonaKV = "";
        /// <summary>
        /// Query 2 with "callaza_parameter" replaced by the single template row's U_CALLAZA_SAB
        /// value.
        /// </summary>
        private string callaza_i_sSelectSekcie = "";
        /// <summary>
        /// Query 3 after the constructor's replacements. "callaza_DatumOd" and "callazaProcName"
        /// are filled in during load; "callaza_Sekcia", "callaza_DatabazaSKUP" and "callaza_Akcia"
        /// are filled on a copy for each call, so this field keeps those three placeholders.
        /// </summary>
        private string callaza_i_sSelectExecDPHKV = "";
        /// <summary>
        /// Query 4, run once during load to fill the header items.
        /// </summary>
        private string callaza_i_sSelectLVNastavenia = "";

        /// <summary>
        /// Built from query 3 the same way as callaza_i_sSelectExecDPHKV, but during load its
        /// procedure name becomes "DPH_KV2" or "DPHCM_KV2".
        /// </summary>
        private string callaza_i_sSelectExecDPHKV_H = "";
        /// <summary>
        /// Built from query 30 with the same placeholder replacements; during load its procedure
        /// name becomes "DPH_KV" or "DPHCM_KV".
        /// </summary>
        private string callaza_i_sSelectExecDPHKV_H30 = "";

        /// <summary>
        /// Parent form, set only when the parent's full type name matches. When it is null, every
        /// parent-derived placeholder in the queries stays unreplaced and the header items are not
        /// copied.
        /// </summary>
        CALLAZA_FDDPH21 callaza_i_clsFDDPH21;
        #endregion

        #region "Construktor & Destruktor"

        /// <summary>
        /// The order of steps matters: parent settings are read first because the form number,
        /// timestamp and start date go into the query placeholders, then the template query runs,
        /// then the section query, then the procedure query texts are built.
        /// </summary>
        public CALLAZA_FDKVDPH21(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Must run before any Replace below; otherwise form number, timestamp and dates would
            // still hold their defaults of 0 and "".
            CALLAZA_m_SettingParentForms();

            // The number selects which query is read from the form's SQL source file.
            callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);

            if (callaza_i_clsFDDPH21 != null)
            {
                // "callaza_parameter" is replaced by the parent's template code.
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                // The start date is converted from SAP date format to SQL format using the company
                // connection before it goes into the query.
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
            }

            // Runs the template query. Its row count decides below whether sections can be read at
            // all.
            callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);

            // The section query runs only when exactly one template row exists. Otherwise
            // callaza_i_dtSekcie stays null.
            if (callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
                // The section list is read once and reused by every later loop over sections.
                callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            // Query 3 holds the procedure call that fills, and on close is called again for, each
            // section.
            callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            // priprava selectu
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Timestamp and form number from the parent. Without a parent they become "" and "0".
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // parametre
            if (callaza_i_clsFDDPH21 != null)
            {
                // Parent template, rounding flag as "Y" or "N", and the parent's value for
                // "callaza_PrepocetFC".
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // select s nastaveniami entergrpu
            callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);

            // select na preverenie h30
            callaza_i_sSelectExecDPHKV_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
            // priprava selectu
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Same placeholder replacements as for the main procedure query, applied to a second
            // copy of query 3.
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // parametre
            if (callaza_i_clsFDDPH21 != null)
            {
                // Parent-dependent placeholders of the second copy, skipped when there is no
                // parent.
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // select na preverenie h30
            callaza_i_sSelectExecDPHKV_H30 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 30);
            // priprava selectu
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Same replacements for query 30.
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // parametre
            if (callaza_i_clsFDDPH21 != null)
            {
                // Parent-dependent placeholders of query 30, skipped when there is no parent.
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // The only unit codes accepted in the unit columns of sections A.2 and C.1.
            callaza_i_alPovoleneMerneJednotky.Add("t");
            // The list holds four codes; A.2 and C.1 unit columns are checked against it in
            // CALLAZA_m_KontrolaHodnot.
            callaza_i_alPovoleneMerneJednotky.Add("kg");
            callaza_i_alPovoleneMerneJednotky.Add("m");
            callaza_i_alPovoleneMerneJednotky.Add("ks");
        }

        /// <summary>
        /// Copies run parameters from the parent form. Any other parent type, or no parent, leaves
        /// the fields at their defaults and callaza_i_clsFDDPH21 null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                // The parent is matched by its full type name string instead of an is or as check.
                string callaza_type = base.CALLAZA_p_ParentObject.GetType().FullName;

                if (callaza_type == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21")
                {
                    // The cast cannot fail here because the type name was just compared.
                    callaza_i_clsFDDPH21 = (CALLAZA_FDDPH21)(base.CALLAZA_p_ParentObject);
                    // Form number and timestamp are substituted into the procedure queries and
                    // passed to the document list print.
                    callaza_i_iFormNumber = callaza_i_clsFDDPH21.CALLAZA_p_FormNumber;
                    callaza_i_sCasovaZnacka = callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka;

                    // Dates, the value for "callaza_PrepocetFC" and the template are copied so
                    // later calls do not need to read the parent again.
                    callaza_i_sDatumOd = callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
                    callaza_i_sPrepocetCM = callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
                    callaza_i_sTemplateDPH = callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH;

                    // "0" is appended to action "2" for a supplementary statement, which gives
                    // action "20".
                    callaza_i_sAkcia2 = (callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV == true ? "0" : "");
                }
            }
        }

        #endregion

        #region "Properties"

        /// <summary>
        /// Add-on supplied to the constructor.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Read through the add-on on every access instead of being cached on the form.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Value of item CALLAZA_ECN, which load copies from the parent. It is passed to the
        /// document list print.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Joins four item values as EUL, space, ECUL, comma, space, EPSC, space, EMES. For example
        /// "A", "1", "2", "B" give "A 1, 2 B".
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                // Empty items still leave their separators, so four empty values give "  ,  ".
                return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
                     + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        #endregion

        #region "Methods"

        #region "CALLAZA_Form base methods"

        /// <summary>
        /// Custom setup runs before the base handler. If CALLAZA_m_LoadForm throws, the base
        /// handler is not reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// After close, the procedure is called with action "3" and an empty section for this
        /// company database. When group VAT is on, it is also called for the group database.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The first call uses this company's database name under group VAT and an empty value
            // otherwise.
            string callaza_select = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", (callaza_i_bSkupinovaDPH == true ? CALLAZA_p_SboCompany.CompanyDB : ""));

            callaza_select = callaza_select.Replace("callaza_Sekcia", "");

            // The returned table is not read; only the execution of the procedure call matters
            // here.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_select.Replace("callaza_Akcia", "3"));

            if (callaza_i_bSkupinovaDPH == true)
            {
                // Second call for the group database taken from the parent during load.
                callaza_select = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                callaza_select = callaza_select.Replace("callaza_Sekcia", "");
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_select.Replace("callaza_Akcia", "3"));
            }

            // Runs after both calls, so the procedure calls happen before any base close handling.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Switches the visible pane for folder items and opens help for help buttons before the
        /// press is processed.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    // Folder items map to panes 1 to 9. Grids record their pane in
                    // callaza_i_htGrids, and the import recalculation assumes the section order
                    // matches panes 2 to 9.
                    case "CALLAZA_FUVOD": CALLAZA_p_SboForm.PaneLevel = 1; break;
                    case "CALLAZA_FA1": CALLAZA_p_SboForm.PaneLevel = 2; break;
                    case "CALLAZA_FA2": CALLAZA_p_SboForm.PaneLevel = 3; break;
                    case "CALLAZA_FB1": CALLAZA_p_SboForm.PaneLevel = 4; break;
                    case "CALLAZA_FB2": CALLAZA_p_SboForm.PaneLevel = 5; break;
                    case "CALLAZA_FB3": CALLAZA_p_SboForm.PaneLevel = 6; break;
                    case "CALLAZA_FC1": CALLAZA_p_SboForm.PaneLevel = 7; break;
                    case "CALLAZA_FC2": CALLAZA_p_SboForm.PaneLevel = 8; break;
                    case "CALLAZA_FD": CALLAZA_p_SboForm.PaneLevel = 9; break;

                }

                // IndexOf matches "CALLAZA_BH" anywhere in the UID, so any item with that text in
                // its UID opens help keyed by its own UID.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
                }
            }
            catch (Exception callaza_error)
            {
                // Errors are shown rather than rethrown, so a failed pane switch does not stop the
                // event.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_error.Message);
            }
            finally
            {
                // The base call sits in finally so that BubbleEvent, an out parameter, is assigned
                // on every path, including after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs the button actions after the press has completed.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML": 
                    // The export thread starts only when the check returns true. An exception from
                    // the check propagates out of this handler and the base call below is not
                    // reached.
                    if (CALLAZA_m_KontrolaHodnot())
                        CALLAZA_m_SaveToXML();
                    break;
                // Print, import and VAT check each run directly on a button press, without the
                // pre-export check.
                case "CALLAZA_BZD": CALLAZA_m_PrintZoznamDokladov(); break;
                case "CALLAZA_BNXML": CALLAZA_m_LoadFromXML(); break;
                case "CALLAZA_BOIC": CALLAZA_m_OverenieICDPH(); break;
            }
            // Reached only when the selected action does not throw.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Closing is blocked while an XML save or load thread is running. A running VAT check is
        /// only told to stop, by clearing its flag, and the close goes ahead.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts as allowed; only a running export or import turns it off.
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThreadSaveToXML == true || callaza_i_bThreadLoadFromXML == true)
                {
                    // The base close handler is skipped, so the form stays open until the thread
                    // clears its flag.
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH == true)
                {
                    // Cancels the VAT check. The check thread then skips its final unfreeze and
                    // button reset.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch { }

            if (BubbleEvent == true)
            {
                // Only an allowed close reaches the base handler, which sets BubbleEvent again.
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Defaults to letting the click through.
            BubbleEvent = true;

            // Menu clicks raised with form UID "1300" are stopped here.
            if (pVal.FormUID == "1300")
            {
                // With BubbleEvent false the base handler is not called.
                BubbleEvent = false;
            }

            if (BubbleEvent == true)
            {
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Captures the value a total cell holds before it is edited.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G") == true)
            {
                // Reset on every grid focus, so a column that does not feed a total never passes a
                // stale value to the recalculation. For grid "CALLAZA_GA1" and column "2" the
                // lookup key is "CALLAZA_EA12".
                callaza_i_dOldValue = 0;

                // The grid UID prefix "CALLAZA_G" is swapped for the total prefix "CALLAZA_E" and
                // the column UID is appended. This matches the keys stored in
                // callaza_i_htItemsCelkom during load.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // Records the cell value before editing when the column feeds a section total.
                    // VALIDATE_BeforeActionFALSE needs it to apply the delta. The cell must hold a
                    // numeric string or double.Parse throws.
                    callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
                }
            }

            // The base handler runs for every focus event, grid or not.
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Marks edits to total columns and refuses empty values in date columns.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Allowed unless a date column is empty.
            BubbleEvent = true;

            // Reset on every validate so that the after-action handler only recalculates for the
            // column just validated.
            callaza_i_bGridColCelkom = false;

            if (pVal.ItemUID.StartsWith("CALLAZA_G") == true)
            {
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // Read by the validate-after handler for the same cell.
                    callaza_i_bGridColCelkom = true;
                }
                else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()) == true)
                {
                    // A date column whose cell is empty (GetValue returns null) blocks the edit
                    // and shows a message. The value then stays as it was.
                    if (CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                    {
                        // A refused validate leaves callaza_i_bGridColCelkom false, so no
                        // recalculation follows.
                        BubbleEvent = false;
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName
                                                                                                   , "CALLAZA_m_VALIDATE_BeforeActionTRUE_01")
                                                       , 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }

            if (BubbleEvent == true)
            {
                // Skipped when the edit was refused.
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Applies the change of one cell to its section total.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G") == true)
            {
                if (callaza_i_bGridColCelkom == true)
                {
                    // The total is recalculated only when the value actually changed and was
                    // accepted. Otherwise the stored old value would be subtracted for nothing.
                    if (pVal.ItemChanged == true && pVal.ActionSuccess == true)
                    {
                        // The pane level is passed but has no effect because a grid code is given.
                        // The edited row and the value captured on focus select delta mode in the
                        // recalculation.
                        CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID
                                                                               , pVal.Row, callaza_i_dOldValue);
                        // Cleared after use so the next edit starts from 0 unless focus captures a
                        // new value.
                        callaza_i_dOldValue = 0;
                    }
                }
            }

            // Runs for every validate, including cells that do not feed a total.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion
        #region "CALLAZA_Form event methods"

        /// <summary>
        /// Builds the grids from the section list. Each section is filled by the procedure with
        /// action "2". For a supplementary statement the action is "20", because callaza_i_sAkcia2
        /// is "0". If any section fails to load, the form is closed in finally.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // Any false value here makes the finally block close the form.
            bool callaza_bIsOK = true;

            try
            {
                // All six toolbar icon switches are turned off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The form opens on pane 1; the folder buttons switch panes later.
                base.CALLAZA_p_SboForm.PaneLevel = 1;

                // Created here because CALLAZA_m_InitItems restores this progress bar before each
                // VAT check.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Header items are filled from the settings query before the template checks.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);
                // The section table is only filled when the template query returned exactly one
                // row; otherwise the form is closed without reading the template.
                if (callaza_i_dtSekcie == null)
                {
                    callaza_bIsOK = false;
                    // The message shows how many template rows were found, which explains why no
                    // section list exists.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + callaza_i_dtSablonaKV.Rows.Count.ToString()
                                                               , 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    // The finally block still runs and closes the form because callaza_bIsOK is
                    // false.
                    return;
                }
                // Template code and template name from the single template row.
                CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();
                Grid callaza_sboGrid = null;
                string callaza_sTableName = "";
                // Starts true, so without a parent the XML export button stays enabled.
                bool callaza_bSkupinovaDPH = true;
                if (callaza_i_clsFDDPH21 != null)
                {
                    // Header values are copied item by item from the parent form; an item missing
                    // on either form makes the indexer fail and loading stops in the outer catch.
                    CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                    // The group database name is stored for the close handler and the group combo.
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
                    CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
                    // Compared below with the local currency to choose between the two procedure
                    // families.
                    callaza_sTableName = callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony;
                    // The parent's rounding flag is stored in a variable named for group VAT. When
                    // it is false, the XML export button is disabled.
                    callaza_bSkupinovaDPH = callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie;
                }


                // Read from the item copied just above, so without a parent it depends on the
                // settings query.
                callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false);

                // The start date placeholder is filled here rather than in the constructor, for
                // all three procedure queries.
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

                // When the parent's template name equals the local currency, the DPH_KV procedures
                // are used and group VAT options may show. Otherwise the DPHCM_KV procedures are
                // used and the group controls are hidden.
                if (callaza_sTableName == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
                    callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPH_KV");
                    if (callaza_i_bSkupinovaDPH == true)
                    {
                        // The combo lists this company's database first and the group database
                        // second, and is then set to position 0.
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_ByDescription);
                    }
                    else
                    {
                        // The group checkbox is hidden only when no group database is configured;
                        // the label and combo are hidden either way.
                        if (callaza_i_sDatabazaSKUP == "")
                        {
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }

                        CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
                    callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPHCM_KV");

                    // These three group controls are always hidden for the DPHCM_KV procedures.
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                // Directories are copied once here and used by the export thread.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (callaza_bSkupinovaDPH == false)
                {
                    // Export stays disabled until the VAT check re-enables it under the same rule
                    // in its finally block.
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                string callaza_sData = "";
                string callaza_sDataColName = "";
                Item callaza_Item = null;

                string callaza_sSelect = "";
                string callaza_sColUID = "";
                string callaza_sPrefixItemGrid = "";

                GridColumn callaza_sboColumn = null;
                BoFieldsType callaza_colType = BoFieldsType.ft_AlphaNumeric;

                string callaza_sUID = "";

                // One pass per section builds a grid; the first failing section ends the loop.
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    callaza_sData = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_sDataColName = callaza_sData.Replace(".", "");

                    // For section "B.3.1" this gives section "B.3.1", an empty database and action
                    // "2", or "20" for a supplementary statement.
                    callaza_sSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_Sekcia", callaza_sData);
                    callaza_sSelect = callaza_sSelect.Replace("callaza_DatabazaSKUP", "");
                    callaza_sSelect = callaza_sSelect.Replace("callaza_Akcia", ("2" + callaza_i_sAkcia2));

                    //custom mapovanie
                    // ak bude chГЅbaЕҐ vyhodГ­ chybu ako je prvГЅ parameter callaza_A1  
                    callaza_Item = CALLAZA_p_SboForm.Items.Item(("CALLAZA_G" + callaza_sDataColName));
                    // A grid item must exist for every section, or Items.Item throws and loading
                    // stops. The pane number is kept so totals can be found by pane.
                    callaza_i_htGrids.Add(callaza_sDataColName, callaza_Item.FromPane);

                    // The grid control behind the item, which receives the DataTable below.
                    callaza_sboGrid = (Grid)(callaza_Item.Specific);

                    // The DataTable is named by the grid code, and every later lookup by grid code
                    // relies on that name.
                    CALLAZA_p_SboForm.DataSources.DataTables.Add((callaza_sDataColName));

                    try
                    {
                        // The grid's columns follow the result columns of the procedure, so column
                        // UIDs such as "1", "2" or "UZ" come from the procedure output.
                        CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sDataColName).ExecuteQuery(callaza_sSelect);
                        callaza_sboGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sDataColName);

                        // A first row whose last column reads "null" stands for an empty result.
                        // It is removed so it is not shown or summed.
                        if (callaza_sboGrid.DataTable.GetValue(callaza_sboGrid.Columns.Count - 1, 0).ToString() == "null")
                        {
                            // Only row 0 is removed, so a result with more rows keeps the rest.
                            callaza_sboGrid.DataTable.Rows.Remove(0);
                        }

                        // The inner try means a failing column is skipped silently and the
                        // remaining columns are still set up.
                        for (int j = 0; j < callaza_sboGrid.Columns.Count; j++)
                        {
                            try
                            {
                                callaza_sboColumn = callaza_sboGrid.Columns.Item(j);
                                // The column UID decides the label lookup, total registration and
                                // date tracking below.
                                callaza_sColUID = callaza_sboColumn.UniqueID;

                                // Column widths are copied from header label items: "CALLAZA_RP…"
                                // for P, "CALLAZA_RUZ…" for UZ and "CALLAZA_R" + grid + column for
                                // the rest. Section D.2 has its own labels. A column with no
                                // matching label is hidden.
                                if (callaza_sColUID == "P")
                                {
                                    if (callaza_sData != "D.2")
                                    {
                                        callaza_sPrefixItemGrid = "CALLAZA_RP";
                                    }
                                    else
                                    {
                                        // Section D.2 reads its P and UZ widths from separate
                                        // label items.
                                        callaza_sPrefixItemGrid = "CALLAZA_RPD2";
                                    }
                                }
                                else if (callaza_sColUID == "UZ")
                                {
                                    if (callaza_sData != "D.2")
                                    {
                                        callaza_sPrefixItemGrid = "CALLAZA_RUZ";
                                    }
                                    else
                                    {
                                        callaza_sPrefixItemGrid = "CALLAZA_RUZD2";
                                    }

                                    // UZ becomes a link of object type 30 except in B.3.1, D.1 and
                                    // D.2.
                                    if (callaza_sData != "B.3.1" && callaza_sData != "D.1" && callaza_sData != "D.2")
                                    {
                                        ((EditTextColumn)callaza_sboColumn).LinkedObjectType = "30";
                                    }
                                }
                                else
                                {
                                    // For grid "A1" and column "2" the label item is
                                    // "CALLAZA_RA12".
                                    callaza_sPrefixItemGrid = ("CALLAZA_R" + callaza_sDataColName + callaza_sColUID);

                                    try
                                    {
                                        // Only columns that have a matching total edit item are
                                        // registered as totals. The key is the item UID and the
                                        // value is the grid code.
                                        if (CALLAZA_p_Items.CALLAZA_m_Contains(("CALLAZA_E" + callaza_sDataColName + callaza_sColUID)))
                                        {
                                            // The item's UniqueID equals the UID just checked, so
                                            // it is used as the hashtable key.
                                            callaza_sUID = CALLAZA_p_SboForm.Items.Item(("CALLAZA_E" + callaza_sDataColName + callaza_sColUID)).UniqueID;
                                            // Hashtable.Add throws on a duplicate key; the empty
                                            // catch then leaves the first entry in place.
                                            callaza_i_htItemsCelkom.Add(callaza_sUID, callaza_sDataColName);
                                        }
                                    }
                                    catch { }
                                }

                                // The DB and UZDB columns are shown only under group VAT.
                                if (callaza_sColUID != "DB" && callaza_sColUID != "UZDB")
                                {
                                    try
                                    {
                                        // The width is one pixel less than the label's. If the
                                        // label item does not exist, Items.Item throws and the
                                        // column is hidden instead.
                                        callaza_sboColumn.Width = CALLAZA_p_SboForm.Items.Item(callaza_sPrefixItemGrid).Width - 1;
                                    }
                                    catch
                                    {
                                        callaza_sboColumn.Visible = false;
                                    }
                                }
                                else
                                {
                                    // DB and UZDB are not matched to labels and keep their width.
                                    if (callaza_i_bSkupinovaDPH == false)
                                    {
                                        callaza_sboColumn.Visible = false;
                                    }
                                }

                                // The DataTable column type decides alignment and whether the
                                // column is tracked as a date.
                                callaza_colType = callaza_sboGrid.DataTable.Columns.Item(callaza_sColUID).Type;

                                if (callaza_colType != BoFieldsType.ft_NotDefined
                                 && callaza_colType != BoFieldsType.ft_AlphaNumeric
                                 && callaza_colType != BoFieldsType.ft_Text
                                 && callaza_colType != BoFieldsType.ft_Date)
                                {
                                    // Any type other than undefined, alphanumeric, text or date,
                                    // such as numeric types, is right-aligned.
                                    callaza_sboColumn.RightJustified = true;
                                }

                                if (callaza_colType == BoFieldsType.ft_Date)
                                {
                                    // Makes the validate handler refuse empty values in this
                                    // column.
                                    callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_sDataColName + callaza_sColUID);
                                }
                            }
                            catch { }
                        }

                        // An empty grid name sums the grids on the same pane, with the column UID
                        // empty, so it recomputes each total item of those grids.
                        CALLAZA_m_PrepocetCelkom(callaza_Item.FromPane.ToString(), callaza_sDataColName, "", -1, 0);
                    }
                    catch (Exception callaza_error)
                    {
                        // The message names the failing step; break stops loading further sections
                        // and the finally block closes the form.
                        callaza_bIsOK = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_error.Message
                                                                   , 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        break;
                    }
                }

                if (callaza_i_clsFDDPH21 != null)
                {
                    // Read after the grids are built; it also keeps "KOpr" in the export schema.
                    callaza_i_bDodatocnyKV = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV;
                }

                if (callaza_i_bDodatocnyKV == true)
                {
                    // For a supplementary statement these three options cannot be changed.
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
                }
            }
            catch (Exception callaza_error)
            {
                // The exception is rethrown with the method name; finally still closes the form if
                // a section failed earlier.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_error.Message);
            }
            finally
            {
                if (callaza_bIsOK == false)
                {
                    this.CALLAZA_p_SboForm.Close();
                }
            }
        }

        #endregion

        #region "XML methods"

        /// <summary>
        /// Starts the export on a new STA thread and returns at once; the pre-export check already
        /// ran on the calling thread.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                Thread callaza_procThread = null;
                callaza_procThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                // The apartment state must be set before Start.
                callaza_procThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_procThread.Start();
            }
            catch (Exception callaza_error)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_error.Message);
            }
        }

        /// <summary>
        /// Runs on its own STA thread. While callaza_i_bThreadSaveToXML is set, the form cannot
        /// close. The schema file path is built from the schema directory, namespace prefix,
        /// template code and extension.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // The status text is set before the busy flag, so a close in that short window is
                // not yet blocked.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                // Blocks closing until finally clears it.
                callaza_i_bThreadSaveToXML = true;

                DataSet callaza_dsData = new DataSet();
                // The report class gets the business object for its database access.
                CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                // Set before generation so the XML is written with the chosen encoding name.
                callaza_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string callaza_sDPHSablona = "";
                string callaza_sDruhVykazu = "";

                callaza_sDruhVykazu = "";

                // The template name from the form selects the schema file and is also passed to
                // the generator.
                callaza_sDPHSablona = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // The schema only defines the DataSet's tables and columns; rows are filled by the
                // generator from this form.
                callaza_dsData.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_sDPHSablona + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // The "KOpr" column is dropped from every schema table unless this is a
                // supplementary statement. The export then has no such element.
                if (callaza_i_bDodatocnyKV == false)
                {
                    foreach (System.Data.DataTable callaza_dtLoop in callaza_dsData.Tables)
                    {
                        if (callaza_dtLoop.Columns.Contains("KOpr") == true)
                        {
                            callaza_dtLoop.Columns.Remove("KOpr");
                        }
                    }
                }

                // The form itself is passed so the generator can read values from it, along with
                // template, template and output directories and the schema DataSet.
                callaza_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_sDPHSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_dsData, null, false, callaza_sDruhVykazu, false, 1);

                // The finally block still runs after this return and clears the busy flag.
                return;
            }
            catch (Exception callaza_error)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_error.Message
                                               , 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared on every exit path so closing is allowed again.
                callaza_i_bThreadSaveToXML = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion

        #region Prepocet celkov

        /// <summary>
        /// Recomputes section total items from grid data. An empty grid name selects every grid on
        /// the given pane. An empty column UID selects every total item of each grid. A row of -1
        /// sums all rows; a row of 0 or more applies a delta for that single cell. Returns false
        /// after showing the error if any step throws, for example a cell that does not parse as
        /// double.
        /// </summary>
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            // Stays true unless a step throws.
            bool callaza_bIsOK = true;

            try
            {
                // Grid codes selected for this call.
                ArrayList callaza_alGrids = new ArrayList();
                // callaza_alItems is created once, outside the grid loop. When several grids are
                // processed, items from earlier grids stay in the list and are summed again for
                // each later grid.
                ArrayList callaza_alItems = new ArrayList();

                // Grid values in callaza_i_htGrids are pane numbers (Item.FromPane). They are
                // compared as strings, so the pane level must be passed as its ToString() form.
                if (string.IsNullOrEmpty(callaza_a_sGrid) == true)
                {
                    foreach (DictionaryEntry callaza_deLoop in callaza_i_htGrids)
                    {
                        // For example, with grids A1 and A2 on pane 2 and B1 on pane 4, pane "2"
                        // selects A1 and A2.
                        if (callaza_deLoop.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_alGrids.Add(callaza_deLoop.Key);
                        }
                    }
                }
                else
                {
                    callaza_alGrids.Add(callaza_a_sGrid);
                }

                string callaza_sGrid = "";
                double callaza_dGridValue = 0;
                double callaza_dItemValue = 0;
                string callaza_sCol = "";
                foreach (object callaza_oLoop in callaza_alGrids)
                {
                    callaza_sGrid = callaza_oLoop.ToString();

                    // Looked up by grid code, which is the DataTable name given at load.
                    SAPbouiCOM.DataTable callaza_sboData = CALLAZA_p_SboForm.DataSources.DataTables.Item((callaza_sGrid));

                    if (string.IsNullOrEmpty(callaza_a_sColUID) == true)
                    {
                        foreach (DictionaryEntry callaza_deLoop in callaza_i_htItemsCelkom)
                        {
                            if (callaza_deLoop.Value.ToString() == callaza_sGrid)
                            {
                                callaza_alItems.Add(callaza_deLoop.Key);
                            }
                        }
                    }
                    else
                    {
                        // With a column UID only one item is built, for example grid "A1" and
                        // column "3" give "CALLAZA_EA13".
                        callaza_alItems.Add("CALLAZA_E" + callaza_sGrid + callaza_a_sColUID);
                    }

                    foreach (object callaza_oInnerLoop in callaza_alItems)
                    {
                        // Each item starts its grid sum from 0.
                        callaza_dGridValue = 0;

                        if (string.IsNullOrEmpty(callaza_a_sColUID) == false)
                        {
                            // In delta mode the current total is the starting point.
                            callaza_dItemValue = base.CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_oInnerLoop.ToString()].CALLAZA_p_ValueConverted);
                        }
                        else
                        {
                            callaza_dItemValue = 0;
                        }

                        // The item UID is the source of the column, not the column UID argument.
                        callaza_sCol = callaza_oInnerLoop.ToString();
                        // Only the last character of the total item's UID is used as the grid
                        // column UID. This assumes total columns have single-character UIDs. For
                        // example, "CALLAZA_EA12" reads column "2" of grid "A1". A column UID of
                        // two or more characters would be read wrongly.
                        callaza_sCol = callaza_sCol[callaza_sCol.Length - 1].ToString();

                        if (callaza_a_iRow > -1)
                        {
                            // The edited cell must hold a numeric string or double.Parse throws
                            // and the total is not changed.
                            callaza_dGridValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_oLoop.ToString()).GetValue(callaza_sCol, callaza_a_iRow).ToString());
                            // Incremental update of a total after one cell edit: new total = total
                            // - old cell value + new cell value. For example, a total of 100 with
                            // a cell changed from 10 to 25 gives 100 - 10 + 25 = 115. This relies
                            // on callaza_i_dOldValue having been captured in the GOT_FOCUS
                            // handler.
                            callaza_dItemValue = callaza_dItemValue - callaza_a_dOldValue + callaza_dGridValue;
                            
                            // The total is written back as text through the converted value.
                            CALLAZA_p_Items[callaza_oInnerLoop.ToString()].CALLAZA_p_ValueConverted = callaza_dItemValue.ToString();

                            // ak mГЎme sprГЎvny vГЅsledok tak by sme rГЎtaЕҐ uЕѕ nemali
                            break;
                        }
                        else
                        {
                            // Full recompute for each total item. The value starts at 0 because
                            // the column UID is empty in this mode, so the existing item value is
                            // not carried over.
                            for (int callaza_iRowLoop = 0; callaza_iRowLoop < callaza_sboData.Rows.Count; callaza_iRowLoop++)
                            {
                                // For example cells 10, 20.5 and 4 give a total of 34.5; an empty
                                // table gives 0.
                                callaza_dGridValue = double.Parse(callaza_sboData.GetValue(callaza_sCol, callaza_iRowLoop).ToString());
                                callaza_dItemValue += callaza_dGridValue;
                            }

                            // Written after the row loop, so an exception on any row leaves the
                            // item unchanged.
                            CALLAZA_p_Items[callaza_oInnerLoop.ToString()].CALLAZA_p_ValueConverted = callaza_dItemValue.ToString();
                        }
                    }
                }
            }
            catch (Exception callaza_error)
            {
                // Errors are shown here instead of rethrown, so the load loop continues to the
                // next section.
                callaza_bIsOK = false;
                CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + callaza_error.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            return callaza_bIsOK;
        }
        #endregion

        #region "Kontrola gridu"

        /// <summary>
        /// Checks the header fields and each grid row before XML export. All problems go into a
        /// text file in the reports directory, one line per faulty row plus one line for the
        /// header. Returns true when there are no errors. It also returns true when the user
        /// chooses to continue anyway, except when a mandatory column "3" value was missing in
        /// sections A.1, A.2, B.1 or B.2; that case always blocks the export.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            // Becomes false when any error is found and true again only if the user accepts the
            // errors.
            bool callaza_bIsOK = true;

            try
            {
                // Status text shown while the check runs.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21")
                                                                   , BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
                // zoznam  
                SAPbouiCOM.DataTable callaza_dtGrid = null;
                Item callaza_Item = null;
                string callaza_sSekcia = "";
                string callaza_sGrid = "";
                string callaza_sData = "";
                string callaza_sPoradie = "";
                DateTime callaza_dtDatum;

                ArrayList callaza_alChyby = new ArrayList();
                string callaza_sChyba = "";
                string callaza_sOdd = "";

                string callaza_sErrMsg = "";

                string callaza_sOutputFile = "";

                bool callaza_bIsError = false;
                int callaza_iErrCount = 0;

                bool callaza_bMerne = false;

                // The error list file is named after the form in the reports directory;
                // CALLAZA_m_SetPath adds the "txt" extension.
                callaza_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + base.CALLAZA_p_FormName;
                callaza_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");

                // Header fields EIC, ECN, ESTAT and EMES must not be empty.
                callaza_sData = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                // Header checks keep adding to a single message separated by ", ". Together they
                // count as one error entry.
                if (callaza_sData == "")
                {
                    callaza_bIsError = true;
                    callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_sOdd = ", ";
                }

                callaza_sData = CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (callaza_sData == "")
                {
                    callaza_bIsError = true;
                    callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    callaza_sOdd = ", ";
                }

                callaza_sData = CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (callaza_sData == "")
                {
                    callaza_bIsError = true;
                    callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    callaza_sOdd = ", ";
                }
                callaza_sData = CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (callaza_sData == "")
                {
                    callaza_bIsError = true;
                    callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    callaza_sOdd = ", ";
                }
                // All header faults together add one entry and count once.
                if (callaza_bIsError == true)
                {
                    callaza_iErrCount++;
                    callaza_alChyby.Add(callaza_sErrMsg);
                }

                // Every section is checked, using the same grid code naming as the load.
                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    // loop sekciГ­
                    callaza_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    callaza_sGrid = callaza_sSekcia.Replace(".", "");
                    // Items.Item throws for a section whose grid item is missing, which ends the
                    // check through the outer catch.
                    callaza_Item = CALLAZA_p_SboForm.Items.Item(("CALLAZA_G" + callaza_sGrid));
                    callaza_dtGrid = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sGrid);

                    callaza_sData = "";
                    // One pass per grid row; flags and messages are reset so each faulty row
                    // yields its own entry.
                    for (int j = 0; j < callaza_dtGrid.Rows.Count; j++)
                    {
                        // loop ЕЎtГЈvorcov k sekcii
                        callaza_bIsError = false;
                        callaza_sChyba = "";
                        callaza_sErrMsg = "";
                        callaza_sOdd = "";

                        // The column checks that apply depend on the section code. Column "1"
                        // holds the VAT number that the online check also reads. Column "2" must
                        // be non-empty and contain no spaces. The unit column ("8" in A.2, "10" in
                        // C.1) may be empty, but if filled it must be one of t, kg, m or ks.
                        if (callaza_sSekcia == "A.2" || callaza_sSekcia == "B.2" || callaza_sSekcia == "B.3.2")
                        {
                            // Column "1" must be filled in A.2, B.2 and B.3.2.
                            callaza_sData = callaza_dtGrid.GetValue("1", j).ToString();
                            if (callaza_sData == "")
                            {
                                callaza_bIsError = true;
                                callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_sOdd = ", ";
                            }
                        }
                        if (callaza_sSekcia == "A.1" || callaza_sSekcia == "A.2" || callaza_sSekcia == "B.1" || callaza_sSekcia == "B.2" || callaza_sSekcia == "C.1" || callaza_sSekcia == "C.2")
                        {
                            // Column "2" is checked in A.1, A.2, B.1, B.2, C.1 and C.2; empty and
                            // contains-space are separate messages.
                            callaza_sData = callaza_dtGrid.GetValue("2", j).ToString();
                            if (callaza_sData == "")
                            {
                                callaza_bIsError = true;
                                callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                callaza_sOdd = ", ";
                            }
                            else if (callaza_sData.IndexOf(" ") > -1)
                            {
                                callaza_bIsError = true;
                                callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                callaza_sOdd = ", ";
                            }
                        }
                        if (callaza_sSekcia == "A.1" || callaza_sSekcia == "A.2" || callaza_sSekcia == "B.1" || callaza_sSekcia == "B.2")
                        {
                            // In these sections a null or empty column "3" sets callaza_bMerne.
                            // That flag later forbids continuing the export past the errors.
                            if(callaza_dtGrid.GetValue("3", j) != null)
                            {
                                // A null value and an empty string are both treated as missing.
                                callaza_sData = (callaza_dtGrid.GetValue("3", j).ToString());
                                if (callaza_sData == "")
                                {
                                    callaza_bMerne = true;
                                    callaza_bIsError = true;
                                    callaza_sErrMsg += (callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11"));
                                    callaza_sOdd = ", ";
                                }
                            }
                            else
                            {
                                callaza_bMerne = true;
                                callaza_bIsError = true;
                                callaza_sErrMsg += (callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11"));
                                callaza_sOdd = ", ";
                            }
                            
                        }
                        if (callaza_sSekcia == "C.1" || callaza_sSekcia == "C.2")
                        {
                            // Here GetValue is called without a null check, unlike the branch
                            // above.
                            callaza_sData = callaza_dtGrid.GetValue("3", j).ToString();
                            if (callaza_sData == "")
                            {
                                callaza_bIsError = true;
                                callaza_sErrMsg += (callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12"));
                                callaza_sOdd = ", ";
                            }
                            else if (callaza_sData.IndexOf(" ") > -1)
                            {
                                callaza_bIsError = true;
                                callaza_sErrMsg += (callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13"));
                                callaza_sOdd = ", ";
                            }
                        }
                        if (callaza_sSekcia == "A.2" || callaza_sSekcia == "C.1")
                        {
                            // A.2 reads column "8", C.1 reads column "10"; the same number is put
                            // into the message as %par1%.
                            callaza_sPoradie = (callaza_sSekcia == "A.2" ? "8" : "10");

                            callaza_sData = (callaza_dtGrid.GetValue(callaza_sPoradie, j).ToString());
                            // Empty passes; any other value must equal one of the allowed codes
                            // exactly.
                            if (callaza_sData != "" && !callaza_i_alPovoleneMerneJednotky.Contains(callaza_sData))
                            {
                                callaza_bIsError = true;
                                callaza_sErrMsg += callaza_sOdd + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", callaza_sPoradie);
                                callaza_sOdd = ", ";
                            }
                        }

                        if (callaza_bIsError == true)
                        {
                            // The document column UZ is read for the error line of every faulty
                            // row.
                            callaza_sData = (callaza_dtGrid.GetValue("UZ", j).ToString());
                            // An entry starts with the section code and the UZ value, for example
                            // "…A.1, UZ=123".
                            callaza_sChyba = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_sSekcia + ", UZ=" + callaza_sData;
                            switch (callaza_sSekcia)
                            {
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                    // A.1, A.2, B.1 and B.2 add columns "1", "2" and a formatted
                                    // column "3" to the entry.
                                    callaza_sData = (callaza_dtGrid.GetValue("1", j).ToString());
                                    callaza_sChyba += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sData;
                                    callaza_sData = (callaza_dtGrid.GetValue("2", j).ToString());
                                    callaza_sChyba += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_sData;
                                    callaza_sData = "";
                                    if(callaza_dtGrid.GetValue("3", j) != null)
                                    {
                                        callaza_sData = (callaza_dtGrid.GetValue("3", j).ToString());
                                        // "0" is treated like an empty value and left unformatted.
                                        // Any other value must convert to DateTime, or the whole
                                        // check throws.
                                        if(callaza_sData != "" && callaza_sData != "0")
                                        {
                                            // Convert.ToDateTime parses with the current culture,
                                            // so the text must match that culture's date format.
                                            callaza_dtDatum = Convert.ToDateTime(callaza_sData);
                                            // The date is shown as day.month.year, for example
                                            // 05.03.2021.
                                            callaza_sData = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_dtDatum, "dd.MM.yyyy");
                                        }
                                    }
                                    
                                    callaza_sChyba += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_sData;
                                    break;
                                case "C.1":
                                case "C.2":
                                    // C.1 and C.2 add columns "1" and "2" only.
                                    callaza_sData = (callaza_dtGrid.GetValue("1", j).ToString());
                                    callaza_sChyba += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sData;
                                    callaza_sData = (callaza_dtGrid.GetValue("2", j).ToString());
                                    callaza_sChyba += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_sData;
                                    break;
                                case "B.3.2":
                                    // B.3.2 adds only column "1".
                                    callaza_sData = (callaza_dtGrid.GetValue("1", j).ToString());
                                    callaza_sChyba += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sData;
                                    break;
                            }

                            // The entry ends with a separator message and the row's joined error
                            // messages.
                            callaza_iErrCount++;
                            // One line in the file per faulty row.
                            callaza_alChyby.Add(callaza_sChyba + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_sErrMsg);
                        }
                    }
                }

                // Any header or row error ends in one of the branches below.
                if (callaza_iErrCount > 0)
                {
                    callaza_bIsOK = false;

                    // If the reports directory is missing, only a message is shown. The error list
                    // is not written, but the errors still count.
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath) == false)
                    {
                        // Without the reports directory no file is written, and the message names
                        // that directory.
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        callaza_i_sErrMsg += "\r\n";
                        callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
                    }
                    else
                    {
                        // The file is overwritten with the current list.
                        CALLAZA_m_ZapisDoSuboruChybne(callaza_sOutputFile, ref callaza_alChyby);

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputFile);
                        // Answer 1 means yes, and the list is opened in notepad.exe.
                        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            try
                            {
                                // A failure to start the editor is ignored.
                                System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_sOutputFile + "\"");
                            }
                            catch { }
                        }
                    }

                    // Errors of the callaza_bMerne kind block the export outright. Otherwise the
                    // user may choose to export despite the listed errors.
                    if(callaza_bMerne == true)
                    {
                        // Only a message is shown, and callaza_bIsOK stays false.
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"),
                                                                    1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                    else if (CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"),
                                                                    2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        // Continuing despite the errors lets the export start.
                        callaza_bIsOK = true;
                    }
                }
            }
            catch (Exception callaza_error)
            {
                // The exception is rethrown with the method name.
                callaza_bIsOK = false;
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_error.Message);
            }

            return callaza_bIsOK;
        }

        /// <summary>
        /// Overwrites the file, writing one error entry per line. The writer is always closed, even
        /// when a write fails.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ref ArrayList callaza_a_alChybne)
        {
            // Stays null if the constructor fails, so finally closes nothing.
            StreamWriter callaza_objStreamWriter = null;

            try
            {
                // This StreamWriter constructor overwrites an existing file and writes UTF-8.
                callaza_objStreamWriter = new StreamWriter(callaza_a_sOutputFile);

                string callaza_sLine = "";
                for (int i = 0; i < callaza_a_alChybne.Count; i++ )
                {
                    // Each entry is written as its ToString text on its own line.
                    callaza_sLine = callaza_a_alChybne[i].ToString();
                    callaza_objStreamWriter.WriteLine(callaza_sLine);
                }
            }
            catch (Exception callaza_error)
            {
                // Rethrown with the method name; the writer is still closed in finally.
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_error.Message);
            }
            finally
            {
                if (callaza_objStreamWriter != null)
                    callaza_objStreamWriter.Close();
            }
        }
        #endregion

        #region "Tlac zoznamu dokladov"

        /// <summary>
        /// Prints the list of documents behind the statement with the values shown on the form and
        /// the run parameters from the parent.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // Status text shown until the finally block clears it.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02")
                                                                  , BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_clsTlac = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                // The template code from the form and the template from the parent are passed
                // separately.
                callaza_clsTlac.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_clsTlac.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
                callaza_clsTlac.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_clsTlac.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // The country of the template is passed as the fixed code "SK".
                callaza_clsTlac.CALLAZA_p_StatSablony = "SK";
                callaza_clsTlac.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_clsTlac.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                // Passes the same action suffix as the load, so a supplementary statement prints
                // with it too.
                callaza_clsTlac.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;
                // The value of CALLAZA_ODPR is passed as the report kind.
                callaza_clsTlac.CALLAZA_p_DruhVykazu = CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;

                // The currency "EUR" and the selected group database are passed as fixed
                // arguments. When the combo is hidden, its value is whatever it already holds.
                callaza_clsTlac.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);


            }
            catch (Exception callaza_error)
            {
                // The error is rethrown with the method name.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_error.Message);
            }
            finally
            {
                // The status bar is cleared whether printing succeeded or not.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }

        }
        #endregion

        #region "XML protocol"

        /// <summary>
        /// Freezes the form and starts the import on a new STA thread that unfreezes it when done.
        /// </summary>
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // The freeze happens on the calling thread before the thread is started.
                CALLAZA_p_SboForm.Freeze(true);
                Thread callaza_procThread = null;
                callaza_procThread = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadFromXML));
                callaza_procThread.SetApartmentState(System.Threading.ApartmentState.STA);
                callaza_procThread.Start();
            }
            catch (Exception callaza_error)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + callaza_error.Message);
            }
        }

        /// <summary>
        /// Runs on a background STA thread so the file dialog can open. The form was frozen by the
        /// caller, and the finally block always unfreezes it. While callaza_i_bThreadLoadFromXML is
        /// set, the form cannot be closed.
        /// </summary>
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            // Configured output directory, which may be empty.
            string callaza_xmlFile = string.Empty;
            // Chosen file; it stays empty when the dialog is not shown or nothing is chosen.
            string callaza_sFile = string.Empty;
            try
            {
                // Blocks closing until finally clears it.
                callaza_i_bThreadLoadFromXML = true;
                // The configured output directory decides where the dialog opens.
                callaza_xmlFile = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // An empty configured output directory falls back to the add-on's reports
                // directory. A configured directory that does not exist only shows a message;
                // callaza_sFile stays empty and nothing is loaded.
                if (callaza_xmlFile.Equals(string.Empty))
                {
                    // The dialog opens in the reports directory with a default ".xml" name and an
                    // xml filter.
                    callaza_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    // Is written dir
                    if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_xmlFile))
                    {
                        // Dir true
                        callaza_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_xmlFile + "\\",
                            CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        //Dir not exist
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // %par1% becomes the missing directory's path.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_xmlFile), 1, "", "", "");
                    }
                }

                // Only a chosen file leads to loading and recalculation.
                if (callaza_sFile.Equals(string.Empty) == false)
                {
                    // Status text shown during the import.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                    // A new report object is created for each import.
                    CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The last argument names the root or version of the statement XML expected by
                    // the loader.
                    callaza_clsVykazy.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_sFile, "kv_dph_2021");

                    // Each section's totals are fully recomputed from its grid after the import.
                    for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        // The pane level passed here is the section index + 2. This assumes the
                        // sections come back in the same order as panes 2..9 in ITEM_PRESSED. If
                        // the section query's ordering differs, totals are recalculated against
                        // the wrong pane. Because a grid name is given, the pane value is not used
                        // to select grids here.
                        CALLAZA_m_PrepocetCelkom((i + 2).ToString(), callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }

                    // Imported rows may hold different VAT numbers, so colours left from an
                    // earlier check are reset to black.
                    CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception callaza_error)
            {
                // Runs on a worker thread, so the error is shown in a message box.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + callaza_error.Message
                                                           , 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared first so closing is allowed again.
                callaza_i_bThreadLoadFromXML = false;
                // Undoes the freeze made by the caller before the thread started.
                CALLAZA_p_SboForm.Freeze(false);
                // The status bar is cleared on every exit path.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
            }
        }
        #endregion

        #region "Overenie IC DPH"

        /// <summary>
        /// Asks for confirmation, resets the progress items and starts the check on a new STA
        /// thread.
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                // %par1% becomes a line break in the question.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2
                                                              , CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // Must run before the thread, because the thread writes to the status item
                    // that this method binds.
                    CALLAZA_m_InitItems();

                    Thread callaza_procThread = null;
                    callaza_procThread = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_procThread.SetApartmentState(System.Threading.ApartmentState.STA);
                    // Start returns at once; the thread sets its own running flag.
                    callaza_procThread.Start();
                }
            }
            catch (Exception callaza_error)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_error.Message);
            }
        }

        /// <summary>
        /// Background check of partner VAT numbers taken from column "1" of the sections that
        /// contain them. It has four stages: collect the unique unchecked numbers, check each one
        /// online with progress events, colour each cell by result, then report. The action buttons
        /// stay disabled while it runs.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before anything else so that a close from this point on cancels the run.
            callaza_i_bThreadOverenieICDPH = true;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04")
                                                                   , BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);

                // Check, import and export are disabled while the check runs.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                // vstup
                long callaza_lPocet = 0;
                // Counts processed numbers for the progress events.
                long callaza_lPorCislo = 0;

                    // Numbers to send to the service, without duplicates and without ones already
                    // cached as valid.
                    ArrayList callaza_alDruhe = new ArrayList();

                    // Zoznam IC DPH pre kontrolu
                    SAPbouiCOM.DataTable callaza_dtGrid = null;
                    string callaza_sSekcia = "";
                    string callaza_sGrid = "";
                    string callaza_sData = "";

                    // Numbers the service reported as invalid, plus numbers of two characters or
                    // fewer.
                    ArrayList callaza_alNeplatne = new ArrayList();
                    // Numbers the service could not check, recognised by a non-empty error
                    // message.
                    ArrayList callaza_alNeoverene = new ArrayList();

                    // Result file in the reports directory named after the form with "_ICDPH_";
                    // CALLAZA_m_SetPath adds the "txt" extension.
                    string callaza_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
                    // The file is written only if the user asks for it at the end.
                    callaza_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");

                    // First pass: collects numbers from column "1" of the sections that hold them.
                    for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        // Closing the form clears callaza_i_bThreadOverenieICDPH, which is the
                        // cancellation signal. Every loop here checks it and stops early.
                        if (callaza_i_bThreadOverenieICDPH == false)
                        {
                            break;
                        }

                        callaza_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                        switch (callaza_sSekcia)
                        {
                            case "A.1":
                            case "A.2":
                            case "B.1":
                            case "B.2":
                            case "C.1":
                            case "C.2":
                            case "B.3.2":
                                // The grid code is the section code without dots, as at load.
                                callaza_sGrid = callaza_sSekcia.Replace(".", "");
                                if (callaza_i_bThreadOverenieICDPH == false)
                                {
                                    break;
                                }
                                // The same DataTable the grid shows, read by grid code.
                                callaza_dtGrid = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sGrid);

                                callaza_sData = "";
                                // Reads every row of column "1".
                                for (int j = 0; j < callaza_dtGrid.Rows.Count; j++)
                                {
                                    // loop ЕЎtГЈvorcov k sekcii
                                    callaza_sData = callaza_dtGrid.GetValue("1", j).ToString();
                                    if (callaza_sData != "")
                                    {
                                        // Numbers cached as valid by an earlier run are not sent
                                        // again.
                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sData) == false)
                                        {
                                            // callaza_alDruhe removes duplicates across all
                                            // sections, so each number is checked only once.
                                            if (callaza_alDruhe.Contains(callaza_sData) == false)
                                            {
                                                // Numbers beginning with "EU" are neither sent for
                                                // checking nor listed. The colouring pass gives them
                                                // their own colour.
                                                if (callaza_sData.StartsWith("EU"))
                                                {
                                                    continue;
                                                }
                                                else
                                                {
                                                    callaza_alDruhe.Add(callaza_sData);
                                                }
                                            }
                                        }
                                    }
                                }

                                break;
                        }
                    }

                    // Overenie IC DPH
                    CALLAZA.Base.VatService.CALLAZA_VatService callaza_clsVatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
                    // Country prefix part of the current number.
                    string callaza_sIC_DPH = "";
                    // Remaining part of the current number after the prefix.
                    string callaza_sIC_DPHPaLineId = "";
                    // Total used for the progress bar maximum.
                    callaza_lPocet = callaza_alDruhe.Count;

                    // The progress message needs callaza_i_sboEPS, which CALLAZA_m_InitItems bound
                    // before the thread started.
                    CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));

                    // Attached for this run and detached in finally, so each raise updates the
                    // progress bar once.
                    this.callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                    // Second pass: checks each collected number once.
                    foreach (object callaza_oLoop in callaza_alDruhe)
                    {
                        if (callaza_i_bThreadOverenieICDPH == false)
                        {
                            break;
                        }

                        // A VAT number is split into a two-letter country prefix and the rest. For
                        // example, "SK1234567890" is checked as "SK" plus "1234567890". Numbers of
                        // two characters or fewer are never sent to the service and count as
                        // invalid.
                        if (callaza_oLoop.ToString().Length > 2)
                        {
                            // For "SK1234567890" this gives "SK".
                            callaza_sIC_DPH = callaza_oLoop.ToString().Substring(0, 2);
                            // For "SK1234567890" this gives "1234567890".
                            callaza_sIC_DPHPaLineId = callaza_oLoop.ToString().Substring(2, callaza_oLoop.ToString().Length - 2);

                            // The service signals failure in two ways. A non-empty error message
                            // means the number could not be verified and goes to the unverified
                            // list. An empty message means the service answered that the number is
                            // invalid.
                            if (callaza_clsVatService.m_CheckVatService(callaza_sIC_DPH, callaza_sIC_DPHPaLineId, out callaza_i_sErrMsg) == true)
                            {
                                // Valid numbers are cached on the add-on. Later checks and the
                                // colouring pass skip them.
                                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_oLoop);
                            }
                            else
                            {
                                if (callaza_i_sErrMsg != "")
                                {
                                    // Unverified numbers get their own colour and their own
                                    // section in the result file.
                                    callaza_alNeoverene.Add(callaza_oLoop);
                                }
                                else
                                {
                                    callaza_alNeplatne.Add(callaza_oLoop);
                                }
                            }
                        }
                        else
                        {
                            // These short numbers are listed as invalid without a service call.
                            callaza_alNeplatne.Add(callaza_oLoop);
                        }

                        // For three numbers the progress events carry (3,1), (3,2) and (3,3).
                        callaza_lPorCislo++;
                        CALLAZA_InsertingEventArgs callaza_InsertingEventArgs = new CALLAZA_InsertingEventArgs(callaza_lPocet, callaza_lPorCislo);
                        // Raised once per number, whatever the result.
                        CALLAZA_m_OnInserting(callaza_InsertingEventArgs);
                    }

                    // OznaДЌenie platnГЅch/neplatnГЅch IДЊ DPH
                    bool callaza_bNeplatne = false;
                    // These three flags record which kinds of result appear in the grids and
                    // select the closing message.
                    bool callaza_bNeoverene = false;
                    bool callaza_bPlatne = false;

                    // The form is frozen while cells are coloured. It is unfrozen in the finally
                    // block, but only when the run was not cancelled.
                    if (callaza_i_bThreadOverenieICDPH == true)
                    {
                        // Skipped after a cancel, and the finally block also skips the unfreeze in
                        // that case.
                        CALLAZA_p_SboForm.Freeze(true);
                    }

                    // Third pass: colours column "1" of every non-empty row in the same sections.
                    for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                    {
                        if (callaza_i_bThreadOverenieICDPH == false)
                        {
                            break;
                        }

                        callaza_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                        switch (callaza_sSekcia)
                        {
                            case "A.1":
                            case "A.2":
                            case "B.1":
                            case "B.2":
                            case "C.1":
                            case "C.2":
                            case "B.3.2":
                                callaza_sGrid = callaza_sSekcia.Replace(".", "");
                                // The grid item is needed for cell colours, the DataTable for
                                // values.
                                Grid callaza_Grid = (Grid)CALLAZA_p_SboForm.Items.Item(("CALLAZA_G" + callaza_sGrid)).Specific;
                                callaza_dtGrid = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sGrid);

                                callaza_sData = "";
                                // Set for each row before it is applied to the cell.
                                int callaza_iRGB = 0;

                                for (int j = 0; j < callaza_dtGrid.Rows.Count; j++)
                                {
                                    callaza_sData = (callaza_dtGrid.GetValue("1", j).ToString());
                                    if (callaza_sData != "")
                                    {
                                        if (callaza_i_bThreadOverenieICDPH == false)
                                        {
                                            break;
                                        }

                                        // Cached valid numbers, including ones from earlier runs,
                                        // are shown in black.
                                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sData))
                                        {
                                            callaza_bPlatne = true;
                                            // OR-ing the three components of black gives 0, which
                                            // is the colour value passed as black.
                                            callaza_iRGB = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;

                                            // SetCellFontColor is given j + 1 for a zero-based
                                            // DataTable row j. The column index 1 refers to the
                                            // VAT number column.
                                            callaza_Grid.CommonSetting.SetCellFontColor((j + 1), 1, callaza_iRGB);
                                        }
                                        else if (callaza_sData.StartsWith("EU"))
                                        {
                                            // Numbers with the "EU" prefix get their own fixed
                                            // colour value and do not affect any flag.
                                            callaza_iRGB = (16711680);
                                            
                                            callaza_Grid.CommonSetting.SetCellFontColor((j + 1), 1, callaza_iRGB);
                                        }
                                        else if (callaza_alNeoverene.Contains(callaza_sData))
                                        {
                                            callaza_bNeoverene = true;
                                            // Numbers the service could not check get another
                                            // fixed colour value.
                                            callaza_iRGB = 886527;
                                           
                                            callaza_Grid.CommonSetting.SetCellFontColor((j + 1), 1, callaza_iRGB);
                                        }
                                        else
                                        {
                                            // Anything else counts as invalid, including short
                                            // numbers and numbers the service rejected.
                                            callaza_bNeplatne = true;
                                            // OR-ing the components of red (255, 0, 0) gives 255,
                                            // which is the value used for invalid numbers.
                                            callaza_iRGB = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
                                            
                                            callaza_Grid.CommonSetting.SetCellFontColor((j + 1), 1, callaza_iRGB);
                                        }
                                    }
                                }

                                break;
                        }
                    }

                    // Success is reported only when every number shown was valid and the run was
                    // not cancelled. If the run was cancelled, no summary is shown.
                    if (callaza_bNeplatne == false && callaza_bPlatne == true && callaza_i_bThreadOverenieICDPH == true && callaza_bNeoverene == false)
                    {
                        // Three outcomes follow: success when only valid numbers were seen, an
                        // error prompt when any invalid or unverified number appeared, and an
                        // empty-list message otherwise, for example when only "EU" numbers or no
                        // numbers were found.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    else if ((callaza_bNeplatne == true || callaza_bNeoverene == true) && callaza_i_bThreadOverenieICDPH == true)
                    {
                        // zobrazenГ­ chybovГ©ho logu
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                        // %par3% is filled only when invalid numbers exist; otherwise it is
                        // removed.
                        if(callaza_bNeplatne == true)
                        {
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                        }
                        else
                        {
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                        }
                        // %par4% is filled only when unverified numbers exist; otherwise it is
                        // removed.
                        if(callaza_bNeoverene == true)
                        {
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                        }
                        else
                        {
                            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                        }
                        // %par1% becomes a line break and %par2% the result file path.
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_sOutputFile);
                        // Answer 1 writes the result file and opens it in notepad.exe.
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2
                                                                       , CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            // zГЎpis do sГєboru
                            CALLAZA_m_ZapisDoSuboruICDPH(callaza_sOutputFile, ref callaza_alNeplatne, ref callaza_alNeoverene);

                            try
                            {
                                // A failure to start the editor is ignored.
                                System.Diagnostics.Process.Start("notepad.exe", ("\"" + callaza_sOutputFile + "\""));
                            }
                            catch { }
                        }
                    }
                    else if (callaza_i_bThreadOverenieICDPH == true)
                    {
                        // prГЎzdny zoznam
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }

            }
            catch (Exception callaza_error)
            {
                // After a cancel the error is not shown, because the form is closing.
                if (callaza_i_bThreadOverenieICDPH == true)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_error.Message
                                                               , 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                }
            }
            finally
            {
                // The form is unfrozen and the buttons re-enabled only when the run finished by
                // itself. When the form close cleared the flag, this step is skipped.
                if (callaza_i_bThreadOverenieICDPH == true)
                {
                    // Undoes the freeze from the colouring pass.
                    CALLAZA_p_SboForm.Freeze(false);
                    // Cleared here because the run ended by itself and was not cancelled.
                    callaza_i_bThreadOverenieICDPH = false;
                    // Check and import buttons are enabled again.
                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // Export is enabled without a parent or when the parent's rounding flag is
                    // true, the same rule the load applies.
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = (callaza_i_clsFDDPH21 == null || callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie);
                }
                // The status bar is cleared in every case.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_None);
                // The progress handler is detached whatever the outcome, so a later run does not
                // attach a second copy.
                this.callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// Sets the VAT number cells of the same sections back to black without any service call.
        /// </summary>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                // This list is created but not filled.
                ArrayList callaza_alChyby = new ArrayList();

                // Zoznam IC DPH pre kontrolu
                SAPbouiCOM.DataTable callaza_dtGrid = null;
                string callaza_sSekcia = "";
                string callaza_sGrid = "";
                string callaza_sData = "";

                for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
                {
                    callaza_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                    switch (callaza_sSekcia)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            callaza_sGrid = callaza_sSekcia.Replace(".", "");
                            // The grid control is needed to change cell colours.
                            Grid callaza_Grid = (Grid)CALLAZA_p_SboForm.Items.Item(("CALLAZA_G" + callaza_sGrid)).Specific;
                            callaza_dtGrid = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sGrid);

                            callaza_sData = "";
                            int callaza_iRGB = 0;

                            // Only rows with a non-empty column "1" are recoloured, matching the
                            // colouring pass of the check.
                            for (int j = 0; j < callaza_dtGrid.Rows.Count; j++)
                            {
                                callaza_sData = (callaza_dtGrid.GetValue("1", j).ToString());
                                if (callaza_sData != "")
                                {
                                    // Black's components OR to 0, the same value the check uses
                                    // for valid numbers.
                                    callaza_iRGB = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;

                                    // Row j + 1 and column 1, the same cell addressing as the
                                    // check.
                                    callaza_Grid.CommonSetting.SetCellFontColor((j + 1), 1, callaza_iRGB);
                                }
                            }

                            break;
                    }
                }
            }
            catch (Exception callaza_error)
            {
                // Rethrown with the method name; the import thread shows it in its message box.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + callaza_error.Message);
            }
        }

        /// <summary>
        /// Binds the status item, clears it, restores the progress bar and empties the CALLAZA_EPB
        /// item before a VAT check.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                // Binds the field that CALLAZA_m_ProgressMessage writes to.
                this.callaza_i_sboEPS = (SAPbouiCOM.EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                this.callaza_i_sboEPS.String = "";

                // Needs the progress bar created during load.
                this.callaza_i_clsProgressBar.CALLAZA_m_Restore();

                // The item value is cleared through the business helper.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");

            }
            catch (Exception callaza_error)
            {
                // Rethrows the same exception object unchanged.
                throw callaza_error;
            }
        }

        /// <summary>
        /// Progress handler raised once per checked VAT number. It copies the total and current
        /// counts into the form's progress bar. A GC.Collect runs after every refresh, so this runs
        /// on every step of the check loop.
        /// </summary>
        void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // Runs on the check thread each time the progress event is raised.
            try
            {
                // The maximum and the current value come from the event arguments, for example 3
                // and 2 for the second of three numbers.
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                this.callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;

                // Refresh redraws the bar from the two values just set.
                this.callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception callaza_error)
            {
                // Rethrows the same exception object unchanged.
                throw callaza_error;
            }
            finally
            {
                // Only the local parameter is cleared; the caller's reference is unaffected.
                sender = null;
                // A full garbage collection runs after every progress update.
                GC.Collect();
            }
        }

        /// <summary>
        /// Writes a text into the status item bound by CALLAZA_m_InitItems.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // callaza_i_sboEPS is null until CALLAZA_m_InitItems has run.
            this.callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Overwrites the file with invalid numbers first and unverified ones second. Each group
        /// gets a heading line only when it is non-empty.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruICDPH(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            // Stays null if the constructor fails, so finally closes nothing.
            StreamWriter callaza_objStreamWriter = null;

            try
            {
                // This StreamWriter constructor overwrites an existing file and writes UTF-8.
                callaza_objStreamWriter = new StreamWriter(callaza_a_sOutputFile);

                string callaza_sLine = "";
                // Heading for the invalid group, written only when that group has entries.
                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_sLine = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_objStreamWriter.WriteLine(callaza_sLine);
                }
                for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                {
                    // Each number is written as its ToString text on its own line.
                    callaza_sLine = callaza_a_alNeplatne[i].ToString();
                    callaza_objStreamWriter.WriteLine(callaza_sLine);
                }
                // Heading for the unverified group, written only when that group has entries.
                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_sLine = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_objStreamWriter.WriteLine(callaza_sLine);
                }
                for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                {
                    // Unverified numbers follow after all invalid ones.
                    callaza_sLine = callaza_a_alNeoverene[i].ToString();
                    callaza_objStreamWriter.WriteLine(callaza_sLine);
                }
            }
            catch (Exception callaza_error)
            {
                // Rethrown with the method name; the writer is still closed in finally.
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + callaza_error.Message);
            }
            finally
            {
                if (callaza_objStreamWriter != null)
                    callaza_objStreamWriter.Close();
            }
        }
        #endregion
        #endregion

        #region "Events"

        /// <summary>
        /// Raised once per checked VAT number with the total and current count.
        /// </summary>
        public event callaza_InsertingEventHandler callaza_Inserting;

        /// <summary>
        /// Invokes the progress event with this form as sender.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // Without a subscriber nothing happens, so the check also runs without a progress bar.
            if (this.callaza_Inserting != null)
                this.callaza_Inserting(this, callaza_EventArgs);
        }
        #endregion
    }
}
