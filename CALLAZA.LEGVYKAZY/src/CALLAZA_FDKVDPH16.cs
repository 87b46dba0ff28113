/*
 * Shows a tabbed SAP Business One form for a VAT statement, opened from a CALLAZA_FDDPH12 parent
 * whose period, timestamp, form number, template and flags it copies. SQL texts are read from an
 * XML source by index and filled by string replacement: the constructor fills the fixed
 * placeholders, CALLAZA_m_LoadForm fills the start date and procedure name, and each later call
 * fills the action, section and group database on a copy. On load each section row becomes a grid
 * bound to a form data table of the same dotless name, and total fields are registered so the
 * focus, validate and load handlers keep them in step with grid cells. Saving, loading from XML
 * and ID verification run on STA threads whose flags the close handler reads, and closing runs the
 * query with action "3".
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using SAPbobsCOM;
using SAPbouiCOM;
using CALLAZA.Base.AddOn;

namespace CALLAZA.LEGVYKAZY
{
	public class CALLAZA_FDKVDPH16 : CALLAZA.Base.Form.CALLAZA_Form
	{
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Template and report directories, filled in CALLAZA_m_LoadForm from the add-on paths and
		/// passed to the XML generator on save.
		/// </summary>
		private string	callaza_i_TemplateDphDir = "";
		private string	callaza_i_OutputFdfDir = "";
		private string	callaza_i_sErrMsg = string.Empty;

		/// <summary>
		/// Result of the template query; its U_CALLAZA_SAB value selects the sections and its
		/// U_CALLAZA_KSAB value becomes the template code used for schemas, printing and loading.
		/// </summary>
		private System.Data.DataTable	callaza_i_dtSablonaKV;
		/// <summary>
		/// Sections of the template, one row per grid; stays null when the template query did not
		/// return exactly one row, which makes CALLAZA_m_LoadForm close the form.
		/// </summary>
		private System.Data.DataTable	callaza_i_dtSekcie;
		/// <summary>
		/// Maps a grid name such as "A1" to the pane number of its grid item, so totals can be
		/// recalculated for all grids on one pane.
		/// </summary>
		private System.Collections.Hashtable callaza_i_htGrids = new System.Collections.Hashtable();
		/// <summary>
		/// Maps a total field UID, "CALLAZA_E" + grid + column, to its grid name; only columns that
		/// have such a field get totals.
		/// </summary>
		private System.Collections.Hashtable callaza_i_htItemsCelkom = new System.Collections.Hashtable();
		/// <summary>
		/// Grid item UID plus column ID of every date-typed column, used by the validate handler to
		/// refuse an empty date.
		/// </summary>
		private System.Collections.ArrayList callaza_i_alGridDateColumns = new System.Collections.ArrayList();

		private int		callaza_i_iFormNumber;

		/// <summary>
		/// Values copied from the parent in CALLAZA_m_SettingParentForms and reused for query
		/// placeholders and the document list print.
		/// </summary>
		private string	callaza_i_sCasovaZnacka = "";
		private string	callaza_i_sDatabazaSKUP = "";
		/// <summary>
		/// Encoding name handed to the XML generator on save.
		/// </summary>
		private string	callaza_i_sTypVystupu = "UTF8";
		/// <summary>
		/// Suffix appended to action "2" when loading grids: "0" for a supplementary report, making
		/// the action "20", otherwise empty so it stays "2".
		/// </summary>
		private string	callaza_i_sAkcia2 = "";
		private string	callaza_i_sDatumOd = "";
		private string	callaza_i_sDatumDo = "";
		private string	callaza_i_sPrepocetCM = "";
		private string	callaza_i_sTemplateDPH = "";

		/// <summary>
		/// Query texts; callaza_i_sSelectExecDPHKV keeps the placeholders callaza_Akcia,
		/// callaza_Sekcia and callaza_DatabazaSKUP so each call fills them on a copy and the shared
		/// text stays reusable.
		/// </summary>
		private string	callaza_i_sSelectSablonaKV = "";
		private string	callaza_i_sSelectSekcie = "";
		private string	callaza_i_sSelectExecDPHKV = "";
		private string	callaza_i_sSelectLVNastavenia = "";

		/// <summary>
		/// Set while the worker threads run; the save and load flags block closing the form, and
		/// clearing the verification flag makes that thread stop at its next check.
		/// </summary>
		private bool callaza_i_bThreadSaveToXML = false;
		private bool callaza_i_bThreadLoadFromXML = false;
		private bool callaza_i_bThreadOverenieICDPH = false;

		/// <summary>
		/// Cell value captured on focus before the user edits it, so the total can be adjusted by
		/// the difference after validation.
		/// </summary>
		private double callaza_i_dOldValue = 0;

		/// <summary>
		/// Set in the validate-before handler when the edited grid column has a total field, and
		/// read in the validate-after handler.
		/// </summary>
		private bool callaza_i_bGridColCelkom = false;
		/// <summary>
		/// True when the CALLAZA_HSKDPH field is "Y"; shows the DB and UZDB columns and makes
		/// closing run the action "3" query for the group database too.
		/// </summary>
		private bool callaza_i_bSkupinovaDPH = false;

		/// <summary>
		/// The parent form; the constructor and CALLAZA_m_LoadForm read its properties and items,
		/// so it has to be set before they run.
		/// </summary>
		private CALLAZA_FDDPH12 callaza_i_clsFDDPH12 = null;


		#region konstruktor
		/// <summary>
		/// Builds the query texts before the form is loaded. CALLAZA_m_SettingParentForms runs
		/// first because the template query below already reads the parent's template code.
		/// </summary>
		public CALLAZA_FDKVDPH16(CALLAZA_AddOn callaza_a_clsAddOn
						, string callaza_a_sFormName
						, object callaza_a_ParentObject
						) : base(callaza_a_clsAddOn
								, callaza_a_sFormName
								, callaza_a_ParentObject
								)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			CALLAZA_m_SettingParentForms();

			// Query 1 selects the template record by the parent's template code.
			callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
			callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);
			// Sections are read only for a unique template; with zero or several rows
			// callaza_i_dtSekcie stays null.
			if (callaza_i_dtSablonaKV.Rows.Count == 1)
			{
				callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
				callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
				callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
			}

			// Query 3 is the statement procedure call; each Replace fills one placeholder and the
			// remaining ones are filled later per call.
			callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
			// The timestamp and form number come from the parent form set in
			// CALLAZA_m_SettingParentForms above; calling it after these replaces would leave the
			// empty defaults in the query.
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
			// The rounding flag is passed as "Y" or "N".
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM);

			// Query 4 fills the form's items with stored settings when the form loads.
			callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
		}

		/// <summary>
		/// Copies state from the parent only when it is exactly a CALLAZA_FDDPH12, compared by full
		/// type name; with any other or no parent the fields keep their empty defaults.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null)
			{
				string	callaza_l_sTypeName = CALLAZA_p_ParentObject.GetType().FullName;
				if (callaza_l_sTypeName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12")
				{
					callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)CALLAZA_p_ParentObject;
					callaza_i_iFormNumber = callaza_i_clsFDDPH12.CALLAZA_p_FormNumber;
					callaza_i_sCasovaZnacka = callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka;
					callaza_i_sDatumOd = callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
					callaza_i_sTemplateDPH = callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH;
					callaza_i_sAkcia2 = callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV ? "0" : "";
				}
			}
		}
		#endregion


		#region public members
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Shortcut to the add-on's business helper that reads SQL texts, runs queries and supplies
		/// message button texts.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get 
			{ 
				return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; 
			} 
		}

		/// <summary>
		/// Company name from the header item CALLAZA_ECN; passed to the document list print.
		/// </summary>
		public string CALLAZA_p_NazovFirmy
		{
			get 
			{ 
				return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; 
			} 
		}

		/// <summary>
		/// Street, number, postal code and city, e.g. "Main", "5", "81101", "Town" give "Main 5,
		/// 81101 Town".
		/// </summary>
		public string CALLAZA_p_Adresa
		{
			get 
			{ 
				return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," 
				       + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; 
			} 
		}
		#endregion


		#region protected members in sap events handling
		/// <summary>
		/// Fills the form before the base load handler runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// After closing, calls the statement query with action "3": first with the company
		/// database when group VAT is on or an empty name otherwise, then again with the group
		/// database. The returned tables are not used.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			string	callaza_l_sSelectExec;

			callaza_l_sSelectExec = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : "");
			CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExec.Replace("callaza_Akcia", "3"));

			if (callaza_i_bSkupinovaDPH)
			{
				callaza_l_sSelectExec = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
				CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExec.Replace("callaza_Akcia", "3"));
			}

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal,out BubbleEvent);
		}

		/// <summary>
		/// Switches the form pane for the tab buttons, CALLAZA_FUVOD as 1 through CALLAZA_FD as 9,
		/// and opens help for any item whose UID contains "CALLAZA_BH". Errors are shown in a
		/// message box, and the base handler runs in finally so BubbleEvent is always assigned.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{ 
			try
			{
				switch(pVal.ItemUID)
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

				if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
				{
					CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
				}
			}
			catch (Exception e)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "");
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Dispatches the action buttons after the press: save to XML only when
		/// CALLAZA_m_KontrolaHodnot returns true, print the document list, load from XML, or verify
		/// IDs.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch(pVal.ItemUID)
			{
				case "CALLAZA_BXML":
					if (CALLAZA_m_KontrolaHodnot())
						CALLAZA_m_SaveToXML();
					break;

				case "CALLAZA_BZD":
					CALLAZA_m_PrintZoznamDokladov();
					break;

				case "CALLAZA_BNXML":
					CALLAZA_m_LoadFromXML();
					break;

				case "CALLAZA_BOIC":
					CALLAZA_m_OverenieICDPH();
					break;
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE (ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Refuses to close while a save or load thread runs. A running verification does not block
		/// closing; its flag is cleared so that thread leaves its loops at the next check.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
				{
					BubbleEvent = false;
				}
				else if (callaza_i_bThreadOverenieICDPH)
				{
					callaza_i_bThreadOverenieICDPH = false;
				}
			}
			catch
			{
			}

			if (BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Cancels menu clicks whose event form UID is "1300" and passes all others to the base
		/// handler.
		/// </summary>
		protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			if (pVal.FormUID == "1300")
				BubbleEvent = false;

			if (BubbleEvent)
			{
				base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// First step of the total update: when a grid cell with a total field gets focus its
		/// current value is saved; cells without a total leave the saved value at 0.
		/// </summary>
		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				callaza_i_dOldValue = 0;
				// Total fields are keyed as "CALLAZA_E" + grid name + column ID, so the grid item
				// ID with "CALLAZA_G" swapped for "CALLAZA_E" plus the column finds the matching
				// total.
				if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					// The form data table has the grid's name without the "CALLAZA_G" prefix, e.g.
					// item "CALLAZA_GA1" uses table "A1".
					callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
				}
			}

			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Second step: marks whether the edited column has a total. For a date column without a
		/// total, a null cell cancels the validation and shows a message.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			callaza_i_bGridColCelkom = false;

			if (pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					callaza_i_bGridColCelkom = true;
				}
				else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString())
					&& CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", ""))
						.GetValue(pVal.ColUID, pVal.Row) == null)
				{
					BubbleEvent = false;
					CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
				}
			}

			if (BubbleEvent)
			{
				base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Third step: when a total column's cell actually changed, adjusts its total by the
		/// difference between the new value and the one saved on focus, then resets the saved
		/// value.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom
				&& pVal.ItemChanged && pVal.ActionSuccess)
			{
				CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
				callaza_i_dOldValue = 0;
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion


		#region private members
		/// <summary>
		/// Loads the form: settings, header fields copied from the parent, procedure choice and one
		/// grid per section. A failure in a section sets callaza_l_bLoadForm to false and stops the
		/// loop; the finally block then closes the form, also after an exception is rethrown.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			bool	callaza_l_bLoadForm = true;

			try
			{
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				CALLAZA_p_SboForm.PaneLevel = 1;

				// The settings query fills form items first; the header fields copied from the
				// parent below are set after it.
				CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

				// The section table is only filled when the template query returned exactly one
				// row; otherwise the form is closed without reading the template.
				if (callaza_i_dtSekcie == null)
				{
					callaza_l_bLoadForm = false;
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + callaza_i_dtSablonaKV.Rows.Count.ToString(), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					return;
				}
				// Template name and code go into the header items; CALLAZA_ESAB is later read as
				// the template code for save, print and load.
				CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
				CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();

				// Identification fields are copied from the items of the same UID on the parent
				// form.
				CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
				callaza_i_bSkupinovaDPH = CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false;
				callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;
				// The start date is converted to SQL format; callaza_DatumOd is filled here rather
				// than in the constructor.
				callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

				// The procedure name depends on currency: DPH_KV when the template currency is the
				// local one, DPHCM_KV otherwise. The group VAT checkbox is hidden for foreign
				// currency and for local currency without a group database; with group VAT the
				// document list button is disabled.
				if (callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
					if (callaza_i_bSkupinovaDPH)
						CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
					else if (callaza_i_sDatabazaSKUP == "")
						CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
				}
				else
				{
					callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
					CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
				}

				callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (callaza_i_clsFDDPH12 != null)
				{
					// Without rounding the XML save button stays disabled.
					if (!callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie)
					{
						CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
					}

					SAPbouiCOM.Grid		callaza_l_grdGrid;
					string	callaza_l_sNazovGrid = "";
					string	callaza_l_sSekcia = "";
					SAPbouiCOM.Item		callaza_l_itmGrid = null;
					
					string	callaza_l_sSelectExec = "";
					string	callaza_l_sColUID = "";
					string	callaza_l_sColName = "";
					GridColumn		callaza_l_gridCol = default(SAPbouiCOM.GridColumn);
					SAPbouiCOM.BoFieldsType	callaza_l_bofType;
					string	callaza_l_sItemUID = "";

					// For each section: build the query from a copy of the shared text, create a
					// data table named after the grid, run the query and bind the table to the
					// grid item.
					for (int i = 0; i < callaza_i_dtSekcie.Rows.Count;i++)
					{
						callaza_l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
						// A grid name is the section code with its dots removed, e.g. "B.3.2"
						// gives "B32"; grid items are "CALLAZA_G" + that name and data tables use
						// the bare name.
						callaza_l_sNazovGrid = callaza_l_sSekcia.Replace(".","");

						// The action is "2" or "20" (see callaza_i_sAkcia2) and the group database
						// is left empty while loading.
						callaza_l_sSelectExec = callaza_i_sSelectExecDPHKV.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
						callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_Sekcia", callaza_l_sSekcia);
						callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_DatabazaSKUP", "");
						callaza_l_itmGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sNazovGrid);
						// Remembers the grid's pane for pane-wide total recalculation;
						// Hashtable.Add throws on a grid name seen twice, which ends the load.
						callaza_i_htGrids.Add(callaza_l_sNazovGrid, callaza_l_itmGrid.FromPane);

						callaza_l_grdGrid = (SAPbouiCOM.Grid)(callaza_l_itmGrid.Specific);
						CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sNazovGrid);
						try
						{
							CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sNazovGrid).ExecuteQuery(callaza_l_sSelectExec);
							callaza_l_grdGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sNazovGrid);
							// When the last column of row 0 reads as the text "null", row 0 is
							// removed from the data table.
							if ((callaza_l_grdGrid.DataTable.GetValue(callaza_l_grdGrid.Columns.Count - 1, 0)).ToString() == "null")
								callaza_l_grdGrid.DataTable.Rows.Remove(0);
							// Each column is configured in its own try, so a failure on one column
							// only skips that column's remaining settings.
							for (int j = 0;j < callaza_l_grdGrid.Columns.Count; j++)
							{
								try
								{
									callaza_l_gridCol = callaza_l_grdGrid.Columns.Item(j);

									callaza_l_sColUID = callaza_l_gridCol.UniqueID;
									switch(callaza_l_sColUID)
									{
										// P and UZ columns take their width from shared header
										// items, with separate ones for section D.2.
										case "P":
											if (callaza_l_sSekcia != "D.2")
												callaza_l_sColName = "CALLAZA_RP";
											else
												callaza_l_sColName = "CALLAZA_RPD2";
											break;
										case "UZ":
											if (callaza_l_sSekcia != "D.2")
												callaza_l_sColName = "CALLAZA_RUZ";
											else
												callaza_l_sColName = "CALLAZA_RUZD2";
											
											// UZ cells get linked object type "30" except in
											// sections B.3.1, D.1 and D.2.
											if (callaza_l_sSekcia != "B.3.1" && callaza_l_sSekcia !="D.1" && callaza_l_sSekcia != "D.2")
											{
												((SAPbouiCOM.EditTextColumn)(callaza_l_gridCol)).LinkedObjectType = "30";
											}
											break;
										default:
											// Every other column is sized from the header item
											// "CALLAZA_R" + grid + column, e.g. grid "A1" column
											// "5" gives "CALLAZA_RA15".
											callaza_l_sColName = "CALLAZA_R" + callaza_l_sNazovGrid + callaza_l_sColUID;
											try
											{
												// When a total field "CALLAZA_E" + grid + column
												// exists it is registered in
												// callaza_i_htItemsCelkom.
												if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_sNazovGrid + callaza_l_sColUID))
												{
													callaza_l_sItemUID = CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_l_sNazovGrid + callaza_l_sColUID).UniqueID;
													callaza_i_htItemsCelkom.Add(callaza_l_sItemUID, callaza_l_sNazovGrid);
												}
											}
											catch
											{
											}
											break;
									}

									// Columns other than DB and UZDB get the header item width
									// minus 1 and are hidden when no such header item exists. DB
									// and UZDB are visible only with group VAT.
									if (callaza_l_sColUID != "DB" && callaza_l_sColUID != "UZDB")
									{
										try
										{
											int width = CALLAZA_p_SboForm.Items.Item(callaza_l_sColName).Width - 1;
											callaza_l_gridCol.Width = width;
										}
										catch
										{
											callaza_l_gridCol.Visible = false;
										}
									}
									else
									{
										if (!callaza_i_bSkupinovaDPH)
											callaza_l_gridCol.Visible = false;
									}

									// Numeric column types are right-justified; date columns are
									// recorded for the empty-date check in validation.
									callaza_l_bofType = callaza_l_grdGrid.DataTable.Columns.Item(callaza_l_sColUID).Type;
									if (callaza_l_bofType != SAPbouiCOM.BoFieldsType.ft_NotDefined
										&& callaza_l_bofType != SAPbouiCOM.BoFieldsType.ft_AlphaNumeric
										&& callaza_l_bofType != SAPbouiCOM.BoFieldsType.ft_Text
										&& callaza_l_bofType != SAPbouiCOM.BoFieldsType.ft_Date)
									{
										callaza_l_gridCol.RightJustified = true;
									}

									if (callaza_l_bofType == SAPbouiCOM.BoFieldsType.ft_Date)
									{
										callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_l_sNazovGrid + callaza_l_sColUID);
									}
								}
								catch
								{
								}
							}

							// Initial totals: row -1 sums every row of every registered total
							// column of this grid.
							CALLAZA_m_PrepocetCelkom(callaza_l_itmGrid.FromPane.ToString(), callaza_l_sNazovGrid, "", -1, 0);

						}
						catch (Exception exc)
						{
							callaza_l_bLoadForm = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message, 1,  CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
							break;
						}
					}
				}

				// For a supplementary report the three CALLAZA_OD items are disabled.
				if (callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
				{
					CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
					CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
					CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
				}
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
			}
			finally
			{
				if (!callaza_l_bLoadForm)
				{
					CALLAZA_p_SboForm.Close();
				}
			}
		}

		/// <summary>
		/// Starts the save on a separate STA thread and returns at once; the thread's flag keeps
		/// the form from closing meanwhile.
		/// </summary>
		private void CALLAZA_m_SaveToXML()
		{
			System.Threading.Thread	callaza_l_callazaThread = null;

			try
			{
				callaza_l_callazaThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveToXML));
				callaza_l_callazaThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_l_callazaThread.Start();

			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exc.Message);
			}
		}

		/// <summary>
		/// Builds an empty data set from the schema named prefix + template code + schema extension
		/// in the schema directory and hands it with this form to CALLAZA_Vykazy to produce the
		/// XML. Errors are shown in a message box, and the flag is cleared in finally.
		/// </summary>
		private void CALLAZA_m_ThreadSaveToXML()
		{
			System.Data.DataSet _dataSet = new DataSet();
			CALLAZA_Vykazy	_callazaVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

			string		callaza_l_sSAB = "";
			string		callaza_l_sUserName = "";

			try
			{
				callaza_i_bThreadSaveToXML = true;

				_callazaVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

				callaza_l_sUserName = "" ;
				callaza_l_sSAB = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

				_dataSet.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath
							+ CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sSAB + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

				// Unless this is a supplementary report, the KOpr column is removed from every
				// schema table before generation.
				if (!callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
				{
					foreach (System.Data.DataTable _dataTable in _dataSet.Tables)
					{
						if (_dataTable.Columns.Contains("KOpr"))
						{
							_dataTable.Columns.Remove("KOpr");
						}
					}
				}

				_callazaVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this,
					callaza_l_sSAB,
					callaza_i_TemplateDphDir,
					callaza_i_OutputFdfDir,
					_dataSet,
					null,
					false,
					callaza_l_sUserName,
					false,
					1);
			}
			catch (Exception exc)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1,  CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				callaza_i_bThreadSaveToXML = false;
			}
		}

		#region nova verzia prepoctu celkom
		/// <summary>
		/// Recalculates total fields. An empty grid name selects every grid on the given pane,
		/// otherwise only that grid and the pane is ignored. An empty column selects every total of
		/// the grid. Row -1 sums all rows; a row of 0 or more adjusts by the difference from
		/// callaza_a_dOldValue. Returns false and shows a message on any error, such as a cell that
		/// does not parse as a number.
		/// </summary>
		private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
		{
			bool result = true;
			try
			{
				ArrayList grids = new ArrayList();
				ArrayList cols = new ArrayList();
				if (string.IsNullOrEmpty(callaza_a_sGrid))
				{
					foreach(DictionaryEntry kvp in callaza_i_htGrids)
					{
						if (kvp.Value.ToString() == callaza_a_sPaneLevel)
							grids.Add(kvp.Key);
					}
				}
				else
				{
					grids.Add(callaza_a_sGrid);
				}
				
				string grid = "";
				double colValue = 0, totalValue = 0;
				string colUID = "";
				
				
				foreach(object o in grids)
				{
					grid = o.ToString();

					if (string.IsNullOrEmpty(callaza_a_sColUID))
					{
						foreach(DictionaryEntry kvp in callaza_i_htItemsCelkom)
						{
							if (kvp.Value.ToString() == grid)
								cols.Add(kvp.Key);
						}
					}
					else
					{
						cols.Add("CALLAZA_E" + grid + callaza_a_sColUID);
					}
				
					foreach(object col in cols)
					{
						colValue = 0;
						// The total field's current value is the starting point for the
						// incremental case.
						totalValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[col.ToString()].CALLAZA_p_ValueConverted);
						colUID = col.ToString();
						// The column ID is the last character of the total field UID, e.g.
						// "CALLAZA_EA15" gives "5".
						colUID = colUID[colUID.Length-1].ToString();
						if (callaza_a_iRow > -1)
						{
							colValue = Double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(o.ToString()).GetValue(colUID, callaza_a_iRow).ToString());
							// Example: total 100, old cell 30, new cell 45 gives 100 - 30 + 45 =
							// 115. Only the first column in the list is updated in this case.
							totalValue = totalValue - callaza_a_dOldValue + colValue;
							CALLAZA_p_Items[col.ToString()].CALLAZA_p_ValueConverted = totalValue.ToString();
							break;
						}
						else
						{
							// Full recalculation: e.g. rows of 10, 20 and 5 give a total of 35.
							totalValue = 0;
							for (Int32 i = 0; i < CALLAZA_p_SboForm.DataSources.DataTables.Item(o.ToString()).Rows.Count; i++)
							{
								colValue = Double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(o.ToString()).GetValue(colUID, i).ToString());
								totalValue += colValue;
							}
							CALLAZA_p_Items[col.ToString()].CALLAZA_p_ValueConverted = totalValue.ToString();
						}
					} 
				}
			}
			catch (Exception exc)
			{
				result = false;
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Checks the data before saving. Returns true when nothing is wrong, or when errors exist
		/// but none is a missing column 3 in an A or B section and the user answers Yes to
		/// continue. Errors are written one per line to a text file in the reports directory, which
		/// the user can open in Notepad.
		/// </summary>
		private bool CALLAZA_m_KontrolaHodnot()
		{
			bool		callaza_l_return = true;

			try
			{
				#region deklaracia lokalnych premennych

				SAPbouiCOM.DataTable	callaza_l_dtDataTable;
				SAPbouiCOM.Item		callaza_l_itmGrid = null;

				string	callaza_l_sSekcia="";
				string	callaza_l_sNazovGrid="";
				string	callaza_l_sValue="";

				int		callaza_l_iPocetChyb = 0;
				string	callaza_l_sHlaska;
				string	callaza_l_sPom = "";
				string	callaza_l_sSeporator = "";
				bool	callaza_l_bChybaIdent = false;
				ArrayList callaza_l_alChybne = new ArrayList();
				bool	callaza_l_bOdberatel = false;
				// The error file path is the reports directory plus the form name, with the txt
				// extension set by CALLAZA_m_SetPath.
				string	callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
				callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");
				#endregion

				#region kontrola identifikacnych udajov

				// Missing ID, company name, state or city are joined with ", " into one entry and
				// count as a single error, e.g. missing name and city give one line with both
				// messages.
				callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
				if (callaza_l_sValue == "")
				{
					callaza_l_bChybaIdent = true;
					callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
						+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
						CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
					callaza_l_sSeporator = ", ";
				}

				callaza_l_sValue = CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
				if (callaza_l_sValue == "")
				{
					callaza_l_bChybaIdent = true;
					callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
						+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
						CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
					callaza_l_sSeporator = ", ";
				}

				callaza_l_sValue = CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
				if (callaza_l_sValue == "")
				{
					callaza_l_bChybaIdent = true;
					callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
						+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
						CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
					callaza_l_sSeporator = ", ";
				}

				callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
				if (callaza_l_sValue == "")
				{
					callaza_l_bChybaIdent = true;
					callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
						+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
						CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
					callaza_l_sSeporator = ", ";
				}

				if (callaza_l_bChybaIdent)
				{
					callaza_l_iPocetChyb++;
					callaza_l_alChybne.Add(callaza_l_sPom);
				}
				#endregion

				#region kontrola udajov v tabulkach
				// Row checks per section: column 1 filled in A.2, B.2 and B.3.2; column 2 filled
				// and without spaces in A.1, A.2, B.1, B.2, C.1 and C.2; column 3 present in A.1,
				// A.2, B.1 and B.2; column 3 filled and without spaces in C.1 and C.2.
				for (int sekcie=0;sekcie<callaza_i_dtSekcie.Rows.Count;sekcie++)
				{
					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[sekcie]["Sekcia"].ToString();
					callaza_l_sNazovGrid = callaza_l_sSekcia.Replace(".","");
					callaza_l_itmGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sNazovGrid);
					callaza_l_dtDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sNazovGrid);
					callaza_l_sValue = "";

					for (int row=0;row<callaza_l_dtDataTable.Rows.Count;row++)
					{
						// The message parts for one row are joined with ", " in the same way as
						// the identification errors.
						bool	callaza_l_bErrorNormal = false;
						string	callaza_l_sErrorMore = "";
						callaza_l_sPom = "";
						callaza_l_sSeporator = "";

						if (callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.2" || callaza_l_sSekcia == "B.3.2")
						{
							callaza_l_sValue = callaza_l_dtDataTable.GetValue("1", row).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bErrorNormal = true;
								callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
									+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
									CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
								callaza_l_sSeporator = ", ";
							}
						}

						if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2" || callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
						{
							callaza_l_sValue = callaza_l_dtDataTable.GetValue("2", row).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bErrorNormal = true;
								callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
									+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
									CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
								callaza_l_sSeporator = ", ";
							}
							else
							{
								if (callaza_l_sValue.IndexOf(" ") > -1)
								{
									callaza_l_bErrorNormal = true;
									callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
										+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
									callaza_l_sSeporator = ", ";
								}
							}
						}

						// A missing column 3 in these sections also sets callaza_l_bOdberatel,
						// which later rules out continuing despite the errors.
						if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2")
						{
							if (callaza_l_dtDataTable.GetValue("3", row) != null)
							{
								callaza_l_sValue = callaza_l_dtDataTable.GetValue("3", row).ToString();
								if (callaza_l_sValue == "")
								{
									callaza_l_bOdberatel = true;
									callaza_l_bErrorNormal = true;
									callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
												+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
													CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
									callaza_l_sSeporator = ", ";
								}
							}
							else
							{
								callaza_l_bOdberatel = true;
								callaza_l_bErrorNormal = true;
								callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
									+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
									CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
								callaza_l_sSeporator = ", ";
							}
						}

						if (callaza_l_sSekcia == "C.1" || callaza_l_sSekcia == "C.2")
						{
							if (callaza_l_dtDataTable.GetValue("3", row).ToString() == "")
							{
								callaza_l_bErrorNormal = true;
								callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
									+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
									CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
								callaza_l_sSeporator = ", ";
							}
							else
							{
								if (callaza_l_dtDataTable.GetValue("3", row).ToString().IndexOf(" ") > -1)
								{
									callaza_l_bErrorNormal = true;
									callaza_l_sPom = callaza_l_sPom + callaza_l_sSeporator 
										+ CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
									callaza_l_sSeporator = ", ";
								}
							}							
						}
						// Each faulty row adds one entry: section and UZ value, then columns 1 and
						// 2 for A, B and C sections (only column 1 for B.3.2), column 3 as a
						// dd.MM.yyyy date for A and B sections unless empty or "0", and finally
						// the collected messages.
						if (callaza_l_bErrorNormal)
						{
							callaza_l_iPocetChyb++;
							callaza_l_sValue = callaza_l_dtDataTable.GetValue("UZ", row).ToString();
							callaza_l_sErrorMore = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
								CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") 
								+ callaza_l_sSekcia + ", UZ=" + callaza_l_sValue;
							switch (callaza_l_sSekcia)
							{
								case "A.1":
								case "A.2":
								case "B.1":
								case "B.2":
									callaza_l_sValue = callaza_l_dtDataTable.GetValue("1", row).ToString();
									callaza_l_sErrorMore = callaza_l_sErrorMore + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;

									callaza_l_sValue = callaza_l_dtDataTable.GetValue("2", row).ToString();
									callaza_l_sErrorMore = callaza_l_sErrorMore + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sValue;

									callaza_l_sValue = "";
									if (callaza_l_dtDataTable.GetValue("3", row) != null)
									{
										callaza_l_sValue = callaza_l_dtDataTable.GetValue("3", row).ToString();
										if (callaza_l_sValue != "" && callaza_l_sValue != "0")
										{
											DateTime callaza_l_dtPom = System.Convert.ToDateTime(callaza_l_sValue);
											callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_dtPom, "dd.MM.yyyy");
										}
									}
									callaza_l_sErrorMore = callaza_l_sErrorMore + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_sValue;

									break;

								case "C.1":
								case "C.2":
									callaza_l_sValue = callaza_l_dtDataTable.GetValue("1", row).ToString();
									callaza_l_sErrorMore = callaza_l_sErrorMore + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;

									callaza_l_sValue = callaza_l_dtDataTable.GetValue("2", row).ToString();
									callaza_l_sErrorMore = callaza_l_sErrorMore + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_l_sValue;

									break;
								case "B.3.2":
									callaza_l_sValue = callaza_l_dtDataTable.GetValue("1", row).ToString();
									callaza_l_sErrorMore = callaza_l_sErrorMore + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
										CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
									break;
							}
							
							callaza_l_sErrorMore = callaza_l_sErrorMore + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
								CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sPom;

							callaza_l_alChybne.Add(callaza_l_sErrorMore);
						}
					}
				}
				#endregion

				#region vypisanie chyb a pripadny zapis do suboru
				// When the reports directory is missing the file is not written and only a message
				// is shown; the decision below still follows.
				if (callaza_l_iPocetChyb > 0)
				{
					callaza_l_return = false;

					if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
						callaza_i_sErrMsg += "\r\n";
						callaza_i_sErrMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", ""); 
					}
					else
					{
						CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alChybne);

						callaza_l_sHlaska = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, 
							CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
						callaza_l_sHlaska = callaza_l_sHlaska.Replace("%par1%", callaza_l_sOutputFile);

						if (CALLAZA_p_SboApplication.MessageBox(callaza_l_sHlaska, 2,
							CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
						{
							try
							{
								System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
							}
							catch
							{
							}
						}
					}

					// A missing column 3 ends with a message and false; otherwise the user may
					// accept the errors and continue.
					if (callaza_l_bOdberatel)
					{
						CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
					}
					else
					{
						if (CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
						{
							callaza_l_return = true;
						}
					}
				}

				#endregion
			}
			catch (Exception exc)
			{
				callaza_l_return = false;
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + exc.Message);
			}
			return callaza_l_return;
		}

		/// <summary>
		/// Writes each error entry as one line, replacing any existing file, and closes the writer
		/// even when writing fails.
		/// </summary>
		private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
		{
			System.IO.StreamWriter	sw = null;
			try
			{
				sw = new System.IO.StreamWriter(callaza_a_sOutputFile);
				
				string	callaza_l_sLine;
				
				for (int i=0;i<callaza_a_alChybne.Count;i++)
				{
					callaza_l_sLine = callaza_a_alChybne[i].ToString();
					sw.WriteLine(callaza_l_sLine);
				}
			}
			catch (Exception exc)
			{
				throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + exc.Message);
			}
			finally
			{
				if(sw != null)
				{
					sw.Close();
				}
			}
		}

		/// <summary>
		/// Prints the document list through CALLAZA_TlacDPHZoznamDokladov with this form's template
		/// code, company name, address, form number, timestamp and action suffix, for the parent's
		/// period and conversion setting. The status bar shows a loading message until the call
		/// returns and is cleared in finally.
		/// </summary>
		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), 
					SAPbouiCOM.BoMessageTime.bmt_Long, 
					SAPbouiCOM.BoStatusBarMessageType.smt_Success);

				new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness)
				{
					CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
					CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy,
					CALLAZA_p_Adresa = CALLAZA_p_Adresa,
					CALLAZA_p_StatSablony = "SK",
					CALLAZA_p_FormNumber = callaza_i_iFormNumber,
					CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka,
					CALLAZA_p_Akcia2 = callaza_i_sAkcia2
				}.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", "");
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exc.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", 
					SAPbouiCOM.BoMessageTime.bmt_Short, 
					SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}


		/// <summary>
		/// Freezes the form and starts the load on an STA thread; the thread unfreezes it in its
		/// finally block.
		/// </summary>
		private void CALLAZA_m_LoadFromXML()
		{
			System.Threading.Thread	callaza_l_callazaThread = null;

			try
			{
				CALLAZA_p_SboForm.Freeze(true);

				callaza_l_callazaThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadLoadFromXML));
				callaza_l_callazaThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_l_callazaThread.Start();

			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + exc.Message);
			}
		}

		/// <summary>
		/// Picks an XML file and loads it into the form items and grids through CALLAZA_Vykazy
		/// using the template code. The dialog opens in the output directory when one is set and
		/// exists, in the reports directory when none is set; a set but missing directory only
		/// shows a message and nothing is loaded.
		/// </summary>
		private void CALLAZA_m_ThreadLoadFromXML()
		{
			string	callaza_l_sInputDir = string.Empty;
			string	callaza_l_sFile = string.Empty;

			try
			{
				callaza_i_bThreadLoadFromXML = true;

				callaza_l_sInputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				if (callaza_l_sInputDir.Equals(string.Empty))
				{
					#region pouzitie otvaracieho dialogu File

					callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,
						CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
						"FileDialog",
						"CALLAZA_m_ThreadSetFile_01") + ".xml",
						"xml");

					#endregion
				}
				else
				{
					if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sInputDir))
					{
						callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sInputDir + @"\",
							CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
							"FileDialog",
							"CALLAZA_m_ThreadSetFile_01") + ".xml",
							"xml");
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
							"FileDialog",
							"CALLAZA_m_ThreadSetFile_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sInputDir), 1, "", "");
					}
				}

				if (!callaza_l_sFile.Equals(string.Empty))
				{
					CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
						CALLAZA_p_FormName,
						"CALLAZA_m_ThreadLoadFromXML_01"),
						SAPbouiCOM.BoMessageTime.bmt_Long,
						SAPbouiCOM.BoStatusBarMessageType.smt_Success);
					CALLAZA_Vykazy	callaza_l_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					callaza_l_Vykazy.CALLAZA_m_LoadVykaz2(this,
						CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
						callaza_l_sFile,
						"kv_dph_2016");
					// prepocet celkov pre vsetky taby
					for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
					{
						// Full sums per section; the pane argument i + 2 has no effect because a
						// grid name is given.
						CALLAZA_m_PrepocetCelkom((i + 2).ToString(), callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
					}
					// Resets column 1 font colours left over from an earlier verification.
					CALLAZA_m_OdznacenieICDPH();
				}
			}
			catch (Exception exc)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + exc.Message, 1,  CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				callaza_i_bThreadLoadFromXML = false;

				CALLAZA_p_SboForm.Freeze(false);

				CALLAZA_p_SboApplication.StatusBar.SetText("", 
					SAPbouiCOM.BoMessageTime.bmt_Short, 
					SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Asks for confirmation and, on Yes, runs the ID verification on an STA thread.
		/// </summary>
		private void CALLAZA_m_OverenieICDPH()
		{
			try
			{
				callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

				if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
				{
					System.Threading.Thread callaza_l_callazaThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
					callaza_l_callazaThread.SetApartmentState(System.Threading.ApartmentState.STA);
					callaza_l_callazaThread.Start();
				}
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + exc.Message);
			}
		}

		/// <summary>
		/// Verifies IDs in column 1 of sections A.1, A.2, B.1, B.2, C.1, C.2 and B.3.2 while the
		/// three action buttons are disabled. Results go into the add-on's valid and invalid lists,
		/// so values already known as valid are not checked again. Each loop tests
		/// callaza_i_bThreadOverenieICDPH, which closing the form clears.
		/// </summary>
		private void CALLAZA_m_ThreadOverenieICDPH()
		{
			callaza_i_bThreadOverenieICDPH = true;

			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"),
					SAPbouiCOM.BoMessageTime.bmt_Long,
					SAPbouiCOM.BoStatusBarMessageType.smt_Success);

				CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

				// Distinct non-empty values not yet in the valid list, e.g. two rows with the same
				// ID give one check.
				ArrayList callaza_l_alICDPH = new ArrayList();

				SAPbouiCOM.DataTable callaza_l_dtDataTable = null;
				string callaza_l_sSekcia = "", callaza_l_sNazovGrid = "", callaza_l_sValue = "";

				for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
				{
					if (!callaza_i_bThreadOverenieICDPH) break;

					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();

					switch (callaza_l_sSekcia)
					{
						case "A.1":
						case "A.2":
						case "B.1":
						case "B.2":
						case "C.1":
						case "C.2":
						case "B.3.2":
							callaza_l_sNazovGrid = callaza_l_sSekcia.Replace(".", "");

							if (callaza_i_bThreadOverenieICDPH)
							{
								callaza_l_dtDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sNazovGrid);
								callaza_l_sValue = "";
								for (int row = 0; row < callaza_l_dtDataTable.Rows.Count; row++)
								{
									callaza_l_sValue = callaza_l_dtDataTable.GetValue("1", row).ToString();
									if (callaza_l_sValue != "")
									{
										if (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sValue))
										{
											if (!callaza_l_alICDPH.Contains(callaza_l_sValue))
												callaza_l_alICDPH.Add(callaza_l_sValue);
										}
									}
								}
							}
							break;
					}
				}

				CALLAZA.Base.VatService.CALLAZA_VatService vies = new CALLAZA.Base.VatService.CALLAZA_VatService();

				string callaza_l_sPrefix = "";
				string callaza_l_sICDPH = "";
				foreach (object o in callaza_l_alICDPH)
				{
					if (!callaza_i_bThreadOverenieICDPH) break;

					// The first two characters are passed as prefix and the rest as number, e.g.
					// "SK1234567890" gives "SK" and "1234567890"; values of two characters or
					// fewer go straight to the invalid list.
					if (o.ToString().Length > 2)
					{
						callaza_l_sPrefix = o.ToString().Substring(0, 2);
						callaza_l_sICDPH = o.ToString().Substring(2, o.ToString().Length - 2);

						if (vies.m_CheckVatService(callaza_l_sPrefix, callaza_l_sICDPH, out callaza_i_sErrMsg).Equals(true))
						{
							CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(o);
						}
						else
						{
							CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(o);
						}
						
					}
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(o);
					}
				}

				bool callaza_l_bNeplatne = false, callaza_l_bPlatne = false;

				// The form is frozen while cell colours change; the finally block unfreezes it.
				if (callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboForm.Freeze(true);
				}

				// Colours column 1 of each non-empty row: black when the value is in the valid
				// list, red otherwise. SetCellFontColor takes the row as row + 1.
				for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
				{
					if (!callaza_i_bThreadOverenieICDPH) break;

					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();

					switch (callaza_l_sSekcia)
					{
						case "A.1":
						case "A.2":
						case "B.1":
						case "B.2":
						case "C.1":
						case "C.2":
						case "B.3.2":
							callaza_l_sNazovGrid = callaza_l_sSekcia.Replace(".", "");
							Grid callaza_l_grdGrid = (Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sNazovGrid).Specific;
							callaza_l_dtDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sNazovGrid);

							callaza_l_sValue = "";
							int callaza_l_iColor = 0;
							for (int row = 0; row < callaza_l_dtDataTable.Rows.Count; row++)
							{
								callaza_l_sValue = callaza_l_dtDataTable.GetValue("1", row).ToString();
								if (callaza_l_sValue != "")
								{
									if (!callaza_i_bThreadOverenieICDPH) break;
									if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sValue))
									{
										callaza_l_bPlatne = true;
										callaza_l_iColor = Color.Black.R | Color.Black.G << 2 | Color.Black.B << 4;
										callaza_l_grdGrid.CommonSetting.SetCellFontColor(row + 1, 1, callaza_l_iColor);
									}
									else
									{
										callaza_l_bNeplatne = true;
										callaza_l_iColor = Color.Red.R | Color.Red.G << 2 | Color.Red.B << 4;
										callaza_l_grdGrid.CommonSetting.SetCellFontColor(row + 1, 1, callaza_l_iColor);
									}
								}
							}
							break;
					}
				}

				// Final message: all values valid, at least one invalid, or no values found;
				// nothing is shown after cancellation.
				if ((!callaza_l_bNeplatne) && (callaza_l_bPlatne) && (callaza_i_bThreadOverenieICDPH))
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
				}
				else if (callaza_l_bNeplatne && (callaza_i_bThreadOverenieICDPH))
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
				}
				else if (callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
				}
			}
			catch (Exception exc)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + exc.Message, 1,  CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				// Buttons and freeze are restored only when the flag is still set, that is when
				// closing did not cancel the run. The XML button follows the same rounding rule as
				// on load.
				if (callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboForm.Freeze(false);
					callaza_i_bThreadOverenieICDPH = false;

					CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = (callaza_i_clsFDDPH12 == null || callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie);
				}
				CALLAZA_p_SboApplication.StatusBar.SetText("",
					SAPbouiCOM.BoMessageTime.bmt_Short,
					SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Sets the font colour of column 1 to black for every non-empty row in the verified
		/// sections, undoing the red marking.
		/// </summary>
		private void CALLAZA_m_OdznacenieICDPH()
		{
			try
			{
				SAPbouiCOM.DataTable callaza_l_dtDataTable = null;
				string callaza_l_sSekcia = "", callaza_l_sNazovGrid = "";

				for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
				{
					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();

					switch (callaza_l_sSekcia)
					{
						case "A.1":
						case "A.2":
						case "B.1":
						case "B.2":
						case "C.1":
						case "C.2":
						case "B.3.2":
							callaza_l_sNazovGrid = callaza_l_sSekcia.Replace(".", "");
							Grid callaza_l_grdGrid = (Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sNazovGrid).Specific;
							callaza_l_dtDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sNazovGrid);

							int callaza_l_iColor = 0;
							for (int row = 0; row < callaza_l_dtDataTable.Rows.Count; row++)
							{
								if (callaza_l_dtDataTable.GetValue("1", row).ToString() != "")
								{
									callaza_l_iColor = Color.Black.R | Color.Black.G << 2 | Color.Black.B << 4;
									callaza_l_grdGrid.CommonSetting.SetCellFontColor(row + 1, 1, callaza_l_iColor);
								}
							}
							break;
					}
				}
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + exc.Message);
			}
		}
		#endregion
	}
}
