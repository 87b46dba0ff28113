/*
 * Drives an SAP Business One form that takes over the line values computed by a parent
 * CALLAZA_FDPDPH form, recalculates dependent lines when the user edits one, and prints, exports
 * or generates further output from them. The constructor loads SQL templates from the form's SQL
 * source file. CALLAZA_m_LoadForm then fills their placeholders with the parent's time stamp, form
 * number and template, copies the parent's result rows into the items and snapshots the CALLAZA_EK
 * values. Item presses dispatch to printing, XML export, KV generation and file picking, and
 * several of these run on STA threads. Validate events on CALLAZA_EK items trigger
 * CALLAZA_m_PrepocetHodnot, which pushes changes through the formula table and refreshes the
 * snapshot.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPH21 : CALLAZA_Form
    {
        // atributy
        public CALLAZA_AddOn CALLAZA_p_AddOn => callaza_i_clsAddOn;

        /// <summary>
        /// Resolved through the add-on on every access, so it always returns the business object
        /// the add-on holds at that moment; every SQL call in this form goes through it.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness => CALLAZA_p_AddOn.CALLAZA_p_Bussiness;

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH => callaza_i_clsFDPDPH;

        public string CALLAZA_p_DatumOd => callaza_i_sDatumOd;

        public string CALLAZA_p_DatumDo => callaza_i_sDatumDo;

        public string CALLAZA_p_Riadok => callaza_i_sRiadok;

        public string CALLAZA_p_PrepocetCM => callaza_i_sPrepocetCM;

        public string CALLAZA_p_ZdanObdobie => callaza_i_sZdanObdob;

        /// <summary>
        /// Month, quarter and year are read live from the form items as converted values, so they
        /// reflect whatever the user currently has in CALLAZA_EZOM, CALLAZA_EZOS and CALLAZA_EZOR;
        /// both list printers receive them as arguments.
        /// </summary>
        public string CALLAZA_p_Mesiac => CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;

        public string CALLAZA_p_Kvartal => CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;

        public string CALLAZA_p_Rok => CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;

        public string CALLAZA_p_NazovFirmy => CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;

        /// <summary>
        /// Joins four items as "EUL ECUL, EPSC EMES"; for example the values A, 1, 900 and B give
        /// "A 1, 900 B". With all four empty the result is " , " rather than an empty string,
        /// because the separators are always added.
        /// </summary>
        public string CALLAZA_p_Adresa => CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
                                                                               + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value
                                                                               + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;

        public string CALLAZA_p_CasovaZnacka => callaza_i_sCasovaZnacka;

        public int CALLAZA_p_FormNumber => callaza_i_iFormNumber;

        public string CALLAZA_p_MenaSablony => callaza_i_sMenaSablony;

        /// <summary>
        /// Reads item CALLAZA_ESAB, which CALLAZA_m_LoadForm fills from the parent; the FDF print,
        /// the XML export and both list printers all take the template name from this item.
        /// </summary>
        public string CALLAZA_p_TemplateDPH => CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

        public string CALLAZA_p_StatSablony => callaza_i_sStatSablony;

        public bool CALLAZA_p_Zaokruhlovanie => callaza_i_bZaokruhlovanie;

        public bool CALLAZA_p_SkupinovaDPH => callaza_i_bSkupinovaDPH;

        public string CALLAZA_p_DatabazaSKUP => callaza_i_sDatabazaSKUP;

        /// <summary>
        /// Reset to false at the start of every CALLAZA_m_GetValuesDphKV run and set to true only
        /// when option CALLAZA_ODPR is "3" and a file has been chosen, so it describes the most
        /// recent generation only.
        /// </summary>
        public bool CALLAZA_p_DodatocnyKV => callaza_i_bDodatocnyKV;

        /// <summary>
        /// Every string field is set to an empty string before any template is loaded, so the
        /// chains of Replace calls later on never run on null. A failure is rethrown as a new
        /// Exception carrying only the form name and the inner message.
        /// </summary>
        public CALLAZA_FDDPH21(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            try
            {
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
                callaza_i_sSelectKVDPHSablona = "";

                // CALLAZA_p_AddOn and CALLAZA_p_Bussiness read through this field, and
                // CALLAZA_m_SettingFormSelects uses both, so the assignment has to come before the
                // two calls below.
                callaza_i_clsAddOn = callaza_a_clsAddOn;

                CALLAZA_m_SettingParentForms();
                CALLAZA_m_SettingFormSelects();
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_FDDPH::" + callaza_a_Exception.Message);
            }
        }

        /// <summary>
        /// Compares the runtime type's full name as a string rather than testing with "is", so only
        /// an exact CALLAZA_FDPDPH parent is kept; any other parent, or none, leaves
        /// callaza_i_clsFDPDPH unset.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
            {
                callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
            }
        }

        /// <summary>
        /// Template 1 gets the add-on prefix and code substituted here. Its remaining placeholders
        /// are filled in two later stages: callaza_Znacka, callaza_FormNumber, callazaProcName and
        /// callaza_Sablona in CALLAZA_m_LoadForm, and the database and callaza_Akcia names per
        /// call. Template 2 is kept raw and is filled completely in CALLAZA_m_GetValuesDphKV.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            try
            {
                callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

                callaza_i_sSelectExecSPDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SettingFormSelects::" + callaza_a_Exception.Message);
            }
        }

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is filled before the base load handling runs, so the base sees items that
            // already hold the parent's values.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// On close, template 1 is run with callaza_Akcia set to 3, first for the company database
        /// and then, in group mode, again for the group database.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            string sSelectFinalProc = callaza_i_sSelectExecDPHCM;
            sSelectFinalProc = sSelectFinalProc.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
            // callaza_DatabazaSKUP2 becomes the company database only in group mode and is an
            // empty string otherwise.
            sSelectFinalProc = sSelectFinalProc.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
            // The trailing quote in each pattern limits the match to a name that ends right at the
            // quote, so a longer name that only begins with DPH_1 or DPHCM_1 is left alone.
            sSelectFinalProc = sSelectFinalProc.Replace("DPH_1\"", "DPH_13\"");
            sSelectFinalProc = sSelectFinalProc.Replace("DPHCM_1\"", "DPHCM_13\"");
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectFinalProc.Replace("callaza_Akcia", "3"));

            if (callaza_i_bSkupinovaDPH)
            {
                // The group call starts again from the stored template, so the _13 renames made
                // above are not part of this statement.
                sSelectFinalProc = callaza_i_sSelectExecDPHCM;
                sSelectFinalProc = sSelectFinalProc.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                sSelectFinalProc = sSelectFinalProc.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectFinalProc.Replace("callaza_Akcia", "3"));
            }

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Buttons CALLAZA_FDPH1 and CALLAZA_FDPH2 switch the visible pane; the list
                // printers later test PaneLevel 1 and 2.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FDPH1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FDPH2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                }

                // For a press on CALLAZA_BK07 the row code is "07". Substring(10, 2) needs at
                // least 12 characters, so the UID must carry two characters after the prefix.
                if (pVal.ItemUID.Length >= 6)
                {
                    // The two characters after the prefix are taken as the row code passed to
                    // the child form.
                    if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
                    {
                        // The row code is read by the child form through CALLAZA_p_Riadok, so it
                        // has to be set before CALLAZA_m_CreateForm is called.
                        callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
                    }
                    else
                    {
                        // Any other press clears the row code, so a child form opened later cannot
                        // pick up a stale value.
                        callaza_i_sRiadok = "";
                    }
                }
            }
            catch (Exception callaza_a_Exception)
            {
                // Errors are shown in a message box instead of being rethrown, and the finally
                // block still calls the base handler, so BubbleEvent is assigned on every path.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_Exception.Message, 1, "", "", "");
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
                case "CALLAZA_BNH":
                    // The split fields are filled before printing, so they hold current values
                    // when this form is passed to the report generator.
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
                case "CALLAZA_BNHP":
                    CALLAZA_m_NastaveniePrePotvrdenie();
                    CALLAZA_m_NaplnItemsLevel3Potvrdenie();
                    CALLAZA_m_PrintPotvrdenie();
                    break;
                case "CALLAZA_BXML":
                    if (CALLAZA_m_KontrolaHodnot())
                    {
                        // The export runs on its own thread, so this handler returns before the
                        // XML file has been written.
                        CALLAZA_m_SaveToXML();
                    }
                    break;
                case "CALLAZA_BFKV":
                    // iError starts at 1, which means proceed. It drops to 0 only when option 3 is
                    // chosen without a file; that case shows the localized message and skips
                    // generation.
                    int iError = 1;

                    if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile == "")
                    {
                        iError = 0;
                        callaza_i_sErrMsg =
                            CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                                "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
                    }

                    if (iError == 1)
                    {
                        // "Y" in CALLAZA_HGKV runs the generation on a separate thread. In that
                        // case the child form is not opened here; the user opens it later with
                        // CALLAZA_BOKV.
                        callaza_i_bGenerovatVPozadi = CALLAZA_p_Items["CALLAZA_HGKV"].CALLAZA_p_Value == "Y";
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            // The background path returns at once and does not look at
                            // callaza_i_bReturn; when the thread finishes, it shows its own
                            // completion message.
                            CALLAZA_m_GetValuesDphKV0();
                        }
                        else
                        {
                            // On the synchronous path callaza_i_bReturn is false after any error
                            // or blocked calculation, so the child form opens only when generation
                            // succeeded.
                            CALLAZA_m_GetValuesDphKV();

                            if (callaza_i_bReturn)
                            {
                                // callaza_i_iDatumOd is the period start as a yyyyMMdd integer,
                                // e.g. 20240315. Dates from 20250101 on use the 25 layout, dates
                                // from 20230701 on use the 23 layout, and older dates use the 21
                                // layout. These cut-offs must stay the same as the ones in
                                // CALLAZA_m_OpenForm.
                                if (callaza_i_iDatumOd >= 20250101)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH25", this);
                                }
                                else if (callaza_i_iDatumOd >= 20230701)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH23", this);
                                }
                                else
                                {
                                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH21", this);
                                }
                            }
                        }
                    }

                    break;
                case "CALLAZA_BOKV":
                    CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_ODPR":
                // All three options of the same group share one handler, which enables or disables
                // the file controls from the current CALLAZA_ODPR value.
                case "CALLAZA_ODPO":
                case "CALLAZA_ODPD":
                    CALLAZA_m_HandleODPR();
                    break;
                case "CALLAZA_BFRKV":
                    CALLAZA_m_SetFile();
                    break;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Every validated item is flagged as changed before any checks run, including items
            // that the rest of this method ignores.
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            if (pVal.ItemUID.IndexOf("CALLAZA_EK") > -1 && pVal.ItemChanged)
            {
                // IndexOf with start Length-1 and count 1 looks at the last character only, so
                // CALLAZA_EK05Z counts as a sign item while CALLAZA_EK05 does not.
                if (pVal.ItemUID.IndexOf("Z", (pVal.ItemUID.Length - 1), 1) > -1)
                {
                    // A sign item accepts only "+" or "-". Any other entry is replaced by the
                    // snapshot sign and its changed flag is cleared, so no recalculation runs for
                    // it.
                    if (!CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+")
                        && !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
                    {
                        // The snapshot keeps signs as -1 or 1 (see CALLAZA_m_NacitanieHodnot), so
                        // "-1" maps back to "-" and every other stored value maps to "+".
                        CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted
                            = callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+";
                        CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
                    }
                    else
                    {
                        CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                    }
                }
                else
                {
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            else if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_EFRKV")
            {
                // A path typed by hand is stored directly, so KV generation uses it just as it
                // would use a path chosen through the file dialog.
                callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFRKV"].CALLAZA_p_Value;
            }
            
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            // nesmie sa zavriet nikdy ak este nie su zapisane...

            try
            { 
                // callaza_i_bThread is true while the XML export thread or the file picker thread
                // runs, so the form refuses to close until they finish. The KV background thread
                // does not set this flag.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;
                }
            }
            catch
            {
            }

            // When closing is refused, BubbleEvent stays false and the base handler is not called
            // at all.
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Copies the computed return from the parent form, fills in the SQL placeholders, and
        /// takes a snapshot of the line values. This assumes CALLAZA_p_ParentFormFDPDPH is set;
        /// several accesses before the null check would fail without it.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons();

                // Form number, time stamp, currency, state and rounding are copied from the parent
                // first, because the template substitutions below depend on them.
                callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
                callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
                callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
                callaza_i_sStatSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
                callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // Template 3 is used when the template currency equals the local currency and
                // template 4 otherwise. Both then get the same time stamp and form number
                // substitutions.
                if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
                {
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
                }
                else
                {
                    callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
                }

                // Template 5 is the per-row select used when importing a file; callaza_Sekcia and
                // the callaza_<column> placeholders are filled row by row in
                // CALLAZA_m_GetValuesDphKV.
                callaza_i_sInsertIntoXMLTable1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
                callaza_i_sInsertIntoXMLTable1 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sInsertIntoXMLTable1 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // Template 6 returns the schema name for the imported file; callaza_DatumOd is
                // filled only at import time.
                callaza_i_sSelectKVDPHSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
                callaza_i_sSelectKVDPHSablona = callaza_i_sSelectKVDPHSablona.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sSelectKVDPHSablona = callaza_i_sSelectKVDPHSablona.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                callaza_i_sSelectKVDPHSablona = callaza_i_sSelectKVDPHSablona.Replace("callaza_Sablona", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH);

                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

                // Group mode is taken from the parent's CALLAZA_HSKDPH item, and the flag is
                // derived from the copied value, so only "Y" enables it.
                CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
                callaza_i_bSkupinovaDPH = CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y";
                callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;

                if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
                {
                    // In local currency the combo lists the company database first and the group
                    // database second, with index 0 selected. The list printers pass the selected
                    // value on as their database argument.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");

                    if (callaza_i_bSkupinovaDPH)
                    {
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
                        ((ComboBox)CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox).Select(0, BoSearchKey.psk_Index);
                    }
                    else
                    {
                        // The group checkbox is hidden only when no group database is configured;
                        // the database label and combo are hidden in every non-group case.
                        if (callaza_i_sDatabazaSKUP == "")
                            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;

                        CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                        CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                    }
                }
                else
                {
                    // In a foreign currency template 1 targets DPHCM_1. The recalculated-documents
                    // list is hidden and disabled, and all group controls are hidden.
                    callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
                    CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);

                    CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;

                    CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
                    CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
                }

                DataRow dr1 = null;

                callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

                if (CALLAZA_p_ParentFormFDPDPH != null)
                {
                    // Without rounding, the decimal count comes from the company's TotalsAccuracy
                    // setting, for example "4" gives 4, and XML export is disabled. With rounding
                    // it is fixed at 2. The value caps the decimal digits written into the split
                    // fields.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
                    {
                        string sTotalsAccuracy = "";
                        CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sTotalsAccuracy);
                        callaza_i_iTotalsAccuracy = int.Parse(sTotalsAccuracy);
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                    }
                    else
                    {
                        callaza_i_iTotalsAccuracy = 2;
                    }

                    // The parent's recalculation flag is kept as "Y" or "N" text, because it is
                    // passed that way to stored procedures and to the document list print.
                    if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
                    {
                        CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
                        callaza_i_sPrepocetCM = "N";
                    }
                    else
                    {
                        callaza_i_sPrepocetCM = "Y";
                    }

                    callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
                    callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
                    // This integer both selects the child form layout and is passed to the KV
                    // procedures as a string.
                    callaza_i_iDatumOd = int.Parse(
                        CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;

                    callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                    callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

                    // The template name is the last placeholder filled in template 1, so after
                    // this line only the database and callaza_Akcia names are left for the close
                    // handler.
                    callaza_i_sSelectExecDPHCM
                        = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

                    // Only the first result row is used. Each column whose name matches an item
                    // UID sets that item, and columns without a matching item are ignored.
                    if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
                    {
                        dr1 = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
                        foreach (DataColumn dataColumn in dr1.Table.Columns)
                        {
                            if (CALLAZA_p_Items.CALLAZA_m_Contains(dataColumn.ColumnName))
                            {
                                CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_ValueConverted = dr1[dataColumn.ColumnName].ToString();
                            }
                        }
                    }
                }

                // The snapshot table holds the previous values of the CALLAZA_EK items, and the
                // recalculation formulas read their "old" values from it.
                callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
                callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
                callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));
                // The snapshot is taken after the first result row has been applied, so the old
                // values start out equal to the loaded values.
                CALLAZA_m_NacitanieHodnot();

                // The formula table is loaded once; CALLAZA_m_PrepocetHodnot retries the load if
                // it failed here.
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // This second result is applied after the snapshot was taken, so the snapshot
                // still holds the earlier values of these lines until the next
                // CALLAZA_m_NacitanieHodnot call.
                if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
                {
                    dr1 = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
                    // dr1 is used only to reach its table; every row is applied. A Kolonka value
                    // of e.g. "05" targets item CALLAZA_EK05.
                    foreach (DataRow row in dr1.Table.Rows)
                    {
                        if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + row["Kolonka"].ToString()))
                        {
                            CALLAZA_p_Items["CALLAZA_EK" + row["Kolonka"].ToString()].CALLAZA_p_ValueConverted = row["Hodnota"].ToString();
                        }
                    }
                }

                // The reports directory is the fallback start folder for the file dialog when no
                // output directory is configured.
                callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
                // Sets the file-picker controls to match the current value of the CALLAZA_ODPR
                // option.
                CALLAZA_m_HandleODPR();
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_a_Exception.Message);
            }
        }

        /// <summary>
        /// Calls sp_&lt;prefix&gt;&lt;code&gt;_DPH_Ptab with the template name and an empty second
        /// argument. Only on success is the result stored and the loaded flag set; on an error the
        /// message is shown and the flag stays false, so a later call tries again.
        /// </summary>
        private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
        {
            try
            {
                ArrayList alParams = new ArrayList();
                alParams.Add(callaza_a_sTemplateDPH);
                alParams.Add("");

                CALLAZA_ResultSP drSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", alParams, false);
                if (!drSP.CALLAZA_p_IsError)
                {
                    callaza_i_dtValuesPtab = drSP.CALLAZA_p_ResultTable;
                    callaza_i_bValuesPtab = true;
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(drSP.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + callaza_a_Exception.Message);
            }
        }

        private void CALLAZA_m_GetValuesDphKV0()
        {
            try
            {
                // A plain STA thread is started and not joined. The method run on the thread
                // disables the buttons itself and clears callaza_i_bGenerovatVPozadi when it ends.
                Thread t = new Thread(CALLAZA_m_GetValuesDphKV);
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + callaza_a_Exception.Message);
            }
        }

        private void CALLAZA_m_GetValuesDphKV()
        {
            // The background flag is copied at once, because the finally block clears the shared
            // field, while the rest of this run still has to know which mode it is in.
            bool bGIB = callaza_i_bGenerovatVPozadi;
            DataTable dt = null;
            callaza_i_bDodatocnyKV = false;
            try
            {
                string sTemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                // The action code sent to the procedures is "1" by default and "10" when option 3
                // is used with a file; the same code goes to the group pre-check and to the main
                // procedure.
                string sAkcia = "1";

                if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile != "")
                {
                    callaza_i_bDodatocnyKV = true;
                    sAkcia = "10";
                }

                callaza_i_bReturn = true;

                if (bGIB)
                {
                    // These buttons stay disabled for the whole background run. They are
                    // re-enabled near the end of the main branch, and CALLAZA_BXML only when
                    // rounding is on, which matches CALLAZA_m_LoadForm.
                    CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
                    CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
                }

                if (callaza_i_bSkupinovaDPH)
                {
                    // The group pre-check fills every placeholder of template 2: the group
                    // database, template, time stamp, form number, action, an empty section,
                    // rounding Y or N, the recalculation flag and the start date.
                    string sSelectFinalProc = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_Sablona", sTemplateDPH);
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_Akcia", sAkcia);
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_Sekcia", "");
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie ? "Y" : "N");
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
                    sSelectFinalProc = sSelectFinalProc.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());

                    DataTable dtkv = null;

                    CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectFinalProc, out dtkv, false,
                        CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

                    // An empty result from the pre-check leaves callaza_i_bReturn true.
                    if (dtkv.Rows.Count > 0)
                    {
                        // A "0" in the first column means proceed, unless a row has
                        // VYPOCET_BLOKOVANY equal to 1. Any other value stops the run and shows
                        // the second column as the message.
                        if (dtkv.Rows[0][0].ToString() == "0")
                        {
                            if (dtkv.Columns.Contains("VYPOCET_BLOKOVANY"))
                            {
                                if (dtkv.Rows.Count > 0)
                                {
                                    if (dtkv.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                    {
                                        callaza_i_bReturn = false;
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                                            CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                                                "CALLAZA_m_GetValuesDphKV_01"), 1,
                                            CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                    }
                                }
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtkv.Rows[0][1].ToString());
                        }
                    }
                }

                if (callaza_i_bReturn)
                {
                    // Parameter order for the KV procedure: template, time stamp, form number,
                    // action, empty section, rounding Y or N, recalculation flag, company database
                    // in group mode or else empty, start date.
                    ArrayList alParams1 = new ArrayList();
                    alParams1.Add(sTemplateDPH);

                    ArrayList alParams = new ArrayList();
                    alParams = (ArrayList)alParams1.Clone();
                    alParams.Add(callaza_i_sCasovaZnacka);
                    alParams.Add(callaza_i_iFormNumber);
                    alParams.Add(sAkcia);
                    alParams.Add("");
                    alParams.Add(callaza_i_bZaokruhlovanie ? "Y" : "N");
                    alParams.Add(callaza_i_sPrepocetCM);
                    alParams.Add(callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
                    alParams.Add(callaza_i_iDatumOd.ToString());

                    // The procedure name is sp_<prefix><code>_DPH_KV in local currency and
                    // sp_<prefix><code>_DPHCM_KV otherwise; sTemplateDPH is reused to hold this
                    // suffix.
                    sTemplateDPH = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony ? "DPH_KV" : "DPHCM_KV";

                    CALLAZA_p_SboApplication.StatusBar.SetText(
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                            "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    // The SQLClient module parameter selects the runner: "1" uses the ADO.NET
                    // procedure call, and any other value uses the business object's stored
                    // procedure runner.
                    callaza_i_bSQLClient =
                        CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1";
                    if (!callaza_i_bSQLClient)
                    {
                        CALLAZA_ResultSP drSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sTemplateDPH, alParams, false);
                        // On the runner path a blocked calculation is detected from any result row
                        // whose VYPOCET_BLOKOVANY is 1, the same test the pre-check uses.
                        if (!drSP.CALLAZA_p_IsError)
                        {
                            if (drSP.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
                            {
                                if (drSP.CALLAZA_p_ResultTable.Rows.Count > 0)
                                {
                                    if (drSP.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                    {
                                        callaza_i_bReturn = false;
                                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                                            CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                                                "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                    }
                                }
                            }
                        }
                        else
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(drSP.CALLAZA_p_ErrorDescription);
                        }
                    }
                    else
                    {
                        dt = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + sTemplateDPH, alParams, out callaza_i_sErrMsg, false);

                        // On the ADO.NET path an error message is shown and processing stops.
                        if (callaza_i_sErrMsg != "")
                        {
                            callaza_i_bReturn = false;
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        else if (dt.Columns.Contains("VYPOCET_BLOKOVANY"))
                        {
                            if (dt.Rows.Count > 0)
                            {
                                if (dt.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                                {
                                    callaza_i_bReturn = false;
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(
                                        CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                                            "CALLAZA_m_GetValuesDphKV_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                                }
                            }
                        }
                    }

                    // The imported file is processed only after a successful calculation and only
                    // when the run is a supplementary one.
                    if (callaza_i_bDodatocnyKV && callaza_i_bReturn)
                    {
                        DataSet dsSablonaKVDPH = new DataSet();

                        // Template 6 yields the schema name. The file at <schema
                        // dir><prefix><name><extension> defines the tables, and ReadXml then loads
                        // the chosen file into them.
                        string zSablonaKVDPH1 = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectKVDPHSablona.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString()));

                        dsSablonaKVDPH.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + zSablonaKVDPH1 + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
                        dsSablonaKVDPH.ReadXml(callaza_i_sFile);

                        string sSelectFinalProc2;
                        string sSelectFinalProc1 = "";

                        int iCount;

                        string sSekcia = "";

                        // Only the listed sections are copied into the database; every other table
                        // in the data set, including any header table, is skipped.
                        foreach (DataTable sekcia in dsSablonaKVDPH.Tables)
                        {
                            sSekcia = sekcia.TableName;

                            switch (sSekcia)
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
                                    iCount = 0;

                                    foreach (DataRow dr in sekcia.Rows)
                                    {
                                        sSelectFinalProc2 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_Sekcia", sekcia.TableName);

                                        foreach (DataColumn dc in sekcia.Columns)
                                        {
                                            if (dc.ColumnName != "Transakcie_Id")
                                            {
                                                // Empty Mn and S values become an unquoted 0. All
                                                // other columns replace their quoted placeholder
                                                // with the quoted value, with single quotes doubled,
                                                // so a'b becomes 'a''b'.
                                                if (dc.ColumnName == "Mn" && dr[dc.ColumnName].ToString() == "")
                                                {
                                                    sSelectFinalProc2 = sSelectFinalProc2.Replace("callaza_Mn", "0");
                                                }
                                                else if (dc.ColumnName == "S" && dr[dc.ColumnName].ToString() == "")
                                                {
                                                    sSelectFinalProc2 = sSelectFinalProc2.Replace("callaza_S", "0");
                                                }
                                                else
                                                {
                                                    sSelectFinalProc2 = sSelectFinalProc2.Replace("'callaza_" + dc.ColumnName + "'", "'" + dr[dc.ColumnName].ToString().Replace("'", "''") + "'");
                                                }
                                            }
                                        }

                                        // Rows are joined with union, so identical rows within one
                                        // batch reach the insert only once.
                                        sSelectFinalProc1 += (sSelectFinalProc1 != "" ? " union " : "")
                                                + sSelectFinalProc2;

                                        iCount += 1;

                                        // A batch is prefixed with the insert template and run
                                        // after every 20 rows. iCount restarts for each section
                                        // while the pending text carries over, so 5 rows in A1
                                        // followed by 20 in A2 send one batch of 25.
                                        if (iCount == 20)
                                        {
                                            sSelectFinalProc1 = callaza_i_sInsertIntoXMLTable + sSelectFinalProc1;
                                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelectFinalProc1);
                                            iCount = 0;
                                            sSelectFinalProc1 = "";
                                        }
                                    }

                                    break;
                            }
                        }

                        // Rows left over after the last section are flushed here; for example 45
                        // rows in one section run as 20, 20 and then 5.
                        if (sSelectFinalProc1 != "")
                        {
                            sSelectFinalProc1 = callaza_i_sInsertIntoXMLTable + sSelectFinalProc1;
                            CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelectFinalProc1);
                        }
                    }

                    if (bGIB)
                    {
                        CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
                        CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;

                        // In background mode the user is told that the run has finished and then
                        // opens the child form with CALLAZA_BOKV.
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (Exception callaza_a_Exception)
            {
                // Any exception marks the run as failed, so the synchronous caller does not open
                // the child form.
                callaza_i_bReturn = false;

                // In background mode an "Invalid Form" error is passed to CALLAZA_m_FormNull
                // instead of being shown.
                if (callaza_a_Exception.Message.IndexOf("Invalid Form") >= 0 && bGIB)
                {
                    CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + callaza_a_Exception.Message);
                }
            }
            finally
            {
                // The background flag and the status bar are cleared on every outcome, including
                // failures.
                callaza_i_bGenerovatVPozadi = false;
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// Opens the same child layouts as the synchronous path after CALLAZA_BFKV, using the same
        /// date cut-offs; after a background run the user reaches the child form only through this
        /// method.
        /// </summary>
        private void CALLAZA_m_OpenForm()
        {
            try
            {
                if (callaza_i_iDatumOd >= 20250101)
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH25", this);
                }
                else if (callaza_i_iDatumOd >= 20230701)
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH23", this);
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH21", this);
                }
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_a_Exception.Message);
            }
        }

        private void CALLAZA_m_PrintDPH()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                        "CALLAZA_m_LoadingBegin_02"),
                    BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The report is generated as FDF in save1 mode from the template named in
                // CALLAZA_ESAB, reading templates from the templates directory and writing to the
                // reports directory.
                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness) {
                    CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1
                };

                clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + callaza_a_Exception.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                        "CALLAZA_m_LoadingBegin_02"),
                    BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // State "SK" and currency "EUR" are passed as fixed values rather than taken from
                // the template's state and currency.
                CALLAZA_TlacDPHZoznamDokladov clsTlac = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness)
                {
                    CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy,
                    CALLAZA_p_Adresa = CALLAZA_p_Adresa,
                    CALLAZA_p_StatSablony = "SK",
                    CALLAZA_p_FormNumber = callaza_i_iFormNumber,
                    CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka
                };

                // On pane 1 or 2, choosing "2" in CALLAZA_OZDTV1 sets Akcia2 to a blank and Akcia3
                // to "E"; on other panes, or with other choices, the printer keeps its own
                // defaults.
                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                        {
                            if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                            {
                                clsTlac.CALLAZA_p_Akcia2 = " ";
                                clsTlac.CALLAZA_p_Akcia3 = "E";
                            }

                            break;
                        }
                }

                clsTlac.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR", CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_a_Exception.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintZoznamPrepocDokladov()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(
                    CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                    BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // Works like the document list above but takes no recalculation flag; its button
                // is hidden in a foreign currency and disabled when the parent has no
                // recalculation.
                CALLAZA_TlacDPHZoznamPrepocDokladov clsTlac = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness)
                {
                    CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
                    CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy,
                    CALLAZA_p_Adresa = CALLAZA_p_Adresa,
                    CALLAZA_p_StatSablony = "SK",
                    CALLAZA_p_FormNumber = callaza_i_iFormNumber,
                    CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka
                };

                switch (CALLAZA_p_SboForm.PaneLevel)
                {
                    case 1:
                    case 2:
                        {
                            if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
                            {
                                clsTlac.CALLAZA_p_Akcia2 = " ";
                                clsTlac.CALLAZA_p_Akcia3 = "E";
                            }

                            break;
                        }
                }

                clsTlac.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR", CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_a_Exception.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_PrintPotvrdenie()
        {
            try
            {
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                        "CALLAZA_m_LoadingBegin_02"),
                    BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness) {
                    CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1
                };

                // The confirmation template name is the procedure template name plus
                // "_Potvrdenie", so a template X prints X_Potvrdenie.
                clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this,
                    callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + callaza_a_Exception.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        private void CALLAZA_m_NastaveniePrePotvrdenie()
        {
            try
            {
                // CALLAZA_EULC is cleared and then set to CALLAZA_EUL and CALLAZA_ECUL joined by a
                // space; CALLAZA_EICO is cleared so that the branch below always decides its
                // value.
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
                CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;

                // The confirmation uses CALLAZA_EIC when it is filled in, and falls back to
                // CALLAZA_ERC otherwise.
                if (!CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
                }
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + callaza_a_Exception.Message);
            }
        }

        /// <summary>
        /// Refreshes the old-value snapshot for all CALLAZA_EK items. Sign items (any UID that
        /// ends with "Z") are stored as -1 or 1, and all other items as their converted text. US
        /// culture is set first, so numbers are read with "." as the decimal separator.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnot()
        {
            try
            {
                // The table is cleared first, so repeated calls replace the snapshot instead of
                // adding duplicate rows.
                callaza_i_dtValuesItemsOld.Clear();
                CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

                DataRow dr1;
                foreach (CALLAZA_Item item in CALLAZA_p_Items)
                {
                    // The test matches CALLAZA_EK anywhere in the UID, so sign items such as
                    // CALLAZA_EK05Z are stored next to their value items.
                    if (item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
                    {
                        dr1 = callaza_i_dtValuesItemsOld.NewRow();
                        dr1["ItemUID"] = item.CALLAZA_p_SboItem.UniqueID;
                        if (item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
                        {
                            // "-" is stored as -1, and anything else, including an empty sign, is
                            // stored as 1; the string column keeps them as "-1" and "1".
                            dr1["Value"] = item.CALLAZA_p_ValueConverted == "-" ? -1 : 1;
                        }
                        else
                        {
                            dr1["Value"] = item.CALLAZA_p_ValueConverted;
                        }

                        callaza_i_dtValuesItemsOld.Rows.Add(dr1);
                    }
                }
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + callaza_a_Exception.Message);
            }
        }

        /// <summary>
        /// Propagates one edit breadth-first through the formula table. Each round runs, in
        /// IDRiadku order, every formula row whose ItemIN is an item changed in the previous round,
        /// writes OutValue and any Znamienko into ItemOUT, and queues the outputs that changed.
        /// When nothing is queued, the rows with an empty ItemIN run once as a final round; then
        /// the snapshot is refreshed.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
        {
            ArrayList alInput = new ArrayList();
            ArrayList alOutput = new ArrayList();

            string sOut = "";

            string sSelectFinalProc = string.Empty;

            string sValOld = string.Empty;
            string sValOld1 = string.Empty;

            double dValOld;
            double dValNew;

            bool bLoop = false;
            bool bFrozen = false;

            try
            {
                if (!callaza_i_bValuesPtab)
                {
                    CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
                }

                // Without formula rows no recalculation runs, but the snapshot is still refreshed
                // below, so the edited value becomes the new old value.
                if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
                {
                    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD",
                            "CALLAZA_m_LoadingBegin_03"),
                        BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    CALLAZA_p_SboForm.Freeze(true);
                    bFrozen = true;

                    alInput.Add(callaza_a_sItemUID);

                    while (alInput.Count > 0 && !bLoop)
                    {
                        alOutput.Clear();

                        foreach (object alElement in alInput)
                        {
                            // An empty element marks the final round of rows with empty ItemIN;
                            // setting bLoop ends the while loop after this round.
                            if (alElement.ToString().Equals(string.Empty))
                            {
                                bLoop = true;
                            }

                            string sZnamienko;
                            string sPomZnamienko;

                            foreach (DataRow dr in callaza_i_dtValuesPtab.Select("ItemIN='" + alElement.ToString() + "'", "IDRiadku"))
                            {
                                sOut = dr["ItemOUT"].ToString();

                                // Rows without a formula are skipped entirely, so their outputs
                                // are never set or queued.
                                if (!dr["Vzorec"].ToString().Equals(string.Empty))
                                {
                                    sSelectFinalProc = string.Empty;

                                    sValOld = string.Empty;
                                    sValOld1 = string.Empty;
                                    sPomZnamienko = string.Empty;
                                    if (!alElement.ToString().Equals(string.Empty))
                                    {
                                        // Select(...)[0] throws if an item has no snapshot row, so
                                        // every ItemIN and ItemOUT must be a CALLAZA_EK item.
                                        sValOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + alElement.ToString() + "'")[0]["Value"].ToString();
                                    }

                                    sValOld1 = callaza_i_dtValuesItemsOld.Select("ItemUID='" + sOut + "'")[0]["Value"]
                                        .ToString();

                                    // Longer tokens are replaced before their prefixes:
                                    // ItemINZold, ItemINold, ItemINZ, ItemIN, then ItemOUTold and
                                    // ItemOUT. Replacing ItemIN first would turn ItemINold into a
                                    // value followed by "old".
                                    sSelectFinalProc = dr["Vzorec"].ToString();

                                    // For rows of the final round the input tokens are left in the
                                    // formula text, so such formulas may use only output and
                                    // SubstN tokens.
                                    if (!alElement.ToString().Equals(string.Empty))
                                    {
                                        if (sSelectFinalProc.IndexOf("ItemINZold") > -1)
                                        {
                                            // ItemINZold reads the old sign of the input's sign
                                            // field (the UID plus "Z" unless the UID already
                                            // ends with "Z"); the value is -1 or 1.
                                            sPomZnamienko
                                                = callaza_i_dtValuesItemsOld.Select("ItemUID='" + alElement.ToString()
                                                                                + (alElement.ToString().EndsWith("Z") == false
                                                                                    ? "Z"
                                                                                    : "") + "'")[0]["Value"].ToString();
                                            sSelectFinalProc = sSelectFinalProc.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(sPomZnamienko));
                                        }

                                        sSelectFinalProc
                                            = sSelectFinalProc.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(sValOld));

                                        if (sSelectFinalProc.IndexOf("ItemINZ") > -1)
                                        {
                                            sSelectFinalProc
                                                = sSelectFinalProc.Replace("ItemINZ",
                                                    CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[alElement.ToString()
                                                                + (alElement.ToString().EndsWith("Z") == false
                                                                    ? "Z"
                                                                    : "")].CALLAZA_p_ValueConverted));
                                        }
                                        sSelectFinalProc
                                            = sSelectFinalProc.Replace("ItemIN",
                                                CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[alElement.ToString()].CALLAZA_p_ValueConverted));
                                    }

                                    sSelectFinalProc
                                        = sSelectFinalProc.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(sValOld1));
                                    sSelectFinalProc
                                        = sSelectFinalProc.Replace("ItemOUT",
                                            CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[sOut].CALLAZA_p_ValueConverted));

                                    // Columns Subst1 to Subst9 name items whose current values
                                    // replace those names in the formula. A name followed by Z is
                                    // replaced by that sign item's value plus "1", so "-" becomes
                                    // "-1" and an empty sign becomes "1", which works as a
                                    // multiplier.
                                    for (int i = 1; i <= 9; i++)
                                    {
                                        if (!dr["Subst" + i.ToString()].ToString().Equals(string.Empty))
                                        {
                                            if (sSelectFinalProc.IndexOf(dr["Subst" + i.ToString()] + "Z") > -1)
                                            {
                                                sSelectFinalProc
                                                    = sSelectFinalProc
                                                        .Replace(dr["Subst" + i.ToString()] + "Z", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[dr["Subst" + i.ToString()] + "Z"].CALLAZA_p_ValueConverted) + "1");
                                            }

                                            sSelectFinalProc
                                                = sSelectFinalProc.Replace(dr["Subst" + i.ToString()].ToString(),
                                                    CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[dr["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted));
                                        }
                                    }

                                    // The finished formula is run as SQL, and the first row is
                                    // read for the OutValue, Message and Znamienko columns.
                                    DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectFinalProc);

                                    // The old output value is parsed with the current culture,
                                    // which CALLAZA_m_NacitanieHodnot set to US. A formula without
                                    // a row leaves the output as it is.
                                    dValOld = double.Parse(sValOld1);
                                    dValNew = dt.Rows.Count > 0 ? double.Parse(dt.Rows[0]["OutValue"].ToString()) : dValOld;

                                    sZnamienko = string.Empty;

                                    if (dt.Rows.Count > 0)
                                    {
                                        if (!dt.Rows[0]["Message"].ToString().Equals(string.Empty))
                                        {
                                            // A non-empty message is shown, but the output is
                                            // still written and propagation goes on.
                                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dt.Rows[0]["Message"].ToString(), 1, "", "", "");
                                        }

                                        CALLAZA_p_Items[sOut].CALLAZA_p_ValueConverted = dt.Rows[0]["OutValue"].ToString();
                                        if (!dt.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                                        {
                                            // The sign before the update is kept, so a change of
                                            // sign can be detected even when the number stays the
                                            // same.
                                            sZnamienko = CALLAZA_p_Items[sOut + "Z"].CALLAZA_p_ValueConverted;

                                            CALLAZA_p_Items[sOut + "Z"].CALLAZA_p_ValueConverted = dt.Rows[0]["Znamienko"].ToString();
                                        }
                                    }

                                    // Values are compared as doubles: 100 to 120 queues the output
                                    // item, while 100 to 100 with the sign going from "+" to "-"
                                    // queues only the sign item.
                                    if (dValOld != dValNew)
                                    {
                                        alOutput.Add(sOut);
                                    }
                                    else
                                    {
                                        if (dt.Rows.Count > 0 && !dt.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && sZnamienko != CALLAZA_p_Items[sOut + "Z"].CALLAZA_p_ValueConverted)
                                        {
                                            alOutput.Add(sOut + "Z");
                                        }
                                    }
                                }
                            }
                        }

                        alInput.Clear();
                        alInput = (ArrayList)alOutput.Clone();

                        // The final round is added only once, because after it runs bLoop stays
                        // true and the while condition stops.
                        if (alInput.Count == 0 && !bLoop && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0) // kopirovanie hodnot
                        {
                            alInput.Add("");
                        }
                    }

                    // When an exception is thrown inside the loop, the finally block unfreezes the form.
                    CALLAZA_p_SboForm.Freeze(false);
                    bFrozen = false;
                    // The form is unfrozen before Update, so all recalculated values are drawn in
                    // one refresh.
                    CALLAZA_p_SboForm.Update();

                    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                }

                CALLAZA_m_NacitanieHodnot();
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_a_Exception.Message);
            }
            finally
            {
                if (bFrozen)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        /// <summary>
        /// Returns its input unchanged. It only requires that any text other than empty, "+" or "-"
        /// parses as a finite invariant-culture number. "12.5" and "1e3" pass, while "12,5" throws
        /// a FormatException, which CALLAZA_m_PrepocetHodnot wraps with the form name.
        /// </summary>
        private string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sHodnota)
        {
            if (callaza_a_sHodnota == "" || callaza_a_sHodnota == "+" || callaza_a_sHodnota == "-")
            {
                return callaza_a_sHodnota;
            }

            double dHodnota;
            if (!double.TryParse(callaza_a_sHodnota, NumberStyles.Float, CultureInfo.InvariantCulture, out dHodnota)
                || double.IsNaN(dHodnota) || double.IsInfinity(dHodnota))
            {
                throw new FormatException("Invalid numeric value: " + callaza_a_sHodnota);
            }

            return callaza_a_sHodnota;
        }

        private void CALLAZA_m_NaplnItemsLevel3()
        {
            string sVaV;
            string sVaV1;

            try
            {
                string zMies;

                string zZnamienko = "";

                // Lines 01-37: each CALLAZA_EKnn value is split into integer and decimal parts for
                // the form fields CALLAZA_Enn1 and CALLAZA_Enn2. CALLAZA_m_DoplnNaPocetZnakov is
                // called with 2 for the two-digit line number.
                for (int i = 1; i <= 37; i++)
                {
                    zMies = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2);

                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK"
                                                                         + zMies].CALLAZA_p_ValueConverted, out sVaV,
                        out sVaV1);

                    zZnamienko = "";
                    // Only lines that have a sign item get a sign: "-" when the integer part has a
                    // minus, "+" when either part is non-zero, and empty for zero. The minus is
                    // then removed, so -12.50 becomes sign "-" with integer part "12".
                    if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + zMies + "Z"))
                    {
                        if (sVaV.IndexOf("-") > -1)
                        {
                            zZnamienko = "-";
                        }
                        else if (sVaV != "0" || sVaV1 != "0")
                        {
                            zZnamienko = "+";
                        }

                        CALLAZA_p_Items["CALLAZA_EK" + zMies + "Z"].CALLAZA_p_ValueConverted = zZnamienko;

                        if (zZnamienko != "")
                        {
                            sVaV = sVaV.Replace(zZnamienko, "");
                        }
                    }

                    // An empty integer part becomes "0" and a lone "-" becomes "-0", so the zero
                    // test below compares against "0".
                    sVaV = (sVaV == "" || sVaV == "-" ? sVaV + "0" : sVaV);

                    if (sVaV != "0" || sVaV1 != "0")
                    {
                        CALLAZA_p_Items["CALLAZA_E" + zMies + "1"].CALLAZA_p_ValueConverted = sVaV;
                        // The decimal part is cut to at most callaza_i_iTotalsAccuracy digits.
                        // Lines with a value of zero leave both fields empty.
                        CALLAZA_p_Items["CALLAZA_E" + zMies + "2"].CALLAZA_p_ValueConverted = sVaV1.Substring(0, sVaV1.Length < callaza_i_iTotalsAccuracy ? sVaV1.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + zMies + "1"].CALLAZA_p_ValueConverted = "";
                        CALLAZA_p_Items["CALLAZA_E" + zMies + "2"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + callaza_a_Exception.Message);
            }
        }

        private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
        {
            string sVaV;
            string sVaV1;

            try
            {
                string zMies;

                for (int i = 32; i <= 35; i++)
                {
                    zMies = i.ToString();

                    CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK"
                                                                         + zMies].CALLAZA_p_ValueConverted, out sVaV,
                        out sVaV1);

                    sVaV = (sVaV == "" || sVaV == "-" ? sVaV + "0" : sVaV);

                    if (sVaV != "0" || sVaV1 != "0")
                    {
                        // The integer part and the truncated decimal part go into one field joined
                        // by a comma; for example "1234" and "5" give "1234,5". These lines get no
                        // sign handling, so a minus stays in the integer part.
                        CALLAZA_p_Items["CALLAZA_E" + zMies + "1"].CALLAZA_p_ValueConverted = sVaV + "," + sVaV1.Substring(0, sVaV1.Length < callaza_i_iTotalsAccuracy ? sVaV1.Length : callaza_i_iTotalsAccuracy);
                    }
                    else
                    {
                        CALLAZA_p_Items["CALLAZA_E" + zMies + "1"].CALLAZA_p_ValueConverted = "";
                    }
                }
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + callaza_a_Exception.Message);
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The export runs on an STA thread, and the thread sets callaza_i_bThread so the
                // form cannot be closed while the file is being written.
                Thread t = new Thread(CALLAZA_m_ThreadSaveToXML);
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_a_Exception.Message);
            }
        }

        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                callaza_i_bThread = true;

                string sSelectFinalProc =   CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value + "." 
                                            + CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value + "."
                                            + CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;

                // A date is blanked when its first or last part is empty; ".03.2024" becomes
                // empty, while "15..2024" is kept because only the middle part is missing.
                if (sSelectFinalProc.IndexOf(".") == 0 || sSelectFinalProc.LastIndexOf(".") == (sSelectFinalProc.Length - 1))
                {
                    sSelectFinalProc = "";
                }

                CALLAZA_p_Items["CALLAZA_EDDDP"].CALLAZA_p_Value = sSelectFinalProc;

                sSelectFinalProc = CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value + "." 
                                   + CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value + "." 
                                   + CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;

                if (sSelectFinalProc.IndexOf(".") == 0 || sSelectFinalProc.LastIndexOf(".") == (sSelectFinalProc.Length - 1))
                {
                    sSelectFinalProc = "";
                }

                CALLAZA_p_Items["CALLAZA_EDV"].CALLAZA_p_Value = sSelectFinalProc;

                sSelectFinalProc = CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
                // Quarters 1 to 3 become "I", "II" and "III" by padding with "I", and 4 becomes
                // "IV". Any other value leaves CALLAZA_EZOSR as it was.
                switch (sSelectFinalProc)
                {
                    case "1":
                    case "2":
                    case "3":
                        {
                            CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "".PadLeft(int.Parse(sSelectFinalProc), 'I');
                            break;
                        }
                    case "4":
                        {
                            CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
                            break;
                        }
                }

                // When callaza_i_sTypVystupu is not empty, for example X, it also names the
                // encoding, and the template becomes the CALLAZA_ESAB value plus "_X"; when it is
                // empty, the CALLAZA_ESAB value is used alone.
                CALLAZA_Vykazy clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness) { 
                    CALLAZA_p_Encoding = callaza_i_sTypVystupu
                };

                clsVykaz.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value
                                                                                  + (callaza_i_sTypVystupu != "" ? "_" : "")
                                                                                  + callaza_i_sTypVystupu, callaza_i_TemplateDphDir,
                    callaza_i_OutputFdfDir,
                    "", true, false);
            }
            catch (Exception callaza_a_Exception)
            {
                // Errors are shown in a message box instead of being rethrown, because an
                // exception left unhandled on a worker thread would end the process.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_a_Exception.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }

        private bool CALLAZA_m_KontrolaHodnot()
        {
            bool bReturn = true;
            try
            {
                // Only CALLAZA_OPD is checked as mandatory before printing or exporting.
                if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
                {
                    bReturn = false;
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName,
                        "CALLAZA_m_KontrolaHodnot_01");
                    // The message is the localized prefix followed by the item's own
                    // mandatory-field text.
                    callaza_i_sErrMsg += CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
                    CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_a_Exception.Message);
            }

            return bReturn;
        }

        private void CALLAZA_m_HandleODPR()
        {
            bool bEnabled = false;

            // The file path field and its picker button are enabled only for option "3", the only
            // option under which generation reads a file.
            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3")
            {
                bEnabled = true;
            }
            else
            {
                bEnabled = false;
            }

            CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", bEnabled);
            CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", bEnabled);
        }

        private void CALLAZA_m_SetFile()
        {
            try
            {
                Thread t = new Thread(CALLAZA_m_ThreadSetFile);
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch (Exception callaza_a_Exception)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + callaza_a_Exception.Message);
            }
        }

        private void CALLAZA_m_ThreadSetFile()
        {
            string sDir = string.Empty;
            try
            {
                callaza_i_bThread = true;

                // With no output directory configured the dialog starts in the reports directory.
                // An existing output directory is used as the start folder. A missing one only
                // produces a message with %par1% replaced by the directory, and callaza_i_sFile
                // keeps its previous value.
                sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (sDir.Equals(string.Empty))
                {
                    callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir,
                        CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                            "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDir))
                    {
                        callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDir,
                            CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                                "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog",
                            "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sDir));
                    }
                }

                // The selected path is written back to the edit field, so the field and
                // callaza_i_sFile stay in sync; a cancelled dialog writes whatever the dialog
                // returned.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFRKV", callaza_i_sFile);
            }
            catch (Exception callaza_a_Exception)
            {
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + callaza_a_Exception.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
    }
}
