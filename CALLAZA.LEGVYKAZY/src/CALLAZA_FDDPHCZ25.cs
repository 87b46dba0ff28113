/*
 * Shows and edits the detailed figures of a report opened from a CALLAZA_FDPDPH parent, and from
 * there prints it, prints document lists, exports it to XML and runs a further stored procedure
 * whose results open in another form. The constructor resolves the parent and loads two select
 * texts from the SQL source file. On form load the parent's timestamp, form number, template
 * currency, template, dates and flags are copied in, the remaining placeholders of the execution
 * select are filled, and item values are taken from the parent's two result tables. A snapshot of
 * every item whose UID contains CALLAZA_ER is then taken; editing such a field substitutes current
 * and snapshot values into formula rows from the _DPH_Ptab stored procedure, runs them as SQL,
 * spreads the outputs to dependent fields and refreshes the snapshot. XML export and the
 * background stored-procedure run use their own STA threads, and the form refuses to close while
 * the export thread's flag is set.
 */
namespace CALLAZA.LEGVYKAZY
{
    using CALLAZA.Base;
    using CALLAZA.Base.AddOn;
    using CALLAZA.Base.Form;
    using CALLAZA.Base.StoredProcs;
    using System;
    using System.Collections;
    using System.Data;
    using System.Globalization;

    /// <summary>
    /// Source for DPH_FORM_CZ_25
    /// </summary>
    public class CALLAZA_FDDPHCZ25 : CALLAZA_Form
    {
        #region DFXvariables
        /// <summary>
        /// Add-on passed to the constructor; CALLAZA_p_AddOn returns it, and CALLAZA_p_Bussiness
        /// reaches the business layer through it on every call.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Holds the localized message text built just before it is shown in a message box, with
        /// its %par1% and %par2% tokens replaced.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;
        /// <summary>
        /// Templates directory, copied from the add-on at load and passed to the report and XML
        /// generators.
        /// </summary>
        private string callaza_i_TemplateDphDir = "";
        /// <summary>
        /// Reports directory, copied from the add-on at load and passed to the report and XML
        /// generators as the output location.
        /// </summary>
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Template value read back from the CALLAZA_ESAB item at load; it is the parameter of the
        /// _DPH_Ptab procedure and is passed to both document-list printers.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// Encoding name handed to CALLAZA_Vykazy when the XML export runs.
        /// </summary>
        private string callaza_i_sTypVystupu = "UTF8";
        /// <summary>
        /// Timestamp copied from the parent at load; it fills the callaza_Znacka placeholder and
        /// goes to both printers and to the KH procedure parameters.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Template currency copied from the parent; when it equals the add-on's local currency the
        /// DPH_1 and DPH_KH procedure names are chosen, otherwise DPHCM_1 and DPHCM_KH.
        /// </summary>
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Start of the period, copied from the parent at load and passed to both document-list
        /// printers.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        /// <summary>
        /// End of the period, copied from the parent at load and passed to both document-list
        /// printers.
        /// </summary>
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Row identifier taken from the last pressed button whose UID starts with CALLAZA_BR; the
        /// detail form reads it through CALLAZA_p_Riadok.
        /// </summary>
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// "Y" or "N", set at load from the parent's CALLAZA_p_PrepocetCM flag; sent to the first
        /// list printer and to the KH procedure.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        /// <summary>
        /// Copied from the parent at load and exposed through CALLAZA_p_ZdanObdobie, which the
        /// printers receive.
        /// </summary>
        private string callaza_i_sZdanObdob = "";
        /// <summary>
        /// Set at load either from the TotalsAccuracy admin value or to 2, depending on the
        /// parent's rounding flag.
        /// </summary>
        private int callaza_i_iTotalsAccuracy;
        /// <summary>
        /// Form number copied from the parent; it fills the callaza_FormNumber placeholder and is
        /// joined with the user name for the KH procedure.
        /// </summary>
        private int callaza_i_iFormNumber;
        /// <summary>
        /// Outcome of the last KH run: set true when a run starts and false on error, on a blocked
        /// calculation or on an exception; the foreground path opens the results form only when it
        /// stays true.
        /// </summary>
        private bool callaza_i_bReturn = true;
        /// <summary>
        /// True only while the XML export thread runs; the close handler cancels a close while it
        /// is set.
        /// </summary>
        private bool callaza_i_bThread;
        /// <summary>
        /// Snapshot of the CALLAZA_ER values (columns ItemUID and Value) used by recalculation as
        /// the old values; rebuilt after load and after each recalculation.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld;
        /// <summary>
        /// Set only after _DPH_Ptab returns without error, so a failed load is retried at the next
        /// recalculation.
        /// </summary>
        private bool callaza_i_bValuesPtab;
        /// <summary>
        /// Formula rows from _DPH_Ptab with the columns ItemIN, ItemOUT, Vzorec, IDRiadku and
        /// Subst1 to Subst5 that recalculation reads.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab;
        /// <summary>
        /// Select number 1 of the SQL source file; it holds the placeholders
        /// PrefixNamespaceAddOnCode, callaza_Znacka, callaza_FormNumber, callazaProcName,
        /// callaza_Sablona and callaza_Akcia, filled in stages before it runs.
        /// </summary>
        private string callaza_i_sSelectExecDPHCM = "";  // volanie procedury výkazy
        /// <summary>
        /// Select number 2 of the SQL source file, run unchanged by the XML export to get its
        /// constant values.
        /// </summary>
        private string callaza_i_sSelectKonstanty = "";  // výber z xml a textových konštánt
        /// <summary>
        /// Rounding flag copied from the parent; it is sent as "Y" or "N" to the KH procedure and
        /// decides whether the XML button is re-enabled after a background run.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Copied from the CALLAZA_HGKH checkbox when the KH button is pressed; the KH run reads it
        /// once at its start and resets it in its finally block.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;
        /// <summary>
        /// Parent form, set only when the parent object's runtime type has exactly the full name
        /// CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH; otherwise it stays null.
        /// </summary>
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH;
        #endregion

        /// <summary>
        /// Konštruktor
        /// </summary>
        /// <param name="callaza_a_clsAddOn">Pridaný modul SAP Business One</param>
        /// <param name="callaza_a_sFormName">Názov formulára</param>
        /// <param name="callaza_a_ParentObject">Rodičovský objekt</param>
        public CALLAZA_FDDPHCZ25(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Stored before anything else, because both setup calls below reach the business layer
            // through CALLAZA_p_AddOn.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The form load reads the parent's properties at its very start, so this form is meant
            // to be opened from a CALLAZA_FDPDPH parent.
            CALLAZA_m_SettingParentForms();
            // Only the add-on prefix placeholder can be filled here; the remaining placeholders
            // need values copied from the parent during form load.
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Nastavuje rodičovské formuláre
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // ak má form rodoča
            if (CALLAZA_p_ParentObject != null)
            {
                // The match is on the exact full type name, so an object of a type derived from
                // CALLAZA_FDPDPH does not match and the parent field stays null.
                string callaza_l_sParentFullName = CALLAZA_p_ParentObject.GetType().FullName;
                switch (callaza_l_sParentFullName)
                {
                    // This is the only parent type handled; for any other type the switch does
                    // nothing.
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH":
                        // rodičovský formulár DPH_FORM_25
                        callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        /// <summary>
        /// Nastavenie Selectov formulára
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // procedúra spustenia prepočtu na daň
            this.callaza_i_sSelectExecDPHCM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
            // The placeholder becomes the add-on's namespace prefix followed by its code, as in
            // the procedure names built elsewhere in this class with the "sp_" prefix.
            this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            // výber z xml a textových konštánt
            this.callaza_i_sSelectKonstanty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
        }

        /// <summary>
        /// Vlastnosti objektu
        /// </summary>
        #region CALLAZAProperties

        /// <summary>
        /// Pridaný modul SAP Business One
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                // Set once in the constructor and never replaced.
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// Vlastnosti objektu CALLAZA_Bussiness
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Fetched from the add-on on each call, not cached in this form.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>
        /// Rodičovský formular DPH_form_25
        /// </summary>
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                // Null when the form was opened by any other parent type.
                return callaza_i_clsFDPDPH;
            }
        }

        /// <summary>
        /// Dátum od
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        /// <summary>
        /// Dátum do
        /// </summary>
        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        /// <summary>
        /// Aktuálny riadok
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            get
            {
                return callaza_i_sRiadok;
            }
        }

        /// <summary>
        /// Príznak prepočtu
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return callaza_i_sPrepocetCM;
            }
        }

        /// <summary>
        /// Zdaňovacie obdobie
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return callaza_i_sZdanObdob;
            }
        }

        /// <summary>
        /// Mesiac kedy pripadá zostavenie prehľadu podľa viet
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get
            {
                // Converted value of CALLAZA_EZOM; passed to both document-list printers together
                // with the quarter and year.
                return Convert.ToString(CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted);
            }
        }

        /// <summary>
        /// Kvartál v ktorom pripadá zostavenie prehľadu podľa viet
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get
            {
                // Converted value of CALLAZA_EZOS, passed to both document-list printers.
                return Convert.ToString(CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted);
            }
        }

        /// <summary>
        /// Rok kedy pripadá zostavenie prehľadu podľa viet
        /// </summary>
        public string CALLAZA_p_Rok
        {
            get
            {
                // Converted value of CALLAZA_EZOR, passed to both document-list printers.
                return Convert.ToString(CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted);
            }
        }

        /// <summary>
        /// Názov firmy ako bol nastavený v SAP Business One
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                // Raw value of CALLAZA_ECN, passed as the company name to both document-list
                // printers.
                return Convert.ToString(CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value);
            }
        }

        /// <summary>
        /// Adresa firmy ako bola nastavená v SAP Business One
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                // Joins four item values as EUL, space, ECUL, comma, space, EPSC, space, EMES; for
                // values "A", "1", "2" and "B" the result is "A 1, 2 B". The nested
                // Convert.ToString calls do not change the text.
                return Convert.ToString(Convert.ToString(Convert.ToString(CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ",") + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value) + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value);
            }
        }

        /// <summary>
        /// Časová značka generovania prehľadu
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                // Copied from the parent during form load; empty before that.
                return (callaza_i_sCasovaZnacka);
            }
        }

        /// <summary>
        /// Číslo formulára z ktorého je volaný detail
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get
            {
                // Copied from the parent during form load; 0 before that.
                return (callaza_i_iFormNumber);
            }
        }

        /// <summary>
        /// Mena šablóny
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            get
            {
                // Copied from the parent during form load; compared with the local currency to
                // choose procedure names.
                return callaza_i_sMenaSablony;
            }
        }

        /// <summary>
        /// Šablóna DPH
        /// </summary>
        public string CALLAZA_p_TemplateDPH
        {
            get
            {
                // CALLAZA_ESAB is filled from the parent's template during form load, so this
                // returns the parent's template unless the user changed the field.
                return (Convert.ToString(CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value));
            }
        }

        /// <summary>
        /// Príznak zaokrúhľovania
        /// </summary>
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get
            {
                // Copied from the parent during form load.
                return callaza_i_bZaokruhlovanie;
            }
        }

        #endregion

        /// <summary>
        /// Událost po udání formuláře
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // ************************
            // Obsluha události
            // ************************

            CALLAZA_m_LoadForm();

            // This form's own loading runs first, then the base handler.
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Událost před zavřením formuláře
        /// </summary>
        /// <param name="pVal">Informace o události</param>
        /// <param name="BubbleEvent">Zda bude událost dále vysílána</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // ************************
            // Obsluha události
            // ************************

            // smazanie tabuľky
            string callaza_l_sSelect = callaza_i_sSelectExecDPHCM;
            // By now the select text has all its other placeholders filled from load, so the
            // statement run here carries this form's template, timestamp and form number with the
            // action set to 3. Its result table is not used.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));

            // The base handler runs after the statement, whatever its result.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Událost po stisknutí jakéhokoli Itemu před zachycením události samotným Itemem
        /// </summary>
        /// <param name="pVal">Informace o události</param>
        /// <param name="BubbleEvent">Zda bude událost dále vysílána</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // ************************
            // Obsluha události
            // ************************

            try
            {
                // The three tab buttons switch the form between panes 1, 2 and 3.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        // Pane level also decides the print options chosen in the document-list
                        // printers.
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FDPH3":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                }

                // The length check keeps Substring(0, 10) from throwing on a shorter UID; a
                // shorter UID leaves the stored row identifier unchanged.
                if (pVal.ItemUID.Length >= 10)
                {
                    // For example, "CALLAZA_BR12" matches, and the stored row becomes "R12"
                    // because the cut starts at the tenth character, the R.
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BR")
                    {
                        // The row identifier is the UID after its first nine characters; the
                        // detail form opened next reads it through CALLAZA_p_Riadok.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        // The detail form gets this form as its parent and can read the row, dates
                        // and flags through this form's properties.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Any other UID of at least ten characters clears the row identifier.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the pane switch or from opening the detail form are shown to the
                // user instead of being rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }
            finally
            {
                // Runs in finally, so the base handler always sets BubbleEvent, even after an
                // error.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Událost po stisknutí jakéhokoli Itemu po zachycení události samotným Itemem
        /// </summary>
        /// <param name="pVal">Informace o události</param>
        /// <param name="BubbleEvent">Zda bude událost dále vysílána</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // ************************
            // Obsluha události
            // ************************

            switch (pVal.ItemUID)
            {
                // The four derived fields are rebuilt from their source fields before printing, so
                // the printed report carries the current values.
                case "CALLAZA_BNH":
                    CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EZNMP", "");
                    CALLAZA_m_NastavHodnoty("CALLAZA_EZICDE", "");
                    // Exceptions from printing are not caught here and leave this handler before
                    // the base call.
                    CALLAZA_m_PrintDPH();
                    break;
                // Prints the document list with print options chosen from the current pane and the
                // option fields.
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                // Prints the list of recalculated documents; the button is shown only for
                // templates in the local currency.
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                // CALLAZA_ODPRR is derived from CALLAZA_ODPR and CALLAZA_HDPO before the export
                // thread starts, so the export sees the derived code.
                case "CALLAZA_BXML":
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                    // Returns at once; the export continues on its own thread.
                    CALLAZA_m_SaveToXML();
                    break;
                case "CALLAZA_HNDP":
                    // Only checking the box does something; unchecking it leaves every value as it
                    // is.
                    if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                    {
                        // Asks for confirmation with Yes and No buttons; a result of 1 means the
                        // first button, Yes.
                        if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
                        {
                            // Sets every item whose UID starts with CALLAZA_ER to zero.
                            CALLAZA_m_VynulujUdaje();
                        }
                        else
                        {
                            // A No answer unchecks the box again, so it does not stay checked
                            // without values being zeroed.
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
                        }
                    }
                    break;
                // Runs the KH procedure only when the KHDPHCZ module is permitted.
                case "CALLAZA_BFKH":
                    // doplníme údaje do dát. tabuľky pre KH s DPH
                    if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
                    {
                        // The checkbox chooses between a background run and a run in the
                        // foreground that opens the results form afterwards.
                        callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_Value == "Y");
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            // Returns at once; the results form is not opened automatically, and
                            // the user can open it later with CALLAZA_BOKH.
                            CALLAZA_m_GetValuesDphKH0();
                        }
                        else
                        {
                            // Runs the procedure on the UI thread and sets callaza_i_bReturn.
                            CALLAZA_m_GetValuesDphKH();
                            // False after a procedure error, a blocked calculation or an
                            // exception, so the results form does not open.
                            if (callaza_i_bReturn)
                            {
                                // Opens the KH results form with this form as its parent.
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ25", this, false);
                            }
                        }
                    }
                    break;
                // Opens the KH results form without running the procedure again.
                case "CALLAZA_BOKH":
                    // prezri okmu výsledky KH s DPH
                    CALLAZA_m_OpenForm();
                    break;
            }

            // Reached only when none of the calls above threw.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Událost po opuštění pole formuláře před zachycením události samotným Itemem
        /// </summary>
        /// <param name="pVal">Informace o události</param>
        /// <param name="BubbleEvent">Zda bude událost dále vysílána</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // ************************
            // Obsluha události
            // ************************

            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // The test looks for CALLAZA_ER anywhere in the UID, so "CALLAZA_ER5Z" qualifies too;
            // an unchanged value does not start a recalculation.
            if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1 && pVal.ItemChanged)
            {
                // The edited UID is the starting input of the formula propagation.
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }

            // Runs after the recalculation; an exception from it leaves this handler before the
            // base call.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Událost před zavřením formuláře před zachycení události samotným Itemem
        /// </summary>
        /// <param name="pVal">Informace o události</param>
        /// <param name="BubbleEvent">Zda bude událost dále vysílána</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            // ************************
            // Obsluha události
            // ************************

            BubbleEvent = true;
            // While the XML export thread runs, the close is cancelled and the base handler is
            // skipped.
            try
            {
                if (callaza_i_bThread)
                {
                    // Stops the close from going on while the export thread is still using the
                    // form.
                    BubbleEvent = false;
                }
            }
            catch { }
            // The base handler runs only when the close was not cancelled above.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #region DFXfunctions

        /// <summary>
        /// Funkcia načítania formuláru
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // Switches all six toolbar icons off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // These values come from the parent and must be in place before the placeholders
                // below are filled from them.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                //  príprava volania procedúry
                this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                // The replacement rewrites the stored select text, so each placeholder is filled
                // only once for the life of this form.
                this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // tlačidlo prepočet CM
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // A template in the local currency uses procedure DPH_1 and shows the
                    // recalculated-documents button; any other currency uses DPHCM_1 and hides and
                    // disables it.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    // The button is hidden before it is disabled, the reverse of the order used
                    // for the local-currency case.
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }

                // Shared by both result-table blocks below; it only serves to reach the row and
                // its table.
                DataRow callaza_l_oRow = null;

                // The directory paths are read from the add-on on each load.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Everything inside this block reads the parent's values.
                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the accuracy comes from the TotalsAccuracy admin value and
                    // the XML export button is disabled; with rounding, the accuracy is 2 and the
                    // button keeps its state.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        // čítanie zaokrúhlovanie
                        string callaza_l_sValue = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sValue);
                        // int.Parse throws on empty or non-integer text, and the catch below
                        // reports it as a load error.
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sValue);
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    // The parent's boolean becomes "Y" or "N" because that text is what the first
                    // printer and the KH procedure receive.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    // The period dates are copied as text, exactly as the parent holds them.
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    // The template is written into the field first and then read back, so the
                    // procedure template holds whatever the field accepted.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // callaza_Sablona is the last placeholder filled; callaza_Akcia is filled only
                    // when the statement runs on close.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);

                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        // Only the first row of the parent's first result is used.
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            callaza_l_oRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            // Each column whose name matches an item UID fills that item; columns
                            // without a matching item are ignored. A column "CALLAZA_ER1" holding
                            // "100" sets the item CALLAZA_ER1 to 100.
                            foreach (DataColumn callaza_l_oRowColumn in callaza_l_oRow.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_oRowColumn.ColumnName))
                                {
                                    // The converted setter is used, so the value is taken in its
                                    // converted form rather than as display text.
                                    CALLAZA_p_Items[callaza_l_oRowColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_l_oRow[callaza_l_oRowColumn.ColumnName].ToString();
                                }
                            }
                        }
                    }

                    // The parent's kind code is mapped onto CALLAZA_ODPR, CALLAZA_ODPD and
                    // CALLAZA_HDPO by the B, O, D and E cases of CALLAZA_m_NastavHodnoty.
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);
                }

                // A new empty snapshot table with ItemUID and Value columns; it is filled by
                // CALLAZA_m_NacitanieHodnot.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                // Both columns are strings; the snapshot keeps the converted text exactly as the
                // item returned it.
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

                // A new form starts with the flag false, so the formula rows are loaded at the
                // first load.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // This second result is applied after the first one, so for the same item its
                // value wins.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                {
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                    {
                        callaza_l_oRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                        // ResultDPH2 holds one row per box: Kolonka gives the item CALLAZA_E +
                        // Kolonka, and Hodnota is its value.
                        foreach (DataRow callaza_l_oRowColumn in callaza_l_oRow.Table.Rows)
                        {
                            // For example, a Kolonka of "R10" addresses the item "CALLAZA_ER10";
                            // rows whose item does not exist are skipped.
                            if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_oRowColumn["Kolonka"].ToString()))
                            {
                                CALLAZA_p_Items["CALLAZA_E" + callaza_l_oRowColumn["Kolonka"].ToString()].CALLAZA_p_ValueConverted = callaza_l_oRowColumn["Hodnota"].ToString();
                            }
                        }
                    }
                }

                // The snapshot is taken only after every value is loaded, so the first
                // recalculation reads its old values from the loaded figures.
                CALLAZA_m_NacitanieHodnot();

                // ak je DPH originál, nemôžem zaškrtnúť KH Dodatočné priznanie
                if ((CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2"))
                {
                    // Runs when CALLAZA_ODPR is "2" and disables every item whose UID starts with
                    // CALLAZA_BR followed by a digit from 1 to 9.
                    foreach (CALLAZA_Item callaza_l_oItemKH in CALLAZA_p_Items)
                    {
                        if (callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR1") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR2") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR3") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR4") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR5") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR6") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR7") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR8") || callaza_l_oItemKH.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR9"))
                        {
                            CALLAZA_m_SwitchItemEnable(callaza_l_oItemKH.CALLAZA_p_ItemUID, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as a plain Exception whose message is the form name,
                // the method name and the inner message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        /// <summary>
        /// Získanie hodnôt z procedúry DPH_Ptab
        /// </summary>
        /// <param name="callaza_a_sTemplateDPH">Šablóna DPH</param>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                // The procedure takes one parameter: the template.
                ArrayList callaza_l_alParameters = new ArrayList();

                // nastavenie parametrov
                callaza_l_alParameters.Add(callaza_a_sTemplateDPH);

                // rozhranie pre volanie store procedúr
                var callaza_l_clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_alParameters, false);

                // On error the description is shown and the flag stays false, so the next
                // recalculation tries again.
                if (!callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    // The whole result table is kept and filtered later by ItemIN for each
                    // recalculation pass.
                    callaza_i_dtValuesPtab = callaza_l_clsResultSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception ex)
            {
                // Failures are wrapped with the form name and method name, like the other methods
                // of this class.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + ex.Message);
            }
        }

        /// <summary>
        /// Tlač DPH
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // A localized warning stays in the status bar while the report is generated;
                // finally clears it.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), (SAPbouiCOM.BoMessageTime)20, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                // The report object is created with save mode save2 before generation starts.
                CALLAZA_Vykazy callaza_l_oVykaz = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness)
                {
                    CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2
                };
                // Generates the fdf output from the template in CALLAZA_ESAB, reading from the
                // templates directory and writing to the reports directory, and passes this form
                // itself to the generator.
                callaza_l_oVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", false, false, true);

            }
            catch (Exception ex)
            {
                // The status bar is still cleared by finally before this exception leaves the
                // method.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so the loading warning never stays behind.
                CALLAZA_p_SboApplication.StatusBar.SetText("", (SAPbouiCOM.BoMessageTime)5, (SAPbouiCOM.BoStatusBarMessageType)(-1));
            }
        }

        /// <summary>
        /// Tlač zoznamu dokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                // A localized loading warning stays in the status bar until finally clears it.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), (SAPbouiCOM.BoMessageTime)20, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                // The printer gets the template, company name, address, country code "CZ", form
                // number and timestamp before its print call.
                CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness)
                {
                    CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy,
                    CALLAZA_p_Adresa = CALLAZA_p_Adresa,
                    CALLAZA_p_StatSablony = "CZ",
                    CALLAZA_p_FormNumber = callaza_i_iFormNumber,
                    CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka
                };

                // Print options by pane: 4 gives Akcia2 "E"; 1, 2 and 3 use the option fields; any
                // other pane gives "". For example, pane 2 with CALLAZA_OZDTV1 "3" and
                // CALLAZA_ODPR "2" ends with Akcia2 "0" and Akcia3 "R".
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 4:
                        callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "E";
                        break;
                    default:
                        callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "";
                        break;
                    case 1:
                    case 2:
                    case 3:
                        // When CALLAZA_OZDTV1 is neither "2" nor "3" and CALLAZA_ODPR is not "2",
                        // no option is assigned here and the printer keeps its own initial values.
                        if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                        {
                            callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
                            callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                        }
                        else if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "3")
                        {
                            callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
                            callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "R";
                        }
                        // Checked after the first option, so a CALLAZA_ODPR of "2" overrides the
                        // blank Akcia2 set above but keeps Akcia3.
                        if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                        {
                            callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = "0";
                        }
                        break;
                }

                // The period, procedure template, conversion flag, period type, month, quarter and
                // year come from this form; the currency is passed as the literal "CZK".
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");

            }
            catch (Exception ex)
            {
                // The status bar is still cleared by finally before this exception leaves the
                // method.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                // Runs on success and on failure.
                CALLAZA_p_SboApplication.StatusBar.SetText("", (SAPbouiCOM.BoMessageTime)5, (SAPbouiCOM.BoStatusBarMessageType)(-1));
            }
        }

        /// <summary>
        /// Tlač zoznamu dokladov do priznania v cudzej mene
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                // Option "3" is refused for this list: the message's %par1% becomes the caption of
                // label CALLAZA_LZDTV and %par2% the caption of button CALLAZA_BZPD.
                if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "3")
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_PrintZoznamDokladov_01");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_Items["CALLAZA_LZDTV"].CALLAZA_p_SboStaticText.Caption).Replace("%par2%", CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboButton.Caption));
                }
                else
                {
                    // A localized loading warning stays in the status bar until finally clears it.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), (SAPbouiCOM.BoMessageTime)20, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    // Configured with the same six values as the plain document-list printer.
                    CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_clsTlacDPHZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness)
                    {
                        CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                        CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy,
                        CALLAZA_p_Adresa = CALLAZA_p_Adresa,
                        CALLAZA_p_StatSablony = "CZ",
                        CALLAZA_p_FormNumber = callaza_i_iFormNumber,
                        CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka
                    };


                    // Same pane mapping as the plain list, but without the "3" branch, because
                    // that option was refused above.
                    switch (CALLAZA_p_SboForm.PaneLevel)
                    {
                        case 4:
                            callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "E";
                            break;
                        default:
                            callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "";
                            break;
                        case 1:
                        case 2:
                        case 3:
                            if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                            {
                                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = " ";
                                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia3 = "E";
                            }
                            // Checked after the first option, so a CALLAZA_ODPR of "2" overrides
                            // the blank Akcia2 but keeps Akcia3 "E".
                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                            {
                                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = "0";
                            }
                            break;
                    }

                    // Unlike the plain list, no conversion flag is passed; the currency is again
                    // the literal "CZK".
                    callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
                }
            }
            catch (Exception ex)
            {
                // Wrapped with the form name and method name; finally clears the status bar first.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                // Runs on the refusal path too, clearing a status bar that was not set there.
                CALLAZA_p_SboApplication.StatusBar.SetText("", (SAPbouiCOM.BoMessageTime)5, (SAPbouiCOM.BoStatusBarMessageType)(-1));
            }
        }

        /// <summary>
        /// Načítanie hodnôt a aktualizácia do tabuľky
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            // Reused for each new snapshot row.
            DataRow callaza_l_oRow;

            try
            {
                // Clear removes every row, so each call rebuilds the snapshot from scratch.
                callaza_i_dtValuesItemsOld.Clear();

                // The US culture is set first so that ValueConverted gives dot-decimal text that
                // CALLAZA_m_NumericValue and double.Parse accept.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                // Nastavenie položiek
                foreach (CALLAZA_Item callaza_l_oItem in this.CALLAZA_p_Items)
                {
                    // Only the computed rows (UID containing CALLAZA_ER) go into the snapshot that
                    // recalculation uses to find the old values.
                    if (callaza_l_oItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        // One row per matching item; an item listed twice in the collection would
                        // give two rows, and lookups read the first one.
                        callaza_l_oRow = callaza_i_dtValuesItemsOld.NewRow();
                        callaza_l_oRow["ItemUID"] = callaza_l_oItem.CALLAZA_p_SboItem.UniqueID;
                        // Stored as converted text, which CALLAZA_m_NumericValue later checks
                        // before putting it into a formula.
                        callaza_l_oRow["Value"] = callaza_l_oItem.CALLAZA_p_ValueConverted;
                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_oRow);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wrapped with the form name and method name, like the other methods.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Prepočíta hodnoty tabuľky 25
        /// </summary>
        /// <param name="callaza_a_sItemUID">UID tlačidla</param>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Items whose change still has to spread in the current pass; it starts with the
            // edited UID.
            ArrayList callaza_l_oItems = new ArrayList();
            // Collects the outputs that changed in the current pass; it becomes the next pass's
            // list.
            ArrayList callaza_l_oItemsClone = new ArrayList();

            // Output UID of the formula row being evaluated.
            var callaza_l_sItemOUTNexy = "";
            var callaza_l_sSelect = string.Empty;
            // Despite its name, this holds the snapshot value of the input's Z variant, used for
            // ItemINZold.
            var callaza_l_sItemOutOld = string.Empty;
            // Snapshot value of the output, used for ItemOUTold.
            var callaza_l_sItemOutOldZ = string.Empty;
            // Snapshot value of the input, used for ItemINold; it stays empty in the pass for the
            // empty ItemIN.
            var callaza_l_sItemInOldZ = string.Empty;

            // Value the formula returned, or the previous value when the query returned no row.
            double callaza_l_dItemOut;
            // Set when the pass for the empty ItemIN starts, so the loop stops after that pass
            // even if it changed outputs.
            bool callaza_l_bFound = false;
            // Tracks whether the form is frozen, so the catch block unfreezes it only when needed.
            bool callaza_l_bFrozen = false;

            try
            {
                // Retries loading the formula rows if the load at form load failed.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // Without formula rows no field is recalculated, but the snapshot below is still
                // rebuilt.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    // A localized warning stays in the status bar during the recalculation and is
                    // cleared after the loop.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), (SAPbouiCOM.BoMessageTime)20, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
                    // zastavenie vkreslovania Tabuľky
                    CALLAZA_p_SboForm.Freeze(true);
                    // Set right after freezing, so an exception from here on unfreezes the form.
                    callaza_l_bFrozen = true;
                    // The edited field is the only input of the first pass.
                    callaza_l_oItems.Add(callaza_a_sItemUID);

                    // Breadth-first propagation: each pass evaluates every formula whose ItemIN is
                    // one of the items changed in the previous pass; an output goes to the next
                    // pass only when its new value differs from the value shown before the formula
                    // ran. The loop ends when a pass changes nothing, or after the pass for the
                    // empty ItemIN.
                    while (callaza_l_oItems.Count > 0 && !callaza_l_bFound)
                    {
                        // Emptied at the start of each pass; it collects only outputs changed in
                        // this pass.
                        callaza_l_oItemsClone.Clear();

                        foreach (object callaza_l_oItem in callaza_l_oItems)
                        {
                            // The empty entry is only added after propagation has died out, so it
                            // marks the final pass.
                            if (callaza_l_oItem.ToString().Equals(string.Empty))
                            {
                                callaza_l_bFound = true;
                            }

                            // Formulas for the same input run in IDRiadku order, so a later
                            // formula in the pass reads the on-screen values that earlier ones
                            // have just written.
                            foreach (DataRow callaza_l_oRow in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_oItem.ToString() + "'", "IDRiadku"))
                            {
                                // The output UID must be an item on the form, because its value is
                                // read and written below.
                                callaza_l_sItemOUTNexy = callaza_l_oRow["ItemOUT"].ToString();

                                // ak existuje výraz
                                if (!callaza_l_oRow["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    // Cleared for each formula so that values from the previous
                                    // row never leak into this one.
                                    callaza_l_sItemInOldZ = string.Empty;
                                    callaza_l_sItemOutOldZ = string.Empty;
                                    callaza_l_sItemOutOld = string.Empty;
                                    // In the empty-input pass the lookup is skipped and ItemINold
                                    // stays empty.
                                    if (!callaza_l_oItem.ToString().Equals(string.Empty))
                                    {
                                        // The Old values come from the snapshot taken by
                                        // CALLAZA_m_NacitanieHodnot before this edit, not from the
                                        // form, so a formula can use both the previous and the
                                        // current value of the same field.
                                        callaza_l_sItemInOldZ = CALLAZA_m_NumericValue(callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItem.ToString() + "'")[0]["Value"].ToString());
                                    }
                                    // Indexing [0] throws when the output UID is not in the
                                    // snapshot; only items whose UID contains CALLAZA_ER are
                                    // stored there.
                                    callaza_l_sItemOutOldZ = CALLAZA_m_NumericValue(callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUTNexy + "'")[0]["Value"].ToString());
                                    // The formula is SQL text with tokens that are replaced by
                                    // numbers one after another below.
                                    callaza_l_sSelect = callaza_l_oRow["Vzorec"].ToString();

                                    if (!callaza_l_oItem.ToString().Equals(string.Empty))
                                    {
                                        // ItemINZold must be replaced before ItemINold and ItemIN,
                                        // because those shorter tokens are prefixes of it and
                                        // would otherwise corrupt it. The Z variant is the input
                                        // UID with Z appended, unless the UID already ends with a
                                        // Z.
                                        if (callaza_l_sSelect.IndexOf("ItemINZold") > -1)
                                        {
                                            // For input "CALLAZA_ER5" the snapshot row of
                                            // "CALLAZA_ER5Z" is used; for "CALLAZA_ER5Z" the UID
                                            // stays "CALLAZA_ER5Z". A missing row makes indexing
                                            // [0] throw.
                                            callaza_l_sItemOutOld = CALLAZA_m_NumericValue(callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItem.ToString() + (callaza_l_oItem.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString());
                                            callaza_l_sSelect = callaza_l_sSelect.Replace("ItemINZold", callaza_l_sItemOutOld);
                                        }
                                        // Fills ItemINold with the input's snapshot value, before
                                        // ItemIN is replaced, because ItemIN is its prefix.
                                        callaza_l_sSelect = callaza_l_sSelect.Replace("ItemINold", callaza_l_sItemInOldZ);
                                        // ItemINZ is replaced before ItemIN, because ItemIN is a
                                        // prefix of it.
                                        if (callaza_l_sSelect.IndexOf("ItemINZ") > -1)
                                        {
                                            // Reads the current on-screen value of the input's Z
                                            // variant, chosen in the same way as for ItemINZold.
                                            callaza_l_sSelect = callaza_l_sSelect.Replace("ItemINZ", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_oItem.ToString() + (callaza_l_oItem.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
                                        }
                                        // The current value of the input replaces the remaining
                                        // ItemIN tokens; for input value "100" the text "ItemIN *
                                        // 2" becomes "100 * 2".
                                        callaza_l_sSelect = callaza_l_sSelect.Replace("ItemIN", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_oItem.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    // ItemOUTold is replaced before ItemOUT, which is its prefix;
                                    // it takes the output's snapshot value.
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("ItemOUTold", callaza_l_sItemOutOldZ);
                                    // ItemOUT takes the output's current on-screen value, which
                                    // can differ from its snapshot when an earlier formula in this
                                    // recalculation already wrote it.
                                    callaza_l_sSelect = callaza_l_sSelect.Replace("ItemOUT", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_sItemOUTNexy].CALLAZA_p_ValueConverted));

                                    // Up to five extra substitution names per formula
                                    // (Subst1..Subst5). For each one, the Z form is replaced first,
                                    // so the plain replacement that follows does not hit the Z
                                    // form's prefix. For example, with Subst1 "CALLAZA_ER10", the
                                    // token "CALLAZA_ER10Z" becomes the value of that item.
                                    for (int callaza_l_iIndex = 1; callaza_l_iIndex <= 5; callaza_l_iIndex++)
                                    {
                                        if (!callaza_l_oRow["Subst" + callaza_l_iIndex.ToString()].ToString().Equals(string.Empty))
                                        {
                                            // The Z form is replaced only when it appears in the
                                            // text, because its item is looked up only then and
                                            // need not exist otherwise.
                                            if (callaza_l_sSelect.IndexOf(callaza_l_oRow["Subst" + callaza_l_iIndex.ToString()].ToString() + "Z") > -1)
                                            {
                                                // The value comes from the item whose UID is the
                                                // substitution name followed by Z.
                                                callaza_l_sSelect = callaza_l_sSelect.Replace(callaza_l_oRow["Subst" + callaza_l_iIndex.ToString()].ToString() + "Z", CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_oRow["Subst" + callaza_l_iIndex.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
                                            }

                                            // Any remaining plain occurrences of the substitution
                                            // name become that item's current value.
                                            callaza_l_sSelect = callaza_l_sSelect.Replace(callaza_l_oRow["Subst" + callaza_l_iIndex.ToString()].ToString(), CALLAZA_m_NumericValue(CALLAZA_p_Items[callaza_l_oRow["Subst" + callaza_l_iIndex.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The finished formula text is executed as SQL. Every
                                    // substituted value has passed CALLAZA_m_NumericValue, so only
                                    // numeric text or an empty string goes into it.
                                    DataTable callaza_l_dtTemp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                                    // The value shown before this formula ran must parse as a
                                    // double, so an empty field makes double.Parse throw here.
                                    double callaza_l_dItemOutOldZ = double.Parse(CALLAZA_p_Items[callaza_l_sItemOUTNexy].CALLAZA_p_ValueConverted);
                                    // A result without a row leaves the output as it is.
                                    callaza_l_dItemOut = callaza_l_dtTemp.Rows.Count > 0 ? double.Parse(callaza_l_dtTemp.Rows[0]["OutValue"].ToString()) : callaza_l_dItemOutOldZ;

                                    // The result is written back only when the query returned a
                                    // row; otherwise the output keeps its value and is not
                                    // propagated.
                                    if (callaza_l_dtTemp.Rows.Count > 0)
                                    {
                                        // A non-empty Message column is shown to the user before
                                        // the value is written.
                                        if (!callaza_l_dtTemp.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtTemp.Rows[0]["Message"].ToString());
                                        }

                                        // The OutValue text is written through the converted
                                        // setter, so the field shows the query's result.
                                        CALLAZA_p_Items[callaza_l_sItemOUTNexy].CALLAZA_p_ValueConverted = callaza_l_dtTemp.Rows[0]["OutValue"].ToString();
                                    }

                                    // porovnám nastavenú hodnotu s vypočítanou
                                    if (callaza_l_dItemOutOldZ != callaza_l_dItemOut)
                                    {
                                        // The comparison is exact, so a result equal to the
                                        // previous value stops the chain there. For example, if
                                        // ItemIN 100 gives 200 and the output showed 150, the
                                        // output is queued for the next pass; if it already showed
                                        // 200, it is not.
                                        callaza_l_oItemsClone.Add(callaza_l_sItemOUTNexy);
                                    }
                                }
                            }
                        }

                        // The next pass works on a copy of the changed outputs, so the collection
                        // being built can be cleared again.
                        callaza_l_oItems.Clear();
                        callaza_l_oItems = (ArrayList)callaza_l_oItemsClone.Clone();

                        // When nothing changed any more and rows with an empty ItemIN exist, one
                        // last pass runs those formulas, which are tied to no input.
                        if (callaza_l_oItems.Count == 0 && !callaza_l_bFound && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            callaza_l_oItems.Add("");
                        }
                    }

                    // When an exception is thrown, the catch block unfreezes the form.
                    CALLAZA_p_SboForm.Freeze(false);
                    // Cleared right after unfreezing, so the catch block does not unfreeze again.
                    callaza_l_bFrozen = false;
                    // Redraws the form once, after all passes have written their values.
                    CALLAZA_p_SboForm.Update();
                    // Clears the recalculation warning.
                    CALLAZA_p_SboApplication.StatusBar.SetText("", (SAPbouiCOM.BoMessageTime)5, (SAPbouiCOM.BoStatusBarMessageType)(-1));
                }

                // The snapshot is refreshed after every recalculation, so the next edit reads
                // its old values as they are now on screen.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception ex)
            {
                // Unfreezes only if the exception came while the form was frozen.
                if (callaza_l_bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
                // Wrapped with the form name and method name; the caller's validate handler does
                // not catch it.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Overí, že hodnota dosadzovaná do výrazu je číslo
        /// </summary>
        /// <param name="callaza_a_sValue">Hodnota</param>
        /// <returns>Hodnota</returns>
        private static string CALLAZA_m_NumericValue(string callaza_a_sValue)
        {
            // Used only for the TryParse output; the parsed number itself is thrown away.
            double callaza_l_dValue;
            // Accepts text in invariant format with a leading sign, a decimal point and an
            // exponent, such as "-1.5" or "1e3"; "1,5" and "1,000" fail. Null or empty passes, and
            // string.Replace with an empty or null value just removes the token.
            if (string.IsNullOrEmpty(callaza_a_sValue) || double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_dValue))
            {
                // Returns the text unchanged, including any surrounding white space the Float
                // style allowed.
                return callaza_a_sValue;
            }
            // The exception message is the rejected text itself; the recalculation wraps it with
            // its own name.
            throw new FormatException(callaza_a_sValue);
        }

        /// <summary>
        /// Uloží formulár s výkazmi DPH do XML
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on a new thread so that this handler returns without waiting for
                // the file to be written.
                System.Threading.Thread thread = new System.Threading.Thread(CALLAZA_m_ThreadSaveToXML);
                // The thread is set to the single-threaded apartment model before it starts, as
                // Thread requires.
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                // Exceptions on the new thread are handled inside the thread method, not by the
                // catch below, which covers only thread creation and start.
                thread.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        /// <summary>
        /// Uloží formulár s výkazmi DPH do XML - v threade
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Set first thing on the thread; from here on the close handler cancels any close.
                callaza_i_bThread = true;

                // Filled by the constants select and passed to the XML generator with the form.
                DataTable callaza_l_dtValues = null;
                // The data set gets its structure from the XSD schema before generation.
                DataSet callaza_l_dsXML = new DataSet();
                // The output encoding is set before generation, from the field that holds "UTF8".
                CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness)
                {
                    CALLAZA_p_Encoding = callaza_i_sTypVystupu
                };
                // The template name also chooses the schema file, as the schema directory, then
                // the namespace prefix, the template and the schema extension.
                string callaza_l_AccExternReportTemplateName = "";

                // načítanie konštánt z Xsl
                callaza_l_dtValues = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);

                // názov výkazu
                callaza_l_AccExternReportTemplateName = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                // schéma XML
                callaza_l_dsXML.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_AccExternReportTemplateName + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

                // generovanie XML z dát
                callaza_l_clsVykaz.CALLAZA_m_GenerujXMLFromDataSet(this, callaza_l_AccExternReportTemplateName, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsXML, callaza_l_dtValues, false);
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box with a cancel button, because nothing on the
                // UI thread waits for this thread.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message + "", 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Cleared in finally, so the form can close again after a failed export too.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// Nastaví hodnoty stĺpcov formulára v závilosti od SQL
        /// </summary>
        /// <param name="callaza_a_sNastavit">Comentár k vypĺňaniu hodnoty atribútu do stĺpca ( de = "day EU": ide o nastavenie si hodnoty v tvare DD.MM.YYYY)</param>
        /// <param name="callaza_a_sHodnota">Hodnota</param>
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            // Shared by the cases that take a date value or a source value before writing the
            // target field.
            string callaza_l_sValue = "";

            try
            {
                // The first argument picks the field to set; an unknown name does nothing.
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // Joins the caption of label CALLAZA_LIC with the value of CALLAZA_EIC;
                        // caption "AB" and value "123" give "AB123".
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        // nastavenie dátumu do telá výkazu
                        callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        // An empty source date clears the target instead of slicing an empty
                        // string.
                        if (callaza_l_sValue != "")
                        {
                            // Reorders an eight-character converted date from year, month, day to
                            // day, month, year; "12345678" becomes "78561234". Text shorter than
                            // eight characters throws.
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sValue.Substring(6, 2) + callaza_l_sValue.Substring(4, 2) + callaza_l_sValue.Substring(0, 4);
                        }
                        else
                        {
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        break;
                    case "CALLAZA_ODPRR":
                        // Nastavenie hodnoty pre výkaz DPH
                        callaza_l_sValue = CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;

                        // Derives CALLAZA_ODPRR: without CALLAZA_HDPO "Y", ODPR "1" gives "1" and
                        // "2" gives "3"; with it, "1" gives "2" and "2" gives "4". Any other ODPR
                        // leaves ODPRR unchanged.
                        if (callaza_l_sValue != "Y")
                        {
                            if ((CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1"))
                            {
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";
                            }

                            if ((CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2"))
                            {
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                            }
                        }
                        else
                        {
                            if ((CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1"))
                            {
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";
                            }

                            if ((CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2"))
                            {
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                            }
                        }
                        break;
                    // Both names lead to the same mapping, driven only by the second argument.
                    case "CALLAZA_ODPR":
                    case "CALLAZA_HDPO":
                        switch (callaza_a_sHodnota)
                        {
                            // B sets CALLAZA_ODPR to "1"; O also sets CALLAZA_HDPO to "Y". D sets
                            // CALLAZA_ODPD to "1"; E also sets CALLAZA_HDPO to "Y". Any other code
                            // changes nothing.
                            case "B":
                                CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                break;
                            case "O":
                                CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = "1";
                                CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                            case "D":
                                CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                break;
                            case "E":
                                CALLAZA_p_Items["CALLAZA_ODPD"].CALLAZA_p_Value = "1";
                                CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = "Y";
                                break;
                        }
                        break;
                    case "CALLAZA_EZNMP":
                        // doplnenie mena osoby oprávnenej konať v mene priznávateľa
                        if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                        {
                            // With type "F" the name is CALLAZA_EZM, a space and CALLAZA_EZP; with
                            // "P" it is CALLAZA_EZN; any other type clears the field.
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
                        }
                        else if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                        {
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
                        }
                        else
                        {
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        break;
                    case "CALLAZA_EZICDE":
                        if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                        {
                            // With type "F" the converted date of CALLAZA_EZDN is reordered like
                            // the other dates, then CALLAZA_EZEC is appended: "12345678" and "9"
                            // give "785612349".
                            callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
                            if (callaza_l_sValue != "")
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sValue.Substring(6, 2) + callaza_l_sValue.Substring(4, 2) + callaza_l_sValue.Substring(0, 4);
                                // Written in two steps: the reordered date first, then the same
                                // field read back with the suffix added.
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
                            }
                            else
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                            }
                        }
                        else if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                        {
                            // With type "P" the value of CALLAZA_EZIC is copied unchanged; any
                            // other type clears the field.
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
                        }
                        else
                        {
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Wrapped with the form name and method name; callers do not catch it.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + ex.Message);
            }
        }

        /// <summary>
        /// Vynuluje hodnoty pre obrazovku
        /// </summary>
        private void CALLAZA_m_VynulujUdaje()
        {
            try
            {
                // Frozen so that the form is redrawn once after all fields are zeroed; finally
                // unfreezes it even on error.
                CALLAZA_p_SboForm.Freeze(true);
                foreach (CALLAZA_Item callaza_l_oItem in CALLAZA_p_Items)
                {
                    // Only items whose UID starts with CALLAZA_ER are zeroed; the old-value
                    // snapshot is not refreshed here.
                    if (callaza_l_oItem.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0)
                    {
                        // Only UIDs starting with CALLAZA_ER qualify here, while recalculation
                        // accepts them anywhere in the UID. The text "0" goes through the
                        // converted setter.
                        callaza_l_oItem.CALLAZA_p_ValueConverted = "0";
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje :: " + ex.Message);
            }
            finally
            {
                // Always unfreezes, also after an exception.
                CALLAZA_p_SboForm.Freeze(false);
            }
        }

        /// <summary>
        /// Načítanie hodnôt pre KH s DPH - v Thread-e
        /// </summary>
        private void CALLAZA_m_GetValuesDphKH0()
        {
            try
            {
                // The KH procedure runs on an STA thread. CALLAZA_m_GetValuesDphKH copies the
                // background flag when it starts, so it knows to disable the buttons and report
                // completion itself.
                System.Threading.Thread thread = new System.Threading.Thread(CALLAZA_m_GetValuesDphKH);
                // The apartment model has to be set before Start, as Thread requires.
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                // Returns at once; the button handler does not wait for the run or open the
                // results form.
                thread.Start();
            }
            catch (Exception ex)
            {
                // Covers only thread creation and start; errors during the run are handled inside
                // the KH method.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH0 :: " + ex.Message);
            }
        }

        /// <summary>
        /// Načítanie hodnôt pre KH s DPH
        /// </summary>
        private void CALLAZA_m_GetValuesDphKH()
        {
            // The shared flag is copied first because finally resets it, and the copy still has to
            // tell the catch block whether this was a background run.
            bool callaza_l_bThreadLocal = callaza_i_bGenerovatVPozadi;

            try
            {
                // The template is read first as the procedure's first parameter; the same variable
                // is later reused for the procedure name suffix.
                string callaza_l_sTemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                string callaza_l_sDruhDanovehoPriznania = "1";

                // callaza_i_bReturn is read by the caller after a foreground run to decide whether
                // to open the KH results form.
                callaza_i_bReturn = true;

                // In a background run the results, print and XML buttons are disabled until the
                // procedure finishes.
                if (callaza_l_bThreadLocal)
                {
                    CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Always true here, because the flag was just set.
                if (callaza_i_bReturn)
                {
                    ArrayList callaza_l_alParameters = new ArrayList();

                    // nastavenie parametrov
                    callaza_l_alParameters.Add(callaza_l_sTemplateDPH);

                    // nastavenie parametrov
                    ArrayList callaza_l_alParametersItems = new ArrayList();
                    // The item parameters start as a copy of the base list, so they begin with the
                    // template.
                    callaza_l_alParametersItems = (ArrayList)callaza_l_alParameters.Clone();

                    callaza_l_alParametersItems.Add(callaza_i_sCasovaZnacka);
                    // Joins the form number and the company user name with a colon; form 7 and
                    // user "u1" give "7:u1".
                    callaza_l_alParametersItems.Add(callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
                    // The kind parameter is always "1" here.
                    callaza_l_alParametersItems.Add(callaza_l_sDruhDanovehoPriznania);
                    callaza_l_alParametersItems.Add("");
                    // The rounding flag is sent as "Y" or "N"; the conversion flag as its stored
                    // "Y" or "N".
                    callaza_l_alParametersItems.Add(callaza_i_bZaokruhlovanie ? "Y" : "N");
                    callaza_l_alParametersItems.Add(callaza_i_sPrepocetCM);
                    callaza_l_alParametersItems.Add("");

                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        // A local-currency template calls the procedure ending in _DPH_KH; any
                        // other currency calls the one ending in _DPHCM_KH.
                        callaza_l_sTemplateDPH = "DPH_KH";
                    }
                    else
                    {
                        callaza_l_sTemplateDPH = "DPHCM_KH";
                    }

                    // A localized warning stays in the status bar during the run; finally clears
                    // it.
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_02"), (SAPbouiCOM.BoMessageTime)20, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

                    // The procedure name is "sp_", the namespace prefix, the add-on code, an
                    // underscore and the suffix chosen above.
                    CALLAZA_ResultSP callaza_l_clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sTemplateDPH, callaza_l_alParametersItems, false);

                    if (!callaza_l_clsResultSP.CALLAZA_p_IsError)
                    {
                        // A blocked calculation is reported only when the result has the
                        // VYPOCET_BLOKOVANY column and at least one row with the value 1.
                        if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_l_clsResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            callaza_i_bReturn = false;
                            // The message's %par1% is the VYPOCET_BLOKOVANY_UserCode of the first
                            // blocking row.
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_01").Replace("%par1%", callaza_l_clsResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString());
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                        }
                    }
                    else
                    {
                        // A procedure error is shown as its description and keeps the results form
                        // from opening.
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorDescription);
                    }

                    // After a background run the buttons are enabled again and a completion
                    // message is shown, also when the procedure reported an error or a block.
                    if (callaza_l_bThreadLocal)
                    {
                        CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = true;
                        // CALLAZA_BFKH is enabled here too, although the start of this run did not
                        // disable it.
                        CALLAZA_p_Items["CALLAZA_BFKH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        // The XML button comes back only with rounding on, matching the load,
                        // which disables it without rounding.
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception counts as a failed run, so the foreground path does not open the
                // results form.
                callaza_i_bReturn = false;

                // In a background run an exception whose message contains "Invalid Form" is passed
                // to CALLAZA_m_FormNull instead of being shown; in that case the buttons are not
                // enabled again.
                if (ex.Message.IndexOf("Invalid Form") >= 0 && callaza_l_bThreadLocal)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    // Other exceptions are shown with the form name and method name and are not
                    // rethrown.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH: " + ex.Message);
                }
            }
            finally
            {
                // Reset on every exit, so the next press of the KH button reads the checkbox
                // again.
                callaza_i_bGenerovatVPozadi = false;
                // Clears the warning set before the run.
                CALLAZA_p_SboApplication.StatusBar.SetText("", (SAPbouiCOM.BoMessageTime)5, (SAPbouiCOM.BoStatusBarMessageType)(-1));
            }
        }

        /// <summary>
        /// Otvorenie formuláru
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Opens the KH results form with this form as its parent, without running the
                // procedure.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ25", this, false);
            }
            catch (Exception ex)
            {
                // Wrapped with the form name and method name; the button handler does not catch
                // it.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        #endregion
    }
}
