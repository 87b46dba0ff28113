/*
 * Fills a VAT return form from the values already computed on a parent CALLAZA_FDPDPH form, then
 * recalculates dependent fields whenever a numbered "CALLAZA_EP" field is edited. On load it
 * copies dates, template and result rows from the parent and finishes an SQL command taken from
 * the add-on's SQL source. It then takes a snapshot of the numbered field values and loads a table
 * of formula rules through a stored procedure. On each edit, the formulas that read the edited
 * field are filled with field values and run as SQL, and any output that changed feeds the next
 * round. Buttons switch panes, open a row detail form and print document lists with a fixed "PL"
 * state and "PLN" currency.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Formular DPH pre PL sablonu.
	/// </summary>
	public class CALLAZA_FDDPHPL : CALLAZA.Base.Form.CALLAZA_Form
	{
		private string callaza_i_sErrMsg = string.Empty;		
		
		/// <summary>
		/// Set by the constructor and returned by CALLAZA_p_AddOn; the business object and all
		/// stored procedure names are reached through it.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Both directories are copied from the add-on in CALLAZA_m_LoadForm.
		/// </summary>
		private string callaza_i_TemplateDphDir = "";
		private string callaza_i_OutputFdfDir = "";

		/// <summary>
		/// Time stamp, template currency and form number are copied from the parent in
		/// CALLAZA_m_LoadForm; the time stamp and form number are also written into the SQL command
		/// text.
		/// </summary>
		private string callaza_i_sCasovaZnacka = "";
		private string callaza_i_sMenaSablony = "";
		private string callaza_i_sDatumOd = "";
		private string callaza_i_sDatumDo = "";
		/// <summary>
		/// Row code taken from the UID of the last pressed "CALLAZA_BP" button, or "" after any
		/// other long UID; exposed through CALLAZA_p_Riadok.
		/// </summary>
		private string callaza_i_sRiadok = "";
		/// <summary>
		/// Holds "Y" or "N", set from the parent's CALLAZA_p_PrepocetCM flag during load.
		/// </summary>
		private string callaza_i_sPrepocetCM = "";
		private string callaza_i_sZdanObdob = "";
		/// <summary>
		/// SQL command text completed in stages: the constructor replaces PrefixNamespaceAddOnCode,
		/// and the load replaces callaza_Znacka, callaza_FormNumber and callazaProcName. The close
		/// handler runs a copy in which callaza_Akcia is "3", so the field itself keeps that
		/// placeholder.
		/// </summary>
		private string callaza_i_sSelectExecDPHCM = "";
		/// <summary>
		/// Template value read back from the CALLAZA_ESAB item; used as the stored procedure
		/// parameter for the formula rules and passed to both document-list prints.
		/// </summary>
		private string callaza_i_sTemplateDPHNazovProc;
		/// <summary>
		/// Either the TotalsAccuracy admin setting or 2, depending on the parent's
		/// CALLAZA_p_Zaokruhlovanie flag.
		/// </summary>
		private int callaza_i_iTotalsAccuracy;
		private int callaza_i_iFormNumber;
		/// <summary>
		/// Snapshot of the numbered "CALLAZA_EP&lt;digit&gt;" fields with the columns ItemUID and
		/// Value; the formulas read their "old" values from here, and it is rebuilt after every
		/// recalculation.
		/// </summary>
		private DataTable callaza_i_dtValuesItemsOld;
		/// <summary>
		/// Set to true only after the rule stored procedure succeeds, so a failed load is retried
		/// on the next call.
		/// </summary>
		private bool callaza_i_bValuesPtab;
		/// <summary>
		/// Formula rules with the columns ItemIN, ItemOUT, Vzorec, IDRiadku and Subst1 to Subst5,
		/// as read by CALLAZA_m_PrepocetHodnot.
		/// </summary>
		private DataTable callaza_i_dtValuesPtab;
		private CALLAZA_FDPDPH callaza_i_clsFDPDPH;

		/// <summary>
		/// Kostruktor
		/// </summary>
		public CALLAZA_FDDPHPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject): base (callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// Must be assigned before CALLAZA_m_SettingFormSelects, because that method reaches
			// the business object and prefix through CALLAZA_p_AddOn, which returns this field.
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormSelects();			
		}

		#region "NASTAVENIE"

		/// <summary>
		/// Nastavenie parentov (pouziva sa tam, kde ma niekto viacero parentov a podla nich sa vetvi kod)
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			// Only a parent of type CALLAZA_FDPDPH is recognised. With any other parent, the
			// parent property stays null.
			if (CALLAZA_p_ParentObject != null)
			{
				// The match is on the exact full type name, so a subclass of CALLAZA_FDPDPH would
				// not be recognised.
				string callaza_l_ParentObject = CALLAZA_p_ParentObject.GetType().FullName;

				switch (callaza_l_ParentObject)
				{
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH":
						callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
						break;
				}

			}
		}

		private void CALLAZA_m_SettingFormSelects()
		{
			// Takes SQL statement number 1 from the form's SQL source file.
			callaza_i_sSelectExecDPHCM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
		}

		#endregion

		#region VLASTNOSTI

		/// <summary>
		/// Vracia objekt AddOn
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get{return callaza_i_clsAddOn;}
		}
		
		/// <summary>
		/// Vracia objekt business
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get{return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;}
		}

		
		/// <summary>
		/// Vracia objekt CALLAZA_FormParent
		/// </summary>
		public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
		{
			get{return callaza_i_clsFDPDPH;}
		}

		/// <summary>
		/// Vracia dataum od
		/// </summary>
		public string CALLAZA_p_DatumOd
		{
			get{return callaza_i_sDatumOd;}
		}

		/// <summary>
		/// Vracia dataum do
		/// </summary>
		public string CALLAZA_p_DatumDo
		{
			get{return callaza_i_sDatumDo;}
		}

		/// <summary>
		/// Vracia riadok
		/// </summary>
		public string CALLAZA_p_Riadok
		{
			get{return callaza_i_sRiadok;}
		}

		/// <summary>
		/// Vracia prepocitavat cudzie meny
		/// </summary>
		public string CALLAZA_p_PrepocetCM
		{
			get{return callaza_i_sPrepocetCM;}
		}

		/// <summary>
		/// Vracia zdanovaci obdobie
		/// </summary>
		public string CALLAZA_p_ZdanObdobie
		{
			get{return callaza_i_sZdanObdob;}
		}

		/// <summary>
		/// Vracia mesiac
		/// </summary>
		public string CALLAZA_p_Mesiac
		{
			// Always empty for this template; it is passed as the month argument to both
			// document-list prints.
			get{return "";}
		}

		/// <summary>
		/// Vracia kvartal
		/// </summary>
		public string CALLAZA_p_Kvartal
		{
			// Quarter and year use the converted value, while company name and address parts use
			// the raw item value.
			get{return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;}
		}

		/// <summary>
		/// Vracia rok
		/// </summary>
		public string CALLAZA_p_Rok
		{
			get{return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;}
		}

		
		/// <summary>
		/// Vracia nazov firmy
		/// </summary>
		public string CALLAZA_p_NazovFirmy
		{
			get{return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;}
		}

		/// <summary>
		/// Vracia adresu
		/// </summary>
		public string CALLAZA_p_Adresa
		{
			// Built as street, space, number, comma and space, postal code, space, town; an empty
			// part still leaves its separators.
			get{return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EOBEC"].CALLAZA_p_Value;}
		}

		/// <summary>
		/// Vracia casovu znacku
		/// </summary>
		public string CALLAZA_p_CasovaZnacka
		{
			get{return callaza_i_sCasovaZnacka;}
		}
		/// <summary>
		/// Vracia cislo formularu
		/// </summary>
		public int CALLAZA_p_FormNumber
		{			
			get{return callaza_i_iFormNumber;}
		}

		/// <summary>
		/// Vracia menu sablony
		/// </summary>
		public string CALLAZA_p_MenaSablony
		{
			get{return callaza_i_sMenaSablony;}
		}

		#endregion

		#region "JEDNA UDALOST"

///////////////// udalost - load form nastavenia/////////////////////////////
		/// <summary>
		/// Spravuje udalosti pre load form
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{			
			// osetrovanie
			CALLAZA_m_LoadForm();

			// The form's own fields are filled before the base load handling runs.
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Bola zatvorena forma
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// The query result is discarded. Replace returns a new string, so
			// callaza_i_sSelectExecDPHCM itself still contains "callaza_Akcia".
			CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// udalost - ITEM_PRESSED pre formulare 
		/// </summary> 
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{				
				// The two tab buttons switch the form pane before the event goes on.
				switch (pVal.ItemUID)
				{
					case "CALLAZA_FDPH1":
						CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					case "CALLAZA_FDPH2":
						CALLAZA_p_SboForm.PaneLevel = 2;
						break;
				}

				// The length check keeps Substring(0, 10) from throwing on short UIDs; a UID
				// shorter than ten characters leaves callaza_i_sRiadok unchanged.
				if (pVal.ItemUID.Length >= 10)
				{
					if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BP")
					{
						// The row code is the UID after its first nine characters. It is passed to
						// the CALLAZA_FZDDPH form, which is opened with this form as its parent.
						callaza_i_sRiadok = pVal.ItemUID.Substring(9, pVal.ItemUID.Length - 9);
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
					}
					else
						callaza_i_sRiadok = "";
				}
			}
			catch (Exception ex)
			{
				// Any error is only shown in a message box; the finally block still calls the base
				// handler, which is what assigns the out parameter BubbleEvent.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");			
			}			
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// udalost - ITEM_PRESSED pre formulare 
		/// </summary> 
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// Printing runs after the press has been handled; the CALLAZA_BZPD list is only
			// reachable when the load left that button visible.
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BZD":
					CALLAZA_m_PrintZoznamDokladov();
					break;
				
				case "CALLAZA_BZPD":
					CALLAZA_m_PrintZoznamPrepocDokladov();
					break;
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// VALIDATE
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Every validated item is marked as changed. The indexer is used without a containment
			// check, so the validated UID must belong to the form's items.
			CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
			// "CALLAZA_EP" is ten characters long, so character 10 must be a digit. "CALLAZA_EP3"
			// recalculates, while "CALLAZA_EPSC" throws in int.Parse and is skipped. The empty
			// catch also absorbs exceptions from CALLAZA_m_PrepocetHodnot, so a failed cascade
			// leaves no message.
			if (pVal.ItemUID.IndexOf("CALLAZA_EP", 0) > -1 && pVal.ItemChanged)
			{
				try
				{
					int.Parse(pVal.ItemUID.Substring(10, 1));
					CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
				}
				catch
				{ }
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion

		#region METODY

		/// <summary>
		/// Naplni formular
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// All six toolbar icons are switched off for this form.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				// This block reads the parent form without a null check. The form therefore only
				// loads when the parent is a CALLAZA_FDPDPH, even though a later check tests for
				// null.
				callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
				callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;

				// The same placeholders are filled on every load; after the first load the field
				// no longer contains them.
				callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
				
				// Templates in the local currency use the DPH_1 procedure and show the
				// converted-documents button; any other currency uses DPHCM_1 and hides it.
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
				
				DataRow callaza_l_row = null;
				callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (CALLAZA_p_ParentFormFDPDPH != null)
				{
					// Without rounding, the precision comes from the TotalsAccuracy admin setting
					// and the CALLAZA_BXML button is disabled; with rounding, the precision is
					// fixed at 2.
					if (!(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie))
					{
						string callaza_l_sPocetDesatinnychMiest = "";
						CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_l_sPocetDesatinnychMiest);
						callaza_i_iTotalsAccuracy = int.Parse(callaza_l_sPocetDesatinnychMiest);
						CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
					}
					else
						callaza_i_iTotalsAccuracy = 2;

					if (!(CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM))
						callaza_i_sPrepocetCM = "N";
					else
						callaza_i_sPrepocetCM = "Y";

					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
					
					// The template is written into the item first and then read back, so the
					// stored name is the item's Value after any conversion the item applies.
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
					callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sZdanObdob = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

					// Only the first result row is used; each of its columns whose name matches an
					// item UID fills that item.
					if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
					{
						callaza_l_row = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
						foreach (DataColumn callaza_l_column in callaza_l_row.Table.Columns)
						{
							if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_column.ColumnName))
							{
								CALLAZA_p_Items[callaza_l_column.ColumnName].CALLAZA_p_ValueConverted = callaza_l_row[callaza_l_column.ColumnName].ToString();
							}
						}
					}
				}

				// The snapshot is built after the ResultDPH values are loaded, so the first "old"
				// values are those loaded values.
				callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
				callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", System.Type.GetType("System.String"));
				callaza_i_dtValuesItemsOld.Columns.Add("Value", System.Type.GetType("System.String"));
				CALLAZA_m_NacitanieHodnot();

				// The rule table is loaded once per form; later calls reuse it unless the first
				// attempt failed.
				if (!callaza_i_bValuesPtab)
				{
					CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
				}

				// These values are written after the snapshot, so until the next recalculation the
				// snapshot still holds the earlier values for the items they overwrite.
				if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
				{
					callaza_l_row = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
					// Each ResultDPH2 row sets the item "CALLAZA_E" + Kolonka to Hodnota. Rows
					// whose item is not on the form are skipped.
					foreach (DataRow callaza_l_dr in callaza_l_row.Table.Rows)
					{
						if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_dr["Kolonka"].ToString()))
						{
							CALLAZA_p_Items["CALLAZA_E" + callaza_l_dr["Kolonka"].ToString()].CALLAZA_p_ValueConverted = callaza_l_dr["Hodnota"].ToString();
						}
					}
				}


			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Nacita hodnoty z Ptabu
		/// </summary>
		/// <param name="callaza_a_sTemplateDPH">Nazov tabulky s DPH formularom</param>
		private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
		{
			try
			{
				ArrayList callaza_l_params = new ArrayList();
				callaza_l_params.Add(callaza_a_sTemplateDPH);
				// The procedure name is "sp_" + prefix + add-on code + "_DPH_Ptab", with the
				// template value as its only parameter.
				CALLAZA_ResultSP callaza_l_result = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", callaza_l_params, false);
				if (!callaza_l_result.CALLAZA_p_IsError)
				{					
					callaza_i_dtValuesPtab = callaza_l_result.CALLAZA_p_ResultTable;
					callaza_i_bValuesPtab = true;
				}
				else
				{
					// On failure the table and flag stay unchanged, so CALLAZA_m_PrepocetHodnot
					// skips the recalculation and only refreshes the snapshot.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_result.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Vytlaci DPH zo sablony
		/// </summary>
		private void CALLAZA_m_PrintDPH()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
				CALLAZA_Vykazy vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
				
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Vytlaci zoznam dokladov k DPH
		/// </summary>
		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				// A loading message is shown while the list prints, and the finally block clears
				// it whether or not printing succeeds.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
				CALLAZA_TlacDPHZoznamDokladov callaza_l_clsTlacZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
				callaza_l_clsTlacZoznamDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_l_clsTlacZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_l_clsTlacZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				callaza_l_clsTlacZoznamDokladov.CALLAZA_p_StatSablony = "PL";
				callaza_l_clsTlacZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_l_clsTlacZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				// This list receives the currency conversion flag; the converted-documents list
				// below is called without it.
				callaza_l_clsTlacZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "PLN", "");

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_None);
			}
		}
		
		/// <summary>
		/// Vytlaci zoznam dokladov s prepocitavanim cudzich mien
		/// </summary>
		private void CALLAZA_m_PrintZoznamPrepocDokladov()
		{
			try
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);				
				CALLAZA_TlacDPHZoznamPrepocDokladov callaza_l_clsTlacZoznamPrepocDokladov = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
				callaza_l_clsTlacZoznamPrepocDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_l_clsTlacZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_l_clsTlacZoznamPrepocDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				callaza_l_clsTlacZoznamPrepocDokladov.CALLAZA_p_StatSablony = "PL";
				callaza_l_clsTlacZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_l_clsTlacZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				callaza_l_clsTlacZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_ZdanObdobie, CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "PLN", "");

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Nacita hodnoty z riadkov formulara
		/// </summary>
		private void CALLAZA_m_NacitanieHodnot()
		{
			try
			{
				// The snapshot is rebuilt from scratch, so values from earlier rounds are dropped.
				callaza_i_dtValuesItemsOld.Clear();
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				foreach (CALLAZA_Item callaza_l_item in CALLAZA_p_Items)
				{					
					// IndexOf matches "CALLAZA_EP" anywhere in the UID, not only at the start.
					if (callaza_l_item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EP") > -1)
					{
						try
						{
							// The parse acts as a filter. Items whose UID character after
							// "CALLAZA_EP" is not a digit (CALLAZA_EPSC) throw, and the empty catch
							// skips them, so those items are left out of the snapshot.
							int.Parse(callaza_l_item.CALLAZA_p_SboItem.UniqueID.Substring(10, 1));
							DataRow callaza_l_dr = callaza_i_dtValuesItemsOld.NewRow();
							callaza_l_dr["ItemUID"] = callaza_l_item.CALLAZA_p_SboItem.UniqueID;
							callaza_l_dr["Value"] = callaza_l_item.CALLAZA_p_ValueConverted;
							
							callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_dr);
						}
						catch
						{ }
					}
				}
				
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Prepocitanie hodnoty
		/// </summary>
		/// <param name="callaza_a_sItemUID">aktualny ItemUID</param>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			// Queue of item UIDs whose changes must spread; each round fills callaza_l_tablCisOUT
			// with outputs that changed, which becomes the next round's input.
			ArrayList callaza_l_tablCisIN = new ArrayList();
			ArrayList callaza_l_tablCisOUT = new ArrayList();
			string callaza_l_sAktItemOut = "";
			string callaza_l_sVzorec = string.Empty;
			string callaza_l_sItemINOld = string.Empty;
			string callaza_l_sOutValueOld = string.Empty;
			string callaza_l_sINZold = string.Empty;
			double callaza_l_dOutValueNew;
			// Ensures the pass over rules with an empty ItemIN is queued at most once per
			// recalculation.
			bool callaza_lb_PrepocetVseho = false;
			bool callaza_lb_Zmrazeny = false;
			try
			{
				if (!callaza_i_bValuesPtab)
				{
					CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
				}

				// With no rules the field values stay as edited, and only the snapshot below is
				// refreshed.
				if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
					// The form stays frozen for the whole cascade so each intermediate value is
					// not repainted; the Freeze(false) call further down, or the catch block on
					// an error, releases it.
					CALLAZA_p_SboForm.Freeze(true);
					callaza_lb_Zmrazeny = true;
					
					callaza_l_tablCisIN.Add(callaza_a_sItemUID);
					while (callaza_l_tablCisIN.Count > 0)
					{
						callaza_l_tablCisOUT.Clear();
						foreach(object callaza_l_item in callaza_l_tablCisIN)
						{
							// An empty entry is the queued pass over rules that have no input
							// item.
							if (callaza_l_item.ToString().Equals(string.Empty))
							{
								callaza_lb_PrepocetVseho = true;
							}
							string callaza_l_sItemIN = callaza_l_item.ToString();
							// Rules are applied in IDRiadku order, so a later rule in the same
							// round sees outputs already written by earlier ones.
							DataRow[] callaza_l_aRows = callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_sItemIN.ToString() + "'", "IDRiadku");
							foreach (DataRow callaza_l_dr in callaza_l_aRows)
							{
								callaza_l_sAktItemOut = callaza_l_dr["ItemOUT"].ToString();

								// Rules without a formula are skipped and do not queue their
								// output.
								if (!callaza_l_dr["Vzorec"].ToString().Equals(string.Empty))
								{
									callaza_l_sItemINOld = string.Empty;
									callaza_l_sINZold = string.Empty;
									callaza_l_sOutValueOld = string.Empty;

									if (!callaza_l_sItemIN.ToString().Equals(string.Empty))
									{
										// The "old" values come from the snapshot in
										// callaza_i_dtValuesItemsOld, not from the form. Both the
										// input item and the output item must be present in the
										// snapshot, because the code reads [0] without a check.
										callaza_l_sItemINOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemIN.ToString() + "'")[0]["Value"].ToString();
									}
									// The output item must exist in the snapshot, because [0] is
									// read without a check.
									callaza_l_sOutValueOld = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sAktItemOut + "'")[0]["Value"].ToString();
									// zistenie noveho vzorca
									callaza_l_sVzorec = callaza_l_dr["Vzorec"].ToString();
									if (!callaza_l_sItemIN.ToString().Equals(string.Empty))
									{
										if (callaza_l_sVzorec.IndexOf("ItemINZold") > -1)
										{
											// The Z companion of an item is its UID with "Z"
											// appended, unless the UID already ends with a Z.
											callaza_l_sINZold = callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemIN.ToString() + (callaza_l_sItemIN.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
											callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sINZold));
										}
										// The replacements run from the longest token to the
										// shortest: ItemINZold, ItemINold, ItemINZ and then
										// ItemIN. Because "ItemIN" is a prefix of the others,
										// replacing it first would leave the value followed by
										// "old" or "Z". ItemOUTold is replaced before ItemOUT for
										// the same reason.
										callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sItemINOld));
										if (callaza_l_sVzorec.IndexOf("ItemINZ") > -1)
										{
											// The Z companion here is read from the form's current
											// value, while ItemINZold above comes from the
											// snapshot.
											callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemINZ", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_sItemIN.ToString() + (callaza_l_sItemIN.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));
										}
										callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemIN", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_sItemIN.ToString()].CALLAZA_p_ValueConverted));
									}
									callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sOutValueOld));
									callaza_l_sVzorec = callaza_l_sVzorec.Replace("ItemOUT", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_sAktItemOut].CALLAZA_p_ValueConverted));

									// Subst1 to Subst5 name further item UIDs whose current values
									// go into the formula. For Subst1 = "CALLAZA_EP5",
									// "CALLAZA_EP5Z" is replaced with the value of item
									// CALLAZA_EP5Z before "CALLAZA_EP5" is replaced, so the
									// shorter name does not break the longer one.
									for (int i = 1; i <= 5; i++)
									{
										if (!callaza_l_dr["Subst" + i.ToString()].ToString().Equals(string.Empty))
										{
											if(callaza_l_sVzorec.IndexOf(callaza_l_dr["Subst" + i.ToString()].ToString() + "Z") > -1)
											{
												callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_dr["Subst" + i.ToString()].ToString() + "Z" , CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_dr["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted));
											}
											callaza_l_sVzorec = callaza_l_sVzorec.Replace(callaza_l_dr["Subst" + i.ToString()].ToString() , CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_dr["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted));
										}
									}

									// After substitution the formula is a complete SQL statement;
									// its first row must provide the columns OutValue and Message.
									DataTable callaza_l_dtVzorec = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorec);
																
									// The comparison uses the value shown before this formula ran,
									// so an output is re-queued only when the formula moved it.
									double callaza_l_dOutValueOld = double.Parse(CALLAZA_p_Items[callaza_l_sAktItemOut].CALLAZA_p_ValueConverted);
									
									// With no result row, the new value equals the old one, so the
									// output is neither written nor queued.
									callaza_l_dOutValueNew = callaza_l_dtVzorec.Rows.Count > 0 ? double.Parse(callaza_l_dtVzorec.Rows[0]["OutValue"].ToString()) : callaza_l_dOutValueOld;
									if (callaza_l_dtVzorec.Rows.Count > 0)
									{
										if (!callaza_l_dtVzorec.Rows[0]["Message"].ToString().Equals(string.Empty))
										{
											CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtVzorec.Rows[0]["Message"].ToString(), 1, "", "", "");
										}
										// A non-empty Message is shown first, but OutValue is
										// still written to the output item.
										CALLAZA_p_Items[callaza_l_sAktItemOut].CALLAZA_p_ValueConverted = callaza_l_dtVzorec.Rows[0]["OutValue"].ToString();
									}
									// The doubles are compared exactly; for example 10 against
									// 10.0000001 still counts as a change and queues the output.
									if (callaza_l_dOutValueOld != callaza_l_dOutValueNew)
									{
										callaza_l_tablCisOUT.Add(callaza_l_sAktItemOut);	
									}
								}
							}								
						}
						callaza_l_tablCisIN.Clear();
						callaza_l_tablCisIN = (ArrayList)callaza_l_tablCisOUT.Clone();
						// Once no more outputs change, the rules with an empty ItemIN are queued
						// for one pass, provided any exist and they have not yet run. Outputs that
						// this pass changes can still start further rounds.
						if (callaza_l_tablCisIN.Count == 0 && !callaza_lb_PrepocetVseho && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
						{
							callaza_l_tablCisIN.Add("");
						}
					}

					// The form is unfrozen and redrawn only after the whole cascade has finished.
					CALLAZA_p_SboForm.Freeze(false);
					callaza_lb_Zmrazeny = false;
					CALLAZA_p_SboForm.Update();
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Medium,BoStatusBarMessageType.smt_None);
				}

				// The snapshot is refreshed after the cascade, so the next edit compares against
				// the recalculated values.
				CALLAZA_m_NacitanieHodnot();
			}
			catch (Exception ex)
			{
				// The flag limits Freeze(false) to failures that happened while the form was
				// frozen.
				if (callaza_lb_Zmrazeny)
				{
					CALLAZA_p_SboForm.Freeze(false);
				}
				throw ex;
			}
		}

		/// <summary>
		/// Overi, ze hodnota dosadzovana do vzorca je cislo
		/// </summary>
		/// <param name="callaza_a_sHodnota">hodnota polozky</param>
		private static string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sHodnota)
		{
			// Null or blank values are returned unchanged, so the token is replaced with nothing
			// and the resulting SQL decides how that is handled.
			if (callaza_a_sHodnota == null || callaza_a_sHodnota.Trim().Length == 0)
				return callaza_a_sHodnota;
			double callaza_l_dHodnota;
			// Parsing uses the current culture with NumberStyles.Float, which rejects thousands
			// separators. A text such as "abc", or one that parses to NaN or infinity, throws a
			// FormatException and stops the recalculation.
			if (!double.TryParse(callaza_a_sHodnota, NumberStyles.Float, CultureInfo.CurrentCulture, out callaza_l_dHodnota) || double.IsNaN(callaza_l_dHodnota) || double.IsInfinity(callaza_l_dHodnota))
				throw new FormatException("Invalid numeric value: " + callaza_a_sHodnota);
			// The original text is returned, not a reformatted number, so the formula receives
			// exactly what the item held.
			return callaza_a_sHodnota;
		}

		#endregion
	}
}
