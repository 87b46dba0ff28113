/*
 * Shows and edits the detail values of a report whose settings and results come from a
 * CALLAZA_FDPDPH parent form. The constructor reads two SQL commands from the form's XML source.
 * Loading copies the period, template, currency and rounding settings from the parent, fills the
 * command placeholders, copies the parent's result rows into form items and snapshots every
 * "CALLAZA_ER" item. Editing such an item starts a chained recalculation driven by the template's
 * Ptab rules, each evaluated as a SQL query. Buttons print, write XML or compute KH data on STA
 * threads; while the XML thread runs, closing is refused.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Logs;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    #region Summary
    /// <summary>
    /// FDDPHCZ19 - Detail DPH
    /// </summary>
    #endregion
    public partial class CALLAZA_FDDPHCZ19 : CALLAZA_Form
    {

        #region Constructor
        /// <summary>
        /// Runs after the base form constructor. It resets all working fields to empty defaults;
        /// callaza_i_sTypVystupu starts as "UTF8" and later becomes the encoding for the XML
        /// export, and callaza_i_bReturn starts true so the KH flow counts as successful until a
        /// run says otherwise.
        /// </summary>
        public CALLAZA_FDDPHCZ19(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            callaza_i_TemplateDphDir = "";
            callaza_i_OutputFdfDir = "";
            callaza_i_sTypVystupu = "UTF8";
            callaza_i_sCasovaZnacka = "";
            callaza_i_sMenaSablony = "";
            callaza_i_sDatumOd = "";
            callaza_i_sDatumDo = "";
            callaza_i_sRiadok = "";
            callaza_i_sPrepocetCM = "";
            callaza_i_sZdanObdob = "";
            callaza_i_bReturn = true;
            callaza_i_sSelectExecDPHCM = "";
            callaza_i_sSelectKonstanty = "";

            // Must be assigned before the two set-up calls below, because CALLAZA_p_AddOn returns
            // this field and CALLAZA_p_Bussiness is reached through it; both calls would otherwise
            // dereference null.
            callaza_i_clsAddOn = callaza_a_clsAddOn;  
            // Resolves the parent form first, because CALLAZA_m_LoadForm reads all period and
            // template settings from it.
            CALLAZA_m_SettingParentForms();
            // Loads the SQL text only; the remaining placeholders are filled in CALLAZA_m_LoadForm
            // once the parent's values are known.
            CALLAZA_m_SettingFormSelects();
        }
        #endregion

        #region Common methods
        #region Summary
        /// <summary>
        /// Setting Parent Forms
        /// </summary>
        #endregion
        private void CALLAZA_m_SettingParentForms()
        {
            // The parent is kept only when the full name of its runtime type matches this exact
            // string; any other parent leaves callaza_i_clsFDPDPH at its default.
            if ((CALLAZA_p_ParentObject != null) && (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH"))
            {
                callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
            }
        }

        #region Summary
        /// <summary>
        /// Setting Form Selects
        /// </summary>
        #endregion
        private void CALLAZA_m_SettingFormSelects()
        {
            // Command 1 is the stored-procedure call reused on load and on close. Here only the
            // "PrefixNamespaceAddOnCode" token is replaced; "callaza_Znacka",
            // "callaza_FormNumber", "callazaProcName" and "callaza_Sablona" follow in
            // CALLAZA_m_LoadForm, and "callaza_Akcia" is filled when the form closes.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
            // Command 2 is used as-is by the XML export thread to fetch its constants table.
            callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);

        }
        #endregion

        #region Properties
        #region Summary
        /// <summary>
        /// Prime AddOn
        /// </summary>
        #endregion
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        #region Summary
        /// <summary>
        /// Prime Business
        /// </summary>
        #endregion
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Read through the add-on each time, so it works only after the constructor has
                // assigned callaza_i_clsAddOn.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        #region Summary
        /// <summary>
        /// Form FDPDPH
        /// </summary>
        #endregion
        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return callaza_i_clsFDPDPH;
            }
        }

        #region Summary
        /// <summary>
        /// Date from
        /// </summary>
        #endregion
        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        #region Summary
        /// <summary>
        /// Date to
        /// </summary>
        #endregion
        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        #region Summary
        /// <summary>
        /// Row
        /// </summary>
        #endregion
        public string CALLAZA_p_Riadok
        {
            get
            {
                return callaza_i_sRiadok;
            }
        }

        #region Summary
        /// <summary>
        /// Currency Conversion
        /// </summary>
        #endregion
        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return callaza_i_sPrepocetCM;
            }
        }

        #region Summary
        /// <summary>
        /// Taxation Period
        /// </summary>
        #endregion
        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return callaza_i_sZdanObdob;
            }
        }

        #region Summary
        /// <summary>
        /// Mesiac
        /// </summary>
        #endregion
        public string CALLAZA_p_Mesiac
        {
            get
            {
                // Month, quarter and year are read as converted item values and passed straight to
                // both document-list printers.
                return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
            }
        }

        #region Summary
        /// <summary>
        /// Kvartal
        /// </summary>
        #endregion
        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
            }
        }

        #region Summary
        /// <summary>
        /// Rok
        /// </summary>
        #endregion
        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
            }
        }

        #region Summary
        /// <summary>
        /// Nazov Firmy
        /// </summary>
        #endregion
        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                // Read as the raw item value, not the converted one, and handed to the
                // document-list printers as the company line.
                return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
            }
        }
        
        #region Summary
        /// <summary>
        /// Adresa
        /// </summary>
        #endregion
        public string CALLAZA_p_Adresa
        {
            get
            {
                // Builds "<EUL> <ECUL>, <EPSC> <EMES>" from four items. Empty items are not
                // skipped, so they leave doubled spaces; for example, an empty ECUL gives "<EUL> ,
                // <EPSC> <EMES>".
                return (CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ",") + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
            }
        }

        #region Summary
        /// <summary>
        /// Casova Znacka
        /// </summary>
        #endregion
        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return callaza_i_sCasovaZnacka;
            }
        }

        #region Summary
        /// <summary>
        /// Form Numbers
        /// </summary>
        #endregion
        public int CALLAZA_p_FormNumber
        {
            get
            {
                return callaza_i_iFormNumber;
            }
        }
        #region Summary
        /// <summary>
        /// Template currency
        /// </summary>
        #endregion
        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return callaza_i_sMenaSablony;
            }
        }
        
        #region Summary
        /// <summary>
        /// Template DPH (FDP)
        /// </summary>
        #endregion
        public string CALLAZA_p_TemplateDPH
        {
            get
            {
                // The template code in item CALLAZA_ESAB is set from the parent on load; printing
                // and XML export both read it from here.
                return CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
            }
        }

        #region Summary
        /// <summary>
        /// Rounding
        /// </summary>
        #endregion
        public bool CALLAZA_p_Zaokruhlovanie
        {
            get
            {
                return callaza_i_bZaokruhlovanie;
            }
        }
        #endregion

        #region Events

        #region Summary
        /// <summary>
        /// CALLAZA LOAD FORM
        /// </summary>
        #endregion
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled from the parent before the base load logic runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        #region Summary
        /// <summary>
        /// CALLAZA BEFORE FORM_CLOSE_ACTION = FALSE
        /// </summary>
        #endregion
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Works on a local copy so the stored command keeps its "DPH_1" or "DPHCM_1" procedure
            // name for any later use.
            string callazaCommand = callaza_i_sSelectExecDPHCM;
        
            // The closing quote is part of the search text, so only a name that ends right there
            // is switched to its "_13" variant; "DPHCM_1\"" does not contain "DPH_1\"", so the two
            // replacements cannot hit the same text.
            callazaCommand = callazaCommand.Replace("DPH_1\"", "DPH_13\"");
            callazaCommand = callazaCommand.Replace("DPHCM_1\"", "DPHCM_13\"");

            // Runs the close variant with action "3"; the returned table is not used.
            this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callazaCommand.Replace("callaza_Akcia", "3"));

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region Summary
        /// <summary>
        /// CALLAZA ItemPressedBefore TRUE
        /// </summary>
        #endregion
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The three tab buttons each switch the visible pane; pane numbers also decide the
                // action codes used when printing document lists.
                switch (pVal.ItemUID)
                {
                    #region Summary
                    // CALLAZA_FDPH1
                    #endregion
                    case "CALLAZA_FDPH1":
                            base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    #region Summary
                    // CALLAZA_FDPH2
                    #endregion
                    case "CALLAZA_FDPH2":
                            base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    #region Summary
                    // CALLAZA_FDPH3
                    #endregion
                    case "CALLAZA_FDPH3":
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                }
            
                // Any item starting with "CALLAZA_BR" is a row button. Substring(9) starts at the
                // "R", so "CALLAZA_BR12" stores "R12" in callaza_i_sRiadok. The detail form is
                // then opened with this form as its parent, and it can read that value through
                // CALLAZA_p_Riadok.
                if(pVal.ItemUID.Length >= 6)
                {
                    if (pVal.ItemUID.StartsWith("CALLAZA_BR"))
                    {
                        callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Any other item with a UID of six or more characters clears the stored
                        // row, so a stale row is not reused by a later child form.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception callaza_ex)
            {
                // Errors are shown to the user and not rethrown; the finally block still hands the
                // event to the base handler, so BubbleEvent is always assigned.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #region Summary
        /// <summary>
        /// CALLAZA ItemPressedBefore FALSE
        /// </summary>
        #endregion
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Runs after the SAP Business One client has processed the press. Each case either
            // fills derived items and prints, or starts a calculation or child form.
            switch (pVal.ItemUID)
            {
                #region Summary
                // CALLAZA_BNH
                #endregion
                case "CALLAZA_BNH":
                    // The four derived items are rebuilt just before printing because the report
                    // generator receives this form and reads its items.
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EZNMP", "");
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_EZICDE", "");

                    CALLAZA_m_PrintDPH();
                    break;
                #region Summary
                // CALLAZA_BZD
                #endregion
                case "CALLAZA_BZD":
                    CALLAZA_m_PrintZoznamDokladov();
                    break;
                #region Summary
                // CALLAZA_BZPD
                #endregion
                case "CALLAZA_BZPD":
                    CALLAZA_m_PrintZoznamPrepocDokladov();
                    break;
                #region Summary
                // CALLAZA_BXML
                #endregion
                case "CALLAZA_BXML":
                    // The return-type code is computed on the UI thread before the export thread
                    // starts, so the thread reads a value that is already set.
                    this.CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");
                    CALLAZA_m_SaveToXML();
                    break;
                #region Summary
                // CALLAZA_HNDP
                #endregion
                case "CALLAZA_HNDP":
                    // Only a change to "Y" asks for confirmation. Button 1 (Yes) zeroes every
                    // "CALLAZA_ER" item; any other answer sets the check box back to "N". Clearing
                    // the box does nothing.
                    if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "Y")
                    {
                        if (CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
                        {
                            CALLAZA_m_VynulujUdaje();
                        }
                        else
                        {
                            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = "N";
                        }
                    }
                    break;
                #region Summary
                // CALLAZA_BFKH
                #endregion
                case "CALLAZA_BFKH":
 

                        // Everything in this case is skipped when module "KHDPHCZ" is not
                        // permitted.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, true))
                        {
                            // Check box CALLAZA_HGKH decides the mode. In background mode the KH
                            // form is not opened; the thread shows a completion message instead.
                            // In foreground mode the form opens only if the calculation left
                            // callaza_i_bReturn true.
                            callaza_i_bGenerovatVPozadi = ((CALLAZA_p_Items["CALLAZA_HGKH"].CALLAZA_p_Value == "Y") ? true : false);
                            if (callaza_i_bGenerovatVPozadi)
                            {
                                CALLAZA_m_GetValuesDphKH0();
                            }
                            else
                            {
                                CALLAZA_m_GetValuesDphKH();
                                if (callaza_i_bReturn)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ19", this, false);
                                }
                            }
                        }


                    break;
                #region Summary
                // CALLAZA_BOKH
                #endregion
                case "CALLAZA_BOKH":
                    // Opens the KH form directly without recalculating, so it shows whatever a
                    // previous run produced.
                    CALLAZA_m_OpenForm();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region Summary
        /// <summary>
        /// CALLAZA VALIDATE_BeforeActionFALSE
        /// </summary>
        #endregion
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is marked as changed, but only UIDs that contain "CALLAZA_ER"
            // and whose value really changed start the recalculation chain.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            if (pVal.ItemUID.IndexOf("CALLAZA_ER", 0) > -1 && pVal.ItemChanged)
            {
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #region Summary
        /// <summary>
        /// CALLAZA FORM_CLOSE_ACTION = TRUE
        /// </summary>
        #endregion
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Closing is refused while callaza_i_bThread is set by the XML export thread; the base
            // handler runs only when closing is allowed.
            BubbleEvent = true;

            try
            {
                if (callaza_i_bThread)
                    BubbleEvent = false;
            }
            catch { }

            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region Methods

        #region Summary
        /// <summary>
        /// Loads form
        /// </summary>
        #endregion
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Form number, timestamp, template currency and rounding flag come from the
                // parent; the first two identify this run's data in the SQL command and in every
                // stored-procedure call below.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

           
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());


                // A template in the local currency uses procedure "DPH_1" and shows the
                // recalculated-documents button; any other currency uses "DPHCM_1" and hides and
                // disables that button.
                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
                }
                else
                {
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
                }


                DataRow callaza_drResultDPH = null;


                // Templates are read from the add-on's templates folder, and generated FDF and XML
                // files go to its reports folder.
                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the totals accuracy comes from the admin setting
                    // "TotalsAccuracy" and the XML button is disabled; a non-numeric setting makes
                    // int.Parse throw, which is rethrown with the form name. With rounding, the
                    // accuracy is fixed at 2.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string callaza_l_sResult = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sResult);
                        callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sResult);

                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    // The parent's bool is stored as "Y" or "N" because the list printer and the
                    // KH procedure take it as text.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;

                    // The template code is shown in CALLAZA_ESAB and also kept as the name used
                    // for the Ptab rules and the "callaza_Sablona" placeholder.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);


                    // Only the first row of the parent's result is read. Each column whose name
                    // equals an item UID is copied into that item's converted value; other columns
                    // are ignored. For example, a column "CALLAZA_ER1" fills item CALLAZA_ER1.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
                    {
                        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                        {
                            callaza_drResultDPH = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                            foreach (DataColumn callaza_l_dcColumn in callaza_drResultDPH.Table.Columns)
                            {
                                if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcColumn.ColumnName))
                                {
                                    CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_drResultDPH[callaza_l_dcColumn.ColumnName].ToString();
                                }
                            }
                        }
                    }
                    // Passes the parent's report kind to the ODPR/HDPO mapping, which turns a "B",
                    // "O", "D" or "E" code into option and check-box values.
                    CALLAZA_m_NastavHodnoty("CALLAZA_ODPR", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DruhVykazu);
                }

                // Holds the pre-edit value of each "CALLAZA_ER" item. The recalculation reads its
                // "old" values from here, so it has to exist before CALLAZA_m_NacitanieHodnot
                // fills it.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));
                // The Ptab rules are fetched at most once per form; a failed fetch leaves the flag
                // false, so the next edit tries again.
                if (!callaza_i_bValuesPtab)
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);


                // Unlike the first result, every row of this table is applied. Column Kolonka is
                // appended to "CALLAZA_E" to find the item, and Hodnota is its value; for example,
                // Kolonka "R5" would target "CALLAZA_ER5". Rows with no matching item are skipped.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
                {
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                    {
                        callaza_drResultDPH = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                        foreach (DataRow drEnd in callaza_drResultDPH.Table.Rows)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + drEnd["Kolonka"].ToString()))
                                CALLAZA_p_Items["CALLAZA_E" + drEnd["Kolonka"].ToString()].CALLAZA_p_ValueConverted = drEnd["Hodnota"].ToString();
                        }
                    }
                }

                // The snapshot is taken after both result tables are applied, so the first edit
                // compares against the loaded figures.
                CALLAZA_m_NacitanieHodnot();

                // For ODPR "2", every row button whose UID continues "CALLAZA_BR" with a digit
                // from 1 to 9 is disabled, so no row detail form can be opened.
                if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                {
                    foreach (CALLAZA_Item callaza_l_Polozka in this.CALLAZA_p_Items)
                    {
                        if (
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR1") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR2") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR3") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR4") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR5") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR6") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR7") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR8") ||
                            callaza_l_Polozka.CALLAZA_p_ItemUID.StartsWith("CALLAZA_BR9")
                            )
                            CALLAZA_m_SwitchItemEnable(callaza_l_Polozka.CALLAZA_p_ItemUID, false);
                    }
                }
            }
            catch (Exception callaza_ex)
            {
                // Only the message text is carried over, prefixed with the form and method name;
                // the same pattern is used by the other methods below.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_ex.Message);
            }
        }

        #region Summary 
        /// <summary>
        /// Method for getting values from PTAB         
        /// </summary>
        #endregion
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
             
                ArrayList callaza_l_alSpParams = new ArrayList();

                // The procedure takes the template code and an empty second argument. Its result
                // table has the rule columns the recalculation reads: ItemIN, ItemOUT, Vzorec,
                // IDRiadku and Subst1 to Subst5.
                callaza_l_alSpParams.Add(callaza_a_sTemplateDPH);
                callaza_l_alSpParams.Add(""); 
                CALLAZA_ResultSP callaza_l_MyResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_alSpParams, false);

                // On success the table is cached and the flag set; on error only a message box is
                // shown and the cached table stays as it was.
                if (!callaza_l_MyResult.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = callaza_l_MyResult.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_MyResult.CALLAZA_p_ErrorDescription);
                }


            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + callaza_ex.Message);
            }
        }

        #region Summary 
        /// <summary>
        /// Generate DPH  
        /// </summary>
        #endregion
        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                // The status text stays until the finally block clears it, whether the generation
                // succeeds or not.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy callaza_l_Vykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                // Sets the secondary output mode before generation; CALLAZA_m_GenerujVykaz
                // receives this form as its data source together with the template code and both
                // directories.
                callaza_l_Vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save2;


                callaza_l_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", false, false, true);
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintDPH :: " + callaza_ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #region Summary 
        /// <summary>
        /// Generate Table of Documents
        /// </summary>
        #endregion
        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamDokladov callaza_l_cls_TlacDPH = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);

                callaza_l_cls_TlacDPH.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;                
                callaza_l_cls_TlacDPH.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_cls_TlacDPH.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                // Both list printers get the template code, company name, address, fixed state
                // code "CZ", form number and timestamp before the action codes are chosen.
                callaza_l_cls_TlacDPH.CALLAZA_p_StatSablony = "CZ";

                callaza_l_cls_TlacDPH.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_cls_TlacDPH.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // On panes 1 to 3, option "2" in CALLAZA_OZDTV1 sets Akcia2 to " " and Akcia3 to
                // "E". The ODPR check comes second, so ODPR "2" overrides Akcia2 with "0" even
                // then. Pane 4 uses "E", and any other pane an empty Akcia2.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                        {
                            if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2") //ZSD-TABLE
                            {
                                callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = " ";
                                callaza_l_cls_TlacDPH.CALLAZA_p_Akcia3 = "E";
                            }

                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2") //ZSD-TABLE
                                callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = "0";


                        }
                        break;
                    

                    case 4:
                        callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = "E";
                        break;

                    default:
                        callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = "";
                        break;
                }

                // Passes the period, template procedure name, conversion flag and period parts,
                // with the currency fixed as "CZK".
                callaza_l_cls_TlacDPH.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #region Summary 
        /// <summary>
        /// Generate Table of Recalculated Documents
        /// </summary>
        #endregion
        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_cls_TlacDPH = new CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);

                callaza_l_cls_TlacDPH.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;                
                callaza_l_cls_TlacDPH.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
                callaza_l_cls_TlacDPH.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
                callaza_l_cls_TlacDPH.CALLAZA_p_StatSablony = "CZ";

                callaza_l_cls_TlacDPH.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
                callaza_l_cls_TlacDPH.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

                // Same action-code rules as the plain document list, so the two lists use the same
                // pane and option settings.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                    case 3:
                        {
                            if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2") //ZSD-TABLE
                            {
                                callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = " ";
                                callaza_l_cls_TlacDPH.CALLAZA_p_Akcia3 = "E";
                            }

                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2") //ZSD-TABLE
                                callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = "0";
                        }
                        break;

                    case 4:
                        callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = "E";
                        break;

                    default:
                        callaza_l_cls_TlacDPH.CALLAZA_p_Akcia2 = "";
                        break;
                }

                // Unlike the plain list, no currency-conversion flag is passed.
                callaza_l_cls_TlacDPH.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "CZK", "");
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_ex.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #region Summary 
        /// <summary>
        /// Method for reading values from form
        /// </summary>
        #endregion
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // The snapshot is rebuilt from scratch each time, so it always mirrors the current
                // item values rather than adding to older rows.
                callaza_i_dtValuesItemsOld.Clear();
                // The add-on's culture setting is applied before any converted value is read.
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                foreach (CALLAZA_Item callaza_l_Item in this.CALLAZA_p_Items)
                {
                    // Any UniqueID that contains "CALLAZA_ER" anywhere is captured, which is a
                    // wider test than the prefix test used when zeroing values.
                    if (callaza_l_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_ER") > -1)
                    {
                        DataRow callaza_l_drStart = callaza_i_dtValuesItemsOld.NewRow();
                        callaza_l_drStart["ItemUID"] = callaza_l_Item.CALLAZA_p_SboItem.UniqueID;
                        callaza_l_drStart["Value"] = callaza_l_Item.CALLAZA_p_ValueConverted;
                        callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_drStart);
                    }
                }

            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + callaza_ex.Message);
            }
        }

        #region Summary 
        /// <summary>
        /// Method for recalculation values from form
        /// </summary>
        #endregion
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            // Breadth-first propagation: the list of input items starts with the edited item; each
            // pass evaluates every rule fed by those inputs, and the outputs whose value changed
            // become the next pass's inputs.
            ArrayList callaza_l_alItemsIN = new ArrayList();
            ArrayList callaza_l_alItemsOUTold = new ArrayList();
            string callaza_l_sItemOUTold = "";
            string callaza_l_sSelect = string.Empty;
            string callaza_l_sItemINold = string.Empty;
            string callaza_l_sItemINZold = string.Empty;
            string callaza_l_sItemOUTValueOld = string.Empty;
            double callaza_l_dOutValueOld;
            // Set when a pass processes the empty input that stands for rules without an input
            // item; after that pass the loop ends.
            bool callaza_l_bRetry = false;

            try
            {
                if (!callaza_i_bValuesPtab)
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

                if (callaza_i_dtValuesPtab != null)
                    if (callaza_i_dtValuesPtab.Rows.Count > 0)
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                        // Screen updates are frozen during the chain and released once all passes
                        // finish.
                        this.CALLAZA_p_SboForm.Freeze(true);
                        callaza_l_alItemsIN.Add(callaza_a_sItemUID);


                        // Worked case: the user edits ER1 from 100 to 120. A rule ER1 to ER3
                        // returns OutValue 150 against the snapshot value 100 for ER3, so ER3 is
                        // queued. If no rule fed by ER3 changes anything, the queue empties, and
                        // the empty-input rules run once as a final pass.
                        while ((callaza_l_alItemsIN.Count > 0) && (!callaza_l_bRetry))
                        {
                            callaza_l_alItemsOUTold.Clear();


                            foreach (Object callaza_l_oItemIN in callaza_l_alItemsIN)
                            {
                                // Only the extra final pass puts an empty string in the list, so
                                // seeing it marks the current pass as the last one.
                                if (callaza_l_oItemIN.ToString().Equals(string.Empty))
                                    callaza_l_bRetry = true;


                                // Rules for this input run in IDRiadku order, so a later rule in
                                // the same pass sees values already written by an earlier one.
                                foreach (DataRow callaza_l_drRowPtab in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_oItemIN.ToString() + "'", "IDRiadku"))
                                {
                                    callaza_l_sItemOUTold = callaza_l_drRowPtab["ItemOUT"].ToString();

                                    // Rules with an empty formula are skipped completely and
                                    // cannot queue their output.
                                    if (!callaza_l_drRowPtab["Vzorec"].ToString().Equals(string.Empty))
                                    {
                                        callaza_l_sItemINold = string.Empty;
                                        callaza_l_sItemOUTValueOld = string.Empty;
                                        callaza_l_sItemINZold = string.Empty;


                                        // The old input value is looked up in the snapshot; an
                                        // input item missing from the snapshot makes [0] throw,
                                        // and the error is rethrown with the method name.
                                        if (!callaza_l_oItemIN.ToString().Equals(string.Empty))
                                            callaza_l_sItemINold =
                                                callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemIN.ToString() + "'")[0][
                                                    "Value"].ToString();

                                        // The output's old value also comes from the snapshot, so
                                        // "changed" means different from the value before this
                                        // edit, not from the value before this rule.
                                        callaza_l_sItemOUTValueOld =
                                            callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUTold + "'")[0]["Value"].ToString();
                                        callaza_l_sSelect = callaza_l_drRowPtab["Vzorec"].ToString();

                                        if (!callaza_l_oItemIN.ToString().Equals(string.Empty))
                                        {
                                            // The "Z" sibling is the input UID with "Z" appended,
                                            // unless it already ends in "Z". For example, the
                                            // sibling of "CALLAZA_ER1" is "CALLAZA_ER1Z", and
                                            // "CALLAZA_ER1Z" is its own sibling.
                                            if (callaza_l_sSelect.IndexOf("ItemINZold") > -1)
                                            {
                                                callaza_l_sItemINZold =
                                                    callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemIN.ToString() + (callaza_l_oItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0][
                                                        "Value"].ToString();
                                                callaza_l_sSelect = callaza_l_sSelect.Replace("ItemINZold", callaza_l_sItemINZold);
                                            }

                                            // Replacement order matters because "ItemIN" is a
                                            // prefix of "ItemINold", "ItemINZ" and "ItemINZold".
                                            // The longer tokens are replaced first; otherwise
                                            // "ItemINold" would become the current value followed
                                            // by "old".
                                            callaza_l_sSelect = callaza_l_sSelect.Replace("ItemINold", callaza_l_sItemINold);

                                            if (callaza_l_sSelect.IndexOf("ItemINZ") > -1)
                                                callaza_l_sSelect = callaza_l_sSelect.Replace("ItemINZ", CALLAZA_p_Items[callaza_l_oItemIN + (callaza_l_oItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted);
                                            callaza_l_sSelect = callaza_l_sSelect.Replace("ItemIN", CALLAZA_p_Items[callaza_l_oItemIN.ToString()].CALLAZA_p_ValueConverted);
                                        }

                                        // The same rule applies here: "ItemOUTold" is replaced
                                        // before "ItemOUT". Both are replaced even on the
                                        // empty-input pass, where the input tokens are left as
                                        // they are.
                                        callaza_l_sSelect = callaza_l_sSelect.Replace("ItemOUTold", callaza_l_sItemOUTValueOld);
                                        callaza_l_sSelect = callaza_l_sSelect.Replace("ItemOUT", CALLAZA_p_Items[callaza_l_sItemOUTold].CALLAZA_p_ValueConverted);


                                        // Each non-empty SubstN column names an item whose current
                                        // value replaces that name in the formula. The name plus
                                        // "Z" is replaced first, so that a longer sibling name is
                                        // not split by the shorter one.
                                        for (int callaza_l_iSubst = 1; callaza_l_iSubst <= 5; callaza_l_iSubst++)
                                        {
                                            if (!callaza_l_drRowPtab["Subst" + callaza_l_iSubst.ToString()].ToString().Equals(string.Empty))
                                            {
                                                if (callaza_l_sSelect.IndexOf(callaza_l_drRowPtab["Subst" + callaza_l_iSubst.ToString()] + "Z") > -1)
                                                    callaza_l_sSelect = callaza_l_sSelect.Replace(callaza_l_drRowPtab["Subst" + callaza_l_iSubst.ToString()] + "Z", CALLAZA_p_Items[ callaza_l_drRowPtab["Subst" + callaza_l_iSubst.ToString()] + "Z"].CALLAZA_p_ValueConverted);                                               
                                                        
                                                callaza_l_sSelect = callaza_l_sSelect.Replace(callaza_l_drRowPtab["Subst" + callaza_l_iSubst.ToString()].ToString(), CALLAZA_p_Items[callaza_l_drRowPtab["Subst" + callaza_l_iSubst.ToString()].ToString()].CALLAZA_p_ValueConverted);
                                            }
                                        }


                                        // The filled formula runs as a query. Its first row's
                                        // OutValue becomes the new output value, and a non-empty
                                        // Message column is shown to the user.
                                        DataTable callaza_l_dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
                                        double callaza_OutValueOld = double.Parse(callaza_l_sItemOUTValueOld);
                                        // With no rows, the old value is kept as the result, so
                                        // nothing is written and nothing is queued. A non-numeric
                                        // OutValue or snapshot value makes double.Parse throw.
                                        callaza_l_dOutValueOld = callaza_l_dt.Rows.Count > 0 ? double.Parse(callaza_l_dt.Rows[0]["OutValue"].ToString()) : callaza_OutValueOld;
                                        if (callaza_l_dt.Rows.Count > 0)
                                        {
                                            if (!callaza_l_dt.Rows[0]["Message"].ToString().Equals(string.Empty))
                                            {
                                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dt.Rows[0]["Message"].ToString());
                                            }
                                            CALLAZA_p_Items[callaza_l_sItemOUTold].CALLAZA_p_ValueConverted = callaza_l_dt.Rows[0]["OutValue"].ToString();
                                        }

                                        // Only a real change queues the output, which is what
                                        // stops the chain once values settle.
                                        if (callaza_OutValueOld != callaza_l_dOutValueOld)
                                        {
                                            callaza_l_alItemsOUTold.Add(callaza_l_sItemOUTold);
                                        }
                                    }
                                }
                            }

                            // The outputs changed in this pass become the next pass's inputs.
                            callaza_l_alItemsIN.Clear();
                            callaza_l_alItemsIN = (ArrayList)callaza_l_alItemsOUTold.Clone();

                            // When nothing is queued and the final pass has not run yet, one empty
                            // input is added if any rule has an empty ItemIN. Changes made in that
                            // final pass do not start another pass.
                            if (callaza_l_alItemsIN.Count == 0)
                                if (!callaza_l_bRetry)
                                {
                                    if (callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
                                        callaza_l_alItemsIN.Add("");
                                }

                        }

                        this.CALLAZA_p_SboForm.Freeze(false);
                        this.CALLAZA_p_SboForm.Update();
                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                // The snapshot is refreshed even when no rules exist, so the next edit compares
                // against the values now on the form.
                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_ex.Message);
            }
        }

        #region Summary 
        /// <summary>
        /// Method for creating thread for saving values to xml
        /// </summary>
        #endregion
        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The apartment state has to be set before Start. The button handler returns at
                // once while the export runs on this thread.
                Thread callaza_thrdSaveToXML = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_thrdSaveToXML.SetApartmentState(ApartmentState.STA);
                callaza_thrdSaveToXML.Start();
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_ex.Message);
            }
        }


        #region Summary 
        /// <summary>
        /// Method for saving values to xml
        /// </summary>
        #endregion
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // While this flag is set, the close handler refuses to close the form.
                callaza_i_bThread = true;

                DataTable callaza_l_dtConstans = null;
                DataSet callaza_l_dsSchema = new DataSet();
                CALLAZA_Vykazy callaza_l_cls_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // The encoding comes from callaza_i_sTypVystupu, which the constructor sets to
                // "UTF8".
                callaza_l_cls_Vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

                string callaza_l_sTemplateDPHNazov = "";

                //get data
                callaza_l_dtConstans = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);

                callaza_l_sTemplateDPHNazov = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;


                // The schema path is the schema folder, the namespace prefix, the template code
                // and the schema extension joined directly. For example, prefix "P", template "T"
                // and extension ".xsd" give "<folder>PT.xsd".
                callaza_l_dsSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sTemplateDPHNazov + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);


                // The generator receives this form as the value source, the loaded schema and the
                // constants table from command 2.
                callaza_l_cls_Vykazy.CALLAZA_m_GenerujXMLFromDataSet(this, callaza_l_sTemplateDPHNazov,
                                                             callaza_i_TemplateDphDir,
                                                             callaza_i_OutputFdfDir,
                                                             callaza_l_dsSchema,
                                                             callaza_l_dtConstans, false);

            }
            catch (Exception callaza_ex)
            {
                // Errors are shown here and not rethrown, because nothing outside the thread would
                // catch them.
                CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                // Cleared in finally, so a failed export still lets the form close.
                callaza_i_bThread = false;
            }
        }

        #region Summary 
        /// <summary>
        /// Method for Value transformation
        /// </summary>
        #endregion
        private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
        {
            // Holds the text being rearranged in both date cases below.
            string callaza_l_sDruhOpravnenejOsobyRucenia = "";
            try
            {
                switch (callaza_a_sNastavit)
                {
                    case "CALLAZA_EIC2":
                        // Joins the caption of label CALLAZA_LIC with the CALLAZA_EIC value into
                        // one text.
                        CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                        break;
                    case "CALLAZA_EDP2":
                        callaza_l_sDruhOpravnenejOsobyRucenia = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
                        if (callaza_l_sDruhOpravnenejOsobyRucenia != "")
                        {
                            // Takes the converted value as positions 0-3, 4-5 and 6-7 and writes
                            // them in reverse block order; for example, "AAAABBCC" becomes
                            // "CCBBAAAA". A non-empty value shorter than eight characters makes
                            // Substring throw.
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sDruhOpravnenejOsobyRucenia.Substring(6, 2) + callaza_l_sDruhOpravnenejOsobyRucenia.Substring(4, 2) + callaza_l_sDruhOpravnenejOsobyRucenia.Substring(0, 4);
                        }
                        else
                        {
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        break;
                    case "CALLAZA_ODPRR":
                        // Mapping for CALLAZA_ODPRR: with CALLAZA_HDPO not "Y", ODPR "1" gives "1"
                        // and ODPR "2" gives "3"; with "Y", they give "2" and "4". Any other ODPR
                        // value leaves CALLAZA_ODPRR unchanged.
                        if (CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
                        {
                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1"; //bezna pravidelna
                            else if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
                        }
                        else
                        {
                            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";
                            else if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
                                CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
                        }
                        break;
                    case "CALLAZA_ODPR":
                    case "CALLAZA_HDPO":
                        // Both keys are handled the same way, driven by the passed value rather
                        // than the key. "B" and "O" set ODPR to "1", "D" and "E" set ODPD to "1",
                        // "O" and "E" also tick HDPO, and any other value changes nothing.
                        switch (callaza_a_sHodnota)
                        {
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
                            default:
                                break;
                        }
                        break;

                    case "CALLAZA_EZNMP":
                        // Type "F" joins EZM and EZP with a space, type "P" copies EZN, and any
                        // other type clears the field.
                        if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")
                        {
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
                        // Type "F" rearranges EZDN as in the EDP2 case and appends EZEC, or clears
                        // the field when EZDN is empty. Type "P" copies EZIC, and any other type
                        // clears the field.
                        if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "F")

                        {
                            callaza_l_sDruhOpravnenejOsobyRucenia = CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
                            if (callaza_l_sDruhOpravnenejOsobyRucenia != "")
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = callaza_l_sDruhOpravnenejOsobyRucenia.Substring(6, 2) + callaza_l_sDruhOpravnenejOsobyRucenia.Substring(4, 2) + callaza_l_sDruhOpravnenejOsobyRucenia.Substring(0, 4);
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value += CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
                            }
                            else
                            {
                                CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                            }
                        }
                        else if (CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value == "P")
                        {
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
                        }
                        else
                        {
                            CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = "";
                        }
                        break;
                }
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_ex.Message);
            }
        }

        #region Summary 
        /// <summary>
        /// Method for deleting values
        /// </summary>
        #endregion
        private void CALLAZA_m_VynulujUdaje()
        {
            try
            {
                // Freezing avoids a redraw for each item; the finally block unfreezes even if
                // setting a value throws.
                CALLAZA_p_SboForm.Freeze(true);
                foreach (CALLAZA_Item callaza_l_Item in CALLAZA_p_Items)
                {
                    // Only UIDs that begin with "CALLAZA_ER" are zeroed. The snapshot is not
                    // refreshed here, so a later recalculation still compares against the values
                    // from before zeroing.
                    if (callaza_l_Item.CALLAZA_p_ItemUID.IndexOf("CALLAZA_ER", 0) == 0)
                    {
                        callaza_l_Item.CALLAZA_p_ValueConverted = "0";
                    }
                }
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_VynulujUdaje :: " + callaza_ex.Message);
            }
            finally
            {
                this.CALLAZA_p_SboForm.Freeze(false);
            }
        }

        #region Summary 
        /// <summary>
        /// Method for creating thread (CALLAZA_m_GetValuesDphKH0)
        /// </summary>
        #endregion
        private void CALLAZA_m_GetValuesDphKH0()
        {                
            try
            {
                // Runs the same calculation as the foreground path on a separate STA thread, so
                // the UI stays responsive; the background flag tells it to disable and re-enable
                // the buttons itself.
                Thread callaza_thrdGetValuesDphKH0 = new Thread(CALLAZA_m_GetValuesDphKH);
                callaza_thrdGetValuesDphKH0.SetApartmentState(ApartmentState.STA);
                callaza_thrdGetValuesDphKH0.Start();
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH0 :: " + callaza_ex.Message);
            }
        }
        #region Summary 
        /// <summary>
        /// Method for getting values for DPH-KH
        /// </summary>
        #endregion
        private void CALLAZA_m_GetValuesDphKH()
        {
            // Copied into a local first, because the finally block resets the field while this
            // method still needs to know its mode.
            bool callaza_l_bGenerovatVPozadi = callaza_i_bGenerovatVPozadi;
            try
            {                
                
                var callaza_l_sTemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                string callaza_l_sTypVystupu = "1";
                // Reset at the start of each run, so a block or error from an earlier run does not
                // stop the KH form from opening after a good run.
                callaza_i_bReturn = true;
                
                if (callaza_l_bGenerovatVPozadi)
                {
                    // In background mode, the KH, print and XML buttons are disabled while the
                    // procedure runs.
                    CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = false;  
                    CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                if (callaza_i_bReturn)
                {
                    ArrayList callaza_l_alTemplate = new ArrayList();
                    callaza_l_alTemplate.Add(callaza_l_sTemplateDPH);
                    // Procedure parameters
                    ArrayList callaza_l_alSpParams = new ArrayList();
                    // The parameters follow a fixed order: template code, timestamp, form number,
                    // output type "1", empty text, rounding flag "Y" or "N", conversion flag and a
                    // final empty text.
                    callaza_l_alSpParams = (ArrayList)callaza_l_alTemplate.Clone();
                    callaza_l_alSpParams.Add(callaza_i_sCasovaZnacka);
                    callaza_l_alSpParams.Add(callaza_i_iFormNumber);
                    callaza_l_alSpParams.Add(callaza_l_sTypVystupu);
                    callaza_l_alSpParams.Add("");
                    callaza_l_alSpParams.Add(callaza_i_bZaokruhlovanie ? "Y" : "N"); //Zaokrouhlování po jednotlivých datech
                    callaza_l_alSpParams.Add(callaza_i_sPrepocetCM); // Přepočet na cizí měnu
                    callaza_l_alSpParams.Add("");
                    // The variable is reused as the procedure suffix after its template value was
                    // copied into the parameters; a local-currency template calls "..._DPH_KH",
                    // and any other calls "..._DPHCM_KH".
                    if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                        callaza_l_sTemplateDPH = "DPH_KH";
                    else
                        callaza_l_sTemplateDPH = "DPHCM_KH";

                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                    // Procedure execution
                    CALLAZA_ResultSP callaza_l_MyResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sTemplateDPH, callaza_l_alSpParams, false);

                    if (!callaza_l_MyResult.CALLAZA_p_IsError)
                    {
                        // The run counts as blocked only when the column VYPOCET_BLOKOVANY exists
                        // and at least one row has the value 1; the user is told, and
                        // callaza_i_bReturn becomes false.
                        if(callaza_l_MyResult.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                            if(callaza_l_MyResult.CALLAZA_p_ResultTable.Rows.Count > 0)
                                if(callaza_l_MyResult.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                {
                                    callaza_i_bReturn = false;
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_01_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                                }
                    }
                    else
                    {
                        callaza_i_bReturn = false;
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_MyResult.CALLAZA_p_ErrorDescription);
                    }      

                    // Buttons are restored only on the normal path. The XML button is enabled only
                    // with rounding on, matching CALLAZA_m_LoadForm, and the completion message is
                    // shown after the buttons are restored.
                    if (callaza_l_bGenerovatVPozadi)
                    {
                        CALLAZA_p_Items["CALLAZA_BOKH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BFKH"].CALLAZA_p_SboItem.Enabled = true;                        
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKH_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                    }
                }

            }
            catch (Exception callaza_ex)
            {
                callaza_i_bReturn = false;
                // In background mode, an error whose message contains "Invalid Form" is passed to
                // CALLAZA_m_FormNull with this form instead of being shown; every other error is
                // shown in a message box.
                if ((callaza_ex.Message.IndexOf("Invalid Form") >= 0) && (callaza_l_bGenerovatVPozadi))
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKH: " + callaza_ex.Message);
                }
            }
            finally
            {
                // Resetting the field here means the next press of CALLAZA_BFKH decides the mode
                // again from the check box.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        #region Summary 
        /// <summary>
        /// Method for opening of form DPH-KH
        /// </summary>
        #endregion
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                // Opens the KH form with this form as its parent; it is also opened after a
                // successful foreground calculation.
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKHDPHCZ19", this, false);                                    
            }
            catch (Exception callaza_ex)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_ex.Message);
            }
        }
        #endregion

    }
}
