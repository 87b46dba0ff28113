/*
 * Builds a multi-section form from a parent CALLAZA_FDDPHCZ25 form. The constructor copies the
 * parent's values and prepares query texts that still hold placeholders. CALLAZA_m_LoadForm then
 * fills one grid per section row and registers which grid columns have totals. Grid edits pass
 * from GOT_FOCUS (old value) through both VALIDATE handlers into CALLAZA_m_PrepocetCelkom, which
 * updates column totals and the summed targets in callaza_i_aVzorceC. Buttons run a value check
 * followed by a threaded export, a threaded import, a document list print, and a threaded number
 * check that colours grid cells. Shared flags for the worker threads decide whether the form may
 * close.
 */
using System;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using SAPbouiCOM;
using Form = SAPbouiCOM.Form;

using CALLAZA.Base;
using CALLAZA.Base.Scripts;
using CALLAZA.Base.VatService;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDKHDPHCZ25 : CALLAZA_Form
	{
		/// <summary>
		/// Raised by CALLAZA_m_OnInserting with the total count and the current count after each
		/// number is checked. CALLAZA_m_ThreadOverenieICDPH attaches CALLAZA_m_OnOverenieICDPH for
		/// one run and detaches it in finally. Between runs the event normally has no handler, so
		/// raising it then does nothing.
		/// </summary>
		public event callaza_InsertingEventHandler callaza_Inserting;

		/// <summary>
		/// Runs the base constructor, resets the working fields, copies the parent's values and
		/// then prepares every query text this form uses. The order matters:
		/// CALLAZA_m_SettingParentForms must run before the placeholder replacements, because they
		/// read callaza_i_sCasovaZnacka, callaza_i_iFormNumber, callaza_i_bZaokruhlovanie and
		/// callaza_i_clsFDDPHCZ25, which that method sets. Only the template query and the section
		/// query run here. The other queries are kept as text for later methods.
		/// </summary>
		public CALLAZA_FDKHDPHCZ25(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sCasovaZnacka = "";
            // The export thread passes this value as CALLAZA_p_Encoding to CALLAZA_Vykazy before
            // it generates the output.
            callaza_i_sTypVystupu = "UTF8";
            // Maps each grid UID (the section name without dots, so A.1 becomes A1) to the pane it
            // sits on. CALLAZA_m_LoadForm fills it. CALLAZA_m_PrepocetCelkom uses it to find the
            // grids of a pane when it is called without a grid name.
            callaza_i_htGrids = new Hashtable();
            // Maps each total item UID (CALLAZA_E + grid UID + column UID) to its grid UID. Only
            // columns listed here get totals: GOT_FOCUS and VALIDATE test for the key before they
            // touch a total, and the full recalculation walks the entries that belong to one grid.
            callaza_i_htItemsCelkom = new Hashtable();
            // Holds CALLAZA_G + grid UID + column UID for every date-typed grid column, so that
            // CALLAZA_m_VALIDATE_BeforeActionTRUE can refuse an empty date cell.
            callaza_i_alGridDateColumns = new ArrayList();

            // Each row is a (target item, source item) pair read by CALLAZA_m_PrepocetCelkom. A
            // target receives the sum of the sources in its run of consecutive rows; for example,
            // the first two rows give CALLAZA_EH1Z = CALLAZA_EA45 + CALLAZA_EA51. The 19 rows hold
            // 8 targets with 2, 4, 2, 4, 1, 1, 2 and 3 sources. A new source for an existing
            // target must be placed next to that target's other rows.
            callaza_i_aVzorceC = new string[,] { { "CALLAZA_EH1Z", "CALLAZA_EA45" }, { "CALLAZA_EH1Z", "CALLAZA_EA51" }, { "CALLAZA_EH2Z", "CALLAZA_EA47" }, { "CALLAZA_EH2Z", "CALLAZA_EA49" }, { "CALLAZA_EH2Z", "CALLAZA_EA53" }, { "CALLAZA_EH2Z", "CALLAZA_EA55" }, { "CALLAZA_EH40Z", "CALLAZA_EB25" }, { "CALLAZA_EH40Z", "CALLAZA_EB31" }, { "CALLAZA_EH41Z", "CALLAZA_EB27" }, { "CALLAZA_EH41Z", "CALLAZA_EB29" }, { "CALLAZA_EH41Z", "CALLAZA_EB33" }, { "CALLAZA_EH41Z", "CALLAZA_EB35" }, { "CALLAZA_EH25Z", "CALLAZA_EA15" }, { "CALLAZA_EH10Z", "CALLAZA_EB15" }, { "CALLAZA_EH11Z", "CALLAZA_EB17" }, { "CALLAZA_EH11Z", "CALLAZA_EB19" }, { "CALLAZA_EH3_13", "CALLAZA_EA25" }, { "CALLAZA_EH3_13", "CALLAZA_EA27" }, { "CALLAZA_EH3_13", "CALLAZA_EA29" } };

            // These stay empty when the parent is not CALLAZA_FDDPHCZ25, because
            // CALLAZA_m_SettingParentForms then copies nothing into them.
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sTemplateDPH = "";
            callaza_i_sSelectSablonaKH = "";
            callaza_i_sSelectSekcie = "";
            callaza_i_sSelectExecDPHKH = "";
            callaza_i_sSelectLVNastavenia = "";
            callaza_i_sSelectKonstanty = "";
            callaza_i_sSelectPopisy = "";
            callaza_i_sSelectExecDPHKH_H = "";

            // Must be set before the first query below, because CALLAZA_p_AddOn returns this field
            // and CALLAZA_p_Bussiness is reached through it.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Copies the parent's values into fields. The placeholder replacements below read
            // those fields, so this call has to come first.
            CALLAZA_m_SettingParentForms();

            // Reads the template query text from the XML source by its enum index. It then fills
            // callaza_parameter with the parent's CALLAZA_p_TemplateDPH.
            callaza_i_sSelectSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)EnumSelectSqlSource.SqlSablonaKH);
            callaza_i_sSelectSablonaKH = callaza_i_sSelectSablonaKH.Replace("callaza_parameter", callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH);

            // CALLAZA_m_LoadForm later reads U_CALLAZA_SAB and U_CALLAZA_KSAB from row 0 of this
            // table.
            callaza_i_dtSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKH);

            // Sections are loaded only when exactly one template row is found. With no row or
            // several rows, callaza_i_dtSekcie is not assigned here and no section query runs.
            if (callaza_i_dtSablonaKH.Rows.Count == 1)
            {
                callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)EnumSelectSqlSource.SqlSekcie);
                // The section query is keyed by the template's U_CALLAZA_SAB. Its Sekcia column
                // (for example A.1) names each section. With the dot removed, that name gives the
                // grid UID used in item names and in data table names.
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString());

                callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            // Prepares the main execution query. Most placeholders are filled now from parent
            // values. callazaProcName is filled in CALLAZA_m_LoadForm, and callaza_Sekcia and
            // callaza_Akcia are filled at each use, so callers copy this text before making the
            // last replacements.
            callaza_i_sSelectExecDPHKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)EnumSelectSqlSource.SqlExecDPHKH);
            callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH);
            callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // The rounding setting is passed to the query as Y or N.
            callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie ? "Y" : "N");
            callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM);

            // A second copy of the same XML query. It differs from the first only in the rounding
            // source below and in the procedure name set in CALLAZA_m_LoadForm (DPH_KH2 or
            // DPHCM_KH2). The grids are filled from this copy, while the close handler uses the
            // first one.
            callaza_i_sSelectExecDPHKH_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)EnumSelectSqlSource.SqlExecDPHKH);
            callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH);
            callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            // The rounding flag here comes from the parent directly, while
            // callaza_i_sSelectExecDPHKH uses the copy taken in CALLAZA_m_SettingParentForms.
            callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPHCZ25.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
            callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM);

            // Used unchanged by CALLAZA_m_LoadForm to set item values from a record.
            callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)EnumSelectSqlSource.SqlLVNastavenia);

            // The export thread runs this query again on every export, so changes to the constants
            // are picked up without reopening the form.
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)EnumSelectSqlSource.SqlKonstanty);

            callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, (int)EnumSelectSqlSource.SqlPopisy);
            // Only the message language is filled in. CALLAZA_m_LoadForm runs the query once and
            // uses the result to caption grid columns.
            callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
        }

        /// <summary>
        /// Copies the parent's values into fields once, at construction. The parent is recognised
        /// by comparing its full type name as text, so only that exact type matches. Later changes
        /// on the parent are not seen through these fields, although some code reads
        /// callaza_i_clsFDDPHCZ25 directly.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ25")
            {
                callaza_i_clsFDDPHCZ25 = (CALLAZA_FDDPHCZ25)CALLAZA_p_ParentObject;
                callaza_i_iFormNumber = callaza_i_clsFDDPHCZ25.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = callaza_i_clsFDDPHCZ25.CALLAZA_p_CasovaZnacka;
                callaza_i_sDatumOd = callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = callaza_i_clsFDDPHCZ25.CALLAZA_p_DatumDo;
                callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ25.CALLAZA_p_PrepocetCM;
                callaza_i_sTemplateDPH = callaza_i_clsFDDPHCZ25.CALLAZA_p_TemplateDPH;
                callaza_i_bZaokruhlovanie = callaza_i_clsFDDPHCZ25.CALLAZA_p_Zaokruhlovanie;
            }
        }

        #region properties ...

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Every query of this form goes through the add-on's business object returned here.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }
        
        /// <summary>
        /// Read by CALLAZA_m_PrintZoznamDokladov. CALLAZA_ECN is copied from the parent in
        /// CALLAZA_m_LoadForm.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_Adresa
        {
            // Joins four item values in the pattern "A B, C D"; for example, items holding X, 5,
            // 100 and Y give "X 5, 100 Y". Empty items still leave their spaces and the comma in
            // place.
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }
        #endregion

        
        /// <summary>
        /// CALLAZA_m_LoadForm runs before the base load. If it throws, the base handler is not
        /// reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // On close the export query runs with action 3 and the result name is changed from _KH
            // to _KH3. The section placeholder is replaced by an empty string because no section
            // applies here.
            string callaza_lc_sSelect = callaza_i_sSelectExecDPHKH.Replace("callaza_Sekcia", "");
            callaza_lc_sSelect = callaza_lc_sSelect.Replace("_KH\"", "_KH3\"");
            // The returned table is not used; only the effect of running action 3 matters. If this
            // call throws, the base close handler below is not reached.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSelect.Replace("callaza_Akcia", "3"));

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Maps each folder button to its pane. CALLAZA_FUVOD shows pane 1, and the eight
                // section folders A1 to A5, B1, B2 and B3C show panes 2 to 9 in that order.
                // CALLAZA_m_ThreadLoadFromXML relies on the same order when it derives a pane from
                // a section index.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUVOD": CALLAZA_p_SboForm.PaneLevel = 1; break;
                    case "CALLAZA_FA1": CALLAZA_p_SboForm.PaneLevel = 2; break;
                    case "CALLAZA_FA2": CALLAZA_p_SboForm.PaneLevel = 3; break;
                    case "CALLAZA_FA3": CALLAZA_p_SboForm.PaneLevel = 4; break;
                    case "CALLAZA_FA4": CALLAZA_p_SboForm.PaneLevel = 5; break;
                    case "CALLAZA_FA5": CALLAZA_p_SboForm.PaneLevel = 6; break;
                    case "CALLAZA_FB1": CALLAZA_p_SboForm.PaneLevel = 7; break;
                    case "CALLAZA_FB2": CALLAZA_p_SboForm.PaneLevel = 8; break;
                    case "CALLAZA_FB3C": CALLAZA_p_SboForm.PaneLevel = 9; break;
                }

                // Any item whose UID contains CALLAZA_BH opens the help for that item.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
				{
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
				}
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box and not rethrown, so the base handler in
                // finally still sets BubbleEvent.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // The base handler runs in finally, so BubbleEvent is set even when the pane
                // switch or the help call throws.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs after the click has been handled. Export, import and the number check start
            // worker threads and return at once, so the base handler below runs while those
            // threads are still working. The document list print finishes before the base handler
            // runs.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                    {
                        // CALLAZA_ODPRR must be derived before the check and the export, because
                        // the export reads the form items.
                        CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");

                        // The export starts only if the check passes or the user agrees to
                        // continue despite errors.
                        if (!CALLAZA_m_KontrolaHodnot())
                            break;

                        CALLAZA_m_SaveToXML();
                        break;
                    }
                case "CALLAZA_BZD":
                    {
                        CALLAZA_m_PrintZoznamDokladov();
                        break;
                    }
                case "CALLAZA_BNXML":
                    {
                        CALLAZA_m_LoadFromXML();
                        break;
                    }
                case "CALLAZA_BOIC":
                    {
                        CALLAZA_m_OverenieICDPH();
                        break;
                    }
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// The close is allowed by default; only the flag checks below can block it.
			BubbleEvent = true;
			
            try
            {
                // Closing is blocked while an export or import thread still runs on this form. A
                // running EU VAT number check is only told to stop by clearing its flag; that
                // thread checks the flag and exits its loops.
                if (callaza_i_bThreadSaveToXML)
                    BubbleEvent = false;
                else if (callaza_i_bThreadLoadFromXML)
                    BubbleEvent = false;
                else if (callaza_i_bThreadOverenieICDPH)
                    callaza_i_bThreadOverenieICDPH = false;
            }
            catch { }

			if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            
            // Menu events coming from form 1300 are swallowed and not passed to the base handler.
            if (pVal.FormUID == "1300")
                BubbleEvent = false;

            if (BubbleEvent)
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // The old value is captured on focus so VALIDATE can adjust the total by the
                // difference. It stays 0 for columns that have no total item.
                callaza_i_dOldValue = 0;

                // The total item UID is the grid UID with G replaced by E, plus the column UID,
                // e.g. CALLAZA_GA1 with column 10 gives CALLAZA_EA110.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                    callaza_i_dOldValue = Double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // Reset on every validate so the after-event recalculates only when this before-event
            // saw a column that has a total.
            callaza_i_bGridColCelkom = false;

            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // Uses the same key as CALLAZA_m_GOT_FOCUS_BeforeActionFALSE; for example, grid
                // CALLAZA_GB1 and column 11 give CALLAZA_EB111. A column that has a total is not
                // checked for a missing date.
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    callaza_i_bGridColCelkom = true;
                }
                else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                {
                    // A date column left without a value blocks validation, so later code that
                    // reads grid dates does not get a null.
                    if (CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                    {
                        // Refusing the validation stops the event here. The user gets a message
                        // from the form's language table, stored under this method's name.
                        BubbleEvent = false;
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }

            if (BubbleEvent)
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Recalculates only when the value really changed and validation succeeded; otherwise
            // the old value captured on focus would be subtracted for nothing.
            if (pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
            {
                // The grid UID loses its CALLAZA_G prefix (CALLAZA_GA2 becomes A2), because data
                // tables and totals use the bare grid UID. The pane argument has no effect here,
                // since a grid is named explicitly.
                CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
                // Cleared after use so a later validate without a focus event does not subtract a
                // stale old value.
                callaza_i_dOldValue = 0;
            }
            
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region functions ...

        //************************************************************************************************************
        private void CALLAZA_m_LoadForm()
        {
            // Set to false only when a section fails inside the loop. That path shows a message,
            // and the finally block closes the form. Any other exception leaves it true, so the
            // form stays open and the exception is rethrown to the caller with the method name
            // prefixed.
            bool callaza_lc_bReturn = true;
            
            try
            {
                // Passes false for all six toolbar switches.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // The form opens on pane 1, the same pane that CALLAZA_FUVOD selects.
                CALLAZA_p_SboForm.PaneLevel = 1;
                // The progress bar drives item CALLAZA_EPB. CALLAZA_m_InitItems restores it, and
                // CALLAZA_m_OnOverenieICDPH updates it during the number check.
                callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Item values are first set from the settings record. Any item that is also copied
                // from the parent below ends up with the parent's value.
                CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

                // Assumes the template query returned exactly one row; if it returned none, this
                // throws and the outer catch rethrows.
                CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString();
                // CALLAZA_ESAB receives the template code. The export thread builds the schema
                // file name from it, and the import and the print pass it on.
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_KSAB"].ToString();

                // Header values are copied from the parent form. callaza_i_clsFDDPHCZ25 is set
                // only when the parent is CALLAZA_FDDPHCZ25, so any other parent fails here.
                CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                
                CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
				// Copies the converted value rather than the raw value, unlike the items around
				// it.
				CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
				CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value;

                // These seven line totals are copied one to one from the parent.
                CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value;
                double callaza_lc_dValue;
                // CALLAZA_ER3_13 holds the sum of lines 3, 4, 5, 6, 9, 12 and 13 from the parent,
                // e.g. 100 + 0 + 50 + 0 + 0 + 25 + 0 = 175. It is the starting value for the
                // CALLAZA_EH3_13 target.
                callaza_lc_dValue = CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER3Z"].CALLAZA_p_ValueConverted);
                callaza_lc_dValue = callaza_lc_dValue + CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER4Z"].CALLAZA_p_ValueConverted);
                callaza_lc_dValue = callaza_lc_dValue + CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER5Z"].CALLAZA_p_ValueConverted);
                callaza_lc_dValue = callaza_lc_dValue + CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER6Z"].CALLAZA_p_ValueConverted);
                callaza_lc_dValue = callaza_lc_dValue + CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER9Z"].CALLAZA_p_ValueConverted);
                callaza_lc_dValue = callaza_lc_dValue + CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER12Z"].CALLAZA_p_ValueConverted);
                callaza_lc_dValue = callaza_lc_dValue + CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ25.CALLAZA_p_Items["CALLAZA_ER13Z"].CALLAZA_p_ValueConverted);
                // The sum is stored through double.ToString, which uses the current culture's
                // decimal separator.
                CALLAZA_p_Items["CALLAZA_ER3_13"].CALLAZA_p_ValueConverted = callaza_lc_dValue.ToString();
                
                // Templates in local currency use the DPH_KH procedures; others use the DPHCM_KH
                // variants. The placeholder must still be present, so this replacement works only
                // on the first load.
                if (callaza_i_clsFDDPHCZ25.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPH_KH");
                    callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPH_KH2");
                }
                else
                {
                    callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPHCM_KH");
                    callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPHCM_KH2");
                }

                // Both directories are handed to the XML generator by the export thread. The
                // output directory is the same add-on path where the check writes its error files.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (callaza_i_clsFDDPHCZ25 != null)
                {
                    // Export stays disabled unless rounding is on.
                    if (!callaza_i_bZaokruhlovanie)
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                    string callaza_lc_sSekcia = "";
                    string callaza_lc_sGridUID = "";
                    SAPbouiCOM.Item callaza_lc_soItem = null;
                    SAPbouiCOM.Grid callaza_lc_soGrid = null;
                    string callaza_lc_sSelect = "";
                    string callaza_lc_sSelect_H = "";
                    string callaza_lc_sColumnUID = "";
                    SAPbouiCOM.BoFieldsType callaza_lc_boFieldType;

                    string callaza_lc_sItemUID = "";
                    // Loaded once for all sections and then filtered per column with
                    // DataTable.Select, so no query runs per column.
                    System.Data.DataTable callaza_lc_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);

                    // Each section row yields one grid on the form, found as CALLAZA_G plus the
                    // section name without dots.
                    for (int callaza_lv_Sekcie = 0; callaza_lv_Sekcie < callaza_i_dtSekcie.Rows.Count; callaza_lv_Sekcie++)
                    {
                        callaza_lc_sSekcia = callaza_i_dtSekcie.Rows[callaza_lv_Sekcie]["Sekcia"].ToString();
                        callaza_lc_sGridUID = callaza_lc_sSekcia.Replace(".", "");

                        // Action 2 fills the section's result table and action 21 reads it back.
                        // Each section gets its own name suffix, e.g. _KH2A1 for A.1, so sections
                        // do not overwrite each other.
                        callaza_lc_sSelect_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Akcia", "2");
                        callaza_lc_sSelect_H = callaza_lc_sSelect_H.Replace("callaza_Sekcia", callaza_lc_sSekcia);
                        callaza_lc_sSelect_H = callaza_lc_sSelect_H.Replace("_KH2\"", "_KH2" + callaza_lc_sGridUID + "\"");
                        // Both queries are built from the _H variant, which uses the parent's
                        // rounding flag.
                        callaza_lc_sSelect = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sekcia", callaza_lc_sSekcia);
                        callaza_lc_sSelect = callaza_lc_sSelect.Replace("callaza_Akcia", "21");
                        callaza_lc_sSelect = callaza_lc_sSelect.Replace("_KH2\"", "_KH2" + callaza_lc_sGridUID + "\"");

                        // This lookup sits outside the inner try, so any exception it raises goes
                        // to the outer catch and is rethrown instead of closing the form.
                        callaza_lc_soItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_sGridUID);
                        // Adding to callaza_i_htGrids and to the form data tables throws on a
                        // duplicate section. The form therefore supports one load per instance.
                        callaza_i_htGrids.Add(callaza_lc_sGridUID, callaza_lc_soItem.FromPane);
                        callaza_lc_soGrid = (SAPbouiCOM.Grid)callaza_lc_soItem.Specific;
                        // The data table is named with the bare grid UID. Every other method
                        // reaches the grid's data through DataTables.Item with that name.
                        CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_lc_sGridUID);

                        try
                        {
                            // The fill must run before the read below, which selects the table the
                            // fill produced.
                            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sSelect_H);

                            // nastaveni datove tabulky gridu ...
                            CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGridUID).ExecuteQuery(callaza_lc_sSelect);
                            // Binding happens after the query, so the grid takes the columns the
                            // query returned.
                            callaza_lc_soGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGridUID);
                            // When the query returns only a placeholder row, its last column holds
                            // the text "null" and the row is removed, leaving an empty grid.
                            if (callaza_lc_soGrid.DataTable.GetValue(callaza_lc_soGrid.Columns.Count - 1, 0).ToString() == "null")
                            {
                                callaza_lc_soGrid.DataTable.Rows.Remove(0);
                            }

                            // nastaveni gridu ...
                            for (int callaza_lv_GridColumns = 0; callaza_lv_GridColumns < callaza_lc_soGrid.Columns.Count; callaza_lv_GridColumns++)
                            {
                                try
                                {
                                    SAPbouiCOM.GridColumn callaza_lc_soGridColumn = callaza_lc_soGrid.Columns.Item(callaza_lv_GridColumns);
                                    callaza_lc_sColumnUID = callaza_lc_soGridColumn.UniqueID;

                                    switch (callaza_lc_sColumnUID)
                                    {
                                        case "UZ":
                                            // Column UZ links to object type 30 in every section
                                            // except A.5 and B.3.
                                            if (callaza_lc_sSekcia != "A.5" && callaza_lc_sSekcia != "B.3")
                                            {
                                                ((SAPbouiCOM.EditTextColumn)callaza_lc_soGridColumn).LinkedObjectType = "30";
                                            }
                                            break;
                                        default:
                                            try
                                            {
                                                // A column gets a running total only if the form has
                                                // a matching CALLAZA_E<grid><column> item. This
                                                // registry drives all later total handling.
                                                if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_lc_sGridUID + callaza_lc_sColumnUID))
                                                {
                                                    callaza_lc_sItemUID = CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_lc_sGridUID + callaza_lc_sColumnUID).UniqueID;
                                                    // Add throws on a key that is already present, and
                                                    // the empty catch around it then skips the
                                                    // registration.
                                                    callaza_i_htItemsCelkom.Add(callaza_lc_sItemUID, callaza_lc_sGridUID);
                                                }
                                            }
                                            catch
                                            {
                                            }
                                            break;
                                    }

                                    // The field type comes from the data table column, not from
                                    // the grid column.
                                    callaza_lc_boFieldType = callaza_lc_soGrid.DataTable.Columns.Item(callaza_lc_sColumnUID).Type;

                                    // Numeric types are right-aligned; text, date and undefined
                                    // types keep the default alignment.
                                    if (callaza_lc_boFieldType != BoFieldsType.ft_NotDefined && callaza_lc_boFieldType != BoFieldsType.ft_AlphaNumeric && callaza_lc_boFieldType != BoFieldsType.ft_Text && callaza_lc_boFieldType != BoFieldsType.ft_Date)
                                        callaza_lc_soGridColumn.RightJustified = true;

                                    if (callaza_lc_boFieldType == BoFieldsType.ft_Date)
                                        callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_lc_sGridUID + callaza_lc_sColumnUID);

                                    // The filter reads, for example, U_CALLAZA_ITM='CALLAZA_GA1'
                                    // AND U_CALLAZA_COL='10'. When several rows match, each
                                    // overwrites the caption, so the last match stays. When none
                                    // match, the caption from the query remains.
                                    DataRow[] callaza_lc_drPopisy = callaza_lc_dtPopisy.Select("U_CALLAZA_ITM='CALLAZA_G" + callaza_lc_sGridUID + "' AND U_CALLAZA_COL='" + callaza_lc_sColumnUID + "'");
                                    foreach (DataRow callaza_lc_drPopis in callaza_lc_drPopisy)
                                    {
                                        // UZ and P show only the description; other columns keep
                                        // their number as a prefix to the description.
                                        if (callaza_lc_sColumnUID == "UZ" || callaza_lc_sColumnUID == "P")
                                            callaza_lc_soGridColumn.TitleObject.Caption = callaza_lc_drPopis["U_CALLAZA_OBS"].ToString();
                                        else
                                            callaza_lc_soGridColumn.TitleObject.Caption = callaza_lc_sColumnUID + " " + callaza_lc_drPopis["U_CALLAZA_OBS"].ToString();
                                    }
                                }
                                catch { }
                            }

                            int callaza_lc_Cislo;
                            // The grid item's FromPane becomes the pane argument. Because the grid
                            // is named, that argument does not change which grid is processed, and
                            // all of the grid's totals are summed from zero.
                            callaza_lc_Cislo = callaza_lc_soItem.FromPane;
                           
                            // Totals are computed for the pane where the grid sits, with that one
                            // grid named explicitly.
                            CALLAZA_m_PrepocetCelkom(callaza_lc_Cislo.ToString(), callaza_lc_sGridUID, "", -1, 0);                            

                        }
                        catch (Exception ex)
                        {
                            callaza_lc_bReturn = false;
                            // The message names this method and the exception text. The loop then
                            // stops at this section.
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            // The first failing section stops loading, and finally closes the
                            // form.
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The new exception carries only the message text with the method name prefixed;
                // the original exception is not attached as an inner exception.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            finally
            {
                // Runs on both the normal path and the failing path, but closes the form only
                // after a section has failed.
                if (!callaza_lc_bReturn)
                    CALLAZA_p_SboForm.Close();
            }
        }
        //************************************************************************************************************
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // Only creating or starting the thread can fail here. Errors during the export
                // happen inside the thread, which shows them itself.
                Thread callaza_lt_SaveToXML = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                // STA apartment, as Windows dialogs used further down may require.
                callaza_lt_SaveToXML.SetApartmentState(ApartmentState.STA);
                callaza_lt_SaveToXML.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Worker body of the export. It shows a status text, switches culture, marks the export as
        /// running, reads the schema into an empty DataSet and lets CALLAZA_Vykazy build the output
        /// from this form's items. Any error is shown in a message box, and the running flag and
        /// the status bar are reset in finally.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // Switches to US culture before generating the output, so decimal points written
                // into the XML do not depend on the user's locale.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                callaza_i_bThreadSaveToXML = true;

                DataSet callaza_lc_dsVstup = new DataSet();
                CALLAZA_Vykazy callaza_lc_clsVykazDph = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Uses the encoding held in callaza_i_sTypVystupu, which the constructor sets to
                // UTF8.
                callaza_lc_clsVykazDph.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                System.Data.DataTable callaza_lc_dtKonstanty = null;
                string callaza_lc_sYearStr = "";
                string callaza_lc_sPostFixFile = "";

                // Constants are queried again on every export.
                callaza_lc_dtKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
                // CALLAZA_ESAB holds U_CALLAZA_KSAB from the template row, copied there in
                // CALLAZA_m_LoadForm.
                callaza_lc_sYearStr = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_lc_sPostFixFile = "";
                // The schema file name is built from the schema path, the namespace prefix, the
                // template code in CALLAZA_ESAB and the schema extension.
                callaza_lc_dsVstup.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_lc_sYearStr + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // Passes this form so that the generator can read its items and grids. Also passed
                // are the template code, the template and output directories, the schema-only
                // DataSet, the constants and the empty file postfix.
                callaza_lc_clsVykazDph.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_lc_sYearStr, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_lc_dsVstup, callaza_lc_dtKonstanty, false, callaza_lc_sPostFixFile, true, 0);
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally so a failed export does not leave the form unable to close.
                callaza_i_bThreadSaveToXML = false;
                // Clears the status text set at the start, on success and on failure alike.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //************************************************************************************************************
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        {
            // Recalculates grid column totals and then the targets in callaza_i_aVzorceC. It
            // returns false after showing a message when anything throws. The callers here ignore
            // the result, so a failed recalculation only leaves some totals at their earlier
            // values.
            bool callaza_lc_bRetVal = true;

            try
            {
                // callaza_lc_alItems is created once and never cleared between grids, so each
                // later grid in the loop also sees the total items from earlier grids in the
                // callaza_i_aVzorceC check.
                ArrayList callaza_lc_alGrids = new ArrayList();
                ArrayList callaza_lc_alItems = new ArrayList();

                // An empty grid name means: recalculate every grid placed on the given pane.
                // callaza_i_htGrids maps a grid UID to its FromPane, so the pane is compared as
                // text.
                if (String.IsNullOrEmpty(callaza_a_sGrid))
                {
                    // Pane match example: with grid A1 registered on pane 2, a call with pane "2"
                    // and no grid name adds A1 to the list.
                    foreach (DictionaryEntry callaza_lc_de in callaza_i_htGrids)
                    {
                        if (callaza_lc_de.Value.ToString() == callaza_a_sPaneLevel)
                            callaza_lc_alGrids.Add(callaza_lc_de.Key);
                    }
                }
                else
                {
                    callaza_lc_alGrids.Add(callaza_a_sGrid);
                }

                string callaza_lc_sGrid = "";
                double callaza_lc_dTemp = 0.0;
                double callaza_lc_dSum = 0.0;
                string callaza_lc_sColUID = "";
                SAPbouiCOM.DataTable callaza_lc_dt;

                foreach (Object callaza_lo_Grid in callaza_lc_alGrids)
                {
                    callaza_lc_sGrid = callaza_lo_Grid.ToString();
                    callaza_lc_dt = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGrid);

                    // Without a column, every registered total of the grid is processed. With a
                    // column, only the single total CALLAZA_E + grid + column is processed; for
                    // example, grid A1 and column 10 give CALLAZA_EA110.
                    if (String.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (DictionaryEntry callaza_lc_de in callaza_i_htItemsCelkom)
                        {
                            if (callaza_lc_de.Value.ToString() == callaza_lc_sGrid)
                                callaza_lc_alItems.Add(callaza_lc_de.Key);
                        }
                    }
                    else
                    {
                        callaza_lc_alItems.Add("CALLAZA_E" + callaza_lc_sGrid + callaza_a_sColUID);
                    }

                    foreach (Object callaza_lo_Celkom in callaza_lc_alItems)
                    {
                        callaza_lc_dTemp = 0.0;
                        // Single-cell mode starts from the value the total already holds; full
                        // mode starts from zero below.
                        callaza_lc_dSum = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_lo_Celkom.ToString()].CALLAZA_p_ValueConverted);
                        callaza_lc_sColUID = callaza_lo_Celkom.ToString();
                        // Recovers the column UID by removing CALLAZA_E plus the grid UID, so
                        // CALLAZA_EA110 minus CALLAZA_EA1 leaves 10.
                        callaza_lc_sColUID = callaza_lc_sColUID.Replace("CALLAZA_E" + callaza_lo_Grid.ToString(), "");

                        // Single-cell mode: the stored total is adjusted by the change in one
                        // cell, e.g. total 1000, old 200, new 350 gives 1150. This is correct only
                        // if callaza_a_dOldValue is the cell's value before the edit.
                        if (callaza_a_iRow > -1)
                        {
                            // Double.Parse uses the current culture. An empty or non-numeric cell
                            // throws, which ends the whole recalculation with a message.
                            callaza_lc_dTemp = Double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lo_Grid.ToString()).GetValue(callaza_lc_sColUID, callaza_a_iRow).ToString());
                            callaza_lc_dSum = callaza_lc_dSum - callaza_a_dOldValue + callaza_lc_dTemp;
                            CALLAZA_p_Items[callaza_lo_Celkom.ToString()].CALLAZA_p_ValueConverted = callaza_lc_dSum.ToString();
                            // In single-cell mode only the first total item is adjusted, and the
                            // full sum below is skipped.
                            break;
                        }

                        callaza_lc_dSum = 0;
                        for (int callaza_lv_Row = 0; callaza_lv_Row < callaza_lc_dt.Rows.Count; callaza_lv_Row++)
                        {
                            // Full mode sums every row; for example, 100 + 250.5 + 0 gives 350.5.
                            // A cell that does not parse stops the method, leaving the remaining
                            // totals and all targets as they were.
                            callaza_lc_dTemp = Double.Parse(callaza_lc_dt.GetValue(callaza_lc_sColUID, callaza_lv_Row).ToString());
                            callaza_lc_dSum += callaza_lc_dTemp;
                        }

                        CALLAZA_p_Items[callaza_lo_Celkom.ToString()].CALLAZA_p_ValueConverted = callaza_lc_dSum.ToString();
                    }

                    string callaza_lc_sSekRiadok = "";
                    string callaza_lc_sColSekRiadok = "";
                    string callaza_lc_sColRiadku;
                    bool callaza_lc_bUpravit = false;
                    // Resets the running sum before the target pass. callaza_lc_sColSekRiadok
                    // starts empty, so the first row only opens a group.
                    callaza_lc_dSum = 0;

                    // Walks callaza_i_aVzorceC as consecutive (target, source) pairs; Length / 2
                    // is the row count, because Length on a 2-D array counts every cell (19 rows,
                    // 38 cells).
                    for (int i = 0; i < callaza_i_aVzorceC.Length / 2; i++)
                    {
                        // Trace of the first rows: row 0 names CALLAZA_EH1Z while the previous
                        // target is empty, so nothing is written. Rows 0 and 1 add their sources.
                        // Row 2 names CALLAZA_EH2Z, which writes the CALLAZA_EH1Z sum and starts a
                        // new sum.
                        callaza_lc_sSekRiadok = callaza_i_aVzorceC[i, 0];                        

                        // The targets must stay grouped in consecutive rows: a target is written
                        // only when the next row names a different one, so a target split across
                        // rows would be overwritten by its last group.
                        if (callaza_lc_sSekRiadok != callaza_lc_sColSekRiadok)
                        {
                            if (callaza_lc_sColSekRiadok != "" && callaza_lc_bUpravit)
                            {
                                // With rounding on, each target is rounded to whole units, e.g.
                                // 1234.5 + 10.2 = 1244.7 gives 1245.
                                if (callaza_i_bZaokruhlovanie)
                                    callaza_lc_dSum = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_lc_dSum), 0));

                                // The target is written with double.ToString in the current
                                // culture.
                                CALLAZA_p_Items[callaza_lc_sColSekRiadok].CALLAZA_p_ValueConverted = callaza_lc_dSum.ToString();
                            }
                            callaza_lc_sColSekRiadok = callaza_lc_sSekRiadok;
                            callaza_lc_bUpravit = false;
                            callaza_lc_dTemp = 0.0;
                            callaza_lc_dSum = 0.0;
                        }

                        callaza_lc_sColRiadku = callaza_i_aVzorceC[i, 1];
                        // A target is rewritten only when at least one of its sources was
                        // recalculated in this pass, so totals of untouched grids keep their
                        // current values.
                        callaza_lc_bUpravit = callaza_lc_bUpravit || callaza_lc_alItems.Contains(callaza_lc_sColRiadku);
                        // Every source of a target is added, whether it changed or not, so the
                        // target becomes the full sum of its current source values.
                        callaza_lc_dTemp = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_lc_sColRiadku].CALLAZA_p_ValueConverted);
                        callaza_lc_dSum += callaza_lc_dTemp;
                    }

                    // The loop stops without a change of target, so the last group
                    // (CALLAZA_EH3_13) is written here.
                    if (callaza_lc_bUpravit)
                    {
                        if (callaza_i_bZaokruhlovanie)
                            callaza_lc_dSum = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_lc_dSum), 0));

                        // callaza_lc_sSekRiadok still holds the last target, because the loop ran
                        // to the end and nothing reset it.
                        CALLAZA_p_Items[callaza_lc_sSekRiadok].CALLAZA_p_ValueConverted = callaza_lc_dSum.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                callaza_lc_bRetVal = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            return callaza_lc_bRetVal;
        }
        //************************************************************************************************************
        private bool CALLAZA_m_KontrolaHodnot()
        {
            // Checks the header and every grid row and returns whether the export may go on. It
            // returns true when nothing is wrong, false after showing the errors, and true again
            // if the user then chooses to continue. Unexpected exceptions are rethrown with the
            // method name. The BXML handler has no catch, so such an exception leaves
            // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE before its base call.
            bool callaza_lc_bContinue = true;

            try
            {
                // Status text shown while the check runs; this method does not clear it.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_25"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                
                SAPbouiCOM.DataTable callaza_lc_dt;
                string callaza_lc_sSekcia = "";
                string callaza_lc_sGridUID = "";
                SAPbouiCOM.Item callaza_lc_soItem;
                string callaza_lc_sText = "";
                string callaza_lc_sValue;
                DateTime callaza_lc_dDate;
                // Each entry becomes one line of the error file: one line for the header if it has
                // errors, and one line for each faulty grid row.
                ArrayList callaza_lc_alChybne = new ArrayList();
                string callaza_lc_sOddelovac = "";
                string callaza_lc_sChyba = "";
                string callaza_lc_sColumn = "";
                bool callaza_lc_bChyby = false;
                int callaza_lc_iPocetChyb = 0;
                bool callaza_lc_bChybaEC = false;

                string callaza_lc_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
                // The error file name is built from the reports directory and the form name, with
                // the txt extension applied by CALLAZA_m_SetPath.
                callaza_lc_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_lc_sOutputFile, "txt");

                // The header checks share one message text. callaza_lc_sOddelovac is empty for the
                // first message and ", " for each message after it.
                callaza_lc_sText = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                if (callaza_lc_sText == "")
                {
                    callaza_lc_bChyby = true;
                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_lc_sOddelovac = ", ";
                }

                callaza_lc_sText = CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_ValueConverted;
                if (callaza_lc_sText == "")
                {
                    callaza_lc_bChyby = true;
                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                    callaza_lc_sOddelovac = ", ";
                }

                // All header errors count as one error line.
                if (callaza_lc_bChyby)
                {
                    callaza_lc_iPocetChyb++;
                    callaza_lc_alChybne.Add(callaza_lc_sChyba);
                }

                for (int callaza_lv_Sekcie = 0; callaza_lv_Sekcie < callaza_i_dtSekcie.Rows.Count; callaza_lv_Sekcie++)
                {
                    callaza_lc_sSekcia = callaza_i_dtSekcie.Rows[callaza_lv_Sekcie]["Sekcia"].ToString();
                    callaza_lc_sGridUID = callaza_lc_sSekcia.Replace(".", "");
                    callaza_lc_soItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_sGridUID);
                    callaza_lc_dt = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGridUID);

                    // POLOZKY DAT
                    callaza_lc_sValue = "";
                    for (int callaza_lv_Rozsah = 0; callaza_lv_Rozsah < callaza_lc_dt.Rows.Count; callaza_lv_Rozsah++)
                    {
                        // Reset for each row, so each row's messages are collected separately.
                        // callaza_lc_bChybaEC is not reset, and it stays set once any row sets it.
                        callaza_lc_bChyby = false;
                        callaza_lc_sChyba = "";
                        callaza_lc_sOddelovac = "";
                        callaza_lc_sText = "";

                        // STĺPEC 2 -> POVINNE
                        if (callaza_lc_sSekcia == "A.1" || callaza_lc_sSekcia == "A.4")
                        {
                            // Sections A.1 and A.4 require column 2.
                            callaza_lc_sValue = callaza_lc_dt.GetValue("2", callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sValue == "")
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_lc_sOddelovac = ", ";
                            }
                        }

                        // STĺPEC 6 a 11 -> POVINNE
                        if (callaza_lc_sSekcia == "A.1" || callaza_lc_sSekcia == "B.1")
                        {
                            // A.1 checks column 6 and B.1 checks column 11. The message text
                            // receives the column number through callaza_Column.
                            callaza_lc_sColumn = (callaza_lc_sSekcia == "A.1") ? "6" : "11";
                            callaza_lc_sValue = callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sValue == "")
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12").Replace("callaza_Column", callaza_lc_sColumn);
                                callaza_lc_sOddelovac = ", ";
                            }
                        }

                        // STĺPEC 4 a 7 -> POVINNE
                        if (callaza_lc_sSekcia == "A.1" || callaza_lc_sSekcia == "B.1" || callaza_lc_sSekcia == "A.2" || callaza_lc_sSekcia == "A.3" || callaza_lc_sSekcia == "A.4")
                        {
                            // A.3 checks column 7; A.1, A.2, A.4 and B.1 check column 4.
                            callaza_lc_sColumn = (callaza_lc_sSekcia == "A.3") ? "7" : "4";
                            // A null column is treated like an empty one, and both set the flag
                            // that blocks the export.
                            if (callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah) != null)
                            {
                                callaza_lc_sValue = callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah).ToString();
                                if (callaza_lc_sValue == "")
                                {
                                    // Besides the row error, this sets callaza_lc_bChybaEC, which
                                    // later stops the export from continuing at all.
                                    callaza_lc_bChybaEC = true;
                                    callaza_lc_bChyby = true;
                                    callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", callaza_lc_sColumn);
                                    callaza_lc_sOddelovac = ", ";
                                }
                            }
                            else
                            {
                                callaza_lc_bChybaEC = true;
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", callaza_lc_sColumn);
                                callaza_lc_sOddelovac = ", ";
                            }
                        }
                        
                        // STĺPEC 3 a 6 -> POVINNE 
                        if (callaza_lc_sSekcia == "A.1" || callaza_lc_sSekcia == "A.2" || callaza_lc_sSekcia == "A.3" || callaza_lc_sSekcia == "A.4" || callaza_lc_sSekcia == "B.1" || callaza_lc_sSekcia == "B.2")
                        {
                            // A.3 checks column 6 and the other sections check column 3. An empty
                            // value and a value containing a space give different messages; for
                            // example, "AB 12" gives the _09 message.
                            callaza_lc_sColumn = (callaza_lc_sSekcia == "A.3") ? "6" : "3";
                            callaza_lc_sValue = callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sValue == "")
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08").Replace("callaza_Column", callaza_lc_sColumn);
                                callaza_lc_sOddelovac = ", ";
                            }
                            else if (callaza_lc_sValue.IndexOf(" ") > -1)
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09").Replace("callaza_Column", callaza_lc_sColumn);
                                callaza_lc_sOddelovac = ", ";
                            }
                        }

                        // STĺPEC 11 -> POVINNE
                        if (callaza_lc_sSekcia == "A.4") 
                        {
                            // Column 11 is required in section A.4 only.
                            callaza_lc_sColumn = "11";
                            callaza_lc_sValue = callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sValue == "")
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20");
                                callaza_lc_sOddelovac = ", ";
                            }
                        }

                        // STĺPEC 12 -> POVINNE
                        if (callaza_lc_sSekcia == "A.4" || callaza_lc_sSekcia == "B.2")
                        {
                            // Column 12 is required in sections A.4 and B.2.
                            callaza_lc_sColumn = "12";
                            callaza_lc_sValue = callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sValue == "")
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21");
                                callaza_lc_sOddelovac = ", ";
                            }
                        }

                        // STĺPEC 2 -> POVINNE
                        if (callaza_lc_sSekcia == "B.1" || callaza_lc_sSekcia == "B.2")
                        {
                            // Column 2 is required in sections B.1 and B.2.
                            callaza_lc_sColumn = "2";
                            callaza_lc_sValue = callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sValue == "")
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
                                callaza_lc_sOddelovac = ", ";
                            }
                        }
                        // For B.2, column 2 is checked twice with different messages, so an empty
                        // value in B.2 adds both.
                        if (callaza_lc_sSekcia == "B.2")
                        {
                            callaza_lc_sColumn = "2";
                            callaza_lc_sValue = callaza_lc_dt.GetValue(callaza_lc_sColumn, callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sValue == "")
                            {
                                callaza_lc_bChyby = true;
                                callaza_lc_sChyba = callaza_lc_sChyba + callaza_lc_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
                                callaza_lc_sOddelovac = ", ";
                            }
                        }

                        // DOPLNENIE UDAJOV DO CHYBOVEJ HLASKY
                        if (callaza_lc_bChyby)
                        {
                            // The row description starts with the _02 text, the section and the UZ
                            // value, for example "A.2, UZ=15". Columns that depend on the section
                            // are then appended.
                            callaza_lc_sValue = callaza_lc_dt.GetValue("UZ", callaza_lv_Rozsah).ToString();
                            callaza_lc_sText = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_lc_sSekcia + ", UZ=" + callaza_lc_sValue;

                            switch (callaza_lc_sSekcia)
                            {
                                case "A.1":
                                case "A.2":
                                case "A.4":
                                case "B.1":
                                case "B.2":
                                    callaza_lc_sValue = callaza_lc_dt.GetValue("2", callaza_lv_Rozsah).ToString();
                                    callaza_lc_sText = callaza_lc_sText + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_lc_sValue;
                                    callaza_lc_sValue = callaza_lc_dt.GetValue("3", callaza_lv_Rozsah).ToString();
                                    callaza_lc_sText = callaza_lc_sText + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "3") + callaza_lc_sValue;
                                    callaza_lc_sValue = "";
                                    // Column 4 may be null, in which case it is shown as empty.
                                    if (callaza_lc_dt.GetValue("4", callaza_lv_Rozsah) != null)
                                    {
                                        callaza_lc_sValue = callaza_lc_dt.GetValue("4", callaza_lv_Rozsah).ToString();
                                        // A value of "0" or an empty value is shown as it is;
                                        // anything else must parse as a date, or the conversion
                                        // throws and the whole check fails.
                                        if (callaza_lc_sValue != "" && callaza_lc_sValue != "0")
                                        {
                                            callaza_lc_dDate = Convert.ToDateTime(callaza_lc_sValue);
                                            callaza_lc_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_lc_dDate, "dd.MM.yyyy");
                                        }
                                    }
                                    callaza_lc_sText = callaza_lc_sText + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_lc_sValue;
                                    break;
                                case "A.3":
                                    callaza_lc_sValue = callaza_lc_dt.GetValue("2", callaza_lv_Rozsah).ToString();
                                    callaza_lc_sText = callaza_lc_sText + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_lc_sValue;
                                    callaza_lc_sValue = callaza_lc_dt.GetValue("6", callaza_lv_Rozsah).ToString();
                                    callaza_lc_sText = callaza_lc_sText + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "6") + callaza_lc_sValue;
                                    break;
                                // A.5, B.3 and any other section add nothing beyond the UZ value.
                                default:
                                    break;
                            }

                            callaza_lc_iPocetChyb++;
                            // The final line is the row description, then the _06 text, then the
                            // row's messages joined by ", ".
                            callaza_lc_alChybne.Add(callaza_lc_sText + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_lc_sChyba);
                        }
                    }
                }

                if (callaza_lc_iPocetChyb > 0)
                {
                    // Any error sets the result to false before the user is asked anything.
                    callaza_lc_bContinue = false;

                    // If the reports directory is missing, the error file is not written; the user
                    // sees only the message about the directory.
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
                        callaza_i_sErrMsg += "\r\n";
                        callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
                    }
                    else
                    {
                        CALLAZA_m_ZapisDoSuboruChybne(callaza_lc_sOutputFile, callaza_lc_alChybne);

                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_lc_sOutputFile);

                        // Answer 1 is the first button, the yes answer, and it opens the error
                        // file in Notepad.
                        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            try
                            {
                                // A failure to start Notepad is ignored.
                                System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_lc_sOutputFile + "\"");
                            }
                            catch { }
                        }
                    }

                    // A missing date-type column never lets the export go on. Other errors ask the
                    // user whether to continue.
                    if (callaza_lc_bChybaEC)
                    {
                        // Only a message is shown here, and the result stays false.
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                    else
                    {
                        if (CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            callaza_lc_bContinue = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                callaza_lc_bContinue = false;
                // No value is returned on this path; the exception goes to the caller.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + ex.Message);
            }

            return callaza_lc_bContinue;
        }
        //************************************************************************************************************
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
        {
            // Writes the error list line by line. A StreamWriter opened with only a path writes
            // UTF-8 without a byte order mark.
            StreamWriter callaza_lc_w = null;
            string callaza_lc_sRecord = null;

            try
            {
                // Creates the file or overwrites it; each error entry goes on its own line.
                callaza_lc_w = new StreamWriter(callaza_a_sOutputFile);
                for (int i = 0; i < callaza_a_alChybne.Count; i++)
                {
                    callaza_lc_sRecord = callaza_a_alChybne[i].ToString();
                    callaza_lc_w.WriteLine(callaza_lc_sRecord);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ex.Message);
            }
            finally
            {
                // The writer is closed even when writing fails, which releases the file.
                if (callaza_lc_w != null)
                    callaza_lc_w.Close();
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            // Runs on the UI thread, unlike export and import, so the form waits until the list
            // has been produced.
            try
            {
                // The status text comes from the CALLAZA_LOAD message group, not from this form's
                // messages.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamDokladov callaza_lc_clsZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                // Two template values are passed: the template code from CALLAZA_ESAB, and the
                // parent's template copied at construction.
                callaza_lc_clsZoznamDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_lc_clsZoznamDokladov.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
                callaza_lc_clsZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_lc_clsZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_lc_clsZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
                // Form number and time stamp are the parent's values copied at construction. They
                // are the same values that were put into the grid queries.
                callaza_lc_clsZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_lc_clsZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // Option 2 in CALLAZA_OZDTV1 sets the print action to E; otherwise the printer's
                // default is used.
                if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                {
                    // With any other option, CALLAZA_p_Akcia3 keeps its default value.
                    callaza_lc_clsZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                }
                // The document list is always printed with currency CZK and country CZ, whatever
                // the template currency.
                callaza_lc_clsZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKH(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "CZK");
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                // The status text is cleared on success and on failure.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // The form is frozen here and unfrozen by the thread in its finally block.
                CALLAZA_p_SboForm.Freeze(true);

                // The worker runs in an STA apartment like the export thread, and the open-file
                // dialog is shown from this worker.
                Thread callaza_lt_LoadFromXML = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadFromXML));
                callaza_lt_LoadFromXML.SetApartmentState(ApartmentState.STA);
                callaza_lt_LoadFromXML.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Worker body of the import. It picks a file, loads it into this form through
        /// CALLAZA_Vykazy, recalculates every section and resets the number colours. Errors are
        /// shown in a message box. The running flag, the form freeze and the status bar are reset
        /// in finally, whether or not a file was chosen.
        /// </summary>
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string callaza_lc_sDir = string.Empty;
            string callaza_lc_sPath = string.Empty;

            try
            {
                // Set first, so the close handler refuses to close while the dialog is open or the
                // load is running.
                callaza_i_bThreadLoadFromXML = true;
                callaza_lc_sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // An empty output directory means the dialog opens in the reports directory. A
                // directory that is set but missing only shows a message, and the path stays empty
                // so nothing is loaded.
                if (callaza_lc_sDir.Equals(string.Empty))
                    callaza_lc_sPath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lc_sDir))
                    callaza_lc_sPath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lc_sDir + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_lc_sDir), 1, "", "", "");
                }

                // An empty path skips the load; for example, it stays empty when the configured
                // directory is missing.
                if (!callaza_lc_sPath.Equals(string.Empty))
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_lc_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // Passes this form, the template code, the chosen path and the fixed name
                    // kv_dph_2014 to the loader.
                    callaza_lc_clsVykaz.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_lc_sPath, "kv_dph_2014");
                    
                    for (int callaza_lv_Sekcie = 0; callaza_lv_Sekcie < callaza_i_dtSekcie.Rows.Count; callaza_lv_Sekcie++)
                    {
                        // Recalculates every section after the import. The pane is taken as the
                        // section index plus 2, which matches the order of sections on panes 2 to
                        // 9.
                        CALLAZA_m_PrepocetCelkom((callaza_lv_Sekcie + 2).ToString(), callaza_i_dtSekcie.Rows[callaza_lv_Sekcie]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
                    }

                    // Called after the recalculation to reset the number colours in section A.2.
                    CALLAZA_m_OdznacenieICDPH();
                }
            }
            catch (Exception ex)
            {
                // This runs on a worker thread, so the error is shown here instead of being
                // rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThreadLoadFromXML = false;
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_OverenieICDPH()
        {
            // Asks the user, prepares the progress items and starts the check thread. A No answer
            // does nothing.
            try
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                // %par1% becomes a line break in the question text.
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                // Asks first because each number is checked online, one request at a time.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                {
                    // Must run before the thread starts, because CALLAZA_m_ProgressMessage writes
                    // to the edit text that CALLAZA_m_InitItems caches.
                    CALLAZA_m_InitItems();
                    Thread callaza_lt_OverenieICDPH = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
                    callaza_lt_OverenieICDPH.SetApartmentState(ApartmentState.STA);
                    callaza_lt_OverenieICDPH.Start();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + ex.Message);
            }
        }

        /// <summary>
        /// Worker body of the number check, in three phases. It collects distinct numbers from
        /// column 2 of section A.2, checks each one with CALLAZA_VatService while raising progress
        /// events, and then colours the grid cells and reports. Each phase tests
        /// callaza_i_bThreadOverenieICDPH and stops once the close handler has cleared it.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // The flag is set before the try, so a close request can clear it and stop the loops
            // below.
            callaza_i_bThreadOverenieICDPH = true;
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                
                // The three action buttons are disabled for the run. Finally enables them again
                // unless the form is closing.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                                
                long callaza_lc_lCount = 0;
                long callaza_lc_lCurrent = 0;
                ArrayList callaza_lc_alSource = new ArrayList();
                string callaza_lc_sSekcia = "";
                string callaza_lc_sGridUID = "";
                SAPbouiCOM.Item callaza_lc_soItem = null;

                SAPbouiCOM.DataTable callaza_lc_dt;
                string callaza_lc_sICDPH = "";
                ArrayList callaza_lc_alNeplatne = new ArrayList();
                ArrayList callaza_lc_alNeoverene = new ArrayList();

                string callaza_lc_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_DIC_";
                // The file name ends in _DIC_ before CALLAZA_m_SetPath adds the extension.
                callaza_lc_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_lc_sOutputFile, "txt");

                #region "Tvorba zoznamu ICDPH"
                for(int callaza_lv_Sekcie = 0; callaza_lv_Sekcie < callaza_i_dtSekcie.Rows.Count; callaza_lv_Sekcie++)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                        break;

                    callaza_lc_sSekcia = callaza_i_dtSekcie.Rows[callaza_lv_Sekcie]["Sekcia"].ToString();

                    // Only section A.2 is checked.
                    if (callaza_lc_sSekcia == "A.2")
                    {
                        callaza_lc_sGridUID = callaza_lc_sSekcia.Replace(".", "");

                        if (callaza_i_bThreadOverenieICDPH)
                        {
                            callaza_lc_dt = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGridUID);
                            callaza_lc_sICDPH = "";
                            for (int callaza_lv_Rozsah = 0; callaza_lv_Rozsah < callaza_lc_dt.Rows.Count; callaza_lv_Rozsah++)
                            {
                                // Column 2 holds the number to check.
                                callaza_lc_sICDPH = callaza_lc_dt.GetValue("2", callaza_lv_Rozsah).ToString();
                                // Numbers already confirmed in this session, as well as
                                // duplicates, are skipped. Numbers starting with EU are never
                                // sent.
                                if (callaza_lc_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_lc_sICDPH) && !callaza_lc_alSource.Contains(callaza_lc_sICDPH))
                                {
                                    if (!callaza_lc_sICDPH.StartsWith("EU"))
                                        callaza_lc_alSource.Add(callaza_lc_sICDPH);
                                }
                            }
                        }
                    }
                }
                #endregion

                #region "Validovanie ICDPH"
                // One service object serves every request in this run.
                CALLAZA_VatService callaza_lc_clsVAT = new CALLAZA_VatService();

                string callaza_lc_sCountry = "";
                string callaza_lc_sVatNo = "";
                
                // The number of distinct numbers collected becomes the progress maximum.
                callaza_lc_lCount = callaza_lc_alSource.Count;
               
                // The progress text is set once before the loop. It is cleared only in the error
                // branch at the end.
                CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
                // The progress handler is attached only for this run and removed in finally.
                callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                // Numbers are checked one after another in the order they were collected.
                foreach (object item in callaza_lc_alSource)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                        break;

                    // The first two characters are the country code and the rest is the number.
                    // Anything of two characters or fewer counts as invalid without a request.
                    if (item.ToString().Length > 2)
                    {
                        // For example, DE123456789 is split into country DE and number 123456789.
                        callaza_lc_sCountry = item.ToString().Substring(0, 2);
                        callaza_lc_sVatNo = item.ToString().Substring(2, item.ToString().Length - 2);

                        // The out parameter writes straight into the shared callaza_i_sErrMsg
                        // field, which the branch below then reads.
                        if (callaza_lc_clsVAT.m_CheckVatService(callaza_lc_sCountry, callaza_lc_sVatNo, out callaza_i_sErrMsg))
                        {
                            // A valid number is stored on the add-on object, so the collection
                            // phase of a later run skips it.
                            CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(item);
                        }
                        else
                        {
                            // A failed check with an error message means the service did not
                            // answer, so the number is listed as not verified rather than invalid.
                            if (callaza_i_sErrMsg != "")
                            {
                                callaza_lc_alNeoverene.Add(item);
                            }
                            else
                            {
                                callaza_lc_alNeplatne.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // Too short to split, so the number is listed as invalid.
                        callaza_lc_alNeplatne.Add(item);
                    }

                    callaza_lc_lCurrent++;

                    CALLAZA_InsertingEventArgs callaza_lc_clsInserting = new CALLAZA_InsertingEventArgs(callaza_lc_lCount, callaza_lc_lCurrent);
                    // Raised after each number, for example 3 of 10, and routed to the progress
                    // bar by the handler attached above.
                    CALLAZA_m_OnInserting(callaza_lc_clsInserting);
                }
                #endregion

                #region "Odznacenie ICDPH v gride"
                bool callaza_lc_bChybaNeplatne = false;
                bool callaza_lc_bChybaNeoverene = false;
                bool callaza_lc_bPlatne = false;
                // The form stays frozen during colouring. Finally unfreezes it only if the run was
                // not cancelled.
                CALLAZA_p_SboForm.Freeze(true);

                for (int callaza_lv_Sekcie = 0; callaza_lv_Sekcie < callaza_i_dtSekcie.Rows.Count; callaza_lv_Sekcie++)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                        break;

                    callaza_lc_sSekcia = callaza_i_dtSekcie.Rows[callaza_lv_Sekcie]["Sekcia"].ToString();

                    if (callaza_lc_sSekcia == "A.2")
                    {
                        callaza_lc_sGridUID = callaza_lc_sSekcia.Replace(".", "");
                        callaza_lc_soItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_sGridUID);
                        Grid callaza_lc_soGrid = (Grid)callaza_lc_soItem.Specific;
                        callaza_lc_dt = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGridUID);

                        callaza_lc_sICDPH = "";

                        int callaza_lc_iColor = 0;
                        for (int callaza_lv_Rozsah = 0; callaza_lv_Rozsah < callaza_lc_dt.Rows.Count; callaza_lv_Rozsah++)
                        {
                            // Categories are tested in this order: confirmed valid, EU prefix, not
                            // verified, and otherwise invalid. A duplicate row gets the same
                            // colour as its first occurrence, and a number too short to check
                            // falls into invalid.
                            callaza_lc_sICDPH = callaza_lc_dt.GetValue("2", callaza_lv_Rozsah).ToString();
                            if (callaza_lc_sICDPH != "")
                            {
                                if (!callaza_i_bThreadOverenieICDPH)
                                    break;

                                if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_lc_sICDPH))
                                {
                                    callaza_lc_bPlatne = true;
                                    // OR-ing the R, G and B components is not a packed colour; for
                                    // black it gives 0 and for red it gives 255. The blue and
                                    // orange values below are packed as B<<16 | G<<8 | R.
                                    callaza_lc_iColor = Color.Black.R | Color.Black.G | Color.Black.B;
                                    // SetCellFontColor takes a 1-based row, so the data row index
                                    // is offset by one.
                                    callaza_lc_soGrid.CommonSetting.SetCellFontColor(callaza_lv_Rozsah + 1, 2, callaza_lc_iColor);
                                }
                                else if (callaza_lc_sICDPH.StartsWith("EU"))
                                {
                                    callaza_lc_iColor = (Color.Blue.B << 16) | (Color.Blue.G << 8) | Color.Blue.R;
                                    callaza_lc_soGrid.CommonSetting.SetCellFontColor(callaza_lv_Rozsah + 1, 2, callaza_lc_iColor);
                                }
                                else if (callaza_lc_alNeoverene.Contains(callaza_lc_sICDPH))
                                {
                                    callaza_lc_bChybaNeoverene = true;
                                    callaza_lc_iColor = (13 << 16) | (134 << 8) | 255;
                                    callaza_lc_soGrid.CommonSetting.SetCellFontColor(callaza_lv_Rozsah + 1, 2, callaza_lc_iColor);
                                }
                                else
                                {
                                    callaza_lc_bChybaNeplatne = true;
                                    callaza_lc_iColor = Color.Red.R | Color.Red.G | Color.Red.B;
                                    callaza_lc_soGrid.CommonSetting.SetCellFontColor(callaza_lv_Rozsah + 1, 2, callaza_lc_iColor);
                                }
                            }
                        }
                    }
                }

                // Success is shown only when at least one number was valid, none failed, and the
                // run was not cancelled.
                if (!callaza_lc_bChybaNeplatne && callaza_lc_bPlatne && callaza_i_bThreadOverenieICDPH && !callaza_lc_bChybaNeoverene)
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((callaza_lc_bChybaNeplatne || callaza_lc_bChybaNeoverene) && callaza_i_bThreadOverenieICDPH)
                {
                    // The message template has four placeholders: %par1% is a line break, %par2%
                    // the report file, and %par3% and %par4% the invalid and not-verified parts.
                    // Each of the last two is emptied when it does not apply.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    if (callaza_lc_bChybaNeplatne)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }
                    if (callaza_lc_bChybaNeoverene)
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    }
                    else
                    {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_lc_sOutputFile);
                    if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                    {
                        // The report file is written and opened in Notepad only when the user
                        // answers yes.
                        CALLAZA_m_ZapisDoSuboruDIC(callaza_lc_sOutputFile, ref callaza_lc_alNeplatne, ref callaza_lc_alNeoverene);
                        try
                        {
                            System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_lc_sOutputFile + "\"");
                        }
                        catch { }
                    }
                    // The progress text is cleared only in this error branch.
                    CALLAZA_m_ProgressMessage("");
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // Reached when nothing was valid and nothing failed; for example, when A.2 has
                    // no numbers or holds only numbers starting with EU.
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An error ends the run with a message. Finally still restores the buttons unless
                // the form is closing.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // If the close handler cleared the flag, the form is closing and its items are not
                // touched. Otherwise the freeze is released and the buttons are enabled again,
                // with export enabled only if rounding is on.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;

                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
                }
                
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // Removing a new delegate for the same method and target detaches the handler
                // added above, because delegates compare by target and method.
                callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }
        //************************************************************************************************************
        private void CALLAZA_m_OdznacenieICDPH()
        {
            // Resets the font colour of filled rows in section A.2 to black. The import thread
            // calls it after loading.
            try
            {
                ArrayList callaza_lc_alChybne = new ArrayList();

                string callaza_lc_sSekcia = "";
                string callaza_lc_sGridUID = "";
                SAPbouiCOM.Item callaza_lc_soItem = null;

                for (int callaza_lv_Sekcie = 0; callaza_lv_Sekcie < callaza_i_dtSekcie.Rows.Count; callaza_lv_Sekcie++)
                {
                    callaza_lc_sSekcia = callaza_i_dtSekcie.Rows[callaza_lv_Sekcie]["Sekcia"].ToString();

                    if (callaza_lc_sSekcia == "A.2")
                    {
                        callaza_lc_sGridUID = callaza_lc_sSekcia.Replace(".", "");
                        callaza_lc_soItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lc_sGridUID);
                        Grid callaza_lc_soGrid = (Grid)callaza_lc_soItem.Specific;
                        SAPbouiCOM.DataTable callaza_lc_dt = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lc_sGridUID);
                        string callaza_lc_sICDPH = "";
                        int callaza_lc_iColor = 0;
                        for (int callaza_lv_Rozsah = 0; callaza_lv_Rozsah < callaza_lc_dt.Rows.Count; callaza_lv_Rozsah++)
                        {
                            callaza_lc_sICDPH = callaza_lc_dt.GetValue("2", callaza_lv_Rozsah).ToString();
                            // Only rows with a number are reset; rows with an empty column 2 keep
                            // their colour.
                            if (callaza_lc_sICDPH != "")
                            {
                                callaza_lc_iColor = Color.Black.R | Color.Black.G | Color.Black.B;
                                // Resets the colour to black after an import. This uses column 1,
                                // while the check colours column 2.
                                callaza_lc_soGrid.CommonSetting.SetCellFontColor(callaza_lv_Rozsah + 1, 1, callaza_lc_iColor);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown with the method name prefixed, which reaches the import thread's catch.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + ex.Message);
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            // Maps the statement type (CALLAZA_ODPR 1 or 2) and the CALLAZA_HDPO flag to
            // CALLAZA_ODPRR: without HDPO=Y, 1→1 and 2→3; with it, 1→2 and 2→4. Any other
            // CALLAZA_ODPR value leaves CALLAZA_ODPRR unchanged.
            try
            {
                // Only the CALLAZA_ODPRR key is handled; any other key leaves the items unchanged.
                if (callaza_a_sNastavit == "CALLAZA_ODPRR")
                {
                    if (CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
                    {
                        if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                            CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";

                        if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                            CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                    }
                    else
                    {
                        if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                            CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";

                        if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                            CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrown with the method name prefixed to the BXML handler, which has no catch.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_InitItems()
        {
            try
            {
                // Caches the CALLAZA_EPS edit text for CALLAZA_m_ProgressMessage and clears it.
                callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_i_sboEPS.String = "";

                // Resets the progress bar and clears CALLAZA_EPB before a new run.
                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                // Copies the maximum and the current value from the event, for example 10 and 3,
                // and then redraws the bar.
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;

                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs a full garbage collection after every progress update.
                sender = null;
                System.GC.Collect();
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            // Needs callaza_i_sboEPS from CALLAZA_m_InitItems. It is called from the check thread.
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        //************************************************************************************************************
        private void CALLAZA_m_ZapisDoSuboruDIC(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            // Writes the report of the number check. A StreamWriter opened with only a path writes
            // UTF-8 without a byte order mark.
            StreamWriter callaza_lc_w = null;
            string callaza_lc_sRecord = null;

            try
            {
                // Creates or overwrites the file. Invalid numbers come first, then unverified
                // ones, each group under its own heading and written only if it is not empty.
                callaza_lc_w = new StreamWriter(callaza_a_sOutputFile);

                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_lc_sRecord = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_lc_w.WriteLine(callaza_lc_sRecord);
                    for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
                    {
                        // Each number goes on its own line under the heading.
                        callaza_lc_sRecord = callaza_a_alNeplatne[i].ToString();
                        callaza_lc_w.WriteLine(callaza_lc_sRecord);
                    }
                }

                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_lc_sRecord = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_lc_w.WriteLine(callaza_lc_sRecord);
                    for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
                    {
                        callaza_lc_sRecord = callaza_a_alNeoverene[i].ToString();
                        callaza_lc_w.WriteLine(callaza_lc_sRecord);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + ex.Message);
            }
            finally
            {
                // The writer is closed even when writing fails, which releases the file.
                if (callaza_lc_w != null)
                    callaza_lc_w.Close();
            }
        }

        //************************************************************************************************************
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            // Raised only while a handler is attached, which is the case during the number check.
            if (callaza_Inserting != null)
            {
                // Raised synchronously on the calling thread, here the check thread, so the
                // handler updates the progress bar from that thread.
                callaza_Inserting(this, callaza_EventArgs);
            }
        }

        #endregion
    }
}
