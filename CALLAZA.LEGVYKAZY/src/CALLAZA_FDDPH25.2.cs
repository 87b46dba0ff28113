/*
 * Drives a form opened from a CALLAZA_FDPDPH form. At load it copies that parent's time stamp,
 * form number, template, currency, rounding, dates and result rows into its own items, and fills
 * the placeholders of SQL templates read by index from the form's SQL source file. Button presses
 * go through the item-pressed handler to printing, XML export, KV data generation and file
 * selection. Edits to CALLAZA_EK line items go through validation into a rule-driven recalculation
 * that reads and refreshes a snapshot table of item values. XML export, file selection and
 * optional background KV generation run on separate STA threads. On close the DPH/DPHCM template
 * runs with action 3, once for the company database and, with group DPH, once more for the group
 * database.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.LEGVYKAZY.Data;
using SAPbobsCOM;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDDPH25 : CALLAZA_Form
    {
        #region Konstruktor / OK / Cancel

        public CALLAZA_FDDPH25(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // Each string field is reset to empty so that later placeholder replacements and
            // checks such as callaza_i_sFile == "" start from a known value.
            callaza_i_sErrMsg = String.Empty;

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
            // CALLAZA_m_GetValuesDphKV sets this to true again on every run, and the BFKV handler
            // opens the KV form only if it is still true afterwards.
            callaza_i_bReturn = true;

            callaza_i_sSelectExecDPHCM = "";
            callaza_i_sSelectExecSPDPHKV = "";
            callaza_i_sInsertIntoXMLTable = "";
            callaza_i_sInsertIntoXMLTable1 = "";
            callaza_i_sSelectKVDPHSablona = "";

            // This is stored before the two setup calls because CALLAZA_p_AddOn and
            // CALLAZA_p_Bussiness both read callaza_i_clsAddOn, and CALLAZA_m_SettingFormSelects
            // goes through them.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // The parent must be resolved here, before CALLAZA_m_LoadForm runs at form load,
            // because that method reads the parent's properties directly.
            CALLAZA_m_SettingParentForms();

            // Only the templates that need no parent data are fetched now. The insert and
            // template-lookup statements are fetched in CALLAZA_m_LoadForm, once the parent's time
            // stamp and form number are known.
            CALLAZA_m_SettingFormSelects();
        }

        private void CALLAZA_m_SettingParentForms()
        {
            if (CALLAZA_p_ParentObject != null)
            {
                // The parent is taken only when the runtime type's full name matches exactly. A
                // parent of any other type, or no parent, leaves callaza_i_clsFDPDPH unassigned
                // here.
                if (CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
                {
                    callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
                }
            }
        }

        private void CALLAZA_m_SettingFormSelects()
        {
            // Entry 1 of the SQL source file is the DPH/DPHCM statement. Its
            // PrefixNamespaceAddOnCode token becomes prefix plus add-on code, so prefix "X" and
            // code "Y" give "XY". Its other tokens (callaza_Znacka, callaza_FormNumber,
            // callazaProcName, callaza_Sablona, callaza_DatabazaSKUP1/2, callaza_Akcia) are filled
            // later in CALLAZA_m_LoadForm and in the close handler.
            callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

            // Entry 2 is kept with all its placeholders because CALLAZA_m_GetValuesDphKV fills a
            // fresh copy on every run with that run's template name and action. It is used only
            // for the group DPH pre-check.
            callaza_i_sSelectExecSPDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
        }

        #endregion Konstruktor / OK / Cancel

        #region Property

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>
        /// This is resolved through the add-on on every access, so it works only after
        /// callaza_i_clsAddOn has been set.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
        {
            get
            {
                return callaza_i_clsFDPDPH;
            }
        }

        public string CALLAZA_p_DatumOd
        {
            get
            {
                return callaza_i_sDatumOd;
            }
        }

        public string CALLAZA_p_DatumDo
        {
            get
            {
                return callaza_i_sDatumDo;
            }
        }

        public string CALLAZA_p_Riadok
        {
            get
            {
                return callaza_i_sRiadok;
            }
        }

        public string CALLAZA_p_PrepocetCM
        {
            get
            {
                return callaza_i_sPrepocetCM;
            }
        }

        public string CALLAZA_p_ZdanObdobie
        {
            get
            {
                return callaza_i_sZdanObdob;
            }
        }

        public string CALLAZA_p_Mesiac
        {
            get
            {
                // The month, quarter and year getters read the current converted text of their
                // items on every call, so they see edits made on this form. The dates, by
                // contrast, are copied once from the parent.
                return CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Kvartal
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_Rok
        {
            get
            {
                return CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted;
            }
        }

        public string CALLAZA_p_NazovFirmy
        {
            get
            {
                // This reads the raw item value, not the converted value that the period getters
                // use.
                return CALLAZA_p_Items.Item("CALLAZA_ECN").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_Adresa
        {
            get
            {
                // The result is built from four items with fixed separators. For example, street
                // "Main", number "12", postcode "81101" and town "Town" give "Main 12, 81101
                // Town". If all four are empty, the separators still remain as " ,  ".
                return CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value + ", " + CALLAZA_p_Items.Item("CALLAZA_EPSC").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_EMES").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_CasovaZnacka
        {
            get
            {
                return callaza_i_sCasovaZnacka;
            }
        }

        public int CALLAZA_p_FormNumber
        {
            get
            {
                return callaza_i_iFormNumber;
            }
        }

        public string CALLAZA_p_MenaSablony
        {
            get
            {
                return callaza_i_sMenaSablony;
            }
        }

        public string CALLAZA_p_TemplateDPH
        {
            get
            {
                // This reads CALLAZA_ESAB live. CALLAZA_m_LoadForm sets that item from the
                // parent's template, and the print and KV methods read it again at the moment they
                // run.
                return CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
            }
        }

        public string CALLAZA_p_StatSablony
        {
            get
            {
                return callaza_i_sStatSablony;
            }
        }

        public bool CALLAZA_p_Zaokruhlovanie
        {
            get
            {
                return callaza_i_bZaokruhlovanie;
            }
        }

        public bool CALLAZA_p_SkupinovaDPH
        {
            get
            {
                return callaza_i_bSkupinovaDPH;
            }
        }

        public string CALLAZA_p_DatabazaSKUP
        {
            get
            {
                return callaza_i_sDatabazaSKUP;
            }
        }
        
        public bool CALLAZA_p_DodatocnyKV
        {
            get
            {
                return callaza_i_bDodatocnyKV;
            }
        }

        #endregion Property

        #region Událost formuláře

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The items are filled from the parent before the base load handler continues.
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The first call targets the company database. The second database placeholder gets
            // the company database only in group mode and is emptied otherwise.
            string callaza_lsSelCheckBlok = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
            callaza_lsSelCheckBlok = callaza_lsSelCheckBlok.Replace("callaza_DatabazaSKUP2", (callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : ""));
            // After CALLAZA_m_LoadForm, the procedure name ends in _1 followed by a double quote.
            // These two replacements turn it into the _13 variant. Only one of them can match,
            // because the name is either DPH_1 or DPHCM_1.
            callaza_lsSelCheckBlok = callaza_lsSelCheckBlok.Replace("DPH_1\"", "DPH_13\"");
            callaza_lsSelCheckBlok = callaza_lsSelCheckBlok.Replace("DPHCM_1\"", "DPHCM_13\"");

            // This runs with action 3. The returned table is not kept, so the call is made only
            // for its effect in the database.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lsSelCheckBlok.Replace("callaza_Akcia", "3"));

            if (callaza_i_bSkupinovaDPH)
            {
                // In group mode the stored template is filled again from scratch, with the group
                // database in both database placeholders. This copy skips the _13 replacement, so
                // it keeps the _1 procedure name.
                callaza_lsSelCheckBlok = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
                callaza_lsSelCheckBlok = callaza_lsSelCheckBlok.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lsSelCheckBlok.Replace("callaza_Akcia", "3"));
            }

            // The base close handler runs only after both database calls have returned.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

		#endregion Událost formuláře

		//----------------------------------------------------------------

		#region událost položky - pred
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// The finally block calls the base handler on every path. That also assigns the out
			// parameter BubbleEvent when an exception has been caught.
			try
			{
				// Each of the three tab buttons switches the form to its pane level. The pane
				// level later decides whether the list prints set their extra action flags.
				switch (pVal.ItemUID)
				{
					case "CALLAZA_FDPH1":
						CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					case "CALLAZA_FDPH2":
						CALLAZA_p_SboForm.PaneLevel = 2;
						break;
					case "CALLAZA_FDPH4":
						CALLAZA_p_SboForm.PaneLevel = 4;
						break;
				}
				if (pVal.ItemUID.Length >= 6)
				{
					// A press on any CALLAZA_BK item stores the rest of its UID as the row key and
					// opens CALLAZA_FZDDPH with this form as parent, which can read the key
					// through CALLAZA_p_Riadok. For example, "CALLAZA_BK05" stores "05".
					if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
					{
						callaza_i_sRiadok = pVal.ItemUID.Replace("CALLAZA_BK", "");
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
					}
					else
					{
						// Any other press with a UID of six or more characters clears the row key,
						// so a stale key does not survive into the next press.
						callaza_i_sRiadok = "";
					}
				}
			}
			catch (Exception callaza_sErrorMsg)
			{
				// Errors here are shown to the user rather than propagated, so the base handler in
				// finally still runs.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sErrorMsg.Message);
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		#endregion událost položky - pred

		#region událost položky - po

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BNH":
                    // The check must pass before the level 3 items are filled, and they must be
                    // filled before printing, because the print template reads the split
                    // CALLAZA_E..1/..2 items.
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
                    // The confirmation print runs without CALLAZA_m_KontrolaHodnot. Its two
                    // preparation steps fill the address, ID and CALLAZA_E321..351 items that the
                    // _Potvrdenie template uses.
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
                    int callaza_liRet = 1;
                    // Option "3" needs a source file. Without one, callaza_liRet becomes 0, an
                    // error message is shown and the KV run is skipped.
                    if (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value == "3" && callaza_i_sFile == "") // Dodatocne
                    {
                        callaza_liRet = 0;
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                    }

                    if (callaza_liRet == 1)
                    {
                        // With CALLAZA_HGKV set to "Y", generation starts on a worker thread and
                        // this handler returns at once without opening the KV form. The user opens
                        // it later with CALLAZA_BOKV.
                        callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items.Item("CALLAZA_HGKV").CALLAZA_p_Value == "Y" ? true : false);
                        if (callaza_i_bGenerovatVPozadi)
                        {
                            CALLAZA_m_GetValuesDphKV0();
                        }
                        else
                        {
                            // The foreground run finishes before the check, so callaza_i_bReturn
                            // reflects this run when it decides whether to open CALLAZA_FDKVDPH25.
                            CALLAZA_m_GetValuesDphKV();
                            if (callaza_i_bReturn)
                            {
                                CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH25", this, false);
                            }
                        }
                    }
                    break;
                case "CALLAZA_BOKV":
                    CALLAZA_m_OpenForm();
                    break;
                case "CALLAZA_ODPR":
                case "CALLAZA_ODPO":
                case "CALLAZA_ODPD":
                    // Any of the three option buttons re-evaluates whether the source-file field
                    // and its button are enabled.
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
            // The changed flag is set for every validated item. The sign-revert branch below
            // clears it again.
            CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;

            // Only CALLAZA_EK line items whose value actually changed trigger the sign check or
            // the recalculation.
            if (pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged)
            {
                // The IndexOf call tests only the last character, so this branch covers sign items
                // (UID ending in "Z") whose new text is neither "+" nor "-".
                if (pVal.ItemUID.IndexOf("Z", pVal.ItemUID.Length - 1, 1) > -1 && !CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("+") && !CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Equals("-"))
                {
                    // Invalid sign input is reverted from the snapshot, where -1 means "-" and
                    // anything else "+". For example, typing "x" into a sign item stored as -1
                    // shows "-" again. The lookup expects a snapshot row for the item, and
                    // CALLAZA_m_NacitanieHodnot builds one for every CALLAZA_EK item.
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted = (callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+");
                    CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = false;
                }
                else
                {
                    // Numeric line items and valid sign entries start the cascade recalculation
                    // for that item.
                    CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
                }
            }
            else if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_EFRKV")
            {
                // A typed path is stored as the source file for supplementary KV generation, just
                // as a path picked in the file dialog is.
                callaza_i_sFile = CALLAZA_p_Items.Item("CALLAZA_EFRKV").CALLAZA_p_Value;
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion událost položky - po

        //---------------------------------vlastna funkcionalita-----------------

		#region událost formuláře - pred
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// vyhadzuje exception pri pokuse o zatvorenie formu, s ktorym sa makli Threadom
			try
			{
				if (callaza_i_bThread)
				{ BubbleEvent = false; }
			}
			catch { }

			// The base close handler runs only while no export or file-selection thread has set
			// callaza_i_bThread. Otherwise the close is refused with BubbleEvent false.
			if (BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		#endregion událost formuláře - před

		#region metody formuláře

		#region Load Form
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// All six toolbar switches are turned off for this form.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// Everything here is copied from the parent form, so this form only works when it
				// was opened from CALLAZA_FDPDPH. Placeholders in the SQL templates are filled
				// once at load, and later changes on the parent are not seen.
				callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
				callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
				callaza_i_sStatSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
				callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;

				// The DPH/DPHCM statement gets the parent's time stamp and form number. Every
				// other statement built below is filled with the same pair.
				callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

				// The row-insert header is entry 3 when the template currency equals the local
				// currency and entry 4 otherwise. The same comparison chooses DPH_KV or DPHCM_KV
				// later.
				if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
				{
					callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
				}
				else
				{
					callaza_i_sInsertIntoXMLTable = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
				}
				// Entry 5 is the per-row SELECT that the supplementary KV import copies once per
				// XML row. Its callaza_Sekcia and column placeholders are left for that import.
				callaza_i_sInsertIntoXMLTable1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
				callaza_i_sInsertIntoXMLTable1 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sInsertIntoXMLTable1 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

				// Entry 6 looks up the form name used for the schema file. Its callaza_DatumOd
				// placeholder is filled only when the import runs.
				callaza_i_sSelectKVDPHSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
				callaza_i_sSelectKVDPHSablona = callaza_i_sSelectKVDPHSablona.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectKVDPHSablona = callaza_i_sSelectKVDPHSablona.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
				callaza_i_sSelectKVDPHSablona = callaza_i_sSelectKVDPHSablona.Replace("callaza_Sablona", CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH);

				callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

				// The group DPH checkbox is copied from the parent item. Its "Y" value then sets
				// callaza_i_bSkupinovaDPH, which decides the group pre-check, the close handler's
				// second call and the database parameter of the KV procedure.
				CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_Value;
				callaza_i_bSkupinovaDPH = (CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_Value == "Y" ? true : false);
				callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;

				if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					// In local currency the procedure placeholder becomes DPH_1, and the close
					// handler may later turn it into DPH_13.
					callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");

					if (callaza_i_bSkupinovaDPH)
					{
						// The database combo gets the company database and the group database, and
						// index 0 (the company database) is selected. The list prints pass the
						// combo value as their database argument.
						CALLAZA_p_Items.Item("CALLAZA_CSKDB").CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);  //Company
						CALLAZA_p_Items.Item("CALLAZA_CSKDB").CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
						CALLAZA_p_Items.Item("CALLAZA_CSKDB").CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
					}
					else
					{
						if (callaza_i_sDatabazaSKUP == "")
						{
							// The group checkbox stays visible only while the parent has a group
							// database, even if group DPH is off.
							CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_SboItem.Visible = false;
						}

						CALLAZA_p_Items.Item("CALLAZA_LSKDB").CALLAZA_p_SboItem.Visible = false;
						// CALLAZA_EIC is clicked before CALLAZA_CSKDB is hidden, which moves focus
						// to CALLAZA_EIC first. The same order is used in the foreign-currency
						// branch.
						CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_m_Click();
						CALLAZA_p_Items.Item("CALLAZA_CSKDB").CALLAZA_p_SboItem.Visible = false;
					}
				}
				else
				{
					// For a foreign-currency template the procedure becomes DPHCM_1. The list of
					// recalculated documents and all group DPH controls are hidden regardless of
					// the parent's settings.
					callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");

					// zakazat Zoznam prepocitavanych dokladov
					CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = false;
					CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);

					CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_SboItem.Visible = false;
					CALLAZA_p_Items.Item("CALLAZA_LSKDB").CALLAZA_p_SboItem.Visible = false;

					CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_m_Click();
					CALLAZA_p_Items.Item("CALLAZA_CSKDB").CALLAZA_p_SboItem.Visible = false;
				}

				DataRow callaza_drN = null;

				// Both the print and the XML output use the add-on's templates directory and
				// reports directory.
				callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (CALLAZA_p_ParentFormFDPDPH != null)
				{
					// Without rounding, the decimal count comes from the company's TotalsAccuracy
					// setting and XML export is disabled. With rounding it is fixed at 2.
					// NaplnItemsLevel3 cuts decimal parts to this count, so with 2 a decimal part
					// "505" prints as "50".
					if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
					{
						var tmp = "";
						CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", out tmp);
						// If the setting is not an integer, int.Parse throws, and the catch below
						// rethrows with this method's name.
						callaza_i_iTotalsAccuracy = int.Parse(tmp);
						CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
					}
					else
					{
						callaza_i_iTotalsAccuracy = 2;
					}

					if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
					{
						CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Enabled = false;
						// The flag is kept as "Y" or "N" because it is passed as text to the KV
						// procedure and to the list print.
						callaza_i_sPrepocetCM = "N";
					}
					else
					{
						callaza_i_sPrepocetCM = "Y";
					}

					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
					// The parent's date is converted to its SQL form and parsed as an integer, so
					// the conversion must return digits only. The number fills callaza_DatumOd in
					// the KV statements.
					callaza_i_iDatumOd = int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
					CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
					callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
					callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
					// The DPH/DPHCM statement's template placeholder gets the same template name
					// that was just written to CALLAZA_ESAB.
					callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

					if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
					{
						// Only the first row of the parent's result is used. Each column whose
						// name equals an item UID sets that item, and columns without a matching
						// item are ignored.
						callaza_drN = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
						foreach (DataColumn callaza_dcC in callaza_drN.Table.Columns)
						{
							if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_dcC.ColumnName))
							{
								CALLAZA_p_Items.Item(callaza_dcC.ColumnName).CALLAZA_p_ValueConverted = callaza_drN[callaza_dcC.ColumnName].ToString();
							}
						}
					}
				}

				// The snapshot table has two text columns. CALLAZA_m_NacitanieHodnot fills it with
				// every line item, and the validation and recalculation code look rows up by
				// ItemUID.
				callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
				callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(String));
				callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(String));

				// The snapshot is taken here, before the result rows below are applied. Until the
				// first recalculation, the items set from those rows keep their earlier values in
				// the snapshot.
				CALLAZA_m_NacitanieHodnot();

				if (!callaza_i_bValuesPtab)
				{
					// The rule table is loaded only if it is not loaded yet. If loading fails,
					// CALLAZA_m_PrepocetHodnot tries again on the next edit.
					CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
				}

				if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
				{
					callaza_drN = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
					// Every row of the second result table is read, not just the first. Kolonka is
					// upper-cased and prefixed, so Kolonka "05a" with Hodnota "120.50" sets
					// CALLAZA_EK05A to "120.50". Kolonka values without a matching item are
					// skipped.
					foreach (DataRow callaza_dr in callaza_drN.Table.Rows)
					{
						if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_dr["Kolonka"].ToString().ToUpper()))
						{
							CALLAZA_p_Items.Item("CALLAZA_EK" + callaza_dr["Kolonka"].ToString().ToUpper()).CALLAZA_p_ValueConverted = callaza_dr["Hodnota"].ToString();
						}
					}
				}

				callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
				// This sets the enabled state of the source-file controls for the option selected
				// at load.
				CALLAZA_m_HandleODPR();
			}
			catch (Exception callaza_sErrorMsg)
			{
				// The error is rethrown with the form and method name prefixed to the message. The
				// other methods here follow the same pattern.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_sErrorMsg.Message);
			}
		}
		#endregion Load Form

		#region Zoznam údajov - riadkov dph
		private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
		{
			try
			{
				// sp_ + CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOnCode + _DPH_Ptab
                ArrayList callaza_alParams = new ArrayList();
				// The procedure sp_<prefix><add-on code>_DPH_Ptab takes the template name and an
				// empty second argument, in this order.
				callaza_alParams.Add(callaza_a_sTemplateDPH);
				callaza_alParams.Add("");
				CALLAZA_ResultSP callaza_rsR = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_alParams, false);
			
				// On success the rule table is kept and the loaded flag is set. On error the
				// message is shown and the flag stays false, so the load is tried again later.
				if(!callaza_rsR.CALLAZA_p_IsError)
				{
					callaza_i_dtValuesPtab = callaza_rsR.CALLAZA_p_ResultTable;
					callaza_i_bValuesPtab = true;
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rsR.CALLAZA_p_ErrorDescription);
				}
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + callaza_sErrorMsg.Message);
			}
		}
		#endregion Zoznam údajov - riadkov dph

		#region Nacitanie udajov pre tlac

		#region Výkaz - Tlač výkazu v neinteraktívnej podobe
		//131_DPH_SK_KV
		private void CALLAZA_m_GetValuesDphKV0()
		{
			try
			{
				Thread callaza_thread = new Thread(CALLAZA_m_GetValuesDphKV);
				callaza_thread.SetApartmentState(ApartmentState.STA);
				// The thread is not joined, so this method returns at once. The worker reports the
				// end of the run with its own message box.
				callaza_thread.Start();
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + callaza_sErrorMsg.Message);
			}
		}

		/// <summary>
		/// Builds the control statement data. It runs on the UI thread, or on a separate STA thread
		/// when background generation is chosen. The background flag is copied at entry because the
		/// finally block clears the shared field. Action "1" is a normal statement. Action "10" is
		/// a supplementary statement and is used only when option 3 is selected and a source file
		/// has been chosen. callaza_i_bReturn reports success to the caller and is reset to true on
		/// every run.
		/// </summary>
		private void CALLAZA_m_GetValuesDphKV()
		{
			bool callaza_bBackground = callaza_i_bGenerovatVPozadi;
			DataTable callaza_dtFile = null;
			callaza_i_bDodatocnyKV = false;

			try
			{
				// The template name is read from the item when the run starts. It is sent as the
				// first procedure argument before the variable is reused for the procedure suffix.
				string callaza_lsTemplateDPHNazovProc = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;

				string callaza_lsAkcia = "1";
				if (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value == "3" && callaza_i_sFile != "")  //Dodatocne
				{
					callaza_i_bDodatocnyKV = true;
					callaza_lsAkcia = "10";
				}

				callaza_i_bReturn = true;

				if (callaza_bBackground)
				{
					// In background mode the four action buttons are disabled so that the run
					// cannot be started twice. They are re-enabled only after a successful main
					// run.
					CALLAZA_p_Items.Item("CALLAZA_BOKV").CALLAZA_p_SboItem.Enabled = false;
					CALLAZA_p_Items.Item("CALLAZA_BFKV").CALLAZA_p_SboItem.Enabled = false;
					CALLAZA_p_Items.Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = false;
					CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;
				}

				if (callaza_i_bSkupinovaDPH)
				{
					// The group pre-check runs the entry 2 statement against the group database.
					// It uses the same time stamp, action and parameters as the main call, but an
					// empty section.
					string callaza_lsSqlSelectSP = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_Sablona", callaza_lsTemplateDPHNazovProc);
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
					// The form number and the user name are joined with a colon, so form number 7
					// and user "manager" give "7:manager". The main call sends the same value.
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_FormNumber", callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_Akcia", callaza_lsAkcia);
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_Sekcia", "");
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_ZaokSucty", (callaza_i_bZaokruhlovanie ? "Y" : "N"));
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_PrepocetFC", callaza_i_sPrepocetCM);
					callaza_lsSqlSelectSP = callaza_lsSqlSelectSP.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());

					DataTable callaza_dtSP = null;
					CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lsSqlSelectSP, out callaza_dtSP, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);

					// An empty result passes the pre-check. Otherwise the first cell is a status
					// code, where "0" means the call succeeded.
					if (callaza_dtSP.Rows.Count > 0)
					{
						if (callaza_dtSP.Rows[0][0].ToString() == "0")
						{
							// Even with status "0", any row with VYPOCET_BLOKOVANY = 1 stops the
							// run. Its user code and the group database name are put into the
							// message.
							if (callaza_dtSP.Columns.Contains("VYPOCET_BLOKOVANY")
								&& callaza_dtSP.Rows.Count > 0 && callaza_dtSP.Select("VYPOCET_BLOKOVANY=1").Length > 0)
							{
								callaza_i_bReturn = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01");
								callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_dtSP.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + " (" + callaza_i_sDatabazaSKUP + ")");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
							}
						}
						else
						{
							// With any status other than "0", the second column holds the text
							// that is shown.
							callaza_i_bReturn = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_dtSP.Rows[0][1].ToString());
						}
					}
				}
				if (callaza_i_bReturn)
				{
                    // Only the template name goes into the base list. The clone below then gets
                    // the positional arguments in a fixed order: time stamp, form:user, action,
                    // empty section, rounding Y/N, recalculation flag, company database in group
                    // mode, and start date.
                    ArrayList callaza_alParams = new ArrayList();
					callaza_alParams.Add(callaza_lsTemplateDPHNazovProc);
					
					ArrayList callaza_alParams11 = new ArrayList();
					// The clone is what the main call receives, so the base list keeps only the
					// template name.
					callaza_alParams11 = (ArrayList)callaza_alParams.Clone();

					callaza_alParams11.Add(callaza_i_sCasovaZnacka);
					callaza_alParams11.Add(callaza_i_iFormNumber + ":" + CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
					callaza_alParams11.Add(callaza_lsAkcia);
					callaza_alParams11.Add("");
					callaza_alParams11.Add((callaza_i_bZaokruhlovanie ? "Y" : "N"));
					callaza_alParams11.Add(callaza_i_sPrepocetCM);
					callaza_alParams11.Add(callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
					callaza_alParams11.Add(callaza_i_iDatumOd.ToString());
					
					if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
					{
						// The procedure name is sp_<prefix><add-on code>_ followed by this suffix.
						// Local currency gives DPH_KV and foreign currency DPHCM_KV.
						callaza_lsTemplateDPHNazovProc = "DPH_KV";
					}
					else
					{
						callaza_lsTemplateDPHNazovProc = "DPHCM_KV";
					}
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					// The SQLClient module parameter picks the call path. "1" runs the procedure
					// through the direct SQL call, and any other value runs it through the
					// stored-procedure runner.
					callaza_i_bSQLClient = (CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false);

					if (!callaza_i_bSQLClient)
					{
						CALLAZA_ResultSP callaza_rs = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_lsTemplateDPHNazovProc, callaza_alParams11, false);

						if(!callaza_rs.CALLAZA_p_IsError)
						{
							#region Skontroluje, ci nie je niektora uctovna sestava blokovana uzivatelom
							// A successful call can still report a block. The first row with
							// VYPOCET_BLOKOVANY = 1 supplies the user code, and in group mode the
							// company database is added to the message.
							if (callaza_rs.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY"))
							{
								if (callaza_rs.CALLAZA_p_ResultTable.Rows.Count > 0 && callaza_rs.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
								{
									callaza_i_bReturn = false;
									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01");
									callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_rs.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (callaza_i_bSkupinovaDPH ? " (" + CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
								}
							}
							#endregion Skontroluje, ci nie je niektora uctovna sestava blokovana uzivatelom
						}
						else
						{
							callaza_i_bReturn = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_rs.CALLAZA_p_ErrorDescription);
						}
					}
					else
					{
						// The SQL client path returns its error text through callaza_i_sErrMsg.
						// This overwrites any earlier message held in that field.
						callaza_dtFile = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_lsTemplateDPHNazovProc, callaza_alParams11, out callaza_i_sErrMsg, false);
						// On the SQL client path an error message is shown and the run stops.
						if (callaza_i_sErrMsg != "")
						{
							callaza_i_bReturn = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
						}
						else if (callaza_dtFile.Columns.Contains("VYPOCET_BLOKOVANY"))
						{
							if (callaza_dtFile.Rows.Count > 0 && callaza_dtFile.Select("VYPOCET_BLOKOVANY=1").Length > 0)
							{
								callaza_i_bReturn = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01");
								callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_dtFile.Select("VYPOCET_BLOKOVANY=1")[0]["VYPOCET_BLOKOVANY_UserCode"].ToString() + (callaza_i_bSkupinovaDPH ? " (" + CALLAZA_p_SboCompany.CompanyDB + ")" : ""));
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
							}
						}
					}

					if (callaza_i_bDodatocnyKV && callaza_i_bReturn)
					{
						DataSet callaza_dsE = new DataSet();
						// The supplementary import runs only after a successful main call. The
						// template query, with the start date filled in, returns the form name
						// used to build the schema file name.
						string callaza_lsForm = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectKVDPHSablona.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString()));
						// The schema path is the schema directory, prefix, form name and schema
						// extension, joined with no separator. The schema is read first so that
						// ReadXml below loads the file into its tables.
						callaza_dsE.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_lsForm + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
						callaza_dsE.ReadXml(callaza_i_sFile);
						string callaza_lsInsertIntoXMLTable1 = "";
						string callaza_lsInserts = "";
						int callaza_Count = 0;

						// Only tables A1, A2, B1, B2, B31, B32, C1, C2, D1 and D2 are imported,
						// and any other table in the file is skipped.
						foreach (DataTable callaza_dt in callaza_dsE.Tables)
						{
							switch (callaza_dt.TableName)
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
									callaza_Count = 0;
									foreach (DataRow callaza_dr in callaza_dt.Rows)
									{
										// Each XML row gets a fresh copy of the row template. The
										// section is filled first, so the later replacement of
										// callaza_S cannot affect callaza_Sekcia.
										callaza_lsInsertIntoXMLTable1 = callaza_i_sInsertIntoXMLTable1.Replace("callaza_Sekcia", callaza_dt.TableName);
										foreach (DataColumn callaza_dc in callaza_dt.Columns)
										{
											// Transakcie_Id is skipped. It is the kind of relation
											// column that DataSet.ReadXml adds for nested
											// elements, and the row template has no placeholder
											// for it.
											if (callaza_dc.ColumnName != "Transakcie_Id")
											{
												// An empty Mn or S value is written as an unquoted
												// 0.
												if (callaza_dc.ColumnName == "Mn" && callaza_dr[callaza_dc.ColumnName].ToString() == "")
												{
													callaza_lsInsertIntoXMLTable1 = callaza_lsInsertIntoXMLTable1.Replace("callaza_Mn", "0");
												}
												else if (callaza_dc.ColumnName == "S" && callaza_dr[callaza_dc.ColumnName].ToString() == "")
												{
													callaza_lsInsertIntoXMLTable1 = callaza_lsInsertIntoXMLTable1.Replace("callaza_S", "0");
												}
												else
												{
													// Any other column replaces its quoted placeholder
													// 'callaza_<column>', with single quotes in the
													// value doubled. A column without a placeholder in
													// the template leaves the text unchanged.
													callaza_lsInsertIntoXMLTable1 = callaza_lsInsertIntoXMLTable1.Replace("'callaza_" + callaza_dc.ColumnName + "'", "'" + callaza_dr[callaza_dc.ColumnName].ToString().Replace("'", "''") + "'");
												}
											}
										}
										// Rows are joined with " union ", so one batch becomes a
										// single INSERT header followed by a union of row SELECTs.
										callaza_lsInserts = callaza_lsInserts + (callaza_lsInserts == "" ? "" : " union ") + callaza_lsInsertIntoXMLTable1;

										callaza_Count = callaza_Count + 1;
										// A batch is sent once the counter reaches 20. The counter
										// restarts for each table but the pending text does not,
										// so 25 rows in A1 followed by 20 in B1 send batches of 20
										// and then 25.
										if (callaza_Count == 20)
										{
											callaza_lsInserts = callaza_i_sInsertIntoXMLTable + callaza_lsInserts;
											CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_lsInserts);
											callaza_Count = 0;
											callaza_lsInserts = "";
										}
									}
									break;
								default: break;
							}
						}

						if (callaza_lsInserts != "")
						{
							// Any rows left after the last table are sent in one final batch.
							callaza_lsInserts = callaza_i_sInsertIntoXMLTable + callaza_lsInserts;
							CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_lsInserts);
						}
					}

					if (callaza_bBackground)
					{
						CALLAZA_p_Items.Item("CALLAZA_BOKV").CALLAZA_p_SboItem.Enabled = true;
						CALLAZA_p_Items.Item("CALLAZA_BFKV").CALLAZA_p_SboItem.Enabled = true;
						CALLAZA_p_Items.Item("CALLAZA_BNH").CALLAZA_p_SboItem.Enabled = true;
						// CALLAZA_BXML is re-enabled only when rounding is on, matching the state
						// that CALLAZA_m_LoadForm set.
						CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
					}
				}
			}
			catch (Exception callaza_sErrorMsg)
			{
				// Any exception marks the run as failed, so the BFKV handler does not open the KV
				// form.
				callaza_i_bReturn = false;
				// In background mode, an "Invalid Form" message is handled by passing the form to
				// CALLAZA_m_FormNull instead of showing a message box.
				if (callaza_sErrorMsg.Message.IndexOf("Invalid Form") >= 0 && callaza_bBackground)
				{
					CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + callaza_sErrorMsg.Message);
				}
			}
			finally
			{
				// Clearing the shared background flag here means the next BFKV press sets it again
				// from CALLAZA_HGKV.
				callaza_i_bGenerovatVPozadi = false;
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}
		#endregion Výkaz - Tlač výkazu v neinteraktívnej podobe

		#endregion Nacitanie udajov pre tlac

		#region DPH - Dan z prijatých hodlág - neinteraktívna podoba

		#region Otvorenie formuláre.

		private void CALLAZA_m_OpenForm()
		{
			try
			{
				// The KV form is opened with this form as its parent, so it can use the public
				// properties above.
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH25", this, false);
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_sErrorMsg.Message);
			}
		}

		#endregion Otvorenie formuláre - zoznamu podnikov.

		#region Dan z prijatých hodnôtá - neinteraktívna podoba
		//132_DTKL05T

		private void CALLAZA_m_PrintDPH()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				CALLAZA_Vykazy callaza_clsVk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_clsVk.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
				// The FDF print uses the template name currently in CALLAZA_ESAB, the add-on
				// templates directory and the reports directory set at load.
				callaza_clsVk.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + callaza_sErrorMsg.Message);
			}
			finally
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		#endregion Dan z prijatých hodnôtá - neinteraktívna podoba

		#region Zoznam dokladov
		//1334_DPH_SK_Zoznam_dokladov_05T_HNT

		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				CALLAZA_TlacDPHZoznamDokladov callaza_clsTlacDph = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
				callaza_clsTlacDph.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
				callaza_clsTlacDph.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_clsTlacDph.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				// The template country is always passed as "SK" here, and the currency as "EUR" in
				// the call below.
				callaza_clsTlacDph.CALLAZA_p_StatSablony = "SK";
				callaza_clsTlacDph.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_clsTlacDph.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				// On panes 1 and 2, option "2" of CALLAZA_OZDTV1 sets the second action to a blank
				// and the third to "E". Other panes and other options keep the print class's own
				// values.
				switch (CALLAZA_p_SboForm.PaneLevel)
				{
					case 1:
					case 2:
						if (CALLAZA_p_Items.Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "2")
						{
							callaza_clsTlacDph.CALLAZA_p_Akcia2 = " ";
							callaza_clsTlacDph.CALLAZA_p_Akcia3 = "E";
						}
						break;
				}
				// The database argument is the current text of the database combo. In non-group
				// mode the combo is hidden and gets no values at load.
				callaza_clsTlacDph.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR", CALLAZA_p_Items.Item("CALLAZA_CSKDB").CALLAZA_p_Value);
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_sErrorMsg.Message);
			}
			finally
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		#endregion Zoznam dokladov

		#region Zoznam prepocitavanych dokladov mimo CZK
		//1337_DPH_Zoznam_prepocitavanych_dokladov_05T_HNT

		private void CALLAZA_m_PrintZoznamPrepocDokladov()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				CALLAZA_TlacDPHZoznamPrepocDokladov callaza_clsTlacDph = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
				callaza_clsTlacDph.CALLAZA_p_TemplateDPH = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
				callaza_clsTlacDph.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_clsTlacDph.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				callaza_clsTlacDph.CALLAZA_p_StatSablony = "SK";
				callaza_clsTlacDph.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_clsTlacDph.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				switch (CALLAZA_p_SboForm.PaneLevel)
				{
					case 1:
					case 2:
						if (CALLAZA_p_Items.Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "2")
						{
							callaza_clsTlacDph.CALLAZA_p_Akcia2 = " ";
							callaza_clsTlacDph.CALLAZA_p_Akcia3 = "E";
						}
						break;
				}
				// Unlike the document list, this print takes no recalculation flag.
				callaza_clsTlacDph.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR", CALLAZA_p_Items.Item("CALLAZA_CSKDB").CALLAZA_p_Value);
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_sErrorMsg.Message);
			}
			finally
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		#endregion Zoznam prepocitavanych dokladov mimo CZK

		#region Potvrdenie
		//133_DPH_SK_Potvrdenie_HNT

		private void CALLAZA_m_PrintPotvrdenie()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				CALLAZA_Vykazy callaza_clsVk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_clsVk.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
				// The template name comes from the name stored at load, plus "_Potvrdenie". A
				// later change to CALLAZA_ESAB does not affect this print.
				callaza_clsVk.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + callaza_sErrorMsg.Message);
			}
			finally
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		#endregion Potvrdenie

		#region Nastavenie pre potvrdenie
		private void CALLAZA_m_NastaveniePrePotvrdenie()
		{
			try
			{
				CALLAZA_p_Items.Item("CALLAZA_EULC").CALLAZA_p_Value = string.Empty;
				// The street and number are joined into one item for the confirmation print.
				CALLAZA_p_Items.Item("CALLAZA_EULC").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value;

				CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = string.Empty;
				// The identifier item gets CALLAZA_EIC when it is filled and falls back to
				// CALLAZA_ERC otherwise.
				if (!CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value.Equals(string.Empty))
				{
					CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value;
				}
				else
				{
					CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_ERC").CALLAZA_p_Value;
				}
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + callaza_sErrorMsg.Message);
			}
		}
		#endregion Nastavenie pre potvrdenie

		#region Hodnoty na kontrolu pri ukladani formulara
		/// <summary>
		/// Takes a snapshot of every line item (UID containing "CALLAZA_EK"). The recalculation
		/// reads it for the "old" placeholders, and sign-item validation reads it to revert invalid
		/// input. Sign items are stored as -1 for "-" and 1 otherwise, so an empty sign is stored
		/// as 1. The culture is switched to US first, so numeric text follows the invariant format
		/// that CALLAZA_m_HodnotaDoVzorca accepts.
		/// </summary>
		private void CALLAZA_m_NacitanieHodnot()
		{
			try
			{
				// Clearing first means each call replaces the whole snapshot instead of adding
				// duplicate rows, which would make the Select lookups return more than one match.
				callaza_i_dtValuesItemsOld.Clear();
				// The culture is switched here and not restored, so it stays in effect for the
				// parsing done after this call.
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				DataRow callaza_dr;
				foreach (CALLAZA_Item callaza_nItem in CALLAZA_p_Items)
				{
					if (callaza_nItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1) //Kolonky
					{
						callaza_dr = callaza_i_dtValuesItemsOld.NewRow();
						callaza_dr["ItemUID"] = callaza_nItem.CALLAZA_p_SboItem.UniqueID;
						// A line UID ending with "Z" is treated as a sign item here, as
						// elsewhere.
						if (callaza_nItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
						{
							callaza_dr["Value"] = (callaza_nItem.CALLAZA_p_ValueConverted == "-" ? (-1) : 1);
						}
						else
						{
							callaza_dr["Value"] = callaza_nItem.CALLAZA_p_ValueConverted;
						}
						callaza_i_dtValuesItemsOld.Rows.Add(callaza_dr);
					}
				}
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + callaza_sErrorMsg.Message);
			}
		}
		#endregion Hodnoty na kontrolu pri ukladani formulara

		#region Prepocet hodnot
		/// <summary>
		/// Recalculates every line that depends on the edited item, using the rule table loaded by
		/// CALLAZA_m_GetValuesPtab. The rule columns are ItemIN, ItemOUT, Vzorec, Subst1 to Subst10
		/// and IDRiadku. Each formula is a SQL text with placeholders, filled with values and
		/// executed. If the rule table is empty or could not be loaded, nothing is recalculated,
		/// but the snapshot is still refreshed.
		/// </summary>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
            ArrayList callaza_alParams = new ArrayList();
			ArrayList callaza_alZobrat = new ArrayList();
			string callaza_lsItemINOUT = "";
			string callaza_lsVzorec = string.Empty;
			string callaza_lsItemINOld = string.Empty;
			string callaza_lsNewValue = string.Empty;
			string callaza_lsOldValue = string.Empty;
			double callaza_ldOutValue;
			double callaza_liOldValue;
			bool callaza_bYet = false;

			try
			{
				// The rule table is loaded here if it is still missing, for example after the
				// load-time call failed.
				if (!callaza_i_bValuesPtab)
				{
					CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
				}
				if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
					// The form is frozen so that the many item updates in the cascade are drawn
					// once at the end.
					CALLAZA_p_SboForm.Freeze(true);

					callaza_alZobrat.Add(callaza_a_sItemUID);
					// This is a breadth-first cascade. Each pass evaluates every rule whose ItemIN
					// is in the current work list, then the outputs that changed become the next
					// work list. An empty-string entry marks the final pass for rules with an
					// empty ItemIN, and it sets callaza_bYet so that this pass runs at most once.
					while (callaza_alZobrat.Count > 0 && !callaza_bYet)
					{
						callaza_alParams.Clear();
						foreach (object callaza_obj in callaza_alZobrat)
						{
							if (callaza_obj.ToString().Equals(string.Empty))
							{
								callaza_bYet = true;
							}
							// Rules are matched by exact ItemIN text and processed in IDRiadku
							// order. Within one pass, a later rule therefore sees item values
							// already changed by an earlier rule.
							foreach (DataRow callaza_drPtab in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_obj.ToString() + "'", "IDRiadku"))
							{
								callaza_lsItemINOUT = callaza_drPtab["ItemOUT"].ToString();
								// Rules without a formula are skipped, so they neither change
								// their output item nor queue it.
								if (!callaza_drPtab["Vzorec"].ToString().Equals(string.Empty))
								{
									callaza_lsOldValue = string.Empty;
									callaza_lsNewValue = string.Empty;
									callaza_lsItemINOld = string.Empty;
									if (!callaza_obj.ToString().Equals(string.Empty))
									{
										// These old values come from the snapshot taken by
										// CALLAZA_m_NacitanieHodnot. For a sign item the snapshot
										// holds 1 or -1, not the displayed "+" or "-".
										callaza_lsOldValue = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_obj.ToString() + "'")[0]["Value"].ToString();
									}
									// The output's old value comes from the snapshot. If ItemOUT
									// is not a CALLAZA_EK item, no snapshot row exists and the
									// lookup throws.
									callaza_lsNewValue = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_lsItemINOUT + "'")[0]["Value"].ToString();
									callaza_lsVzorec = callaza_drPtab["Vzorec"].ToString();
									if (!callaza_obj.ToString().Equals(string.Empty))
									{
										if (callaza_lsVzorec.IndexOf("ItemINZold") > -1)
										{
											// ItemINZold takes the input's sign item from the
											// snapshot, adding "Z" unless the input already ends
											// with it. The value is 1 or -1.
											callaza_lsItemINOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_obj.ToString() + (callaza_obj.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
											callaza_lsVzorec = callaza_lsVzorec.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(callaza_lsItemINOld));
										}
										// The tokens are replaced longest first (ItemINZold,
										// ItemINold, ItemINZ, ItemIN). Replacing ItemIN earlier
										// would break the longer tokens that start with it.
										callaza_lsVzorec = callaza_lsVzorec.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(callaza_lsOldValue));
										if (callaza_lsVzorec.IndexOf("ItemINZ") > -1)
										{
											// ItemINZ is replaced with the sign item's displayed
											// text, "+" or "-". ItemINZold, by contrast, gets 1 or
											// -1 from the snapshot.
											callaza_lsVzorec = callaza_lsVzorec.Replace("ItemINZ", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_obj.ToString() + (callaza_obj.ToString().EndsWith("Z") == false ? "Z" : "")).CALLAZA_p_ValueConverted));
										}
										callaza_lsVzorec = callaza_lsVzorec.Replace("ItemIN", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_obj.ToString()).CALLAZA_p_ValueConverted));
									}
									// The same longest-first order applies to ItemOUTold and
									// ItemOUT.
									callaza_lsVzorec = callaza_lsVzorec.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(callaza_lsNewValue));
									callaza_lsVzorec = callaza_lsVzorec.Replace("ItemOUT", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_lsItemINOUT).CALLAZA_p_ValueConverted));
									for (int i = 1; i <= 10; i++)
									{
										if (!callaza_drPtab["Subst" + i.ToString()].ToString().Equals(string.Empty))
										{
											if (callaza_lsVzorec.IndexOf(callaza_drPtab["Subst" + i.ToString()].ToString() + "Z") > -1)
											{
												// A Subst name followed by "Z" is replaced with the
												// sign text plus "1". A sign "-" gives "-1", "+"
												// gives "+1", and an empty sign gives "1". This must
												// happen before the plain name is replaced.
												callaza_lsVzorec = callaza_lsVzorec.Replace(callaza_drPtab["Subst" + i.ToString()].ToString() + "Z", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_drPtab["Subst" + i.ToString()].ToString() + "Z").CALLAZA_p_ValueConverted) + "1");
											}
											callaza_lsVzorec = callaza_lsVzorec.Replace(callaza_drPtab["Subst" + i.ToString()].ToString(), CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items.Item(callaza_drPtab["Subst" + i.ToString()].ToString()).CALLAZA_p_ValueConverted));
										}
									}
									// The filled formula is executed as a query. A result row is
									// expected to have OutValue, Message and Znamienko columns.
									DataTable callaza_dtPrepocet = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lsVzorec);

									// The old output value is parsed from the snapshot text. The
									// snapshot was taken under the US culture that
									// CALLAZA_m_NacitanieHodnot sets.
									callaza_liOldValue = double.Parse(callaza_lsNewValue);
									// With no result row the output keeps its old value, so it is
									// neither changed nor queued.
									callaza_ldOutValue = callaza_dtPrepocet.Rows.Count > 0 ? double.Parse(callaza_dtPrepocet.Rows[0]["OutValue"].ToString()) : callaza_liOldValue;
									string callaza_OldValue = string.Empty;
									if (callaza_dtPrepocet.Rows.Count > 0)
									{
										if (!callaza_dtPrepocet.Rows[0]["Message"].ToString().Equals(string.Empty))
										{
											CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_dtPrepocet.Rows[0]["Message"].ToString());
										}
										// A non-empty Message is shown before the output item
										// takes OutValue. A non-empty Znamienko also overwrites
										// the output's sign item.
										CALLAZA_p_Items.Item(callaza_lsItemINOUT).CALLAZA_p_ValueConverted = callaza_dtPrepocet.Rows[0]["OutValue"].ToString();
										if (!callaza_dtPrepocet.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
										{
											callaza_OldValue = CALLAZA_p_Items.Item(callaza_lsItemINOUT + "Z").CALLAZA_p_ValueConverted;
											CALLAZA_p_Items.Item(callaza_lsItemINOUT + "Z").CALLAZA_p_ValueConverted = callaza_dtPrepocet.Rows[0]["Znamienko"].ToString();
										}
									}
									// A changed output is queued for the next pass. For example,
									// if CALLAZA_EK10 goes from 100 to 120, the rules with ItemIN
									// CALLAZA_EK10 run next.
									if (callaza_liOldValue != callaza_ldOutValue)
									{
										callaza_alParams.Add(callaza_lsItemINOUT);
									}
									else
									{
										if (callaza_dtPrepocet.Rows.Count > 0 && !callaza_dtPrepocet.Rows[0]["Znamienko"].ToString().Equals(string.Empty)
											&& callaza_OldValue != CALLAZA_p_Items.Item(callaza_lsItemINOUT + "Z").CALLAZA_p_ValueConverted)
										{
											// If only the sign changed, the sign item is queued
											// instead, and the rules whose ItemIN is that sign
											// item run next.
											callaza_alParams.Add(callaza_lsItemINOUT + "Z");
										}
									}
								}
							}
						}
						callaza_alZobrat.Clear();
						callaza_alZobrat = (ArrayList)callaza_alParams.Clone();

						// When nothing is left to process, one extra pass runs the rules with an
						// empty ItemIN. This happens only if such rules exist.
						if (callaza_alZobrat.Count == 0 && !callaza_bYet && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
						{
							callaza_alZobrat.Add("");
						}
					}
					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
				// Refreshing the snapshot makes the recalculated values the "old" values for the
				// next edit.
				CALLAZA_m_NacitanieHodnot();
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_sErrorMsg.Message);
			}
		}

		private string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sValue)
		{
			double callaza_ldValue;
			// Null, blank, "+", "-" and any finite number in invariant format are passed through
			// unchanged. For example, "1.5e3" passes, while "1,5", "NaN" and "abc" are rejected. A
			// null return makes String.Replace remove the token.
			if (callaza_a_sValue == null || callaza_a_sValue.Trim() == "" || callaza_a_sValue == "+" || callaza_a_sValue == "-"
				|| (double.TryParse(callaza_a_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_ldValue)
					&& !double.IsNaN(callaza_ldValue) && !double.IsInfinity(callaza_ldValue)))
			{
				return callaza_a_sValue;
			}
			// Rejected text stops the whole recalculation through CALLAZA_m_PrepocetHodnot's
			// catch, before the text can be put into a SQL formula.
			throw new FormatException("Nespravna ciselna hodnota: " + callaza_a_sValue);
		}
		#endregion Prepocet hodnot

		#region Naplnenie polozok III. tabu na tlac
		private void CALLAZA_m_NaplnItemsLevel3()
		{
			string callaza_lsCelaCast = String.Empty, callaza_lsDesCast = String.Empty;

			try
			{
				string callaza_lsItemK;
				string callaza_lsZnamienko = "";
				// The empty suffix comes first, so each line is tried as "05" and then as "05A" to
				// "05E".
				string[] callaza_aslPism = { "", "A", "B", "C", "D", "E" };
				for (int i = 1; i <= 37; i++)
				{
					for (int j = 0; j < callaza_aslPism.Length; j++)
					{
						// The line number is padded to two characters, so line 5 with suffix "A"
						// gives key "05A" and items "CALLAZA_EK05A", "CALLAZA_E05A1" and
						// "CALLAZA_E05A2".
						callaza_lsItemK = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2) + callaza_aslPism[j];

						if (!CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_lsItemK))
						{
							// If the plain item of a line is missing, none of its suffixed items
							// are checked.
							break;
						}
						// The converted value is split into the two parts held in
						// callaza_lsCelaCast and callaza_lsDesCast. They fill the whole-number and
						// decimal print items.
						CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items.Item("CALLAZA_EK" + callaza_lsItemK).CALLAZA_p_ValueConverted, out callaza_lsCelaCast, out callaza_lsDesCast);
						callaza_lsZnamienko = "";
						if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_lsItemK + "Z"))
						{
							// Where a sign item exists, a minus in the whole part sets "-", a
							// non-zero value sets "+", and zero leaves the sign empty. The sign
							// character is then removed from the whole part.
							if (callaza_lsCelaCast.IndexOf("-") > -1)
							{
								callaza_lsZnamienko = "-";
							}
							else
							{
								if (!(callaza_lsCelaCast == "0" && callaza_lsDesCast == "0"))
								{
									callaza_lsZnamienko = "+";
								}
							}
							CALLAZA_p_Items.Item("CALLAZA_EK" + callaza_lsItemK + "Z").CALLAZA_p_ValueConverted = callaza_lsZnamienko;

							if(callaza_lsZnamienko != "")
							{
								callaza_lsCelaCast = callaza_lsCelaCast.Replace(callaza_lsZnamienko, "");
							}
						}
						// An empty or lone "-" whole part gets "0" appended. If the parts come
						// back as "-12" and "505" with a sign item and accuracy 2, the items get
						// "12", "50" and sign "-".
						callaza_lsCelaCast = (callaza_lsCelaCast == "" || callaza_lsCelaCast == "-") ? callaza_lsCelaCast + "0" : callaza_lsCelaCast;
                        if (!(callaza_lsCelaCast == "0" && callaza_lsDesCast == "0"))
						{
							CALLAZA_p_Items.Item("CALLAZA_E" + callaza_lsItemK + "1").CALLAZA_p_ValueConverted = callaza_lsCelaCast;
							// The decimal part is cut to the accuracy set at load, not rounded.
							CALLAZA_p_Items.Item("CALLAZA_E" + callaza_lsItemK + "2").CALLAZA_p_ValueConverted = callaza_lsDesCast.Substring(0, callaza_lsDesCast.Length < callaza_i_iTotalsAccuracy ? callaza_lsDesCast.Length : callaza_i_iTotalsAccuracy);
						}
						else
						{
							// Zero values are shown as empty print fields rather than as "0".
							CALLAZA_p_Items.Item("CALLAZA_E" + callaza_lsItemK + "1").CALLAZA_p_ValueConverted = "";
							CALLAZA_p_Items.Item("CALLAZA_E" + callaza_lsItemK + "2").CALLAZA_p_ValueConverted = "";
						}
					}
				}
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + callaza_sErrorMsg.Message);
			}
		}

		private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
		{
			string callaza_lsCelaCast = string.Empty, callaza_lsDesCast = string.Empty;

			try
			{
				string callaza_lsItemK;
				for (int i = 32; i <= 35; i++)
				{
					callaza_lsItemK = i.ToString();
					CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items.Item("CALLAZA_EK" + callaza_lsItemK).CALLAZA_p_ValueConverted, out callaza_lsCelaCast, out callaza_lsDesCast);
					callaza_lsCelaCast = (callaza_lsCelaCast == "" || callaza_lsCelaCast == "-") ? callaza_lsCelaCast + "0" : callaza_lsCelaCast;
                    if (!(callaza_lsCelaCast == "0" && callaza_lsDesCast == "0"))
					{
						// The whole and decimal parts are joined with a comma into one item. With
						// accuracy 2, parts "1500" and "5" give "1500,5", and parts "1500" and
						// "505" give "1500,50".
						CALLAZA_p_Items.Item("CALLAZA_E" + callaza_lsItemK + "1").CALLAZA_p_ValueConverted = callaza_lsCelaCast + "," + callaza_lsDesCast.Substring(0, callaza_lsDesCast.Length < callaza_i_iTotalsAccuracy ? callaza_lsDesCast.Length : callaza_i_iTotalsAccuracy);
					}
					else
					{
						CALLAZA_p_Items.Item("CALLAZA_E" + callaza_lsItemK + "1").CALLAZA_p_ValueConverted = "";
					}
				}
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + callaza_sErrorMsg.Message);
			}
		}
		#endregion Naplnenie polozok III. tabu na tlac

		#region Uložiť
		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				// Export runs on a separate STA thread. callaza_i_bThread blocks closing the form
				// until it finishes.
				Thread callaza_thread = new Thread(CALLAZA_m_ThreadSaveToXML);
				callaza_thread.SetApartmentState(ApartmentState.STA);
				callaza_thread.Start();
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_sErrorMsg.Message);
			}
		}

		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				// The flag stays set until the finally block, so the form cannot be closed while
				// the export runs.
				callaza_i_bThread = true;
				string callaza_lsDate;
				//Pre XML
				callaza_lsDate = CALLAZA_p_Items.Item("CALLAZA_EDD").CALLAZA_p_Value + "." + CALLAZA_p_Items.Item("CALLAZA_EMD").CALLAZA_p_Value + "." + CALLAZA_p_Items.Item("CALLAZA_ERD").CALLAZA_p_Value;
				// A date built from empty day or year items starts or ends with a dot and is
				// cleared. For example, "", "5" and "9" give ".5.9", which is cleared. An empty
				// middle part is kept.
				if (callaza_lsDate.IndexOf(".") == 0 || callaza_lsDate.LastIndexOf(".") == callaza_lsDate.Length - 1)
				{
					callaza_lsDate = callaza_lsDate = "";
				}
				CALLAZA_p_Items.Item("CALLAZA_EDDDP").CALLAZA_p_Value = callaza_lsDate;

				callaza_lsDate = CALLAZA_p_Items.Item("CALLAZA_ED").CALLAZA_p_Value + "." + CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value + "." + CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value;
				if (callaza_lsDate.IndexOf(".") == 0 || callaza_lsDate.LastIndexOf(".") == callaza_lsDate.Length - 1)
				{
					callaza_lsDate = callaza_lsDate = "";
				}
				CALLAZA_p_Items.Item("CALLAZA_EDV").CALLAZA_p_Value = callaza_lsDate;
				// Quarters 1 to 3 become "I", "II" and "III" by padding with 'I', and quarter 4
				// becomes "IV". Any other value leaves CALLAZA_EZOSR unchanged.
				switch (CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_Value)
				{
					case "1": //Q1
					case "2": //Q2
					case "3": //Q3
						CALLAZA_p_Items.Item("CALLAZA_EZOSR").CALLAZA_p_Value = "".PadLeft(int.Parse(CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_Value), 'I');
						break;
					case "4": //Q4
						CALLAZA_p_Items.Item("CALLAZA_EZOSR").CALLAZA_p_Value = "IV";
						break;

				}
				CALLAZA_Vykazy callaza_clsVk = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_clsVk.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
				// callaza_i_sTypVystupu is empty from the constructor, so the template name is
				// CALLAZA_ESAB alone unless that field is set. It then also sets the output
				// encoding.
				callaza_clsVk.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + (callaza_i_sTypVystupu != "" ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", true, false);

			}
			catch (Exception callaza_sErrorMsg)
			{
				// Errors on this thread are shown in a message box, because no caller is waiting
				// to catch them.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_sErrorMsg.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				callaza_i_bThread = false;
			}
		}
		#endregion Uložiť

		#region Kontrola nad poškeretými datami
		private bool CALLAZA_m_KontrolaHodnot()
		{
			bool callaza_Kontrola = true;
			try
			{
				// An empty CALLAZA_OPD value blocks printing and XML export.
				if (CALLAZA_p_Items.Item("CALLAZA_OPD").CALLAZA_p_Value == "")
				{
					callaza_Kontrola = false;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
					// The message is the localized text followed by the item's own mandatory-field
					// message.
					callaza_i_sErrMsg = callaza_i_sErrMsg + CALLAZA_p_Items.Item("CALLAZA_OPD").CALLAZA_p_MandatoryErrMsg;
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}

			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_sErrorMsg.Message);
			}

			return callaza_Kontrola;
		}
		#endregion Kontrola nad poškeretými datami

		#region Kontrola ODPR
		private void CALLAZA_m_HandleODPR()   //Dodatocne
		{
			bool callaza_Vlozit = false;
			// Only option "3" enables the source-file field and its button, and any other option
			// disables both.
			if (CALLAZA_p_Items.Item("CALLAZA_ODPR").CALLAZA_p_Value == "3")
			{
				callaza_Vlozit = true;
			}
			else
			{
				callaza_Vlozit = false;
			}
			CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", callaza_Vlozit);
			CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", callaza_Vlozit);
		}
		#endregion Kontrola ODPR

		#region Vyber dodatocneho suboru
		private void CALLAZA_m_SetFile()
		{
			try
			{
				// File selection runs on an STA thread. The dialog call returns its path into
				// callaza_i_sFile there.
				Thread callaza_thread = new Thread(CALLAZA_m_ThreadSetFile);
				callaza_thread.SetApartmentState(ApartmentState.STA);
				callaza_thread.Start();
			}
			catch (Exception callaza_sErrorMsg)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + callaza_sErrorMsg.Message);
			}
		}

		private void CALLAZA_m_ThreadSetFile()
		{
			string callaza_sOutputDir = String.Empty;
			try
			{
				// The flag blocks closing the form while the dialog is open.
				callaza_i_bThread = true;
				callaza_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				// An empty configured output directory opens the dialog in the reports directory
				// stored at load. An existing directory opens it there.
				if (callaza_sOutputDir.Equals(String.Empty))
				{
					callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_sOutputDir))
				{
					callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_sOutputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					// For a directory that does not exist, the message names it through %par1% and
					// callaza_i_sFile keeps its previous value.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputDir));
				}
				// The field is written in all three cases, so after the error case it shows the
				// previously chosen file again.
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFRKV", callaza_i_sFile);
			}
			catch (Exception callaza_sErrorMsg)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + callaza_sErrorMsg.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				// Clearing the flag in finally lets the form close again even after the dialog
				// failed.
				callaza_i_bThread = false;
			}
		}
		#endregion Vyber dodatocneho suboru

		#endregion DPH - Dan z prijatých hodlág - neinteraktívna podoba

		#endregion metody formuláře
	}
}
