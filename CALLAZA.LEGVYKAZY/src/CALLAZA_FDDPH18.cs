/*
 * Runs an SAP Business One add-on form that takes its settings and computed figures from a parent
 * CALLAZA_FDPDPH form. The user edits CALLAZA_EK items and the edits are recalculated through
 * chained rules, and the form produces FDF, XML and document-list outputs. On load it copies state
 * from the parent, fills placeholder tokens in SQL templates read from the form's SQL source file,
 * and records every CALLAZA_EK value in an old-values table that recalculation treats as the
 * previous state. Buttons start printing, XML export or KV generation, and some of this work runs
 * on separate STA threads. While callaza_i_bThread is set, the form refuses to close. Closing runs
 * the CM query with action 3.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;
using System.IO;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.LEGVYKAZY;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
    public class CALLAZA_FDDPH18 : CALLAZA_Form
    {
        #region PRIVATE VARIABLES
        
        /// <summary>
        /// Add-on object passed to the constructor. The AddOn and Bussiness properties read through
        /// it, so it must be set before any query template is loaded.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Parent form. It is set only when the parent object's runtime type name matches
        /// CALLAZA_FDPDPH exactly, and otherwise stays null. CALLAZA_m_LoadForm reads parent values
        /// from it at its start, so this form relies on being opened from that parent.
        /// </summary>
        private CALLAZA_FDPDPH callaza_i_clsFDPDPH;

        /// <summary>
        /// Template name copied from CALLAZA_ESAB at load. It is the parameter of the Ptab
        /// procedure, replaces callaza_Sablona in the CM query, is passed to both list printers,
        /// and is the prefix of the Potvrdenie template name.
        /// </summary>
        private string callaza_i_sTemplateDPHNazovProc;
        /// <summary>
        /// Holds the last message text. On the SQL client path it is also the out parameter of
        /// CALLAZA_m_SQL_RunSP, where any non-empty value counts as a failed run.
        /// </summary>
        private string callaza_i_sErrMsg = string.Empty;

        //Sluzi pre prepocet KV na FO
        private string callaza_i_TemplateDphDir = "";
        /// <summary>
        /// Output directory handed to every report generator, taken from the add-on's
        /// ReportsDirectoryPath during load.
        /// </summary>
        private string callaza_i_OutputFdfDir = "";
        /// <summary>
        /// Suffix for the XML export. When it is non-empty it is appended to the template name
        /// after an underscore and set as the encoding, and when it is empty the template name is
        /// used alone.
        /// </summary>
        private string callaza_i_sTypVystupu = "";

        /// <summary>
        /// Number of fractional characters kept when level 3 items are filled. It is 2 when
        /// rounding is on, and otherwise the value of the TotalsAccuracy admin setting.
        /// </summary>
        private int callaza_i_iTotalsAccuracy; //Zaokruhlovat dopredu na .00
        /// <summary>
        /// Form number taken from the parent. It replaces callaza_FormNumber in the query and
        /// insert templates and is sent as the third parameter of the KV procedure.
        /// </summary>
        private int callaza_i_iFormNumber;

        /// <summary>
        /// Time mark taken from the parent. It replaces callaza_Znacka in the CM, KV and insert
        /// templates and is passed to the list printers and the KV procedure.
        /// </summary>
        private string callaza_i_sCasovaZnacka = "";
        /// <summary>
        /// Currency of the template. Comparing it with the add-on's local currency selects the DPH
        /// or DPHCM variant of the procedures and the insert template number 3 or 4.
        /// </summary>
        private string callaza_i_sMenaSablony = "";
        /// <summary>
        /// Country of the template, copied from the parent and exposed through
        /// CALLAZA_p_StatSablony.
        /// </summary>
        private string callaza_i_sStatSablony = "";

        /// <summary>
        /// Database name copied from the parent. When callaza_i_bSkupinovaDPH is set, it replaces
        /// the database tokens in the KV check query and in the second close query.
        /// </summary>
        private string callaza_i_sDatabazaSKUP = "";

        /// <summary>
        /// Set while CALLAZA_m_ThreadSaveToXML or CALLAZA_m_ThreadSetFile runs and cleared in their
        /// finally blocks. FORM_CLOSE before-action cancels the close while it is true.
        /// </summary>
        private bool callaza_i_bThread = false;//Vlakno

        /// <summary>
        /// Starting folder for the file dialog, used when CALLAZA_m_GetOutputDir returns an empty
        /// path.
        /// </summary>
        private string callaza_i_sInputDir = "";
        /// <summary>
        /// Path of the XML file for CALLAZA_ODPR option 3, set by the file dialog thread or by
        /// validating CALLAZA_EFRKV. While it is empty, option 3 blocks the KV button with a
        /// message.
        /// </summary>
        private string callaza_i_sFile = "";

        /// <summary>
        /// Copied from the parent. It sets TotalsAccuracy, enables CALLAZA_BXML after a background
        /// KV run, and is sent to procedures as "Y" or "N".
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;
        /// <summary>
        /// Mirrors CALLAZA_HSKDPH == "Y" after load. It adds a check query against the second
        /// database before KV generation, sends the company database name as a procedure parameter,
        /// and adds a second close query.
        /// </summary>
        private bool callaza_i_bSkupinovaDPH;

        /// <summary>
        /// Start and end of the period in the parent's format. Both go to the list printers, and
        /// the start is also converted into callaza_i_iDatumOd.
        /// </summary>
        private string callaza_i_sDatumOd = "";
        private string callaza_i_sDatumDo = "";
        /// <summary>
        /// Two characters taken from a pressed CALLAZA_BK button's UID. CALLAZA_FZDDPH reads them
        /// through CALLAZA_p_Riadok after it is opened with this form as parent.
        /// </summary>
        private string callaza_i_sRiadok = "";
        /// <summary>
        /// "Y" when the parent's PrepocetCM flag is on and "N" otherwise. It is sent to the KV
        /// procedure and to the document-list printer.
        /// </summary>
        private string callaza_i_sPrepocetCM = "";
        private string callaza_i_sZdanObdob = "";

        /// <summary>
        /// Table with ItemUID and Value columns holding each CALLAZA_EK item's value from the last
        /// snapshot. Sign items ending in Z store -1 or 1 instead of their text.
        /// </summary>
        private DataTable callaza_i_dtValuesItemsOld;
        /// <summary>
        /// Set only when the Ptab procedure succeeds. After a failed load the procedure is tried
        /// again on the next recalculation.
        /// </summary>
        private bool callaza_i_bValuesPtab = false;
        /// <summary>
        /// Rule rows used by CALLAZA_m_PrepocetHodnot. Each row names ItemIN, ItemOUT, a Vzorec SQL
        /// text, IDRiadku ordering and Subst1 to Subst9 tokens.
        /// </summary>
        private DataTable callaza_i_dtValuesPtab;

        /// <summary>
        /// Result of the last KV run. It becomes false on a failed check query, a blocked
        /// calculation, a procedure error or an exception, and the non-background path opens a KV
        /// form only while it is true.
        /// </summary>
        private bool callaza_i_bReturn = true;
        /// <summary>
        /// True when the current KV run uses action 10 and imports callaza_i_sFile into the
        /// database.
        /// </summary>
        private bool callaza_i_bDodatocnyKV;
        /// <summary>
        /// Read from CALLAZA_HGKV when the KV button is pressed. CALLAZA_m_GetValuesDphKV always
        /// resets it in finally.
        /// </summary>
        private bool callaza_i_bGenerovatVPozadi;

        /// <summary>
        /// Read afresh from the SQLClient module parameter on every KV run. It chooses between the
        /// two stored-procedure runners.
        /// </summary>
        private bool callaza_i_bSQLClient;

        /// <summary>
        /// SQL templates number 1 and 2 from the form's SQL source file. The first has its tokens
        /// filled in stages across the constructor, load and close, and the second is copied and
        /// filled on each run, so the stored template keeps its tokens.
        /// </summary>
        private string callaza_i_sSelectExecDPHCM = "";
        private string callaza_i_sSelectExecSPDPHKV = "";
        /// <summary>
        /// Insert template number 3 or 4, chosen by currency at load with the time mark and form
        /// number already filled. callaza_FileXMLContent is replaced per run on a copy.
        /// </summary>
        private string callaza_i_sInsertIntoXMLTable = "";

        /// <summary>
        /// Start date converted by CALLAZA_m_ConvertDateSapToSql and parsed as an integer.
        /// Comparing it with the two numeric thresholds selects the KV form and the namespace text
        /// to strip.
        /// </summary>
        private int callaza_i_iDatumOd;

        #endregion
        //=====================================================================================================================================================

        #region CONSTRUCTOR

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="callaza_a_clsAddOn"> CALLAZA AddOn Class</param>
        /// <param name="callaza_a_sFormName"> Meno Formulara</param>
        /// <param name="callaza_a_ParentObject"> Parent objekt</param>
        public CALLAZA_FDDPH18(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) 
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Must be stored before the setup calls, because CALLAZA_m_SettingFormSelects reaches
            // the business object and prefix through CALLAZA_p_AddOn.
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            
            // Parent linking runs in the constructor, before the form load event, so
            // CALLAZA_m_LoadForm can read from the parent.
            CALLAZA_m_SettingParentForms();
            CALLAZA_m_SettingFormSelects();
        }

        /// <summary>
        /// Propojenie parent formulara
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            // With no parent object, callaza_i_clsFDPDPH stays null.
            if (CALLAZA_p_ParentObject != null)
            {
                string callaza_l_sParentFullName = CALLAZA_p_ParentObject.GetType().FullName;
                
                // Comparison is by full type name, so an object of a type derived from
                // CALLAZA_FDPDPH has a different name and is not linked.
                if (callaza_l_sParentFullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Only PrefixNamespaceAddOnCode is replaced here. The time mark, form number,
            // procedure name and template are filled in CALLAZA_m_LoadForm, and the database and
            // action tokens at close.
            callaza_i_sSelectExecDPHCM    = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM    = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            // Kept with all its tokens. CALLAZA_m_GetValuesDphKV fills a local copy on each run,
            // so this template can be reused.
            callaza_i_sSelectExecSPDPHKV  = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }
        #endregion
        //=====================================================================================================================================================

        #region PUBLIC PROPERTIES

        /// <summary>
        /// AddOn Class
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Bussiness Class
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Every query and procedure call in this form goes through this business object of the
            // add-on.
            get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
        }    

        /// <summary>
        /// FDPDPH Class
        /// </summary>
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            // Null when the form was opened without a CALLAZA_FDPDPH parent.
            get { return callaza_i_clsFDPDPH; }
        }

                /// <summary>
        /// Datum OD
        /// </summary>
        public string CALLAZA_p_DatumOd
        {
            get { return callaza_i_sDatumOd; }
        }

        /// <summary>
        /// Datum DO
        /// </summary>
        public string CALLAZA_p_DatumDo
        {
            get { return callaza_i_sDatumDo; }
        }

        /// <summary>
        /// Riadok pre ZDD, kde k nemu pristupujem
        /// </summary>
        public string CALLAZA_p_Riadok
        {
            // Example: pressing CALLAZA_BK05 gives "05". Pressing any other item whose UID has at
            // least 10 characters clears the value to empty.
            get { return callaza_i_sRiadok; }
        }

        /// <summary>
        /// Prepocet CM
        /// </summary>
        public string CALLAZA_p_PrepocetCM
        {
            get { return callaza_i_sPrepocetCM; }
        }

        /// <summary>
        /// ZdanObdobie
        /// </summary>
        public string CALLAZA_p_ZdanObdobie
        {
            get { return callaza_i_sZdanObdob; }
        }


        /// <summary>
        /// Mesiac
        /// </summary>
        public string CALLAZA_p_Mesiac
        {
            // These three return converted values of the period items and are passed to both list
            // printers.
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
        /// Nazov Firmy
        /// </summary>
        public string CALLAZA_p_NazovFirmy
        {
            // Raw value, not converted, as also used by the address property below.
            get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
        }

        /// <summary>
        /// Adresa sidla podnikania
        /// </summary>
        public string CALLAZA_p_Adresa
        {
            // Joins street, number, postal code and town. Values "A", "B", "C" and "D" give "A B,
            // C D". Empty items still leave their spaces and the comma.
            get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + 
                         CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + 
                         " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + 
                         CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
        }
      
        /// <summary>
        /// Znacka generovani
        /// </summary>
        public string CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }

        /// <summary>
        /// Cislo FormNumber
        /// </summary>
        public int CALLAZA_p_FormNumber
        {
            get { return callaza_i_iFormNumber; }
        }
	
        /// <summary>
        /// Mena sablony
        /// </summary>
        public string CALLAZA_p_MenaSablony
        {
            get { return callaza_i_sMenaSablony; }
        }

        /// <summary>
        /// Sablona DPH
        /// </summary>
        public string CALLAZA_p_TemplateDPH
        {
            // Reads the item directly, so it reflects the parent's template copied in during load.
            get { return CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value; }
        }
        
        /// <summary>
        /// Stat pre ktoru je sablona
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
            get { return callaza_i_bZaokruhlovanie; }
        }
     
        /// <summary>
        /// Skupinova DPH
        /// </summary>
        public bool CALLAZA_p_SkupinovaDPH
        {
            get { return callaza_i_bSkupinovaDPH; }
        }
        
        /// <summary>
        /// Databaza pre SKUP
        /// </summary>
        public string CALLAZA_p_DatabazaSKUP
        {
            get { return callaza_i_sDatabazaSKUP; }
        }

        /// <summary>
        /// Dodatocne KV
        /// </summary>
        public bool CALLAZA_p_DodatocnyKV
        {
            get { return callaza_i_bDodatocnyKV; }
        }
        #endregion
        //=====================================================================================================================================================

        #region PROTECTED METHODS

        protected override void CALLAZA_m_FormLoadEvent()
		{
			// Items are filled from the parent before the base load handler runs.
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The first run puts the company database into token 1, and into token 2 only when
            // callaza_i_bSkupinovaDPH is set (otherwise token 2 is empty). The second run, made
            // only when callaza_i_bSkupinovaDPH is set, puts the SKUP database into both tokens.
            // Both replacements start from the same template and use action 3.
            string callaza_l_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
            callaza_l_sSelectExecDPHCM = callaza_l_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH == true ? CALLAZA_p_SboCompany.CompanyDB : "");
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));

            if (callaza_i_bSkupinovaDPH == true)
            {
                callaza_l_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                callaza_l_sSelectExecDPHCM = callaza_l_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));
            }

            // The base close handler runs after both queries.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // These two buttons switch the form's pane level between 1 and 2.
                switch (pVal.ItemUID)
                {
                    // Pre btn na zvacsi/zmensi
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    default:
                        break;
                }

                // The length check keeps Substring(0, 10) from throwing on short UIDs.
                if (pVal.ItemUID.Length >= 10)
                {
                    if (pVal.ItemUID.Substring(0, 10) == ("CALLAZA_BK"))
                    {
                        // Needs at least 12 characters. A shorter UID starting with CALLAZA_BK
                        // throws, and the catch below reports it in a message box.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        // The form opens with this form as its parent, so it can read
                        // CALLAZA_p_Riadok and the period properties.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);                        
                    }
                    else
                    {
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown, not rethrown. Because of the finally block, the base handler
                // always runs and sets BubbleEvent.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // After-action dispatch on the pressed item's UID. Each case calls a helper in this
            // form.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // Printing and XML export both require a non-empty CALLAZA_OPD value.
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        // Level 3 items are filled from the CALLAZA_EK values before the FDF is
                        // generated from this form.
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
                    // CALLAZA_EULC and CALLAZA_EICO are set first, then rows 28 to 34 are filled,
                    // then the confirmation template is printed.
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    CALLAZA_m_PrintPotvrdenie();
                    break;
                case "CALLAZA_BXML":
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        CALLAZA_m_SaveToXML();
                    }
                    break;
                case "CALLAZA_BFKV":
                    {
                        int iRet = 1;
                        // Option 3 needs a file. Without one the KV run is skipped and a localized
                        // message is shown.
                        if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile == "")
                        {
                            iRet = 0;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                        }

                        if (iRet == 1)
                        {
                            // "Y" runs the KV procedure on a separate thread. That path returns at
                            // once and opens no KV form here.
                            callaza_i_bGenerovatVPozadi = CALLAZA_p_Items["CALLAZA_HGKV"].CALLAZA_p_Value == "Y";

                            if ( callaza_i_bGenerovatVPozadi )
                            {
                                CALLAZA_m_GetValuesDphKV0();
                            }
                            else
                            {
                                // A synchronous run. callaza_i_bReturn, set inside it, decides
                                // whether a KV form opens.
                                CALLAZA_m_GetValuesDphKV();

                                if ( callaza_i_bReturn )
                                {
                                    // Same start-date thresholds as CALLAZA_m_OpenForm. The higher
                                    // threshold is checked first, so a date at or above it never
                                    // falls through to the middle form.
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
                    }
                    break;
                case "CALLAZA_BOKV":
                    CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_ODPR":
                // All three option buttons recompute which file items are enabled.
                case "CALLAZA_ODPO":
                case "CALLAZA_ODPD":
                    CALLAZA_m_HandleODPR();
                    break;
                case "CALLAZA_BFRKV":
                    // The file dialog runs on its own STA thread.
                    CALLAZA_m_SetFile();
                    break;
                default:
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is marked as changed, whether or not its value differs.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // Changed CALLAZA_EK items are either sign items or values. Other changed items only
            // matter for CALLAZA_EFRKV.
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged)
            {
                // An item whose UID ends in Z accepts only "+" or "-". Any other entry is replaced
                // from the snapshot: a stored -1 restores "-", and anything else restores "+".
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1 &&
                    !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") &&
                    !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
                {
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted =
                        callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                    // Pretoze Event je volany aj pri SetItemValue
                    CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // A changed value item starts chained recalculation from its own UID. Valid
                    // sign changes also reach here.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            else if (pVal.ItemChanged)
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_EFRKV":
                        // A typed path counts the same as one picked through the dialog.
                        callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFRKV"].CALLAZA_p_Value;
                        break;
                }
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The close is cancelled while a background thread is running. Otherwise the base
            // handler decides.
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }

            // The base handler is called only when the close was not cancelled here.
            if (BubbleEvent)
            {
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion
        //=====================================================================================================================================================

        #region LOAD DATA
        
        /// <summary>
        /// Nosna procedura LoadForm
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Reads the parent without a null check. The null check further down covers only
                // the later block.
                callaza_i_iFormNumber    = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka  = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony   = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sStatSablony   = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                // The time mark and form number are filled now. callazaProcName and
                // callaza_Sablona follow below, and the database and action tokens at close.
                callaza_i_sSelectExecDPHCM   = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM   = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // Local-currency templates use insert template 3 and others use 4. The KV
                // procedure is selected the same way.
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

                // The hidden item is copied so callaza_i_bSkupinovaDPH follows the parent's
                // setting.
                CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                callaza_i_bSkupinovaDPH = CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y";
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;


                // The local currency selects the DPH_1 procedure. Any other currency selects
                // DPHCM_1 and hides CALLAZA_BZPD and CALLAZA_HSKDPH.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    
                    // With callaza_i_bSkupinovaDPH set, both document-list buttons are disabled.
                    if (callaza_i_bSkupinovaDPH)
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    }
                    else
                    {
                        // CALLAZA_HSKDPH is hidden only when no SKUP database is configured.
                        // CALLAZA_BZPD is enabled and shown in either case.
                        if (callaza_i_sDatabazaSKUP == "")
                        {
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                        }


                        CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                    }
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");

                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                }
                
                callaza_i_TemplateDphDir =  CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string callaza_l_sTotalsAccuracy = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sTotalsAccuracy);
                        // A non-numeric admin value makes int.Parse throw, which surfaces as a
                        // load error. The XML button stays disabled while rounding is off.
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sTotalsAccuracy);
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        // With rounding on, two fractional characters are kept. For example, "567"
                        // becomes "56".
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        // Without PrepocetCM, the recalculated document list cannot be printed.
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }
                    
                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // The converted date must parse as an integer, otherwise load fails.
                    callaza_i_iDatumOd = int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
                    
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // After this step the CM query still has the database and action tokens, which
                    // CALLAZA_m_FORM_CLOSE_BeforeActionFALSE fills on close.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    // Only the first row is used. Each column whose name matches an item UID
                    // writes its value into that item.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        DataRow callaza_l_dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (DataColumn callaza_l_dc in callaza_l_dr.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dc.ColumnName))
                            {
                                CALLAZA_p_Items[callaza_l_dc.ColumnName].CALLAZA_p_ValueConverted = callaza_l_dr[callaza_l_dc.ColumnName].ToString();
                            }
                        }
                    }
                }

                // A new table is built on each load, before the first snapshot is taken.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof (string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value",   typeof (string));

                // The snapshot holds values after the ResultDPH copy. The ResultDPH2 values
                // written below enter it only at the next snapshot after a recalculation.
                CALLAZA_m_NacitanieHodnot();

                if (!callaza_i_bValuesPtab)
                {
                    // The rules are preloaded so the first edit does not need to load them.
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && 
                    CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    DataRow callaza_l_dr = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                    // Rows[0] only leads back to the table, and the loop visits every row. A row
                    // with Kolonka "13" writes its Hodnota into CALLAZA_EK13 if that item exists.
                    foreach (DataRow callaza_l_dc in callaza_l_dr.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_l_dc["Kolonka"].ToString()))
                        
                        {
                            CALLAZA_p_Items["CALLAZA_EK" + callaza_l_dc["Kolonka"].ToString()].CALLAZA_p_ValueConverted = callaza_l_dc["Hodnota"].ToString();
                        }
                    }
                }

                //Cesta ak si vyber sam
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                
                // The enable state of the file items is set from the option selected at load.
                CALLAZA_m_HandleODPR();
            }
            catch (Exception ex)
            {
                // The message is rethrown with the form and method name as prefix. Other helpers
                // below follow the same pattern.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
        }

        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
	        {
                ArrayList callaza_l_alPar = new ArrayList();
                
                callaza_l_alPar.Add(callaza_a_sTemplateDPH);
                
                // The procedure name is "sp_" + prefix + add-on code + "_DPH_Ptab", with the
                // template name as its only parameter.
                CALLAZA_ResultSP callaza_l_sp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_alPar, false);
                
                if (!callaza_l_sp.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_sp.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab  = true;
                }
                else
                {
                    // On error the table and flag stay unchanged, so recalculation finds no rules
                    // and only refreshes the snapshot.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
	        }
	        catch (Exception ex)
	        {
		        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + ex.Message);
	        }
        }

        private void CALLAZA_m_GetValuesDphKV0()
        {
            try
            {
                // The thread runs CALLAZA_m_GetValuesDphKV. This method returns right away, and
                // the thread reports completion with its own message box.
                Thread callaza_l_threadFDDPHPrepocet = new Thread(new ThreadStart(CALLAZA_m_GetValuesDphKV));
                callaza_l_threadFDDPHPrepocet.SetApartmentState(ApartmentState.STA);
                callaza_l_threadFDDPHPrepocet.Start();
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + ex.Message);
            }
        }

        private void CALLAZA_m_GetValuesDphKV()
        {
            // The background flag is copied at entry because the finally block clears the field.
            // The local copy keeps button and error handling consistent for the whole run.
            bool callaza_l_bGVDKVThread = callaza_i_bGenerovatVPozadi;
            DataTable callaza_l_dt        = null;

            // Reset on every run so a previous file import does not carry over.
            callaza_i_bDodatocnyKV = false;

            try
            {
                string callaza_l_sSablona     = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // The action is "1" by default and "10" when option 3 has a file. The same value
                // goes to the check query and the procedure.
                string callaza_l_sAkcia       = "1";

                //Dodatocne KV
                if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile != "")
                {
                    callaza_i_bDodatocnyKV = true;
                    callaza_l_sAkcia     = "10";
                }

                callaza_i_bReturn = true;

                if ( callaza_l_bGVDKVThread )
                {
                    // During a background run the four action buttons are disabled. The success
                    // path re-enables them.
                    CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                // Under callaza_i_bSkupinovaDPH, the check query runs first against the SKUP
                // database with the same parameters as the procedure.
                if (callaza_i_bSkupinovaDPH)
                {
                    string callaza_l_sSelectExecSPDPHKV = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);

                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_Sablona", callaza_l_sSablona);
                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_Akcia", callaza_l_sAkcia);
                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_Sekcia", "");
                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie ? "Y" : "N");
                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
                    callaza_l_sSelectExecSPDPHKV = callaza_l_sSelectExecSPDPHKV.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());

                    DataTable callaza_l_dtKontrolaVypoctu = null;
                    // The result's first cell "0" means the check passed unless a
                    // VYPOCET_BLOKOVANY=1 row exists. Any other first cell is an error, with the
                    // message text in the second column.
                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExecSPDPHKV, ref callaza_l_dtKontrolaVypoctu, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // An empty result leaves callaza_i_bReturn true and the run continues.
                    if (callaza_l_dtKontrolaVypoctu.Rows.Count > 0)
                    {
                        if (callaza_l_dtKontrolaVypoctu.Rows[0][0].ToString() == "0")
                        {
                            if (callaza_l_dtKontrolaVypoctu.Columns.Contains("VYPOCET_BLOKOVANY") &&
                                callaza_l_dtKontrolaVypoctu.Rows.Count > 0 &&
                                callaza_l_dtKontrolaVypoctu.Select("VYPOCET_BLOKOVANY=1").Length > 0
                               )
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtKontrolaVypoctu.Rows[0][1].ToString(), 1, "", "", "");
                        }
                    }

                }

                if (callaza_i_bReturn)
                {
                    ArrayList callaza_l_alParameter = new ArrayList();
                    callaza_l_alParameter.Add(callaza_l_sSablona);

                    ArrayList callaza_l_alParameterSK = new ArrayList();
                    // Clone makes a shallow copy, so the one-element list stays unchanged while
                    // parameters are added to the copy.
                    callaza_l_alParameterSK = (ArrayList)callaza_l_alParameter.Clone();

                    // Parameter order after the template is: time mark, form number, action, empty
                    // text, "Y"/"N" rounding, PrepocetCM, company database or empty, start date.
                    callaza_l_alParameterSK.Add(callaza_i_sCasovaZnacka);
                    callaza_l_alParameterSK.Add(callaza_i_iFormNumber);
                    callaza_l_alParameterSK.Add(callaza_l_sAkcia);
                    callaza_l_alParameterSK.Add("");
                    callaza_l_alParameterSK.Add(callaza_i_bZaokruhlovanie ? "Y" : "N");
                    callaza_l_alParameterSK.Add(callaza_i_sPrepocetCM);
                    callaza_l_alParameterSK.Add(callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
                    callaza_l_alParameterSK.Add(callaza_i_iDatumOd.ToString());

                    // The template variable is reused for the procedure suffix, for example "sp_"
                    // + prefix + code + "_DPH_KV" in local currency. The parameter list keeps the
                    // original template name.
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                    {
                        callaza_l_sSablona = "DPH_KV";
                    }
                    else
                    {
                        callaza_l_sSablona = "DPHCM_KV";
                    }

                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    callaza_i_bSQLClient = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1";

                    // Both runners treat a VYPOCET_BLOKOVANY=1 row as a blocked calculation. Only
                    // their error reporting differs: a flag with a description, or a non-empty
                    // message string.
                    if (!callaza_i_bSQLClient)
                    {
                        CALLAZA_ResultSP callaza_l_sp = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sSablona, callaza_l_alParameterSK, false);

                        if (!callaza_l_sp.CALLAZA_p_IsError)
                        {
                            if (callaza_l_sp.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") &&
                                callaza_l_sp.CALLAZA_p_ResultTable.Rows.Count > 0 &&
                                callaza_l_sp.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0
                               )
                            {
                                callaza_i_bReturn = false;
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sp.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                    else
                    {
                        callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sSablona, callaza_l_alParameterSK, out callaza_i_sErrMsg, false);

                        if (callaza_i_sErrMsg != "")
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }
                        else if (callaza_l_dt.Columns.Contains("VYPOCET_BLOKOVANY") &&
                            callaza_l_dt.Rows.Count > 0 &&
                            callaza_l_dt.Select("VYPOCET_BLOKOVANY=1").Length > 0
                           )
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                        }
                    }

                    // The file is imported only after the procedure succeeded, and only for action
                    // 10.
                    if ( callaza_i_bDodatocnyKV && callaza_i_bReturn )
                    {
                        String callaza_l_Content = new StreamReader(callaza_i_sFile).ReadToEnd();

                        //Dodatocne KV
                        if (callaza_i_iDatumOd >= 20170101)
                        {
                            callaza_l_Content = callaza_l_Content.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2017.xsd\"", "");
                        }
                        else if (callaza_i_iDatumOd >= 20160401)
                        {
                            callaza_l_Content = callaza_l_Content.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2016.xsd\"", "");
                        }
                        else
                        {
                            callaza_l_Content = callaza_l_Content.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2014.xsd\"", "");
                        }

                        // The XML declaration is removed only when it appears exactly in this
                        // form, with double quotes and lowercase utf-8.
                        callaza_l_Content = callaza_l_Content.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "");
                        callaza_l_Content = callaza_l_Content.Replace("\"", "\"");
                        // Each single quote is doubled so the content can sit inside a quoted SQL
                        // literal in the insert template. For example, O'B becomes O''B.
                        callaza_l_Content = callaza_l_Content.Replace("'", "''");

                        // A local copy is filled, so the stored insert template keeps its content
                        // token for later runs.
                        string callaza_l_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FileXMLContent", callaza_l_Content);
                        CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sInsertIntoXMLTable);
                    }

                    // Only a successful background run re-enables the buttons and shows the
                    // completion message.
                    if (callaza_l_bGVDKVThread)
                    {
                        CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled  = true;
                        // The XML button returns only when rounding is on, matching its state
                        // after load.
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;

                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch(Exception ex)
            {
                callaza_i_bReturn = false;

                // For a background run whose error mentions "Invalid Form", the form reference is
                // passed to CALLAZA_m_FormNull instead of showing a message.
                if (ex.Message.IndexOf("Invalid Form") > -1 && true == callaza_l_bGVDKVThread )
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + ex.Message, 1, "", "", "");
                }
            }
            finally
            {
                // Cleared so the next KV press reads CALLAZA_HGKV again. The status bar is also
                // cleared whatever the outcome.
                callaza_i_bGenerovatVPozadi = false;

                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #endregion
        //=====================================================================================================================================================

        #region FORM ACTIONS
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Opens the same KV form as a successful synchronous run, without recomputing.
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
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
            }
        }

        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Generates an FDF from this form's items with the template named in CALLAZA_ESAB,
                // in the save1 mode.
                callaza_l_vykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                callaza_l_vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);

            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        private void CALLAZA_m_PrintZoznamDokladov()
        {
            CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacDPHZoznamDokladov;
            int callaza_l_iModPane;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                
                callaza_l_clsTlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH    = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy     = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // The country is fixed to "SK" and the currency passed below is fixed to "EUR",
                // not taken from the template fields.
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_StatSablony  = "SK";
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_FormNumber   = callaza_i_iFormNumber;
                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                callaza_l_iModPane  = CALLAZA_p_SboForm.PaneLevel;
                // On pane 1 or 2, CALLAZA_OZDTV1 value "2" sets Akcia2 to a space and Akcia3 to
                // "E". In every other case the printer keeps its own values.
                if (callaza_l_iModPane == 1 || callaza_l_iModPane == 2)
                {
                    if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                    {
                        callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = " ";
                        callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
                    }
                }

                callaza_l_clsTlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }


        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_clsTlacDPHZoznamPrepocDokladov;
            int callaza_l_iModPane;

            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                callaza_l_clsTlacDPHZoznamPrepocDokladov                     = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_TemplateDPH    = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy     = CALLAZA_p_NazovFirmy;
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony  = "SK";
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber   = callaza_i_iFormNumber;
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                callaza_l_iModPane  = CALLAZA_p_SboForm.PaneLevel;
                if (callaza_l_iModPane == 1 || callaza_l_iModPane == 2)
                {
                    if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                    {
                        callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia2 = " ";
                        callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_p_Akcia3 = "E";
                    }
                }

                // Same setup as the plain document list, but the call has no PrepocetCM argument.
                callaza_l_clsTlacDPHZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR", "");
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_vykaz.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
                // The template name is the load-time template with "_Potvrdenie" appended, using
                // the same directories as the main printout.
                callaza_l_vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + ex.Message);
            }
            finally
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                // Street and number are joined with one space, giving "A B" for "A" and "B".
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;

                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
                // CALLAZA_EIC wins when it is non-empty. Otherwise CALLAZA_ERC is copied, even if
                // it is empty too.
                if (!CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + ex.Message);
            }
        }

        

        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // The snapshot is cleared before rebuilding, so UIDs never repeat. The culture
                // switch runs before converted values are read.
                callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                DataRow callaza_l_drValuesItemsOld;
                foreach (CALLAZA_Item callaza_l_item in CALLAZA_p_Items)
                {
                    // IndexOf matches the prefix anywhere in the UID, not only at its start.
                    if (callaza_l_item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        callaza_l_drValuesItemsOld = callaza_i_dtValuesItemsOld.NewRow();
                        callaza_l_drValuesItemsOld["ItemUID"] = callaza_l_item.CALLAZA_p_SboItem.UniqueID;
                        
                        if (callaza_l_item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // Sign items store -1 for "-" and 1 for anything else, including
                            // empty. CALLAZA_m_VALIDATE_BeforeActionFALSE turns these back into
                            // "-" or "+".
                            callaza_l_drValuesItemsOld["Value"] = (callaza_l_item.CALLAZA_p_ValueConverted == "-" ? -1 : 1);
                        }
                        else
                        {
                            callaza_l_drValuesItemsOld["Value"] = callaza_l_item.CALLAZA_p_ValueConverted;
                        }

                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_drValuesItemsOld);
                    }	
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + ex.Message);
            }
        }

        /// <summary>
        /// Spreads one edit through the Ptab rules wave by wave. Each rule whose ItemIN is in the
        /// current wave runs its Vzorec SQL and writes the result to ItemOUT. Changed outputs, or
        /// changed signs, form the next wave. When no output changes and rules with empty ItemIN
        /// exist, one last wave runs those rules and the loop stops. The snapshot is then
        /// refreshed.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList alItemUIDUpdate = new ArrayList();
            ArrayList alItemUIDUpdateNew = new ArrayList();

            string callaza_l_sItemOUT = "";
            string callaza_l_sVzorec       = string.Empty;
            string callaza_l_sINZold       = string.Empty;
            string callaza_l_sINold        = string.Empty;
            string callaza_l_sOUTold       = string.Empty;
            double callaza_l_dValueNew;
            // Set when the empty UID is processed. The while loop stops after that wave.
            bool callaza_l_bCycleForever = false;
            bool callaza_l_bFrozen = false;

            try
            {
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // With no rules, the form is not frozen and only the snapshot is refreshed.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The form is frozen while items are rewritten. The flag lets the catch block
                    // unfreeze it only if it was frozen.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_l_bFrozen = true;

                    //miesto in-value ide item-value; napr: CALLAZA_EK13 a pod.
                    alItemUIDUpdate.Add(callaza_a_sItemUID);
                    // Each round handles one wave. alItemUIDUpdateNew collects the outputs that
                    // changed.
                    while (alItemUIDUpdate.Count > 0 && !callaza_l_bCycleForever)
                    {
                        alItemUIDUpdateNew.Clear();

                        foreach (object callaza_l_oItemUID in alItemUIDUpdate)
                        {
                            if (callaza_l_oItemUID.ToString().Equals(string.Empty))
                            {
                                callaza_l_bCycleForever = true;
                            }

                            // Rules for the current UID run in IDRiadku order, so a later rule
                            // sees outputs written by earlier rules in the same wave.
                            foreach (DataRow callaza_l_drItemUID in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_oItemUID.ToString() + "'", "IDRiadku"))
                            {
                                callaza_l_sItemOUT = callaza_l_drItemUID["ItemOUT"].ToString();
                                // Rules with an empty Vzorec are skipped and never queue their
                                // output.
                                if (!callaza_l_drItemUID["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    callaza_l_sINold   = string.Empty;
                                    callaza_l_sOUTold  = string.Empty;
                                    callaza_l_sINZold  = string.Empty;

                                    if (!callaza_l_oItemUID.ToString().Equals(string.Empty))
                                    {
                                        // Snapshot lookups index [0], so every ItemIN and ItemOUT
                                        // must have a CALLAZA_EK snapshot row. Otherwise the
                                        // lookup throws and is reported as a recalculation error.
                                        callaza_l_sINold   = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemUID.ToString() + "'")[0]["Value"].ToString();
                                    }

                                    callaza_l_sOUTold  = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUT + "'")[0]["Value"].ToString();

                                    callaza_l_sVzorec = callaza_l_drItemUID["Vzorec"].ToString();
                                    
                                    // Rules with an empty ItemIN get no ItemIN tokens replaced.
                                    // Only ItemOUT and Subst tokens are filled.
                                    if (!callaza_l_oItemUID.ToString().Equals(string.Empty))
                                    {
                                        // Longer tokens are replaced before their prefixes:
                                        // ItemINZold before ItemINold before ItemINZ before
                                        // ItemIN. Otherwise "ItemIN" would break the longer names.
                                        if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
                                        {
                                            // Appends Z unless the UID already ends in Z. For
                                            // example, CALLAZA_EK13 reads CALLAZA_EK13Z, whose
                                            // stored value is -1 or 1.
                                            callaza_l_sINZold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemUID.ToString() + (callaza_l_oItemUID.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", callaza_l_sINZold);
                                        }
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", callaza_l_sINold);

                                        if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
                                        {
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_p_Items[callaza_l_oItemUID.ToString() + (callaza_l_oItemUID.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
                                        }
                                        // Example: Vzorec "SELECT ItemIN + ItemOUTold AS OutValue"
                                        // with CALLAZA_EK13 at 100 and the output's old value 50
                                        // becomes "SELECT 100 + 50 AS OutValue".
                                        callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_p_Items[callaza_l_oItemUID.ToString()].CALLAZA_p_ValueConverted);
                                    }

                                    // ItemOUTold goes before ItemOUT for the same prefix reason.
                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", callaza_l_sOUTold);

                                    callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted);

                                    for (int i_n = 1; i_n <= 9; i_n++)
                                    {
                                        if (!callaza_l_drItemUID["Subst" + i_n.ToString()].ToString().Equals(string.Empty))
                                        {
                                            // A Subst token followed by Z becomes the sign item's
                                            // text plus "1", so a "-" sign becomes "-1" and "+"
                                            // becomes "+1". It is replaced before the bare token,
                                            // which is its prefix.
                                            if (callaza_l_sVzorec.IndexOf(callaza_l_drItemUID["Subst" + i_n.ToString()].ToString() + "Z") > -1)
                                            {
                                                callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drItemUID["Subst" + i_n.ToString()].ToString() + "Z", CALLAZA_p_Items[callaza_l_drItemUID["Subst" + i_n.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
                                            }

                                            // A Subst token without Z becomes the current
                                            // converted value of the item it names.
                                            callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_drItemUID["Subst" + i_n.ToString()].ToString(), CALLAZA_p_Items[callaza_l_drItemUID["Subst" + i_n.ToString()].ToString()].CALLAZA_p_ValueConverted);
                                        }
                                    }

                                    DataTable callaza_l_dtTmp = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);

                                    // The current output value must parse as a double, so an empty
                                    // output item throws here.
                                    double callaza_l_dValueOld = double.Parse(CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted);

                                    // A query with no rows leaves the output unchanged and queues
                                    // nothing.
                                    callaza_l_dValueNew = callaza_l_dtTmp.Rows.Count > 0 ? double.Parse(callaza_l_dtTmp.Rows[0]["OutValue"].ToString()) : callaza_l_dValueOld;
                                    string callaza_l_sZnamienkoNew = string.Empty;

                                    if (callaza_l_dtTmp.Rows.Count > 0)
                                    {
                                        if (!callaza_l_dtTmp.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            // A non-empty Message column is shown, and the
                                            // OutValue is still applied.
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtTmp.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }

                                        CALLAZA_p_Items[callaza_l_sItemOUT].CALLAZA_p_ValueConverted = callaza_l_dtTmp.Rows[0]["OutValue"].ToString();

                                        if (!callaza_l_dtTmp.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            // Holds the sign from before the overwrite, so it can
                                            // be compared with the new sign below.
                                            callaza_l_sZnamienkoNew = CALLAZA_p_Items[callaza_l_sItemOUT + "Z"].CALLAZA_p_ValueConverted;
                                            CALLAZA_p_Items[callaza_l_sItemOUT + "Z"].CALLAZA_p_ValueConverted = callaza_l_dtTmp.Rows[0]["Znamienko"].ToString();
                                        }
                                        
                                    }

                                    // Example: old 100 and new 120 queue the output for the next
                                    // wave. Equal values with a changed sign queue only its Z
                                    // item.
                                    if (callaza_l_dValueOld != callaza_l_dValueNew)
                                    {
                                        alItemUIDUpdateNew.Add(callaza_l_sItemOUT);
                                    }
                                    else if (callaza_l_dtTmp.Rows.Count > 0 && !callaza_l_dtTmp.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && callaza_l_sZnamienkoNew != CALLAZA_p_Items[callaza_l_sItemOUT + "Z"].CALLAZA_p_ValueConverted)
                                    {
                                        alItemUIDUpdateNew.Add(callaza_l_sItemOUT + "Z");
                                    }
                                }
                            }
                        }

                        alItemUIDUpdate.Clear();
                        alItemUIDUpdate = (ArrayList)alItemUIDUpdateNew.Clone();

                        // When the normal chain is exhausted, the empty UID is queued once to run
                        // rules with no ItemIN. Because processing it sets
                        // callaza_l_bCycleForever, the loop ends after that wave.
                        if (alItemUIDUpdate.Count == 0 && !callaza_l_bCycleForever && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                        {
                            alItemUIDUpdate.Add("");
                        }
                    }

                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_l_bFrozen = false;
                    CALLAZA_p_SboForm.Update();
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }
                // The snapshot is refreshed, so the next edit compares against the values after
                // this recalculation.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception ex)
            {
                // Unfreezes before rethrowing so the form stays usable after a failed formula.
                if (callaza_l_bFrozen) { CALLAZA_p_SboForm.Freeze(false); }
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
            }
        }

        private void CALLAZA_m_NaplnItemsLevel3()
        {
            // These are the two parts returned by CALLAZA_m_RozdelCisloDecimal. The first may
            // carry a minus sign, and the second is cut to TotalsAccuracy characters.
            string callaza_l_sVypoctovy, callaza_l_bez_dph;

            try
            {
                string callaza_l_sDolnaLiniaCislaRiadku;
                string callaza_l_sZnamenko = "";

                // Rows 1 to 38 each read CALLAZA_EK plus the suffix from
                // CALLAZA_m_DoplnNaPocetZnakov with length 2, and write items CALLAZA_E plus
                // suffix plus 1 and 2.
                for (int callaza_l_n = 1; callaza_l_n <= 38; callaza_l_n++)
                {
                    callaza_l_sDolnaLiniaCislaRiadku = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_n, 2);

                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sDolnaLiniaCislaRiadku].CALLAZA_p_ValueConverted, out callaza_l_sVypoctovy, out callaza_l_bez_dph);

                    callaza_l_sZnamenko = "";
                    if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_l_sDolnaLiniaCislaRiadku + "Z"))
                    {
                        // A minus in the first part gives "-". A non-zero part without a minus
                        // gives "+". Both parts "0" give an empty sign.
                        if (callaza_l_sVypoctovy.IndexOf("-") > -1)
                        {
                            callaza_l_sZnamenko = "-";
                        }
                        else if (callaza_l_sVypoctovy != "0" || callaza_l_bez_dph != "0")
                        {
                            callaza_l_sZnamenko = "+";
                        }

                        CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sDolnaLiniaCislaRiadku + "Z"].CALLAZA_p_ValueConverted = callaza_l_sZnamenko;

                        if (callaza_l_sZnamenko != "")
                        {
                            // The sign is removed from the first part, so item 1 holds the
                            // magnitude and the Z item holds the sign.
                            callaza_l_sVypoctovy = callaza_l_sVypoctovy.Replace(callaza_l_sZnamenko,"");
                        }
                    }

					
                    // An empty first part becomes "0", and a bare "-" becomes "-0".
                    callaza_l_sVypoctovy = (callaza_l_sVypoctovy == "" || callaza_l_sVypoctovy=="-") ? callaza_l_sVypoctovy + "0" : callaza_l_sVypoctovy;

                        // When both parts are "0", both items are blanked instead of showing
                        // zeros.
                        if (callaza_l_sVypoctovy != "0" || callaza_l_bez_dph != "0")
                        {
                            CALLAZA_p_Items[("CALLAZA_E" + callaza_l_sDolnaLiniaCislaRiadku) + "1"].CALLAZA_p_ValueConverted = callaza_l_sVypoctovy;
                            // The second part is cut to TotalsAccuracy characters. With accuracy
                            // 2, "567" gives "56" and "5" stays "5".
                            CALLAZA_p_Items[("CALLAZA_E" + callaza_l_sDolnaLiniaCislaRiadku) + "2"].CALLAZA_p_ValueConverted = callaza_l_bez_dph.Substring(0, (callaza_l_bez_dph.Length < callaza_i_iTotalsAccuracy ? callaza_l_bez_dph.Length : callaza_i_iTotalsAccuracy));
                        }
                        else
                        {
                            CALLAZA_p_Items[("CALLAZA_E" + callaza_l_sDolnaLiniaCislaRiadku) + "1"].CALLAZA_p_ValueConverted = "";
                            CALLAZA_p_Items[("CALLAZA_E" + callaza_l_sDolnaLiniaCislaRiadku) + "2"].CALLAZA_p_ValueConverted = "";
                        }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + ex.Message);
            }
        }

        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            try
            {
                string callaza_l_sVypoctovy, callaza_l_bez_dph;

                // Rows 28 to 34 use the plain number as suffix and write one combined item each.
                for (int callaza_l_n = 28; callaza_l_n <= 34; callaza_l_n++)
                {
                    string callaza_l_sItem = callaza_l_n.ToString();

                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sItem].CALLAZA_p_ValueConverted, out callaza_l_sVypoctovy, out callaza_l_bez_dph);

                    callaza_l_sVypoctovy = (callaza_l_sVypoctovy == "" || callaza_l_sVypoctovy == "-") ? callaza_l_sVypoctovy + "0" : callaza_l_sVypoctovy;

                        if (callaza_l_sVypoctovy != "0" || callaza_l_bez_dph != "0")
                        {
                            // Both parts are joined with a comma. A first part "12", a second part
                            // "50" and accuracy 2 give "12,50".
                            CALLAZA_p_Items["CALLAZA_E" + callaza_l_sItem + "1"].CALLAZA_p_ValueConverted = callaza_l_sVypoctovy + "," + callaza_l_bez_dph.Substring(0, (callaza_l_bez_dph.Length < callaza_i_iTotalsAccuracy ? callaza_l_bez_dph.Length : callaza_i_iTotalsAccuracy));
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_E" + callaza_l_sItem + "1"].CALLAZA_p_ValueConverted = "";
                        }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + ex.Message);
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The XML export runs on an STA thread. This method returns before the export
                // finishes.
                Thread callaza_l_threadFDDPHPrepocet = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
                callaza_l_threadFDDPHPrepocet.SetApartmentState(ApartmentState.STA);
                callaza_l_threadFDDPHPrepocet.Start();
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
                // Blocks closing the form until the finally block clears the flag.
                callaza_i_bThread = true;

                string callaza_l_sDatumNaPodaniePodn = CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;
                // If the joined date starts or ends with ".", its first or last part was empty,
                // and the whole date is cleared.
                if (callaza_l_sDatumNaPodaniePodn.IndexOf(".") == 0 ||
                    callaza_l_sDatumNaPodaniePodn.LastIndexOf(".") == (callaza_l_sDatumNaPodaniePodn.Length - 1))
                {
                    callaza_l_sDatumNaPodaniePodn = callaza_l_sDatumNaPodaniePodn = "";
                }
                CALLAZA_p_Items["CALLAZA_EDDDP"].CALLAZA_p_Value = callaza_l_sDatumNaPodaniePodn;

                string callaza_l_sDatumVyplnenia = CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
                if (callaza_l_sDatumVyplnenia.IndexOf(".") == 0 ||
                    callaza_l_sDatumVyplnenia.LastIndexOf(".") == (callaza_l_sDatumVyplnenia.Length - 1))
                {
                    callaza_l_sDatumVyplnenia = callaza_l_sDatumVyplnenia = "";
                }
                CALLAZA_p_Items["CALLAZA_EDV"].CALLAZA_p_Value = callaza_l_sDatumVyplnenia;

                string callaza_l_sKvartal = CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                // Quarters 1 to 3 become "I", "II" and "III" by padding with I. Quarter 4 becomes
                // "IV". Any other value leaves CALLAZA_EZOSR unchanged.
                switch (callaza_l_sKvartal)
                {
                    case "1":
                    case "2":
                    case "3":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(int.Parse(callaza_l_sKvartal), 'I');
                        break;
                    case "4":
                        CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                        break;
                    default:
                        break;
                }
                
                // The template name gets "_" and callaza_i_sTypVystupu appended only when the
                // latter is non-empty.
                string callaza_l_sParameter = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (callaza_i_sTypVystupu != "" ? "_" : "") + callaza_i_sTypVystupu;
                CALLAZA_Vykazy callaza_l_vykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                callaza_l_vykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
                callaza_l_vykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, callaza_l_sParameter, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", true, false);
            
            }
            catch (Exception ex)
            {
                // No caller waits for this thread, so errors are shown here instead of rethrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        private bool CALLAZA_m_KontrolaHodnot()
        {
            // Only CALLAZA_OPD is checked. The message joins the form's text with the item's own
            // mandatory message.
            bool callaza_l_result = true;
            try
            {
                if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    callaza_l_result = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
                    callaza_i_sErrMsg += CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + ex.Message);
            }

            return callaza_l_result;
        }

        private void CALLAZA_m_HandleODPR()
        {
            bool callaza_l_enable = false;
            // Only option "3" enables the file path item and its button.
            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3")
            {
                callaza_l_enable = true;
            }
            else
            {
                callaza_l_enable = false;
            }

            CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", callaza_l_enable);
            CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", callaza_l_enable);
        }

        private void CALLAZA_m_SetFile()
        {
            try
            {
                // The dialog runs on an STA thread, and the chosen path reaches the form through
                // CALLAZA_m_ThreadSetFile.
                Thread callaza_l_threadSetFile = new Thread(new ThreadStart(CALLAZA_m_ThreadSetFile));
                callaza_l_threadSetFile.SetApartmentState(ApartmentState.STA);
                callaza_l_threadSetFile.Start();                
            }
            catch (Exception ex)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message);
            }
        }
        
        private void CALLAZA_m_ThreadSetFile()
        {
            string callaza_l_sInputPath = string.Empty;

            try
            {
                callaza_i_bThread = true;

                callaza_l_sInputPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
                // An empty output directory makes the dialog start in the reports directory. A
                // configured one is used only if it exists.
                if (callaza_l_sInputPath.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sInputPath))
                    {
                        callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sInputPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        // The %par1% placeholder in the message is replaced by the missing path,
                        // and callaza_i_sFile keeps its previous value.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sInputPath), 1, "", "", "");
                    }
                }
                
                // The current path, new or unchanged, is written into CALLAZA_EFRKV.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFRKV", callaza_i_sFile);
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // Cleared in finally so the form can close even after a dialog error.
                callaza_i_bThread = false;
            }
        }

        #endregion

    }
}
