/*
 * Drives a report form that takes its starting values from a parent CALLAZA_FDPDPH form, lets the
 * user edit line amounts and their signs, recalculates dependent lines, and produces FDF, XML,
 * document-list and control-statement (KV) output. The constructor reads SQL texts 1 and 2 from
 * the form's SQL source file, and CALLAZA_m_LoadForm fills their placeholders and loads texts 3 to
 * 5 once the parent's timestamp, form number, template and currency are known. Edits to CALLAZA_EK
 * items go through CALLAZA_m_PrepocetHodnot, which runs formula rules from the Ptab procedure
 * against the snapshot table that CALLAZA_m_NacitanieHodnot rebuilds after each run. The KV
 * calculation, the XML export and the file dialog can run on separate STA threads that share form
 * fields such as callaza_i_sFile, callaza_i_bReturn and callaza_i_bThread, and closing is refused
 * while callaza_i_bThread is set.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    using CALLAZA_Lang = Base.CALLAZA_Lang;
    using DataTable = System.Data.DataTable;
    using DataColumn = System.Data.DataColumn;

    public partial class CALLAZA_FDDPH18 : CALLAZA_Form
    {
        /// <summary>
        /// Konštruktor
        /// </summary>
        /// <param name="callaza_a_clsAddOn"></param>
        /// <param name="callaza_a_sFormName"></param>
        /// <param name="callaza_a_ParentObject"></param>
        public CALLAZA_FDDPH18(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Every string field starts as an empty string rather than null, so tests such as
            // callaza_i_sFile == "" in the CALLAZA_BFKV handler treat a form with no chosen file
            // as empty, and callaza_i_bReturn starts true until a KV calculation reports a
            // failure. The add-on reference is stored next, before CALLAZA_m_SettingFormSelects
            // runs, because CALLAZA_p_AddOn and CALLAZA_p_Bussiness both read it through
            // callaza_i_clsAddOn.
            callaza_i_sErrMsg = string.Empty;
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
            callaza_i_bReturn = true;
            callaza_i_sSelectExecDPHCM = "";
            callaza_i_sSelectExecSPDPHKV = "";
            callaza_i_sInsertIntoXMLTable = "";
            callaza_i_sInsertIntoXMLTable1 = "";

            // inicializácia premenných
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // nastavenie rodičovských formulárov
            CALLAZA_m_SettingParentForms();

            // nastavenie dátových zdrojov
            CALLAZA_m_SettingFormSelects();

        }

        /// <summary>
        /// nastavenie formulárov
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is matched by its full type name, and any other parent or a null one
            // leaves callaza_i_clsFDPDPH unset. CALLAZA_m_LoadForm reads the parent's form number,
            // timestamp and template at its very start, so this form has to be opened with a
            // CALLAZA_FDPDPH form as its parent.
            if (CALLAZA_p_ParentObject != null)
            {
                // rodičovský 1. stupeň
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        /// <summary>
        /// nastavenie dátových zdrojov
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // Text 1 is the calculation statement, and only its PrefixNamespaceAddOnCode
            // placeholder is filled here. CALLAZA_m_LoadForm later fills callaza_Znacka,
            // callaza_FormNumber, callazaProcName and callaza_Sablona, while the close handler
            // fills callaza_DatabazaSKUP1, callaza_DatabazaSKUP2 and callaza_Akcia on a copy, so
            // the stored text keeps those last three placeholders.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode",
                CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Text 2 is kept with all its placeholders; CALLAZA_m_GetValuesDphKV fills a fresh
            // copy on each run for the group pre-check, so runs with different action values all
            // start from the same text.
            callaza_i_sSelectExecSPDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);

        }

        /// <summary>
        /// referencia na AddOn
        /// </summary>
        public new CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Hides the base property with new and returns the add-on passed to the constructor;
            // CALLAZA_p_Bussiness and the add-on calls in this class go through it.
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        ///  property Bussiness
        /// </summary>
        public new CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Always reached through the add-on, so it works only after the constructor has stored
            // the add-on reference.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// referencia na rodičovský formulár
        /// </summary>
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            // Null when the parent object was not a CALLAZA_FDPDPH.
            get { return callaza_i_clsFDPDPH; }
        }

        /// <summary>
        /// Dátum od
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            // Copied from the parent in CALLAZA_m_LoadForm and passed unchanged to both document
            // list prints; it is also converted into the integer start date. Empty until the form
            // has loaded.
            get { return callaza_i_sDatumOd; }
        }

        /// <summary>
        /// Dátum do
        /// </summary>
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Riadok
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            // Set on each press of a CALLAZA_BK item just before CALLAZA_FZDDPH is created, and
            // cleared by presses on other items whose UID has six or more characters, so it holds
            // the line of the most recent such press.
            get { return callaza_i_sRiadok; }
        }

        /// <summary>
        /// Prepočet
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            // Holds "Y" when the parent has CALLAZA_p_PrepocetCM set and "N" otherwise; this text,
            // not a boolean, is what goes into the KV procedure and the document list print.
            get { return callaza_i_sPrepocetCM; }
        }

        /// <summary>
        /// Zdaňovací obdobie
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            // Taken from the parent in CALLAZA_m_LoadForm; the print methods pass it together with
            // the live month, quarter and year items.
            get { return callaza_i_sZdanObdob; }
        }

        /// <summary>
        /// Mesiac
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            // Unlike the copied fields, month, quarter and year are read from the form items on
            // each access, using the converted value, so later edits to CALLAZA_EZOM, CALLAZA_EZOS
            // and CALLAZA_EZOR reach the document list prints.
            get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// Kvartal
        /// </summary>
        public string CALLAZA_p_Kvartal
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// Rok
        /// </summary>
        public string CALLAZA_p_Rok
        {
            get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        /// <summary>
        /// Názov firmy
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            // Returns the raw item value, not the converted one, read fresh on each print.
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Adresa
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            get
            {
                // Joins four items with fixed separators and no check for empty parts, so four
                // empty items give a space, a comma and two spaces.
                return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " +
                       CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " +
                       CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " +
                       CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        /// <summary>
        /// Casova znacka
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            // The timestamp from the parent; together with the form number it goes into SQL texts
            // 1 to 5 as callaza_Znacka and callaza_FormNumber and into the KV procedure
            // parameters.
            get { return callaza_i_sCasovaZnacka; }
        }

        /// <summary>
        /// Číslo formulára
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        /// <summary>
        /// Mena šablóny
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            // Compared with the add-on's local currency in CALLAZA_m_LoadForm and
            // CALLAZA_m_GetValuesDphKV; an equal value selects the DPH_ procedure names and SQL
            // text 3, any other value the DPHCM_ names and SQL text 4.
            get { return callaza_i_sMenaSablony; }
        }

        /// <summary>
        /// Šablóna DPH
        /// </summary>
        public string CALLAZA_p_TemplateDPH
        {
            // Reads item CALLAZA_ESAB live; CALLAZA_m_LoadForm fills it from the parent, and its
            // value names the report template used by CALLAZA_m_PrintDPH and
            // CALLAZA_m_ThreadSaveToXML.
            get { return CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Stát šablóny
        /// </summary>
        public string CALLAZA_p_StatSablony
        {
            get { return callaza_i_sStatSablony; }
        }

        /// <summary>
        /// Zaokruhlovanie
        /// </summary>
        public bool CALLAZA_p_Zaokruhlovanie
        {
            // True when the parent rounds totals; it fixes the decimal count at 2, keeps XML
            // export enabled and is passed as "Y" or "N" into the KV calculation.
            get { return callaza_i_bZaokruhlovanie; }
        }

        /// <summary>
        /// Skupinová DPH
        /// </summary>
        public bool CALLAZA_p_SkupinovaDPH
        {
            // Derived from the CALLAZA_HSKDPH item being "Y" after it is copied from the parent;
            // it makes the KV calculation run the group pre-check and pass the company database,
            // and makes the close handler run a second statement against callaza_i_sDatabazaSKUP.
            get { return callaza_i_bSkupinovaDPH; }
        }

        /// <summary>
        /// Databáza SKUP, ak je prázdna => Databaza spoločnosti
        /// </summary>
        public string CALLAZA_p_DatabazaSKUP
        {
            // Copied from the parent; in local currency outside group mode an empty value hides
            // CALLAZA_HSKDPH.
            get { return callaza_i_sDatabazaSKUP; }
        }

        /// <summary>
        /// true ak sa generuje dodatočné podanie KV
        /// </summary>
        public bool CALLAZA_p_DodatocnyKV
        {
            // Reset to false at the start of each KV calculation and set true only when option
            // CALLAZA_ODPR is "3" and callaza_i_sFile holds a path.
            get { return callaza_i_bDodatocnyKV; }
        }

        // #################################################################################################
        // CALLAZA_m_FormLoadEvent
        // #################################################################################################
        /// <summary>
        /// Formulár FormLoad Event
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // nastavenie hodnôt na formulári - zatlačenie počiatočných udalostí
            CALLAZA_m_LoadForm();

            // Form values and SQL texts are set up before the base load event runs.
            base.CALLAZA_m_FormLoadEvent();
        }

        // #################################################################################################
        // CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
        // #################################################################################################
        /// <summary>
        /// AddOn FormCloseEvent BeforeActionFALSE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // vymazanie hodnôt
            String callazaDatabazaSKUP1 = this.CALLAZA_p_SboCompany.CompanyDB;
            // Outside group mode the second database placeholder is replaced with an empty string,
            // while the first always gets the current company database.
            String callazaDatabazaSKUP2 = (callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
            string sSelect = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callazaDatabazaSKUP1);
            sSelect = sSelect.Replace("callaza_DatabazaSKUP2", callazaDatabazaSKUP2);
            // CALLAZA_m_LoadForm put DPH_1 or DPHCM_1 in place of callazaProcName, so these
            // replacements turn the name into DPH_13 or DPHCM_13. The trailing double quote in
            // each search text limits the match to the quoted name, and since DPHCM_1 does not
            // contain DPH_1 the two replacements do not overlap.
            sSelect = sSelect.Replace("DPH_1\"", "DPH_13\"");
            sSelect = sSelect.Replace("DPHCM_1\"", "DPHCM_13\"");
            // Action "3" fills callaza_Akcia on this copy only, so the stored text keeps its
            // placeholder for later use.
            DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
            if (callaza_i_bSkupinovaDPH)
            {
                // In group mode the statement is built again from the stored text with both
                // database placeholders set to the group database, so the removal also runs there.
                sSelect = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                sSelect = sSelect.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia", "3"));
            }
            // The base close handling runs after both statements and assigns BubbleEvent.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        // #################################################################################################
        // CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
        // #################################################################################################
        /// <summary>
        /// AddOn Item Press Event BeforeActionTrue
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal,out bool BubbleEvent)
        {
            try
            {
                // Pressing a folder button switches the visible pane; the document list prints
                // read the pane level later.
                switch (pVal.ItemUID)
                {
                    // Poznámky
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    // Vysvetlivky
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }
                // vstup do žlteného riadka
                if (pVal.ItemUID.Length >= 6)
                {
                    // Item UIDs with this prefix open the line detail form. The two characters
                    // after the prefix are taken as the two-digit line number, which the child form
                    // reads through CALLAZA_p_Riadok.
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
                    {
                        // CALLAZA_BK is ten characters long, so the line number is characters 10
                        // and 11, and CALLAZA_BK07 gives "07". A UID with fewer than two
                        // characters after the prefix makes Substring throw, and the catch below
                        // shows the message. The number is stored before CALLAZA_FZDDPH is created
                        // with this form as its parent.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Any other item with a UID of six or more characters clears the line;
                        // shorter UIDs leave the previous value.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown in a message box instead of being thrown, so the event still
                // reaches the base handler.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                // Running the base handler in finally makes sure the out parameter BubbleEvent is
                // assigned even after an exception.
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal,out BubbleEvent);
            }
        }

        // #################################################################################################
        // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
        // #################################################################################################
        /// <summary>
        /// AddOn Item Press Event BeforeActionFALSE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Each button maps to one action; only CALLAZA_BNH and CALLAZA_BXML are gated by
            // CALLAZA_m_KontrolaHodnot.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        // The level-3 print items must be filled from the CALLAZA_EK line values
                        // before the report is generated, since the generator is given this form
                        // to read from.
                        CALLAZA_m_NaplnItemsLevel3();

                        CALLAZA_m_PrintDPH();
                    }
                    break;
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                case "CALLAZA_BNHP":
                    CALLAZA_m_NastaveniePrePotvrdenie();

                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    
                    CALLAZA_m_PrintPotvrdenie();
                    break;
                case "CALLAZA_BXML":
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        // The XML export starts its own thread and returns at once, so this
                        // handler does not wait for the file.
                        CALLAZA_m_SaveToXML();
                    }
                    break;
                case "CALLAZA_BFKV":
                    // Set to 0 when a supplementary filing has no earlier file, which skips the
                    // calculation entirely.
                    Int32 iPokracuj = 1;
                    // ODPR value "3" marks a supplementary filing. It needs the earlier control
                    // statement file, which is read in CALLAZA_m_GetValuesDphKV.
                    if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile == "")
                    {
                        iPokracuj = 0;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                            "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                    }
                    if (iPokracuj == 1)
                    {
                        // In background mode the calculation runs on a separate thread, and the
                        // form opens only on request through CALLAZA_BOKV. In foreground mode the
                        // form opens right away, but only if the calculation succeeded.
                        callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items["CALLAZA_HGKV"].CALLAZA_p_Value == "Y");
                        // CALLAZA_m_GetValuesDphKV copies this flag at entry and clears the field
                        // when it ends.
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            // Runs the calculation on a new thread and returns without waiting, so
                            // callaza_i_bReturn is not checked here and no form opens.
                            CALLAZA_m_GetValuesDphKV0();
                        }
                        else
                        {
                            CALLAZA_m_GetValuesDphKV();
                            if (callaza_i_bReturn)
                            {
                                // callaza_i_iDatumOd is the start date as an eight-digit
                                // year-month-day number. A value at or above 20170101 opens
                                // CALLAZA_FDKVDPH17, one from 20160401 up to that opens
                                // CALLAZA_FDKVDPH16, and anything lower opens CALLAZA_FDKVDPH.
                                if (callaza_i_iDatumOd >= 20170101)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
                                }
                                else if (callaza_i_iDatumOd >= 20160401)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);
                                }
                            }
                        }

                    }
                    break;
                case "CALLAZA_BOKV":
                    // Opens the KV form without recalculating, for use after a background
                    // calculation has finished.
                    CALLAZA_m_OpenForm();
                    break;
                // Each of the three option items re-evaluates whether the supplementary file field
                // and its button are enabled.
                case "CALLAZA_ODPR":
                case "CALLAZA_ODPO":
                case "CALLAZA_ODPD":
                    CALLAZA_m_HandleODPR();
                    break;
                case "CALLAZA_BFRKV":
                    // The chosen path lands in callaza_i_sFile and in item CALLAZA_EFRKV.
                    CALLAZA_m_SetFile();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        // #################################################################################################
        // CALLAZA_m_VALIDATE_BeforeActionFALSE
        // #################################################################################################
        /// <summary>
        /// AddOn Validate Event BeforeActionFALSE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is marked as changed before the checks below, including sign
            // items whose invalid input is reverted.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // prepočet hodnôt
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1)
            {
                if ((pVal.ItemChanged))
                {
                    // IndexOf("Z", Length - 1, 1) looks only at the last character, so it catches
                    // sign items. A sign item accepts only "+" or "-"; any other entry is replaced
                    // from the snapshot, where "-1" restores "-" and any other stored value "+",
                    // and the changed mark is removed, so no recalculation runs.
                    if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1 &&
                       (!CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") &&
                       !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-")))
                    {
                        CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = 
                            (callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+");
                        CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                    }
                    else
                    {
                        // Every valid change to a CALLAZA_EK item, whether an amount or a valid
                        // sign, starts the dependency recalculation from that item.
                        CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                    }
                }
            }
            else if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_EFRKV")
            {
                // A path typed into CALLAZA_EFRKV replaces the one from the file dialog, so the KV
                // calculation reads whichever was set last.
                callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFRKV"].CALLAZA_p_Value;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        // -----------------------------------------------------------------------------------------------
        // CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
        // -----------------------------------------------------------------------------------------------
        /// <summary>
        /// Formulár FormClose Event BeforeActionTRUE
        /// </summary>
        /// <param name="pVal"></param>
        /// <param name="BubbleEvent"></param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is allowed by default; the check below can only turn it off.
            BubbleEvent = true;

            try
            {
                // Closing is blocked while an XML export or a file dialog thread sets
                // callaza_i_bThread, so the form those threads write to stays open.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }

            // The base close handling runs only when closing is allowed, so a blocked close
            // returns with BubbleEvent false and the form stays open.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        // #################################################################################################
        // CALLAZA_m_LoadForm
        // #################################################################################################
        /// <summary>
        /// zatlačenie počiatočných udalostí
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // skrytie tlačidiel Add, Find ... reload
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // prebratie údajov z rodičovského formulára
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                // These parent values must be copied before the Replace calls below, which put the
                // timestamp and form number into SQL texts 1, 3, 4 and 5.
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sStatSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                // základný sql dotaz pre prepočty
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // selety pre upravu XML súboru 
                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony) // hodnoty v CM
                {
                    // SQL text 3 (local currency) or text 4 (other currency) becomes the insert
                    // prefix for the supplementary KV import, while text 5 is the per-row part
                    // that CALLAZA_m_GetValuesDphKV fills with each row's values.
                    callaza_i_sInsertIntoXMLTable =
                        CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                }
                else
                {
                    callaza_i_sInsertIntoXMLTable =
                        CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
                }
                callaza_i_sInsertIntoXMLTable1 =
                        CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
                callaza_i_sInsertIntoXMLTable1 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sInsertIntoXMLTable1 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // skupinová DPH - nastavenie a Databáza SKUP
                CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                // CALLAZA_HSKDPH is copied from the parent's item first, so group mode follows the
                // parent's setting; only the value "Y" turns it on.
                callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y");
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;

                // When the template currency is local, SQL text 1 uses DPH_1. Group mode then
                // disables both document list buttons; outside group mode CALLAZA_HSKDPH is hidden
                // when no group database is set, and CALLAZA_BZPD is shown and enabled.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency) // hodnoty v EUR
                {
                    // prepočítavanie
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName",
                        "DPH_1");
                    if (callaza_i_bSkupinovaDPH)
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    }
                    else
                    {
                        if (callaza_i_sDatabazaSKUP == "")
                        {
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                    }
                }
                else // hodnoty v CM - potom skryť hlásenie o zaokrúhľovaní
                {
                    // prepočítavanie
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName",
                        "DPHCM_1");

                    // In the other-currency branch text 1 uses DPHCM_1, and both the recalculated
                    // document list button and the group item are hidden.
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                }


                DataRow result;

                // Templates are read from the add-on's template directory and the FDF and XML
                // output goes to its reports directory.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the decimal count comes from the TotalsAccuracy admin
                    // setting, and Int32.Parse throws if it is not a whole number; XML export is
                    // disabled in this case. With rounding the count is fixed at 2, and
                    // CALLAZA_m_NaplnItemsLevel3 cuts decimal parts to it, so "345" becomes "34".
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        // počet desatiných miest
                        String pi_sResult = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref pi_sResult);
                        callaza_i_iTotalsAccuracy = Int32.Parse(pi_sResult);

                        // nepovoliť generovanie XML
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }
                    // Without foreign-currency recalculation the recalculated document list button
                    // is disabled even if the branch above enabled it.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        // zakaž tlačidlo Prepočet bez prepočtu FC
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // The SAP date is converted to its SQL form and parsed as an integer; the KV
                    // form choice compares it with 20160401 and 20170101, and it is passed as text
                    // to the KV procedure and SQL text 2.
                    callaza_i_iDatumOd = Int32.Parse(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "",
                        CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                    // The parent's template fills CALLAZA_ESAB and also becomes the procedure name
                    // passed to the Ptab procedure, the document list prints and the
                    // callaza_Sablona placeholder of text 1.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona",
                        callaza_i_sTemplateDPHNazovProc);

                    // Only the first row of the parent's result is used: each column whose name
                    // matches an item UID sets that item's converted value, and other columns are
                    // ignored. A null or empty result leaves the items as they are.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            result = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            foreach (DataColumn column in result.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(column.ColumnName))
                                {
                                    CALLAZA_p_Items[column.ColumnName].CALLAZA_p_ValueConverted = result[column.ColumnName].ToString();
                                }
                            }
                        }
                    }
                }
                // The snapshot is built after the parent's values are in the items, so the first
                // recalculation compares against them. It holds one row per CALLAZA_EK item with
                // its UID and its value as text.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(String));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(String));
                CALLAZA_m_NacitanieHodnot();

                // nastavenie hodnôt Ptab pre DPH2 pri generovaní aj priamo na formulári
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // These values are written after the snapshot above is taken, so until the first
                // recalculation the snapshot holds the values from the first result.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                {

                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                    {
                        result = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                        // This loops over all rows of the DPH2 result. Row Kolonka maps to the
                        // item CALLAZA_EK plus Kolonka, and rows without a matching item are
                        // skipped.
                        foreach (DataRow drValue in result.Table.Rows)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + drValue["Kolonka"]))
                            {
                                CALLAZA_p_Items["CALLAZA_EK" + drValue["Kolonka"]].CALLAZA_p_ValueConverted =
                                    drValue["Hodnota"].ToString();
                            }
                        }
                    }
                }
                // The reports directory is also the starting folder for the file dialog when no
                // output directory is configured.
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Sets the initial enabled state of the file field and its button from the option
                // value.
                CALLAZA_m_HandleODPR();
            }
            catch (System.Exception ex)
            {
                // Any failure is rethrown with the form name and method name in front of the
                // original message.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_GetValues_Ptab
        // #################################################################################################
        /// <summary>
        /// Nastaví hodnoty šablóny Ptab
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(String callaza_a_sTemplateDPH)
        {
            try
            {
                // The procedure gets the template name and an empty second argument, and is named
                // sp_ plus prefix, add-on code and _DPH_Ptab. Its table must supply the ItemIN,
                // ItemOUT, Vzorec, IDRiadku and Subst1 to Subst9 columns that
                // CALLAZA_m_PrepocetHodnot reads.
                ArrayList arrParam = new ArrayList();
                arrParam.Add(callaza_a_sTemplateDPH);
                arrParam.Add("");

                CALLAZA_ResultSP clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(
                   "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +
                    "_DPH_Ptab", arrParam, false);

                // On error the message is shown and callaza_i_bValuesPtab stays false, so the next
                // recalculation calls the procedure again.
                if (!clsResultSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = clsResultSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_GetValues_DphKV0
        // #################################################################################################
        /// <summary>
        /// Nastaví hodnoty šablóny KV0 - spustenie vo Vlákne
        /// </summary>
        private void CALLAZA_m_GetValuesDphKV0()
        { 
            try
            {
                // CALLAZA_m_GetValuesDphKV runs on a new single-threaded-apartment thread and this
                // method returns at once; the calculation reports its outcome through message
                // boxes and by re-enabling the buttons.
                Thread t = new Thread(CALLAZA_m_GetValuesDphKV);
               
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_GetValues_DphKV
        // #################################################################################################
        /// <summary>
        /// Nastaví hodnoty šablóny KV
        /// </summary>
        private void CALLAZA_m_GetValuesDphKV()
        {
            // The background flag is copied into a local at entry because the finally block clears
            // the field; the copy keeps the button handling and the error branch consistent for
            // this whole run.
            Boolean b_GenerovatVPozadi = callaza_i_bGenerovatVPozadi;
            DataTable dtResult = null;
            callaza_i_bDodatocnyKV = false;
            try
            {
                // Načítanie premenných
                String sTemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // Action "1" is a normal calculation; option "3" with a chosen file switches it to
                // "10" and marks the run as a supplementary filing.
                String sAkcia = "1";
                if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile != "")
                {
                    callaza_i_bDodatocnyKV = true;
                    sAkcia = "10";
                }
                callaza_i_bReturn = true;

                // In background mode the buttons that start or open the calculation, print and
                // export are disabled while the thread runs.
                if (b_GenerovatVPozadi)
                {
                    // Zakázanie povolených tlačidiel na formulári
                    CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                if (callaza_i_bSkupinovaDPH)
                {
                    // In group mode SQL text 2 runs first as a pre-check with every placeholder
                    // filled and the section left empty. A first cell of "0" lets the run go on
                    // unless a VYPOCET_BLOKOVANY column has a row equal to 1; any other first cell
                    // fails and the second cell is shown as the message. An empty result lets the
                    // run continue.
                    String sSQLCommand = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP",
                        callaza_i_sDatabazaSKUP);
                    sSQLCommand = sSQLCommand.Replace("callaza_Sablona", sTemplateDPH);
                    sSQLCommand = sSQLCommand.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                    sSQLCommand = sSQLCommand.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                    sSQLCommand = sSQLCommand.Replace("callaza_Akcia", sAkcia);
                    sSQLCommand = sSQLCommand.Replace("callaza_Sekcia", "");
                    sSQLCommand = sSQLCommand.Replace("callaza_ZaokSucty", (callaza_i_bZaokruhlovanie ? "Y" : "N"));
                    sSQLCommand = sSQLCommand.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
                    sSQLCommand = sSQLCommand.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());

                    DataTable dtRetVal = null;
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSQLCommand, ref dtRetVal, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
                    if (dtRetVal.Rows.Count > 0)
                    {
                        if (dtRetVal.Rows[0][0].ToString() == "0")
                        {
                            if ((dtRetVal.Columns.Contains("VYPOCET_BLOKOVANY") == true &&
                                dtRetVal.Rows.Count > 0 &&
                                dtRetVal.Select("VYPOCET_BLOKOVANY=1").Length > 0))
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                     CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtRetVal.Rows[0][1].ToString(), 1, "", "", "");
                        }

                    }
                }
                if (callaza_i_bReturn)
                {
                    // pridanie parametra sTemplateDPH
                    ArrayList arrParam = new ArrayList();
                    // The parameter list gets nine entries in this order: template, timestamp,
                    // form number, action, an empty section, rounding as Y or N, the PrepocetCM
                    // flag, the company database in group mode or an empty string, and the start
                    // date. The template entry is added before sTemplateDPH is reused as the
                    // procedure suffix, so it keeps the CALLAZA_ESAB value.
                    arrParam.Add(sTemplateDPH);

                    ArrayList arrParam1 = new ArrayList();
                    arrParam1 = (ArrayList)arrParam.Clone();
                    arrParam1.Add(callaza_i_sCasovaZnacka);
                    arrParam1.Add(callaza_i_iFormNumber);
                    arrParam1.Add(sAkcia);
                    arrParam1.Add("");
                    arrParam1.Add((callaza_i_bZaokruhlovanie ? "Y" : "N"));
                    arrParam1.Add(callaza_i_sPrepocetCM);
                    arrParam1.Add((callaza_i_bSkupinovaDPH ?
                        CALLAZA_p_SboCompany.CompanyDB : ""));
                    arrParam1.Add(callaza_i_iDatumOd.ToString());

                    // The procedure is sp_ plus prefix, add-on code and _DPH_KV for a
                    // local-currency template, or _DPHCM_KV otherwise.
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        sTemplateDPH = "DPH_KV";
                    }
                    else
                    {
                        sTemplateDPH = "DPHCM_KV";
                    }

                    CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                        CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"
                        ),
                        BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // The module parameter SQLClient/Active selects the call path: "1" uses
                    // CALLAZA_m_SQL_RunSP, which returns a table and an error text, and any other
                    // value uses CALLAZA_m_RunStoredProcedure, which returns a result object. Both
                    // paths stop the run when a row has VYPOCET_BLOKOVANY equal to 1.
                    callaza_i_bSQLClient = (CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1");
                    if (!callaza_i_bSQLClient)
                    {
                        CALLAZA_ResultSP clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure(
                           "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sTemplateDPH, arrParam1, false);

                        if (!clsResultSP.CALLAZA_p_IsError)
                        {

                            if ((clsResultSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") == true &&
                                clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0 &&
                                clsResultSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0))
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                     CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                    else
                    {
                        dtResult = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sTemplateDPH, arrParam1, out callaza_i_sErrMsg, false);
                        // A non-empty error text marks failure, and the result table is not
                        // inspected in that case.
                        if (callaza_i_sErrMsg != "")
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else if (dtResult.Columns.Contains("VYPOCET_BLOKOVANY"))
                        {
                            if (dtResult.Rows.Count > 0 && dtResult.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                    CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                            }
                        }

                    }
                    // prevzatie sekcií z pôvodného súboru KV pre dodatočné podanie
                    if (callaza_i_bDodatocnyKV && callaza_i_bReturn)
                    {
                        // For a supplementary filing the earlier KV file is read as an XML DataSet
                        // and its section tables are copied into the database, but only after the
                        // procedure call succeeded.
                        DataSet dsKV = new DataSet();
                        dsKV.ReadXml(callaza_i_sFile);
                        String sIns = "";
                        String sAll = "";
                        Int32 iDelete = 0;
                        // Only the listed section tables are copied from the earlier file. For
                        // each one, every column except Transakcie_Id replaces its
                        // 'callaza_<column>' placeholder with the value, with single quotes
                        // doubled.
                        foreach (DataTable dtVeta in dsKV.Tables)
                        {
                            switch (dtVeta.TableName)
                            {
                                case "A1":
                                case "A2":
                                case "B1":
                                case "B2":
                                case "B31":
                                case "B32":
                                case "C1":
                                case "C2":
                                case "D1":
                                case "D2":
                                    // Each data row becomes one select from SQL text 5, and rows
                                    // are joined with union until twenty are collected. The
                                    // counter restarts at each section table while pending rows
                                    // stay in sAll, so a batch can span tables: 5 rows left from
                                    // A1 plus 20 from A2 are sent together as 25.
                                    iDelete = 0;
                                    foreach (DataRow drPreium in dtVeta.Rows)
                                    {
                                        sIns = callaza_i_sInsertIntoXMLTable1.Replace("callaza_Sekcia", dtVeta.TableName);

                                        foreach (DataColumn dcSource in dtVeta.Columns)
                                        {
                                            if (dcSource.ColumnName != "Transakcie_Id")
                                            {
                                                sIns = sIns.Replace("'callaza_" + dcSource.ColumnName + "'",
                                                    "'" + drPreium[dcSource.ColumnName].ToString().Replace("'", "''") + "'");
                                            }
                                        }
                                        // The callaza_Mn placeholder is always set to 0 before the
                                        // row is appended.
                                        sAll += (sAll == "" ? "" : " union ") + sIns.Replace("callaza_Mn", "0");
                                        iDelete++;
                                        if (iDelete == 20)
                                        {
                                            // The insert prefix, SQL text 3 or 4, goes in front of
                                            // the joined selects, and the batch is executed and
                                            // cleared.
                                            sAll = callaza_i_sInsertIntoXMLTable + sAll;
     
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sAll);
                                            iDelete = 0;
                                            sAll = "";
                                        }
                                    }
                                    break;
                            }

                        }
                        // Rows left after the last full batch are sent in one final statement.
                        if (sAll != "")
                        {
                            sAll = callaza_i_sInsertIntoXMLTable + sAll;
                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sAll);
                        }
                    }
                    // In background mode the buttons are enabled again and a completion message is
                    // shown; XML export is enabled only when totals are rounded, as at form load.
                    if (b_GenerovatVPozadi)
                    {
                        // Povolenie tlačidiel na formulári
                        CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;

                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                            CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                }
            }
            catch (System.Exception ex)
            {
                callaza_i_bReturn = false;
                // An "Invalid Form" error during a background run is passed to CALLAZA_m_FormNull
                // with the form instead of showing a message box; every other error is shown with
                // the form and method name.
                if (ex.Message.IndexOf("Invalid Form") > -1 && b_GenerovatVPozadi)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + ex.Message, 1, "", "", "");
                }
            }
            finally
            {
                // The background flag is cleared and the status bar emptied whether the run
                // succeeded, failed or threw.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        // #################################################################################################
        // CALLAZA_m_OpenForm
        // #################################################################################################
        /// <summary>
        /// otvorenie formulára
        /// </summary> 
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Uses the same date thresholds as the foreground path in the CALLAZA_BFKV
                // handler, and creates the form with this form as parent.
                if (callaza_i_iDatumOd >= 20170101)
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
                }
                else if (callaza_i_iDatumOd >= 20160401)
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_PrintDPH
        // #################################################################################################
        /// <summary>
        /// vytlačenie výkazu DPH
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The report is generated as FDF in save1 mode from the template named in
                // CALLAZA_ESAB, reading values from this form, so callers fill the level-3 items
                // first.
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                     
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this,
                 CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + ex.Message);
            }
            finally
            {
                // The status bar message set above is cleared on success and failure alike.
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        // #################################################################################################
        // CALLAZA_m_PrintZoznamDokladov
        // #################################################################################################
        /// <summary>
        /// tlačenie zoznamu dokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The printer receives the template, company name, address, country, form number
                // and timestamp; the country is fixed at "SK" here.
                CALLAZA_TlacDPHZoznamDokladov clsTlac = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

                clsTlac.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                clsTlac.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                clsTlac.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                clsTlac.CALLAZA_p_StatSablony = "SK";
                clsTlac.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                clsTlac.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // On pane 1 or 2, option CALLAZA_OZDTV1 set to "2" sets Akcia2 to a space and
                // Akcia3 to "E"; in every other case the printer keeps its own values for them.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                        if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                        {
                            clsTlac.CALLAZA_p_Akcia2 = " ";
                            clsTlac.CALLAZA_p_Akcia3 = "E";
                        }
                        break;
                }

           

                // The date range, procedure name, PrepocetCM flag and period come from the loaded
                // fields and the live month, quarter and year items; the currency argument is
                // fixed at "EUR" and the last argument is empty.
                clsTlac.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc,callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie , 
                    CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, 
                    "EUR", ""
                );
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        // #################################################################################################
        // CALLAZA_m_PrintZoznamPrepocDokladov
        // #################################################################################################
        /// <summary>
        /// tlačenie zoznamu prepočítavacích dokladov
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // Built like the plain document list, except that the print call below takes no
                // PrepocetCM argument.
                CALLAZA_TlacDPHZoznamPrepocDokladov clsTlac = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);

                clsTlac.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                clsTlac.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                clsTlac.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                clsTlac.CALLAZA_p_StatSablony = "SK";
                clsTlac.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                clsTlac.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                        if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                        {
                            clsTlac.CALLAZA_p_Akcia2 = " ";
                            clsTlac.CALLAZA_p_Akcia3 = "E";
                        }
                        break;
                }

                clsTlac.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo,
                    callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok,
                    "EUR", ""
                );
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        // #################################################################################################
        // CALLAZA_m_PrintPotvrdenie
        // #################################################################################################
        /// <summary>
        /// vytlačenie potvrdenia
        /// </summary>
        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                    CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The confirmation uses the template name with "_Potvrdenie" appended, so template
                // T gives T_Potvrdenie, and like the return itself it is written as FDF in save1
                // mode.
                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this,
                callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("",
                    BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        // #################################################################################################
        // CALLAZA_m_NastaveniePrePotvrdenie
        // #################################################################################################
        /// <summary>
        /// nastavenie hodnôt pre potvrdenie
        /// CALLAZA_EUL ulica
        /// CALLAZA_ECUL cislo
        /// CALLAZA_EICO ICO
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EULC joins the street and number items with one space, so two empty
                // items give a single space.
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " +
                                                                     CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EICO takes CALLAZA_EIC when that is not empty and CALLAZA_ERC otherwise.
                if (!CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_NacitanieHodnot
        // #################################################################################################
        /// <summary>
        /// načítanie pôvodných hodnôt do pomocnej tabuľky
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // The snapshot is cleared and rebuilt from the current items, so after each
                // recalculation it holds the values the next edit is compared with.
                callaza_i_dtValuesItemsOld.Clear();
                // Sets US culture so that converted values written here and later parsed with
                // Double.Parse in CALLAZA_m_PrepocetHodnot use a dot as the decimal separator.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
                foreach (CALLAZA_Item item in CALLAZA_p_Items)
                {
                    // IndexOf matches CALLAZA_EK anywhere in the UID, which covers both amount
                    // items and their Z sign items.
                    if (item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        DataRow drNewRow = callaza_i_dtValuesItemsOld.NewRow();
                        drNewRow["ItemUID"] = item.CALLAZA_p_SboItem.UniqueID;
                        // Like CALLAZA_m_VALIDATE_BeforeActionFALSE, this tests for a "Z" at the
                        // end of the UID.
                        if (item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // Sign items are stored as -1 for "-" and 1 for anything else,
                            // including an empty sign, and end up in the text column as "-1" or
                            // "1"; formulas that use old sign values receive these numbers.
                            drNewRow["Value"] = (item.CALLAZA_p_ValueConverted == "-") ? -1 : 1;
                        }
                        else
                        {
                            drNewRow["Value"] = item.CALLAZA_p_ValueConverted;
                        }
                        callaza_i_dtValuesItemsOld.Rows.Add(drNewRow);
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_PrepocetHodnot
        // #################################################################################################
        /// <summary>
        /// prepočítanie hodnôt
        /// </summary>
        /// <param name="callaza_a_sItemUID">Item</param>
        private void CALLAZA_m_PrepocetHodnot(String callaza_a_sItemUID)
        {
            // Recalculation works in waves: arrayList holds the items changed in the current wave,
            // and alItemUIDUpdateNew collects those that change as a result, which become the next
            // wave.
            ArrayList arrayList = new ArrayList();
            ArrayList alItemUIDUpdateNew = new ArrayList();
            String sItemRelation = "";
            String sVzorec = string.Empty;
            String sValueItemOldIN = string.Empty;
            String sValueItemZoldIN = string.Empty;
            String sValueItemOldOUT = string.Empty;
            Double dValueValueNewOUT;
            Boolean bEnd = false;

            try
            {
                // The Ptab rules are loaded on first use if form load could not load them; with no
                // rules the method only refreshes the snapshot.
                if (callaza_i_bValuesPtab == false)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if (callaza_i_dtValuesPtab != null)
                {
                    if (callaza_i_dtValuesPtab.Rows.Count > 0)
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(
                            CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // The form is frozen while values are written so that it redraws once,
                        // after the loop.
                        CALLAZA_p_SboForm.Freeze(true);
                        // For example, editing CALLAZA_EK05 starts the first wave with that item
                        // alone; each rule whose ItemIN equals it, taken in IDRiadku order, may
                        // change its ItemOUT item, and every item whose value or sign changed
                        // feeds the next wave.
                        arrayList.Add(callaza_a_sItemUID);
                        while (arrayList.Count > 0 && !bEnd)
                        {
                            alItemUIDUpdateNew.Clear();
                            foreach (Object objItemRelation in arrayList)
                            {
                                // An empty entry stands for rules that have no input item; it is
                                // added only after a wave found no changes, and it sets bEnd so
                                // the loop stops after this pass.
                                if (objItemRelation.ToString().Equals(String.Empty)) bEnd = true;
                                if (callaza_i_dtValuesPtab.Select("ItemIN='" + objItemRelation.ToString() + "'", "IDRiadku").GetLength(0) == 0 && objItemRelation.ToString().Equals(String.Empty))
                                {
                                    bEnd = true;
                                }
                                else
                                {
                                    foreach (DataRow drItemRelation in callaza_i_dtValuesPtab.Select("ItemIN='" + objItemRelation.ToString() + "'", "IDRiadku"))
                                    {
                                        sItemRelation = drItemRelation["ItemOUT"].ToString();
                                        // Rules with an empty Vzorec are skipped, and their output
                                        // item is not touched.
                                        if (!(drItemRelation["Vzorec"].ToString().Equals(String.Empty)))
                                        {
                                            sValueItemOldIN = string.Empty;
                                            sValueItemOldOUT = string.Empty;
                                            sValueItemZoldIN = string.Empty;
                                            if (!objItemRelation.ToString().Equals(String.Empty))
                                            {
                                                // For the empty entry there is no input item, so its
                                                // old value stays empty and the IN placeholders are
                                                // not replaced.
                                                sValueItemOldIN = callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItemRelation.ToString() + "'")[0]["Value"].ToString();
                                            }
                                            // The old value comes from the snapshot taken by
                                            // CALLAZA_m_NacitanieHodnot, not from the form, so
                                            // formulas see the value from before this edit.
                                            // Indexing [0] throws if the output item is missing
                                            // from the snapshot.
                                            sValueItemOldOUT = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sItemRelation + "'")[0]["Value"].ToString();
                                            // Vzorec is an SQL text with named placeholders that
                                            // are replaced with values in turn; it is then run as
                                            // a query expected to return OutValue, Message and
                                            // Znamienko columns.
                                            sVzorec = drItemRelation["Vzorec"].ToString();
                                            if (!objItemRelation.ToString().Equals(String.Empty))
                                            {
                                                if (sVzorec.IndexOf("ItemINZold") > -1)
                                                {
                                                    // The sign item of a line is the line UID with "Z"
                                                    // appended. If the input already is a sign item, its
                                                    // own UID is used, so for example CALLAZA_EK05 and
                                                    // CALLAZA_EK05Z both resolve to CALLAZA_EK05Z.
                                                    sValueItemZoldIN = callaza_i_dtValuesItemsOld.Select("ItemUID='" + objItemRelation.ToString()
                                                    + (objItemRelation.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                                    sVzorec = sVzorec.Replace("ItemINZold", sValueItemZoldIN);
                                                }
                                                // Longer placeholder names are replaced before
                                                // shorter ones they start with: ItemINZold before
                                                // ItemINZ and ItemIN, and ItemINold before ItemIN,
                                                // so no fragment such as a value followed by "old"
                                                // is left behind.
                                                sVzorec = sVzorec.Replace("ItemINold", sValueItemOldIN);
                                                // ItemINZ is replaced before ItemIN, because ItemIN is
                                                // a prefix of it.
                                                if (sVzorec.IndexOf("ItemINZ") > -1)
                                                {
                                                    sVzorec = sVzorec.Replace("ItemINZ", CALLAZA_p_Items[objItemRelation.ToString()
                                                        + (objItemRelation.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
                                                }
                                                sVzorec = sVzorec.Replace("ItemIN", CALLAZA_p_Items[objItemRelation.ToString()].CALLAZA_p_ValueConverted);
                                            }
                                            // ItemOUTold is replaced before ItemOUT for the same
                                            // reason; the old value comes from the snapshot and
                                            // the current one from the form item.
                                            sVzorec = sVzorec.Replace("ItemOUTold", sValueItemOldOUT);
                                            sVzorec = sVzorec.Replace("ItemOUT", CALLAZA_p_Items[sItemRelation].CALLAZA_p_ValueConverted);
                                            // Up to nine more items named in Subst1 to Subst9 are
                                            // substituted. Where the formula uses a name followed
                                            // by Z, that text becomes the item's sign followed by
                                            // 1, so "-" gives -1, "+" gives +1 and an empty sign
                                            // gives 1, before the plain name is replaced with the
                                            // item's value.
                                            for (int i = 1; i <= 9; i++)
                                            {

                                                if (!(drItemRelation["Subst" + i.ToString()].ToString().Equals(String.Empty)))
                                                {
                                                    if (sVzorec.IndexOf(drItemRelation["Subst" + i.ToString()].ToString() + "Z") > -1)
                                                    {
                                                        sVzorec = sVzorec.Replace(
                                                            drItemRelation["Subst" + i.ToString()].ToString() + "Z",
                                                            CALLAZA_p_Items[drItemRelation["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
                                                    }
                                                    sVzorec = sVzorec.Replace(
                                                        drItemRelation["Subst" + i.ToString()].ToString(),
                                                        CALLAZA_p_Items[drItemRelation["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted);
                                                }
                                            }

                                            // The filled formula is run as a query, and only its
                                            // first row is read.
                                            DataTable dtValue = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sVzorec);
                                            // Double.Parse follows the current culture.
                                            // CALLAZA_m_NacitanieHodnot switches to US culture
                                            // before the snapshot is filled, so a dot decimal
                                            // separator is expected.
                                            Double dValueValueOldOUT = Double.Parse(sValueItemOldOUT);
                                            // With no rows the new value equals the old one, so
                                            // the output item is neither written nor passed on.
                                            dValueValueNewOUT = dtValue.Rows.Count > 0 ? Double.Parse(dtValue.Rows[0]["OutValue"].ToString()) : dValueValueOldOUT;
                                            String sValueItemZoldOut = string.Empty;
                                            if (dtValue.Rows.Count > 0)
                                            {
                                                // A non-empty Message is shown to the user but does
                                                // not stop the write.
                                                if (!(dtValue.Rows[0]["Message"].ToString().Equals(String.Empty)))
                                                {
                                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtValue.Rows[0]["Message"].ToString(), 1, "", "", "");
                                                }
                                                CALLAZA_p_Items[sItemRelation].CALLAZA_p_ValueConverted = dtValue.Rows[0]["OutValue"].ToString();
                                                // A non-empty Znamienko sets the output's Z item,
                                                // and its previous value is kept to detect a sign
                                                // change.
                                                if (!(dtValue.Rows[0]["Znamienko"].ToString().Equals(String.Empty)))
                                                {
                                                    sValueItemZoldOut = CALLAZA_p_Items[sItemRelation + "Z"].CALLAZA_p_ValueConverted;
                                                    CALLAZA_p_Items[sItemRelation + "Z"].CALLAZA_p_ValueConverted = dtValue.Rows[0]["Znamienko"].ToString();
                                                }
                                            }
                                            // Old and new values are compared as numbers, so 100
                                            // and 100.00 count as equal. An output whose value
                                            // changed joins the next wave; one whose value stayed
                                            // but whose sign changed joins it as its Z item.
                                            if (dValueValueOldOUT != dValueValueNewOUT)
                                            {
                                                alItemUIDUpdateNew.Add(sItemRelation);
                                            }
                                            else if (dtValue.Rows.Count > 0 && !(dtValue.Rows[0]["Znamienko"].ToString().Equals(String.Empty)))
                                            {
                                                if (sValueItemZoldOut != CALLAZA_p_Items[sItemRelation + "Z"].CALLAZA_p_ValueConverted)
                                                {
                                                    alItemUIDUpdateNew.Add(sItemRelation + "Z");
                                                }
                                            }

                                        }
                                    }
                                }

                            }
                            // The next wave replaces the current one.
                            arrayList.Clear();
                            arrayList = (ArrayList)alItemUIDUpdateNew.Clone();
                            // When a wave produced no changes, the rules without an input item get
                            // one pass through an empty entry, provided such rules exist and that
                            // pass has not run yet.
                            if ((arrayList.Count == 0) && (!bEnd) && (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0))
                            {
                                arrayList.Add("");
                            }
                        }

                        // Unfreezing and Update redraw the form once for the whole recalculation.
                        CALLAZA_p_SboForm.Freeze(false);
                        CALLAZA_p_SboForm.Update();
                        CALLAZA_p_SboApplication.StatusBar.SetText("",
                            BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
                // Refreshing the snapshot here makes the values just computed the old values for
                // the next edit; it runs even when no rules exist.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_NaplnItemsLevel3
        // #################################################################################################
        /// <summary>
        /// Naplnenie hodnôt do Items formulára DPH - Level 3
        /// </summary> 
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            // Each line value is split into integer and decimal parts, and the sign moves to the Z
            // item when the line has one. For example, -12.345 with accuracy 2 gives "-", 12 and
            // 34. A value of zero clears the print items.
            String iPart1 = "0";
            String iPart2 = "0";
            try
            {
                for (int i = 1; i <= 38; i++)
                {
                    // i bude mať dĺžku 2
                    String iItem = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2);

                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + iItem].CALLAZA_p_ValueConverted, out iPart1, out iPart2);

                    String sAmountSign = "";
                    // Only lines with a Z item move the sign there: a minus in the integer part
                    // gives "-", any non-zero value gives "+", and zero leaves the sign empty. The
                    // sign is then removed from the integer part.
                    if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + iItem + "Z"))
                    {
                        if (iPart1.IndexOf("-") > -1)
                        {
                            sAmountSign = "-";
                        }
                        else if (iPart1 != "0" || iPart2 != "0")
                        {
                            sAmountSign = "+";
                        }
                        CALLAZA_p_Items["CALLAZA_EK" + iItem + "Z"].CALLAZA_p_ValueConverted = sAmountSign;

                        if (sAmountSign != "")
                        {
                            iPart1 = iPart1.Replace(sAmountSign, "");
                        }
                    }


                    // An empty integer part becomes "0" and a lone "-" becomes "-0" by string
                    // concatenation; "-0" does not equal "0", so such a value still fills the
                    // print items.
                    iPart1 = (iPart1 == "" || iPart1 == "-" ? iPart1 + 0 : iPart1);
                    if (iPart1 != "0" || iPart2 != "0")
                    {
                        // The decimal part is cut, not rounded: with accuracy 2, "345" gives "34"
                        // and "5" stays "5".
                        CALLAZA_p_Items["CALLAZA_E" + iItem + "1"].CALLAZA_p_ValueConverted = iPart1;
                        // desatinná časť sa skráti na počet desatinných miest
                        CALLAZA_p_Items["CALLAZA_E" + iItem + "2"].CALLAZA_p_ValueConverted = iPart2.Substring(0, iPart2.Length < callaza_i_iTotalsAccuracy ? iPart2.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + iItem + "1"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_E" + iItem + "2"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_NaplnItemsLevel3Potvrdenie
        // #################################################################################################
        /// <summary>
        /// Naplnenie hodnôt do Items formulára Potvrdenie - Level 3
        /// </summary> 
        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            String iPart1 = "0";
            String iPart2 = "0";
            try
            {
                for (int i = 28; i <= 34; i++)
                {
                    // i má dĺžku 2
                    String iItem = i.ToString();

                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + iItem].CALLAZA_p_ValueConverted, out iPart1, out iPart2);
                    // No sign item is used here, so a minus stays in the integer part.
                    iPart1 = (iPart1 == "" || iPart1 == "-" ? iPart1 + 0 : iPart1);
                    if (iPart1 != "0" || iPart2 != "0")
                    {
                        // Integer and decimal parts go into one item joined by a comma, so 12 and
                        // 34 give "12,34"; the decimal part is cut to the accuracy as for level 3,
                        // and zero clears the item.
                        CALLAZA_p_Items["CALLAZA_E" + iItem + "1"].CALLAZA_p_ValueConverted = iPart1 + "," +
                            iPart2.Substring(0, iPart2.Length < callaza_i_iTotalsAccuracy ? iPart2.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + iItem + "1"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_SaveToXML
        // #################################################################################################
        /// <summary>
        /// spustenie vlákna
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on a new single-threaded-apartment thread, and this method
                // returns before it finishes.
                Thread t = new Thread(CALLAZA_m_ThreadSaveToXML);

                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_ThreadSaveToXML
        // #################################################################################################
        /// <summary>
        /// spustenie vlákna pre uloženie do xml
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // Setting callaza_i_bThread first makes CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
                // refuse to close the form until the finally block clears it.
                callaza_i_bThread = true;

                // zostavenie dátumu "dd.mm.rrrr"
                String sDate = CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value + "." +
                               CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value + "." +
                               CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;
                // A missing day gives a leading dot and a missing year a trailing dot, and either
                // case empties the date; for example "1", "2" and an empty year give "1.2.", which
                // is cleared.
                if (sDate.IndexOf(".") == 0 || sDate.LastIndexOf(".") == (sDate.Length - 1))
                {
                    sDate = sDate = "";
                }
                CALLAZA_p_Items["CALLAZA_EDDDP"].CALLAZA_p_Value = sDate;

                // The second date is built and checked the same way from CALLAZA_ED, CALLAZA_EM
                // and CALLAZA_ER into CALLAZA_EDV.
                sDate = CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value + "." +
                        CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value + "." +
                        CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;

                if (sDate.IndexOf(".") == 0 || sDate.LastIndexOf(".") == (sDate.Length - 1))
                {
                    sDate = sDate = "";
                }
                CALLAZA_p_Items["CALLAZA_EDV"].CALLAZA_p_Value = sDate;

                String sMesiacK = CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                // Quarter values "1" to "3" become "I", "II" and "III" by repeating the letter,
                // "4" becomes "IV", and any other value leaves CALLAZA_EZOSR unchanged.
                switch (sMesiacK)
                {
                    case "1":
                    case "2":
                    case "3":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = (new string('I', Convert.ToInt32(sMesiacK)));
                        break;
                    case "4":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                }

                CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // The XML is generated as type xml1 with the output type as its encoding; the
                // template is the CALLAZA_ESAB value alone when the output type is empty,
                // otherwise that value, an underscore and the type, so type T gives the template
                // name followed by _T.
                clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this,
             CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (callaza_i_sTypVystupu != "" ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", true, false);
            }
            catch (System.Exception ex)
            {
                // The error is shown instead of thrown, since no caller on this thread could catch
                // it.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Clearing the flag in finally lets the form close again even after a failed
                // export.
                callaza_i_bThread = false;
            }
        }

        // #################################################################################################
        // CALLAZA_m_KontrolaHodnot
        // #################################################################################################
        /// <summary>
        /// Kontrola hodnôt 
        /// </summary>
        /// <returns></returns>
        private Boolean CALLAZA_m_KontrolaHodnot()
        {
            Boolean bValue = true;

            try
            {
                // The only check is that CALLAZA_OPD is not empty; the message joins the form's
                // error text with the item's mandatory-field text.
                if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    bValue = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                            "CALLAZA_m_KontrolaHodnot_01");
                    callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + ex.Message);
            }

            // Returns false only when the message above was shown, and callers then skip printing
            // or export.
            return bValue;
        }

        // #################################################################################################
        // CALLAZA_m_HandleODPR
        // #################################################################################################
        /// <summary>
        /// Ak sa jedná o dodatočné podanie, aktivuje pole súboru a tlačidlo výberu súboru dodatočného podania
        /// Ak nie, tak deaktivuje
        /// </summary> 
        private void CALLAZA_m_HandleODPR()
        {
            Boolean bActiveFile = false;
            // Option value "3" enables the file field and its button; every other value disables
            // both.
            if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3")
            {
                bActiveFile = true;
            }
            else { bActiveFile = false; }
            CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", bActiveFile);
            CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", bActiveFile);
        }

        // #################################################################################################
        // CALLAZA_m_SetFile
        // #################################################################################################
        /// <summary>
        /// spustenie vlákna
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                // The file dialog runs on a new single-threaded-apartment thread, and this method
                // returns at once.
                Thread t = new Thread(CALLAZA_m_ThreadSetFile);

                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (System.Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message);
            }
        }

        // #################################################################################################
        // CALLAZA_m_ThreadSetFile
        // #################################################################################################
        /// <summary>
        /// výber súboru v samostatnom vlákne
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string sOutputDir = String.Empty;
            try
            {
                // The flag blocks closing while the dialog is open.
                callaza_i_bThread = true;
                sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // An empty output directory opens the dialog in the reports directory, an existing
                // one opens it there, and a missing one shows a message with %par1% replaced by
                // the path, leaving callaza_i_sFile unchanged.
                if (sOutputDir.Equals(String.Empty))
                {
                    // The dialog's filter text is the translated caption with .xml appended, and
                    // the extension passed is xml.
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                        CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sOutputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                        CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(
                        CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sOutputDir), 1, "", "", "");
                }
                // The item is set from callaza_i_sFile in all three cases, so after a
                // missing-directory message it shows the previous path.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFRKV", callaza_i_sFile);
            }
            catch (System.Exception ex)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // The flag is cleared in finally so a failed dialog does not keep the form from
                // closing.
                callaza_i_bThread = false;
            }
        }
    }
}
