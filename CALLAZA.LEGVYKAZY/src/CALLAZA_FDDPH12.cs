/*
 * Drives a DPH report form opened from a CALLAZA_FDPDPH parent. At load it copies the parent's
 * settings, result rows and template name into its own items. It also fills placeholders in SQL
 * query templates read from the form's SQL source file. Editing a CALLAZA_EK item recalculates
 * dependent items from a rule table returned by the _DPH_Ptab procedure, comparing against a
 * snapshot of earlier values. Buttons print FDF output, document lists or a confirmation, save XML
 * on a background thread, or run the KV procedure, optionally in the background or with an
 * imported XML file. The shared flag callaza_i_bThread blocks closing while the XML-save or
 * file-dialog thread runs, and closing runs query 1 with action 3.
 */
#region Using
using System;
using System.Data;
using System.Threading;
using System.Collections;
using System.IO;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;

using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
#endregion
namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// The parent is kept only when its full type name is CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH, and
    /// CALLAZA_m_LoadForm reads that parent right away, so this form needs to be created from that
    /// form.
    /// </summary>
    public class CALLAZA_FDDPH12 : CALLAZA_Form
    {
    #region Premenne

        #region Premenne z oficialnych zdrojovych suborov OK

            // Zaokruhlovanie
            bool callaza_i_bZaokruhlovanie;

            // Skupinova DPH
            bool callaza_i_bSkupinovaDPH;

            //Dodatocne KV
            private bool callaza_i_bDodatocnyKV;
           
        #endregion

        #region Premenne z oficialnych zdrojovych suborov NOK

            private CALLAZA_AddOn                       callaza_i_clsAddOn;                     //Trieda so spolocnymi vlastnostami a metodami pre AddOn
            private string                          callaza_i_sErrMsg = string.Empty;       //Premenna v ktorej je ulozena chybova hlaska
            private string                          callaza_i_TemplateDphDir = "";          //sablony sa budu ukladat do tohto adresara
            private string                          callaza_i_OutputFdfDir = "";            //do tohto adresara budu ukladat vystupy
            private string                          callaza_i_sTemplateDPHNazovProc;        //Sablona DPH = nazov parametrickej procedury ktora predstavuje konkretnu sablonu (znacku) v ktorej je naprogramovana specifika zostavy
            private string                          callaza_i_sTypVystupu = "";             //Typ vystupu (encoding pre XML)
            /// <summary>
            /// Set at load to 2 when the parent rounds totals, otherwise to the parsed
            /// TotalsAccuracy admin value. It caps how many fraction digits are copied into the
            /// second amount item of each row.
            /// </summary>
            private int                             callaza_i_iTotalsAccuracy;              //Pocet desatinnych miest zaokruhleni
            private string                          callaza_i_sCasovaZnacka = "";           //Casova znacka
            private string                          callaza_i_sMenaSablony = "";            //Mena sablony
            private string                          callaza_i_sStatSablony = "";            //Stat sablony
            private int                             callaza_i_iFormNumber;                  //Cislo formy DPH
            /// <summary>
            /// The XML-save and file-dialog threads set this to true while they run and reset it in
            /// their finally blocks. While it is true, CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
            /// cancels the close.
            /// </summary>
            private bool                            callaza_i_bThread;                      //Definovanie threadu na zastavenie tlace v pripade ak sa zaverie okno
            private string                          callaza_i_sDatabazaSKUP = "";           //Databaza skupiny
            private string                          callaza_i_sInputDir = "";               //Vstupny adresar pre file dialog
            /// <summary>
            /// Path of the XML file used for the additional KV. It is set either by the file-dialog
            /// thread or by editing CALLAZA_EFRKV. When CALLAZA_ODPR is "3", an empty path stops
            /// the KV run and a non-empty one switches the procedure action to "10".
            /// </summary>
            private string                          callaza_i_sFile = "";                   //File dialog pre prenos udajov z riadku main formy
            /// <summary>
            /// Read once per CALLAZA_BFKV press. It is copied into a local at the start of
            /// CALLAZA_m_GetValuesDphKV and reset to false in that method's finally block.
            /// </summary>
            private bool                            callaza_i_bGenerovatVPozadi;            //Ak je item s nazvom CALLAZA_HGKV nastaveny na hodnotu Y tak sa bude generovat kontrolny vypis v pozadi

        #endregion


    #region Premenne z upravenych zdrojovych suborov

            private string                          callaza_i_sDatumOd = "";                //Datum parentforemFDPDPH
            private string                          callaza_i_sDatumDo = "";                //Datum parentforemFDPDPH
            private string                          callaza_i_sRiadok = "";                 //Cislo riadku
            private string                          callaza_i_sPrepocetCM = "";             //Prepocet cudzej meny (Y/N)
            /// <summary>
            /// Holds one row per item whose UID contains CALLAZA_EK. Sign items (UID ending in Z)
            /// store -1 or 1 here instead of their text. It is rebuilt after every recalculation,
            /// so the "old" placeholders in formulas always see the last accepted values.
            /// </summary>
            private DataTable                       callaza_i_dtValuesItemsOld;             //Povodne hodnoty itemov
            private string                          callaza_i_sZdanObdob = "";              //DPH za obdobie
            /// <summary>
            /// Becomes true only after the _DPH_Ptab procedure succeeds. Load and recalculation
            /// call the procedure only while this is false, so after one success the rule table is
            /// reused.
            /// </summary>
            private bool                            callaza_i_bValuesPtab = false;
            /// <summary>
            /// Rule table read by CALLAZA_m_PrepocetHodnot, with the columns ItemIN, ItemOUT,
            /// Vzorec, IDRiadku and Subst1 to Subst9.
            /// </summary>
            private DataTable                       callaza_i_dtValuesPtab;                 
            /// <summary>
            /// Integer parsed from the converted callaza_i_sDatumOd. It is compared against two
            /// fixed thresholds to pick one of three KV forms and to choose which namespace
            /// attribute is stripped from an imported file.
            /// </summary>
            private int                             callaza_i_iDatumOd;                     //pre dodatocne KV
            
            /// <summary>
            /// Refreshed from the SQLClient module parameter on each KV run. It selects whether the
            /// KV procedure runs through CALLAZA_m_RunStoredProcedure or through
            /// CALLAZA_m_SQL_RunSP.
            /// </summary>
            private bool                            callaza_i_bSQLClient = false;           //Premenna urci ci je balik urceny pre SQLCLIENT
            private CALLAZA_FDPDPH                      callaza_i_clsFDPDPH;                    //Parent forma
            /// <summary>
            /// Set to true at the start of each KV run. A blocked calculation, a procedure error or
            /// an exception sets it to false. After a synchronous run, the KV form opens only while
            /// it is still true.
            /// </summary>
            private bool                            callaza_i_bReturn = true;               //Vysledok generovania KV
            /// <summary>
            /// Query template 1, whose placeholders are filled in stages. The prefix and add-on
            /// code go in from the constructor. Znacka, FormNumber, callazaProcName and Sablona go
            /// in at load. The database names and Akcia are substituted only on a copy at close
            /// time.
            /// </summary>
            private string                          callaza_i_sSelectExecDPHCM = "";        //K + modul pre Cizie meny
            /// <summary>
            /// Query template 2, used only for grouped DPH. Each KV run fills a local copy, so the
            /// template itself keeps its placeholders for later runs.
            /// </summary>
            private string                          callaza_i_sSelectExecSPDPHKV = "";      //Skupina pre dodatocne KV
            /// <summary>
            /// Query template 3 or 4, chosen at load by whether the template currency equals the
            /// local currency. Znacka and FormNumber are filled at load. callaza_FileXMLContent is
            /// filled per run with the escaped file text.
            /// </summary>
            private string                          callaza_i_sInsertIntoXMLTable = "";     //Pre ulozenie xml 

    #endregion
    #endregion
    #region Konstruktory

        /// <summary>
        /// The parent is resolved and the query templates are read here, so both are ready before
        /// CALLAZA_m_LoadForm fills in the remaining placeholders.
        /// </summary>
        public CALLAZA_FDDPH12(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
             : base((CALLAZA.Base.AddOn.CALLAZA_AddOn) callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

    #endregion

    #region Subrutiny a funkcie

        #region Private

        /// <summary>
        /// A parent of any other type, or a null parent, leaves callaza_i_clsFDPDPH null.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (base.CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sTypeFullName = base.CALLAZA_p_ParentObject.GetType().FullName;
                switch (callaza_l_sTypeFullName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH": 
                        callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)base.CALLAZA_p_ParentObject;
                        break;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Only the add-on prefix and code are substituted now. The other placeholders in query
            // 1 depend on values that exist only after load.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Query 2 is kept raw. CALLAZA_m_GetValuesDphKV substitutes into a copy on every run.
            callaza_i_sSelectExecSPDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
        }
        #endregion

        #region Properties

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Forwarded from the add-on on every read rather than cached.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get { return callaza_i_clsFDPDPH; }
        }

        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        public string CALLAZA_p_Riadok
        {
            get { return callaza_i_sRiadok; }
        }

        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }

        /// <summary>
        /// Mesiac, Kvartal and Rok read the converted item values live and are passed to both
        /// document-list prints.
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            get { return base.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Kvartal
        {
            get { return base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_Rok
        {
            get { return base.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get { return base.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_Adresa
        {
            // Joins four items as EUL + " " + ECUL + ", " + EPSC + " " + EMES. For example, items
            // "A", "1", "B" and "C" give "A 1, B C".
            get { return base.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + base.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + base.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }

        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }

        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        /// <summary>
        /// Reads CALLAZA_ESAB live, so it reflects edits made after load.
        /// callaza_i_sTemplateDPHNazovProc, by contrast, is captured once at load.
        /// </summary>
        public string CALLAZA_p_TemplateDPH
        {
            get { return base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; }
        }

        public string CALLAZA_p_StatSablony
        {
            get { return callaza_i_sStatSablony; }
        }

        public bool CALLAZA_p_Zaokruhlovanie
        {
            get { return callaza_i_bZaokruhlovanie; }
        }

        public bool CALLAZA_p_SkupinovaDPH
        {
            get { return callaza_i_bSkupinovaDPH; }
        }

        public string CALLAZA_p_DatabazaSKUP
        {
            get { return callaza_i_sDatabazaSKUP; }
        }

        //Dodatocne KV
        public bool CALLAZA_p_DodatocnyKV
        {
            get { return callaza_i_bDodatocnyKV; }
        }
        #endregion
        #region Protected override methods

        #region Load form

        /// <summary>
        /// Fills this form's fields and items before the base load logic runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            
            base.CALLAZA_m_FormLoadEvent();
        }
        #endregion

        #region Close

        /// <summary>
        /// Runs query 1 with action 3 for the company database. When DPH is grouped, it runs again
        /// with the group database in both placeholders. Both runs finish before the base close
        /// logic.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Without grouping, callaza_DatabazaSKUP1 becomes the company database and
            // callaza_DatabazaSKUP2 becomes an empty string. With grouping, both become the
            // company database.
            string callaza_l_sSelectExecute = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
            callaza_l_sSelectExecute = callaza_l_sSelectExecute.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExecute.Replace("callaza_Akcia", "3"));
            if (callaza_i_bSkupinovaDPH)
            {
                callaza_l_sSelectExecute = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                callaza_l_sSelectExecute = callaza_l_sSelectExecute.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExecute.Replace("callaza_Akcia", "3"));
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region Item pressed

        /// <summary>
        /// Runs before the item's own action. The base handler in the finally block always
        /// executes, so BubbleEvent is always assigned, even after an error.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The two folder buttons switch the visible pane, and PaneLevel later decides
                // whether the document-list prints look at CALLAZA_OZDTV1.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                // The length check guards the prefix Substring. For UID "CALLAZA_BK07",
                // callaza_i_sRiadok becomes "07" and the CALLAZA_FZDDPH form opens with this form
                // as parent.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
                    {
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Any other UID of ten or more characters clears the remembered row, so a
                        // later child form never sees a stale row number. Shorter UIDs leave it
                        // unchanged.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_exc.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        /// <summary>
        /// Runs after the item's action. Each case is dispatched by item UID, and the base handler
        /// always runs last.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The CALLAZA_E..1/2 items are filled from the CALLAZA_EK amounts before
                    // generating, so the output is built from current split values. A failed check
                    // skips both steps.
                    if (CALLAZA_m_KontrolaHodnot())
                    {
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

                #region Potvrdenie
                    case "CALLAZA_BNHP":
                        // Composes the address and ID items first, then splits rows 28 to 34, and
                        // only then prints, because the print is generated from this form's items.
                        CALLAZA_m_NastaveniePrePotvrdenie();
                        CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                        CALLAZA_m_PrintPotvrdenie();
                        break;
                #endregion

                #region SAVE TO XML
                            case "CALLAZA_BXML":
                                // The same check as for printing gates the XML save. The save
                                // itself runs on a separate thread.
                                if (CALLAZA_m_KontrolaHodnot())
                                {
                                    CALLAZA_m_SaveToXML();
                                }
                                break;
                #endregion

                //Dodatocne KV
                #region Dodatocne KV
                case "CALLAZA_BFKV":
                    
                    // Acts as a proceed flag: 1 lets the KV run start, 0 stops it after the error
                    // message.
                    int i = 1;

                    // Option "3" needs a chosen XML file. Without one, only the message is shown.
                    if (base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile == "")
                    {
                        i = 0;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");

                    }

                    if (i == 1)
                    {
                        // CALLAZA_HGKV = "Y" runs the calculation on a separate thread. In that
                        // mode no KV form opens afterwards, and the user opens it with
                        // CALLAZA_BOKV.
                        callaza_i_bGenerovatVPozadi = base.CALLAZA_p_Items["CALLAZA_HGKV"].CALLAZA_p_Value == "Y" ? true : false;
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_GetValuesDphKV0();
                        }
                        else
                        {
                            CALLAZA_m_GetValuesDphKV();

                            if (callaza_i_bReturn)
                            {
                                // The higher threshold is tested first, so a date meeting both
                                // gets the CALLAZA_FDKVDPH17 form. Dates below both get
                                // CALLAZA_FDKVDPH. CALLAZA_m_OpenForm uses the same thresholds.
                                if (callaza_i_iDatumOd >= 20170101) { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false); }
                                else if (callaza_i_iDatumOd >= 20160401) { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false); }
                                else { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false); }
                            }
                        }
                    }
                    break;
                case "CALLAZA_BOKV":
                    CALLAZA_m_OpenForm();
                    break;
                // Pressing any of the three option items re-evaluates whether the file edit and
                // browse button are enabled.
                case "CALLAZA_ODPR":
                case "CALLAZA_ODPO":
                case "CALLAZA_ODPD":
                    CALLAZA_m_HandleODPR();
                    break;
                case "CALLAZA_BFRKV":
                    CALLAZA_m_SetFile();
                    break;
                #endregion
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion
        #region Validate events

        /// <summary>
        /// Every validated item is first flagged as changed. The sign-item branch below clears the
        /// flag again when it reverts a value.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            // Only CALLAZA_EK items the user actually changed reach the sign check or
            // recalculation. Other changed items fall to the else-if branch.
            if ((pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1) && (pVal.ItemChanged == true))
            {
                // Sign items end in Z and accept only "+" or "-". Any other text is reverted using
                // the snapshot. Valid sign entries and all amount items start a recalculation.
                if ((pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1) && !(base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") || base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-")))
                {
                    // The snapshot stores signs as -1 or 1. For example, a snapshot value of "-1"
                    // restores "-", and anything else restores "+".
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = (callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+");

                    // The reverted value equals the earlier one, so it is not treated as a change.
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }

            }

            //Dodatocne KV
            else if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    // A typed path is accepted like one chosen in the dialog, and later runs read
                    // it from callaza_i_sFile.
                    case "CALLAZA_EFRKV":
                        callaza_i_sFile = base.CALLAZA_p_Items["CALLAZA_EFRKV"].CALLAZA_p_Value;
                        break;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion
        #region Close Form

        /// <summary>
        /// The close is cancelled while a background thread has callaza_i_bThread set. The base
        /// close logic, and with it the close-time queries, run only when the close is allowed.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
                
            }
            catch { }

            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref  pVal, out BubbleEvent);
                
            }
        }
                
        #endregion

        #endregion
            #region My methods

        /// <summary>
        /// Pulls the parent's values in a fixed order. The query templates need Znacka, FormNumber,
        /// procedure name and Sablona before anything runs. The snapshot is taken only after the
        /// result rows are copied into items. Any error is rethrown with the form name prefixed.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The parent must already be resolved here, because it is read before the later
                // null check.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sStatSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;
                // Fills the Znacka and FormNumber placeholders in query 1 now, so the close-time
                // queries need only the database names and Akcia.
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                //Dodatocne KV
                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                {
                    // Query 3 is used when the template currency equals the local currency, and
                    // query 4 otherwise.
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
                }
                else
                {
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
                }
                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // Copies the parent's grouped-DPH item so this form's flag matches. "Y" turns
                // grouping on, and any other value turns it off.
                base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                callaza_i_bSkupinovaDPH = base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;

                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // Local currency selects the DPH_1 procedure name. With grouping, both
                    // document-list buttons are disabled.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    if (callaza_i_bSkupinovaDPH)
                    {
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);

                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    }
                    else
                    {
                        #region Skrytie itemu pre skupinovu dph

                        // Without grouping, the grouping item is hidden only when the parent has
                        // no group database.
                        if (callaza_i_sDatabazaSKUP == string.Empty)
                        {
                            base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }
                        #endregion

                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                        base.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                    }
                }
                else
                {
                    // Foreign currency selects DPHCM_1, and the recalculated-documents button and
                    // grouping item are hidden.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    base.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                }

                DataRow callaza_l_rDataRow = null;

                // Templates are read from the add-on's templates directory, and output goes to its
                // reports directory.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;


                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the precision comes from the TotalsAccuracy admin value
                    // and the XML button is disabled. A non-numeric value makes int.Parse throw,
                    // and the catch rethrows it with the form name.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
                    {
                        string callaza_l_sTotalsAccuracy = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sTotalsAccuracy);
                        base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }
                    // Stores the parent's flag as "Y"/"N" because it is passed on as text to
                    // procedures and prints. "N" also disables the recalculated-documents button.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
                    {
                        base.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // The parent's start date is converted and parsed as an integer for the
                    // threshold comparisons used later.
                    callaza_i_iDatumOd = int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                    base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    // Captured once. Print and rule-table calls use this value even if
                    // CALLAZA_ESAB is edited later.
                    callaza_i_sTemplateDPHNazovProc = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
               
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    // Only row 0 is used. Each of its columns whose name matches an item UID fills
                    // that item's converted value, and columns without a matching item are
                    // ignored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        callaza_l_rDataRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (DataColumn callaza_l_dcColumn in callaza_l_rDataRow.Table.Columns)
                        {
                            if (base.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcColumn.ColumnName))
                                base.CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_l_rDataRow[callaza_l_dcColumn.ColumnName].ToString();
                        }
                    }
                }
                // The snapshot table is created before CALLAZA_m_NacitanieHodnot, which clears and
                // refills it.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));
                CALLAZA_m_NacitanieHodnot();

                // The rule table is fetched at load, so the first edit does not have to wait for
                // it.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                #region Naplnenie KV
                // Starts from row 0 only to reach its table, then walks every row. Each row's
                // Kolonka value selects an item "CALLAZA_EK" + Kolonka, which receives that row's
                // Hodnota.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    callaza_l_rDataRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                    foreach (DataRow callaza_l_rDataRow2 in callaza_l_rDataRow.Table.Rows)
                    {
                        if (base.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_l_rDataRow2["Kolonka"].ToString()))
                            base.CALLAZA_p_Items["CALLAZA_EK" + callaza_l_rDataRow2["Kolonka"].ToString()].CALLAZA_p_ValueConverted = callaza_l_rDataRow2["Hodnota"].ToString();
                    }
                }
                #endregion
                
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                // Applies the current option to the file edit and browse button as the form opens.
                CALLAZA_m_HandleODPR();
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_a_exc.Message);
            }
        }

        /// <summary>
        /// Calls the _DPH_Ptab procedure with the template name as its only parameter. On success,
        /// its result becomes the rule table. On a procedure error, the message is shown and the
        /// flag stays false, so a later recalculation tries again.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList callaza_l_alParameters = new ArrayList();
                callaza_l_alParameters.Add(callaza_a_sTemplateDPH);
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_rspGetValues = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_alParameters, false);
                if (!callaza_l_rspGetValues.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_rspGetValues.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rspGetValues.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + callaza_a_exc.Message);
            }
        }

        #region Pouzitie threadu pre priebezne spustanie KV
        /// <summary>
        /// Runs CALLAZA_m_GetValuesDphKV on a new STA thread and returns at once. The KV method
        /// itself disables and re-enables the buttons in this mode.
        /// </summary>
        private void CALLAZA_m_GetValuesDphKV0()
        {
            try
            {
                Thread callaza_l_thread = new Thread(CALLAZA_m_GetValuesDphKV);
                callaza_l_thread.SetApartmentState(ApartmentState.STA);
                callaza_l_thread.Start();
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + callaza_a_exc.Message);
            }
        }
        #endregion

        /// <summary>
        /// Runs the KV procedure with action "1", or "10" for an additional KV with a chosen file.
        /// For grouped DPH, query 2 checks the group first. Failures and blocked calculations set
        /// callaza_i_bReturn to false and show a message. On success, an additional KV's file text
        /// is inserted through query 3 or 4.
        /// </summary>
        private void CALLAZA_m_GetValuesDphKV()
        {
            //Dodatocne KV ---- Zaciatok
            bool callaza_l_bParam = callaza_i_bGenerovatVPozadi;
            DataTable callaza_l_dtValues = null;
            // Cleared for every run and set only when option "3" has a file.
            callaza_i_bDodatocnyKV = false;

            try
            {
                string callaza_l_sNameProc = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                string callaza_l_sAction = "1";

                if (base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile != "")
                {
                    callaza_i_bDodatocnyKV = true;
                    callaza_l_sAction = "10";
                }

                // Reset here so a failure from an earlier run cannot carry over.
                callaza_i_bReturn = true;

                // In background mode, the four action buttons are disabled for the run.
                if (callaza_l_bParam)
                {
                    //Dodatocne KV
                    base.CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                //Kontrolny vypise
                if (callaza_i_bSkupinovaDPH)
                {
                    // Fills a copy of query 2 with the group database, template, Znacka,
                    // FormNumber, action, rounding flag "Y"/"N", currency flag and integer start
                    // date. callaza_Sekcia is left empty.
                    string callaza_l_sSelectExec = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_Sablona", callaza_l_sNameProc); 
                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_Znacka", callaza_i_sCasovaZnacka); 
                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_Akcia", callaza_l_sAction); //Pre generovanie KV musi obsahovat 1 pre kontrolu na databaze musi obsahovat 2
                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_Sekcia", "");
                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie ? "Y" : "N"); 
                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
                    callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());

                    DataTable callaza_l_dtKVSKUP = null;
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExec, ref callaza_l_dtKVSKUP, false);
                   
                    // The first cell "0" lets the run go on unless a row has VYPOCET_BLOKOVANY=1.
                    // Any other first value stops the run and shows the text from column 1.
                    if (callaza_l_dtKVSKUP.Rows.Count > 0)
                    {
                        //Ak sa nejedni o dodatocne kv
                        if (callaza_l_dtKVSKUP.Rows[0][0].ToString() == "0")
                        {
                            if (callaza_l_dtKVSKUP.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_dtKVSKUP.Rows.Count > 0 && callaza_l_dtKVSKUP.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtKVSKUP.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    
                    }
                }

                // Reached with true when there is no grouping or the group check passed.
                if (callaza_i_bReturn)
                {
                    ArrayList callaza_l_alValuesDPH = new ArrayList();
                    callaza_l_alValuesDPH.Add(callaza_l_sNameProc);

                    ArrayList callaza_l_alParameters = new ArrayList();
                    // The parameter list starts as a copy holding only the template name. The
                    // order that follows is the procedure's parameter order.
                    callaza_l_alParameters = (ArrayList)callaza_l_alValuesDPH.Clone();
                    callaza_l_alParameters.Add(callaza_i_sCasovaZnacka);
                    callaza_l_alParameters.Add(callaza_i_iFormNumber);

                    // The fifth parameter is an empty string. The company database is passed only
                    // with grouping, and the date goes as the integer's text.
                    callaza_l_alParameters.Add(callaza_l_sAction); //Pre generovanie KV musi obsahovat 1 pre kontrolu na databaze musi obsahovat 2
                    callaza_l_alParameters.Add("");
                    callaza_l_alParameters.Add(callaza_i_bZaokruhlovanie ? "Y" : "N");
                    callaza_l_alParameters.Add(callaza_i_sPrepocetCM);
                    callaza_l_alParameters.Add(callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
                    callaza_l_alParameters.Add(callaza_i_iDatumOd.ToString());

                    // The template name has already been added to the parameters, so the variable
                    // is reused for the procedure suffix: DPH_KV for local currency, DPHCM_KV
                    // otherwise.
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        callaza_l_sNameProc = "DPH_KV";
                    }
                    else
                    {
                        callaza_l_sNameProc = "DPHCM_KV";
                    }
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                    // A parameter value of "1" selects the SQL-client path, and any other value
                    // selects the default stored-procedure call.
                    callaza_i_bSQLClient = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false;
                    if (!callaza_i_bSQLClient)
                    {
                        // On success, a result row with VYPOCET_BLOKOVANY=1 still stops the run. A
                        // procedure error shows its description.
                        CALLAZA.Base.StoredProcs.CALLAZA_ResultSP callaza_l_rspGetValues = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sNameProc, callaza_l_alParameters, false);
                        if (!callaza_l_rspGetValues.CALLAZA_p_IsError)
                        {
                            //Ak sa nejedni o dodatocne kv
                            if (callaza_l_rspGetValues.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_rspGetValues.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_l_rspGetValues.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rspGetValues.CALLAZA_p_ErrorDescription);
                        }
                    }
                    else
                    {
                        // On this path, a non-empty error text means failure. Otherwise the
                        // returned table gets the same VYPOCET_BLOKOVANY check.
                        callaza_l_dtValues = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sNameProc, callaza_l_alParameters, out callaza_i_sErrMsg, false);
                        if (callaza_i_sErrMsg != "")
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }

                        //Ak sa nejedni o dodatocne kv
                        else if (callaza_l_dtValues.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_dtValues.Rows.Count > 0 && callaza_l_dtValues.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        }
                    }

                    //Dodatocne KV
                    if (callaza_i_bDodatocnyKV && callaza_i_bReturn)
                    {
                        #region Ulozenie XML
                        // Runs only after a successful additional KV, so a failed calculation
                        // stores no file content.
                        string callaza_l_sFileContent = new StreamReader(callaza_i_sFile).ReadToEnd();
                        //Pre spravne generovanie xml je treba odebrat atribut s referenciou na schemu
                        if (callaza_i_iDatumOd >= 20170101)
                        {
                            // The namespace attribute removed is chosen by the same two thresholds
                            // as the KV form.
                            callaza_l_sFileContent = callaza_l_sFileContent.Replace(@" xmlns=""https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2017.xsd""", @"");
                        }
                        else
                        {
                            if (callaza_i_iDatumOd >= 20160401)
                            {
                                callaza_l_sFileContent = callaza_l_sFileContent.Replace(@" xmlns=""https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2016.xsd""", @"");
                            }
                            else
                            {
                                callaza_l_sFileContent = callaza_l_sFileContent.Replace(@" xmlns=""https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2014.xsd""", @"");
                            }
                        }
                        // The XML declaration line is removed before the text goes into the SQL
                        // template.
                        callaza_l_sFileContent = callaza_l_sFileContent.Replace(@"<?xml version=""1.0"" encoding=""utf-8""?>", @"");
                        callaza_l_sFileContent = callaza_l_sFileContent.Replace(@"""", @"""");
                        // Single quotes are doubled for the SQL string literal. For example, a'b
                        // becomes a''b.
                        string callaza_l_sSelectExec = callaza_i_sInsertIntoXMLTable.Replace("callaza_FileXMLContent", callaza_l_sFileContent.Replace("'", "''"));
                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSelectExec);
                        #endregion
                    }
                    //Dodatocne KV
                    if (callaza_l_bParam)
                    {
                        //Dodatocne KV
                        base.CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = true;
                        // Background mode restores the buttons. The XML button follows the
                        // rounding flag, as it does at load, and a completion message is shown.
                        base.CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = true;
                        base.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        base.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");

                    }

                }
            }
            catch (Exception callaza_a_exc)
            {
                // Any exception marks the run as failed. In background mode, a message containing
                // "Invalid Form" is passed to CALLAZA_m_FormNull instead of being shown.
                callaza_i_bReturn = false;
                if (callaza_a_exc.Message.IndexOf("Invalid Form") >= 0 && callaza_l_bParam)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(base.CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + callaza_a_exc.Message);
                }
            }
            finally
            {
                // Clears the background flag and the status bar whether the run succeeded or not.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Opens the KV form matching callaza_i_iDatumOd, using the same thresholds as the
        /// CALLAZA_BFKV handler.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                if (callaza_i_iDatumOd >= 20170101) { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false); }
                else if (callaza_i_iDatumOd >= 20160401) { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false); }
                else { CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false); }
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_a_exc.Message);
            }


        }

        /// <summary>
        /// Generates FDF output from this form with the live CALLAZA_ESAB template name. The status
        /// bar is cleared even when generation throws.
        /// </summary>
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                callaza_l_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + callaza_a_exc.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Prints the document list for the loaded date range, captured template, currency flag and
        /// period items, passing the literals "SK" and "EUR".
        /// </summary>
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamDokladov callaza_l_TlacClass = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_l_TlacClass.CALLAZA_p_TemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_TlacClass.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_TlacClass.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_TlacClass.CALLAZA_p_StatSablony = "SK";
                callaza_l_TlacClass.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_TlacClass.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka; 
                // On pane 1 or 2, CALLAZA_OZDTV1 = "2" sets Akcia2 to a space and Akcia3 to "E".
                // Otherwise the print class keeps its own values.
                if (CALLAZA_p_SboForm.PaneLevel == 1 || CALLAZA_p_SboForm.PaneLevel == 2)
                {
                    //DPH za obdobie
                    if (base.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                    {
                        callaza_l_TlacClass.CALLAZA_p_Akcia2 = " ";
                        callaza_l_TlacClass.CALLAZA_p_Akcia3 = "E";
                    }
                }
                callaza_l_TlacClass.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM , CALLAZA_p_ZdanObdobie , CALLAZA_p_Mesiac ,CALLAZA_p_Kvartal,CALLAZA_p_Rok,"EUR",""); 
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_a_exc.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Same setup as the document list, but for recalculated documents and without the currency
        /// flag parameter.
        /// </summary>
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_TlacClass = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_TlacClass.CALLAZA_p_TemplateDPH = base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_TlacClass.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_TlacClass.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_TlacClass.CALLAZA_p_StatSablony = "SK";
                callaza_l_TlacClass.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_TlacClass.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka; 
                if (CALLAZA_p_SboForm.PaneLevel == 1 || CALLAZA_p_SboForm.PaneLevel == 2)
                {
                    //DPH za obdobie
                    if (base.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                    {
                        callaza_l_TlacClass.CALLAZA_p_Akcia2 = " ";
                        callaza_l_TlacClass.CALLAZA_p_Akcia3 = "E";
                    }
                }
                callaza_l_TlacClass.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR", ""); 
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_a_exc.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
       
        #region Potvrdenie
        /// <summary>
        /// The confirmation template name is the captured template plus "_Potvrdenie". For example,
        /// template T gives T_Potvrdenie.
        /// </summary>
        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                CALLAZA_Vykazy callaza_l_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                callaza_l_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + callaza_a_exc.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        /// <summary>
        /// Both target items are cleared first. CALLAZA_EICO takes CALLAZA_EIC when it is
        /// non-empty, and CALLAZA_ERC otherwise.
        /// </summary>
        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {//udaj1
                base.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                base.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + base.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                //udaj3
                base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                if (!base.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = base.CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + callaza_a_exc.Message);
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds the snapshot of earlier values from the current converted values of all
        /// CALLAZA_EK items. It is called at load and after each recalculation.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                callaza_i_dtValuesItemsOld.Clear();

                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                DataRow Row;
                foreach (CALLAZA_Item callaza_l_itItem in base.CALLAZA_p_Items)
                {
                    if (callaza_l_itItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        Row = callaza_i_dtValuesItemsOld.NewRow();
                        Row["ItemUID"] = callaza_l_itItem.CALLAZA_p_SboItem.UniqueID;
                        // A sign item holding "-" stores -1, and any other text stores 1. The -1
                        // form is what the validate handler turns back into "-".
                        if (callaza_l_itItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            Row["Value"] = (callaza_l_itItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1);
                        }
                        else
                        {
                            Row["Value"] = callaza_l_itItem.CALLAZA_p_ValueConverted;
                        }
                        callaza_i_dtValuesItemsOld.Rows.Add(Row);
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + callaza_a_exc.Message);
            }
        }

        
        /// <summary>
        /// Recalculates dependent items in rounds. Each round evaluates the rules whose ItemIN
        /// matches a changed item and runs the filled formula as SQL. Items whose value changed
        /// feed the next round. When a round changes nothing, rules with an empty ItemIN run once.
        /// The form stays frozen throughout and is unfrozen on failure.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList callaza_l_alItemsIN = new ArrayList();
            ArrayList callaza_l_alItemsOUT = new ArrayList();
            string callaza_l_sItemOUT = "";
            string callaza_l_sVzorec = string.Empty;
            string callaza_l_sItemINold = string.Empty;
            string callaza_l_sItemINZold = string.Empty;
            string callaza_l_sItemOUTold = string.Empty;
            double callaza_l_sValue;
            bool callaza_l_bReturn = false;
            bool callaza_l_bFrozen = false;

            try
            {
                // The rule table is fetched only if load did not manage to.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // With no rules, nothing is recalculated, but the snapshot is still refreshed
                // below.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
                    base.CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    // The edited item seeds the first round. The loop ends when a round produces
                    // no changes or after the round that handled the empty input.
                    callaza_l_alItemsIN.Add(callaza_a_sItemUID);
                    while (callaza_l_alItemsIN.Count > 0 && !callaza_l_bReturn)
                    {
                        callaza_l_alItemsOUT.Clear();

                        foreach (object callaza_l_objItemIN in callaza_l_alItemsIN)
                        {
                            // The empty input stands for rules without an ItemIN. Seeing it marks
                            // this round as the last.
                            if (callaza_l_objItemIN.ToString().Equals(string.Empty))
                            {
                                callaza_l_bReturn = true;
                            }

                            // Rules for this input are applied in IDRiadku order. Rows with an
                            // empty Vzorec are skipped.
                            foreach (DataRow callaza_l_rTab in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_objItemIN.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemOUT = callaza_l_rTab["ItemOUT"].ToString();
                                if (!callaza_l_rTab["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sItemINold = string.Empty;
                                    callaza_l_sItemOUTold = string.Empty;
                                    callaza_l_sItemINZold = string.Empty;
                                    if (!callaza_l_objItemIN.ToString().Equals(string.Empty))
                                    {
                                        // The input's and output's earlier values come from the
                                        // snapshot. A UID missing from the snapshot throws, and
                                        // the catch rethrows it.
                                        callaza_l_sItemINold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_objItemIN.ToString() + "'")[0]["Value"].ToString();
                                    }
                                    callaza_l_sItemOUTold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUT + "'")[0]["Value"].ToString();
                                    callaza_l_sVzorec = callaza_l_rTab["Vzorec"].ToString();
                                    if (!callaza_l_objItemIN.ToString().Equals(string.Empty))
                                    {
                                        // Longer placeholders are replaced before shorter ones
                                        // that share a prefix: ItemINZold, ItemINold, ItemINZ,
                                        // ItemIN, then ItemOUTold, ItemOUT. Otherwise ItemIN would
                                        // swallow the start of ItemINold.
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            callaza_l_sItemINZold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_objItemIN.ToString() + (callaza_l_objItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", callaza_l_sItemINZold);
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", callaza_l_sItemINold);
                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", base.CALLAZA_p_Items[callaza_l_objItemIN.ToString() + (callaza_l_objItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", base.CALLAZA_p_Items[callaza_l_objItemIN.ToString()].CALLAZA_p_ValueConverted);
                                    }
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", callaza_l_sItemOUTold);
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", base.CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted);
                                    // Up to nine extra item UIDs per rule are substituted. A UID
                                    // followed by Z is replaced first by its sign item's value
                                    // with "1" appended, so "-" becomes "-1" and "+" becomes "+1",
                                    // before the bare UID is replaced by its amount.
                                    for (int callaza_l_iSubst = 1; callaza_l_iSubst <= 9; callaza_l_iSubst++)
                                    {
                                        if (!callaza_l_rTab["Subst" + callaza_l_iSubst.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (callaza_l_sVzorec.IndexOf(callaza_l_rTab["Subst" + callaza_l_iSubst.ToString()].ToString() + "Z") > -1)
                                            {
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_rTab["Subst" + callaza_l_iSubst.ToString()].ToString() + "Z", base.CALLAZA_p_Items[callaza_l_rTab["Subst" + callaza_l_iSubst.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
                                            }
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_rTab["Subst" + callaza_l_iSubst.ToString()].ToString(), base.CALLAZA_p_Items[callaza_l_rTab["Subst" + callaza_l_iSubst.ToString()].ToString()].CALLAZA_p_ValueConverted);
                                        }
                                    }
                                    // The filled formula runs as an SQL query. Row 0 is read for
                                    // the columns OutValue, Message and Znamienko.
                                    DataTable callaza_l_dtValue = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);
                                    double callaza_l_sValueold = double.Parse(base.CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted);
                                    // With no result row, the new value equals the old one, so the
                                    // output is neither updated nor queued.
                                    callaza_l_sValue = callaza_l_dtValue.Rows.Count > 0 ? double.Parse(callaza_l_dtValue.Rows[0]["OutValue"].ToString()) : callaza_l_sValueold;

                                    //Dodanocne KV I.
                                    string sDoBunky783Znamienko = string.Empty; ;
                                    if (callaza_l_dtValue.Rows.Count > 0)
                                    {
                                        if (!callaza_l_dtValue.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtValue.Rows[0]["Message"].ToString());

                                        // A non-empty Message is shown, then the output item takes
                                        // OutValue. A non-empty Znamienko replaces the output's
                                        // sign item, and the previous sign is kept for the
                                        // comparison below.
                                        base.CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = callaza_l_dtValue.Rows[0]["OutValue"].ToString();
                                        
                                        if (!callaza_l_dtValue.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            sDoBunky783Znamienko = base.CALLAZA_p_Items[callaza_l_sItemOUT + "Z"].CALLAZA_p_ValueConverted;
                                            base.CALLAZA_p_Items[callaza_l_sItemOUT + "Z"].CALLAZA_p_ValueConverted = callaza_l_dtValue.Rows[0]["Znamienko"].ToString();
                                        }
                                    }
                                    // A changed amount queues the output. With an unchanged
                                    // amount, a changed sign queues the output's sign item
                                    // instead.
                                    if (callaza_l_sValueold != callaza_l_sValue)
                                    {
                                        callaza_l_alItemsOUT.Add(callaza_l_sItemOUT);
                                    }
                                    //Dodatocne KV - zmena znamienka DOHODENE 1.4.2016
                                    //Ak doslo pri prepocte k zmene hodnooty 783_28
                                    else if (callaza_l_dtValue.Rows.Count > 0 && !callaza_l_dtValue.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && sDoBunky783Znamienko != base.CALLAZA_p_Items[callaza_l_sItemOUT + "Z"].CALLAZA_p_ValueConverted)
                                    {
                                        callaza_l_alItemsOUT.Add(callaza_l_sItemOUT + "Z");
                                    }
                                }

                            }
                        }

                        // This round's changed items become the next round's inputs. If none
                        // changed and rules with an empty ItemIN exist, the empty input is queued
                        // for one final round.
                        callaza_l_alItemsIN.Clear();
                        callaza_l_alItemsIN = (ArrayList)callaza_l_alItemsOUT.Clone();
                        if (callaza_l_alItemsIN.Count == 0 && !callaza_l_bReturn && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            callaza_l_alItemsIN.Add("");
                        }

                    }

                    // The form is unfrozen and redrawn once, after all rounds, so the user sees
                    // only the final values.
                    base.CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    base.CALLAZA_p_SboForm.Update();
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // The snapshot is refreshed so the next edit's "old" placeholders use these
                // results.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception callaza_a_exc)
            {
                if (callaza_l_bFrozen) { base.CALLAZA_p_SboForm.Freeze(false); }
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_a_exc.Message);
            }
        }

        /// <summary>
        /// Splits each amount CALLAZA_EK01 to CALLAZA_EK38 into CALLAZA_E..1 and CALLAZA_E..2, with
        /// the helper's text for i forming the UID suffix. Where a sign item exists, the sign is
        /// moved into it. For example, parts "-1234" and "567" with precision 2 give sign "-",
        /// "1234" and "56".
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3()
        {
            string callaza_l_sCelyRozsah;
            string callaza_l_sZaciatokRozsahu;
            try
            {
                string callaza_l_sText;
                string callaza_l_sZnacka = "";
                for (int i = 1; i <= 38; i++)
                {
                    callaza_l_sText = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2);
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(base.CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sText].CALLAZA_p_ValueConverted, out callaza_l_sCelyRozsah, out callaza_l_sZaciatokRozsahu);
                    callaza_l_sZnacka = "";
                    // The sign item is "-" when the whole part has a minus, "+" for any other
                    // non-zero amount, and empty when both parts are "0". The sign is then removed
                    // from the whole part.
                    if (base.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_l_sText + "Z"))
                    {
                        if (callaza_l_sCelyRozsah.IndexOf("-") > -1) { callaza_l_sZnacka = "-"; }
                        else if ((callaza_l_sCelyRozsah != "0" || callaza_l_sZaciatokRozsahu != "0")) { callaza_l_sZnacka = "+"; }

                        base.CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sText + "Z"].CALLAZA_p_ValueConverted = callaza_l_sZnacka;
                        if (callaza_l_sZnacka != "")
                        {
                            callaza_l_sCelyRozsah = callaza_l_sCelyRozsah.Replace(callaza_l_sZnacka, "");
                        }
                    }

                    // An empty whole part, or a lone minus, gets "0" appended, so "-" becomes
                    // "-0".
                    callaza_l_sCelyRozsah = (callaza_l_sCelyRozsah == "" || callaza_l_sCelyRozsah == "-") ? callaza_l_sCelyRozsah + "0" : callaza_l_sCelyRozsah;
                    // Zero in both parts blanks both target items rather than writing zeros.
                    if (callaza_l_sCelyRozsah != "0" || callaza_l_sZaciatokRozsahu != "0")
                    {
                        base.CALLAZA_p_Items["CALLAZA_E" + callaza_l_sText + "1"].CALLAZA_p_ValueConverted = callaza_l_sCelyRozsah;
                        // The fraction is cut to callaza_i_iTotalsAccuracy characters. With
                        // precision 2, "5" stays "5" and "567" becomes "56".
                        base.CALLAZA_p_Items["CALLAZA_E" + callaza_l_sText + "2"].CALLAZA_p_ValueConverted = callaza_l_sZaciatokRozsahu.Substring(0, callaza_l_sZaciatokRozsahu.Length < callaza_i_iTotalsAccuracy ? callaza_l_sZaciatokRozsahu.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        base.CALLAZA_p_Items["CALLAZA_E" + callaza_l_sText + "1"].CALLAZA_p_ValueConverted = "";
                        base.CALLAZA_p_Items["CALLAZA_E" + callaza_l_sText + "2"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + callaza_a_exc.Message);
            }
        }


        #region Potvrdenie
        /// <summary>
        /// Handles only rows 28 to 34 and writes one combined item per row, with no sign handling.
        /// For example, "1234" and "567" with precision 2 give "1234,56".
        /// </summary>
        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string callaza_l_sCelyRozsah;
            string callaza_l_sZaciatokRozsahu;
            try
            {
                string callaza_l_sText;
                for (int i_x = 28; i_x <= 34; i_x++)
                {
                    callaza_l_sText = i_x.ToString();
                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(base.CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sText].CALLAZA_p_ValueConverted, out callaza_l_sCelyRozsah, out callaza_l_sZaciatokRozsahu);
                    callaza_l_sCelyRozsah = (callaza_l_sCelyRozsah == "" || callaza_l_sCelyRozsah == "-") ? callaza_l_sCelyRozsah + "0" : callaza_l_sCelyRozsah;
                    if (callaza_l_sCelyRozsah != "0" || callaza_l_sZaciatokRozsahu != "0")
                    {
                        base.CALLAZA_p_Items["CALLAZA_E" + callaza_l_sText + "1"].CALLAZA_p_ValueConverted = callaza_l_sCelyRozsah + "," + callaza_l_sZaciatokRozsahu.Substring(0, callaza_l_sZaciatokRozsahu.Length < callaza_i_iTotalsAccuracy ? callaza_l_sZaciatokRozsahu.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        base.CALLAZA_p_Items["CALLAZA_E" + callaza_l_sText + "1"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + callaza_a_exc.Message);
            }
        }
        #endregion

        #region SAVE XML
        /// <summary>
        /// Starts the XML save on a new STA thread and returns at once. Errors from the thread are
        /// shown by the thread itself.
        /// </summary>
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                Thread callaza_l_thread = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_l_thread.SetApartmentState(ApartmentState.STA);
                callaza_l_thread.Start();
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_a_exc.Message);
            }
        }

        /// <summary>
        /// Sets the shared thread flag so the form cannot close mid-save, composes the date and
        /// quarter items the template reads, then generates XML. The flag is cleared in finally.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThread = true;

                #region Datum vzniku ... Datum zanikania

                #region Datum vzniku
                // Builds "D.M.Y" from three items. An empty day leaves a leading dot and an empty
                // year leaves a trailing dot; either one clears the target item. An empty middle
                // part alone is kept.
                string callaza_l_sDatum =
                    base.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value + '.' +
                    base.CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value + '.' +
                    base.CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;
                if (callaza_l_sDatum.IndexOf(".") == 0 || callaza_l_sDatum.LastIndexOf(".") == (callaza_l_sDatum.Length - 1)) { callaza_l_sDatum = callaza_l_sDatum = ""; }
                base.CALLAZA_p_Items["CALLAZA_EDDDP"].CALLAZA_p_Value = callaza_l_sDatum;
                #endregion
                #region Datum zanikania

                callaza_l_sDatum =
                    base.CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value + '.' +
                    base.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value + '.' +
                    base.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
                if (callaza_l_sDatum.IndexOf(".") == 0 || callaza_l_sDatum.LastIndexOf(".") == (callaza_l_sDatum.Length - 1)) { callaza_l_sDatum = callaza_l_sDatum = ""; }
                base.CALLAZA_p_Items["CALLAZA_EDV"].CALLAZA_p_Value = callaza_l_sDatum;
                #endregion
                #endregion

                #region Daňové priznanie za

                switch (base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value)
                {
                    case "1":
                    case "2":
                    case "3":
                        base.CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(Convert.ToInt32(base.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value), 'I');
                        break;
                    case "4":
                        base.CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                }

                #endregion

                CALLAZA_Vykazy callaza_l_Vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_Vykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                // With an empty output type, the template name is just the CALLAZA_ESAB value.
                // Otherwise the type is appended after an underscore.
                callaza_l_Vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (callaza_i_sTypVystupu != "" ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", true, false);
            }
            catch (Exception callaza_a_exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_a_exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        #endregion

        #region Kontrola hodnot

        /// <summary>
        /// Returns false and shows the form message plus the item's mandatory message only when
        /// CALLAZA_OPD is empty. No other item is checked.
        /// </summary>
        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool callaza_l_bValue = true;
            try
            {
                #region akceptácia zákonného zástupcu
                if(base.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    callaza_l_bValue = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                    callaza_i_sErrMsg += base.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }

                #endregion
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_a_exc.Message);
            }

            return callaza_l_bValue;
        }

        #endregion
        //-------------------------------------------------------------------------
        //------------------------------Dodatocne KV-------------------------------
        //-------------------------------------------------------------------------
        #region Dodatocne KV
        private void CALLAZA_m_HandleODPR()
        {
            // The file edit and browse button are enabled only for option "3" of CALLAZA_ODPR.
            bool enable = false;

            if ((base.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3"))
            {
                enable = true;
            }
            else
            {
                enable = false;
            }

            base.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", enable);
            base.CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", enable);

        }

        /// <summary>
        /// Starts the file dialog on a new STA thread and returns at once.
        /// </summary>
        private void CALLAZA_m_SetFile()
        {
            try
            {
                Thread callaza_l_thread = new Thread(CALLAZA_m_ThreadSetFile);
                callaza_l_thread.SetApartmentState(ApartmentState.STA);
                callaza_l_thread.Start();
            }
            catch (Exception callaza_a_exc)
            {
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + callaza_a_exc.Message);
            }
        }

        /// <summary>
        /// Chooses the dialog's starting folder, stores the chosen path in callaza_i_sFile and
        /// copies it into CALLAZA_EFRKV. The shared thread flag is held meanwhile.
        /// </summary>
        private void CALLAZA_m_ThreadSetFile()
        {
            string callaza_l_sOutDir = string.Empty;
            try
            {
                callaza_i_bThread = true;
                //Overenie ci output adresar existuje
                callaza_l_sOutDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // An empty output directory falls back to the reports directory captured at load.
                // An existing one is used directly.
                if (callaza_l_sOutDir.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutDir))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    // A configured output directory that does not exist shows a message with
                    // %par1% replaced by that path. No dialog opens, and the previous file path is
                    // written back unchanged.
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutDir), 1, "", "", "");
                }

                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFRKV", callaza_i_sFile);

            }
            catch (Exception callaza_a_exc)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + callaza_a_exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
