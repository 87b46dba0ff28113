/*
 * Drives a multi-pane report form. When it is opened from a CALLAZA_FDDPH21 parent, it copies the
 * parent's period, template, rounding and additional-report settings, then fills numbered
 * statement templates from CALLAZA_m_GetSelectFromXml by replacing placeholder tokens. On load it
 * creates one SAPbouiCOM data table and grid per section row, runs an action-2 call and then an
 * action-21 query for each, sets the column widths from label items, and registers total items and
 * date columns. The focus and validate handlers share callaza_i_dOldValue and
 * callaza_i_bGridColCelkom to keep each total item equal to its column sum after an edit, and
 * CALLAZA_m_PrepocetCelkom also recounts whole panes after load and import. XML export (gated by
 * CALLAZA_m_KontrolaHodnot), XML import and the VAT-number check each run on their own STA thread
 * with a busy flag that the close handler reads, and closing runs action 3 against the _KV3
 * variant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using SAPbouiCOM;
using SAPbobsCOM;
using CrystalDecisions.Shared;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDKVDPH21 : CALLAZA.Base.Form.CALLAZA_Form
    {
	    // atributy
	
	    public event callaza_InsertingEventHandler callaza_Inserting;
	
        /// <summary>
        /// Builds every statement the form needs before the form is shown. Each template comes from
        /// CALLAZA_m_GetSelectFromXml by number, and its tokens are filled by string Replace, which
        /// replaces every occurrence of a token and leaves the text unchanged when the token is
        /// absent. The date, database, section, action and procedure-name tokens are still present
        /// after the constructor. CALLAZA_m_LoadForm fills the date and procedure name in the
        /// stored fields. The section loop and the close handler fill the rest on local copies, so
        /// the stored strings keep those tokens for repeated use.
        /// </summary>
        public CALLAZA_FDKVDPH21(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // natavenie atributov

            callaza_i_sErrMsg = string.Empty;

            // Both directories stay empty until CALLAZA_m_LoadForm copies the add-on's templates
            // and reports paths into them; the XML export thread passes both to CALLAZA_Vykazy.
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            // Without a CALLAZA_FDDPH21 parent the time stamp stays empty, and the callaza_Znacka
            // token in all three exec statements is replaced by an empty string.
            callaza_i_sCasovaZnacka = "";
            // Passed unchanged as CALLAZA_p_Encoding to CALLAZA_Vykazy in the XML export thread.
            callaza_i_sTypVystupu = "UTF8";
            
            // Maps a section item name without dots, for example "A1", to the pane its grid sits
            // on. It is filled once per section in CALLAZA_m_LoadForm and read by the pane-wide
            // recount in CALLAZA_m_PrepocetCelkom.
            callaza_i_htGrids = new Hashtable();
            // Maps a total edit-item UID to its section item name, for example "CALLAZA_EA18" to
            // "A1". Only columns with a matching CALLAZA_E item on the form get an entry. The
            // focus and validate handlers use the key set to decide whether an edited cell affects
            // a total.
            callaza_i_htItemsCelkom = new Hashtable();
            // Holds grid UID plus column UID, for example "CALLAZA_GA13", for each column whose
            // data-table type is a date; the validate handler refuses a null value in these cells.
            callaza_i_alGridDateColumns = new ArrayList();

            // Group database name, copied from the parent during load. It fills
            // callaza_DatabazaSKUP in the group close call and is the second entry of the
            // CALLAZA_CSKDB combo.
            callaza_i_sDatabazaSKUP = "";
            // Either "" or "0". It is appended to the action number, so the section call uses "2"
            // or "20", and it is also handed to the document-list print.
            callaza_i_sAkcia2 = "";

            // Allowed unit texts for the unit columns checked in CALLAZA_m_KontrolaHodnot; the
            // four values are added at the end of the constructor.
            callaza_i_alPovoleneMerneJednotky = new ArrayList();

            // Period start and end, conversion setting and template code, all copied from the
            // parent in CALLAZA_m_SettingParentForms. The start date feeds the callaza_DatumOd
            // token, and all four are passed to the document-list print.
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sTemplateDPH = "";

            // Statement texts, kept after their fixed tokens are filled.
            // callaza_i_sSelectExecDPHKV serves the close call, callaza_i_sSelectExecDPHKV_H the
            // per-section load, and callaza_i_sSelectExecDPHKV_H30 the group-database close call.
            callaza_i_sSelectSablonaKV = "";
            callaza_i_sSelectSekcie = "";
            callaza_i_sSelectExecDPHKV = "";
            callaza_i_sSelectLVNastavenia = "";
            callaza_i_sSelectExecDPHKV_H = "";
            callaza_i_sSelectExecDPHKV_H30 = "";

            // CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read this field, so it has to be set
            // before the first CALLAZA_m_GetSelectFromXml call below.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // This must run before the parent is read below, because it sets callaza_i_clsFDDPH21
            // and the period and flag fields used by the replacements that follow.
            CALLAZA_m_SettingParentForms();	// nastavenia rodicovskych objektov

            // Statement 1 returns the template row. Its callaza_parameter and callaza_DatumOd
            // tokens are filled only when the parent is known; without a parent the text is run
            // with the tokens still in it.
            callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                // At this point callaza_i_sDatumOd already holds the parent's date, because the
                // parent settings were read earlier in the constructor.
                callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
            }
            // The row read here supplies U_CALLAZA_SAB for the sections query, and both
            // U_CALLAZA_SAB and U_CALLAZA_KSAB for the header items during load.
            callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);

            // Sections are loaded only when exactly one template row is found. The form load reads
            // Rows[0] of this table and loops over the sections table.
            if (callaza_i_dtSablonaKV.Rows.Count == 1)
            {
                callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
                // The template's U_CALLAZA_SAB value selects the section rows. During load, each
                // row's "Sekcia" text, for example "B.3.1", names a grid, a data table and a
                // procedure suffix.
                callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
                callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
            }

            // Statement 3 becomes the exec text used when the form closes. The add-on prefix and
            // code replace PrefixNamespaceAddOnCode, and the time stamp and form number taken from
            // the parent fill their tokens.
            callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                // The rounding flag is written into the statement as "Y" or "N". The same parent
                // flag later decides whether XML export stays enabled.
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // Statement 4 is only stored here. CALLAZA_m_LoadForm hands it to
            // CALLAZA_m_SetItemsValuesFromRecord, which fills form items before the parent values
            // are copied over some of them.
            callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

            // The _H copy is built from the same statement 3 as callaza_i_sSelectExecDPHKV, with
            // the same replacements. The two differ only after load, where this copy gets the
            // procedure name ending in 2 (DPH_KV2 or DPHCM_KV2) and is used once per section.
            callaza_i_sSelectExecDPHKV_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // Statement 30 gets the same fixed tokens as statement 3. It is run only from the
            // close handler, and only when group VAT is on.
            callaza_i_sSelectExecDPHKV_H30 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 30);
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
            callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
            if (callaza_i_clsFDDPH21 != null)
            {
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
            }

            // Unit values are compared with ArrayList.Contains, which uses string equality, so the
            // match is exact and case-sensitive: "kg" passes, while "KG" or "kg " is reported.
            callaza_i_alPovoleneMerneJednotky.Add("t");
            callaza_i_alPovoleneMerneJednotky.Add("kg");
            callaza_i_alPovoleneMerneJednotky.Add("m");
            callaza_i_alPovoleneMerneJednotky.Add("ks");
        }

        /// <summary>
        /// Reads everything the form needs from a CALLAZA_FDDPH21 parent into fields. For any other
        /// parent nothing is set, so the string fields keep the empty values set earlier in the
        /// constructor.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is recognised by its full type name. Any other parent leaves
            // callaza_i_clsFDDPH21 null and the parent-dependent placeholders unreplaced.
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21")
            {
                // The parent reference is kept for the life of the form. The load copies item
                // values from it, the print reads its settings through the copied fields, and the
                // VAT check's finally block reads its rounding flag.
                callaza_i_clsFDDPH21 = (CALLAZA_FDDPH21)CALLAZA_p_ParentObject;

                // Form number and time stamp fill the callaza_FormNumber and callaza_Znacka tokens
                // of all exec statements and are passed on to the document-list print.
                callaza_i_iFormNumber = callaza_i_clsFDDPH21.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka;
                callaza_i_sDatumOd = callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
                callaza_i_sDatumDo = callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
                callaza_i_sPrepocetCM = callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
                callaza_i_sTemplateDPH = callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH;
                // An additional report sets the action suffix to "0", which is later appended to
                // actions 2 and 20.
                callaza_i_sAkcia2 = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV ? "0" : "";
            }
        }

        /// <summary>
        /// Returns the add-on passed to the constructor. CALLAZA_p_Bussiness goes through it, so
        /// both accessors depend on the constructor having stored it first.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Company name for the document-list print, read from the CALLAZA_ECN item at call time,
        /// so it reflects any edit made on the form.
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Address for the document-list print, built from the items EUL, ECUL, EPSC and EMES as
        /// "EUL ECUL, EPSC EMES". For values "a", "b", "c" and "d" it returns "a b, c d". Empty
        /// items still leave the spaces and the comma.
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + 
                         CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// The form's own setup runs before the base load event, so grids, totals and statements
        /// are in place when the base handling continues. If CALLAZA_m_LoadForm throws, the base
        /// call is not reached.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Runs after the form closes. The exec statement is run once more with action 3; the built
        /// text and the returned table are not kept.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // On close the data is run with action 3 against the "_KV3" procedure variant. The
            // group database is passed only when group VAT is on.
            string callaza_l_sSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", (callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : ""));
            // Unlike the per-section calls, the section token is replaced by an empty string
            // rather than by a section name.
            callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sekcia", "");
            callaza_l_sSelect = callaza_l_sSelect.Replace("_KV\"", "_KV3\"");

            // The returned table is not used.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));

            // With group VAT a second call with action 3 is made for the group database using the
            // H30 statement.
            if (callaza_i_bSkupinovaDPH)
            {
                // Here the database token gets callaza_i_sDatabazaSKUP, while in the group case
                // the first call got the company database. For example, with company database "A"
                // and group database "B", the first call fills the token with "A" and this one
                // with "B".
                callaza_l_sSelect = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                callaza_l_sSelect = callaza_l_sSelect.Replace("_KV\"", "_KV3\"");
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sekcia", "");

                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));
            }

            // The base close handling runs last, after both calls have returned.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Tab buttons switch the pane and help buttons open help. Any exception is shown in a
        /// message box instead of propagating. The base handler runs in finally, so BubbleEvent is
        /// always set by it.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Each tab button maps to a fixed pane, from CALLAZA_FUVOD on pane 1 to CALLAZA_FD
                // on pane 9; for example, CALLAZA_FB2 shows pane 5. The grids sit on these panes,
                // and the pane-wide recount matches the pane number.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUVOD":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FA1":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FA2":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FB1":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FB2":
                        CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FB3":
                        CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FC1":
                        CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FC2":
                        CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    case "CALLAZA_FD":
                        CALLAZA_p_SboForm.PaneLevel = 9;
                        break;
                }

                // Any item whose UID contains CALLAZA_BH anywhere counts as a help button. Its UID
                // is passed to CALLAZA_m_GetHelp together with the form name.
                if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
                }
            }

            catch (Exception exc)
            {
                // The message box shows only the exception text. The finally block still passes
                // the event on to the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
            }

            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after a button press. Export, document-list print, import and VAT check are
        /// dispatched from here. Export, import and VAT check start threads and return at once; the
        /// print runs on this thread.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BXML":
                    // Export starts only when CALLAZA_m_KontrolaHodnot returns true. That means no
                    // problems were found, or the user chose to continue despite them.
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        CALLAZA_m_SaveToXML();
                    }
                    break;
                case "CALLAZA_BZD":
                    // There is no try here, so an exception rethrown by
                    // CALLAZA_m_PrintZoznamDokladov leaves this handler before the base call.
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BNXML":
                    CALLAZA_m_LoadFromXML();
                    break;
                case "CALLAZA_BOIC":
                    CALLAZA_m_OverenieICDPH();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed unless the check below refuses it.
            BubbleEvent = true;
            try
            {
                // Closing is refused while an XML export or import thread is running. A running
                // VAT check is not waited for; it is told to stop through its flag.
                if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
                {
                    BubbleEvent = false;
                }
                else if (callaza_i_bThreadOverenieICDPH)
                {
                    // The thread reads this flag at each loop step. When the thread ends with the
                    // flag cleared, it skips unfreezing the form and re-enabling the buttons.
                    callaza_i_bThreadOverenieICDPH = false;
                }
            }
            catch { }

            // The base close handling runs only when closing was not refused, because the base
            // could otherwise reset BubbleEvent.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // BubbleEvent starts as true, so every other form reaches the base handler.
            BubbleEvent = true;

            // Menu actions on form "1300" are cancelled before the base handler runs.
            if (pVal.FormUID == "1300")
            {
                BubbleEvent = false;
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after a grid cell gets focus. It stores the cell's current value in
        /// callaza_i_dOldValue for the later validate step.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // The old cell value is kept from focus time so the validate handler can subtract
                // it from the total after the edit. Cells without a total keep 0.
                callaza_i_dOldValue = 0;

                // The total item is found by turning the grid UID into an edit UID and appending
                // the column. For example, grid "CALLAZA_GA1" with column "8" looks up
                // "CALLAZA_EA18".
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // The data table name is the grid UID without CALLAZA_G, so grid "CALLAZA_GA1"
                    // reads table "A1". double.Parse uses the current culture, and an empty or
                    // non-numeric value throws here.
                    callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
                }
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Runs before a grid cell edit is accepted. It marks whether the cell's column feeds a
        /// total, and it blocks a null value in a date column.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            // The flag is reset on every validate, so a true value left from an earlier total cell
            // does not trigger a recount for a cell without a total.
            callaza_i_bGridColCelkom = false;

            // Only grid items, whose UIDs start with CALLAZA_G, are checked; other items go
            // straight to the base handler.
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
                {
                    // The recount itself waits for the after-action validate, when the new value
                    // is already in the data table.
                    callaza_i_bGridColCelkom = true;
                }
                else
                {
                    // A date cell left empty blocks validation with a message.
                    if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
                    {
                        // Only a null from GetValue is refused here; a date cell holding any value
                        // passes this check.
                        if (CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
                        {
                            BubbleEvent = false;
                            CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        }
                    }
                }
            }

            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the cell edit is processed. For a total column, it applies the change to the
        /// total through a single-cell recount.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID.StartsWith("CALLAZA_G"))
            {
                // The total is recalculated only when the validated column has a total and the
                // value was really changed and accepted.
                if (callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
                {
                    // The grid and column are given, so CALLAZA_m_PrepocetCelkom updates this one
                    // total and ignores the pane argument. For example, column 8 of "A1" moves
                    // item "CALLAZA_EA18" by the difference between the new value and
                    // callaza_i_dOldValue.
                    CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);

                    // The old value is reset so a later validate without a new focus does not
                    // subtract a stale number.
                    callaza_i_dOldValue = 0;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Fills the form once: header items, procedure names, one grid per section with its data
        /// and column layout, totals, and the additional-report locks. An error in a section stops
        /// the loop and closes the form in finally. Other errors are rethrown with the form name in
        /// front.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            bool callaza_l_bContinue = true;
            try
            {
                // All six toolbar icon switches are turned off, and pane 1 is shown, before any
                // data is loaded.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                CALLAZA_p_SboForm.PaneLevel = 1;

                // The progress bar on item CALLAZA_EPB is created here. The VAT check later resets
                // it and drives it.
                callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

                // Statement 4 fills items first. Where the parent values below set the same items,
                // they overwrite them.
                CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);  

                // Rows[0] needs the template query to have returned a row. With none, indexing
                // throws and the outer catch rethrows the error with the form name in front.
                CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();

                Grid callaza_l_sboGrid;
                string callaza_l_sSheet = "";
                // Defaults to true, so without a parent XML export stays enabled.
                bool callaza_l_bZaokSucty0 = true;

                // With a parent, header items are copied one by one from the parent's items with
                // the same UID.
                if (callaza_i_clsFDDPH21 != null)
                {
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
                    // The group database name is taken from the parent's property, not from an
                    // item. Without a parent it stays empty.
                    callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;
                    CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;

                    // Gets the parent's CALLAZA_p_MenaSablony. It is compared with the add-on's
                    // local currency below to choose between the DPH_KV and DPHCM_KV procedure
                    // names.
                    callaza_l_sSheet = callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony;
                    callaza_l_bZaokSucty0 = callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie;
                }

                // Group VAT is on only when CALLAZA_HSKDPH holds exactly "Y"; any other value
                // turns it off.
                callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y") ? true : false;

                // The date placeholder in the exec statements is filled here rather than in the
                // constructor. All three statements are filled the same way.
                callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

                // When the template currency is the local currency, the DPH_KV procedures are
                // used. Otherwise the DPHCM_KV procedures are used and the group-VAT controls are
                // hidden.
                if (callaza_l_sSheet == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // Only the procedure-name token is filled here. The close statement and H30
                    // get DPH_KV, while the per-section statement gets DPH_KV2, which the section
                    // loop extends with a section suffix.
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
                    callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPH_KV");

                    if (callaza_i_bSkupinovaDPH)
                    {
                        // The group-VAT combo lists the current company database and the group
                        // database, and the first one is selected by default.
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
                        // Selecting index 0 makes the company database the value that the
                        // document-list print reads from CALLAZA_CSKDB.
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
                    }
                    else
                    {
                        // CALLAZA_HSKDPH stays visible when group VAT is off but a group database
                        // name exists. The combo and its label are hidden in either case.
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
                    // Same token pattern with the DPHCM names: the per-section statement gets
                    // DPHCM_KV2. The group controls are hidden whatever the group flag is.
                    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
                    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
                    callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPHCM_KV");

                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                // The template and output directories come from the add-on and are used by the XML
                // export thread.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // With rounding of totals switched off, XML export is not offered.
                if (!callaza_l_bZaokSucty0)
                {
                    // The VAT check's finally block re-enables this button with the same rule, so
                    // after a check it is still disabled when rounding is off.
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                string callaza_l_sGrid = "", callaza_l_sItem = "", callaza_l_sSelect = "", callaza_l_sSelectFrom = "", callaza_l_sColumn = "", callaza_l_sItemR = "", callaza_l_sItemCelkom = "";
                Item callaza_l_sboItem = null;

                // One pass per section row, in the order the sections query returns them. Each
                // section gets a grid binding, a form data table, a pane entry in
                // callaza_i_htGrids and its totals.
                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_i_dtSekcie.Rows.Count; callaza_cyklus1++)
                {
                    // A section such as "A.1" gives the item name "A1". That name is used for grid
                    // "CALLAZA_GA1", data table "A1" and procedure suffix "_KV2A1".
                    callaza_l_sGrid = callaza_i_dtSekcie.Rows[callaza_cyklus1]["Sekcia"].ToString();
                    callaza_l_sItem = callaza_l_sGrid.Replace(".", "");
                    
                    // The dotted section name fills callaza_Sekcia, and the database token is
                    // replaced by an empty string for section calls.
                    callaza_l_sSelect = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", callaza_l_sGrid);
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatabazaSKUP", "");
                    // The action is "2", or "20" for an additional report, because the
                    // additional-report flag sets Akcia2 to "0".
                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
                    // Each section uses its own procedure suffix. For example, section "B.3.1"
                    // turns _KV2" into _KV2B31".
                    callaza_l_sSelect = callaza_l_sSelect.Replace("_KV2\"", "_KV2" + callaza_l_sItem + "\"");

                    callaza_l_sSelectFrom = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", callaza_l_sGrid);
                    callaza_l_sSelectFrom = callaza_l_sSelectFrom.Replace("callaza_DatabazaSKUP", "");
                    // Action 21 selects the section rows into the grid. It has to run after the
                    // action-2 call on the line above, which is executed first.
                    callaza_l_sSelectFrom = callaza_l_sSelectFrom.Replace("callaza_Akcia", "21");
                    callaza_l_sSelectFrom = callaza_l_sSelectFrom.Replace("_KV2\"", "_KV2" + callaza_l_sItem + "\"");

                    // This lookup is outside the per-section try, so a missing grid item goes to
                    // the outer catch, which rethrows without closing the form.
                    callaza_l_sboItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sItem);
                    // The grid's pane is stored so that a full recount for one pane can find all
                    // its grids.
                    callaza_i_htGrids.Add(callaza_l_sItem, callaza_l_sboItem.FromPane);
                    callaza_l_sboGrid = (Grid)callaza_l_sboItem.Specific;

                    // The form data table is named like the item, for example "A1". The focus,
                    // validate, recount and check code all look it up by that name.
                    CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sItem);

                    try
                    {
                        // The result of this call is not used. It is run only so that the rows
                        // exist before the grid query.
                        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                        // ExecuteQuery fills the form data table with the action-21 result.
                        CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sItem).ExecuteQuery(callaza_l_sSelectFrom);

                        // Binding the table makes the grid take its columns from the query result,
                        // which the column loop below then adjusts.
                        callaza_l_sboGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sItem);

                        // The query for an empty section still returns one row whose last column
                        // holds the text "null"; that row is dropped so the grid shows no rows and
                        // the totals add nothing from it.
                        if (callaza_l_sboGrid.DataTable.GetValue(callaza_l_sboGrid.Columns.Count - 1, 0).ToString() == "null")
                        {
                            callaza_l_sboGrid.DataTable.Rows.Remove(0);
                        }

                        // Each column is set up in its own try, so a failure on one column skips
                        // only the rest of that column's setup.
                        for (int callaza_cyklus2 = 0; callaza_cyklus2 < callaza_l_sboGrid.Columns.Count; callaza_cyklus2++)
                        {
                            try
                            {
                                GridColumn callaza_l_sboGridColumn = callaza_l_sboGrid.Columns.Item(callaza_cyklus2);

                                callaza_l_sColumn = callaza_l_sboGridColumn.UniqueID;

                                // Column P has one shared label item for every section except D.2,
                                // which has its own. The label only provides the width.
                                if (callaza_l_sColumn == "P")
                                {
                                    if (callaza_l_sGrid != "D.2")
                                    {
                                        callaza_l_sItemR = "CALLAZA_RP";
                                    }
                                    else
                                    {
                                        callaza_l_sItemR = "CALLAZA_RPD2";
                                    }
                                }
                                else if (callaza_l_sColumn == "UZ")
                                {
                                    if (callaza_l_sGrid != "D.2")
                                    {
                                        callaza_l_sItemR = "CALLAZA_RUZ";
                                    }
                                    else
                                    {
                                        callaza_l_sItemR = "CALLAZA_RUZD2";
                                    }

                                    // Document links of type "30" are attached to UZ except in
                                    // sections B.3.1, D.1 and D.2.
                                    if (callaza_l_sGrid != "B.3.1" && callaza_l_sGrid != "D.1" && callaza_l_sGrid != "D.2")
                                    {
                                        ((EditTextColumn)callaza_l_sboGridColumn).LinkedObjectType = "30";
                                    }
                                }
                                else
                                {
                                    // Other columns use a label per section and column, for
                                    // example "CALLAZA_RA18" for column 8 of section A1.
                                    callaza_l_sItemR = "CALLAZA_R" + callaza_l_sItem + callaza_l_sColumn;

                                    try
                                    {
                                        // When the form has a matching total item, for example
                                        // "CALLAZA_EA18", the column is registered for totals. Add
                                        // throws on a duplicate key, and the empty catch ignores
                                        // that.
                                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_sItem + callaza_l_sColumn))
                                        {
                                            callaza_l_sItemCelkom = CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_l_sItem + callaza_l_sColumn).UniqueID;
                                            // Only columns that have a total edit item on the form
                                            // are registered. This table later drives both the
                                            // recount and the edit tracking.
                                            callaza_i_htItemsCelkom.Add(callaza_l_sItemCelkom, callaza_l_sItem);
                                        }
                                    }
                                    catch { }
                                }

                                // DB columns are shown only for group VAT. Other columns take
                                // their width from the matching label item minus 1. When there is
                                // no such label, the Width call throws and the column is hidden.
                                if (callaza_l_sColumn != "DB" && callaza_l_sColumn != "UZDB")
                                {
                                    try
                                    {
                                        // The width is one less than the label's width; for
                                        // example, an 80-wide label gives a 79-wide column.
                                        callaza_l_sboGridColumn.Width = CALLAZA_p_SboForm.Items.Item(callaza_l_sItemR).Width - 1;
                                    }
                                    catch { callaza_l_sboGridColumn.Visible = false; }
                                }
                                else if (!callaza_i_bSkupinovaDPH)
                                {
                                    callaza_l_sboGridColumn.Visible = false;
                                }

                                // The type is read from the bound data-table column with the same
                                // UID. Any type other than not-defined, alphanumeric, text or date
                                // is right-aligned.
                                BoFieldsType callaza_l_BoFieldsType = callaza_l_sboGrid.DataTable.Columns.Item(callaza_l_sColumn).Type;
                                if (callaza_l_BoFieldsType != BoFieldsType.ft_NotDefined && callaza_l_BoFieldsType != BoFieldsType.ft_AlphaNumeric && callaza_l_BoFieldsType != BoFieldsType.ft_Text && callaza_l_BoFieldsType != BoFieldsType.ft_Date)
                                {
                                    callaza_l_sboGridColumn.RightJustified = true;
                                }

                                if (callaza_l_BoFieldsType == BoFieldsType.ft_Date)
                                {
                                    // Date columns are remembered so that validation can refuse an
                                    // empty value in them.
                                    callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_l_sItem + callaza_l_sColumn);
                                }
                            }
                            catch { }
                        }

                        // After the columns are set up, all totals on this grid's pane are
                        // recalculated.
                        CALLAZA_m_PrepocetCelkom(callaza_l_sboItem.FromPane.ToString(), callaza_l_sItem, "", -1, 0D);
                    }

                    catch (Exception exc)
                    {
                        // A failure in one section stops the loading, and the form is closed in
                        // the finally block.
                        callaza_l_bContinue = false;

                        // The message names the form and method, and break leaves the loop, so
                        // later sections are not loaded.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");

                        break;
                    }
                }

                if (callaza_i_clsFDDPH21 != null)
                {
                    // The additional-report flag is read from the parent here. Without a parent,
                    // callaza_i_bDodatocnyKV keeps whatever value it already had.
                    callaza_i_bDodatocnyKV = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV;
                }

                if (callaza_i_bDodatocnyKV)
                {
                    // For an additional report, items ODPR, ODPO and ODPD are disabled, so their
                    // values cannot be changed on this form.
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
                }
            }

            catch (Exception exc)
            {
                // Any other error is rethrown with the form and method name. The finally block
                // still runs and closes the form only if a section had failed.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
            }

            finally
            {
                if (!callaza_l_bContinue)
                {
                    CALLAZA_p_SboForm.Close();
                }
            }
        }

        /// <summary>
        /// Starts the export on a new STA thread and returns at once. The thread sets
        /// callaza_i_bThreadSaveToXML itself, and the close handler reads that flag to refuse
        /// closing.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                Thread callaza_l_vlakno = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));

                // The export, import and VAT check threads run in STA because they use COM UI
                // objects and dialogs.
                callaza_l_vlakno.SetApartmentState(ApartmentState.STA);
                callaza_l_vlakno.Start();
            }
            catch (Exception exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exc.Message);
            }
        }

        /// <summary>
        /// Runs the XML export. The dataset takes its structure from the template's schema file,
        /// and CALLAZA_Vykazy writes the output. Errors are shown in a message box, because nothing
        /// on this thread catches them otherwise.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // Set after the status text is shown. While it is true, the close handler refuses
                // to close the form; the finally block clears it on every exit.
                callaza_i_bThreadSaveToXML = true;

                DataSet callaza_l_sboDataSet = new DataSet();

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string callaza_l_sFormular = "";
                string callaza_l_sStatSablony = "";
                callaza_l_sStatSablony = "";

                // The template code from CALLAZA_ESAB names both the schema file and the form
                // passed to the generator.
                callaza_l_sFormular = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                // The schema path is directory + prefix + code + extension. For example, "S\",
                // "P", "K" and ".x" give "S\PK.x". A missing file makes ReadXmlSchema throw, which
                // ends the export with a message.
                callaza_l_sboDataSet.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath +
                                               CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sFormular +
                                               CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // KOpr is removed from the schema for a normal report, so it is written only for
                // an additional report.
                if (!callaza_i_bDodatocnyKV)
                {
                    // Every table in the schema is checked, so a KOpr column is dropped from any
                    // table that has one.
                    foreach (System.Data.DataTable callaza_l_dtTable in callaza_l_sboDataSet.Tables)
                    {
                        if (callaza_l_dtTable.Columns.Contains("KOpr"))
                        {
                            callaza_l_dtTable.Columns.Remove("KOpr");
                        }
                    }
                }

                // The generator receives this form, the template code, both directories, the
                // prepared dataset, and the encoding set on CALLAZA_Vykazy above.
                callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this,
                                                             callaza_l_sFormular,
                                                             callaza_i_TemplateDphDir,
                                                             callaza_i_OutputFdfDir,
                                                             callaza_l_sboDataSet,
                                                             null,
                                                             false,
                                                             callaza_l_sStatSablony,
                                                             false,
                                                             1);
            }

            catch (Exception exc)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            finally
            {
                // Clearing the flag in finally lets the form close again, even when the export
                // failed.
                callaza_i_bThreadSaveToXML = false;

                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Keeps total edit items equal to the sum of their grid column. With a row of -1, it sums
        /// each column over all rows; with a row index, it adds the change of one edited cell to
        /// the shown total. An empty grid name means every grid on the given pane, and an empty
        /// column means every registered total of each grid. It returns false after showing a
        /// message when anything fails, for example a cell that double.Parse cannot read.
        /// </summary>
        private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
        { 
            bool callaza_l_bContinue = true;

            try
            {
                ArrayList callaza_l_alGrids = new ArrayList();
                ArrayList callaza_l_alItemy = new ArrayList();

                // Pane mode: every section whose grid sits on the given pane is collected. For
                // example, pane "4" collects each section whose callaza_i_htGrids value is 4; the
                // pane is compared as text.
                if (String.IsNullOrEmpty(callaza_a_sGrid))
                {
                    foreach (DictionaryEntry callaza_cyklus1 in callaza_i_htGrids)
                    {
                        if (callaza_cyklus1.Value.ToString() == callaza_a_sPaneLevel)
                        {
                            callaza_l_alGrids.Add(callaza_cyklus1.Key);
                        }
                    }
                }
                else
                {
                    // Grid mode: only the named section is used, whatever the pane argument says.
                    callaza_l_alGrids.Add(callaza_a_sGrid);
                }

                string callaza_l_sGrid = "", callaza_l_sItem = "";
                double callaza_l_dHodnota = 0, callaza_l_dCelkom = 0;
                string callaza_l_sR = "";

                SAPbouiCOM.DataTable callaza_l_sboDataTable;

                foreach (object callaza_cyklus1 in callaza_l_alGrids)
                {
                    callaza_l_sGrid = callaza_cyklus1.ToString();
                    callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

                    // Without a column, every total item registered for this grid in
                    // callaza_i_htItemsCelkom is collected.
                    if (String.IsNullOrEmpty(callaza_a_sColUID))
                    {
                        foreach (DictionaryEntry callaza_cyklus2 in callaza_i_htItemsCelkom)
                        {
                            if (callaza_cyklus2.Value.ToString() == callaza_l_sGrid)
                            {
                                callaza_l_alItemy.Add(callaza_cyklus2.Key);
                            }
                        }
                    }
                    else
                    {
                        // With a column, the total item UID is built from the grid and the column;
                        // for example, "A1" and "8" give "CALLAZA_EA18". The validate path passes
                        // a column only after that key was found.
                        callaza_l_alItemy.Add("CALLAZA_E" + callaza_l_sGrid + callaza_a_sColUID);
                    }

                    foreach (object callaza_cyklus2 in callaza_l_alItemy)
                    {
                        callaza_l_dHodnota = 0;
                        if (!String.IsNullOrEmpty(callaza_a_sColUID))
                        {
                            // The total currently shown on the form is the base for the
                            // single-cell update. It is read through CALLAZA_m_ParseDouble.
                            callaza_l_dCelkom = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_cyklus2.ToString()].CALLAZA_p_ValueConverted);
                        }
                        else
                        {
                            // A full recount starts from zero. A single-cell update starts from
                            // the total currently shown in the form.
                            callaza_l_dCelkom = 0;
                        }

                        callaza_l_sR = callaza_cyklus2.ToString();
                        // The grid column ID is the last character of the total item's UID. For
                        // example, "CALLAZA_EA18" reads column "8". A total bound to a column
                        // whose ID has two characters would read the wrong column.
                        callaza_l_sR = callaza_l_sR[callaza_l_sR.Length - 1].ToString();

                        // A row index of -1 means a full recount; any other value means a single
                        // edited cell.
                        if (callaza_a_iRow > -1)
                        {
                            // The edited cell is read from the grid's form data table, at the
                            // given row and in the column taken from the item UID.
                            callaza_l_dHodnota = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid).GetValue(callaza_l_sR, callaza_a_iRow).ToString());
                            // Only the edited cell changes, so the stored total is adjusted by the
                            // difference. For example, a total of 100 with the cell changed from
                            // 20 to 35 gives 100 - 20 + 35 = 115.
                            callaza_l_dCelkom = callaza_l_dCelkom - callaza_a_dOldValue + callaza_l_dHodnota;
                            // In this mode the total is never rebuilt from the column; only the
                            // adjusted value is written back.
                            CALLAZA_p_Items[callaza_cyklus2.ToString()].CALLAZA_p_ValueConverted = callaza_l_dCelkom.ToString();

                            // In single-cell mode one total item is updated and the loop stops, so
                            // the full-column sum below is never run.
                            break;
                        }

                        // Full recount: each row's value in the column is added to a start of
                        // zero. For example, 10, 20.5 and 4 give 34.5, and a grid with no rows
                        // gives 0.
                        for (int callaza_cyklus3 = 0; callaza_cyklus3 < callaza_l_sboDataTable.Rows.Count; callaza_cyklus3++)
                        {
                            callaza_l_dHodnota = double.Parse(callaza_l_sboDataTable.GetValue(callaza_l_sR, callaza_cyklus3).ToString());
                            callaza_l_dCelkom = callaza_l_dCelkom + callaza_l_dHodnota;
                        }

                        // The total is written with double.ToString, so it follows the current
                        // culture's number format.
                        CALLAZA_p_Items[callaza_cyklus2.ToString()].CALLAZA_p_ValueConverted = callaza_l_dCelkom.ToString();
                    }
                }
            }

            catch (Exception exc)
            {
                callaza_l_bContinue = false;

                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            // The return value tells whether the recount finished without an exception.
            return callaza_l_bContinue;
        }
        
        /// <summary>
        /// Checks the header items and each section row before XML export. Every problem becomes a
        /// text line. When there are any, the lines go to a text file in the reports directory and
        /// the user may open it. Then either a missing date blocks the export, or the user chooses
        /// whether to continue. Returns true only when there were no problems or the user chose to
        /// continue.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool callaza_l_bContinue = true;

            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                SAPbouiCOM.DataTable callaza_l_sboDataTable;
                string callaza_l_sGrid = "", callaza_l_sItem = "", callaza_l_sValue = "", callaza_l_sMsg;
                DateTime callaza_l_dtDate;
                string callaza_l_sText = "";
                ArrayList callaza_l_sTexty = new ArrayList();
                string callaza_l_sColon = "", callaza_l_sMsgColon = "", callaza_l_sPrefix = "";
                bool callaza_l_bError = false;
                int callaza_l_iError = 0;
                bool callaza_l_bQuestion = false;

                // The error file path is the reports directory plus the form name, passed through
                // CALLAZA_m_SetPath with the "txt" extension.
                string callaza_l_sPathAndFileChybne = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
                callaza_l_sPathAndFileChybne = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sPathAndFileChybne, "txt");

                // Header checks: each empty item adds its message to one line, with ", " before
                // every message after the first. For example, empty CALLAZA_EIC and CALLAZA_EMES
                // give "message 14, message 17".
                callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bError = true;
                    callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
                    callaza_l_sColon = ", ";
                }
                callaza_l_sValue = CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bError = true;
                    callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
                    callaza_l_sColon = ", ";
                }
                callaza_l_sValue = CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bError = true;
                    callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
                    callaza_l_sColon = ", ";
                }
                callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
                if (callaza_l_sValue == "")
                {
                    callaza_l_bError = true;
                    callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
                    callaza_l_sColon = ", ";
                }
                // All missing header fields are collected into one error line.
                if (callaza_l_bError)
                {
                    callaza_l_iError++;
                    callaza_l_sTexty.Add(callaza_l_sText);
                }
                
                callaza_l_sMsg = "";

                // The row checks depend on the section. Column 1 is checked for A.2, B.2 and
                // B.3.2, and column 2 for A.1 to C.2. Column 3 is checked as a date for A.1 to B.2
                // and as text for C.1 and C.2. The unit is checked for A.2 and C.1.
                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_i_dtSekcie.Rows.Count; callaza_cyklus1++)
                {
                    callaza_l_sGrid = callaza_i_dtSekcie.Rows[callaza_cyklus1]["Sekcia"].ToString();
                    callaza_l_sItem = callaza_l_sGrid.Replace(".", "");
                    Item callaza_l_sboItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sItem);

                    callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sItem);

                    callaza_l_sMsg = "";

                    for (int callaza_cyklus2 = 0; callaza_cyklus2 < callaza_l_sboDataTable.Rows.Count; callaza_cyklus2++)
                    {
                        // Per-row state is reset, so each row's line lists only its own problems.
                        callaza_l_bError = false;
                        callaza_l_sPrefix = "";
                        callaza_l_sText = "";
                        callaza_l_sColon = "";
                        callaza_l_sMsgColon = "";

                        // Column 1 (VAT number) is required only in sections A.2, B.2 and B.3.2.
                        if (callaza_l_sGrid == "A.2" || callaza_l_sGrid == "B.2" || callaza_l_sGrid == "B.3.2")
                        {
                            callaza_l_sValue = callaza_l_sboDataTable.GetValue("1", callaza_cyklus2).ToString();

                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bError = true;
                                callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
                                callaza_l_sColon = ", ";
                            }
                        }

                        // Column 2 must be filled and must contain no spaces.
                        if (callaza_l_sGrid == "A.1" || callaza_l_sGrid == "A.2" || callaza_l_sGrid == "B.1" || callaza_l_sGrid == "B.2" || callaza_l_sGrid == "C.1" || callaza_l_sGrid == "C.2")
                        {
                            callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_cyklus2).ToString();

                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bError = true;
                                callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
                                callaza_l_sColon = ", ";
                            }
                            else
                            {
                                // Any single space in the value is an error; for example, "AB 12"
                                // fails while "AB12" passes.
                                if (callaza_l_sValue.IndexOf(" ") > -1)
                                {
                                    callaza_l_bError = true;
                                    callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
                                    callaza_l_sColon = ", ";
                                }
                            }
                        }

                        // A null or empty date in column 3 is an error that cannot be overridden
                        // (see callaza_l_bQuestion).
                        if (callaza_l_sGrid == "A.1" || callaza_l_sGrid == "A.2" || callaza_l_sGrid == "B.1" || callaza_l_sGrid == "B.2")
                        {
                            if (callaza_l_sboDataTable.GetValue("3", callaza_cyklus2) != null)
                            {
                                callaza_l_sValue = callaza_l_sboDataTable.GetValue("3", callaza_cyklus2).ToString();

                                if (callaza_l_sValue == "")
                                {
                                    callaza_l_bError = true;
                                    callaza_l_bQuestion = true;
                                    callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                    callaza_l_sColon = ", ";
                                }
                            }
                            else
                            {
                                callaza_l_bError = true;
                                callaza_l_bQuestion = true;
                                callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
                                callaza_l_sColon = ", ";
                            }
                        }

                        if (callaza_l_sGrid == "C.1" || callaza_l_sGrid == "C.2")
                        {
                            // For C.1 and C.2, column 3 is read as text and must be filled and
                            // free of spaces, like column 2.
                            callaza_l_sValue = callaza_l_sboDataTable.GetValue("3", callaza_cyklus2).ToString();

                            if (callaza_l_sValue == "")
                            {
                                callaza_l_bError = true;
                                callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
                                callaza_l_sColon = ", ";
                            }
                            else
                            {
                                if (callaza_l_sValue.IndexOf(" ") > -1)
                                {
                                    callaza_l_bError = true;
                                    callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
                                    callaza_l_sColon = ", ";
                                }
                            }
                        }

                        if (callaza_l_sGrid == "A.2" || callaza_l_sGrid == "C.1")
                        {
                            // Column 8 is used for A.2 and column 10 for C.1. The column number is
                            // also put into the message through %par1%.
                            string callaza_l_sR = (callaza_l_sGrid == "A.2" ? "8" : "10");

                            callaza_l_sValue = callaza_l_sboDataTable.GetValue(callaza_l_sR, callaza_cyklus2).ToString();

                            // An empty unit is accepted. A filled unit must be one of t, kg, m or
                            // ks. The column is 8 for A.2 and 10 for C.1.
                            if (callaza_l_sValue != "" && !callaza_i_alPovoleneMerneJednotky.Contains(callaza_l_sValue))
                            {
                                callaza_l_bError = true;
                                callaza_l_sText += callaza_l_sColon + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", callaza_l_sR);
                                callaza_l_sColon = ", ";
                            }
                        }

                        // The row's line starts with the section and the UZ value. It then adds
                        // column 1, column 2 and, for the A and B sections, the column-3 date
                        // formatted as dd.MM.yyyy, followed by the collected problems.
                        if (callaza_l_bError)
                        {
                            callaza_l_sValue = callaza_l_sboDataTable.GetValue("UZ", callaza_cyklus2).ToString();
                            callaza_l_sMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_l_sGrid + ", UZ=" + callaza_l_sValue;

                            switch (callaza_l_sGrid)
                            {
                                case "A.1":
                                case "A.2":
                                case "B.1":
                                case "B.2":
                                    callaza_l_sValue = callaza_l_sboDataTable.GetValue("1", callaza_cyklus2).ToString();
                                    callaza_l_sMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
                                    callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_cyklus2).ToString();
                                    callaza_l_sMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sValue;
                                    callaza_l_sValue = "";
                                    if (callaza_l_sboDataTable.GetValue("3", callaza_cyklus2) != null)
                                    {
                                        callaza_l_sValue = callaza_l_sboDataTable.GetValue("3", callaza_cyklus2).ToString();
                                        // The value "0" is left as it is and not formatted as a
                                        // date.
                                        if (callaza_l_sValue != "" && callaza_l_sValue != "0")
                                        {
                                            // Convert.ToDateTime parses with the current culture.
                                            // A value it cannot read throws and ends the check
                                            // through the outer catch.
                                            callaza_l_dtDate = Convert.ToDateTime(callaza_l_sValue);
                                            callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_dtDate, "dd.MM.yyyy");
                                        }
                                    }
                                    callaza_l_sMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_sValue;
                                    break;
                                case "C.1":
                                case "C.2":
                                    callaza_l_sValue = callaza_l_sboDataTable.GetValue("1", callaza_cyklus2).ToString();
                                    callaza_l_sMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
                                    callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_cyklus2).ToString();
                                    callaza_l_sMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sValue;
                                    break;
                                case "B.3.2":
                                    callaza_l_sValue = callaza_l_sboDataTable.GetValue("1", callaza_cyklus2).ToString();
                                    callaza_l_sMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
                                    break;
                            }

                            // Each faulty row adds one line and one error to the count, on top of
                            // the single header line.
                            callaza_l_iError++;
                            callaza_l_sTexty.Add(callaza_l_sMsg + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sText);
                        }
                    }
                }

                if (callaza_l_iError > 0)
                {
                    callaza_l_bContinue = false;

                    // Without a reports directory, no error file can be written, so only a message
                    // is shown.
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
                        callaza_i_sErrMsg += "\r\n";
                        callaza_i_sErrMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // %par1% in the combined message is replaced by the reports directory
                        // path.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
                    }
                    else
                    {
                        // The file is written before the question is asked, so it exists even when
                        // the user declines to open it.
                        CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sPathAndFileChybne, ref callaza_l_sTexty);

                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sPathAndFileChybne);
                        // MessageBox returns the number of the pressed button, so 1 means the
                        // first (yes) button.
                        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            try
                            {
                                // Opening the file in Notepad is optional, and a failure to start
                                // it is ignored.
                                Process.Start("notepad.exe", "\"" + callaza_l_sPathAndFileChybne + "\"");
                            }
                            catch { }
                        }
                    }

                    // When a date is missing, only a message is shown and the export is refused.
                    // For other errors the user may still choose to continue.
                    if (callaza_l_bQuestion)
                    {
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                    else if (CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        // Only on this path does a run with errors return true.
                        callaza_l_bContinue = true;
                    }
                }
            }

            catch (Exception exc)
            {
                callaza_l_bContinue = false;

                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + exc.Message);
            }

            return callaza_l_bContinue;
        }

        /// <summary>
        /// Writes each collected line to the file in order, one per line, replacing any earlier
        /// file. The list is passed by reference but is not changed.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ref ArrayList callaza_a_alChybne)
        {
            StreamWriter callaza_l_StreamWriter = null;
            try
            {
                // The error file is overwritten and not appended to. The writer is closed in
                // finally even when writing fails.
                callaza_l_StreamWriter = new StreamWriter(callaza_a_sOutputFile);

                string callaza_l_sLine;
                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_a_alChybne.Count; callaza_cyklus1++)
                {
                    callaza_l_sLine = callaza_a_alChybne[callaza_cyklus1].ToString();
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
                    callaza_l_StreamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Prints the document list for the report period on the UI thread. The status bar shows a
        /// loading text during the print and is cleared in finally, even when the print throws.
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                // The print takes the template code from CALLAZA_ESAB as CALLAZA_p_TemplateDPH,
                // and the parent's template as CALLAZA_p_Sablona.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;

                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;

                // The country is fixed to "SK" for this print.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "SK";

                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
                // The form number, time stamp and Akcia2 suffix are the same values the exec
                // statements were built with.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_DruhVykazu = CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;

                // The document list is always printed in EUR for the database selected in the
                // group-VAT combo.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }

            catch (Exception exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exc.Message);
            }

            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Freezes the form and starts the import on an STA thread, then returns.
        /// </summary>
        private void CALLAZA_m_LoadFromXML()
        {
            try
            {
                // The form is frozen before the import thread starts. The thread's finally block
                // unfreezes it.
                CALLAZA_p_SboForm.Freeze(true);

                Thread callaza_l_vlakno = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadFromXML));

                callaza_l_vlakno.SetApartmentState(ApartmentState.STA);
                callaza_l_vlakno.Start();
            }

            catch (Exception exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + exc.Message);
            }
        }

        /// <summary>
        /// Asks for an XML file, loads it into the form through CALLAZA_Vykazy, recounts the totals
        /// of every section and resets the VAT-number colours. The busy flag, the freeze and the
        /// status text are undone in finally on every path.
        /// </summary>
        private void CALLAZA_m_ThreadLoadFromXML()
        {
            string callaza_l_sDir = string.Empty;
            string callaza_l_sFile = string.Empty;

            try
            {
                callaza_i_bThreadLoadFromXML = true;

                // The output directory setting decides where the file dialog starts.
                callaza_l_sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // With no output directory set, the file dialog opens in the reports directory. A
                // set directory that does not exist gives an error, and no file is loaded.
                if (callaza_l_sDir.Equals(string.Empty))
                {
                    // Both dialog calls pass the same text plus ".xml" and the "xml" argument.
                    // Only the start directory differs, with a backslash added after the output
                    // directory.
                    callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDir))
                {
                    callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDir + "\\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    // The message names the missing directory through %par1%, and the file name
                    // stays empty.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDir), 1, "", "", "");
                }

                // An empty file name, from a cancelled dialog or a missing directory, skips the
                // loading, the recount and the colour reset.
                if (!callaza_l_sFile.Equals(string.Empty))
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                    // The import receives this form, the template code from CALLAZA_ESAB, the
                    // chosen file and a fixed text argument.
                    callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFile, "kv_dph_2021");

                    for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_i_dtSekcie.Rows.Count; callaza_cyklus1++)
                    {
                        // The pane level is the section index plus 2 (the first section is on pane
                        // 2). This holds only while the sections come back in the same order as
                        // the panes CALLAZA_FA1 to CALLAZA_FD.
                        CALLAZA_m_PrepocetCelkom((callaza_cyklus1 + 2).ToString(), callaza_i_dtSekcie.Rows[callaza_cyklus1]["Sekcia"].ToString().Replace(".", ""), "", -1, 0D);
                    }

                    // After an import, the VAT-number colours from an earlier check are reset to
                    // black.
                    CALLAZA_m_OdznacenieICDPH();
                }
            }

            catch (Exception exc)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            finally
            {
                callaza_i_bThreadLoadFromXML = false;

                CALLAZA_p_SboForm.Freeze(false);

                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Asks for confirmation, resets the progress items and starts the check thread. Declining
        /// does nothing more.
        /// </summary>
        private void CALLAZA_m_OverenieICDPH()
        {
            try
            {
                callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
                callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

                // The online check starts only after the user confirms it.
                if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                {
                    // Must run before the thread starts, because it stores the status edit item
                    // that CALLAZA_m_ProgressMessage writes to.
                    CALLAZA_m_InitItems();

                    Thread callaza_l_vlakno = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));

                    callaza_l_vlakno.SetApartmentState(ApartmentState.STA);
                    callaza_l_vlakno.Start();
                }
            }
            catch (Exception exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + exc.Message);
            }
        }

        /// <summary>
        /// Checks the VAT numbers in column 1 of the seven sections that carry them. Numbers not
        /// yet confirmed are sent once each, the cells are coloured by result, and a message offers
        /// a text report of the rejected and unverified numbers. The busy flag also serves as the
        /// cancel signal from the close handler.
        /// </summary>
        private void CALLAZA_m_ThreadOverenieICDPH()
        {
            // Set before the try, so the close handler can cancel from the very first step.
            callaza_i_bThreadOverenieICDPH = true;
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // Import, export and the check itself are disabled during the run. The finally
                // block enables them again only when the run was not cancelled.
                CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
                CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

                long callaza_l_iMaxValue = 0, callaza_l_iCurValue = 0;
                ArrayList callaza_l_alPlatneIC = new ArrayList();
                SAPbouiCOM.DataTable callaza_l_sboDataTable;
                string callaza_l_sVatRegNum = "", callaza_l_sGrid = "", callaza_l_sItem = "", callaza_l_sValue;
                Item callaza_l_sboItem;
                ArrayList callaza_l_sTexty = new ArrayList();
                ArrayList callaza_l_alNeoverene = new ArrayList();

                // The report path is the reports directory, the form name and "_ICDPH_", passed
                // through CALLAZA_m_SetPath with "txt".
                string callaza_l_sPathAndFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
                callaza_l_sPathAndFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sPathAndFile, "txt");

                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_i_dtSekcie.Rows.Count; callaza_cyklus1++)
                {
                    // The close handler clears this flag to ask the thread to stop. Every loop
                    // checks it so a cancelled run ends early.
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }
                    callaza_l_sGrid = callaza_i_dtSekcie.Rows[callaza_cyklus1]["Sekcia"].ToString(); 

                    // Only sections A.1, A.2, B.1, B.2, C.1, C.2 and B.3.2 are checked; every
                    // other section is skipped with continue.
                    switch (callaza_l_sGrid) {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            break;
                        default:
                            continue;
                    }

                    callaza_l_sItem = callaza_l_sGrid.Replace(".", "");

                    if (callaza_i_bThreadOverenieICDPH)
                    {
                        callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sItem);

                        callaza_l_sVatRegNum = "";
                        // Empty cells are ignored. For example, rows "AB1", "AB1" and "" in one
                        // section queue "AB1" once.
                        for (int callaza_cyklus3 = 0; callaza_cyklus3 < callaza_l_sboDataTable.Rows.Count; callaza_cyklus3++)
                        {
                            callaza_l_sValue = callaza_l_sboDataTable.GetValue("1", callaza_cyklus3).ToString();
                            if (callaza_l_sValue != "")
                            {
                                // Only numbers not yet confirmed in the add-on-wide cache, not
                                // already queued and not starting with "EU" are sent to the
                                // service. Each distinct number is therefore queried at most once
                                // per run.
                                if (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sValue) && !callaza_l_alNeoverene.Contains(callaza_l_sValue) && !callaza_l_sValue.StartsWith("EU"))
                                {
                                    callaza_l_alNeoverene.Add(callaza_l_sValue);
                                }
                            }
                        }
                    }
                }

                CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_vatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
                string callaza_l_sVatCountryCode = "", callaza_l_sVatNumber = "";
                // The progress maximum is the number of queued numbers, counted before any of them
                // is checked.
                callaza_l_iMaxValue = callaza_l_alNeoverene.Count;

                // The same status text is shown in the status bar and in the form's status edit
                // item.
                CALLAZA_m_ProgressMessage(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));

                // Each checked number raises the Inserting event, which moves the progress bar
                // through this handler.
                callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

                // The loop stops before the next number once the close handler clears the flag.
                // Numbers already confirmed stay in the cache.
                foreach (object callaza_cyklus1 in callaza_l_alNeoverene)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    // The first two characters are taken as the country code and the rest as the
                    // number, so a value of two characters or fewer is never sent and is listed
                    // with the invalid ones.
                    if (callaza_cyklus1.ToString().Length > 2)
                    {
                        // For example, "AB123" is sent as country "AB" and number "123".
                        callaza_l_sVatCountryCode = callaza_cyklus1.ToString().Substring(0, 2);
                        callaza_l_sVatNumber = callaza_cyklus1.ToString().Substring(2, callaza_cyklus1.ToString().Length - 2);

                        if (callaza_l_vatService.m_CheckVatService(callaza_l_sVatCountryCode, callaza_l_sVatNumber, out callaza_i_sErrMsg))
                        {
                            // Confirmed numbers go into the add-on-wide list, so later runs and
                            // the colouring below treat them as valid without a new query.
                            CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_cyklus1);
                        }
                        else
                        {
                            // A false result with a non-empty message means the check itself
                            // failed. Such numbers are listed as unverified. A false result with
                            // an empty message means the number was rejected.
                            if (callaza_i_sErrMsg != "")
                            {
                                // callaza_l_sTexty collects the numbers whose check failed. It is
                                // written as the second list of the report and selects the third
                                // colour below.
                                callaza_l_sTexty.Add(callaza_cyklus1);
                            }
                            else
                            {
                                // callaza_l_alPlatneIC collects the rejected numbers and those too
                                // short to send. It is written as the first list of the report.
                                callaza_l_alPlatneIC.Add(callaza_cyklus1);
                            }
                        }
                    }
                    else
                    {
                        callaza_l_alPlatneIC.Add(callaza_cyklus1);
                    }

                    // Progress counts every queued number, including those not sent. For example,
                    // after the second of four numbers the bar is at 2 of 4.
                    callaza_l_iCurValue++;
                    CALLAZA_InsertingEventArgs callaza_l_Inserting = new CALLAZA_InsertingEventArgs(callaza_l_iMaxValue, callaza_l_iCurValue);
                    CALLAZA_m_OnInserting(callaza_l_Inserting);
                }

                bool callaza_l_bChybaPI = false, callaza_l_bChybaNI = false, callaza_l_bChybaNP = false;

                // The form is frozen for the colouring only when the run was not cancelled, the
                // same case in which the finally block unfreezes it.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    CALLAZA_p_SboForm.Freeze(true);
                }

                // The colouring covers the same seven sections. Each cell's colour is chosen in
                // this order: cached as valid, starting with "EU", failed check, otherwise
                // invalid.
                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_i_dtSekcie.Rows.Count; callaza_cyklus1++)
                {
                    if (!callaza_i_bThreadOverenieICDPH)
                    {
                        break;
                    }

                    callaza_l_sGrid = callaza_i_dtSekcie.Rows[callaza_cyklus1]["Sekcia"].ToString();

                    switch (callaza_l_sGrid)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            break;
                        default:
                            continue;
                    }

                    callaza_l_sItem = callaza_l_sGrid.Replace(".", "");
                    // The grid object gives access to per-cell font colours, while the values come
                    // from the form data table of the same name.
                    callaza_l_sboItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sItem);
                    Grid callaza_l_sboGrid = (Grid)callaza_l_sboItem.Specific;

                    callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sItem);

                    callaza_l_sVatRegNum = "";
                    int callaza_l_iColor = 0;

                    for (int callaza_cyklus3 = 0; callaza_cyklus3 < callaza_l_sboDataTable.Rows.Count; callaza_cyklus3++)
                    {
                        callaza_l_sVatRegNum = callaza_l_sboDataTable.GetValue("1", callaza_cyklus3).ToString();

                        if (callaza_l_sVatRegNum != "")
                        {
                            if (!callaza_i_bThreadOverenieICDPH)
                            {
                                break;
                            }

                            // The add-on-wide cache decides this case, so numbers confirmed in
                            // earlier runs also count as confirmed without a new query.
                            if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sVatRegNum))
                            {
                                callaza_l_bChybaPI = true;

                                // Colours are packed as R | G<<8 | B<<16. Black therefore packs to
                                // 0.
                                callaza_l_iColor = Color.Black.R | (Color.Black.G << 8) | (Color.Black.B << 16);

                                // Rows in CommonSetting are 1-based, so the data-table row index
                                // is shifted by one. Column 1 is the VAT number column.
                                callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_cyklus3 + 1, 1, callaza_l_iColor);
                            }
                            else if (callaza_l_sVatRegNum.StartsWith("EU"))
                            {
                                // 255 << 16 puts 255 in the blue byte, so VAT numbers starting
                                // with "EU" are shown in blue.
                                callaza_l_iColor = 255 << 16;
                                callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_cyklus3 + 1, 1, callaza_l_iColor);
                            }
                            else if (callaza_l_sTexty.Contains(callaza_l_sVatRegNum))
                            {
                                callaza_l_bChybaNP = true;

                                // In the R | G<<8 | B<<16 packing this is R=255, G=134, B=13. It
                                // marks numbers the service could not check.
                                callaza_l_iColor = (13 << 16) | (134 << 8) | 255 ;
                                callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_cyklus3 + 1, 1, callaza_l_iColor);
                            }
                            else
                            {
                                callaza_l_bChybaNI = true;
                                // Numbers that are neither cached as valid, "EU", nor unverifiable
                                // are shown in red as invalid.
                                callaza_l_iColor = Color.Red.R | (Color.Red.G << 8) | (Color.Red.B << 16);
                                callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_cyklus3 + 1, 1, callaza_l_iColor);
                            }
                        }
                    }
                }

                // The success message is shown only when at least one number was confirmed and
                // none was rejected or left unverified.
                if (!callaza_l_bChybaNI && callaza_l_bChybaPI && callaza_i_bThreadOverenieICDPH && !callaza_l_bChybaNP)
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
                else if ((callaza_l_bChybaNI || callaza_l_bChybaNP) && callaza_i_bThreadOverenieICDPH)
                {
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
                    if(callaza_l_bChybaNI) {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
                    } else {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
                    }
                    if(callaza_l_bChybaNP) {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
                    } else {
                        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
                    }
                    // %par1% becomes a line break and %par2% becomes the report path; %par3% and
                    // %par4% are filled with a text or left empty depending on which kind of
                    // problem was found.
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
                    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sPathAndFile);
                    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                    {
                        // The rejected list and the unverified list go into the file, each under
                        // its own heading.
                        CALLAZA_m_ZapisDoSuboruICDPH(callaza_l_sPathAndFile, ref callaza_l_alPlatneIC, ref callaza_l_sTexty);

                        try
                        {
                            Process.Start("notepad.exe", "\"" + callaza_l_sPathAndFile + "\"");
                        }
                        catch { }
                    }
                } else if (callaza_i_bThreadOverenieICDPH) {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                }
            }

            catch (Exception exc)
            {
                // Errors are shown here, because the thread has no caller to pass them to.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }

            finally
            {
                // The form is unfrozen and the buttons are re-enabled only when the run was not
                // cancelled. If it was cancelled by closing the form, these items are not touched.
                if (callaza_i_bThreadOverenieICDPH)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_bThreadOverenieICDPH = false;

                    CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
                    CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
                    // Export is enabled again when there is no parent, or when the parent's
                    // rounding flag is set. This is the same rule CALLAZA_m_LoadForm applied.
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = (callaza_i_clsFDDPH21 == null || callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie);
                }
                // The status text is cleared even when the run was cancelled.
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                // The progress handler is removed on every exit path so that repeated runs do not
                // attach it more than once.
                callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
            }
        }

        /// <summary>
        /// Sets the font of every non-empty VAT-number cell in the seven checked sections back to
        /// black, so colours from an earlier check do not stay on imported data.
        /// </summary>
        private void CALLAZA_m_OdznacenieICDPH()
        {
            try
            {
                ArrayList callaza_l_alPlatneIC = new ArrayList();
                SAPbouiCOM.DataTable callaza_l_sboDataTable;
                string callaza_l_sVatRegNum = "", callaza_l_sGrid = "", callaza_l_sItem = "";
                Item callaza_l_sboItem = null;

                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_i_dtSekcie.Rows.Count; callaza_cyklus1++)
                {
                    callaza_l_sGrid = callaza_i_dtSekcie.Rows[callaza_cyklus1]["Sekcia"].ToString();

                    switch (callaza_l_sGrid)
                    {
                        case "A.1":
                        case "A.2":
                        case "B.1":
                        case "B.2":
                        case "C.1":
                        case "C.2":
                        case "B.3.2":
                            break;
                        default:
                            continue;
                    }

                    callaza_l_sItem = callaza_l_sGrid.Replace(".", "");
                    callaza_l_sboItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sItem);
                    Grid callaza_l_sboGrid = (Grid)callaza_l_sboItem.Specific;

                    callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sItem);

                    callaza_l_sVatRegNum = "";
                    int callaza_l_iColor = 0;

                    for (int callaza_cyklus3 = 0; callaza_cyklus3 < callaza_l_sboDataTable.Rows.Count; callaza_cyklus3++)
                    {
                        callaza_l_sVatRegNum = callaza_l_sboDataTable.GetValue("1", callaza_cyklus3).ToString();

                        if (callaza_l_sVatRegNum != ""){
                            callaza_l_iColor = Color.Black.R | (Color.Black.G << 8) | (Color.Black.B << 16);
                            callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_cyklus3 + 1, 1, callaza_l_iColor);
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + exc.Message);
            }
        }

        /// <summary>
        /// Stores the CALLAZA_EPS edit text in callaza_i_sboEPS and clears it, then resets the
        /// progress bar and the CALLAZA_EPB item. CALLAZA_m_ProgressMessage writes to the stored
        /// item, so this method has to run first.
        /// </summary>
        private void CALLAZA_m_InitItems()
        {
            try
            {
                callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
                callaza_i_sboEPS.String = "";

                callaza_i_clsProgressBar.CALLAZA_m_Restore();
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Handles each progress event from the check thread. It copies the maximum and current
        /// count into the progress bar and redraws it, and after each update it forces a full
        /// garbage collection.
        /// </summary>
        private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            try
            {
                callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
                callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
                callaza_i_clsProgressBar.CALLAZA_m_Refresh();
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally {
                sender = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Writes the message into the status edit item stored by CALLAZA_m_InitItems.
        /// </summary>
        private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
        {
            callaza_i_sboEPS.String = callaza_a_sMessage;
        }

        /// <summary>
        /// Writes the VAT check report, replacing any earlier file: a heading and the rejected
        /// numbers, then a heading and the unverified numbers. For example, two rejected and no
        /// unverified numbers give three lines.
        /// </summary>
        private void CALLAZA_m_ZapisDoSuboruICDPH(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
        {
            StreamWriter callaza_l_StreamWriter = null;
            try
            {
                // A StreamWriter created from a path alone overwrites an existing file and writes
                // UTF-8.
                callaza_l_StreamWriter = new StreamWriter(callaza_a_sOutputFile);

                string callaza_l_sLine;

                // A heading is written only before a list that has entries, so an empty list
                // writes nothing.
                if (callaza_a_alNeplatne.Count > 0)
                {
                    callaza_l_sLine = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
                    callaza_l_StreamWriter.WriteLine(callaza_l_sLine);
                }

                // Each number is written on its own line, as its ToString text.
                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_a_alNeplatne.Count; callaza_cyklus1++)
                {
                    callaza_l_sLine = callaza_a_alNeplatne[callaza_cyklus1].ToString();
                    callaza_l_StreamWriter.WriteLine(callaza_l_sLine);
                }

                if (callaza_a_alNeoverene.Count > 0)
                {
                    callaza_l_sLine = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
                    callaza_l_StreamWriter.WriteLine(callaza_l_sLine);
                }

                for (int callaza_cyklus1 = 0; callaza_cyklus1 < callaza_a_alNeoverene.Count; callaza_cyklus1++)
                {
                    callaza_l_sLine = callaza_a_alNeoverene[callaza_cyklus1].ToString();
                    callaza_l_StreamWriter.WriteLine(callaza_l_sLine);
                }
            }

            catch (Exception exc)
            {
                throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + exc.Message);
            }

            finally
            {
                if (callaza_l_StreamWriter != null)
                {
                    callaza_l_StreamWriter.Close();
                }
            }
        }

        /// <summary>
        /// Raises callaza_Inserting only when a handler is attached. The check thread attaches
        /// CALLAZA_m_OnOverenieICDPH before its loop and detaches it in finally.
        /// </summary>
        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
        {
            if (callaza_Inserting != null)
            {
                callaza_Inserting(this, callaza_EventArgs);
            }
        }
    }
}
