/*
 * Shows a VAT statement handed over by a parent CALLAZA_FDPDPH form, lets the user edit its cells,
 * recomputes dependent cells through SQL formulas, and prints, exports or runs the KV generation
 * from it. The constructor loads SQL templates from the form's SQL source file. The load event
 * copies period, currency, rounding and group settings from the parent and fills the templates'
 * placeholders. Button presses then dispatch to printing, XML export, KV generation or file
 * selection, and validation of a cell triggers the recalculation chain. Shared state includes the
 * formula table callaza_i_dtValuesPtab, the snapshot of cell values callaza_i_dtValuesItemsOld and
 * the partly filled template strings. Some work runs on separate STA threads, and the
 * callaza_i_bThread flag blocks closing while two of them run.
 */
using SAPbouiCOM;
using System;
using System.IO;
using System.Data;
using System.Threading;
using System.Collections;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Prehlad KV DPH
    /// </summary>
    public partial class CALLAZA_FDDPH12 : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Konstruktor CALLAZA_FDDPH12
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Objekt hlavnej struktury CALLAZA_AddOn</param>
        /// <param name="callaza_a_sFormName">Nazov formulara</param>
        /// <param name="callaza_a_ParentObject">Rodicovsky objekt</param>
        public CALLAZA_FDDPH12(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Otvorenie formulara
            callaza_i_sErrMsg = string.Empty;

            // Every string field starts as empty rather than null, so later Replace calls and
            // comparisons such as callaza_i_sFile == "" in the KV button handler work before
            // anything has been assigned.
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sTypVystupu = "";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sMenaSablony = "";
            callaza_i_sStatSablony = "";
            callaza_i_sDatabazaSKUP = "";
            callaza_i_sInputDir = "";
            callaza_i_sFile = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sRiadok = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sZdanObdob = "";
            // Starts true; CALLAZA_m_GetValuesDphKV sets it to true again at the start of every
            // run and clears it on any failure, and the KV button reads it afterwards.
            callaza_i_bReturn = true;
            callaza_i_sSelectExecDPHCM = "";
            callaza_i_sSelectExecSPDPHKV = "";
            callaza_i_sInsertIntoXMLTable = "";

            // Both setup calls below reach the business helper through CALLAZA_p_AddOn, which
            // returns this field, so the add-on must be stored before they run.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent is resolved and the raw SQL templates are loaded here, before the load
            // event, because CALLAZA_m_LoadForm reads the parent and edits these templates
            // further.
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();

        }

        #region Deklaracia premennych

        #endregion

        #region Metody

        ///
        /// Nastavi premenne formulare a formulara z ktoreho bol tento formular otvoreni
        ///
        private void CALLAZA_m_SettingParentForms()
        {
            // nastavi formular CALLAZA_FDPDPH ak je nou typovany
            if ((CALLAZA_p_ParentObject != null) && (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH"))
            {
                // The parent is kept only when its runtime full type name matches exactly; any
                // other parent object leaves callaza_i_clsFDPDPH unassigned.
                callaza_i_clsFDPDPH = (CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
            }
        }

        ///
        /// Nastavi prislusne sql prikazy
        ///
        private void CALLAZA_m_SettingFormSelects()
        {
            // Template 1 from the SQL source file; the PrefixNamespaceAddOnCode token becomes
            // prefix plus add-on code concatenated, for example prefix "P" and code "C" give "PC".
            // Its other placeholders are filled in CALLAZA_m_LoadForm and when the form closes.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            // Template 2 keeps all its placeholders; CALLAZA_m_GetValuesDphKV fills a fresh copy
            // on every run, so the stored text stays reusable.
            callaza_i_sSelectExecSPDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion

        #region Properties

        ///
        /// Objekt hlavnej struktury CALLAZA_AddOn
        ///
        public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Returns the add-on object given to the constructor.
            get { return callaza_i_clsAddOn; }
        }

        ///
        /// Precital systemove parametry
        ///
        public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // The business helper, reached through the add-on, runs all SQL, stored procedures,
            // conversions and messages for this form.
            get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        ///
        /// Objekt rodicovskeho formulara CALLAZA_FDPDPH
        ///
        public CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            // Null unless the parent object had exactly the CALLAZA_FDPDPH type.
            get { return callaza_i_clsFDPDPH; }
        }




        ///
        /// Datum od
        ///
        public string CALLAZA_p_DatumOd
        {
            // The raw date string copied from the parent in CALLAZA_m_LoadForm; it is also passed
            // unchanged to both document-list prints.
            get { return callaza_i_sDatumOd; }
        }

        ///
        /// Datum do
        ///
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        ///
        /// Riadok zobrazeneho DPH sablony
        ///
        public string CALLAZA_p_Riadok
        {
            // Set from the pressed CALLAZA_BK button just before the CALLAZA_FZDDPH form is
            // created with this form as its parent; cleared by presses of other items.
            get { return callaza_i_sRiadok; }
        }

        ///
        /// prepocet cudzej meny
        ///
        public string CALLAZA_p_PrepocetCM
        {
            // Holds "Y" or "N", according to the parent's recalculation flag, and is passed as the
            // currency recalculation parameter to SQL and stored procedures.
            get { return callaza_i_sPrepocetCM; }
        }

        ///
        /// Zdanovacie obdobie
        ///
        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }

        /// <summary>
        /// Mesiac
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            // Read live from the converted value of the item, so it reflects the current form
            // content rather than a value copied at load.
            get { return CALLAZA_p_Items.get_Item("CALLAZA_EZOM").CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// Kvartal
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_Items.get_Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// Rok
        /// </summary>
        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items.get_Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted; }
        }

        ///
        /// Nazov firmy
        ///
        public string CALLAZA_p_NazovFirmy
        {
            get { return CALLAZA_p_Items.get_Item("CALLAZA_ECN").CALLAZA_p_Value; }
        }

        ///
        /// Adresa prava
        ///
        public string CALLAZA_p_Adresa
        {
            // Joins four items as "EUL ECUL, EPSC EMES"; for example the values A, 1, X and Y give
            // "A 1, X Y".
            get { return CALLAZA_p_Items.get_Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.get_Item("CALLAZA_ECUL").CALLAZA_p_Value + "," + " " + CALLAZA_p_Items.get_Item("CALLAZA_EPSC").CALLAZA_p_Value + " " + CALLAZA_p_Items.get_Item("CALLAZA_EMES").CALLAZA_p_Value; }
        }

        ///
        /// Casova znacka
        ///
        public string CALLAZA_p_CasovaZnacka
        {
            // Copied from the parent at load and substituted for callaza_Znacka in every SQL
            // template and procedure call.
            get { return callaza_i_sCasovaZnacka; }
        }

        ///
        /// Cislo formulara
        ///
        public int CALLAZA_p_FormNumber
        {
            // Copied from the parent at load; its text form replaces callaza_FormNumber in the
            // templates.
            get { return callaza_i_iFormNumber; }
        }

        /// 
        ///Mena sablony
        /// 
        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        /// 
        /// Nazov sablony DPH
        /// 
        public string CALLAZA_p_TemplateDPH
        {
            // Read live from item CALLAZA_ESAB, which CALLAZA_m_LoadForm sets to the parent's
            // template name.
            get { return CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value; }
        }

        /// 
        /// Stat sablony
        /// 
        public string CALLAZA_p_StatSablony
        {
            get { return callaza_i_sStatSablony; }
        }

        /// 
        /// Nastavenie zaokruhlovania
        /// 
        public bool CALLAZA_p_Zaokruhlovanie
        {
            // Copied from the parent; it also decides the decimal precision and whether
            // CALLAZA_BXML stays enabled.
            get { return callaza_i_bZaokruhlovanie; }
        }

        ///
        /// Nastavenie priznaku skupinovej DPH
        ///
        public bool CALLAZA_p_SkupinovaDPH
        {
            // True only when item CALLAZA_HSKDPH holds "Y", as copied from the parent during load.
            get { return callaza_i_bSkupinovaDPH; }
        }

        ///
        /// Databaza SKUP
        ///
        public string CALLAZA_p_DatabazaSKUP
        {
            // Group database name copied from the parent; substituted into the templates for the
            // group checks and close-time queries.
            get { return callaza_i_sDatabazaSKUP; }
        }

        /// <summary>
        /// Priznak dodatocného podania KV
        /// </summary>
        public bool CALLAZA_p_DodatocnyKV
        {
            // Reset to false at the start of each KV run and set to true only in correction mode
            // (option "3") with a file chosen.
            get { return callaza_i_bDodatocnyKV; }
        }
        #endregion

        #region Events metody

        ///
        /// Function for event: form load event
        ///
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Load formulara
            this.CALLAZA_m_LoadForm();

            // The form is filled from the parent before the base load handling runs; if loading
            // throws, the wrapped exception leaves this method before the base call.
            base.CALLAZA_m_FormLoadEvent();
        }

        ///
        /// Function for event: form close event ...BeforeActionFALSE
        ///
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Each pass replaces into a copy of callaza_i_sSelectExecDPHCM, so the stored template
            // keeps its database and action placeholders for the second pass.
            string sSelect = "";

            sSelect = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
            // The second database placeholder gets the company database only under group VAT;
            // without it the value is empty, so a non-group close runs with SKUP1 = company
            // database and SKUP2 = "".
            sSelect = sSelect.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH == true ? CALLAZA_p_SboCompany.CompanyDB : "");
            // The close-time query runs with action "3" against the company database.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
            // Under group VAT the same action runs once more, with the group database in both
            // placeholders.
            if (callaza_i_bSkupinovaDPH == true)
            {
                sSelect = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                sSelect = sSelect.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
            }
            // Reached only after the queries above; if one of them throws, the base close handling
            // is not called.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        ///
        /// Function for event: item pressed event ...BeforeActionTRUE
        ///
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two tab buttons switch the visible pane of the form.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FDPH2":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                // tlacidla CALLAZA_BK.. otvoria detail riadku
                if (pVal.ItemUID.Length >= 6)
                {
                    // Buttons whose UID starts with CALLAZA_BK open the detail of a statement row.
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
                    {
                        // Takes the two characters after the ten-character prefix, for example
                        // CALLAZA_BK07 gives "07"; a UID with fewer than two characters after the
                        // prefix makes Substring throw, and the catch below shows the message.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        // Created with this form as its parent, so the new form is opened with
                        // callaza_i_sRiadok already set.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Any other pressed item with a UID of six or more characters clears the
                        // remembered row.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are shown to the user instead of propagating; the finally block still
                // calls the base, so BubbleEvent is always assigned.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(err.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        ///
        /// Function for event: item pressed event ...BeforeActionFALSE
        ///
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Dispatches on the pressed item after the press has been processed; unknown UIDs fall
            // through to the base call at the end.
            switch (pVal.ItemUID)
            {
                // Prints the statement only when the mandatory check passes, after splitting every
                // cell into its integer and decimal display items.
                case "CALLAZA_BNH":
                    // Nacita hodnoty z editbox-ov vytlaci
                    if (this.CALLAZA_m_KontrolaHodnot() == false) { break; }
                    this.CALLAZA_m_NaplnItemsLevel3();
                    this.CALLAZA_m_PrintDPH();
                    break;

                // Prints the list of documents for the period.
                case "CALLAZA_BZD":
                    // Nacita hodnoty z editbox-ov vytlaci
                    this.CALLAZA_m_PrintZoznamDokladov();
                    break;

                // Prints the list of documents with recalculated foreign currency; the button is
                // disabled or hidden during load in the cases where that does not apply.
                case "CALLAZA_BZPD":
                    // Nacita hodnoty z editbox-ov vytlaci
                    this.CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;

                // Builds the address and identification items for the confirmation first, then
                // splits cells 28 to 34, then prints, since the print reads the items just filled.
                case "CALLAZA_BNHP":
                    // Nacita hodnoty z editbox-ov vytlaci
                    this.CALLAZA_m_NastaveniePrePotvrdenie();
                    this.CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    this.CALLAZA_m_PrintPotvrdenie();
                    break;

                // After the mandatory check, the XML file for the tax office is generated on a
                // separate thread.
                case "CALLAZA_BXML":
                    // Vytvorenie suboru pre FU
                    if (this.CALLAZA_m_KontrolaHodnot() == false) { break; }
                    this.CALLAZA_m_SaveToXML();
                    break;

                // Runs the KV generation for the period, in the foreground or the background.
                case "CALLAZA_BFKV":
                    // Nacita hodnoty z kvartalu
                    int i = 1;
                    // Option "3" on CALLAZA_ODPR needs an input file; without one, the run is
                    // refused with a message and i stays 0.
                    if (CALLAZA_p_Items.get_Item("CALLAZA_ODPR").CALLAZA_p_Value == "3" && callaza_i_sFile == "")
                    {
                        i = 0;
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }
                    if (i == 1)
                    {
                        // CALLAZA_HGKV set to "Y" starts the generation on a background thread; in
                        // that case no overview form is opened here, since the result is not yet
                        // known.
                        callaza_i_bGenerovatVPozadi = CALLAZA_p_Items.get_Item("CALLAZA_HGKV").CALLAZA_p_Value == "Y" ? true : false;
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            this.CALLAZA_m_GetValuesDphKV0();
                        }
                        else
                        {
                            this.CALLAZA_m_GetValuesDphKV();
                            // In the foreground, the overview form is opened only if the
                            // generation succeeded, and it is chosen by the same start-date
                            // thresholds as in CALLAZA_m_OpenForm.
                            if (callaza_i_bReturn == true)
                            {
                                // The integer form of the start date is compared against two
                                // thresholds, newest first, so exactly one of the three overview
                                // forms is created.
                                if (callaza_i_iDatumOd >= 20170101)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
                                }
                                else if (callaza_i_iDatumOd >= 20160401)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
                                }
                                else
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);
                            }
                        }
                    }
                    break;

                // Opens the KV overview form without generating anything first.
                case "CALLAZA_BOKV":
                    // Otvori prehlad
                    this.CALLAZA_m_OpenForm();
                    break;

                // Any of the three option buttons may change CALLAZA_ODPR, so the file controls
                // are re-evaluated after each press.
                case "CALLAZA_ODPR":
                case "CALLAZA_ODPO":
                case "CALLAZA_ODPD":
                    this.CALLAZA_m_HandleODPR();
                    break;

                // Lets the user pick the input XML file on a separate thread.
                case "CALLAZA_BFRKV":
                    this.CALLAZA_m_SetFile();
                    break;
            }
            // The base handler runs after every case, including the cases that stopped early on a
            // failed check.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        ///
        /// Function for event: item pressed event ...BeforeActionFALSE
        ///
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // priznak zmeny polozky
            this.CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
            
            // Only statement cells (UIDs containing CALLAZA_EK) whose content actually changed are
            // checked and recalculated.
            if ((pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1) && (pVal.ItemChanged == true) )
            {
                // Ak sa menil item na Z a nie je nastaveny na + alebo -, tak vrati posledne hodnotu, ktora tam bola.
                if ((pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1) && !(CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("+")) && !(CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("-")))     
                {
                    // A sign cell (UID ending in "Z") accepts only "+" or "-"; anything else is
                    // replaced from the snapshot, where -1 stands for "-" and anything else for
                    // "+". For example, typing "x" into a sign cell whose snapshot value is "-1"
                    // restores "-".
                    CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                    // The reverted edit is no longer flagged as changed, so the base handling does
                    // not treat the cell as modified.
                    CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // prepocet zavislych hodnot
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            else if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_EFRKV")
            {
                // A path typed by hand into the file field is stored the same way as one chosen in
                // the dialog, so the KV button sees it.
                callaza_i_sFile = CALLAZA_p_Items.get_Item("CALLAZA_EFRKV").CALLAZA_p_Value;
            }

            // The base validation runs after the recalculation, so it sees the updated values.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        ///
        /// Function for event: form close event ...BeforeActionTRUE
        ///
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default and refused only while a worker thread has raised the
            // flag.
            BubbleEvent = true;     // Zakaze Close, kym bezi vlakno

            try
            {
                // The flag is raised by the XML export and file selection threads and cleared in
                // their finally blocks.
                if (callaza_i_bThread == true)
                {
                    BubbleEvent = false;
                }

            }
            catch
            {
            }

            // The base close handling is skipped when closing was refused.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }


        #endregion

        #region Moje funkcie
        ///
        /// Funkcia pre nacitanie formulara
        ///
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // From here on the parent is required; its number, timestamp, currency, state and
                // rounding become this form's settings.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sStatSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                // These placeholders are replaced in the stored template itself, so they are
                // filled once per load; only the database and action placeholders are left for the
                // close handler.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                // A template in the local currency uses insert template 3; any other currency uses
                // template 4. Both get the same timestamp and form-number placeholders.
                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                {
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                }
                else
                {
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
                }
                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // The group flag item is copied from the parent's item, and the boolean is derived
                // from it, so CALLAZA_p_SkupinovaDPH and the item agree.
                CALLAZA_p_Items.get_Item("CALLAZA_HSKDPH").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items.get_Item("CALLAZA_HSKDPH").CALLAZA_p_Value;
                callaza_i_bSkupinovaDPH = CALLAZA_p_Items.get_Item("CALLAZA_HSKDPH").CALLAZA_p_Value == "Y" ? true : false;
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;

                // In the local currency the procedure placeholder becomes DPH_1; under group VAT
                // both document-list buttons are disabled.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    if (callaza_i_bSkupinovaDPH)
                    {
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    }
                    else
                    {
                        // Without a group database, the group flag item is hidden, and the
                        // recalculated-document list is enabled and shown.
                        if (callaza_i_sDatabazaSKUP == "")
                            this.CALLAZA_p_Items.get_Item("CALLAZA_HSKDPH").CALLAZA_p_SboItem.Visible = false;

                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);

                        this.CALLAZA_p_Items.get_Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = true;
                    }
                }
                else
                {
                    // For any other currency the procedure placeholder becomes DPHCM_1, and both
                    // the recalculated-document list and the group flag are hidden.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");

                    this.CALLAZA_p_Items.get_Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = false;
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    this.CALLAZA_p_Items.get_Item("CALLAZA_HSKDPH").CALLAZA_p_SboItem.Visible = false;
                }

                // Reused below for the first row of each of the parent's two result tables.
                DataRow dr = null;

                // Templates are read from the add-on's templates directory, and printed or
                // exported output goes to its reports directory.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;


                // Nacitanie sablony DPH
                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Nacitanie nastavenia zaokruhlovania
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        // Without rounding, the decimal precision comes from the company's
                        // TotalsAccuracy setting and the XML export button is disabled; a
                        // non-numeric setting makes int.Parse throw, and the load fails with the
                        // wrapped message.
                        string sTA = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTA);
                        callaza_i_iTotalsAccuracy = int.Parse(sTA);
                        CALLAZA_p_Items.get_Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        // With rounding, cell decimals are cut to two places in the split methods.
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    // Nacitanie nastavenia PREPOCET CM
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        // Without currency recalculation the recalculated-document list is
                        // disabled here, even if the currency branch above has just enabled it.
                        CALLAZA_p_Items.get_Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    // Nacitanie datumu od a datumu do
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    // The start date is converted by the business helper and parsed as an integer;
                    // every threshold comparison on the start date uses this value.
                    callaza_i_iDatumOd = int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));


                    // Nacitanie nazvu sablony a upravenie pri druhom
                    CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    // The template name is also kept separately, for the formula table and both
                    // document lists.
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value;

                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
                    // The template name is written into the stored procedure template, completing
                    // the placeholders that are fixed for the whole session.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    // Only the first row of the parent's result is used; every column whose name
                    // matches an item on this form sets that item's converted value.
                    if ((CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null) && (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0))
                    {
                        dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (DataColumn dc in dr.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dc.ColumnName))
                            {
                                CALLAZA_p_Items.get_Item(dc.ColumnName).CALLAZA_p_ValueConverted = dr[dc.ColumnName].ToString();
                            }
                        }

                    }
                }

                // Nastavenie DataTable pre staru hodnotu
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                // The snapshot table pairs an item UID with its last accepted value; recalculation
                // reads the old values from it and sign validation restores from it.
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(System.String));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(System.String));

                // Nastavenie pociatocnych hodnot
                this.CALLAZA_m_NacitanieHodnot();

                // Nacitanie sablony
                if (callaza_i_bValuesPtab == false)
                {
                    // The formula table is loaded once; if loading fails, the flag stays false and
                    // CALLAZA_m_PrepocetHodnot tries again.
                    this.CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // Each row of the parent's second result gives a cell number and a value, for
                // example Kolonka "05" sets item CALLAZA_EK05; rows without a matching item are
                // skipped.
                if ((CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null) && (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0))
                {
                    dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

                    foreach (DataRow row in dr.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + row["Kolonka"].ToString()))
                        {
                            CALLAZA_p_Items.get_Item("CALLAZA_EK" + row["Kolonka"].ToString()).CALLAZA_p_ValueConverted = row["Hodnota"].ToString();
                        }
                    }

                }


                // The file dialog starts in the reports directory when the business helper returns
                // no output directory.
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // The file field and its button are usable only in option "3", the same rule
                // CALLAZA_m_HandleODPR applies on later option changes.
                if (CALLAZA_p_Items.get_Item("CALLAZA_ODPR").CALLAZA_p_Value == "3")    
                {
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", true);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", true);
                }
                else
                {
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", false);
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", false);
                }
            }
            catch (Exception err)
            {
                // Any failure is rethrown with the form name and method prefixed to the message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + err.Message);
            }
        }


        /// 
        /// Nacitanie sablony ktora je nastavena na formulari
        /// 
        /// Nazov sablony
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                // The procedure gets the template name and an empty second parameter.
                ArrayList alPar = new ArrayList();
                DataTable dtRes;
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP rtSP;

                alPar.Add(callaza_a_sTemplateDPH);
                alPar.Add("");
                // The procedure name is sp_ followed by prefix, add-on code and _DPH_Ptab.
                rtSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", alPar, false);
                if (rtSP.CALLAZA_p_IsError == false)
                {
                    dtRes = rtSP.CALLAZA_p_ResultTable;

                    // The result is cached together with its flag, so later recalculations reuse
                    // it instead of calling the procedure again.
                    callaza_i_dtValuesPtab = dtRes;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    // On a procedure error the message is shown and the cache flag stays false.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rtSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + err.Message);
            }
        }

        ///<summary>
        /// Vygeneruje KV DPH v pozadi
        /// </summary>
        private void CALLAZA_m_GetValuesDphKV0()
        {
            try
            {
                // The generation runs on an STA thread; the started method reads
                // callaza_i_bGenerovatVPozadi itself, so the flag set by the button handler tells
                // it to lock and unlock the buttons.
                Thread objThread = new Thread(new ThreadStart(CALLAZA_m_GetValuesDphKV));
                objThread.SetApartmentState(ApartmentState.STA);
                objThread.Start();
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + err.Message);
            }
        }

        /// 
        /// Nacita data pre KV DPH a vygeneruje XML subor
        /// 
        private void CALLAZA_m_GetValuesDphKV()
        {
            // Ak sa musi generovat v pozadi upravi tlacidla
            bool bGBP = callaza_i_bGenerovatVPozadi;
            // The background flag is copied at entry, because the finally block clears the field
            // while this run still needs the value.
            DataTable dtRes = null;
            callaza_i_bDodatocnyKV = false;
            try
            {
                string sSablonaDPH = CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value;
                // Action "1" is the normal run; option "3" with a chosen file switches it to "10"
                // and marks the run as a correction.
                string sAkcia = "1";
                if (CALLAZA_p_Items.get_Item("CALLAZA_ODPR").CALLAZA_p_Value == "3" && callaza_i_sFile != "")
                {
                    callaza_i_bDodatocnyKV = true;
                    sAkcia = "10";
                }
                callaza_i_bReturn = true;
                // In background mode the buttons that could start another run or print are locked
                // during the run.
                if (bGBP == true)
                {
                    // zamkne tlacidla
                    CALLAZA_p_Items.get_Item("CALLAZA_BOKV").CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items.get_Item("CALLAZA_BFKV").CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items.get_Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items.get_Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
                }

                // Under group VAT a check runs first on the group database through template 2,
                // with every placeholder filled from the current settings.
                if (callaza_i_bSkupinovaDPH)
                {
                    string sSelect = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                    sSelect = sSelect.Replace("callaza_Sablona", sSablonaDPH);
                    sSelect = sSelect.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                    sSelect = sSelect.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                    sSelect = sSelect.Replace("callaza_Akcia", sAkcia);
                    sSelect = sSelect.Replace("callaza_Sekcia", "");
                    sSelect = sSelect.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie == true ? "Y" : "N");
                    sSelect = sSelect.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
                    sSelect = sSelect.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());

                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect, ref dtRes, false);
                    // A result with "0" in the first column passes unless a row has
                    // VYPOCET_BLOKOVANY = 1; any other first value fails, with the second column
                    // shown as the message. An empty result lets the run continue.
                    if (dtRes.Rows.Count > 0)
                    {
                        if (dtRes.Rows[0][0].ToString() == "0")
                        {
                            if (dtRes.Columns.Contains("VYPOCET_BLOKOVANY") && dtRes.Rows.Count > 0 && dtRes.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_SboApplication.MessageBox(dtRes.Rows[0][1].ToString());
                        }
                    }

                }
                // The procedure parameters, in order, are the template name, timestamp, form
                // number, action, an empty value, rounding Y/N, the recalculation flag, the
                // company database under group VAT or else empty, and the start-date integer.
                if (callaza_i_bReturn == true)
                {
                    ArrayList alPar = new ArrayList();
                    alPar.Add(sSablonaDPH);
                    ArrayList alParET = new ArrayList();
                    // The clone gives a new list starting with the template name, to which the
                    // remaining parameters are appended.
                    alParET = (ArrayList)alPar.Clone();
                    alParET.Add(callaza_i_sCasovaZnacka);
                    alParET.Add(callaza_i_iFormNumber);
                    alParET.Add(sAkcia);
                    alParET.Add("");
                    alParET.Add(callaza_i_bZaokruhlovanie == true ? "Y" : "N");
                    alParET.Add(callaza_i_sPrepocetCM);
                    alParET.Add((callaza_i_bSkupinovaDPH) ? CALLAZA_p_SboCompany.CompanyDB : "");
                    alParET.Add(callaza_i_iDatumOd.ToString());

                    // From here on sSablonaDPH names the procedure instead of the template: DPH_KV
                    // in the local currency and DPHCM_KV otherwise, giving for example sp_ plus
                    // prefix, code and _DPH_KV.
                    if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        sSablonaDPH = "DPH_KV";                        
                    }
                    else
                    {
                        sSablonaDPH = "DPHCM_KV";
                    }

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // Module parameter SQLClient/Active equal to "1" runs the procedure through
                    // the direct SQL path; any other value uses the business helper's stored
                    // procedure runner. Both paths treat a row with VYPOCET_BLOKOVANY = 1 as a
                    // blocked calculation.
                    callaza_i_bSQLClient = (CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false);
                    if (callaza_i_bSQLClient == false)
                    {
                        CALLAZA.Base.StoredProcs.CALLAZA_ResultSP rtSP;
                        rtSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sSablonaDPH, alParET, false);
                        if (rtSP.CALLAZA_p_IsError == false)
                        {
                            if (rtSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && rtSP.CALLAZA_p_ResultTable.Rows.Count > 0 && rtSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_SboApplication.MessageBox(rtSP.CALLAZA_p_ErrorDescription);
                        }
                    }
                    else
                    {
                        // On this path, a non-empty error text marks failure; otherwise the result
                        // table is checked for the block flag.
                        dtRes = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sSablonaDPH, alParET, out callaza_i_sErrMsg, false);
                        if (callaza_i_sErrMsg != "")
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        else if (dtRes.Columns.Contains("VYPOCET_BLOKOVANY") && dtRes.Rows.Count > 0 && dtRes.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        }
                    }
                    // In a successful correction run, the chosen XML file is read and stored
                    // through the insert template chosen at load.
                    if (callaza_i_bDodatocnyKV == true && callaza_i_bReturn == true)
                    {
                        string fileXMLContent = new StreamReader(callaza_i_sFile).ReadToEnd();
                        // The default namespace declaration of the schema matching the start-date
                        // range is removed, using the same two thresholds as the overview forms.
                        if (callaza_i_iDatumOd >= 20170101)
                        {
                            fileXMLContent = fileXMLContent.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2017.xsd\"", "");
                        }
                        else if (callaza_i_iDatumOd >= 20160401)
                        {
                            fileXMLContent = fileXMLContent.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2016.xsd\"", "");
                        }
                        else
                        {
                            fileXMLContent = fileXMLContent.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2014.xsd\"", "");
                        }

                        // The XML declaration is removed, so the text is stored without its
                        // prolog.
                        fileXMLContent = fileXMLContent.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                        fileXMLContent = fileXMLContent.Replace("\"", "\"");
                        // Single quotes are doubled because the content becomes a quoted SQL
                        // literal, for example a'b becomes a''b.
                        fileXMLContent = fileXMLContent.Replace("'", "''");
                        // The XML text replaces the callaza_FileXMLContent placeholder, and the
                        // statement is executed.
                        string sSQL = callaza_i_sInsertIntoXMLTable.Replace("callaza_FileXMLContent", fileXMLContent);
                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSQL);
                    }


                    // The locked buttons are enabled again and a completion message is shown;
                    // CALLAZA_BXML goes back to the rounding flag, matching the rule applied at
                    // load.
                    if (bGBP == true)
                    {
                        // povoli naspat tlacidla
                        CALLAZA_p_Items.get_Item("CALLAZA_BOKV").CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items.get_Item("CALLAZA_BFKV").CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items.get_Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items.get_Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (Exception err)
            {
                callaza_i_bReturn = false;
                // If the form was closed during a background run, the form access fails with
                // Invalid Form; the reference is then released through the business helper,
                // without a message.
                if (err.Message.IndexOf("Invalid Form") > -1 && bGBP == true)    // Vynechanie spravy, ak bol formular pocas generovania v pozadi zatvoreny
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + err.Message);
                }
            }
            finally
            {
                // The background flag and the status bar are reset on every exit, so the next
                // press starts as a foreground run unless CALLAZA_HGKV says otherwise.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
        /// 
        /// Metoda pre otvorenie prehladu formularu CALLAZA_FKVDPH
        /// 
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Three overview forms exist for the three start-date ranges, checked from the
                // newest threshold down.
                if (callaza_i_iDatumOd >= 20170101)
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
                }
                else if (callaza_i_iDatumOd >= 20160401)
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
                }
                else
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + err.Message);
            }

        }

        /// 
        /// Metoda pre tlac DPH
        /// 
        private void CALLAZA_m_PrintDPH()
        {
            try
            {

                CALLAZA.LEGVYKAZY.CALLAZA_Vykazy clsVykazy;

                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // The report generator gets this form as its source, in FDF mode with save1, and
                // reads the template from the templates directory and writes to the reports
                // directory.
                clsVykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);



            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + err.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// 
        /// Metoda pre tlac DPH
        /// 
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // The document list is built from this form's template, company name and address,
                // with the state fixed to "SK".
                CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamDokladov clsVykazy = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                clsVykazy.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value;
                clsVykazy.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                clsVykazy.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                clsVykazy.CALLAZA_p_StatSablony = "SK";
                clsVykazy.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                clsVykazy.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // On pane 1 or 2, with option CALLAZA_OZDTV1 set to "2", the list gets actions " "
                // and "E"; otherwise the printer's own values are kept.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                        if (CALLAZA_p_Items.get_Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "2")
                        {
                            clsVykazy.CALLAZA_p_Akcia2 = " ";
                            clsVykazy.CALLAZA_p_Akcia3 = "E";
                        }
                        break;
                }

                // Passes the raw period dates, the template name, the recalculation flag, the tax
                // period, month, quarter and year, with the currency fixed to "EUR".
                clsVykazy.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + err.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// 
        /// Metoda pre tlac DPH
        /// 
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                // Set up the same way as the plain document list, except that no currency
                // recalculation flag is passed.
                CALLAZA.LEGVYKAZY.CALLAZA_TlacDPHZoznamPrepocDokladov clsVykazy = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);

                clsVykazy.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value;
                clsVykazy.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
                clsVykazy.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
                clsVykazy.CALLAZA_p_StatSablony = "SK";
                clsVykazy.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                clsVykazy.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                        if (CALLAZA_p_Items.get_Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "2")
                        {
                            clsVykazy.CALLAZA_p_Akcia2 = " ";
                            clsVykazy.CALLAZA_p_Akcia3 = "E";
                        }
                        break;
                }

                // Uses the same date, template, period and "EUR" arguments as the plain list.
                clsVykazy.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, this.CALLAZA_p_ZdanObdobie, this.CALLAZA_p_Mesiac, this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + err.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// 
        /// Metoda pre tlac Potvrdenia
        /// 
        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                CALLAZA.LEGVYKAZY.CALLAZA_Vykazy clsVykazy;

                clsVykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                // The confirmation uses its own template, named as the statement template plus
                // "_Potvrdenie", for example X gives X_Potvrdenie.
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + err.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        ///
        /// Nastavi hodnoty poloziek pre potvrdenie
        ///
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                // The street field for the confirmation is street and number joined by a space.
                CALLAZA_p_Items.get_Item("CALLAZA_EULC").CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items.get_Item("CALLAZA_EULC").CALLAZA_p_Value = CALLAZA_p_Items.get_Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.get_Item("CALLAZA_ECUL").CALLAZA_p_Value;

                CALLAZA_p_Items.get_Item("CALLAZA_EICO").CALLAZA_p_Value = string.Empty;
                // The identification field takes CALLAZA_EIC when it is filled and CALLAZA_ERC
                // otherwise.
                if (!CALLAZA_p_Items.get_Item("CALLAZA_EIC").CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.get_Item("CALLAZA_EIC").CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items.get_Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.get_Item("CALLAZA_ERC").CALLAZA_p_Value;
                }
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + err.Message);
            }
        }


        /// 
        /// Metoda pre sprwacovanie hodnot pre KV DPH
        /// 
        private void CALLAZA_m_NacitanieHodnot()
        {
            /*
             * uklada do DataTable hodnoty items na formulari pre prepocty, ktore sa vykonaju pri vstupe
             * pri polozkach "Z" uklada znamienko
             */
            try
            {
                DataRow dr;

                // The snapshot is rebuilt from scratch, so it always matches the current cell
                // values after a load or recalculation.
                callaza_i_dtValuesItemsOld.Clear();             // vyprazdni zaznamy v tabulke
                // The add-on's US culture setting is applied before the converted values are read.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();        // nasetuje kultururu
                foreach (CALLAZA.Base.Form.CALLAZA_Item item in CALLAZA_p_Items)       // cyklus na vsetky polozky
                {
                    // Any item whose UID contains CALLAZA_EK is stored, including the sign cells.
                    if (item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)  // len polozky CALLAZA_EK
                    {
                        dr = callaza_i_dtValuesItemsOld.NewRow();
                        dr["ItemUID"] = item.CALLAZA_p_SboItem.UniqueID;
                        if (item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // Sign cells are stored as -1 for "-" and 1 for anything else,
                            // including empty; for example "+" and "" both give 1.
                            dr["Value"] = (item.CALLAZA_p_ValueConverted == "-") ? -1 : 1;
                        }
                        else
                        {
                            dr["Value"] = item.CALLAZA_p_ValueConverted;
                        }
                        callaza_i_dtValuesItemsOld.Rows.Add(dr);
                    }
                }
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + err.Message);
            }
        }



        /// 
        /// Metoda pre prepocitanie hodnot pri valid KV DPH
        /// 
        /// ItemUID zmeneneho
        ///
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // alActualRows holds the items changed in the current pass, and alStoreDpsRow collects
            // the items changed by it, which become the next pass.
            ArrayList alActualRows = new ArrayList();
            ArrayList alStoreDpsRow = new ArrayList();

            string sItemOUT = "";
            string sVzorec = string.Empty;
            string sValuesItemINOld = string.Empty;
            string sValuesItemOUTOld = string.Empty;
            string sValuesItemINZOld = string.Empty;
            string sValuesItemOUTZ = string.Empty;

            double dblValueOld;
            double dblValueNew;
            bool bEmptyNotFound = false;

            try
            {
                // The formula table is loaded on demand; with no rows, nothing is recalculated and
                // only the snapshot is refreshed.
                if (callaza_i_bValuesPtab == false)
                {
                    this.CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if ((callaza_i_dtValuesPtab != null) && (callaza_i_dtValuesPtab.Rows.Count > 0))
                {

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form is frozen during the chain, so the intermediate values are not
                    // redrawn.
                    CALLAZA_p_SboForm.Freeze(true);
                    alActualRows.Add(callaza_a_sItemUID);

                    // vola metodu na prepocitanie az kym nenarazi na vsetky zmeny a pri tom sa ukladaju zmenene polozky 
                    while ((alActualRows.Count > 0) && (!(bEmptyNotFound)))
                    {
                        // Each pass starts with an empty list of newly changed items.
                        alStoreDpsRow.Clear();
                        foreach (object callaza_i_sItemUIDActualRows in alActualRows)    // idem po vsetkych zmenenych
                        {
                            // An empty entry stands for the formulas with no input item; once it
                            // is seen, the loop ends after that pass.
                            if (callaza_i_sItemUIDActualRows.ToString().Equals(string.Empty))  //Ak je prazdne v ItemIN, tak sa spravi len jeden cyklus a nebude uz nekonecny.
                            {
                                bEmptyNotFound = true;
                            }


                            // The formula rows whose input is the changed item are evaluated in
                            // IDRiadku order.
                            foreach (DataRow drValue in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_i_sItemUIDActualRows.ToString() + "'", "IDRiadku"))
                            {
                                sItemOUT = drValue["ItemOUT"].ToString();
                                // Rows without a formula are skipped.
                                if (!(drValue["Vzorec"].ToString().Equals(string.Empty)))
                                {
                                    // ak by mal vyraz priradit nezadanu vstupnu hodnotu tak nic
                                    sValuesItemINOld = string.Empty;
                                    sValuesItemINZOld = string.Empty;
                                    sValuesItemOUTZ = string.Empty;
                                    if (!(callaza_i_sItemUIDActualRows.ToString().Equals(string.Empty)))
                                    {
                                    // The old input value comes from the snapshot, that is, the
                                    // value before the user's edit.
                                    sValuesItemINOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_i_sItemUIDActualRows.ToString() + "'")[0]["Value"].ToString();                                      
                                    }
                                    sValuesItemOUTOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemOUT + "'")[0]["Value"].ToString();
                                    sVzorec = drValue["Vzorec"].ToString();
                                    if (!(callaza_i_sItemUIDActualRows.ToString().Equals(string.Empty)))
                                    {
                                        // The tokens are replaced longest first, because ItemIN is
                                        // contained in ItemINZold, ItemINold and ItemINZ, and
                                        // ItemOUT in ItemOUTold; the reverse order would corrupt
                                        // them.
                                        if (sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // The sign cell of the input is its UID with "Z"
                                            // appended, unless it already ends in "Z"; for example
                                            // CALLAZA_EK05 gives CALLAZA_EK05Z.
                                            sValuesItemINZOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_i_sItemUIDActualRows.ToString() + (callaza_i_sItemUIDActualRows.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            sVzorec = sVzorec.Replace("ItemINZold", sValuesItemINZOld);
                                        }
                                        sVzorec = sVzorec.Replace("ItemINold", sValuesItemINOld);
                                        if (sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            sVzorec = sVzorec.Replace("ItemINZ", CALLAZA_p_Items.get_Item(callaza_i_sItemUIDActualRows.ToString() + (callaza_i_sItemUIDActualRows.ToString().EndsWith("Z") == false ? "Z" : "")).CALLAZA_p_ValueConverted);
                                        }
                                        sVzorec = sVzorec.Replace("ItemIN", CALLAZA_p_Items.get_Item(callaza_i_sItemUIDActualRows.ToString()).CALLAZA_p_ValueConverted);
                                    }
                                    sVzorec = sVzorec.Replace("ItemOUTold", sValuesItemOUTOld);
                                    sVzorec = sVzorec.Replace("ItemOUT", CALLAZA_p_Items.get_Item(sItemOUT).CALLAZA_p_ValueConverted);
                                    // Columns Subst1 to Subst9 may name further items; a name
                                    // followed by "Z" becomes that sign plus "1" before the plain
                                    // name is replaced by its value. For example a sign of "-" and
                                    // a value of 10 turn "CALLAZA_EK03Z*CALLAZA_EK03" into
                                    // "-1*10".
                                    for (int i = 1; i <= 9; i++)
                                    {
                                        if (!(drValue["Subst" + i.ToString()].ToString().Equals(string.Empty)))
                                        {
                                            if (sVzorec.IndexOf(drValue["Subst" + i.ToString()].ToString() + "Z") > -1)
                                            {
                                                sVzorec = sVzorec.Replace(drValue["Subst" + i.ToString()].ToString() + "Z", CALLAZA_p_Items.get_Item(drValue["Subst" + i.ToString()].ToString() + "Z").CALLAZA_p_ValueConverted + "1");
                                            }
                                            sVzorec = sVzorec.Replace(drValue["Subst" + i.ToString()].ToString(), CALLAZA_p_Items.get_Item(drValue["Subst" + i.ToString()].ToString()).CALLAZA_p_ValueConverted);
                                        }
                                    }

                                    // Spustenie SQL, ktore zistuje hodnotu
                                    DataTable dtVystup = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sVzorec);
                                    // The old output value is parsed from the snapshot, for
                                    // comparison with the new value.
                                    dblValueOld = double.Parse(sValuesItemOUTOld);

                                    // A formula returning no rows keeps the old value, so it
                                    // counts as unchanged.
                                    dblValueNew = dtVystup.Rows.Count > 0 ? double.Parse(dtVystup.Rows[0]["OutValue"].ToString()) : dblValueOld; // ukladam hodnotu za desatinou
                                    sValuesItemOUTZ = string.Empty;
                                    if (dtVystup.Rows.Count > 0)
                                    {
                                        // A non-empty Message column is shown to the user without
                                        // stopping the chain.
                                        if (!(dtVystup.Rows[0]["Message"].ToString().Equals(string.Empty)))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtVystup.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }
                                        // The output cell takes OutValue, and a non-empty
                                        // Znamienko column also sets its sign cell, keeping the
                                        // previous sign for comparison.
                                        CALLAZA_p_Items.get_Item(sItemOUT).CALLAZA_p_ValueConverted = dtVystup.Rows[0]["OutValue"].ToString();
                                        if (!(dtVystup.Rows[0]["Znamienko"].ToString().Equals(string.Empty)))
                                        {
                                            sValuesItemOUTZ = CALLAZA_p_Items.get_Item(sItemOUT + "Z").CALLAZA_p_ValueConverted;
                                            CALLAZA_p_Items.get_Item(sItemOUT + "Z").CALLAZA_p_ValueConverted = dtVystup.Rows[0]["Znamienko"].ToString();
                                        }


                                    }


                                    // ak sa hodnota zmenila, prepocitaju sa aj polozky zavisle od nej
                                    if (dblValueOld != dblValueNew)
                                    {
                                        // A changed value queues the output cell, so the formulas
                                        // that use it run in the next pass.
                                        alStoreDpsRow.Add(sItemOUT);
                                        // ak vyraz nevrati znamienko a znamienko na poli sa zmenilo tak opat zacyklime ten isty vyraz aby sme neovplyvnili dalsie vypocty
                                    }
                                    else if (dtVystup.Rows.Count > 0 && !(dtVystup.Rows[0]["Znamienko"].ToString().Equals(string.Empty)) && sValuesItemOUTZ != CALLAZA_p_Items.get_Item(sItemOUT + "Z").CALLAZA_p_ValueConverted)
                                    {
                                        // If the value is unchanged but the returned sign differs
                                        // from the previous one, the sign cell is queued instead.
                                        alStoreDpsRow.Add(sItemOUT + "Z");
                                    }
                                }
                            }
                        }

                        // nacitam referenciu na uz zmenene polozky a z nich zisti dalsie vypocty
                        alActualRows.Clear();
                        // The cells changed in this pass become the inputs of the next one; the
                        // loop ends when a pass changes nothing.
                        alActualRows = (ArrayList)alStoreDpsRow.Clone();

                        // ak EMPTY nenajde odskoci na "Next" 
                        if ((alActualRows.Count == 0) && (!(bEmptyNotFound)) && (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0))
                        {
                            // When nothing else changed, the formulas with an empty input are
                            // queued once, if the table has any.
                            alActualRows.Add(string.Empty);
                        }
                        
                    }
                    // Unfreezing and updating show all the recalculated values at once.
                    CALLAZA_p_SboForm.Freeze(false);
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // final work - vynuluje zmeneny
                this.CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception err)
            {
                // The refreshed snapshot above makes the recalculated values the new old values
                // for the next edit.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + err.Message);
            }
        }

        /// 
        /// Metoda na naplnenie item pre potreby vytvorenia cisla do .PDF a pre zobrazenie na forme
        /// 
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            string sReturnValue = null;
            string sReturnValueDec = null;
            string sItemUID;

            string sValue = "";

            try
            {
                // Cells 1 to 38 are each split into an integer item CALLAZA_E{id}1 and a decimal
                // item CALLAZA_E{id}2 for the printed form.
                for (int a = 1; a <= 38; a++)
                {
                    sItemUID = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(a, 2);

                    // rozdeli hodnotu na celu a desatinnu cast
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items.get_Item("CALLAZA_EK" + sItemUID).CALLAZA_p_ValueConverted, ref sReturnValue, ref sReturnValueDec);

                    sValue = "";


                    // For cells with a sign item, the sign is "-" when the integer part contains
                    // "-", "+" when the number is non-zero, and empty for zero.
                    if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + sItemUID + "Z") == true)
                    {

                        if (sReturnValue.IndexOf("-") > -1)
                        {
                            sValue = "-";
                        }
                        else
                        {
                            if (sReturnValue != "0" || sReturnValueDec != "0")
                            {
                                sValue = "+";
                            }
                        }

                        CALLAZA_p_Items.get_Item("CALLAZA_EK" + sItemUID + "Z").CALLAZA_p_ValueConverted = sValue;
                        // The sign is removed from the integer part, so for example "-12" with
                        // decimals "50" gives sign "-" and integer "12".
                        if (sValue != "") sReturnValue = sReturnValue.Replace(sValue, "");     // Odstrani sa + alebo -
                    } //end Z

                    // An empty integer part becomes "0" and a bare "-" becomes "-0", so the zero
                    // test below sees a number.
                    sReturnValue = (sReturnValue == "" || sReturnValue == "-") ? sReturnValue + "0" : sReturnValue;

                    // Zero values leave both items empty; otherwise the decimals are cut to
                    // callaza_i_iTotalsAccuracy places, for example "456" with accuracy 2 gives
                    // "45".
                    if (sReturnValue != "0" || sReturnValueDec != "0")
                    {
                        CALLAZA_p_Items.get_Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = sReturnValue;
                        CALLAZA_p_Items.get_Item("CALLAZA_E" + sItemUID + "2").CALLAZA_p_ValueConverted = sReturnValueDec.Substring(0, sReturnValueDec.Length < callaza_i_iTotalsAccuracy ? sReturnValueDec.Length : callaza_i_iTotalsAccuracy);

                    }
                    else
                    {
                        CALLAZA_p_Items.get_Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items.get_Item("CALLAZA_E" + sItemUID + "2").CALLAZA_p_ValueConverted = "";
                    }

                }
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + err.Message);
            }
        }


        /// 
        /// Metoda na naplnenie item pre potreby vytvorenia cisla do .PDF a pre zobrazenie na forme
        /// 
        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string sReturnValue = null;
            string sReturnValueDec = null;
            string sItemUID;

            try
            {
                // Only cells 28 to 34 are used, and their ids come straight from a.ToString().
                for (int a = 28; a <= 34; a++)
                {
                    sItemUID = a.ToString();

                    // rozdeli hodnotu na celu a desatinnu cast
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items.get_Item("CALLAZA_EK" + sItemUID).CALLAZA_p_ValueConverted, ref sReturnValue, ref sReturnValueDec);

                    sReturnValue = (sReturnValue == "" || sReturnValue == "-") ? sReturnValue + "0" : sReturnValue;
                    if (sReturnValue != "0" || sReturnValueDec != "0")
                    {
                        // The integer and the cut decimals are joined with a comma into one item,
                        // for example "12" and "45" give "12,45".
                        CALLAZA_p_Items.get_Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = sReturnValue + "," + sReturnValueDec.Substring(0, sReturnValueDec.Length < callaza_i_iTotalsAccuracy ? sReturnValueDec.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items.get_Item("CALLAZA_E" + sItemUID + "1").CALLAZA_p_ValueConverted = "";
                    }
                }



            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + err.Message);
            }
        }



        /// 
        /// Vytvorenie xml pre ESO
        /// 
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on an STA thread, and closing the form is refused while the
                // thread's flag is up.
                Thread objThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                objThread.SetApartmentState(ApartmentState.STA);
                objThread.Start();
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + err.Message);
            }
        }


        /// 
        /// Vytvorenie xml pre ESO
        /// 
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Raising the flag blocks the close handler until the finally block clears it.
                callaza_i_bThread = true;

                // The submission date is built from day, month and year items joined with dots; an
                // empty first or last part clears it, for example ".2.3" becomes empty.
                string sDatumDF = CALLAZA_p_Items.get_Item("CALLAZA_EDD").CALLAZA_p_Value + "." + CALLAZA_p_Items.get_Item("CALLAZA_EMD").CALLAZA_p_Value + "." +
                    CALLAZA_p_Items.get_Item("CALLAZA_ERD").CALLAZA_p_Value;
                if (sDatumDF.IndexOf(".") == 0 || sDatumDF.LastIndexOf(".") == sDatumDF.Length - 1)
                {
                    sDatumDF = sDatumDF = "";
                }
                CALLAZA_p_Items.get_Item("CALLAZA_EDDDP").CALLAZA_p_Value = sDatumDF;

                // The date for CALLAZA_EDV is built and cleared by the same rule.
                sDatumDF = CALLAZA_p_Items.get_Item("CALLAZA_ED").CALLAZA_p_Value + "." + CALLAZA_p_Items.get_Item("CALLAZA_EM").CALLAZA_p_Value + "." +
                    CALLAZA_p_Items.get_Item("CALLAZA_ER").CALLAZA_p_Value;
                if (sDatumDF.IndexOf(".") == 0 || sDatumDF.LastIndexOf(".") == sDatumDF.Length - 1)
                {
                    sDatumDF = sDatumDF = "";
                }
                CALLAZA_p_Items.get_Item("CALLAZA_EDV").CALLAZA_p_Value = sDatumDF;

                string sKvartal = CALLAZA_p_Items.get_Item("CALLAZA_EZOS").CALLAZA_p_Value;

                // The quarter number is written in Roman numerals: "1" to "3" pad an empty string
                // with that many I's, so "2" gives "II", "4" gives "IV", and any other value
                // leaves CALLAZA_EZOSR unchanged.
                switch (sKvartal)
                {
                    case "1":
                    case "2":
                    case "3":
                        CALLAZA_p_Items.get_Item("CALLAZA_EZOSR").CALLAZA_p_Value = "".PadLeft(int.Parse(sKvartal), 'I');
                        break;
                    case "4":
                        CALLAZA_p_Items.get_Item("CALLAZA_EZOSR").CALLAZA_p_Value = "IV";
                        break;
                }

                CALLAZA.LEGVYKAZY.CALLAZA_Vykazy clsVykazy;

                clsVykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(CALLAZA_p_Bussiness);

                // With the output type left empty as set in the constructor, the template name is
                // CALLAZA_ESAB alone; a non-empty type is appended after an underscore.
                clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items.get_Item("CALLAZA_ESAB").CALLAZA_p_Value + (callaza_i_sTypVystupu != ""  ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", true, false);
            }

            catch (Exception err)
            {
                // On this thread, errors are shown in a message box instead of propagating, and
                // the finally block still releases the close lock.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }


        /// 
        /// Metoda pre kontrolu povinnych poloziek
        /// 
        private bool CALLAZA_m_KontrolaHodnot()
        {
            // The only mandatory check is that CALLAZA_OPD is filled; the message combines the
            // form's text with the item's own mandatory message.
            bool bReturn = true;

            try
            {

                if (CALLAZA_p_Items.get_Item("CALLAZA_OPD").CALLAZA_p_Value == "")
                {
                    bReturn = false;
                    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_p_Items.get_Item("CALLAZA_OPD").CALLAZA_p_MandatoryErrMsg;
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }


            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + err.Message);
            }
            return bReturn;
        }

        /// <summary>
        /// Enables the file field and its button only when CALLAZA_ODPR is "3", and disables them
        /// for any other value.
        /// </summary>
        private void CALLAZA_m_HandleODPR()
        {
            bool callaza_l_bShow = false;
            if (CALLAZA_p_Items.get_Item("CALLAZA_ODPR").CALLAZA_p_Value == "3")
            {
                callaza_l_bShow = true;
            }
            else
            {
                callaza_l_bShow = false;
            }

            this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", callaza_l_bShow);
            this.CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", callaza_l_bShow);
        }

        /// <summary>
        /// Opens the file dialog on an STA thread, with the same close lock as the XML export.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                Thread objThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFile));
                objThread.SetApartmentState(ApartmentState.STA);
                objThread.Start();
            }
            catch (Exception err)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + err.Message);
            }
        }


        /// <summary>
        /// Lets the user choose the XML file for the correction run and writes the path into
        /// CALLAZA_EFRKV.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string outputFileName = string.Empty;
            try
            {

                callaza_i_bThread = true;

                // With no output directory configured, the dialog starts in the reports directory;
                // an existing directory is used as the start, and a missing one shows a message
                // with %par1% replaced by the path.
                outputFileName = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                if (outputFileName.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(outputFileName))
                    {
                        callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(outputFileName, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", outputFileName));
                    }

                }

                // The chosen path is written back into the file field; when the directory was
                // missing, callaza_i_sFile keeps its earlier value.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFRKV", callaza_i_sFile);

            }
            catch (Exception err)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The close lock is released however the dialog ends.
                callaza_i_bThread = false;
            }
        }

        #endregion


    }
}
