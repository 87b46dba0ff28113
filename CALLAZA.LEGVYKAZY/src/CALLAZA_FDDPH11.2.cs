/*
 * Drives a form that shows values taken from a parent CALLAZA_FDPDPH form, lets the user edit the
 * "CALLAZA_EK" items, and prints or exports the result. On load, values and query placeholders
 * come from the parent. A snapshot of every "CALLAZA_EK" item is then stored in
 * callaza_i_dtValuesItemsOld, and the formula table is loaded once into callaza_i_dtValuesPtab.
 * Each validated edit runs CALLAZA_m_PrepocetHodnot, which puts item values into formula rows,
 * runs each row as a query, writes the results back, follows the changes through dependent items
 * and then retakes the snapshot. Buttons split values into display items and hand this form to
 * CALLAZA_Vykazy or the list classes; the XML export runs on its own thread, and callaza_i_bThread
 * blocks closing until that thread ends.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using CALLAZA.Base;
using CALLAZA.Base.Data;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Description: detail vyplnenia DPH
	/// Legislative changes: -
	/// Code changes: 20.11.2009 Nove moznosti a vypoctove vzorce 
	///				  09/09/2010 Nove tlacidlo na potvrdenie k DPH
	///				  13/09/2010 Nove tlacidlo a moznosti pre vypisanie xml3
	///				  15/09/2010 Zmenseny error handling do databazy
	///				  15/09/2010 Vylepsena funkcionalita pre riesenie prepoctov v systeme a dph
	///				  23/09/2010 Pridane nove true a false polia
	///				  31/03/2012 Zoznam dokadov upraveny pre novu rozpocitavaciu metodu
	/// </summary>
	public partial class CALLAZA_FDDPH11 : CALLAZA_Form
	{

		#region Constructors
		/// <summary>
		/// Every string field starts empty. The parent link and the action select are resolved
		/// here, while the parent's values are copied only later, in CALLAZA_m_LoadForm.
		/// </summary>
		public CALLAZA_FDDPH11(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject):base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject) 
		{
			callaza_i_sErrMsg			= string.Empty;
			callaza_i_TemplateDphDir	= "";
			callaza_i_OutputFdfDir		= "";
			// An empty output type is also what the CALLAZA_OUTF8 option sets, so the XML export
			// has no encoding value and no name suffix until CALLAZA_OANSI is pressed.
			callaza_i_sTypVystupu		= "";
			callaza_i_sCasovaZnacka		= "";
			callaza_i_sMenaSablony		= "";
			callaza_i_sDatumOd			= "";
			callaza_i_sDatumDo			= "";
			callaza_i_sRiadok			= "";
			callaza_i_sPrepocetCM		= "";
			callaza_i_sZdanObdob		= "";
			callaza_i_sSelectExecDPHCM  = "";

			// Must be set before the two calls below, because CALLAZA_p_AddOn returns this field
			// and CALLAZA_p_Bussiness reads through it, and CALLAZA_m_SettingFormSelects uses
			// both.
			callaza_i_clsAddOn			= callaza_a_clsAddOn;

			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormSelects();
		}	

		private void CALLAZA_m_SettingParentForms()
		{
			// The parent is taken only when it is exactly a CALLAZA_FDPDPH. Otherwise
			// callaza_i_clsFDPDPH stays unset.
			if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
			{	callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;	}
		}

		/// <summary>
		/// Loads select 1 from the SQL source file and fills in the add-on prefix. The remaining
		/// placeholders (callaza_Znacka, callaza_FormNumber, callazaProcName, callaza_Akcia) are
		/// replaced later, once the parent's values are known.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			// Select number 1 is the action query; it is run with callaza_Akcia set to 3 when the
			// form closes.
			callaza_i_sSelectExecDPHCM	= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,1);
			callaza_i_sSelectExecDPHCM	= callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode",CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace	+ CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);			
		}
		#endregion

		#region Properties
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return this.callaza_i_clsAddOn; }
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}

		public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
		{
			get { return callaza_i_clsFDPDPH; }
		}

		/// <summary>
		/// The period bounds are copied from the parent in CALLAZA_m_LoadForm and stay empty until
		/// then; both are passed to the document list printouts.
		/// </summary>
		public string CALLAZA_p_DatumOd
		{
			get { return callaza_i_sDatumOd; }
		}

		public string CALLAZA_p_DatumDo
		{
			get { return callaza_i_sDatumDo; }
		}

		/// <summary>
		/// Holds the two characters taken from the UID of the pressed CALLAZA_BK button, set just
		/// before the CALLAZA_FZDDPH child form is created with this form as its parent. Any other
		/// pressed item with a UID of six or more characters empties it.
		/// </summary>
		public string CALLAZA_p_Riadok
		{
			get { return callaza_i_sRiadok; }
		}

		/// <summary>
		/// Holds "Y" or "N", chosen in CALLAZA_m_LoadForm from the parent's CALLAZA_p_PrepocetCM
		/// flag.
		/// </summary>
		public string CALLAZA_p_PrepocetCM
		{
			get { return callaza_i_sPrepocetCM; }
		}

		public string CALLAZA_p_ZdanObdobie
		{
			get { return callaza_i_sZdanObdob; }
		}

		/// <summary>
		/// The period items' converted values are read again each time a document list is printed,
		/// not cached.
		/// </summary>
		public string CALLAZA_p_Mesiac
		{
			get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
		}

		public string CALLAZA_p_Kvartal
		{
			get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
		}

		public string CALLAZA_p_Rok
		{
			get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
		}

		public string CALLAZA_p_NazovFirmy
		{
			get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
		}

		/// <summary>
		/// Joins street, number, postal code and town, e.g. "Hlavna", "5", "81101" and "Mesto" give
		/// "Hlavna 5, 81101 Mesto"; empty items still leave the spaces and the comma.
		/// </summary>
		public string CALLAZA_p_Adresa
		{
			get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " +
					CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
		}

		public string CALLAZA_p_CasovaZnacka
		{
			get { return callaza_i_sCasovaZnacka; }
		}

		/// <summary>
		/// Copied from the parent on load; the same number also fills the callaza_FormNumber
		/// placeholder of the action select.
		/// </summary>
		public int CALLAZA_p_FormNumber
		{
			get { return callaza_i_iFormNumber; }
		}

		public string CALLAZA_p_MenaSablony
		{
			get { return callaza_i_sMenaSablony; }
		}
		#endregion
		
		#region Form event handling
		/// <summary>
		/// The items are filled before the base load handling runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Zavretie formulara, vykona sa ak ChoosenAction == true
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Runs the action select with callaza_Akcia set to 3, and the returned table is not
			// used. The other placeholders were already filled in CALLAZA_m_LoadForm.
			CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecDPHCM.Replace("callaza_Akcia", "3"));
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Stlacenie tlacidla, vykona sa ak ChoosenAction == true
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// CALLAZA_FDPH1 and CALLAZA_FDPH2 switch the visible pane; other items leave the
				// pane level as it is.
				switch(pVal.ItemUID)
				{
					case ("CALLAZA_FDPH1"):
						CALLAZA_p_SboForm.PaneLevel = 1;break;
					case ("CALLAZA_FDPH2"):
						CALLAZA_p_SboForm.PaneLevel = 2;break;
				}
				
				if (pVal.ItemUID.Length >= 6)
				{
					// "CALLAZA_BK" is ten characters long, so Substring(10, 2) takes the two
					// characters after it; for example, "CALLAZA_BK07" gives "07". The row is
					// stored before CALLAZA_m_CreateForm runs, so the child form can read
					// CALLAZA_p_Riadok from this parent. Errors here are shown in a message box,
					// and the base handler still runs from finally.
					if (pVal.ItemUID.StartsWith("CALLAZA_BK"))
					{
						callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
					}
					else
					{	callaza_i_sRiadok = "";	}
				}
			}
			catch(Exception e)
			{	CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");	}
			finally
			{	base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);	}
		}

		/// <summary>
		/// Stlacenie tlacidla, vykona sa ak ChoosenAction == false
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Each button prepares its data in a fixed order before the print or export, and then
			// the base handler runs.
			switch(pVal.ItemUID)
			{
				case "CALLAZA_BNH":
					// A failed check shows a message and skips both the split and the print.
					if (!CALLAZA_m_KontrolaHodnot()){break;}
					// The split must run before printing, so that the CALLAZA_E..1 and
					// CALLAZA_E..2 items hold the current CALLAZA_EK values when this form is
					// handed to the generator.
					CALLAZA_m_NaplnItemsLevel3();
					CALLAZA_m_PrintDPH();
					break;
				case "CALLAZA_BZD":
					CALLAZA_m_PrintZoznamDokladov();
					break;
				case "CALLAZA_BZPD":
					CALLAZA_m_PrintZoznamPrepocDokladov();
					break;
				case "CALLAZA_BNHP":
					// The address and identification items are set first, then columns 28 to 33
					// are combined, and only after that is the confirmation printed.
					CALLAZA_m_NastaveniePrePotvrdenie();
					CALLAZA_m_NaplnItemsLevel3Potvrdenie();
					CALLAZA_m_PrintPotvrdenie();
					break;
				case "CALLAZA_BXML":
					if (!CALLAZA_m_KontrolaHodnot()){break;}
					// Returns as soon as the export thread starts; errors during the export are
					// shown from that thread.
					CALLAZA_m_SaveToXML();
					break;
				// The option buttons only set the encoding, which takes effect on the next XML
				// export.
				case "CALLAZA_OUTF8":	 callaza_i_sTypVystupu = "";break;
				case "CALLAZA_OANSI":	 callaza_i_sTypVystupu = "ANSI";break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Vyplnenie hodnoty vo formulary
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Every validated item is marked changed, even when pVal.ItemChanged is false.
			CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
			// The IndexOf test matches "CALLAZA_EK" anywhere in the UID, and only real edits,
			// where ItemChanged is true, go further.
			if (pVal.ItemUID.IndexOf("CALLAZA_EK",0) > -1 && pVal.ItemChanged)
			{
				// For an item whose UID ends in "Z", only "+" or "-" is accepted. Any other entry
				// is reverted to the sign held in the snapshot ("-1" gives "-", anything else
				// gives "+") and marked unchanged, and nothing is recalculated. All other changed
				// "CALLAZA_EK" items start a recalculation.
				if (pVal.ItemUID.IndexOf("Z",pVal.ItemUID.Length - 1,1) > -1 && !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") && !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
				{
					// The snapshot has a row for every "CALLAZA_EK" item, so Select(...)[0] finds
					// the stored sign, which is kept as the text "-1" or "1".
					CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = (callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1" ? "-" : "+");
					CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
				}
				else
				{	CALLAZA_m_PrepocetHodnot(pVal.ItemUID);	}
			}
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Zavretie formulara
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Closing is allowed by default and refused while the XML export thread runs;
			// callaza_i_bThread is true from the start of that thread until its finally block.
			BubbleEvent = true;
			try
			{
				if (callaza_i_bThread) { BubbleEvent = false; }
			}
			catch{}

			// The base close handling runs only when closing is allowed.
			if (BubbleEvent)
			{	base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);	}
		}
		#endregion 
		
		#region Methods
		/// <summary>
		/// The load order matters. Placeholders in the action select are filled from the parent
		/// form. The values of the parent's first result row are copied into items whose UIDs match
		/// its column names. The snapshot is taken. The formula table is loaded. Only then are the
		/// ResultDPH2 rows applied to "CALLAZA_EK" plus Kolonka, so those values are not part of
		/// the first snapshot.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// All six toolbar icon flags are switched off for this form.
				CALLAZA_m_SwitchToolBarIcons(false,false,false,false,false,false);
				// The number, timestamp and template currency come from the parent and are needed
				// below to fill the action select.
				callaza_i_iFormNumber				= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka				= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
				callaza_i_sMenaSablony				= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
				
				// The placeholders are filled in place; for example, form number 12 turns
				// "callaza_FormNumber" into "12". After this the text no longer contains these
				// placeholders.
				callaza_i_sSelectExecDPHCM	= callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecDPHCM	= callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
				
				// A template currency equal to the local currency selects DPH_1 and shows the
				// recalculated-documents button. Any other currency selects DPHCM_1 and hides and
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

				DataRow dtRow					= null;
				callaza_i_TemplateDphDir			= CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir				= CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if(CALLAZA_p_ParentFormFDPDPH != null)
				{
					// Without the parent's rounding flag, the number of decimals comes from the
					// TotalsAccuracy admin setting and XML export is disabled; with the flag, two
					// decimals are used. callaza_i_iTotalsAccuracy limits the fraction digits
					// written by both Level 3 splits.
					if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
					{
						string sZaokruhlovanie = "";
						CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", out sZaokruhlovanie);
						// A non-numeric setting makes int.Parse throw, which ends the load with
						// the wrapped message.
						callaza_i_iTotalsAccuracy = int.Parse(sZaokruhlovanie);
						
						CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
					}
					else
					{	this.callaza_i_iTotalsAccuracy = 2;	}
					
					// When the parent's recalculation flag is off, the button is disabled even if
					// the currency check above enabled it, and "N" is later passed to the document
					// list.
					if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
					{
						CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled	= false;
						callaza_i_sPrepocetCM = "N";
					}
					else
					{	callaza_i_sPrepocetCM = "Y";}
					
					// Datum od
					callaza_i_sDatumOd				= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
					// Datum do
					callaza_i_sDatumDo				= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
					// Sablona
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value	= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
					// The template value is reused as the parameter of the formula procedure and
					// as the base name of the confirmation template.
					callaza_i_sTemplateDPHNazovProc	= CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					// Zdanovacie obdobie
					callaza_i_sZdanObdob			= CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
					
					#region Doplnenie parametrov formulara
					// Only the first row of CALLAZA_p_ResultDPH is used. Each column whose name
					// matches an item UID is copied into that item, and other columns are ignored.
					if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
					{
						dtRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
						foreach(DataColumn callaza_l_dcColumn in dtRow.Table.Columns)
						{
							if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcColumn.ColumnName))
							{	CALLAZA_p_Items[callaza_l_dcColumn.ColumnName].CALLAZA_p_ValueConverted = dtRow[callaza_l_dcColumn.ColumnName].ToString();	}
						}
					}
					#endregion
				}

				// A new snapshot table is built on each load, with each value stored as text under
				// its item's UID.
				callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
				callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", Type.GetType("System.String"));
				callaza_i_dtValuesItemsOld.Columns.Add("Value", Type.GetType("System.String"));
				
				CALLAZA_m_NacitanieHodnot();
				
				// The formula table is loaded once per form. On a procedure error the flag stays
				// false, so CALLAZA_m_PrepocetHodnot tries again at the first edit.
				if (!callaza_i_bValuesPtab)
				{	CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);	}

				if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
				{
					// dtRow only leads back to its table, and the loop walks every row of
					// CALLAZA_p_ResultDPH2. Kolonka is appended to "CALLAZA_EK"; for example,
					// Kolonka "05" writes Hodnota into CALLAZA_EK05. Rows with no matching item
					// are skipped.
					dtRow = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
					foreach (DataRow callaza_l_drRow in dtRow.Table.Rows)
					{
						if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_l_drRow["Kolonka"].ToString()))
						{	CALLAZA_p_Items["CALLAZA_EK" + callaza_l_drRow["Kolonka"].ToString()].CALLAZA_p_ValueConverted = callaza_l_drRow["Hodnota"].ToString();}
					}
				}

			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message );	}
		}
	
		/// <summary>
		/// Nacitanie parametrov z procedury na prepocet (ItemIN - Id useru pri ktorom chcem vykonat prepocet,
		/// 	ItemOUT - Id usera na ktoreho chcem vykounat prepocet)
		/// </summary>
		/// <param name="callaza_a_sTemplateDPH"></param>
		private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
		{
			try
			{
				// The template name is the only parameter.
				ArrayList	arrParams	= new ArrayList();
				arrParams.Add(callaza_a_sTemplateDPH);
				
				// The procedure name is "sp_", then the add-on prefix and code, then "_DPH_Ptab".
				// CALLAZA_m_PrepocetHodnot reads its result rows by ItemIN, ItemOUT, Vzorec,
				// IDRiadku and Subst1 to Subst5.
				CALLAZA_ResultSP resulSP	= CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab", arrParams, false);
				// Only a successful call sets the table and the loaded flag; on an error the
				// message is shown and both stay as they were.
				if (!resulSP.CALLAZA_p_IsError)
				{	
					callaza_i_dtValuesPtab = resulSP.CALLAZA_p_ResultTable;
					callaza_i_bValuesPtab = true;
				}
				else
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resulSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + e.Message);	}
		}
	
		/// <summary>
		/// Tlac priznania
		/// </summary>
		private void CALLAZA_m_PrintDPH()
		{
			try
			{
				// The status text is set before generation and cleared in finally, also when
				// generation fails.
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				
				CALLAZA_Vykazy	vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
				// The report is an fdf built with CALLAZA_p_TypVykazu2 set to save, from the
				// template named in CALLAZA_ESAB, using the templates and reports directories
				// taken on load.
				vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + e.Message);	}
			finally
			{	CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);	}
		}

		/// <summary>
		/// Tlac zoznamu dokladov
		/// </summary>
		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				
				CALLAZA_TlacDPHZoznamDokladov	callaza_l_clsZoznamDokladov	= new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
				// The list gets the company name and address from this form's items, a fixed "SK"
				// template state and a fixed "EUR" argument, plus the period and the "Y"/"N"
				// recalculation flag.
				callaza_l_clsZoznamDokladov.CALLAZA_p_TemplateDPH		= CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_l_clsZoznamDokladov.CALLAZA_p_NazovFirmy		= this.CALLAZA_p_NazovFirmy;
				callaza_l_clsZoznamDokladov.CALLAZA_p_Adresa			= this.CALLAZA_p_Adresa;
				callaza_l_clsZoznamDokladov.CALLAZA_p_StatSablony		= "SK";
				callaza_l_clsZoznamDokladov.CALLAZA_p_FormNumber		= this.callaza_i_iFormNumber;
				callaza_l_clsZoznamDokladov.CALLAZA_p_CasovaZnacka		= this.callaza_i_sCasovaZnacka;
				callaza_l_clsZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, 
																	callaza_i_sDatumDo, 
																	callaza_i_sTemplateDPHNazovProc, 
																	callaza_i_sPrepocetCM, 
																	this.CALLAZA_p_ZdanObdobie, 
																	this.CALLAZA_p_Mesiac, 
																	this.CALLAZA_p_Kvartal, 
																	this.CALLAZA_p_Rok, 
																	"EUR",
																	""); 
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + e.Message);	}
			finally
			{	CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);	}
		}
	
		/// <summary>
		/// Tlac zoznamu prepocitanych dokladov
		/// </summary>
		private void CALLAZA_m_PrintZoznamPrepocDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				
				CALLAZA_TlacDPHZoznamPrepocDokladov	callaza_l_clsZoznamPrepocDokladov	= new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
				// Takes the same inputs as the document list, except the recalculation flag, which
				// this list does not accept.
				callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_TemplateDPH		= CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_NazovFirmy		= this.CALLAZA_p_NazovFirmy;
				callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_Adresa			= this.CALLAZA_p_Adresa;
				callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_StatSablony		= "SK";
				callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_FormNumber		= this.callaza_i_iFormNumber;
				callaza_l_clsZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka	= this.callaza_i_sCasovaZnacka;
				callaza_l_clsZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov	(callaza_i_sDatumOd, 
																				 callaza_i_sDatumDo, 
																				 callaza_i_sTemplateDPHNazovProc, 
																				 this.CALLAZA_p_ZdanObdobie, 
																				 this.CALLAZA_p_Mesiac, 
																				 this.CALLAZA_p_Kvartal, 
																				 this.CALLAZA_p_Rok, 
																				 "EUR",
																				 ""); 
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + e.Message);	}
			finally
			{	CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);	}
		}
	
		/// <summary>
		/// Tlac potvrdenia
		/// </summary>
		private void CALLAZA_m_PrintPotvrdenie()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				
				CALLAZA_Vykazy	vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				vykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
				// The confirmation template name is the template name with "_Potvrdenie" appended;
				// for example, "T" gives "T_Potvrdenie".
				vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
				vykazy = null;
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + e.Message);	}
			finally
			{	CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);	}
		}

		/// <summary>
		/// Prepares the confirmation items. CALLAZA_EULC gets the street and number joined by a
		/// space, and CALLAZA_EICO gets CALLAZA_EIC when it is not empty, otherwise CALLAZA_ERC.
		/// </summary>
		private void CALLAZA_m_NastaveniePrePotvrdenie()
		{
			try
			{
				CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value	= string.Empty;
				CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value	= CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
				this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value	= string.Empty;
				if (!CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
				{	CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value	= CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;	}
				else
				{	CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value	= CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;	}
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + e.Message);	}
		}

		/// <summary>
		/// Nacitanie povodnych hodnot z vypovede DPH do tabulky
		/// </summary>
		private void CALLAZA_m_NacitanieHodnot()
		{
			// Builds the snapshot of all "CALLAZA_EK" items that the recalculation compares
			// against. Items whose UID ends with "Z" are stored as -1 when their value is "-" and
			// as 1 otherwise. All other items are stored as their converted text.
			try
			{
				// Clear keeps the two columns. The snapshot is rebuilt on load and after every
				// recalculation, so it always holds the values left by the most recent one.
				callaza_i_dtValuesItemsOld.Clear();
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				
				DataRow callaza_l_drRow;
				foreach (CALLAZA_Item callaza_l_itmItem in CALLAZA_p_Items)
				{
					if (callaza_l_itmItem.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
					{
						callaza_l_drRow	= callaza_i_dtValuesItemsOld.NewRow();
						callaza_l_drRow["ItemUID"] = callaza_l_itmItem.CALLAZA_p_SboItem.UniqueID;
						// Sign items end in "Z". The ints -1 and 1 go into a string column and are
						// read back as "-1" and "1".
						if (callaza_l_itmItem.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
						{	callaza_l_drRow["Value"] = (callaza_l_itmItem.CALLAZA_p_ValueConverted == "-" ? -1 : 1);	}
						else
						{	callaza_l_drRow["Value"] = callaza_l_itmItem.CALLAZA_p_ValueConverted;						}
						callaza_i_dtValuesItemsOld.Rows.Add(callaza_l_drRow);
					}
				}
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + e.Message);	}
		}
	
		/// <summary>
		/// Prepocet hodnot vo formularu
		/// </summary>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			// callaza_l_arrItemsINChange holds the items changed in the current pass, and
			// callaza_l_arrItemsINChange2 collects the items those changes affect, for the next
			// pass.
			ArrayList	callaza_l_arrItemsINChange	= new ArrayList();
			ArrayList	callaza_l_arrItemsINChange2	= new ArrayList();
			
			string		callaza_l_sItemOUting		= "";
			string		callaza_l_sVzorecINOUTold	= string.Empty;
			string		callaza_l_sVzorecINOUT		= string.Empty;
			string		callaza_l_sVzorecINZold		= string.Empty;
			string		callaza_l_sVzorecOUTZold	= string.Empty;
			string		callaza_l_sVzorecOUTZ		= string.Empty;
			double		callaza_l_dbVzorecOUTold;
			// callaza_l_bIsOK becomes true once the pass for formulas with an empty ItemIN has
			// run, and that ends the loop.
			bool		callaza_l_bIsOK				= false;
	
			try
			{
				// The formula table may be missing if loading failed before. With no formula rows
				// nothing is recalculated, but the snapshot is still retaken.
				if (!callaza_i_bValuesPtab)
				{	CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);}

				if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
				{
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
					// The form is frozen while the chain runs and unfrozen in finally, also when a
					// formula fails.
					CALLAZA_p_SboForm.Freeze(true);
					try
					{
					
					// The first pass starts from the edited item.
					callaza_l_arrItemsINChange.Add(callaza_a_sItemUID);
					
					while (callaza_l_arrItemsINChange.Count > 0 && !callaza_l_bIsOK)
					{
						callaza_l_arrItemsINChange2.Clear();
						foreach (object callaza_l_oItemINChange in callaza_l_arrItemsINChange)
						{
							// An empty entry is the final pass queued below; marking it here stops
							// the loop after this pass.
							if (callaza_l_oItemINChange.ToString().Equals(string.Empty))
							{	callaza_l_bIsOK = true;	}
							// Formula rows for this input run in IDRiadku order, so a later row
							// sees the values written by an earlier one.
							foreach (DataRow callaza_l_drVzorec in callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_oItemINChange.ToString() + "'","IDRiadku"))
							{
								callaza_l_sItemOUting		= callaza_l_drVzorec["ItemOUT"].ToString();
								// Rows without a Vzorec are skipped.
								if (!callaza_l_drVzorec["Vzorec"].ToString().Equals(string.Empty))
								{
									callaza_l_sVzorecINOUT		= string.Empty;
									callaza_l_sVzorecINOUTold	= string.Empty;
									callaza_l_sVzorecINZold		= string.Empty;
									// In the empty-input pass there is no input value, so only the
									// output and Subst values are filled.
									if (!callaza_l_oItemINChange.ToString().Equals(string.Empty))
									{	callaza_l_sVzorecINOUT		= callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemINChange.ToString() + "'")[0]["Value"].ToString();	}
									// An output item with no snapshot row makes [0] throw, which
									// ends the recalculation with the wrapped message.
									callaza_l_sVzorecINOUTold	= callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sItemOUting + "'")[0]["Value"].ToString();
									callaza_l_sVzorecOUTZ		= callaza_l_drVzorec["Vzorec"].ToString();
									// Replace works on plain substrings, so longer tokens go
									// first: "ItemINZold" before "ItemINZ" and "ItemIN", and
									// "ItemOUTold" before "ItemOUT"; otherwise "ItemIN" would
									// replace the start of the longer tokens. For example, Vzorec
									// "ItemOUT - ItemINold + ItemIN", with a snapshot input of
									// 100, a new input of 150 and an output of 300, becomes "300 -
									// 100 + 150".
									if (!callaza_l_oItemINChange.ToString().Equals(string.Empty))
									{
										if (callaza_l_sVzorecOUTZ.IndexOf("ItemINZold") > -1)
										{
											// The input's sign item is the input UID with "Z"
											// appended, unless the UID already ends in "Z";
											// ItemINZold takes that item's snapshot value, "-1" or
											// "1".
											callaza_l_sVzorecINZold	= callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_oItemINChange.ToString() + (callaza_l_oItemINChange.ToString().EndsWith("Z") == false ? "Z" : "") + "'")[0]["Value"].ToString();
											callaza_l_sVzorecOUTZ	= callaza_l_sVzorecOUTZ.Replace("ItemINZold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sVzorecINZold));
										}
										callaza_l_sVzorecOUTZ	= callaza_l_sVzorecOUTZ.Replace("ItemINold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sVzorecINOUT));
										// ItemINZ takes the current sign text, "+" or "-".
										if (callaza_l_sVzorecOUTZ.IndexOf("ItemINZ") > -1)
										{	callaza_l_sVzorecOUTZ	= callaza_l_sVzorecOUTZ.Replace("ItemINZ"  , CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_oItemINChange.ToString() + (callaza_l_oItemINChange.ToString().EndsWith("Z") == false ? "Z" : "")].CALLAZA_p_ValueConverted));	}
										callaza_l_sVzorecOUTZ	= callaza_l_sVzorecOUTZ.Replace("ItemIN"   , CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_oItemINChange.ToString()].CALLAZA_p_ValueConverted));
									}
									callaza_l_sVzorecOUTZ = callaza_l_sVzorecOUTZ.Replace("ItemOUTold", CALLAZA_m_HodnotaDoVzorca(callaza_l_sVzorecINOUTold));
									callaza_l_sVzorecOUTZ = callaza_l_sVzorecOUTZ.Replace("ItemOUT"	 , CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_sItemOUting].CALLAZA_p_ValueConverted));

									// Up to five extra items named in Subst1 to Subst5 are filled
									// from their current values. A "<name>Z" token becomes the
									// sign followed by "1", so "-" gives "-1", and it is replaced
									// before "<name>" itself for the same substring reason.
									for (int l_iSubts = 1 ; l_iSubts <= 5; l_iSubts++)
									{
										if (!callaza_l_drVzorec["Subst" + l_iSubts.ToString()].ToString().Equals(string.Empty))
										{
											if (callaza_l_sVzorecOUTZ.IndexOf(callaza_l_drVzorec["Subst" + l_iSubts.ToString()].ToString() + "Z") > -1)
											{	callaza_l_sVzorecOUTZ	= callaza_l_sVzorecOUTZ.Replace(callaza_l_drVzorec["Subst" + l_iSubts.ToString()].ToString() + "Z", CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_drVzorec["Subst" + l_iSubts.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted) + "1");}
											callaza_l_sVzorecOUTZ	= callaza_l_sVzorecOUTZ.Replace(callaza_l_drVzorec["Subst" + l_iSubts.ToString()].ToString(), CALLAZA_m_HodnotaDoVzorca(CALLAZA_p_Items[callaza_l_drVzorec["Subst" + l_iSubts.ToString()].ToString()].CALLAZA_p_ValueConverted));
										}
									}

									// The filled text runs as a query, and its first row is read
									// by OutValue, Message and Znamienko. If no rows come back,
									// the output stays as it was.
									DataTable	callaza_l_dtVypocet	= CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sVzorecOUTZ);
									// The old and new values are compared as doubles, parsed from
									// the snapshot text and from OutValue.
									callaza_l_dbVzorecOUTold				= Double.Parse(callaza_l_sVzorecINOUTold);
									double callaza_l_dbfx_l_dbVzorecOUT		= callaza_l_dtVypocet.Rows.Count > 0 ? Double.Parse(callaza_l_dtVypocet.Rows[0]["OutValue"].ToString()) : callaza_l_dbVzorecOUTold;
									string callaza_l_sItemOUTVznamenkoOld	= string.Empty;

									if (callaza_l_dtVypocet.Rows.Count > 0)
									{
										// A non-empty Message is shown before the value is
										// written.
										if (!callaza_l_dtVypocet.Rows[0]["Message"].ToString().Equals(string.Empty))
										{	this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtVypocet.Rows[0]["Message"].ToString(), 1, "", "", "");}
										CALLAZA_p_Items[callaza_l_sItemOUting].CALLAZA_p_ValueConverted = callaza_l_dtVypocet.Rows[0]["OutValue"].ToString();
										// A non-empty Znamienko replaces the output's sign item;
										// the previous sign is kept so a change can be detected.
										if (!callaza_l_dtVypocet.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
										{
											callaza_l_sItemOUTVznamenkoOld = CALLAZA_p_Items[callaza_l_sItemOUting + "Z"].CALLAZA_p_ValueConverted;
											CALLAZA_p_Items[callaza_l_sItemOUting + "Z"].CALLAZA_p_ValueConverted = callaza_l_dtVypocet.Rows[0]["Znamienko"].ToString();
										}
									}

									// Only a change against the snapshot passes the output on. A
									// changed value queues the output item; otherwise a changed
									// sign queues its sign item, so formulas keyed on either one
									// run in the next pass. Equal values end that branch.
									if (callaza_l_dbVzorecOUTold != callaza_l_dbfx_l_dbVzorecOUT)
									{	callaza_l_arrItemsINChange2.Add(callaza_l_sItemOUting);	}
									else
									{
										if (callaza_l_dtVypocet.Rows.Count > 0 && (!callaza_l_dtVypocet.Rows[0]["Znamienko"].ToString().Equals(string.Empty)) && (callaza_l_sItemOUTVznamenkoOld != CALLAZA_p_Items[callaza_l_sItemOUting + "Z"].CALLAZA_p_ValueConverted))
										{	callaza_l_arrItemsINChange2.Add(callaza_l_sItemOUting + "Z");}
									}
								}
							}
						}
						callaza_l_arrItemsINChange.Clear();
						// The next pass works on a copy of the collected items.
						callaza_l_arrItemsINChange	= (ArrayList)callaza_l_arrItemsINChange2.Clone();
						// When nothing else changed, formulas with an empty ItemIN run once as a
						// final pass, if the table has any.
						if (callaza_l_arrItemsINChange.Count == 0 && !callaza_l_bIsOK && callaza_i_dtValuesPtab.Select("ItemIN=''","IDRiadku").GetLength(0) > 0)
							callaza_l_arrItemsINChange.Add("");
					}
					}
					finally
					{	CALLAZA_p_SboForm.Freeze(false);	}
					// The form is redrawn once, after the whole chain, rather than after each
					// item.
					CALLAZA_p_SboForm.Update();
					this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);	
				}
				// Retaking the snapshot makes the new values the base for ItemINold and ItemOUTold
				// at the next edit.
				CALLAZA_m_NacitanieHodnot();
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + e.Message);	}
		}

		/// <summary>
		/// Hodnota polozky dosadzovana do vzorca (cislo alebo znamienko)
		/// </summary>
		private static string CALLAZA_m_HodnotaDoVzorca(string callaza_a_sHodnota)
		{
			// Checks the text put into a formula. Null, blank, "+", "-" and numbers in invariant
			// form such as "12.5" or "1e3" pass unchanged. "12,5" fails because NumberStyles.Float
			// allows no group separator, and the FormatException ends the recalculation.
			double callaza_l_dbHodnota;
			if (callaza_a_sHodnota == null || callaza_a_sHodnota.Trim().Length == 0 || callaza_a_sHodnota == "+" || callaza_a_sHodnota == "-"
				|| double.TryParse(callaza_a_sHodnota, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_dbHodnota))
			{	return callaza_a_sHodnota;	}
			throw new FormatException("Invalid numeric value: " + callaza_a_sHodnota);
		}
	
		/// <summary>
		/// Doplnenie itemov na Level 3
		/// </summary>
		private void CALLAZA_m_NaplnItemsLevel3()
		{
			string callaza_l_sItemValue;
			string callaza_l_sItemValueKcent;
			string callaza_l_Znamienko	= "";
			
			try
			{
				string callaza_l_sColumn = "";
				// Columns 1 to 37 each map CALLAZA_EK<col> onto the pair CALLAZA_E<col>1 and
				// CALLAZA_E<col>2, where <col> is built by CALLAZA_m_DoplnNaPocetZnakov from the
				// number and 2.
				for (int callaza_l_iNumber = 1 ; callaza_l_iNumber <= 37 ; callaza_l_iNumber++)
				{
					callaza_l_sColumn		= CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_iNumber,2);
					// CALLAZA_m_RozdelCisloDecimal returns the whole part and the fraction part as
					// separate strings.
					CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sColumn].CALLAZA_p_ValueConverted, out callaza_l_sItemValue, out callaza_l_sItemValueKcent);
					callaza_l_Znamienko = "";
					// An empty whole part becomes "0", and a lone "-" becomes "-0".
					callaza_l_sItemValue = ((callaza_l_sItemValue == "" || callaza_l_sItemValue == "-") ? callaza_l_sItemValue + "0" : callaza_l_sItemValue);
					// Only a whole part of "0" with a fraction of "0" blanks both items; "-0" is
					// kept.
					if (!(callaza_l_sItemValue == "0" && callaza_l_sItemValueKcent == "0"))
					{
						// callaza_l_Znamienko is always empty here, so the whole part is written
						// as it is.
						CALLAZA_p_Items["CALLAZA_E" + callaza_l_sColumn + "1"].CALLAZA_p_ValueConverted			= callaza_l_Znamienko + callaza_l_sItemValue;
						// The fraction is cut to callaza_i_iTotalsAccuracy characters; for
						// example, "456" with 2 gives "45", and a shorter one such as "5" stays
						// whole.
						CALLAZA_p_Items["CALLAZA_E" + callaza_l_sColumn + "2"].CALLAZA_p_ValueConverted			= callaza_l_sItemValueKcent.Substring(0, callaza_l_sItemValueKcent.Length < callaza_i_iTotalsAccuracy ? callaza_l_sItemValueKcent.Length : callaza_i_iTotalsAccuracy);
					}
					else
					{
						CALLAZA_p_Items["CALLAZA_E" + callaza_l_sColumn + "1"].CALLAZA_p_ValueConverted			= "";
						CALLAZA_p_Items["CALLAZA_E" + callaza_l_sColumn + "2"].CALLAZA_p_ValueConverted			= "";
					}
				}
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + e.Message);	}
		}
		
		/// <summary>
		/// Doplnenie itemov na Level 3
		/// </summary>
		private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
		{
			try
			{
				string callaza_l_sColumn;
				string callaza_l_sItemValue;
				string callaza_l_sItemValueKcent;
				
				// Only columns 28 to 33 are used, named from the plain number, so the source items
				// are CALLAZA_EK28 to CALLAZA_EK33.
				for (int callaza_l_iNumber = 28 ; callaza_l_iNumber <= 33 ; callaza_l_iNumber++)
				{
					// Nova metoda zobrazenia polozky vym.zakl.,dan.vyst.,odp.vst.,pr-pod. ... 2012-03-31
					callaza_l_sColumn	= callaza_l_iNumber.ToString();
					CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK" + callaza_l_sColumn].CALLAZA_p_ValueConverted, out callaza_l_sItemValue, out callaza_l_sItemValueKcent);
					callaza_l_sItemValue		= ((callaza_l_sItemValue == "" || callaza_l_sItemValue == "-") ? callaza_l_sItemValue + "0" : callaza_l_sItemValue);
					if (!(callaza_l_sItemValue == "0" && callaza_l_sItemValueKcent == "0"))
					{
						// The whole part and the fraction go into a single item, joined by a
						// comma; for example, "1200" and "50" give "1200,50". The fraction is cut
						// to callaza_i_iTotalsAccuracy characters, as in
						// CALLAZA_m_NaplnItemsLevel3.
						CALLAZA_p_Items["CALLAZA_E" + callaza_l_sColumn + "1"].CALLAZA_p_ValueConverted			= callaza_l_sItemValue + "," + callaza_l_sItemValueKcent.Substring(0, callaza_l_sItemValueKcent.Length < callaza_i_iTotalsAccuracy ? callaza_l_sItemValueKcent.Length : callaza_i_iTotalsAccuracy);
					}
					else
					{
						CALLAZA_p_Items["CALLAZA_E" + callaza_l_sColumn + "1"].CALLAZA_p_ValueConverted			= "";
					}
				}
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + e.Message);	}
		}

		/// <summary>
		/// Vypisanie DPH priznania v novom XML
		/// </summary>
		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				System.Threading.Thread callaza_l_thrThread;
				// The export runs on a new single-threaded apartment thread that is not joined, so
				// the handler returns at once and closing is blocked through callaza_i_bThread.
				callaza_l_thrThread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveToXML));
				callaza_l_thrThread.SetApartmentState(System.Threading.ApartmentState.STA);
				callaza_l_thrThread.Start();
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + e.Message);	}
		}
		
		/// <summary>
		/// Vypisanie XML v separatnom threade
		/// </summary>
		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				// Set first, so that a close started during the export is refused.
				callaza_i_bThread = true;				
				CALLAZA_Vykazy	vykazy	= new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				// The encoding is either empty or "ANSI", as set by the option buttons.
				vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
				// When an output type is set, "_" and the type are appended to the template name;
				// for example, ESAB "T" with ANSI gives "T_ANSI", and with no type it stays "T".
				vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (callaza_i_sTypVystupu != "" ? "_" : "") + callaza_i_sTypVystupu, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, string.Empty, true, false);
			}
			catch(Exception e)
			{	this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");	}
			finally
			{	callaza_i_bThread = false;	}
		}

		/// <summary>
		/// Kontrola povinnych riadkov
		/// </summary>
		/// <returns></returns>
		private bool CALLAZA_m_KontrolaHodnot()
		{
			// Starts as true; only an empty CALLAZA_OPD makes it false.
			bool callaza_l_bRetVal = true;

			try
			{
				// Kontrolujem nulovok povinnych hodnot
				if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
				{
					callaza_l_bRetVal = false;
					// The message is the localized text followed by the item's own mandatory-field
					// text, and it is shown before false is returned.
					callaza_i_sErrMsg  = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
					callaza_i_sErrMsg += CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch(Exception e)
			{	throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + e.Message);	}
			// The callers stop the print or export when this is false.
			return callaza_l_bRetVal;
		}
		#endregion
	}
}
