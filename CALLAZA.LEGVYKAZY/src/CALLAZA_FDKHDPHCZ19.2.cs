/*
 * Drives an SAP Business One form that shows the statement sections as grids, one form data table
 * per section, and keeps total fields and formula totals in step with the grid cells. The
 * constructor copies values from the parent CALLAZA_FDDPHCZ19 form and prepares SQL texts from the
 * SQL source file. Form load then completes those texts with a procedure name, runs them for each
 * section to fill the grids, and records total items, date columns and grid panes in shared
 * collections. The focus and validate handlers read those collections to update totals cell by
 * cell through CALLAZA_m_PrepocetCelkom. Buttons run the value check and XML export, the document
 * list print, the XML import, and an online check of the VAT numbers in section A.2. Export,
 * import and the check run on STA worker threads, and the close handler reads the flags those
 * threads set.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
   public partial class CALLAZA_FDKHDPHCZ19 : CALLAZA.Base.Form.CALLAZA_Form
   {
      /// <summary>
      /// Raised by CALLAZA_m_OnInserting once for each number checked by the VAT thread. The thread
      /// subscribes CALLAZA_m_OnOverenieICDPH only for the length of the check, so at other times
      /// raising it reaches no handler from this class.
      /// </summary>
      public event callaza_InsertingEventHandler callaza_Inserting;
      /// <summary>
      /// Builds every SQL text once from the SQL source file with its placeholders filled in. The
      /// parent must be a CALLAZA_FDDPHCZ19 for the parent fields used below to be set.
      /// </summary>
      public CALLAZA_FDKHDPHCZ19(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
      {
         // The string fields start empty rather than null. When the parent is not a
         // CALLAZA_FDDPHCZ19, CALLAZA_m_SettingParentForms leaves them unset, and they still hold
         // these defaults.
         callaza_i_sErrMsg = string.Empty;
         callaza_i_TemplateDphDir = "";
         callaza_i_OutputFdfDir = "";
         callaza_i_sCasovaZnacka = "";
         // This text is handed to the XML exporter as its encoding in CALLAZA_m_ThreadSaveToXML.
         // No other code here changes it.
         callaza_i_sTypVystupu = "UTF8";
         // Filled during form load. callaza_i_htGrids maps section name without dots to pane
         // number, and callaza_i_htItemsCelkom maps total item UID to section name.
         // callaza_i_alGridDateColumns holds grid UID plus column UID for every date column.
         callaza_i_htGrids = new Hashtable();
         callaza_i_htItemsCelkom = new Hashtable();
         callaza_i_alGridDateColumns = new ArrayList();
         // The formula table has 19 rows of target item and source item, giving 8 distinct
         // targets. CALLAZA_m_PrepocetCelkom walks it as Length / 2 = 38 / 2 = 19 rows and sums
         // each target's sources. The sources are per-column total items of the kind registered in
         // callaza_i_htItemsCelkom.
         callaza_i_aVzorceC = new String[,] { {"CALLAZA_EH1Z","CALLAZA_EA45"},{"CALLAZA_EH1Z","CALLAZA_EA51"}
                                          ,{"CALLAZA_EH2Z","CALLAZA_EA47"},{"CALLAZA_EH2Z","CALLAZA_EA49"},{"CALLAZA_EH2Z","CALLAZA_EA53"},{"CALLAZA_EH2Z","CALLAZA_EA55"}
                                          ,{"CALLAZA_EH40Z","CALLAZA_EB25"},{"CALLAZA_EH40Z","CALLAZA_EB31"}
                                          ,{"CALLAZA_EH41Z","CALLAZA_EB27"},{"CALLAZA_EH41Z","CALLAZA_EB29"},{"CALLAZA_EH41Z","CALLAZA_EB33"},{"CALLAZA_EH41Z","CALLAZA_EB35"}
                                          ,{"CALLAZA_EH25Z","CALLAZA_EA15"},{"CALLAZA_EH10Z","CALLAZA_EB15"},{"CALLAZA_EH11Z","CALLAZA_EB17"},{"CALLAZA_EH11Z","CALLAZA_EB19"},{"CALLAZA_EH3_13","CALLAZA_EA25"}
                                          ,{"CALLAZA_EH3_13","CALLAZA_EA27"},{"CALLAZA_EH3_13","CALLAZA_EA29"}};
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

         // The add-on must be stored first. CALLAZA_p_AddOn and CALLAZA_p_Bussiness read this
         // field, and every SQL lookup below goes through them.
         callaza_i_clsAddOn = callaza_a_clsAddOn;
         CALLAZA_m_SettingParentForms();
         // Each SQL text is fetched by its position, 1 to 6, in the SQL source file. Placeholder
         // words inside the text are then swapped by plain string replacement, so a placeholder
         // that is missing from the text is silently left unchanged.
         callaza_i_sSelectSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
         callaza_i_sSelectSablonaKH = callaza_i_sSelectSablonaKH.Replace("callaza_parameter", callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH);
         // Row 0 of this table later supplies U_CALLAZA_SAB for the section query and the two
         // header fields set at the start of form load.
         callaza_i_dtSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKH);
         // Sections are loaded only when exactly one template row matches. With none or several
         // rows callaza_i_dtSekcie stays null, and the load loops that read it would fail.
         if (callaza_i_dtSablonaKH.Rows.Count == 1)
         {
            // Every row of the section table has a Sekcia value such as A.1. With its dots
            // removed, this value names the grid item (CALLAZA_G plus name), the form data table
            // and the total items.
            callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString());
            callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
         }
         // Two variants of the same statement are prepared: the plain one and the _H one, which
         // later gets the procedure names ending in 2. They differ in the rounding flag they pass:
         // the first uses the copied field, the second reads the parent directly.
         callaza_i_sSelectExecDPHKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
         // The namespace prefix and add-on code are placed into the statement text. The word
         // callazaProcName is left in place until form load knows whether the template currency
         // differs from the local one. callaza_Sekcia and callaza_Akcia also stay as placeholders
         // and are filled on each call.
         callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
         callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH);
         // callaza_i_sCasovaZnacka and callaza_i_iFormNumber are filled in by
         // CALLAZA_m_SettingParentForms, which must therefore run before these replacements.
         callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
         callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
         callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie ? "Y" : "N");
         // Both variants take the parent's recalculation setting directly. The copy in
         // callaza_i_sPrepocetCM is used only for the document list print.
         callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM);
         callaza_i_sSelectExecDPHKH_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
         callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
         callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH);
         callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
         callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
         callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPHCZ19.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
         callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM);
         // The settings query is run by CALLAZA_p_FormDataSupply during form load to fill items
         // from one record. The constants query is run in the export thread.
         callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
         callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
         callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
         // The captions query is narrowed to the message language, so dtPopisy in form load holds
         // the column captions in that language only.
         callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA.Base.CALLAZA_Lang.CALLAZA_p_MessagesLng);
      }
      // private methods
      // ------------------------------------------------------------------------
      private void CALLAZA_m_SettingParentForms()
      {
         // With no parent at all, every copied field keeps its constructor default.
         if (this.CALLAZA_p_ParentObject != null)
         {
            // The parent is recognised by full type name. Any other parent leaves
            // callaza_i_clsFDDPHCZ19 null and the copied values at their defaults.
            if (this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19")
            {
               callaza_i_clsFDDPHCZ19 = (CALLAZA_FDDPHCZ19)this.CALLAZA_p_ParentObject;
               // These fields hold the parent's values as they were when this form was
               // constructed. Later changes on the parent are not seen, except where code reads
               // callaza_i_clsFDDPHCZ19 directly, as form load and the _H statement do.
               callaza_i_iFormNumber = callaza_i_clsFDDPHCZ19.CALLAZA_p_FormNumber;
               callaza_i_sCasovaZnacka = callaza_i_clsFDDPHCZ19.CALLAZA_p_CasovaZnacka;
               callaza_i_sDatumOd = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumOd;
               callaza_i_sDatumDo = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumDo;
               callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM;
               callaza_i_sTemplateDPH = callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH;
               callaza_i_bZaokruhlovanie = callaza_i_clsFDDPHCZ19.CALLAZA_p_Zaokruhlovanie;
            }
         }
      }
      // properties
      // ------------------------------------------------------------------------
      public CALLAZA_AddOn CALLAZA_p_AddOn
      {
         // Returns the add-on stored by the constructor. It is null before that assignment, which
         // is why the assignment comes first.
         get { return callaza_i_clsAddOn; }
      }
      public CALLAZA_Bussiness CALLAZA_p_Bussiness
      {
         // Every database and helper call in this form goes through this property and so through
         // the add-on.
         get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
      }
      public string CALLAZA_p_NazovFirmy
      {
         // Reads the company name from the ECN item, which form load copies from the parent. The
         // document list print uses it.
         get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
      }
      public string CALLAZA_p_Adresa
      {
         // Joins EUL and ECUL with a space, then a comma and a space, then EPSC and EMES with a
         // space. Empty items still leave their separators in the result.
         get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
      }

      // ----------------------------------------------------  event handlers
      protected override void CALLAZA_m_FormLoadEvent()
      {
         // The grids, totals and captions are built before the base load handler runs.
         CALLAZA_m_LoadForm();

         base.CALLAZA_m_FormLoadEvent();
      }
      protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         // On close the statement runs with an empty section and action 3 against the _KH3
         // procedure, so that the rows prepared for this form number and time stamp are processed
         // for the close.
         string sSQL = callaza_i_sSelectExecDPHKH.Replace("callaza_Sekcia", "");
         // The match includes the closing quote, so only a procedure name that ends exactly in _KH
         // is changed. The name may be DPH_KH or DPHCM_KH, depending on what form load chose.
         sSQL = sSQL.Replace("_KH\"", "_KH3\"");
         // The returned table is not used; the call is made only for its effect in the database.
         CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSQL.Replace("callaza_Akcia", "3"));
         base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }
      protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         try
         {
            // Each folder button shows one pane, 1 to 9. The pane level matters because
            // CALLAZA_m_PrepocetCelkom, when given no grid name, recalculates the grids registered
            // on that pane.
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
               case "CALLAZA_FA3":
                  this.CALLAZA_p_SboForm.PaneLevel = 4;
                  break;
               case "CALLAZA_FA4":
                  this.CALLAZA_p_SboForm.PaneLevel = 5;
                  break;
               case "CALLAZA_FA5":
                  this.CALLAZA_p_SboForm.PaneLevel = 6;
                  break;
               case "CALLAZA_FB1":
                  this.CALLAZA_p_SboForm.PaneLevel = 7;
                  break;
               case "CALLAZA_FB2":
                  this.CALLAZA_p_SboForm.PaneLevel = 8;
                  break;
               case "CALLAZA_FB3C":
                  this.CALLAZA_p_SboForm.PaneLevel = 9;
                  break;
            }
            // Any pressed item whose UID contains CALLAZA_BH opens help keyed by this form name
            // and that item UID. This is in addition to any pane switch above.
            if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1){
               CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
            }
         }
         catch (Exception ex)
         {
            // Errors are only shown. The finally block still calls the base handler, which is what
            // assigns the out parameter BubbleEvent, so that call has to stay in finally.
            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
         }
         finally
         { 
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent); 
         }
      }
      protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         switch (pVal.ItemUID)
         {
            case "CALLAZA_BXML":
               // CALLAZA_ODPRR is derived before the check so that the exported values include it.
               // The check runs on the UI thread, and the export starts only when the check
               // returns true.
               CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
               if (CALLAZA_m_KontrolaHodnot()) CALLAZA_m_SaveToXML();
               break;
            case "CALLAZA_BZD":
               CALLAZA_m_PrintZoznamDokladov();
               break;
            case "CALLAZA_BNXML":
               CALLAZA_m_LoadFromXML();
               break;
            case "CALLAZA_BOIC":
               CALLAZA_m_OverenieICDPH();
               break;
         }
         // The base handler runs after every button action, including one that only started a
         // worker thread and returned at once.
         base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }
      protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         // Set first because the out parameter must be assigned on every path, including an empty
         // catch.
         BubbleEvent = true;
         try
         {
            // While a save or load thread is running the close is cancelled. A running VAT check
            // is only told to stop, and the form then closes.
            if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
               BubbleEvent = false;
            else
               if (callaza_i_bThreadOverenieICDPH)
                  callaza_i_bThreadOverenieICDPH = false;
         }
         catch
         { }
         // When the close is cancelled, the base handler is skipped and the form stays open.
         if (BubbleEvent) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
      protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         // The value defaults to true, so menu events from every other form reach the base
         // handler.
         BubbleEvent = true;
         // Menu events coming from form 1300 are swallowed here.
         if (pVal.FormUID == "1300") BubbleEvent = false;
         if (BubbleEvent) base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
      protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         // Grid items are named CALLAZA_G plus the section name, while the data tables carry only
         // the section name. That is why the prefix is removed before looking up a data table.
         if (pVal.ItemUID.StartsWith("CALLAZA_G"))
         {
            // The old cell value is captured on focus so that validation can apply the difference
            // to the running total. It stays 0 for columns that have no total item.
            callaza_i_dOldValue = (double)0;
            // A grid column has a total field when an item named with the grid's E prefix plus the
            // column UID was registered during load, for example CALLAZA_GA1 column 5 maps to
            // CALLAZA_EA15.
            if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
            {
               // The value is read from the form data table rather than from the grid.
               // Double.Parse uses the current culture and throws on an empty or non-numeric text.
               callaza_i_dOldValue = Double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
            }
         }
         // The base handler runs for every item, not only for grids.
         base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }
      protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         BubbleEvent = true;
         // The flag is reset on every validate, so the after-action handler only recalculates when
         // this same validation found a total column.
         callaza_i_bGridColCelkom = false;
         if (pVal.ItemUID.StartsWith("CALLAZA_G"))
         {
            // This is the same key built in the focus handler: E prefix plus section plus column
            // UID.
            if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
            {
               callaza_i_bGridColCelkom = true;
            }
            else
            {
               // An empty date in a date column stops validation, so the cell cannot be left
               // without a value.
               if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
               {
                  // Only a null value counts as empty here. An empty string passes.
                  if (this.CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                  {
                     BubbleEvent = false;
                     this.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                  }
               }
            }
         }
         // When the date is missing, the base handler is skipped and validation stays cancelled.
         if (BubbleEvent) base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
      protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
      {
         // The total is recalculated only after a successful change; a failed or unchanged
         // validation leaves it as is.
         if (pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
         {
            // A grid name is passed, so the pane level argument does not pick grids here. The row
            // and old value make CALLAZA_m_PrepocetCelkom adjust the existing total instead of
            // recounting.
            CALLAZA_m_PrepocetCelkom(this.CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
            // Resetting the old value ensures that a later validation without a focus event cannot
            // subtract a stale value.
            callaza_i_dOldValue = (double)0;
         }
         // The base handler runs whether or not a total was recalculated.
         base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }

      // private methods
      // ------------------------------------------------------------------------
      private void CALLAZA_m_LoadForm()
      {
         // Cleared when a section fails to load. The finally block then closes the form.
         bool bSuccess = true;

         try
         {
            // All six toolbar icons are switched off for this form.
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            // ---
            this.CALLAZA_p_SboForm.PaneLevel = 1;
            // The progress bar is bound to item CALLAZA_EPB. The VAT check later resets it in
            // CALLAZA_m_InitItems and advances it through CALLAZA_m_OnOverenieICDPH.
            callaza_i_clsProgressBar = new CALLAZA_ProgressBar(this.CALLAZA_p_SboForm, "CALLAZA_EPB");
            #region LOAD DATA

            // The settings query fills form items from a single record before the parent's values
            // are copied over them.
            CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

            // callaza_i_dtSablonaKH
            CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString();
            // Both header values come from row 0 of the template table. With no template row,
            // Rows[0] throws and the outer catch rethrows with this form's name.
            CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_KSAB"].ToString();
            // Vysavame hodnoty z predchadzajuceho Vykazu
            CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value;
            // Each of these items is copied as the parent shows it now, through CALLAZA_p_Value.
            CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value;            
            CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
            // Unlike its neighbours, EZDN is copied through CALLAZA_p_ValueConverted.
            CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
            CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value;
            CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value;
            // ER3_13 is the sum of the parent's ER3Z, ER4Z, ER5Z, ER6Z, ER9Z, ER12Z and ER13Z, for
            // example 10 + 0 + 5 + 0 + 0 + 2 + 3 gives 20.
            Double dValue = CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER3Z"].CALLAZA_p_ValueConverted);
            dValue += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER4Z"].CALLAZA_p_ValueConverted);
            dValue += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER5Z"].CALLAZA_p_ValueConverted);
            dValue += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER6Z"].CALLAZA_p_ValueConverted);
            dValue += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER9Z"].CALLAZA_p_ValueConverted);
            dValue += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER12Z"].CALLAZA_p_ValueConverted);
            dValue += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER13Z"].CALLAZA_p_ValueConverted);
            // The sum is stored as text through CALLAZA_p_ValueConverted. ToString uses the
            // current culture.
            CALLAZA_p_Items["CALLAZA_ER3_13"].CALLAZA_p_ValueConverted = dValue.ToString();
            // Ak sablona zobrazuje prepocty v mene FC
            if (callaza_i_clsFDDPHCZ19.CALLAZA_p_MenaSablony != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
            {
               // The procedure name depends on whether the template currency differs from the
               // local currency. The CM variants give amounts in the template currency.
               callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPHCM_KH");
               callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPHCM_KH2");
            }
            else
            {
               callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPH_KH");
               callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPH_KH2");
            }
            #endregion
            // Templates and output directories are taken from the add-on and later passed to the
            // XML exporter.
            callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
            callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
            // Grids are built only when the parent is the expected form. Otherwise the form opens
            // with empty grids and no totals registered.
            if (callaza_i_clsFDDPHCZ19 != null)
            {
               // Without rounding the XML export button is disabled.
               if(!callaza_i_bZaokruhlovanie)
                  CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
               string sSekcia = "";
               string sSekciaMeno = "";
               Item sboItem = null;
               string sSelectExecDPHKH = "";
               string sSelectKH = "";
               string sUID = "";
               GridColumn sboGridCol = null;
               BoFieldsType sFieldType;
               string sItemCelkom = "";
               // The captions table is loaded once and filtered in memory for each column.
               System.Data.DataTable dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);
               // Vytvorime datove tabulky a nastavime hlavicku tabuliek
               for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
               {
                  // Prepisemo do premennych
                  sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
                  sSekciaMeno = sSekcia.Replace(".", "");
                  // Action 2 fills the source of section results, and action 21 selects them into
                  // the grid. Both target the _KH2 procedure suffixed with the section name
                  // without dots, for example _KH2A1 for A.1.
                  sSelectExecDPHKH = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Akcia", "2");
                  sSelectExecDPHKH = sSelectExecDPHKH.Replace("callaza_Sekcia", sSekcia);
                  sSelectExecDPHKH = sSelectExecDPHKH.Replace("_KH2\"", "_KH2" + sSekciaMeno + "\"");
                  sSelectKH = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sekcia", sSekcia);
                  sSelectKH = sSelectKH.Replace("callaza_Akcia", "21");
                  sSelectKH = sSelectKH.Replace("_KH2\"", "_KH2" + sSekciaMeno + "\"");
                  // A grid item named CALLAZA_G plus the section name, for example CALLAZA_GA1,
                  // must exist on the form. If it does not, Item throws before the per-section try
                  // and the outer catch rethrows.
                  sboItem = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sSekciaMeno);
                  // The pane of each grid is remembered so that CALLAZA_m_PrepocetCelkom can find
                  // all grids on a pane. Adding the same section twice would throw.
                  callaza_i_htGrids.Add(sSekciaMeno, sboItem.FromPane);
                  Grid sboGrid = (SAPbouiCOM.Grid)(sboItem.Specific);
                  // The form data table is named after the section without dots. This is the name
                  // every later lookup uses.
                  this.CALLAZA_p_SboForm.DataSources.DataTables.Add(sSekciaMeno);
                  try
                  {
                     // Exekucia SELECT-u pre vypln datoveho zdroja grafu
                     CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectExecDPHKH);
                     // Datova tabulka vo forme - naplnenie datami
                     this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sSekciaMeno).ExecuteQuery(sSelectKH);
                     // Nastavenie datovej tabulky do gridu
                     sboGrid.DataTable = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sSekciaMeno);
                     // Zmazanie totalu
                     if (sboGrid.DataTable.GetValue(sboGrid.Columns.Count - 1, 0).ToString() == "null") sboGrid.DataTable.Rows.Remove(0);
                     // Nastavenie svojej hlavičky
                     for (int j = 0; j < sboGrid.Columns.Count; j++)
                     {
                        // Each column has its own try with an empty catch. A failure while setting
                        // up one column skips the rest of that column's setup, and the other
                        // columns carry on.
                        try
                        {
                           sboGridCol = sboGrid.Columns.Item(j);
                           sUID = sboGridCol.UniqueID;
                           // UZ columns are never registered as total columns.
                           if (sUID == "UZ")
                           {
                              // The UZ column links to object type 30 in every section except A.5
                              // and B.3.
                              if (sSekcia != "A.5" && sSekcia != "B.3") ((EditTextColumn)sboGridCol).LinkedObjectType = "30";
                           }
                           else
                           {
                              try
                              {
                                 // A column counts as a total column only if a matching E item
                                 // exists on the form. This registration drives both the focus and
                                 // the validate handlers.
                                 if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + sSekciaMeno + sUID))
                                 {
                                    // The registry holds the item's UniqueID, which is the same
                                    // composed name. Its value, the section name, lets
                                    // CALLAZA_m_PrepocetCelkom pick the items of one grid.
                                    sItemCelkom = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + sSekciaMeno + sUID).UniqueID;
                                    callaza_i_htItemsCelkom.Add(sItemCelkom, sSekciaMeno);
                                 }
                              }
                              catch
                              { }
                           }
                           // The column type is read from the data table, not from the grid
                           // column.
                           sFieldType = sboGrid.DataTable.Columns.Item(sUID).Type;
                           // Every type other than text, date and undefined is treated as numeric
                           // and right-aligned.
                           if ((sFieldType != BoFieldsType.ft_NotDefined)
                              && (sFieldType != BoFieldsType.ft_AlphaNumeric)
                              && (sFieldType != BoFieldsType.ft_Text)
                              && (sFieldType != BoFieldsType.ft_Date))
                           {
                              sboGridCol.RightJustified = true;
                           }
                           if (sFieldType == BoFieldsType.ft_Date)
                           {
                              // The key is grid UID plus column UID, in the same form the validate
                              // handler builds from pVal.ItemUID and pVal.ColUID.
                              callaza_i_alGridDateColumns.Add("CALLAZA_G" + sSekciaMeno + sUID);
                           }
                           // When several caption rows match, the last one wins. With none, the
                           // grid keeps its default header.
                           foreach (DataRow rGridSetting in dtPopisy.Select("U_CALLAZA_ITM='CALLAZA_G" + sSekciaMeno + "' AND U_CALLAZA_COL='" + sUID + "'"))
                           {
                              // UZ and P take only the description; other columns are prefixed
                              // with their UID.
                              if (sUID == "UZ" || sUID == "P")
                                 sboGridCol.TitleObject.Caption = rGridSetting["U_CALLAZA_OBS"].ToString();
                              else
                                 sboGridCol.TitleObject.Caption = sUID + " " + rGridSetting["U_CALLAZA_OBS"].ToString();
                           }
                        }
                        catch 
                        { }
                     }
                     // set Celkom
                     int iGridItemFromPane = sboItem.FromPane;
                     // Totals start from the loaded rows with a full recount for this single grid.
                     CALLAZA_m_PrepocetCelkom(iGridItemFromPane.ToString(), sSekciaMeno, "", -1, (double)0);
                  }
                  catch (Exception ex)
                  {
                     // Any section failure stops the loop, and the finally block closes the form.
                     bSuccess = false;
                     // The message names the failing method. The break below leaves the remaining
                     // sections unloaded.
                     this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                     break;
                  }
               }
            }
         }
         catch (Exception ex)
         {
            // The exception is rethrown with the form name. The finally block still runs first,
            // closing the form if a section had failed.
            throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
         }
         finally
         {
            if (bSuccess == false)
            {
               // Closing the form also fires the close handlers, including the one that runs the
               // action 3 statement.
               this.CALLAZA_p_SboForm.Close();
            }
         }
      }
      //  *** "EXECUTING OPERATIONS" ***  
      private void CALLAZA_m_SaveToXML()
      {
         try
         {
            // The export runs on its own thread so the UI thread returns at once. The value check
            // has already finished on the UI thread by this point.
            Thread newthread = new Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveToXML));
            // The worker threads run as STA so that they can show file dialogs and COM UI calls.
            newthread.SetApartmentState(ApartmentState.STA);
            // Start does not wait. Until the thread sets callaza_i_bThreadSaveToXML, the close
            // handler cannot see that an export is running.
            newthread.Start();
         }
         catch (Exception ex)
         {
            throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
         }
      }
      private void CALLAZA_m_ThreadSaveToXML()
      {
         try
         {
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
            // US culture is set so that numbers in the XML use a dot as the decimal separator.
            CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
            // While this flag is true the close handler cancels closing. The finally block clears
            // it whether or not the export succeeded.
            callaza_i_bThreadSaveToXML = true;
            // The dataset starts empty and receives only the schema. The exporter is given it
            // together with this form to fill.
            DataSet dsXmlStructure = new DataSet();
            CALLAZA_Vykazy udfxVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
            // The encoding text, UTF8 from the constructor, is passed to the exporter unchanged.
            udfxVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
            System.Data.DataTable dtKonstantyX = null;
            string sSabloana = "";
            string sVykoz = "";

            #region DPH KH
            
            sVykoz = "";
            dtKonstantyX = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
            // ESAB holds U_CALLAZA_KSAB from the template row, set in form load. It names both the
            // schema file and the template given to the exporter.
            sSabloana = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

            // The schema path is the schema directory, then the namespace prefix, then the
            // template code, then the schema extension, joined with no separator.
            dsXmlStructure.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace
               + sSabloana + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

            udfxVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, sSabloana, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, dsXmlStructure,
               dtKonstantyX, false, sVykoz, true, 0);
            #endregion
         }
         catch (Exception ex)
         {
            // Errors are shown from the worker thread and are not rethrown, so the thread ends
            // normally.
            this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
         }
         finally
         {
            // The flag is cleared here so a close is allowed again even after a failure.
            callaza_i_bThreadSaveToXML = false;
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
         }
      }
      /// <summary>
      /// Recomputes the total fields that belong to grid columns, then the derived totals in
      /// callaza_i_aVzorceC. An empty grid name means every grid whose pane equals the given pane
      /// level. An empty column means every total item of the grid. A row of -1 means a full
      /// recount, and any other row means one edited cell with the given old value. Errors are
      /// shown in a message box and reported by returning false.
      /// </summary>
      private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
      {
         bool bSucces = true;
         try
         {
            // alItems is not cleared between grids, so with several grids the later ones also see
            // the earlier grids' items.
            ArrayList alGridsKH = new ArrayList();
            ArrayList alItems = new ArrayList();
            // Ak chceme prepocitat vsetky grity na zadanej strane
            if (string.IsNullOrEmpty(callaza_a_sGrid))
            {
               foreach (DictionaryEntry deDE in callaza_i_htGrids)
               {
                  // The stored value is the grid item's FromPane number, compared as text. Pane 3
                  // gives "3", which matches PaneLevel.ToString().
                  if (deDE.Value.ToString() == callaza_a_sPaneLevel)
                     alGridsKH.Add(deDE.Key);
               }
            }
            else
            {
               // With a grid name given, the pane argument is ignored.
               alGridsKH.Add(callaza_a_sGrid);
            }
            string sGridsKH = "";
            Double dItemValue = (double)0;
            Double dCelkom = (double)0;
            string sColumn = "";
            SAPbouiCOM.DataTable dt = null;

            foreach (object loGridKH in alGridsKH)
            {
               sGridsKH = loGridKH.ToString();
               // datova tabulka
               dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sGridsKH);
               if (string.IsNullOrEmpty(callaza_a_sColUID))
               {
                  // Ak chceme prepocitat celkom vsetky litetovky v grite
                  foreach (DictionaryEntry deDE in callaza_i_htItemsCelkom)
                  {
                     if (deDE.Value.ToString() == sGridsKH)
                     {
                        // Every total item registered for this section is added.
                        alItems.Add(deDE.Key);
                     }
                  }
               }
               else
               {
                  // Callers pass a column only when its item is registered, as the validate
                  // handler checks. Otherwise the item lookup below would fail.
                  alItems.Add("CALLAZA_E" + sGridsKH + callaza_a_sColUID);
               }
               foreach (object loItem in alItems)
               {
                  dItemValue = (double)0;
                  // A single-cell change starts from the item's current value; a full recount
                  // starts from zero and sums every row.
                  dCelkom = callaza_a_iRow > -1 ? CALLAZA_m_ParseDouble(CALLAZA_p_Items[loItem.ToString()].CALLAZA_p_ValueConverted) : (double)0;
                  sColumn = loItem.ToString();
                  // The column UID is what remains after the prefix and section are removed. For
                  // example, CALLAZA_EA15 without CALLAZA_EA1 leaves 5.
                  sColumn = sColumn.Replace("CALLAZA_E" + loGridKH.ToString(), "");
                  // ak zmenil hodnotu v automatickom riadku
                  if (callaza_a_iRow > -1)
                  {
                     // odpocitame staru hodnotu a pripocitame novu
                     dItemValue = Double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(loGridKH.ToString()).GetValue(sColumn, callaza_a_iRow).ToString());
                     // For example, a total of 100 with an old cell value of 20 and a new value of
                     // 35 becomes 100 - 20 + 35 = 115.
                     dCelkom = dCelkom - callaza_a_dOldValue + dItemValue;
                     CALLAZA_p_Items[loItem.ToString()].CALLAZA_p_ValueConverted = dCelkom.ToString();
                     // A single-cell change has one item, so the loop ends after it. The formula
                     // pass below still runs for that grid.
                     break;
                  }
                  // A full recount adds every row to zero. For example, rows of 10, 20.5 and 0
                  // give 30.5.
                  for (int i = 0; i < dt.Rows.Count; i++)
                  {
                     // Double.Parse throws on an empty or non-numeric cell. The catch below shows
                     // the message and the method returns false.
                     dItemValue = Double.Parse(this.CALLAZA_p_SboForm.DataSources.DataTables.Item(loGridKH.ToString()).GetValue(sColumn, i).ToString());
                     dCelkom = dCelkom + dItemValue;
                  }
                  // The unrounded sum is written as text through CALLAZA_p_ValueConverted.
                  CALLAZA_p_Items[loItem.ToString()].CALLAZA_p_ValueConverted = dCelkom.ToString();
               }

               string sEXXXprika = "";
               string sEXXZ = "";
               string EXXC = "";
               bool bAdd = false;
               // callaza_i_aVzorceC rows are grouped by their first column; each run of equal
               // targets sums the items in the second column into that target. The loop depends on
               // rows with the same target being adjacent: a target split into two runs would be
               // overwritten by the second partial sum. Example: EH2Z = EA47 + EA49 + EA53 + EA55,
               // so 100 + 20 + 0 + 5 gives 125.
               for (int i = 0; i < (callaza_i_aVzorceC.Length) / 2; i++)
               {
                  sEXXXprika = callaza_i_aVzorceC[i, 0];
                  if (sEXXXprika != sEXXZ)
                  {
                     // A new target name closes the previous run, which is written here before the
                     // sums are reset. The last run has no following row, so it is written after
                     // the loop.
                     if (sEXXZ != "" && bAdd)
                     {
                        // Rounding to whole units happens only on the formula targets and only
                        // when rounding is enabled. The per-column totals above stay unrounded.
                        if (callaza_i_bZaokruhlovanie)
                           dCelkom = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(dCelkom), 0));
                        // The finished target is written as text, possibly after rounding.
                        CALLAZA_p_Items[sEXXZ].CALLAZA_p_ValueConverted = dCelkom.ToString();
                     }
                     sEXXZ = sEXXXprika;
                     bAdd = false;
                     dItemValue = (double)0;
                     dCelkom = (double)0;
                  }
                  EXXC = callaza_i_aVzorceC[i, 1];
                  // A target is written only when at least one of its source items was
                  // recalculated in this pass, so totals belonging to other grids keep their
                  // current values.
                  bAdd = bAdd || alItems.Contains(EXXC);
                  // Every source of the target is read from its item, recalculated or not. The
                  // written target is therefore always the sum of all its sources as they stand
                  // now.
                  dItemValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[EXXC].CALLAZA_p_ValueConverted);
                  dCelkom = dCelkom + dItemValue;
               }
               // This flushes the final run of the formula table, which the in-loop flush never
               // reaches.
               if (bAdd)
               {
                  if (callaza_i_bZaokruhlovanie)
                     dCelkom = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(dCelkom), 0));
                  // After the loop, sEXXXprika holds the target of the last table row, so this
                  // writes the last run's sum.
                  CALLAZA_p_Items[sEXXXprika].CALLAZA_p_ValueConverted = dCelkom.ToString();
               }
            }
         }
         catch (Exception ex)
         {
            bSucces = false;
            this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
         }
         // False means an exception was caught and shown. Callers in this form do not check the
         // result.
         return bSucces;
      }
      /// <summary>
      /// Checks the header and the rows of each section for required fields. It writes the problems
      /// to a text file under the reports directory and returns true only when there are no errors,
      /// or when the user accepts non-blocking errors. A missing value in column 4, or 7 in A.3
      /// (bErr4), always blocks the export.
      /// </summary>
      private bool CALLAZA_m_KontrolaHodnot()
      {
         // Set to false only when errors are found. It returns to true only if the user accepts
         // non-blocking errors.
         bool bSuccess = true;
         try
         {
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_25"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
            #region KONTROLA - VALIDITA UDAJOV
            string sSekcia = "";
            string sSekciaMeno = "";
            SAPbouiCOM.DataTable dt;
            string sDatum;
            DateTime dtDatum;
            ArrayList alChybne = new ArrayList();
            string sCHybaUvod = "";
            string sCarka = "";
            string sCHybaColumn = "";
            string sColumn = "";
            bool bTRUE = false;
            int iErr = 0;
            bool bErr4 = false;
            // The report file path is built from the reports directory and the form name.
            // CALLAZA_m_SetPath then turns it into a txt path.
            string sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
            sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(sOutputFile, "txt");
            // Kontrola daneho prenosu
            sDatum = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
            if (sDatum == "")
            {
               bTRUE = true;
               sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
               sCarka = ", ";
            }
            // Kontrola danej udaje FU
            sDatum = CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_ValueConverted;
            if (sDatum == "")
            {
               bTRUE = true;
               sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
               sCarka = ", ";
            }
            if (bTRUE)
            {
               iErr = iErr + 1;
               alChybne.Add(sCHybaUvod);
            }
            // Kontrola jednotlivych hodnot
            for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
            {
               // Prepisemo do premennych
               sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
               sSekciaMeno = sSekcia.Replace(".", "");
               Item item = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sSekciaMeno);
               // datova tabulka
               dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sSekciaMeno);
               sDatum = "";
               // Every row starts with fresh message buffers. A row with one or more failed checks
               // adds exactly one line to alChybne and one to iErr.
               for (int j = 0; j < dt.Rows.Count; j++)
               {
                  bTRUE = false;
                  sCHybaColumn = "";
                  sCHybaUvod = "";
                  sCarka = "";
                  sColumn = "";
                  // Column numbers refer to the DataTable column UIDs of the section, which differ
                  // by section, for example the partner name is in column 6 in A.3 and in column 3
                  // elsewhere.
                  if (sSekcia == "A.1" || sSekcia == "A.4")
                  {
                     sDatum = dt.GetValue("2", j).ToString(); // Cislo DIC 
                     if (sDatum == "")
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                        sCarka = ", ";
                     }
                  }
                  if (sSekcia == "A.1" || sSekcia == "B.1")
                  {
                     if (sSekcia == "A.1") sColumn = "6"; else sColumn = "11";
                     sDatum = dt.GetValue(sColumn, j).ToString();
                     if (sDatum == "")
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12").Replace("callaza_Column", sColumn);
                        sCarka = ", ";
                     }
                  }
                  if (sSekcia == "A.1" || sSekcia == "B.1" || sSekcia == "A.2" || sSekcia == "A.3" || sSekcia == "A.4")
                  {
                     // Both a null cell and an empty value in this column set bErr4. Either one
                     // blocks the export later.
                     if (sSekcia == "A.3") sColumn = "7"; else sColumn = "4";
                     if (dt.GetValue(sColumn, j) != null)
                     {
                        sDatum = dt.GetValue(sColumn, j).ToString();
                        if (sDatum == "")
                        {
                           bTRUE = true;
                           bErr4 = true;
                           sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", sColumn);
                           sCarka = ", ";
                        }
                     }
                     else
                     {
                        bTRUE = true;
                        bErr4 = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", sColumn);
                        sCarka = ", ";
                     }
                  }
                  if (sSekcia == "A.1" || sSekcia == "A.2" || sSekcia == "A.3" || sSekcia == "A.4" || sSekcia == "B.1" || sSekcia == "B.2")
                  {
                     if (sSekcia == "A.3") sColumn = "6"; else sColumn = "3";
                     sDatum = dt.GetValue(sColumn, j).ToString();
                     if (sDatum == "")
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08").Replace("callaza_Column", sColumn);
                        sCarka = ", ";
                     }
                     else if (sDatum.IndexOf(" ") > -1)
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09").Replace("callaza_Column", sColumn);
                        sCarka = ", ";
                     }
                  }
                  //Datum DUZP od
                  if (sSekcia == "A.4")
                  {
                     sColumn = "11";
                     sDatum = dt.GetValue(sColumn, j).ToString();
                     if (sDatum == "")
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20");
                        sCarka = ", ";
                     }
                  }
                  //Datum DUZP do
                  if (sSekcia == "A.4" || sSekcia == "B.2")
                  {
                     sColumn = "12";
                     sDatum = dt.GetValue(sColumn, j).ToString();
                     if (sDatum == "")
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21");
                        sCarka = ", ";
                     }
                  }
                  //Cislo objednavky (Kupujúceho)
                  if (sSekcia == "B.1" || sSekcia == "B.2")
                  {
                     sColumn = "2";
                     sDatum = dt.GetValue(sColumn, j).ToString();
                     if (sDatum == "")
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
                        sCarka = ", ";
                     }
                  }
                  //Cislo objednavky (Dodávateľa)
                  if (sSekcia == "B.2")
                  {
                     sColumn = "2";
                     sDatum = dt.GetValue(sColumn, j).ToString();
                     if (sDatum == "")
                     {
                        bTRUE = true;
                        sCHybaUvod = sCHybaUvod + sCarka + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
                        sCarka = ", ";
                     }
                  }
                  if (bTRUE)
                  {
                     string suzDIC = dt.GetValue("UZ", j).ToString();
                     // The line starts with message 02, the section and the UZ value. Identifying
                     // columns follow by section, then message 06 and the collected row messages.
                     sCHybaColumn = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + sSekcia + ", UZ=" + suzDIC;
                     switch (sSekcia)
                     {
                        case "A.1":
                        case "A.2":
                        case "A.4":
                        case "B.1":
                        case "B.2":
                           sColumn = "2";
                           string sDIC = dt.GetValue(sColumn, j).ToString();
                           sCHybaColumn = sCHybaColumn + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + sDIC;
                           sColumn = "3";
                           string sOdberatel = dt.GetValue(sColumn, j).ToString();
                           sCHybaColumn = sCHybaColumn + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", sColumn) + sOdberatel;
                           sDatum = "";
                           // A date in column 4 is printed as dd.MM.yyyy. Null, an empty value and
                           // 0 are printed as an empty text.
                           if (dt.GetValue("4", j) != null)
                           {
                              sDatum = dt.GetValue("4", j).ToString();
                              // A value of 0 in column 4 is treated as no date and is not parsed.
                              if (sDatum != "" && sDatum != "0")
                              {
                                 dtDatum = Convert.ToDateTime(sDatum);
                                 sDatum = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(dtDatum, "dd.MM.yyyy");
                              }
                           }
                           sCHybaColumn = sCHybaColumn + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + sDatum;
                           break;
                        case "A.3":
                           sColumn = "2";
                           string sDIC2 = dt.GetValue(sColumn, j).ToString();
                           sCHybaColumn = sCHybaColumn + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + sDIC2;
                           sColumn = "6";
                           string sOdberatel2 = dt.GetValue(sColumn, j).ToString();
                           sCHybaColumn = sCHybaColumn + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", sColumn) + sOdberatel2;
                           break;
                     }
                     iErr = iErr + 1;
                     alChybne.Add(sCHybaColumn + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + sCHybaUvod);
                  }
               }
            }
            // With any error, the result starts as false before the user is asked.
            if (iErr > 0)
            {
               bSuccess = false;
               // Without the reports directory no error file is written, but the messages still
               // follow.
               if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
               {
                  callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
                  callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n";
                  callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                  this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
               }
               else
               {
                  CALLAZA_m_ZapisDoSuboruChybne(sOutputFile, alChybne);
                  callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", sOutputFile);
                  // Answer 1 (Yes) opens the report in Notepad. A failure to start Notepad is
                  // ignored.
                  if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                  {
                     try
                     {
                        Process.Start("notepad.exe", "\"" + sOutputFile + "\"");
                     }
                     catch { }
                  }
               }
               if (bErr4)
               {
                  this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
               }
               else
               {
                  // Without a blocking error, Yes lets the export go ahead despite the listed
                  // errors.
                  if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                  {
                     bSuccess = true;
                  }
               }
            }
            #endregion
         }
         catch (Exception ex)
         {
            bSuccess = false;
            // Any exception during the check is rethrown with the method name. The export is then
            // not started.
            throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + ex.Message);
         }
         return bSuccess;
      }
      private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, System.Collections.ArrayList callaza_a_alChybne)
      {
         StreamWriter writer = null;
         try
         {
            // StreamWriter creates or overwrites the file, so each check replaces the previous
            // report. Every entry becomes one line.
            writer = new StreamWriter(callaza_a_sOutputFile);
            string sChyba;
            for (int i = 0; i < callaza_a_alChybne.Count; i++)
            {
               sChyba = callaza_a_alChybne[i].ToString();
               writer.WriteLine(sChyba);
            }
         }
         catch (Exception ex)
         {
            throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ex.Message);
         }
         finally
         {
            // The writer is closed even when writing fails.
            if (writer != null) writer.Close();
         }
      }
      private void CALLAZA_m_PrintZoznamDokladov()
      {
         try
         {
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
            CALLAZA_TlacDPHZoznamDokladov udfxTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
            // Nastavenie premennych a metod
            udfxTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; 
            udfxTlacDPHZoznamDokladov.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
            udfxTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
            udfxTlacDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
            // The state and the currency passed below are fixed to CZ and CZK.
            udfxTlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "CZ";
            udfxTlacDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
            udfxTlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
            //ak je nasatveny typ Zoznam Dokladov Prijatych Plnení Oprav. danovy doklad
            if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
            {
               // When OZDTV1 is 2, Akcia3 is set to E. Otherwise it keeps whatever
               // CALLAZA_TlacDPHZoznamDokladov sets by default.
               udfxTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
            }
            // The period and the recalculation setting come from the values copied from the parent
            // at construction.
            udfxTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKH(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "CZK");
         }
         catch (Exception ex)
         {
            throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
         }
         finally
         {
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
         }
      }

      //  *** "LOAD FROM XML AND PRINT XML FUNCTIONS" ***  
      private void CALLAZA_m_LoadFromXML()
      {
         try
         {
            // The form is frozen on the UI thread before the import thread starts. The thread's
            // finally block unfreezes it.
            this.CALLAZA_p_SboForm.Freeze(true);
            Thread newthread = new Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadLoadFromXML));
            newthread.SetApartmentState(ApartmentState.STA);
            newthread.Start();
         }
         catch (Exception exc)
         {
            throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + exc.Message);
         }
      }
      private void CALLAZA_m_ThreadLoadFromXML()
      {
         string sOutputDir = string.Empty;
         string sFileName = string.Empty;
         try
         {
            callaza_i_bThreadLoadFromXML = true;
            // An empty output directory opens the dialog in the reports directory. A directory
            // that is set but does not exist only shows a message, and nothing is loaded.
            sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
            if (sOutputDir.Equals(string.Empty))
            {
               sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
            }
            else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
            {
               sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
            }
            else
            {
               callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
               this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sOutputDir), 1, "", "", "");
            }

            // A cancelled or skipped dialog leaves the file name empty, so nothing is loaded.
            if (!sFileName.Equals(string.Empty))
            {
               ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
               CALLAZA_Vykazy udfxVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
               // The file is loaded into this form's items and grids for the template in ESAB. The
               // text kv_dph_2014 is passed as it stands.
               udfxVykazy.CALLAZA_m_LoadVykaz2(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, sFileName, "kv_dph_2014");
               for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
               {
                  // Grids are assumed to lie on panes 2 and up in section order, so pane i + 2 is
                  // recalculated for section i.
                  CALLAZA_m_PrepocetCelkom((i + 2).ToString(), callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, (double)0);
               }
               // Colours left from an earlier VAT check are reset for the new data.
               CALLAZA_m_OdznacenieICDPH();
            }
         }
         catch (Exception exc)
         {
            this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
         }
         finally
         {
            // The flag is cleared and the form unfrozen even when the import fails.
            callaza_i_bThreadLoadFromXML = false;
            this.CALLAZA_p_SboForm.Freeze(false);
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
         }
      }
      //  *** "DIC OVERENIE FUNCTIONS" ***  
      private void CALLAZA_m_OverenieICDPH()
      {
         try
         {
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
            // The check starts only when the user answers 1 (Yes).
            if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
            {
               // The progress field and progress bar are reset before the thread starts, because
               // CALLAZA_m_ProgressMessage writes to that field.
               CALLAZA_m_InitItems();
               // The check runs on an STA thread so the UI thread stays responsive. The close
               // handler can stop it by clearing its flag.
               Thread newthread = new Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
               newthread.SetApartmentState(ApartmentState.STA);
               newthread.Start();
            }
         }
         catch (Exception exc)
         {
            throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + exc.Message);
         }
      }
      /// <summary>
      /// Collects the distinct non-empty VAT numbers from section A.2 that are not yet cached as
      /// valid and do not start with EU. Each is checked with the online service and the A.2 cells
      /// are coloured by the result. Clearing callaza_i_bThreadOverenieICDPH, as the close handler
      /// does, stops every loop.
      /// </summary>
      private void CALLAZA_m_ThreadOverenieICDPH()
      {
         // The flag is set before anything else. A close request during the check then clears it,
         // and every loop below breaks.
         callaza_i_bThreadOverenieICDPH = true;
         try
         {
            //------------------------------------------------------------------
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
            // The three buttons stay disabled until the finally block, which enables them again
            // only when the check was not cancelled.
            this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
            this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
            this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
            long lTotalRecordCount = 0;
            long lCurrentRecordCount = 0;
            ArrayList alDIC = new ArrayList();
            SAPbouiCOM.DataTable dt;
            string sSekcia = "";
            string sSekciaMeno = "";
            Item sboItem = null;
            string sDatum;
            ArrayList alNeplatne = new ArrayList();
            ArrayList alNeoverene = new ArrayList();
            // The report name is built from the reports directory, the form name and _DIC_, then
            // made into a txt path.
            string sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + this.CALLAZA_p_FormName + "_DIC_";
            sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(sOutputFile, "txt");
            CALLAZA_VatService servicesAndTests;
            string sCountryCode = "";
            string sVAT = "";
            for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
            {
               if (!this.callaza_i_bThreadOverenieICDPH)
               {
                  break;
               }
               // Prepisemo do premennych
               sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
               // DIC
               if (sSekcia == "A.2")
               {
                  sSekciaMeno = sSekcia.Replace(".", "");
                  if (this.callaza_i_bThreadOverenieICDPH)
                  {
                     // datova tabulka
                     dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sSekciaMeno);
                     sDatum = "";
                     for (int j = 0; j < dt.Rows.Count; j++)
                     {
                        sDatum = dt.GetValue("2", j).ToString(); // Cislo DIC 
                        if (sDatum != "")
                        {
                           // Each number is queued once. Cached valid numbers and EU-prefixed ones
                           // are never sent to the service.
                           if ((!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(sDatum)) && (!alDIC.Contains(sDatum)) && (!sDatum.StartsWith("EU")))
                           {
                              alDIC.Add(sDatum);
                           }
                        }
                     }
                  }
               }
            }
            servicesAndTests = new CALLAZA_VatService();
            sCountryCode = "";
            sVAT = "";
            // The progress total is the number of distinct numbers queued. It may be 0, in which
            // case no progress event is raised.
            lTotalRecordCount = alDIC.Count;
            CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
            // Vytvorime ovl udalost
            callaza_Inserting += new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
            foreach (object loDIC in alDIC)
            {
               if (!this.callaza_i_bThreadOverenieICDPH)
               {
                  break;
               }
               // The first two characters are the country code and the rest is the number. Values
               // of two characters or fewer count as invalid without a query.
               if (loDIC.ToString().Length > 2)
               {
                  // For example, DE123 gives the country code DE and the number 123.
                  sCountryCode = loDIC.ToString().Substring(0, 2);
                  sVAT = loDIC.ToString().Substring(2, (loDIC.ToString().Length - 2));
                  // The service writes its error text into the shared callaza_i_sErrMsg field,
                  // overwriting any earlier message.
                  if (servicesAndTests.m_CheckVatService(sCountryCode, sVAT, out callaza_i_sErrMsg))
                  {
                     // Valid numbers are cached on the add-on and skipped by later checks.
                     CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(loDIC);
                  }
                  else
                  {
                     // A false result with an error text means the service could not answer, so
                     // the number is unverified. A false result without text means it is invalid.
                     if (callaza_i_sErrMsg != "")
                     {
                        alNeoverene.Add(loDIC);
                     }
                     else
                     {
                        alNeplatne.Add(loDIC);
                     }
                  }
               }
               else
               {
                  alNeplatne.Add(loDIC);
               }

               // Vyvolame udalost - callaza_Inserting
               lCurrentRecordCount = lCurrentRecordCount + 1;
               // The arguments carry the total and the count so far, for example 3 of 5, to the
               // progress bar handler.
               CALLAZA_InsertingEventArgs Args = new CALLAZA_InsertingEventArgs(lTotalRecordCount, lCurrentRecordCount);
               CALLAZA_m_OnInserting(Args);
            }
            // Oznacenie
            bool bSt1 = false;
            bool bSt2 = false;
            bool bSt3 = false;
            // The form stays frozen during colouring. It is unfrozen only in the finally block,
            // and only if the check was not cancelled.
            this.CALLAZA_p_SboForm.Freeze(true);
            for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
            {
               if (!this.callaza_i_bThreadOverenieICDPH)
               {
                  break;
               }
               // Prepisemo do premennych
               sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
               if (sSekcia == "A.2")
               {
                  sSekciaMeno = sSekcia.Replace(".", "");
                  sboItem = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sSekciaMeno);
                  Grid sboGrid = (SAPbouiCOM.Grid)(sboItem.Specific);
                  dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sSekciaMeno);
                  sDatum = "";
                  int CurrentColor = 0;
                  for (int j = 0; j < dt.Rows.Count; j++)
                  {
                     sDatum = dt.GetValue("2", j).ToString(); // Cislo DIC 
                     if (sDatum != "")
                     {
                        if (!this.callaza_i_bThreadOverenieICDPH)
                        {
                           break;
                        }
                        if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(sDatum))
                        {
                           bSt1 = true;
                           // Black is built from its channels, which gives 0. Red gives 255 in the
                           // same way. The row index is shifted by one for SetCellFontColor.
                           CurrentColor = Color.Black.R | Color.Black.G | Color.Black.B;
                           sboGrid.CommonSetting.SetCellFontColor(j + 1, 2, CurrentColor);
                        }
                        else if (sDatum.StartsWith("EU"))
                        {
                           // EU-prefixed and unverified numbers each get a fixed colour value of
                           // their own. The bSt flags record which kinds of number were seen.
                           CurrentColor = 16711680;
                           sboGrid.CommonSetting.SetCellFontColor(j + 1, 2, CurrentColor);
                        }
                        else if (alNeoverene.Contains(sDatum))
                        {
                           bSt3 = true;
                           CurrentColor = 886527;
                           sboGrid.CommonSetting.SetCellFontColor(j + 1, 2, CurrentColor);
                        }
                        else
                        {
                           bSt2 = true;
                           CurrentColor = Color.Red.R | Color.Red.G | Color.Red.B;
                           sboGrid.CommonSetting.SetCellFontColor(j + 1, 2, CurrentColor);
                        }
                     }
                  }
               }
            }
            
            // All valid numbers give message 02. Any invalid or unverified one gives message 01.
            // When no numbers were coloured, or only EU-prefixed ones, message 06 is shown.
            // Nothing is shown after a cancel.
            if (bSt2 == false && bSt1 == true && this.callaza_i_bThreadOverenieICDPH && !bSt3)
            {
               this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
            }
            else if ((bSt2 || bSt3) && this.callaza_i_bThreadOverenieICDPH)
            {
               callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
               if (bSt2)
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
               else
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
               if (bSt3)
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
               else
                  callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
               callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
               callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", sOutputFile);
               // Yes writes the invalid and unverified lists to the report and opens it in
               // Notepad.
               if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
               {
                  CALLAZA_m_ZapisDoSuboruDIC(sOutputFile, ref alNeplatne, ref alNeoverene);
                  try
                  {
                     Process.Start("notepad.exe", "\"" + sOutputFile + "\"");
                  }
                  catch { }
               }
               // Clears the text that CALLAZA_m_ProgressMessage wrote before the checks started.
               CALLAZA_m_ProgressMessage("");
            }
            else if (this.callaza_i_bThreadOverenieICDPH)
            {
               this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
            }
         }
         catch (Exception exc)
         {
            // Errors are shown from the worker thread. The finally block still runs its cleanup.
            this.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
         }
         finally
         {
            // The form is unfrozen and the buttons re-enabled only when the check was not
            // cancelled.
            if (this.callaza_i_bThreadOverenieICDPH)
            {
               this.CALLAZA_p_SboForm.Freeze(false);
               callaza_i_bThreadOverenieICDPH = false;
               this.CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
               this.CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
               // The export button is enabled again only when rounding is on, as form load also
               // sets it.
               this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
            }
            ((SAPbouiCOM.IStatusBar)this.CALLAZA_p_SboApplication.StatusBar).SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            // Odstranime ovl udalost
            callaza_Inserting -= new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
         }
      }
      /// <summary>
      /// Resets the font colour of each A.2 row that holds a number, using the value built from
      /// black's channels. It is called after an XML import and throws with the form name on
      /// failure.
      /// </summary>
      private void CALLAZA_m_OdznacenieICDPH()
      {
         try
         {
            ArrayList alDIC = new ArrayList();
            SAPbouiCOM.DataTable dt;
            string sSekcia = "";
            string sSekciaMeno = "";
            Item sboItem = null;
            string sDatum;

            for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
            {
               // Prepisemo do premennych
               sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
               // DIC
               if (sSekcia == "A.2")
               {
                  sSekciaMeno = sSekcia.Replace(".", "");
                  sboItem = this.CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + sSekciaMeno);
                  Grid sboGrid = (SAPbouiCOM.Grid)(sboItem.Specific);
                  // datova tabulka
                  dt = this.CALLAZA_p_SboForm.DataSources.DataTables.Item(sSekciaMeno);
                  int CurrentColor = 0;
                  for (int j = 0; j < dt.Rows.Count; j++)
                  {
                     sDatum = dt.GetValue("2", j).ToString();
                     if (sDatum != "")
                     {
                        CurrentColor = Color.Black.R | Color.Black.G | Color.Black.B;
                        sboGrid.CommonSetting.SetCellFontColor(j + 1, 1, CurrentColor);
                     }
                  }
               }
            }
         }
         catch (Exception exc)
         {
            throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + exc.Message);
         }
      }
      /// <summary>
      /// Combines CALLAZA_HDPO and the CALLAZA_ODPR choice (1 or 2) into CALLAZA_ODPRR: 1 or 3
      /// without HDPO = Y, and 2 or 4 with it. Other values leave CALLAZA_ODPRR unchanged.
      /// </summary>
      private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
      {
         try
         {
            if (callaza_a_sNastavit == "CALLAZA_ODPRR")
            {
               // Any HDPO value other than Y counts as no.
               if (CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
               {
                  if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                  {
                     CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";
                  }
                  if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                  {
                     CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                  }
               }
               else
               {
                  if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                  {
                     CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";
                  }
                  if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                  {
                     CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                  }
               }
            }
         }
         catch (Exception ex)
         {
            throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
         }
      }
      /// <summary>
      /// Caches the CALLAZA_EPS edit text that CALLAZA_m_ProgressMessage writes to, and restores
      /// and clears the progress bar. It must run before the VAT thread starts.
      /// </summary>
      private void CALLAZA_m_InitItems()
      {
         try
         {
            this.callaza_i_sboEPS = (SAPbouiCOM.EditText)this.CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
            this.callaza_i_sboEPS.String = "";
            callaza_i_clsProgressBar.CALLAZA_m_Restore();
            this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
         }
         catch (Exception ex)
         {
            throw ex;
         }
      }
      private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
      {
         try
         {
            // The event's maximum and current values are copied to the progress bar, which is then
            // redrawn.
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
            sender = null;
            // A garbage collection is forced after every progress update.
            GC.Collect();
         }
      }
      private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
      {
         // Writes to the edit text cached by CALLAZA_m_InitItems. It relies on that call having
         // run first.
         this.callaza_i_sboEPS.String = callaza_a_sMessage;
      }
      private void CALLAZA_m_ZapisDoSuboruDIC(string callaza_a_sOutputFile, ref System.Collections.ArrayList callaza_a_alNeplatne, ref System.Collections.ArrayList callaza_a_alNeoverene)
      {
         StreamWriter writer = null;
         try
         {
            writer = new StreamWriter(callaza_a_sOutputFile);
            string sError;
            // Each heading, 09 for invalid and 10 for unverified, is written only when its list
            // has entries. Each number follows on its own line.
            if (callaza_a_alNeplatne.Count > 0)
            {
               sError = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
               writer.WriteLine(sError);
            }
            for (int i = 0; i < callaza_a_alNeplatne.Count; i++)
            {
               sError = callaza_a_alNeplatne[i].ToString();
               writer.WriteLine(sError);
            }
            if (callaza_a_alNeoverene.Count > 0)
            {
               sError = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
               writer.WriteLine(sError);
            }
            for (int i = 0; i < callaza_a_alNeoverene.Count; i++)
            {
               sError = callaza_a_alNeoverene[i].ToString();
               writer.WriteLine(sError);
            }
         }
         catch (Exception ex)
         {
            throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + ex.Message);
         }
         finally
         {
            if (writer != null) writer.Close();
         }
      }

      // ovl udalosti
      private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
      {
         // With no subscriber the event is null, and nothing is raised.
         if (callaza_Inserting != null)
         {
            callaza_Inserting(this, callaza_EventArgs);
         }
      }
   }
}
