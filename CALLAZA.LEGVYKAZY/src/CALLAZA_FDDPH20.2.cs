/*
 * Builds a form that shows a return computed for a period and lets the user adjust, print and
 * export it. It gets its period, template, time stamp and form number from a CALLAZA_FDPDPH parent
 * form. The constructor loads SQL templates from the form's SQL source file, and
 * CALLAZA_m_LoadForm fills their placeholders, copies the parent's result tables into the items
 * and snapshots the CALLAZA_EK values into callaza_i_dtValuesItemsOld. Editing a CALLAZA_EK cell
 * runs a chain of formulas from a stored-procedure table, and buttons dispatch to printing, the
 * document lists, XML export and statement generation, some of them on STA background threads.
 * Those threads share callaza_i_bThread, callaza_i_sFile and callaza_i_bReturn with the event
 * handlers, and closing runs statement 1 again with action 3.
 */
using System;
using System.Data;
using System.Collections;
using System.IO;
using SAPbouiCOM;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.StoredProcs;
using System.Threading;

namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_FDDPH20 : CALLAZA.Base.Form.CALLAZA_Form
	{
		#region Implementacia interface
		/// <summary>
		/// Read-only accessors over fields set in the constructor and in CALLAZA_m_LoadForm, plus a
		/// few item values read live. Forms created with this instance as parent, and report
		/// classes handed this instance, can read the form's state through them.
		/// </summary>
		public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get{return callaza_i_clsAddOn;}
		}
		
		/// <summary>
		/// Resolved through the add-on object, so it works only after the constructor has assigned
		/// callaza_i_clsAddOn.
		/// </summary>
		public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get{return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;}
		}
		
		/// <summary>
		/// Stays null unless the parent object passed to the constructor is a CALLAZA_FDPDPH.
		/// CALLAZA_m_LoadForm dereferences it, so this form is meant to be opened from that parent.
		/// </summary>
		public CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH
		{
			get{return callaza_i_clsFDPDPH;}
		}
		
		public string CALLAZA_p_DatumOd
		{
			get{return callaza_i_sDatumOd;}
		}
		
		public string CALLAZA_p_DatumDo
		{
			get{return callaza_i_sDatumDo;}
		}
		
		/// <summary>
		/// Holds the two characters that follow "CALLAZA_BK" in the last pressed row button, for
		/// example "07" from "CALLAZA_BK07". It is set just before CALLAZA_FZDDPH is created with
		/// this form as parent, and it is reset to empty by any other pressed item whose ID has six
		/// or more characters.
		/// </summary>
		public string CALLAZA_p_Riadok
		{
			get{return callaza_i_sRiadok;}
		}
		
		public string CALLAZA_p_PrepocetCM
		{
			get{return callaza_i_sPrepocetCM;}
		}
		
		public string CALLAZA_p_ZdanObdobie
		{
			get{return callaza_i_sZdanObdob;}
		}
		
		/// <summary>
		/// Month, quarter and year are read live from the items' converted values each time, not
		/// cached.
		/// </summary>
		public string CALLAZA_p_Mesiac
		{
			get{return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;}
		}
		
		public string CALLAZA_p_Kvartal
		{
			get{return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;}
		}
		
		public string CALLAZA_p_Rok
		{
			get{return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;}
		}
		
		/// <summary>
		/// Uses the raw item value, unlike the period accessors above, which use the converted
		/// value.
		/// </summary>
		public string CALLAZA_p_NazovFirmy
		{
			get{return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;}
		}
		
		public string CALLAZA_p_Adresa
		{
			// Joins street, number, postcode and town as "street number, postcode town". For parts
			// A, B, C and D the result is "A B, C D". Empty parts keep their separators, so four
			// empty items give " , ".
			get{return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ", " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;}
		}
		
		public string CALLAZA_p_CasovaZnacka
		{
			get{return callaza_i_sCasovaZnacka;}
		}
		
		public int CALLAZA_p_FormNumber
		{
			get{return callaza_i_iFormNumber;}
		}
		
		public string CALLAZA_p_MenaSablony
		{
			get{return callaza_i_sMenaSablony;}
		}
		
		/// <summary>
		/// Reads the template item CALLAZA_ESAB, which CALLAZA_m_LoadForm fills from the parent's
		/// template.
		/// </summary>
		public string CALLAZA_p_TemplateDPH
		{
			get{return CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;}
		}
		
		public string CALLAZA_p_StatSablony
		{
			get{return callaza_i_sStatSablony;}
		}
		
		public bool CALLAZA_p_Zaokruhlovanie
		{
			get{return callaza_i_bZaokruhlovanie;}
		}
		
		/// <summary>
		/// True only when CALLAZA_HSKDPH, copied from the parent form during load, equals "Y".
		/// </summary>
		public bool CALLAZA_p_SkupinovaDPH
		{
			get{return callaza_i_bSkupinovaDPH;}
		}
		
		public string CALLAZA_p_DatabazaSKUP
		{
			get{return callaza_i_sDatabazaSKUP;}
		}
		
		/// <summary>
		/// Set to true only by CALLAZA_m_GetValuesDphKV, when it runs with action "10" for a
		/// supplementary statement.
		/// </summary>
		public bool CALLAZA_p_DodatocnyKV
		{
			get{return callaza_i_bDodatocnyKV;}
		}
		#endregion
		
		#region Kontruktor
		/// <summary>
		/// The base constructor receives the add-on, the form name and the parent object. Every
		/// string field is set to empty first, so the later Replace calls and comparisons never run
		/// on null. After that the parent is cast and the SQL templates are loaded.
		/// </summary>
		public CALLAZA_FDDPH20(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn,
		                   string callaza_a_sFormName,
		                   object callaza_a_ParentObject)
			             :base(callaza_a_clsAddOn, 
		                   callaza_a_sFormName,
		                   callaza_a_ParentObject)
		{
			
			#region Initialize local var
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
			callaza_i_bReturn = true;
			callaza_i_sSelectExecDPHCM = "";
			callaza_i_sSelectExecSPDPHKV = "";
			callaza_i_sInsertIntoXMLTable = "";
			callaza_i_sInsertIntoXMLTable1 = "";
			#endregion

			#region set local var from parent forms
			// Must come before the two calls below, because CALLAZA_p_AddOn and
			// CALLAZA_p_Bussiness both read this field.
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			this.CALLAZA_m_SettingParentForms();
			this.CALLAZA_m_SettingFormSelects();
			
			#endregion
		}
		
		/// <summary>
		/// Matches the parent by its full type name. A null parent or a parent of any other type
		/// leaves callaza_i_clsFDPDPH null.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			#region Set Objects of final parent form
			if(this.CALLAZA_p_ParentObject != null)
				if(this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
					callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)this.CALLAZA_p_ParentObject;
			#endregion
		}
		
		/// <summary>
		/// Loads statements 1 and 2 from the form's SQL source file. Statement 1 gets its add-on
		/// prefix here. CALLAZA_m_LoadForm fills its time stamp, form number, procedure name and
		/// template, and the close event fills the database and action parts. Statement 2 keeps
		/// every placeholder, because CALLAZA_m_GetValuesDphKV fills its copy again on each run.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			#region Select to execute DPH or DPHCM procedure
			callaza_i_sSelectExecDPHCM = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			#endregion
			
			#region Select to execute SPDPHKV procedure
			callaza_i_sSelectExecSPDPHKV = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
			#endregion
		}
		
		#endregion
		
		#region Udalosti SBO
		/// <summary>
		/// The form-specific setup runs first, and the base class's load handling runs after it.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			#region 
			this.CALLAZA_m_LoadForm();
			#endregion
			
			#region Base
			base.CALLAZA_m_FormLoadEvent();
			#endregion
		}
		
		/// <summary>
		/// On close, statement 1 runs again with action "3" for the company database. In group mode
		/// it runs a second time for the group database. Both results are discarded, because only
		/// the side effects of the calls matter here.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			#region Zaevidovanie DPHCM (DPH1)
			string callaza_h_Row = this.callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1",this.CALLAZA_p_SboCompany.CompanyDB);
			// In group mode both database placeholders receive the company database. Otherwise the
			// second one becomes an empty string.
			callaza_h_Row = callaza_h_Row.Replace("callaza_DatabazaSKUP2", this.callaza_i_bSkupinovaDPH?this.CALLAZA_p_SboCompany.CompanyDB:"") ;
			// Only a procedure name followed by a double quote changes, so DPH_1" becomes DPH_13"
			// and DPHCM_1" becomes DPHCM_13". The two patterns do not overlap, so their order does
			// not matter. The group-database call below starts from the stored statement again and
			// keeps DPH_1 or DPHCM_1.
			callaza_h_Row = callaza_h_Row.Replace("DPH_1\"", "DPH_13\"");
			callaza_h_Row = callaza_h_Row.Replace("DPHCM_1\"", "DPHCM_13\"");
			callaza_h_Row = callaza_h_Row.Replace("callaza_Akcia", "3");

			this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_h_Row);
			
			if (this.callaza_i_bSkupinovaDPH == true)
			{
				callaza_h_Row = this.callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1",this.callaza_i_sDatabazaSKUP);
				callaza_h_Row = callaza_h_Row.Replace("callaza_DatabazaSKUP2", this.callaza_i_sDatabazaSKUP) ;
				callaza_h_Row = callaza_h_Row.Replace("callaza_Akcia", "3");

				this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_h_Row);
			}
			#endregion
			
			#region 
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
			#endregion
		}
		
		/// <summary>
		/// The base call sits in finally, so it runs, and assigns BubbleEvent, even when the code
		/// above throws. Any exception here is shown in a message box instead of being rethrown.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				#region FK1 a FK2
				// The two folder buttons switch between pane 1 and pane 2 of the form.
				if(pVal.ItemUID.Equals("CALLAZA_FDPH1") == true)
				{
					this.CALLAZA_p_SboForm.PaneLevel = 1;
				}
				else if(pVal.ItemUID.Equals("CALLAZA_FDPH2") == true)
				{
					this.CALLAZA_p_SboForm.PaneLevel = 2;
				}
				#endregion
				
				#region CALLAZA_BK00 ... CALLAZA_BK19
				// "CALLAZA_BK" has ten characters, so Substring(10, 2) takes the row number after
				// it. An ID with fewer than two characters after the prefix makes Substring throw,
				// and the catch below shows that exception.
				if(pVal.ItemUID.Length >= 6)
				{
					if(pVal.ItemUID.StartsWith("CALLAZA_BK"))
					{
						this.callaza_i_sRiadok = pVal.ItemUID.Substring(10, 2);
						this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
					}
					else
						this.callaza_i_sRiadok = "";
				}
				#endregion
			}
			catch(Exception callaza_a_e)
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_e.Message, 1,"","","");
			}
			finally
			{
				#region Base
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
				#endregion
			}
		}
		
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			#region 
			// Dispatches after the press has been handled. Every case falls through to the base
			// call at the end.
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BNH":
					// CALLAZA_m_KontrolaHodnot shows its own message. A false result skips the
					// print.
					if(this.CALLAZA_m_KontrolaHodnot() == false)
						break;
					
					// Splits the CALLAZA_EK values into the per-row integer, decimal and sign
					// fields before the report is generated from this form.
					this.CALLAZA_m_NaplnItemsLevel3();
					this.CALLAZA_m_PrintDPH();
					break;
				case "CALLAZA_BZD":
					this.CALLAZA_m_PrintZoznamDokladov();
					break;
				case "CALLAZA_BZPD":
					this.CALLAZA_m_PrintZoznamPrepocDokladov();
					break;
				case "CALLAZA_BNHP":
					// The confirmation needs its combined address and ID fields and rows 28 to 34
					// filled first, in this order, before it is printed.
					this.CALLAZA_m_NastaveniePrePotvrdenie();
					this.CALLAZA_m_NaplnItemsLevel3Potvrdenie();
					this.CALLAZA_m_PrintPotvrdenie();
					break;
				case "CALLAZA_BXML":
					if(this.CALLAZA_m_KontrolaHodnot() == false)
						break;
					
					// Export runs on its own STA thread, and this handler returns at once.
					this.CALLAZA_m_SaveToXML();
					break;
				case "CALLAZA_BFKV":
						int callaza_h_iIsOk = 1;
						// A supplementary statement (CALLAZA_ODPR "3") needs an imported file.
						// Without one, generation is refused with a message.
						if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile == "")
						{
							callaza_h_iIsOk = 0;
							callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
							this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
						}
						
						if (callaza_h_iIsOk == 1)
						{
							// "Y" in CALLAZA_HGKV runs generation on a background thread. The form
							// is then opened later with the CALLAZA_BOKV button instead of right
							// away.
							this.callaza_i_bGenerovatVPozadi = (this.CALLAZA_p_Items["CALLAZA_HGKV"].CALLAZA_p_Value == "Y")?true:false;
							if (this.callaza_i_bGenerovatVPozadi == true)
							{
								// The background path only starts the thread. No form opens here,
								// and the user opens the result later with CALLAZA_BOKV.
								this.CALLAZA_m_GetValuesDphKV0();
							}
							else
							{
								this.CALLAZA_m_GetValuesDphKV();
								if(this.callaza_i_bReturn == true)
								{
									// Same choice as in CALLAZA_m_OpenForm. The higher start-date
									// threshold is tested first, so a date past both thresholds
									// picks CALLAZA_FDKVDPH17. The form is created only when
									// generation left callaza_i_bReturn true.
									if (this.callaza_i_iDatumOd >= 20170101)
										this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
									else if (this.callaza_i_iDatumOd >= 20160401)
										this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
									else
										this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);								
								}
							}
						}
					break;
				case "CALLAZA_BOKV":
					this.CALLAZA_m_OpenForm();
					break;
				// All three option buttons refresh the enabled state of the file field and its
				// browse button.
				case "CALLAZA_ODPR":
				case "CALLAZA_ODPO":
				case "CALLAZA_ODPD":
					this.CALLAZA_m_HandleODPR();
					break;
				case "CALLAZA_BFRKV":
					this.CALLAZA_m_SetFile();
					break;
			}
			#endregion

			#region Base
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
			#endregion
		}
		
		/// <summary>
		/// Marks the item as changed. For a changed CALLAZA_EK item, a sign item (ID ending in "Z")
		/// holding anything other than "+" or "-" is restored from the snapshot, and its changed
		/// flag is cleared. Any other change, including a valid sign, recalculates the dependent
		/// cells. A changed CALLAZA_EFRKV path is copied into callaza_i_sFile for generation.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
			// IndexOf matches "CALLAZA_EK" anywhere in the ID, not only at its start.
			if(pVal.ItemUID.IndexOf("CALLAZA_EK", 0) > -1 && pVal.ItemChanged == true)
			{
				// The start index Length - 1 with count 1 tests only the last character for "Z".
				if(pVal.ItemUID.IndexOf("Z", (pVal.ItemUID.Length - 1), 1)> -1
				   && this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") == false
				   && this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-") == false)
				{
					// A snapshot value of "-1" restores "-", and anything else restores "+". For
					// example, typing "x" into CALLAZA_EK05Z brings back its sign from before the
					// edit. Indexing [0] relies on the snapshot having a row for this item, and
					// CALLAZA_m_NacitanieHodnot adds one for each item whose ID contains
					// CALLAZA_EK.
					this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = (this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + pVal.ItemUID + "'")[0]["Value"].ToString() == "-1") ?
								"-" : "+";
					this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
					
				}
				else
				{
					this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
				}
			}
			else if(pVal.ItemChanged == true && pVal.ItemUID == "CALLAZA_EFRKV")
			{
				callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFRKV"].CALLAZA_p_Value;
			}
			
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		
		/// <summary>
		/// Cancels the close while callaza_i_bThread is true. Only the XML export and
		/// file-selection threads set that flag, and the base handler runs only when closing is
		/// allowed.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				if (callaza_i_bThread == true)
					BubbleEvent = false;
			}
			catch
			{
			}
			if (BubbleEvent == true)
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion
		
		#region 
		/// <summary>
		/// Runs once on form load. It copies settings from the parent, finishes the SQL templates,
		/// picks the procedure and which buttons are shown, loads the period and both result tables
		/// into the items, snapshots the CALLAZA_EK values and fetches the formula table. Any
		/// failure is rethrown with the form and method name in front.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				// Dereferences the parent with no null check, so a form without a CALLAZA_FDPDPH
				// parent fails here and is reported through the catch below.
				callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
				callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
				callaza_i_sStatSablony = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
				callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;
				
				#region Build SQL select for exec DPH or DPHCM procedure
				// The time stamp and form number go into the stored statement 1, so both
				// close-event runs inherit them.
				callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
				#endregion
				
				#region Build SQL select for insert into XML table
				// Statement 3 serves a template in the local currency and statement 4 any other
				// currency. Both are headers that CALLAZA_m_GetValuesDphKV puts in front of up to
				// 20 union-joined copies of the row statement 5.
				if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
					this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
				else
					this.callaza_i_sInsertIntoXMLTable = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);

				this.callaza_i_sInsertIntoXMLTable1 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
				this.callaza_i_sInsertIntoXMLTable1 = this.callaza_i_sInsertIntoXMLTable1.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
				this.callaza_i_sInsertIntoXMLTable1 = this.callaza_i_sInsertIntoXMLTable1.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());

				this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
				this.callaza_i_sInsertIntoXMLTable = this.callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
				#endregion

				this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
				this.callaza_i_bSkupinovaDPH = (this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y")?true:false;
				this.callaza_i_sDatabazaSKUP = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;
				// A local-currency template uses procedure DPH_1. Group mode then disables both
				// list buttons. Without group mode the group checkbox is hidden when no group
				// database is known, and CALLAZA_BZPD is enabled and shown. Any other currency
				// uses DPHCM_1 and hides CALLAZA_BZPD and the group checkbox.
				if (this.callaza_i_sMenaSablony ==  this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					this.callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPH_1");
					if (this.callaza_i_bSkupinovaDPH == true)
					{
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
					}
					else
					{
						if(this.callaza_i_sDatabazaSKUP == "")
						{
							this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
						}
						// This enabling can be undone further down when the parent has no
						// recalculation, because that check runs later.
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
						this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
					}
				}
				else
				{
					this.callaza_i_sSelectExecDPHCM = callaza_i_sSelectExecDPHCM.Replace("callazaProcName", "DPHCM_1");
					this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
					this.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
				}
				
				DataRow callaza_l_RowParentFormFDPDPH = null;

				string callaza_l_Value;
				callaza_i_TemplateDphDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
				#region Load range of date.
				if (this.CALLAZA_p_ParentFormFDPDPH != null)
				{
					// Without rounding, the decimal accuracy comes from the admin setting
					// "TotalsAccuracy" parsed as an integer, and XML export is disabled. With
					// rounding the accuracy is 2. CALLAZA_m_NaplnItemsLevel3 and the confirmation
					// fill use this accuracy to truncate decimals.
					if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie == false)
					{

						string callaza_a_AdminInfoValue = "";
						this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_a_AdminInfoValue);

						// A non-numeric setting makes int.Parse throw, and the error is reported
						// through the load catch.
						this.callaza_i_iTotalsAccuracy = int.Parse(callaza_a_AdminInfoValue);
						this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
					}
					else
					{
						this.callaza_i_iTotalsAccuracy = 2;
					}
					
					// Stores "Y" or "N" for the recalculation flag, which the procedures and the
					// document-list print receive as text.
					if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM == false)
					{
						this.CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
						this.callaza_i_sPrepocetCM = "N";
					}
					else
					{
						this.callaza_i_sPrepocetCM = "Y";
					}
					
					this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
					this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
					// The SAP start date is converted to SQL yyyymmdd form and kept as an integer.
					// This allows the numeric date comparisons and the callaza_DatumOd
					// placeholder.
					this.callaza_i_iDatumOd = int.Parse(this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.callaza_i_sDatumOd, "", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
					// The parent's template goes into CALLAZA_ESAB, and its name is kept for the
					// procedures and the formula table.
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
					this.callaza_i_sTemplateDPHNazovProc = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					this.callaza_i_sZdanObdob = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;

					// Dosadenie sablony
					this.callaza_i_sSelectExecDPHCM = this.callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona", this.callaza_i_sTemplateDPHNazovProc);
					
					#region Load values from result table of declarations
					// Uses only the first row of ResultDPH. Each column whose name equals an item
					// ID sets that item's converted value, and columns without a matching item are
					// ignored.
					if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null)
						if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
					{
						callaza_l_RowParentFormFDPDPH = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];

						foreach (DataColumn callaza_l_Column in callaza_l_RowParentFormFDPDPH.Table.Columns)
						{
							if(this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_Column.ColumnName) == true)
							{
								callaza_l_Value = callaza_l_RowParentFormFDPDPH[callaza_l_Column.ColumnName].ToString();
								this.CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_ValueConverted = callaza_l_Value;
							}
						}

					}
					#endregion
				}
				#endregion
				
				#region Load values from result table of declarations part 2 .
				
				// The snapshot has string columns ItemUID and Value. It is created once per load
				// and refilled by CALLAZA_m_NacitanieHodnot after each recalculation. The "old"
				// values in the formulas and the sign restore in the validate handler come from
				// it.
				this.callaza_i_dtValuesItemsOld = new DataTable("ValuesItemsOld");
				this.callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
				this.callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));

				//Nacitanie hodnot controlov na starej forme
				this.CALLAZA_m_NacitanieHodnot();
				// On the first load the flag still has its default value false, so the formula
				// table is fetched. After a failed fetch it stays false, and the next
				// recalculation tries again.
				if (this.callaza_i_bValuesPtab == false)
				{
					this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
				}
				
				// These values are written after the snapshot above, so callaza_i_dtValuesItemsOld
				// keeps the earlier values for these items until the next CALLAZA_m_PrepocetHodnot
				// refreshes it.
				if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null)
					if (this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
				{
					// The first row only serves to reach its table. The loop below walks every row
					// of ResultDPH2.
					callaza_l_RowParentFormFDPDPH = this.CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];

					foreach (DataRow callaza_l_Row in callaza_l_RowParentFormFDPDPH.Table.Rows)
					{
						// Each row of the second result table targets item CALLAZA_EK plus its
						// Kolonka value. Rows without a matching item are skipped.
						if(this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_l_Row["Kolonka"].ToString()) == true)
						{
							callaza_l_Value = callaza_l_Row["Hodnota"].ToString();
							this.CALLAZA_p_Items["CALLAZA_EK" + callaza_l_Row["Kolonka"].ToString()].CALLAZA_p_ValueConverted = callaza_l_Value;
						}
					}
				}
				#endregion
			
				// The reports directory is the fallback start folder for the file dialog when no
				// output directory is configured.
				this.callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				// This applies the enabled state of the file controls for the default CALLAZA_ODPR
				// choice.
				this.CALLAZA_m_HandleODPR(); 
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_h_e.Message);
			}
		}
		
		/// <summary>
		/// Calls sp_&lt;prefix&gt;&lt;code&gt;_DPH_Ptab with the template name and an empty second
		/// argument. On success it stores the formula table and sets callaza_i_bValuesPtab, so
		/// later calls skip the fetch. On a procedure error it shows the description and leaves the
		/// flag false. CALLAZA_m_PrepocetHodnot reads the columns ItemIN, ItemOUT, Vzorec, IDRiadku
		/// and Subst1 to Subst9 from this table.
		/// </summary>
		private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
		{
			ArrayList callaza_l_alParameters = new ArrayList();
			
			try
			{
				callaza_l_alParameters.Add(callaza_a_sTemplateDPH);
				callaza_l_alParameters.Add("");
				CALLAZA_ResultSP callaza_l_Result = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_DPH_Ptab"
																					 , callaza_l_alParameters, false);
				if (!callaza_l_Result.CALLAZA_p_IsError)
				{
					this.callaza_i_dtValuesPtab = callaza_l_Result.CALLAZA_p_ResultTable;
					this.callaza_i_bValuesPtab = true;
				}
				else
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Result.CALLAZA_p_ErrorDescription, 1,"","","");
				}
			}
			catch(Exception callaza_l_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPtab :: " + callaza_l_e.Message);
			}
		}
		
		private void CALLAZA_m_GetValuesDphKV0()
		{
			try
			{
				// Generation runs on a new STA thread so the user interface stays responsive.
				// Completion is reported by the message box at the end of
				// CALLAZA_m_GetValuesDphKV.
				Thread callaza_h_t = new Thread(new ThreadStart(this.CALLAZA_m_GetValuesDphKV));
				// Only creating or starting the thread can throw here. Errors inside the thread
				// are handled within CALLAZA_m_GetValuesDphKV.
				callaza_h_t.SetApartmentState(ApartmentState.STA);
				callaza_h_t.Start();
			}
			catch(Exception callaza_h_e)
			{
				throw new Exception (this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV0 :: " + callaza_h_e.Message);
			}
		}
		
		/// <summary>
		/// Runs on the UI thread or on a background thread. It chooses action "1" or "10", runs a
		/// group precheck through statement 2 in group mode, and then runs the statement procedure.
		/// For a supplementary statement it also loads the chosen XML file into the XML table in
		/// batches. The outcome is kept in callaza_i_bReturn, which the synchronous caller checks
		/// before opening the result form.
		/// </summary>
		private void CALLAZA_m_GetValuesDphKV()
		{
			// The background flag is copied at entry because the finally block resets the field.
			// The local copy decides the button and message handling for this whole run.
			bool callaza_l_bGenerovatVPozadi=this.callaza_i_bGenerovatVPozadi;
			DataTable callaza_l_dt = null;
			// Reset on each run, so a supplementary flag from an earlier run does not carry over.
			this.callaza_i_bDodatocnyKV = false;
			try
			{
				string callaza_l_sSablona = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				string callaza_l_sAkcia="1";
				// Action "10" instead of "1" tells the procedures to build a supplementary control
				// statement. It is used only when "3" is selected in CALLAZA_ODPR and a file has
				// been chosen.
				if (this.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && callaza_i_sFile != "")
				{
					this.callaza_i_bDodatocnyKV = true;
					callaza_l_sAkcia="10";
				}
				this.callaza_i_bReturn = true;
				//Generovat v pozadi
				if (callaza_l_bGenerovatVPozadi == true)
				{
					// Buttons that would start another generation or export stay disabled while a
					// background run is active, and they are re-enabled at the end of a successful
					// run.
					this.CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = false;
					this.CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = false;
					this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = false;
					this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
				}
				// The group precheck runs statement 2 against the group database. A first value of
				// "0" means it may continue, unless some row has VYPOCET_BLOKOVANY = 1. Any other
				// first value stops the run and shows column 1 as the message. An empty result
				// lets the run continue.
				if (this.callaza_i_bSkupinovaDPH == true)
				{
					string callaza_l_sSql2 =
						this.callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", this.callaza_i_sDatabazaSKUP);
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_Sablona", callaza_l_sSablona);
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_Akcia", callaza_l_sAkcia);
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_Sekcia", "");
					// Rounding goes in as "Y" or "N", and the start date as its yyyymmdd integer
					// text.
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_ZaokSucty", this.callaza_i_bZaokruhlovanie == true ? "Y" : "N");
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_PrepocetFC", this.callaza_i_sPrepocetCM);
					callaza_l_sSql2 = callaza_l_sSql2.Replace("callaza_DatumOd", this.callaza_i_iDatumOd.ToString());

					DataTable callaza_h_dtSP2 = null;
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSql2, ref callaza_h_dtSP2, false, this.CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
					if (callaza_h_dtSP2.Rows.Count > 0)
					{
						if (callaza_h_dtSP2.Rows[0][0].ToString() == "0")
						{
							if (callaza_h_dtSP2.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_h_dtSP2.Rows.Count > 0 &&
								callaza_h_dtSP2.Select("VYPOCET_BLOKOVANY=1").Length > 0)
							{
								this.callaza_i_bReturn = false;
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
							}
						}
						else
						{
							this.callaza_i_bReturn = false;
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_h_dtSP2.Rows[0][1].ToString(),1,"","","");
						}
					}
				}
				if (this.callaza_i_bReturn == true)
				{
					// Parameter order for the procedure: template, time stamp, form number,
					// action, empty section, rounding Y/N, recalculation Y/N, company database in
					// group mode or else empty, and start date.
					ArrayList callaza_l_alParams = new ArrayList();
					ArrayList callaza_l_alParams2 = new ArrayList();
					callaza_l_alParams2.Add(callaza_l_sSablona);
					callaza_l_alParams = (ArrayList)callaza_l_alParams2.Clone();
					callaza_l_alParams.Add(this.callaza_i_sCasovaZnacka);
					callaza_l_alParams.Add(this.callaza_i_iFormNumber);
					callaza_l_alParams.Add(callaza_l_sAkcia);
					callaza_l_alParams.Add("");
					callaza_l_alParams.Add(this.callaza_i_bZaokruhlovanie == true ? "Y" : "N");
					callaza_l_alParams.Add(this.callaza_i_sPrepocetCM);
				
					callaza_l_alParams.Add(this.callaza_i_bSkupinovaDPH?this.CALLAZA_p_SboCompany.CompanyDB:"");
					callaza_l_alParams.Add(this.callaza_i_iDatumOd.ToString());

					// The template name is already in the parameters, so the variable is reused
					// for the procedure suffix: DPH_KV for a local-currency template and DPHCM_KV
					// otherwise.
					if (this.CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == this.callaza_i_sMenaSablony)
						callaza_l_sSablona = "DPH_KV";
					else
						callaza_l_sSablona = "DPHCM_KV";
				
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					// Module parameter SQLClient/Active equal to "1" selects CALLAZA_m_SQL_RunSP,
					// which reports failure through callaza_i_sErrMsg. Otherwise
					// CALLAZA_m_RunStoredProcedure reports it through IsError and
					// ErrorDescription. Both paths treat any row with VYPOCET_BLOKOVANY = 1 as a
					// blocked calculation.
					this.callaza_i_bSQLClient = (this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1") ? true : false;

					if(callaza_i_bSQLClient == false)
					{
						CALLAZA_ResultSP callaza_l_ResultKV =
							this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sSablona, callaza_l_alParams, false);
						if (!callaza_l_ResultKV.CALLAZA_p_IsError)
						{
							if (callaza_l_ResultKV.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_ResultKV.CALLAZA_p_ResultTable.Rows.Count > 0 &&
								callaza_l_ResultKV.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
							{
								this.callaza_i_bReturn = false;
								this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
							}
						}
						else
						{
							this.callaza_i_bReturn = false;
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_ResultKV.CALLAZA_p_ErrorDescription, 1,"","","");
						}
					}
					else
					{
						callaza_l_dt = this.CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_l_sSablona, callaza_l_alParams, out this.callaza_i_sErrMsg, false);
						if (this.callaza_i_sErrMsg != "")
						{
							this.callaza_i_bReturn = false;
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1,"","","");
						}
						else if (callaza_l_dt.Columns.Contains("VYPOCET_BLOKOVANY") && callaza_l_dt.Rows.Count > 0 && callaza_l_dt.Select("VYPOCET_BLOKOVANY=1").Length > 0)
						{
							this.callaza_i_bReturn = false;
							this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
						}
					}

					// The file import runs only for a supplementary statement after the procedure
					// succeeded. DTD processing is prohibited and no resolver is set, so a file
					// carrying a DTD makes the reader throw, and the catch below reports it.
					// ReadXml infers one DataTable for each repeated element.
					if (this.callaza_i_bDodatocnyKV && this.callaza_i_bReturn)
					{
						DataSet callaza_l_ds = new DataSet();
						System.Xml.XmlReaderSettings callaza_l_xrs = new System.Xml.XmlReaderSettings();
						callaza_l_xrs.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
						callaza_l_xrs.XmlResolver = null;
						using (System.Xml.XmlReader callaza_l_xr = System.Xml.XmlReader.Create(this.callaza_i_sFile, callaza_l_xrs))
						{
							callaza_l_ds.ReadXml(callaza_l_xr, XmlReadMode.Auto);
						}
						string callaza_l_sSQL = "";
						string callaza_l_sSQL2 = "";
						int callaza_l_iCount = 0;
						// Only tables named A1, A2, B1, B2, B31, B32, C1, C2, D1 and D2 are
						// imported, and others are ignored. For each row, a fresh copy of
						// statement 5 gets the table name as its section.
						foreach (DataTable callaza_l_dtAdisp in callaza_l_ds.Tables)
						{
							string callaza_l_sSekcia = callaza_l_dtAdisp.TableName;
							switch (callaza_l_sSekcia)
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
									callaza_l_iCount = 0;
									foreach (DataRow callaza_l_rAdisp in callaza_l_dtAdisp.Rows)
									{
										callaza_l_sSQL = this.callaza_i_sInsertIntoXMLTable1.Replace("callaza_Sekcia", callaza_l_dtAdisp.TableName);
										// Each column except Transakcie_Id fills the placeholder
										// 'callaza_<column>' with its value, and single quotes in
										// the value are doubled. Placeholders without a matching
										// column stay as literal text.
										foreach (DataColumn callaza_l_cAdisp in callaza_l_dtAdisp.Columns)
										{
											if (callaza_l_cAdisp.ColumnName != "Transakcie_Id")
												callaza_l_sSQL = callaza_l_sSQL.Replace("'callaza_" + callaza_l_cAdisp.ColumnName + "'",
													"'" + callaza_l_rAdisp[callaza_l_cAdisp.ColumnName].ToString().Replace("'", "''") + "'");
										}
										// Rows are joined with " union ", and callaza_Mn becomes
										// 0. Every 20 rows the header (statement 3 or 4) is put in
										// front and the batch is executed. The counter restarts
										// for each section but the pending text does not, so 15
										// rows of A1 followed by 20 rows of A2 run as one batch of
										// 35.
										callaza_l_sSQL2 += (callaza_l_sSQL2 == "" ? "" : " union ") + callaza_l_sSQL.Replace("callaza_Mn", "0");
										callaza_l_iCount++;
										if (callaza_l_iCount == 20)
										{
											callaza_l_sSQL2 = this.callaza_i_sInsertIntoXMLTable + callaza_l_sSQL2;
											this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL2);
											callaza_l_iCount = 0;
											callaza_l_sSQL2 = "";
										}
									}
									break;
							}
						}
						// Executes the rows left over after the last full batch of 20.
						if (callaza_l_sSQL2 != "")
						{
							callaza_l_sSQL2 = this.callaza_i_sInsertIntoXMLTable + callaza_l_sSQL2;
							this.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSQL2);
						}
					}
					
					if (callaza_l_bGenerovatVPozadi == true)
					{
						this.CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = true;
						this.CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = true;
						this.CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled = true;
						// XML export is re-enabled only with rounding on, matching the disabling
						// in CALLAZA_m_LoadForm.
						this.CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = this.callaza_i_bZaokruhlovanie;

						this.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
				}
			}
			catch(Exception callaza_h_e)
			{
				// A background run whose error text contains "Invalid Form" passes the form to
				// CALLAZA_m_FormNull instead of showing a message. Every other error is shown with
				// the method name in front.
				this.callaza_i_bReturn = false;
				if (callaza_h_e.Message.IndexOf("Invalid Form")>=0 & callaza_l_bGenerovatVPozadi)
				{
					CALLAZA_p_Bussiness.CALLAZA_m_FormNull(this.CALLAZA_p_SboForm);
				}
				else
				{
					this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesDphKV: " + callaza_h_e.Message, 1,"","","");
				}
			}
			finally
			{
				// Resets the background flag and clears the status bar on every exit, success or
				// failure.
				this.callaza_i_bGenerovatVPozadi = false;
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}
		
		/// <summary>
		/// Opens the statement form that matches the start date in callaza_i_iDatumOd, which
		/// CALLAZA_m_LoadForm sets. CALLAZA_BOKV uses it after a background generation has
		/// finished.
		/// </summary>
		private void CALLAZA_m_OpenForm()
		{
			try
			{
				if (this.callaza_i_iDatumOd >= 20170101)
					this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH17", this, false);
				else if (this.callaza_i_iDatumOd >= 20160401)
					this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH16", this, false);
				else
					this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH", this, false);
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_h_e.Message);
			}
		}
		
		/// <summary>
		/// Generates an fdf report of type save1 from this form, using the template in
		/// CALLAZA_ESAB, the templates directory and the reports directory. The status text stays
		/// up until finally clears it.
		/// </summary>
		private void CALLAZA_m_PrintDPH()
		{
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				CALLAZA_Vykazy callaza_h_Vytlac = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				callaza_h_Vytlac.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
				callaza_h_Vytlac.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadPrintDPH :: " + callaza_h_e.Message);
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}
		
		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				// Country is fixed to "SK" here rather than taken from CALLAZA_p_StatSablony. The
				// currency argument below is fixed to "EUR" as well.
				CALLAZA_TlacDPHZoznamDokladov callaza_h_clsTD = new  CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
				callaza_h_clsTD.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_h_clsTD.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
				callaza_h_clsTD.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
				callaza_h_clsTD.CALLAZA_p_StatSablony = "SK";
				callaza_h_clsTD.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
				callaza_h_clsTD.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
				// Pane levels other than 1 and 2 leave the action flags at the list class's
				// defaults.
				switch (this.CALLAZA_p_SboForm.PaneLevel)
				{
					case 1:
					// Pane 1 and pane 2 behave the same way. Option "2" in CALLAZA_OZDTV1 sets the
					// extra action flags for the document list.
					case 2:
						if(this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
						{
							callaza_h_clsTD.CALLAZA_p_Akcia2 = " ";
							callaza_h_clsTD.CALLAZA_p_Akcia3 = "E";
						}
						break;
				}
				callaza_h_clsTD.CALLAZA_m_TlacDPHZoznamDokladov(this.callaza_i_sDatumOd, 
				                                            this.callaza_i_sDatumDo, 
				                                            this.callaza_i_sTemplateDPHNazovProc,  
				                                            this.callaza_i_sPrepocetCM, 
				                                            this.CALLAZA_p_ZdanObdobie,
				                                            this.CALLAZA_p_Mesiac,
				                                            this.CALLAZA_p_Kvartal,
				                                            this.CALLAZA_p_Rok,
				                                            "EUR", "");
				
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_h_e.Message);
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Same setup as CALLAZA_m_PrintZoznamDokladov, but the list call takes no recalculation
		/// flag.
		/// </summary>
		private void CALLAZA_m_PrintZoznamPrepocDokladov()
		{
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				CALLAZA_TlacDPHZoznamPrepocDokladov callaza_h_clsTD = new  CALLAZA_TlacDPHZoznamPrepocDokladov(this.CALLAZA_p_Bussiness);
				callaza_h_clsTD.CALLAZA_p_TemplateDPH = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_h_clsTD.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
				callaza_h_clsTD.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
				callaza_h_clsTD.CALLAZA_p_StatSablony = "SK";
				callaza_h_clsTD.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
				callaza_h_clsTD.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
				switch (this.CALLAZA_p_SboForm.PaneLevel)
				{
					case 1:
					case 2:
						if(this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
						{
							callaza_h_clsTD.CALLAZA_p_Akcia2 = " ";
							callaza_h_clsTD.CALLAZA_p_Akcia3 = "E";
						}
						break;
				}
				callaza_h_clsTD.CALLAZA_m_TlacDPHZoznamPrepocDokladov(
					this.callaza_i_sDatumOd,
					this.callaza_i_sDatumDo,
					this.callaza_i_sTemplateDPHNazovProc,
					this.CALLAZA_p_ZdanObdobie,
					this.CALLAZA_p_Mesiac,
					this.CALLAZA_p_Kvartal,
					this.CALLAZA_p_Rok,
					"EUR", "");
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_h_e.Message);
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}
		
		private void CALLAZA_m_PrintPotvrdenie()
		{
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				CALLAZA_Vykazy callaza_h_Vytlac = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);

				callaza_h_Vytlac.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;

				// The confirmation template name is the stored template name with "_Potvrdenie"
				// appended.
				callaza_h_Vytlac.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, this.callaza_i_sTemplateDPHNazovProc + "_Potvrdenie", this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir);
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintPotvrdenie :: " + callaza_h_e.Message);
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}
		
		/// <summary>
		/// Fills the combined fields the confirmation uses. CALLAZA_EULC gets street plus number.
		/// CALLAZA_EICO gets CALLAZA_EIC when it is not empty, and CALLAZA_ERC otherwise. For
		/// example, an empty CALLAZA_EIC with CALLAZA_ERC "R" gives "R".
		/// </summary>
		private void CALLAZA_m_NastaveniePrePotvrdenie()
		{
			try
			{
				this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = String.Empty;
				this.CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + this.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
				this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = String.Empty;
				if(!this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(String.Empty))
				{
					this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
				}
				else
				{
					this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
				}
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NastaveniePrePotvrdenie :: " + callaza_h_e.Message);
			}
		}
		
		/// <summary>
		/// Rebuilds the snapshot from scratch with one row for each item whose ID contains
		/// CALLAZA_EK. Sign items (ID ending in "Z") store -1 for "-" and 1 for anything else,
		/// including empty. Other items store their converted value.
		/// </summary>
		private void CALLAZA_m_NacitanieHodnot()
		{
			DataRow callaza_h_rNew;
			try
			{
				this.callaza_i_dtValuesItemsOld.Clear();
				
				// The add-on's US culture is set before any converted value is read into the
				// snapshot.
				this.CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				
				foreach (CALLAZA_Item callaza_h_Item in this.CALLAZA_p_Items)
				{
					if (callaza_h_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
					{
						callaza_h_rNew = callaza_i_dtValuesItemsOld.NewRow();
						callaza_h_rNew["ItemUID"] = callaza_h_Item.CALLAZA_p_SboItem.UniqueID;
						if (callaza_h_Item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
						{
							callaza_h_rNew["Value"]=(callaza_h_Item.CALLAZA_p_ValueConverted=="-")? -1:1;
						}
						else
						{
							callaza_h_rNew["Value"]=callaza_h_Item.CALLAZA_p_ValueConverted;
						}

						callaza_i_dtValuesItemsOld.Rows.Add(callaza_h_rNew);
					}
				}
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitanieHodnot :: " + callaza_h_e.Message);
			}
		}
		
		/// <summary>
		/// Propagates one edit breadth-first through the formula table. Each pass runs, in IDRiadku
		/// order, the formulas whose ItemIN is a current source item. Targets whose value or sign
		/// changed become the sources of the next pass. When nothing changes anymore, the formulas
		/// with empty ItemIN run once. The form stays frozen during propagation, and the snapshot
		/// is refreshed at the end.
		/// </summary>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			ArrayList callaza_l_alSourceItem = new ArrayList();
			ArrayList callaza_l_alRecalcItem = new ArrayList();
			string callaza_l_sTargetItem = "";
			string callaza_l_sFormula = String.Empty;
			string callaza_l_sZnamienko = String.Empty;
			double callaza_l_OldTargetR;
			double callaza_l_NewTargetR;
			bool callaza_l_bSourceItemNew = false;
			try
			{
				if (this.callaza_i_bValuesPtab == false)
				{
					this.CALLAZA_m_GetValuesPtab(this.callaza_i_sTemplateDPHNazovProc);
				}
				if (this.callaza_i_dtValuesPtab != null && this.callaza_i_dtValuesPtab.Rows.Count > 0)
				{
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					this.CALLAZA_p_SboForm.Freeze(true);
					callaza_l_alSourceItem.Add(callaza_a_sItemUID);
					
					// The loop stops when a pass changes nothing, or after the pass for the empty
					// source item.
					while(callaza_l_alSourceItem.Count > 0 && callaza_l_bSourceItemNew == false)
					{
						callaza_l_alRecalcItem.Clear();
						foreach (object callaza_l_SourceItem in callaza_l_alSourceItem)
						{
							if(callaza_l_SourceItem.ToString().Equals(String.Empty) == true)
								callaza_l_bSourceItemNew = true;
							
							foreach (DataRow callaza_l_Row in this.callaza_i_dtValuesPtab.Select("ItemIN='" + callaza_l_SourceItem + "'", "IDRiadku"))
							{
								callaza_l_sTargetItem = callaza_l_Row["ItemOUT"].ToString();
								// Rows with an empty formula are skipped, so their targets never
								// change here.
								if (callaza_l_Row["Vzorec"].ToString().Equals(String.Empty) == false)
								{
									string callaza_l_INold = "";
									string callaza_l_OUTold = "";
									string callaza_l_INZold = "";
									if (callaza_l_SourceItem.ToString().Equals(String.Empty) == false)
									{
										// "Old" values come from the snapshot, which is not
										// updated until the chain ends. Every pass therefore sees
										// the values from before this edit, while ItemIN and
										// ItemOUT read the items' current values.
										callaza_l_INold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_SourceItem.ToString() + "'")[0]["Value"].ToString();
									}
									callaza_l_OUTold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_sTargetItem + "'")[0]["Value"].ToString();
									callaza_l_sFormula = callaza_l_Row["Vzorec"].ToString();
										
									if (callaza_l_SourceItem.ToString().Equals(String.Empty) == false)
									{
										// The longer tokens are replaced before the shorter ones
										// they contain: ItemINZold, then ItemINold, then ItemINZ,
										// then ItemIN. Replacing ItemIN first would corrupt the
										// other three.
										if (callaza_l_sFormula.IndexOf("ItemINZold") > -1)
										{
											// The source's sign item is the source ID plus "Z",
											// for example CALLAZA_EK05 becomes CALLAZA_EK05Z. A
											// source that already ends in "Z" is used as it is.
											callaza_l_INZold = this.callaza_i_dtValuesItemsOld.Select("ItemUID='" + callaza_l_SourceItem.ToString() + ((callaza_l_SourceItem.ToString().EndsWith("Z") == false) ? "Z" : "") + "'")[0]["Value"].ToString();
											callaza_l_sFormula = callaza_l_sFormula.Replace("ItemINZold", callaza_l_INZold);
										}
										callaza_l_sFormula = callaza_l_sFormula.Replace("ItemINold", callaza_l_INold);
										if (callaza_l_sFormula.IndexOf("ItemINZ") > -1)
										{
											callaza_l_sFormula = callaza_l_sFormula.Replace("ItemINZ", this.CALLAZA_p_Items[callaza_l_SourceItem.ToString() + ((callaza_l_SourceItem.ToString().EndsWith("Z") == false) ? "Z" : "")].CALLAZA_p_ValueConverted);
										}
										callaza_l_sFormula = callaza_l_sFormula.Replace("ItemIN", this.CALLAZA_p_Items[callaza_l_SourceItem.ToString()].CALLAZA_p_ValueConverted);
									}
									// ItemOUTold is replaced before ItemOUT for the same prefix
									// reason.
									callaza_l_sFormula = callaza_l_sFormula.Replace("ItemOUTold", callaza_l_OUTold);
									callaza_l_sFormula = callaza_l_sFormula.Replace("ItemOUT", this.CALLAZA_p_Items[callaza_l_sTargetItem].CALLAZA_p_ValueConverted);
									// Subst1 to Subst9 each name an item. First the name plus "Z"
									// is replaced by that sign item's value with "1" appended, so
									// "-" gives "-1", "+" gives "+1" and an empty sign gives "1".
									// Then the bare name is replaced by the item's value.
									for(int i = 1; i <= 9; i++) 
									{
										if(callaza_l_Row["Subst" + i.ToString()].ToString().Equals(String.Empty) == false)
										{
											if (callaza_l_sFormula.IndexOf(callaza_l_Row["Subst" + i.ToString()].ToString() + "Z") > -1)
											{
												callaza_l_sFormula = callaza_l_sFormula.Replace(callaza_l_Row["Subst" + i.ToString()].ToString() + "Z", this.CALLAZA_p_Items[callaza_l_Row["Subst" + i.ToString()].ToString() + "Z"].CALLAZA_p_ValueConverted + "1");
											}
											callaza_l_sFormula = callaza_l_sFormula.Replace(callaza_l_Row["Subst" + i.ToString()].ToString(), this.CALLAZA_p_Items[callaza_l_Row["Subst" + i.ToString()].ToString()].CALLAZA_p_ValueConverted);
										}
									}
									// The finished formula is a SQL statement. Its first row
									// provides OutValue, an optional Message and an optional new
									// sign in Znamienko.
									DataTable callaza_l_dtFormula = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sFormula);
									callaza_l_OldTargetR = Double.Parse(callaza_l_OUTold);
									// With no result row the new value equals the old one, so the
									// target is not queued.
									callaza_l_NewTargetR = callaza_l_dtFormula.Rows.Count > 0 ? Double.Parse(callaza_l_dtFormula.Rows[0]["OutValue"].ToString()) : callaza_l_OldTargetR;
									if(callaza_l_dtFormula.Rows.Count > 0)
									{
										if(callaza_l_dtFormula.Rows[0]["Message"].ToString().Equals(String.Empty) == false)
										{
											this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_dtFormula.Rows[0]["Message"].ToString(), 1,"","","");
										}
										
										this.CALLAZA_p_Items[callaza_l_sTargetItem].CALLAZA_p_ValueConverted = callaza_l_dtFormula.Rows[0]["OutValue"].ToString();
										if(callaza_l_dtFormula.Rows[0]["Znamienko"].ToString().Equals(String.Empty) == false)
										{
											// The previous sign is kept so the check below can
											// tell whether the formula changed it.
											callaza_l_sZnamienko = this.CALLAZA_p_Items[callaza_l_sTargetItem + "Z"].CALLAZA_p_ValueConverted;
											this.CALLAZA_p_Items[callaza_l_sTargetItem + "Z"].CALLAZA_p_ValueConverted = callaza_l_dtFormula.Rows[0]["Znamienko"].ToString();
										}
									}
									
									if (callaza_l_OldTargetR != callaza_l_NewTargetR)
									{
										callaza_l_alRecalcItem.Add(callaza_l_sTargetItem);
									}
									else if(callaza_l_dtFormula.Rows.Count > 0 && callaza_l_dtFormula.Rows[0]["Znamienko"].ToString().Equals(String.Empty) == false)
									{
										if (callaza_l_sZnamienko != this.CALLAZA_p_Items[callaza_l_sTargetItem + "Z"].CALLAZA_p_ValueConverted)
											callaza_l_alRecalcItem.Add(callaza_l_sTargetItem + "Z");
									}
								}
							}
						}
						callaza_l_alSourceItem.Clear();
						// The targets changed in this pass become the sources of the next pass.
						callaza_l_alSourceItem = (ArrayList)callaza_l_alRecalcItem.Clone();
						
						// Formulas whose ItemIN is empty do not depend on a single input. They run
						// as one final pass, queued here as an empty source item, after the
						// changes have settled. The empty item sets callaza_l_bSourceItemNew,
						// which stops the loop after that pass, so these formulas run at most once
						// per edit.
						if (callaza_l_alSourceItem.Count == 0 && callaza_l_bSourceItemNew == false &&
							this.callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
							callaza_l_alSourceItem.Add("");
					}
					
					this.CALLAZA_p_SboForm.Freeze(false);
					this.CALLAZA_p_SboForm.Update();
					this.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
				}
				// Runs even when the formula table is empty, so the snapshot always matches the
				// items after a validation.
				this.CALLAZA_m_NacitanieHodnot();
			}
			catch(Exception callaza_l_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_l_e.Message);
			}
		}
		
		/// <summary>
		/// For rows 1 to 38 it splits each CALLAZA_EK value into integer and decimal strings and
		/// writes them to CALLAZA_E&lt;row&gt;1 and CALLAZA_E&lt;row&gt;2. callaza_h_UID is built
		/// from i by CALLAZA_m_DoplnNaPocetZnakov with length 2.
		/// </summary>
		private void CALLAZA_m_NaplnItemsLevel3()
		{
			try
			{
				string callaza_h_UID;
				int callaza_h_PocetPolickaCislo =38;
				string callaza_h_sCelaCast;
				string callaza_h_sDesatiny;
				string callaza_h_sZnamienko = "";
				for(int i = 1 ; i <= callaza_h_PocetPolickaCislo ; i++)
				{
					callaza_h_UID = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(i, 2);
					this.CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items["CALLAZA_EK" + callaza_h_UID].CALLAZA_p_ValueConverted, out callaza_h_sCelaCast, out callaza_h_sDesatiny);
					callaza_h_sZnamienko = "";
					// Rows that have a sign item move the sign out of the integer part. If the
					// split gives "-12" and "50", the sign becomes "-" and the integer part "12".
					// A nonzero positive value gets "+", and zero gets an empty sign.
					if (this.CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK" + callaza_h_UID + "Z"))
					{
						if (callaza_h_sCelaCast.IndexOf("-") > -1)
							callaza_h_sZnamienko = "-";
						else if (callaza_h_sCelaCast != "0" || callaza_h_sDesatiny != "0")
							callaza_h_sZnamienko = "+";
						this.CALLAZA_p_Items["CALLAZA_EK" + callaza_h_UID + "Z"].CALLAZA_p_ValueConverted = callaza_h_sZnamienko;
						if (callaza_h_sZnamienko != "")
							callaza_h_sCelaCast = callaza_h_sCelaCast.Replace(callaza_h_sZnamienko,"");
					}
					// An empty integer part, or one left as just "-", gets "0" appended, giving
					// "0" or "-0".
					if (callaza_h_sCelaCast == "" || callaza_h_sCelaCast=="-")
						callaza_h_sCelaCast = callaza_h_sCelaCast+"0";
					if (callaza_h_sCelaCast != "0" || callaza_h_sDesatiny != "0")
					{
						this.CALLAZA_p_Items["CALLAZA_E" + callaza_h_UID + "1"].CALLAZA_p_ValueConverted = callaza_h_sCelaCast;
						// Decimals are truncated, not rounded, to callaza_i_iTotalsAccuracy
						// digits. For example "456" with accuracy 2 gives "45". Zero values leave
						// both fields empty.
						this.CALLAZA_p_Items["CALLAZA_E" + callaza_h_UID + "2"].CALLAZA_p_ValueConverted =
								callaza_h_sDesatiny.Substring(0, callaza_h_sDesatiny.Length<this.callaza_i_iTotalsAccuracy?callaza_h_sDesatiny.Length:this.callaza_i_iTotalsAccuracy);
					}
					else
					{
						this.CALLAZA_p_Items["CALLAZA_E" + callaza_h_UID + "1"].CALLAZA_p_ValueConverted = "";
						this.CALLAZA_p_Items["CALLAZA_E" + callaza_h_UID + "2"].CALLAZA_p_ValueConverted = "";
					}
				}
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3 :: " + callaza_h_e.Message);
			}
		}
		
		/// <summary>
		/// Fills rows 28 to 34 for the confirmation as one field in the form "integer,decimals".
		/// The sign stays in the integer part and decimals are truncated to
		/// callaza_i_iTotalsAccuracy. For example, parts "7" and "5" give "7,5", and a zero value
		/// leaves the field empty.
		/// </summary>
		private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
		{
			try
			{
				string callaza_h_sCelaCast;
				string callaza_h_sDesatiny;
				string callaza_h_sUID;

				for(int i = 28 ; i <= 34 ; i++)
				{
					callaza_h_sUID = i.ToString();
					this.CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(this.CALLAZA_p_Items["CALLAZA_EK" + callaza_h_sUID].CALLAZA_p_ValueConverted, out callaza_h_sCelaCast, out callaza_h_sDesatiny);
					if (callaza_h_sCelaCast == "" || callaza_h_sCelaCast=="-")
						callaza_h_sCelaCast = callaza_h_sCelaCast+"0";
					if (callaza_h_sCelaCast != "0" || callaza_h_sDesatiny != "0")
					{
						this.CALLAZA_p_Items["CALLAZA_E" + callaza_h_sUID + "1"].CALLAZA_p_ValueConverted = callaza_h_sCelaCast + "," +
								callaza_h_sDesatiny.Substring(0, callaza_h_sDesatiny.Length<this.callaza_i_iTotalsAccuracy?callaza_h_sDesatiny.Length:this.callaza_i_iTotalsAccuracy);
					}
					else
					{
						this.CALLAZA_p_Items["CALLAZA_E" + callaza_h_sUID + "1"].CALLAZA_p_ValueConverted = "";
					}
				}
			}
			catch(Exception callaza_h_e)
			{
				throw new System.Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: " + callaza_h_e.Message);
			}
		}
		
		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				Thread callaza_l_t = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
				callaza_l_t.SetApartmentState(ApartmentState.STA);
				callaza_l_t.Start();
			}
			catch(Exception callaza_l_e)
			{
				throw new Exception (this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_l_e.Message);
			}
		}
		
		/// <summary>
		/// Sets callaza_i_bThread, so the form cannot close during export, and the finally block
		/// clears it. It builds the day.month.year texts and the Roman quarter, then generates the
		/// xml1 output. Errors are shown rather than rethrown because nothing above this thread
		/// would catch them.
		/// </summary>
		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				this.callaza_i_bThread=true;

				string callaza_h_sPodaniaDa = this.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value + "." +
										  this.CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value + "." +
										  this.CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;
				// Only an empty day (leading ".") or an empty year (trailing ".") clears the date.
				// A missing middle part, as in "1..9", is kept as it is.
				if(callaza_h_sPodaniaDa.IndexOf(".") == 0 ||
				    callaza_h_sPodaniaDa.LastIndexOf(".") == callaza_h_sPodaniaDa.Length - 1)
				{
					callaza_h_sPodaniaDa = callaza_h_sPodaniaDa = "";
				}
				this.CALLAZA_p_Items["CALLAZA_EDDDP"].CALLAZA_p_Value = callaza_h_sPodaniaDa;
				callaza_h_sPodaniaDa = this.CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value + "." +
										  this.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value + "." +
										  this.CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
				if(callaza_h_sPodaniaDa.IndexOf(".") == 0 ||
				    callaza_h_sPodaniaDa.LastIndexOf(".") == callaza_h_sPodaniaDa.Length - 1)
				{
					callaza_h_sPodaniaDa = callaza_h_sPodaniaDa = "";
				}
				this.CALLAZA_p_Items["CALLAZA_EDV"].CALLAZA_p_Value = callaza_h_sPodaniaDa;

				string callaza_h_sSP= this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
				switch (callaza_h_sSP)
				{
					case "1":
					case "2":
					case "3":
						// A quarter value from 1 to 3 becomes that many I's, for example 3 gives
						// "III", and 4 becomes "IV". Other values leave CALLAZA_EZOSR unchanged.
						this.CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = new string('I', int.Parse(callaza_h_sSP));
						break;
					case "4":
						this.CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
						break;
				}

				CALLAZA_Vykazy callaza_h_Vytlac = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				callaza_h_Vytlac.CALLAZA_p_Encoding = this.callaza_i_sTypVystupu;

				// The template name gets "_" plus callaza_i_sTypVystupu only when that value is
				// not empty. For a template "T" and value "X" the name is "T_X", and an empty
				// value leaves "T".
				callaza_h_Vytlac.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + (this.callaza_i_sTypVystupu != "" ? "_": "") + this.callaza_i_sTypVystupu, this.callaza_i_TemplateDphDir, this.callaza_i_OutputFdfDir, "", true, false);
			}
			catch(Exception callaza_h_e)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_h_e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				this.callaza_i_bThread=false;
			}
		}

		private bool CALLAZA_m_KontrolaHodnot()
		{
			// Returns true unless the check below fails. On failure the message is also kept in
			// callaza_i_sErrMsg.
			bool callaza_l_bReturn = true;
			
			try
			{
				// A value in CALLAZA_OPD is required before printing or exporting. The message
				// combines the form text with the item's own mandatory message.
				if(this.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
				{
					callaza_l_bReturn = false;
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
					this.callaza_i_sErrMsg += this.CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
					this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1,"","","");
				}
				
			}
			catch(Exception callaza_h_e)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_h_e.Message);
			}
			return callaza_l_bReturn;
		}
		
		private void CALLAZA_m_HandleODPR()
		{
			bool callaza_l_b = false;

			// The file field and its browse button are enabled only for choice "3" in
			// CALLAZA_ODPR.
			if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3")
			{
				callaza_l_b = true;
			}
			else
			{
				callaza_l_b = false;
			}
			
			this.CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV", callaza_l_b);
			this.CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV", callaza_l_b);
		}
		
		private void CALLAZA_m_SetFile()
		{
			try
			{
				// Runs the file dialog on its own STA thread, in the same way as the XML export.
				Thread callaza_h_t = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSetFile));
				callaza_h_t.SetApartmentState(ApartmentState.STA);
				callaza_h_t.Start();
			}
			catch(Exception callaza_h_e)
			{
				throw new Exception (this.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + callaza_h_e.Message);
			}
		}

		/// <summary>
		/// Sets callaza_i_bThread, so the form cannot close while the dialog is open. The start
		/// folder is the configured output directory when it exists, and the reports directory when
		/// none is configured. A configured directory that does not exist shows a message with
		/// %par1% replaced by the path, and callaza_i_sFile keeps its previous value.
		/// </summary>
		private void CALLAZA_m_ThreadSetFile()
		{
			string callaza_h_dir = String.Empty;
			
			try
			{
				this.callaza_i_bThread=true;
				callaza_h_dir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

				if (callaza_h_dir.Equals(String.Empty))
				{
					this.callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.callaza_i_sInputDir, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_h_dir))
				{
					this.callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_h_dir, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", callaza_h_dir), 1, "", "", "");
				}
				// The chosen path is written back into CALLAZA_EFRKV, so the form shows the file
				// that generation will read.
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EFRKV", this.callaza_i_sFile);
			}
			catch(Exception callaza_h_e)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + callaza_h_e.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				this.callaza_i_bThread=false;
			}
		}
		#endregion
	}
}
