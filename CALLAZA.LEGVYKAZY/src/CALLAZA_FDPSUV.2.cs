using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CALLAZA.LEGVYKAZY;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Logger;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Popis de formulara CALLAZA_FDPSUV
	/// </summary>
	public partial class CALLAZA_FDPSUV : CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// Konstruktor. 
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Referencia na objekt</param>
		/// <param name="callaza_a_sFormName">Nazov formulara</param>
		/// <param name="callaza_a_ParentObject">Nadradeny objekt</param>
		public CALLAZA_FDPSUV(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// Every string field starts empty and never null. Later code relies on this, for
			// example CALLAZA_m_NastavCUPO compares the CUPO description caches with "".
			callaza_i_sErrMsg = string.Empty;

			callaza_i_sNameRpt = "";
			callaza_i_sLocation = "";
			callaza_i_htParams = new Hashtable();
			callaza_i_sTemplateSuvaha = "";
			callaza_i_sDatumOd = "";
			callaza_i_sDatumDo = "";
			callaza_i_sUdajePO = "";
			callaza_i_sInputDir = "";
			callaza_i_sFile = "";
			// Company currency is on by default, matching the "Y" that CALLAZA_m_LoadForm writes
			// into CALLAZA_HFM.
			callaza_i_bFiremnaMena = true;
			callaza_i_sPopisCUPO2 = "";
			callaza_i_sPopisCUPO3 = "";
			callaza_i_sTypDate = "";
			callaza_i_sFormSuvaha = "";
			callaza_i_htCUZC = new Hashtable();

			callaza_i_sSelectNastavenia = "";
			callaza_i_sSelectFormular = "";
			callaza_i_sSelectNastavenia2 = "";
			callaza_i_sSelectPopisy = "";
			callaza_i_sSelectPrednastavenia = "";
			callaza_i_sSelectPredloha = "";
			callaza_i_sSelectNastavenia3 = "";

			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// The SQL texts must be loaded in the constructor, before CALLAZA_m_FormLoadEvent
			// calls CALLAZA_m_LoadForm, which uses them straight away.
			CALLAZA_m_SettingFormSelects();
		}

		/// <summary>
		/// Metoda nacita nastavenia do tvrdohlavych premennych pre formular CALLAZA_FDPSUV.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			// The index picks a statement by its position in the XML source file. Reordering that
			// file silently swaps the queries used below.
			callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
			callaza_i_sSelectFormular = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectPrednastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectPredloha = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectNastavenia3 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
		}

		/// <summary>
		/// Property pre vrat callaza_i_clsAddOn
		/// </summary>
		public new CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get {return callaza_i_clsAddOn;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_clsBussiness
		/// </summary>
		public new CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get {return callaza_i_clsAddOn.CALLAZA_p_Bussiness;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_dtResultSuvaha
		/// </summary>
		public DataTable CALLAZA_p_ResultSuvaha
		{
			get {return callaza_i_dtResultSuvaha;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_sTemplateSuvaha
		/// </summary>
		public string CALLAZA_p_TemplateSuvaha
		{
			get {return callaza_i_sTemplateSuvaha;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_bZaokruhlovanie
		/// </summary>
		public bool CALLAZA_p_Zaokruhlovanie
		{
			get {return callaza_i_bZaokruhlovanie;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_sUdajePO
		/// </summary>
		public string CALLAZA_p_UdajePO
		{
			get {return callaza_i_sUdajePO;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_sFile
		/// </summary>
		public string CALLAZA_p_File
		{
			get {return callaza_i_sFile;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_bSystemovaMena
		/// </summary>
		public bool CALLAZA_p_SystemovaMena
		{
			get {return callaza_i_bSystemovaMena;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_bFiremnaMena
		/// </summary>
		public bool CALLAZA_p_FiremnaMena
		{
			get {return callaza_i_bFiremnaMena;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_bAktualizaciaPovolena
		/// </summary>
		public bool CALLAZA_p_AktualizaciaPovolena
		{
			get {return callaza_i_bAktualizaciaPovolena;}
			// The setter calls CALLAZA_m_NastavCUPO("1") at once, which adds or removes combo
			// values 2 and 3. It assumes the form items already exist.
			set 
			{
				callaza_i_bAktualizaciaPovolena = value;
				CALLAZA_m_NastavCUPO("1");
			}
		}

		/// <summary>
		/// Property pre vrat hodnotu polozky CALLAZA_HSUMR
		/// </summary>
		public string CALLAZA_p_AktualizaciaSumacnyRiadkov
		{
			get {return CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value;}
		}

		/// <summary>
		/// Property pre vrat callaza_i_iTypOdDo
		/// </summary>
		public int CALLAZA_p_iTypOdDo
		{
			get {return callaza_i_iTypOdDo;}
		}

		#region Zdedene metody

		/// <summary>
		/// Zdedena metoda CALLAZA_m_FormLoadEvent.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Zdedena metoda CALLAZA_m_COMBO_SELECT_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent) 
		{
			switch (pVal.ItemUID) 
			{
				case "CALLAZA_CSAB":
					if (pVal.ItemChanged)
					{
						// When the form loads, CALLAZA_m_LoadForm calls this handler with true.
						// Only a user change passes false, which restores the full CUZC list and
						// enables the items again.
						CALLAZA_m_HandleCSAB(false);
					}
					break;
				case "CALLAZA_CUPO":
					CALLAZA_m_HandleCUPO(pVal);
					break;
				case "CALLAZA_CM":
					CALLAZA_m_HandleCM();
					break;
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Zdedena metoda CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BPRNT":
					// The country code chooses the output path: Czech goes to Crystal Reports
					// through a background thread, every other country to the computed
					// balance-sheet form.
					if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
					{
						CALLAZA_m_GenerujSuvahuCrystalR(callaza_i_sTemplateSuvaha);
					}
					else
					{
						CALLAZA_m_GenerujZostavu(callaza_i_sTemplateSuvaha);
					}
					break;

				case "CALLAZA_BO":
					CALLAZA_m_OpenForm();
					break;

				case "CALLAZA_HZAO":
					CALLAZA_m_HandleHZAO(pVal.ItemUID);
					break;

				case "CALLAZA_BF":
					CALLAZA_m_SetFile();
					break;

				case "CALLAZA_HSM":
				case "CALLAZA_HFSM":
					CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
					break;

				case "CALLAZA_BPASS":
					CALLAZA_m_AktivujHeslo();
					break;

				case "CALLAZA_OUCT":
					// The "R" and "T" values end up in the Crystal report parameter _TypData@. The
					// third option sets only the type number and leaves the earlier date-type
					// letter in place.
					callaza_i_iTypOdDo = 1;
					callaza_i_sTypDate = "R";
					break;

				case "CALLAZA_ODOK":
					callaza_i_iTypOdDo = 2;
					callaza_i_sTypDate = "T";
					break;

				case "CALLAZA_ODPH":
					callaza_i_iTypOdDo = 3;
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Zdedena metoda CALLAZA_m_VALIDATE_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent) 
		{
			if (pVal.ItemChanged && pVal.ItemUID == "CALLAZA_EFPO")
			{
				callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
			}
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Zdedena metoda CALLAZA_m_FORM_CLOSE_BeforeActionTRUE.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				// Closing is blocked while the file-dialog thread is running. If the form were
				// closed, that thread would write into a form that no longer exists.
				if (callaza_i_bThread) {BubbleEvent = false;}
			}
			catch{};
			if (BubbleEvent) {base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);}
		}

		#endregion Zdedene metody

		/// <summary>
		/// Metoda CALLAZA_LoadForm v ktorej sa riadi priebeh akcii pri zobrazeni formulara
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			CALLAZA_DataSupply callaza_lcl_dsNastavenia = null;

			try
			{
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				// The settings query fills the form's data supply, and row 0 gives the first item
				// values. The items changed afterwards override these values.
				CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
				CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
				callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				// Update mode is set before the defaults below are written, so that writing values
				// does not switch the form into add mode.
				CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;

				// Company currency is checked by default, which matches callaza_i_bFiremnaMena
				// being true.
				CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y"; 
				CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
				CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
				// This runs with callaza_i_bAktualizaciaPovolena still false, so CUPO values 2 and
				// 3 are removed and their descriptions cached until the feature is enabled.
				CALLAZA_m_NastavCUPO("1");

				int PaneLevel = 0;
				if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
				{
					PaneLevel = 2;

					// The full CUZC value list is saved once here. CALLAZA_m_HandleCSAB later
					// removes H and S for the QUAMEZO templates and rebuilds the list from this copy.
					// Hashtable.Add throws if the same value appears twice.
					foreach (SAPbouiCOM.ValidValue callaza_lcl_vv in CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues)
					{
						callaza_i_htCUZC.Add(callaza_lcl_vv.Value, callaza_lcl_vv.Description);
					}
				}
				else
				{
					PaneLevel = 1;
				}
				// Czech forms use pane 2 and all others pane 1. Items outside the active pane are
				// made optional below, so that mandatory checks ignore fields the user cannot see.
				CALLAZA_p_SboForm.PaneLevel = PaneLevel;
				foreach (CALLAZA_Item callaza_lcl_item in CALLAZA_p_Items)
				{
					if (callaza_lcl_item.CALLAZA_p_SboItem.FromPane > PaneLevel || callaza_lcl_item.CALLAZA_p_SboItem.ToPane < PaneLevel)
					{
						callaza_lcl_item.CALLAZA_p_Mandatory = false;
					}
				}

				callaza_lcl_dsNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);
				// A saved template is applied only when the query returns exactly one row. Zero
				// rows or more than one leave the combo unselected.
				if (callaza_lcl_dsNastavenia.CALLAZA_p_Rows.Count == 1)
				{
					string callaza_lcl_sSablona = callaza_lcl_dsNastavenia.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
					if (callaza_lcl_sSablona != "")
					{
						// If the stored template is no longer among the combo values, Select
						// throws. The error is swallowed so the form still opens.
						try
						{
							CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox.Select(callaza_lcl_sSablona, SAPbouiCOM.BoSearchKey.psk_ByValue);
							CALLAZA_m_HandleCSAB(true);
						}
						catch{}
					}
				}
				// The side combo is fixed to "2", disabled and hidden. CALLAZA_m_GenerujSuvahu
				// still reads it and passes it to the side-dependent templates.
				CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value = "2";
				CALLAZA_m_SwitchItemEnable("CALLAZA_CPS", false);
				CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_SboItem.Visible = false;
				CALLAZA_p_Items["CALLAZA_LPS"].CALLAZA_p_SboItem.Visible = false;
				CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_SboComboBox.Select("UZA", SAPbouiCOM.BoSearchKey.psk_ByValue);

				// The preset query's column names must match item UIDs exactly. A column with no
				// matching item makes the indexer fail, and the whole load fails with it.
				callaza_lcl_dsNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectPrednastavenia);
				if (callaza_lcl_dsNastavenia.CALLAZA_p_Rows.Count == 1)
				{
					foreach (CALLAZA_Column callaza_lcl_col in callaza_lcl_dsNastavenia.CALLAZA_p_Columns)
					{
						CALLAZA_p_Items[callaza_lcl_col.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_lcl_col.CALLAZA_p_Value;
					}

					// This runs after the presets so that the currency-type combo's dependent
					// fields are enabled and made mandatory to match the value just loaded.
					CALLAZA_m_HandleCM();
				}
				CALLAZA_p_Items["CALLAZA_CJAZ"].CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_CLCEx;

				/// Samoostatne doplnenia
                CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
			}
			finally
			{
				if (callaza_lcl_dsNastavenia != null) callaza_lcl_dsNastavenia.Dispose();
			}
		}

		/// <summary>
		/// Metoda vrati nacitaju a zkumulovane zostatky uctov, analytickch uctov a stredisk podla zadanych parametrov.
		/// </summary>
		/// <param name="callaza_a_sDatumOdRRRMMDD">Datum od vo formate RRMMDD</param>
		/// <param name="callaza_a_sDatumDoRRRMMDD">Datum do vo formate RRMMDD</param>
		/// <param name="callaza_a_sUdajePO">Udaje pocitali od: 1-Zaciatku roka</param>
		/// <param name="callaza_a_sZaukruhleneNa">Zaukruhlene na: Y-na tisice, N-bez zaukruhlenia</param>
		/// <param name="callaza_a_sStrana">Len pre sumacne ucty a ucty vysledkovky: A-Aktiv, P-Pasiv</param>
		/// <param name="callaza_a_sTemplateSuvaha">Nazov sablony</param>
		/// <param name="callaza_a_iTypOdDo">Typ od-do (0-trans je garant platnosti od/do)</param>
		/// <param name="callaza_a_sPredchObdobieRok">A-aktulaneho roka, B-predchadzajuceho roka</param>
		/// <param name="callaza_a_sIgnorovanieUprav">Y-ignorovat zauctovanie uprav, N - zauctovat upravne zauctovania</param>
		private DataTable CALLAZA_m_GetValuesSuvaha(string callaza_a_sDatumOdRRRMMDD, string callaza_a_sDatumDoRRRMMDD, string callaza_a_sUdajePO, 
			string callaza_a_sZaukruhleneNa, string callaza_a_sStrana, string callaza_a_sTemplateSuvaha, int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok, string callaza_a_sIgnorovanieUprav)
		{
			DataTable callaza_lcl_dtRet = null;
			string callaza_lcl_sError = string.Empty;

			try
			{
				ArrayList callaza_lcl_alParameters = new ArrayList();
				callaza_lcl_alParameters.Add(callaza_a_sDatumOdRRRMMDD);
				callaza_lcl_alParameters.Add(callaza_a_sDatumDoRRRMMDD);
				callaza_lcl_alParameters.Add(callaza_a_sUdajePO);
				callaza_lcl_alParameters.Add(callaza_a_sZaukruhleneNa);
				// Only these seven Slovak templates take the side parameter (A or P), placed
				// fifth. The procedure's parameters are positional, so a template added to or
				// removed from this list shifts every later argument by one.
				if (callaza_a_sTemplateSuvaha == "suvaha2003sk_1" || callaza_a_sTemplateSuvaha == "suvahaROPO2006sk_1" || callaza_a_sTemplateSuvaha == "suvahaNUJ2006sk_1" 
					|| callaza_a_sTemplateSuvaha == "suvaha2007sk_1" || callaza_a_sTemplateSuvaha == "suvaha2009sk_1" || callaza_a_sTemplateSuvaha == "suvahaNUJ2008sk_1" || callaza_a_sTemplateSuvaha == "suvahaROPO2007sk_1")
				{
					callaza_lcl_alParameters.Add(callaza_a_sStrana);
				}
				if (callaza_i_bFiremnaMena) 
				{
					callaza_lcl_alParameters.Add("1");
				}
				else
				{
					callaza_lcl_alParameters.Add("0");
				}
				if (callaza_i_bSystemovaMena) 
				{
					callaza_lcl_alParameters.Add("1");
				}
				else
				{
					callaza_lcl_alParameters.Add("0");
				}
				callaza_lcl_alParameters.Add(callaza_a_iTypOdDo);
				// The previous-year flag goes to every template except the three older ones. It
				// uses the non-short-circuit | operator, but since Equals has no side effects the
				// result is the same as with ||.
				if (!(callaza_a_sTemplateSuvaha.Equals("suvaha2003sk_1") | callaza_a_sTemplateSuvaha.Equals("suvahaROPO2006sk_1") | callaza_a_sTemplateSuvaha.Equals("suvahaNUJ2006sk_1")))
				{
					callaza_lcl_alParameters.Add(callaza_a_sPredchObdobieRok);
				}
				// The ignore-adjustments flag also skips suvahaROPO2007sk_1. The argument list
				// therefore differs in length between this template and the ones around it.
				if (!(callaza_a_sTemplateSuvaha.Equals("suvaha2003sk_1") | callaza_a_sTemplateSuvaha.Equals("suvahaROPO2006sk_1") | callaza_a_sTemplateSuvaha.Equals("suvahaNUJ2006sk_1") | callaza_a_sTemplateSuvaha.Equals("suvahaROPO2007sk_1")))
				{
					callaza_lcl_alParameters.Add(callaza_a_sIgnorovanieUprav);
				}
					
				// The error text is always added last, after all other values, so it stays at a
				// fixed place at the end of the list whatever the template.
				callaza_lcl_sError = "";
				callaza_lcl_alParameters.Add(callaza_lcl_sError);

				// The SQLClient module parameter is read again on every call. It chooses between
				// the two execution paths below, each of which reports errors in its own way.
				callaza_i_bSQLClient = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1"; 
				if (!callaza_i_bSQLClient) 
				{
					// The procedure name is built as "sp_" plus the namespace prefix, the add-on
					// code, an underscore and the template name. A template name that has no
					// matching procedure fails at run time.
					CALLAZA_ResultSP callaza_lcl_clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" 
						+ callaza_a_sTemplateSuvaha, callaza_lcl_alParameters, false);
					if ( !callaza_lcl_clsResultSP.CALLAZA_p_IsError ) 
					{
						callaza_lcl_dtRet = callaza_lcl_clsResultSP.CALLAZA_p_ResultTable;
					} 
					else
					{
						// On error the method shows a message box and returns null. Callers must
						// handle a null table.
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
					};
				}
				else
				{
					callaza_lcl_dtRet = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" 
						+ callaza_a_sTemplateSuvaha, callaza_lcl_alParameters, out callaza_i_sErrMsg, false);
					// On this path, a non-empty error message counts as failure, but the table
					// returned with it is still passed back unchanged.
					if ( callaza_i_sErrMsg != "" )
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					};
				}
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesSuvaha :: " + ex.Message);
			}

			return callaza_lcl_dtRet;
		}

		/// <summary>
		/// Metoda CALLAZA_m_GenerujZostavu v ktorej sa riadi priebeh akcii pri generovani suvahy.
		/// </summary>
		/// <param name="callaza_a_sTemplateSuvaha">Nazov sablony</param>
		private void CALLAZA_m_GenerujZostavu(string callaza_a_sTemplateSuvaha)
		{
			string callaza_lcl_sSelect = string.Empty;

			try
			{
				string callaza_lcl_sErrMandatory = "";
				if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lcl_sErrMandatory))
				{
					// The template name is escaped with doubled quotes before it is substituted
					// into the SQL text.
					callaza_lcl_sSelect = (string)callaza_i_sSelectFormular.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_i_sTemplateSuvaha));
					CALLAZA_DataSupply callaza_lcl_dsDataSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_lcl_sSelect);
					callaza_i_sFormSuvaha = "";
					// Only exactly one matching row gives a form name. Otherwise the user sees a
					// message and nothing is generated.
					if (callaza_lcl_dsDataSupply.CALLAZA_p_Rows.Count == 1)
					{
						callaza_i_sFormSuvaha = callaza_lcl_dsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
						CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
						// In the background case CALLAZA_m_CreateForm is not called, so the user
						// opens the result later with the CALLAZA_BO button once the thread
						// finishes.
						callaza_i_bGenerovatVPozadi = CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y";
						if (callaza_i_bGenerovatVPozadi)
						{
							CALLAZA_m_GenerujSuvahu0();
						}
						else
						{
							// The open button stays disabled in the foreground path. Nothing in
							// this path turns it back on, so the result form is opened directly
							// below.
							CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
							CALLAZA_m_GenerujSuvahu();
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormSuvaha, this);
						}
					} 
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"),1,"","","");
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lcl_sErrMandatory,1,"","","");
				}
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Metoda otvori vypocitany formular suvahy.
		/// </summary>
		private void CALLAZA_m_OpenForm()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sFormSuvaha, this);
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
			}
		}

		/// <summary>
		/// Metoda CALLAZA_m_GenerujSuvahu0 vyvola generovanie suvahy vo vlaknach.
		/// </summary>
		private void CALLAZA_m_GenerujSuvahu0()
		{
			try
			{
				// An STA thread is used because the work touches COM UI objects. The thread also
				// reads callaza_i_bGenerovatVPozadi, which must be set before Start.
				System.Threading.Thread callaza_lcl_trdThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_GenerujSuvahu));
				callaza_lcl_trdThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_lcl_trdThread.Start();
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahu0 :: " + ex.Message);
			}
		}

		/// <summary>
		/// Metoda CALLAZA_m_GenerujSuvahu v ktorej sa riadi priebeh akcii pri generovani suvahy.
		/// </summary>
		private void CALLAZA_m_GenerujSuvahu()
		{
			// The flag is copied first because the finally block clears the field. Reading the
			// field later would show false.
			bool callaza_lcl_bVPozadi = callaza_i_bGenerovatVPozadi;

			try
			{
				if (callaza_lcl_bVPozadi) 
				{
					CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
					CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
				}

				CALLAZA_m_SetObdobie();
				// The parameter order must match CALLAZA_m_GetValuesSuvaha. The period fields must
				// be filled by CALLAZA_m_SetObdobie just before this call.
				callaza_i_dtResultSuvaha = CALLAZA_m_GetValuesSuvaha(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO, CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, CALLAZA_p_Items["CALLAZA_CPS"].CALLAZA_p_Value, callaza_i_sTemplateSuvaha, callaza_i_iTypOdDo, CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted);

				if (callaza_lcl_bVPozadi) 
				{
					CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
					this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujSuvahu_01"),1,CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"","");
				}
			}
			catch(Exception ex)
			{
				// An "Invalid Form" error in the background usually means the user closed the form
				// during the run. The form reference is then cleared instead of showing a message
				// on a form that is gone.
				if ( ex.Message.IndexOf("Invalid Form") >= 0 && callaza_lcl_bVPozadi ) 
				{
					CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
				} 
				else 
				{
					this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahu: " + ex.Message, 1, "", "", "");
				}
			}
			finally
			{
				callaza_i_bGenerovatVPozadi = false;
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}
		
		/// <summary>
		/// Metoda generuje vystup pomocou Crystal Reports.
		/// 
		/// </summary>
		/// <param name="callaza_a_sTemplateSuvaha">Nazov sablony</param>
		private void CALLAZA_m_GenerujSuvahuCrystalR(string callaza_a_sTemplateSuvaha)
		{
			try 
			{
				if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_i_sErrMsg))
				{
					if (CALLAZA_m_TestHodnot(out callaza_i_sErrMsg))
					{
						CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"),SAPbouiCOM.BoMessageTime.bmt_Medium ,SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
						CALLAZA_m_SetObdobie();

						Hashtable callaza_lcl_htParams = new Hashtable();
						// QUAMEZO templates get a smaller parameter set with no localized text
						// DataSet. All other Czech templates get the full parameter set and the
						// captions.
						if (!callaza_a_sTemplateSuvaha.StartsWith("QUAMEZO"))
						{
							callaza_lcl_htParams.Add("Schema@",CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
							callaza_lcl_htParams.Add("_TypData@",callaza_i_sTypDate);
							callaza_lcl_htParams.Add("_Dat_OD@",callaza_i_sDatumOd);
							callaza_lcl_htParams.Add("_Dat_DO@",callaza_i_sDatumDo);
							callaza_lcl_htParams.Add("_Uroven@",CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_Value);
							callaza_lcl_htParams.Add("_TypMeny@",CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
							// The parameter key contains a default currency after the @ sign. The
							// key text must match the report parameter exactly.
							callaza_lcl_htParams.Add("_CiziMena@CZK",CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value);
							callaza_lcl_htParams.Add("_Kurz@",CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted);
							callaza_lcl_htParams.Add("_PocitatOD@",CALLAZA_p_Items["CALLAZA_CPOD"].CALLAZA_p_Value);
							callaza_lcl_htParams.Add("_Zpusob@",CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_Value);

							callaza_i_dsPopisy = CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + callaza_a_sTemplateSuvaha + CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
							String callaza_lcl_sSelectPopis = callaza_i_sSelectPopisy.Replace("callaza_parameter1",CALLAZA_m_SqlText(CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value) );
							callaza_lcl_sSelectPopis = callaza_lcl_sSelectPopis.Replace("callaza_parameter2",CALLAZA_m_SqlText(CALLAZA_p_Items["CALLAZA_CJAZ"].CALLAZA_p_Value));
							System.Data.DataTable callaza_lcl_dtPopis = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lcl_sSelectPopis);
							if (callaza_lcl_dtPopis.Rows.Count > 0)
							{
								// All captions go into one row of SuvahaCZ_Texty. A "|" in a
								// stored caption becomes a line break. When several rows match an
								// item, the last one wins.
								System.Data.DataRow callaza_lcl_drPopis = callaza_i_dsPopisy.Tables["SuvahaCZ_Texty"].NewRow();
								foreach (System.Data.DataColumn callaza_lcl_dataColumn  in callaza_i_dsPopisy.Tables["SuvahaCZ_Texty"].Columns)
								{
									// The column name is inserted into the filter expression
									// without escaping. It comes from the XSD schema, not from the
									// user.
									foreach (System.Data.DataRow callaza_lcl_dataRow in callaza_lcl_dtPopis.Select("U_CALLAZA_ITM='" + callaza_lcl_dataColumn.ColumnName + "'"))
									{
										callaza_lcl_drPopis[callaza_lcl_dataColumn.ColumnName] = callaza_lcl_dataRow["U_CALLAZA_OBS"].ToString().Replace("|", Environment.NewLine);
									}
								}
								callaza_i_dsPopisy.Tables["SuvahaCZ_Texty"].Rows.Add(callaza_lcl_drPopis);
							}

							callaza_i_sNameRpt = callaza_a_sTemplateSuvaha;
							callaza_i_sLocation = "Rozvaha";
						}
						else
						{
							callaza_lcl_htParams.Add("Schema@",CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
							callaza_i_dsPopisy = null;

							String callaza_lcl_sSelectRozvaha = callaza_i_sSelectPredloha;
							callaza_lcl_sSelectRozvaha = callaza_lcl_sSelectRozvaha.Replace("callaza_parameter1",CALLAZA_m_SqlText(callaza_a_sTemplateSuvaha));
							String callaza_lcl_sRozvaha = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lcl_sSelectRozvaha);
							String callaza_lcl_sSelectPredmetPodnikania = callaza_i_sSelectNastavenia3;
							String callaza_lcl_sPredmetPodnikania = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_lcl_sSelectPredmetPodnikania);
							callaza_lcl_htParams.Add("DatumOD",callaza_i_sDatumOd);
							callaza_lcl_htParams.Add("DatumDO",callaza_i_sDatumDo);
							// Rounding is off only for level "K". Every other level rounds.
							callaza_lcl_htParams.Add("Zaokrouhleni",CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_Value == "K" ? false : true);
							callaza_lcl_htParams.Add("Rozvaha@", callaza_lcl_sRozvaha);
							callaza_lcl_htParams.Add("PredmetPodnikani",callaza_lcl_sPredmetPodnikania);

							// Spaces are removed from the template name to get the report file
							// name, for example "QUAMEZO ROZVAHA CZ 2018" becomes
							// "AB1AROZVAHACZ2018".
							callaza_i_sNameRpt = callaza_a_sTemplateSuvaha.Replace(" ","");
							callaza_i_sLocation = "Rozvaha";
						}

						// The parameters are handed to the print thread through fields. Starting a
						// second print before the first one reads them replaces them.
						callaza_i_htParams = callaza_lcl_htParams;
						System.Threading.Thread callaza_lcl_trdThread=new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadTlac));
						callaza_lcl_trdThread.SetApartmentState(System.Threading.ApartmentState.STA);
						callaza_lcl_trdThread.Start();
					}
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
				}
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujSuvahuCrystalR :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}
	
		/// <summary>
		/// Metoda na spustenie vlakna pre tisk vystupu Crystal reports.
		/// </summary>
		private void CALLAZA_m_ThreadTlac()
		{
			try
			{
				CALLAZA_ReportView callaza_lcl_ReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
				callaza_lcl_ReportView.CALLAZA_m_ShowReport(callaza_i_sNameRpt, callaza_i_sLocation, callaza_i_htParams, callaza_i_dsPopisy, true, false);
			}
			catch(Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message,1,"","","");
			}
		}
		
		/// <summary>
		/// Metoda doplni vstupne parametre pre vypocet podla sablony suvahy.
		/// </summary>
		/// <param name="callaza_a_bLoad">Volane pri nacitani formulara</param>
		private void CALLAZA_m_HandleCSAB(bool callaza_a_bLoad)
		{
			callaza_i_sTemplateSuvaha = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
			// Changing the template resets CUPO to "1". This clears any choice of 2 or 3 made for
			// the previous template.
			CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
			callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;

			switch (CALLAZA_p_AddOn.CALLAZA_p_CLCEx)
			{
				case "SK":
					switch(callaza_i_sTemplateSuvaha)
					{
						case "suvaha2003sk_1":
						case "suvahaROPO2006sk_1":
						case "suvahaNUJ2006sk_1":
							CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_SboItem.Visible = false;
							break;
						default:
							CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_SboItem.Visible = true;
							break;
					}

					switch (callaza_i_sTemplateSuvaha)
					{
						case "suvaha2003sk_1":
						case "suvahaROPO2006sk_1":
						case "suvahaNUJ2006sk_1":
						case "suvahaROPO2007sk_1":
							CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_SboItem.Visible = false;
							break;
						default:
							CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_SboItem.Visible = true;
							break;
					}
					break;

				case "CZ":
					switch(callaza_i_sTemplateSuvaha)
					{
						// The QUAMEZO templates lock the period, currency, method and language
						// controls, force local currency and remove levels H and S. Remove is
						// wrapped in try because the values may already be gone.
						case "QUAMEZO ROZVAHA CZ 2016":
						case "QUAMEZO ROZVAHA CZ 2018":
							CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();
							CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", false);
							CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", false);
							CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", false);
							CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = "0";
							CALLAZA_m_HandleCM();
							CALLAZA_m_SwitchItemEnable("CALLAZA_CM", false);
							CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_SboComboBox.Select("PRE-12M", SAPbouiCOM.BoSearchKey.psk_ByValue);
							CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", false);
							CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", false);

							try {CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove("H",SAPbouiCOM.BoSearchKey.psk_ByValue);} catch {}
							try {CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove("S",SAPbouiCOM.BoSearchKey.psk_ByValue);} catch {}
							CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.Select("T", SAPbouiCOM.BoSearchKey.psk_ByValue);
							break;

						default:
							if  (!callaza_a_bLoad)
							{
								CALLAZA_m_SwitchItemEnable("CALLAZA_OUCT", true);
								CALLAZA_m_SwitchItemEnable("CALLAZA_ODOK", true);
								CALLAZA_m_SwitchItemEnable("CALLAZA_CPOD", true);
								CALLAZA_m_SwitchItemEnable("CALLAZA_CM", true);
								CALLAZA_m_SwitchItemEnable("CALLAZA_CSV", true);
								CALLAZA_m_SwitchItemEnable("CALLAZA_CJAZ", true);
								// Values are removed from the last index down to the first, so
								// removing one does not shift the indexes still to be removed. The
								// list is then rebuilt from the copy saved at load.
								for (int callaza_lcl_i = CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Count - 1; callaza_lcl_i >= 0; callaza_lcl_i--)
								{
									CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Remove(callaza_lcl_i, SAPbouiCOM.BoSearchKey.psk_Index);
								}
								foreach (DictionaryEntry callaza_lcl_de in callaza_i_htCUZC)
								{
									CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_lcl_de.Key.ToString(),callaza_lcl_de.Value.ToString());
								}
								CALLAZA_p_Items["CALLAZA_CUZC"].CALLAZA_p_SboComboBox.Select("T", SAPbouiCOM.BoSearchKey.psk_ByValue);
							}

							CALLAZA_p_Items["CALLAZA_CSV"].CALLAZA_p_SboComboBox.Select("OBD-12M", SAPbouiCOM.BoSearchKey.psk_ByValue);
							break;
					}
					break;
			}
		}
		
		/// <summary>
		/// Metoda doplni callaza_i_sDatumOd a callaza_i_sDatumDo pre generovanie suvahy.
		/// </summary>
		private void CALLAZA_m_SetObdobie()
		{
			callaza_i_sDatumOd = "";
			callaza_i_sDatumDo = "";

			try
			{
				// The last day is taken from the end year and month, so a February end gives 28 or
				// 29. The combos are expected to hold a numeric year and a zero-padded month,
				// giving yyyyMMdd.
				int callaza_lcl_pocetDni = System.DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));

				// The start date is always the first day of the start month. For example 2023 and
				// 01 give "20230101", and 2023 with end month 02 gives "20230228".
				callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
				callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + callaza_lcl_pocetDni.ToString();
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + ex.Message);
			}
		}

		/// <summary>
		/// Metoda pre nastavenie hodnoty Zaokruhlovania na Tisice.
		/// </summary>
		/// <param name="callaza_a_sItemUID">UID itemu.</param>
		private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
		{
			if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
			{
				callaza_i_bZaokruhlovanie = true;
			}
			else
			{
				callaza_i_bZaokruhlovanie = false;
			}
		}

		/// <summary>
		/// Metoda pre nastavenie hodnoty Udaje pre podnikatela alebo uctovneho teleso.
		/// </summary>
		/// <param name="pVal">Udalost itemu.</param>
		private void CALLAZA_m_HandleCUPO(SAPbouiCOM.ItemEvent pVal)
		{
			// Choosing option 3 asks for an XML output file on a separate thread. Any other choice
			// clears the stored path.
			if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "3")
			{
				CALLAZA_m_SetFile();
			}
			else
			{
				callaza_i_sFile = "";
			}
			callaza_i_sUdajePO = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
		}

		/// <summary>
		/// Metoda pre nastavenie hodnot zodpovedajucich typom mien, resp. zodpovedajicui kurzu.
		/// </summary>
		private void CALLAZA_m_HandleCM()
		{
			// Type "2" is foreign currency: the currency and rate must be entered by hand. Types 0
			// and 1 fill in the local or system currency and reset the rate to 0.
			if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value == "2")
			{
				CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", true);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", true);
				CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Mandatory = true;
				CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_Mandatory = true;
			}
			else
			{
				string callaza_lcl_sMena = "";
				switch(CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value)
				{
					case "0":
						CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("LocalCurrency", ref callaza_lcl_sMena);
						CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value = callaza_lcl_sMena;
						break;
					case "1":
						CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("SystemCurrency", ref callaza_lcl_sMena);
						CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Value = callaza_lcl_sMena;
						break;
				}
				CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted = "0";
				CALLAZA_m_SwitchItemEnable("CALLAZA_CKM", false);
                CALLAZA_m_SwitchItemEnable("CALLAZA_EKUR", false);
				CALLAZA_p_Items["CALLAZA_CKM"].CALLAZA_p_Mandatory = false;
				CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_Mandatory = false;
			}
		}

		/// <summary>
		/// Metoda CALLAZA_m_SetFile v ktorej sa vyvola otvorenie vyberu pre ulozenie vystupu xml
		/// </summary>
		private void CALLAZA_m_SetFile()
		{
			try
			{
				System.Threading.Thread callaza_lcl_trdThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSetFile));
				callaza_lcl_trdThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_lcl_trdThread.Start();
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message);
			}
		}

		/// <summary>
		/// Metoda v ktorej je sprostredkovany priebeh vlakna pre vyvolanie otvorenie vyberu pre ulozenie vystupu xml
		/// </summary>
		private void CALLAZA_m_ThreadSetFile()
		{
			string callaza_lcl_sInputDir = string.Empty;

			try
			{
				// The flag is set on the worker thread itself, so a close request arriving just
				// before this line is not blocked.
				callaza_i_bThread = true;
				callaza_lcl_sInputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				// If no output directory is configured, the add-on's reports directory is used. A
				// configured directory that does not exist only produces a message, and the file
				// path stays unchanged.
				if(callaza_lcl_sInputDir.Equals(string.Empty))
				{
					callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if(CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lcl_sInputDir))
				{
					callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lcl_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_lcl_sInputDir), 1, "", "", "");
				}
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
			}
			catch(Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message,1,CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"","");
			}
			finally
			{
				callaza_i_bThread = false;
			}
		}

		/// <summary>
		/// Metoda doplni hodnoty callaza_i_bSystemovaMena a callaza_i_bFiremnaMena pre nastavenie mena pre vystupny zostavu suvahy.
		/// </summary>
		/// <param name="callaza_a_sItemUID"></param>
		private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
		{
			// Checking System currency and checking Both are mutually exclusive. Clearing either
			// one falls back to company currency alone, which keeps at least one currency flag
			// true.
			switch (callaza_a_sItemUID)
			{
				case "CALLAZA_HSM":
					if (CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value == "Y")
					{
						callaza_i_bSystemovaMena = true;
						callaza_i_bFiremnaMena = false;
						CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
					}
					else
					{
						callaza_i_bSystemovaMena = false;
						callaza_i_bFiremnaMena = true;
						CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
					}
					CALLAZA_p_Items["CALLAZA_HFSM"].CALLAZA_p_Value = "N";
					break;
				case "CALLAZA_HFSM":
					if (CALLAZA_p_Items["CALLAZA_HFSM"].CALLAZA_p_Value == "Y")
					{
						callaza_i_bSystemovaMena = true;
						callaza_i_bFiremnaMena = true;
						CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
					}
					else
					{
						callaza_i_bSystemovaMena = false;
						callaza_i_bFiremnaMena = true;
						CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
					}
					CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value = "N";
					break;
			}
			// CUPO option 3 is valid only for company currency alone. This call removes it, or
			// adds it back, to match the new currency flags.
			CALLAZA_m_NastavCUPO("2");
		}

		/// <summary>
		/// Metoda CALLAZA_m_AktivujHeslo, ktora vyvola otvorenie formulara na nastavenie hesla.
		/// </summary>
		private void CALLAZA_m_AktivujHeslo()
		{
			CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
		}
		
		/// <summary>
		/// Metoda nastavi hodnoty comba pre udaje pre pocitam od,do.
		/// </summary>
		/// <param name="callaza_a_sUdalost"></param>
		private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
		{
			switch (callaza_a_sUdalost)
			{
				case "1": //pre aktualizaciuPovolena
					if (!callaza_i_bAktualizaciaPovolena)
					{
						// With updates not allowed, a current choice of 2 or 3 falls back to 1
						// before those values are removed from the combo.
						if (callaza_i_sUdajePO == "2" | callaza_i_sUdajePO == "3")
						{
							CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
							callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
						}
					}

					if (!callaza_i_bAktualizaciaPovolena)
					{
						// A non-empty cached description marks a value as removed. This keeps
						// removal and restoration matched even when the method is called again.
						if (callaza_i_sPopisCUPO2 == "")
						{
							callaza_i_sPopisCUPO2 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
							CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2",SAPbouiCOM.BoSearchKey.psk_ByValue);
						}
						if (callaza_i_sPopisCUPO3 == "")
						{
							callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
							CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3",SAPbouiCOM.BoSearchKey.psk_ByValue);
						}
					}
					if (callaza_i_bAktualizaciaPovolena)
					{
						if (callaza_i_sPopisCUPO2 != "")
						{
							CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", callaza_i_sPopisCUPO2);
							callaza_i_sPopisCUPO2 = "";
						}
						// Value 3 comes back only for company currency alone. Otherwise its
						// description stays cached until a later currency change.
						if (callaza_i_sPopisCUPO3 != "" && callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena)
						{
							CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
							callaza_i_sPopisCUPO3 = "";
						}
					}
					break;
				case "2": //pre zmenu mien
					if (callaza_i_bSystemovaMena && callaza_i_sUdajePO == "3")
					{
						CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
						callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
					}
					// Value 3 is removed whenever system currency is in use, whatever the update
					// setting.
					if (callaza_i_bSystemovaMena && callaza_i_sPopisCUPO3 == "")
					{
						callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
						CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3",SAPbouiCOM.BoSearchKey.psk_ByValue);
					}
					if (callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena && callaza_i_sPopisCUPO3 != "" && callaza_i_bAktualizaciaPovolena)
					{
						CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
						callaza_i_sPopisCUPO3 = "";
					}
					break;
			}
		}

		/// <summary>
		/// Metoda otestuje hodnoty formulara.
		/// </summary>
		private bool CALLAZA_m_TestHodnot(out String callaza_a_sErrMsg)
		{
			bool callaza_lcl_Ret = false;
			callaza_a_sErrMsg = "";

			try
			{
				// Only the foreign-currency type needs a rate, and that rate must be positive. A
				// rate of 0, or one that cannot be read, fails the check.
				if (CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value == "2")
				{
					if (CALLAZA_m_ParseDecimal(CALLAZA_p_Items["CALLAZA_EKUR"].CALLAZA_p_ValueConverted) > 0)
					{
						callaza_lcl_Ret = true;
					}
					else
					{
						// The message is written to the field and not to the out parameter. The
						// caller passes that same field, so the message still reaches the user.
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestHodnot_01");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_Items["CALLAZA_LKUR"].CALLAZA_p_SboStaticText.Caption);
					}
				}
				else
				{
					callaza_lcl_Ret = true;
				}
			}
			catch(Exception ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_TestHodnot :: " + ex.Message);
			}

			return callaza_lcl_Ret;
		}

		/// <summary>
		/// Metoda upravi hodnotu pre vlozenie do textu SQL dotazu.
		/// </summary>
		/// <param name="callaza_a_sValue">Hodnota</param>
		private static string CALLAZA_m_SqlText(string callaza_a_sValue)
		{
			return (callaza_a_sValue ?? "").Replace("'", "''");
		}
	}
}
