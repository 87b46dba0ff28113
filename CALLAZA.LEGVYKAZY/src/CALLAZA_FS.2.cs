/*
 * Collects report parameters on a SAP Business One form and launches the report on a separate STA
 * thread. The constructor loads ten SQL queries from the add-on's SQL source file. Form load then
 * fills the period dates, the combo defaults and, when the HUCT checkbox is "Y", an account
 * matrix. All accounts live in callaza_i_dtVsetkyUcty, where S_Row holds each account's 1-based
 * position and S_Mark holds its "x" mark; the matrix shows a level-filtered copy,
 * callaza_i_dtUctyMatrixu, whose Col0 carries S_Row back to the full table. Branch selection goes
 * through the CALLAZA_FZPOB form via _htFParamsFZPOB and is read back on the next activation.
 * Printing turns the marks, combos and branches into a parameter table and a schema-based DataSet
 * for the report viewer.
 */
using System;
using System.Data;
using System.Threading;
using System.Collections;

using System.Windows.Forms;
//
using CALLAZA_Lang = CALLAZA.Base.CALLAZA_Lang;
using SBO_Form = CALLAZA.Base.Form.CALLAZA_Form;
using Matrix = CALLAZA.Base.Matrix;
using SAPbobsCOM;
using SAPbouiCOM;
//
namespace CALLAZA.LEGVYKAZY
{
	public class CALLAZA_FS : SBO_Form
	{
		#region Constructors, Destructor . . .
		/// <summary>
		/// Clears every selection, query and report field before any event can read it. The query
		/// fields are filled last, in CALLAZA_m_SettingFormSelects.
		/// </summary>
		public CALLAZA_FS( CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject):base(callaza_a_clsAddOn,callaza_a_sFormName,callaza_a_ParentObject)
		{
			callaza_i_sFormName="CALLAZA_FS";
			callaza_i_sErrMsg=string.Empty;
		
			callaza_i_sSelectUrovneUctov="";
			callaza_i_sSelectVsetkyUcty="";

			callaza_i_sSelectNastavenia="";
			callaza_i_sSelectVsetkyUctyRamcova = "";
			callaza_i_sSelectUrovneUctovRamcova = "";
			callaza_i_sSelectPopisy = "";

			callaza_i_sSelectOPRC = "";
			callaza_i_sSelectOPRJ = "";
			callaza_i_sSelectOBPL = "";
			callaza_i_sSelectNazvyVybranychPobociek = "";

			callaza_i_sUrovenUctovMax="";
			callaza_i_sUroven=string.Empty;
			
			// Three slots hold the account selection split into chunks under 3000 characters; see
			// CALLAZA_m_VyberUctov.
			callaza_i_aVybraneUcty=new string[3];
			callaza_i_sUcetOd = "";
			callaza_i_sUcetDo = "";
			// Chart "1" is the default; the order of the queries in the SQL source file is fixed
			// by the indexes read in CALLAZA_m_SettingFormSelects.
			callaza_i_sVyberCislaUctov = "1";
			callaza_i_sZnakStlpecX="x";
			callaza_i_sTypVystupu = "";
			
			callaza_i_sUctovaOsnova = "";
			callaza_i_sUctovaOsnovaUcty = "";
			
			callaza_i_sNameRpt = "";
			callaza_i_sLocation = "";
			// Replaced by a fresh table on every print, so the value set here is only a
			// placeholder.
			callaza_i_htParams = new Hashtable();

			// _htFParamsFZPOB is the exchange table for the CALLAZA_FZPOB form. _htPob holds the
			// chosen branches, and only its keys are used, as branch codes.
			_htFParamsFZPOB = new Hashtable();
			_htPob = new Hashtable();

			// Keeps the last accepted value of each date field so VALIDATE can roll back an
			// invalid entry.
			callaza_i_htValueOld = new Hashtable();
			//
			callaza_i_clsAddOn=callaza_a_clsAddOn;
			// Must run after callaza_i_clsAddOn is assigned, because CALLAZA_p_Bussiness reads
			// through that field.
			CALLAZA_m_SettingFormSelects();
			//
			callaza_i_sUctovaOsnova = "1";
		}

		/// <summary>
		/// Maps query indexes to fields. 0 feeds the form's data supply. 1 and 2 load accounts and
		/// levels for chart "1", and 3 and 4 do the same for chart "2". 5 reads report
		/// descriptions, 6 and 7 fill the CSTR and CPRJ combos, 8 lists branches for the picker,
		/// and 9 resolves the chosen branch names.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
			callaza_i_sSelectVsetkyUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectUrovneUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectVsetkyUctyRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectUrovneUctovRamcova = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);

			callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectOPRJ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
			callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
			callaza_i_sSelectNazvyVybranychPobociek = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
		}
		#endregion Constructors, Destructor . . .

		#region INTERFACE . . .
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return(this.callaza_i_clsAddOn); }
		}
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return(this.callaza_i_clsAddOn.CALLAZA_p_Bussiness); }
		}
		/// <summary>
		/// A value of "Y" selects the Polozkova DataSet schema and report name in
		/// CALLAZA_m_GenerujCryslatR.
		/// </summary>
		public string CALLAZA_p_Polozkova
		{
			get { return(this.CALLAZA_p_Items["CALLAZA_HPOL"].CALLAZA_p_ValueConverted); }
		}
		/// <summary>
		/// Checkbox read as a bool and copied into the report header row as ZobrazSpolu.
		/// </summary>
		public bool CALLAZA_p_ZobrazitCelkoveSucty
		{
			get { return (this.CALLAZA_p_Items["CALLAZA_HCSHK"].CALLAZA_p_ValueConverted == "Y") ? true : false; }
		}
		/// <summary>
		/// Besides filling the ZobrazMaDatDal header column, a true value adds the "_MD" suffix to
		/// the report name, but only for the "_E" output type.
		/// </summary>
		public bool CALLAZA_p_ZobrazMaDatDal
		{
			get { return (this.CALLAZA_p_Items["CALLAZA_HMDD"].CALLAZA_p_ValueConverted == "Y") ? true : false; }
		}
		/// <summary>
		/// Normalised so that any value other than "Y", including empty, reaches the report as "N".
		/// </summary>
		public string CALLAZA_p_IgnorovanieUprav
		{
			get { return (this.CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted) == "Y" ? "Y" : "N"; }
		}
		public string CALLAZA_p_NazovCudziJazyk
		{
			get { return (this.CALLAZA_p_Items["CALLAZA_HNCJ"].CALLAZA_p_ValueConverted == "Y") ? "Y" : "N"; }
		}
		public string CALLAZA_p_VyberCislaUctov
		{
			set { callaza_i_sVyberCislaUctov = value; }
			get { return (callaza_i_sVyberCislaUctov); }
		}
		/// <summary>
		/// Holds two keys, "DATA" for the branch selection table and "SELECT" for the branch list
		/// query, both filled by m_GetFZPOB.
		/// </summary>
		public Hashtable CALLAZA_p_FParamsFZPOB 
		{  
			get { return _htFParamsFZPOB; }
		}
		/// <summary>
		/// Write-only flag. The next FORM_ACTIVATE consumes it and resets it to false.
		/// </summary>
		public bool CALLAZA_p_ActiveFZPOB 
		{  
			set { _bActiveFZPOB = value; }
		}
		#endregion INTERFACE . . .

		#region SBO_Form
		#region Event's declarations
		#region SBO_Form
		/// <summary>
		/// Loads the form's own items and defaults before the base class handles the load.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			//
			// base
			base.CALLAZA_m_FormLoadEvent();
		}
		#endregion SBO_Form
		#region COMBO_SELECT - BeforeActionFALSE
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch(pVal.ItemUID)
			{
				// Changing either the month or the year resets EDF and EDT to the first and last
				// day of that month.
				case "CALLAZA_CM":
				case "CALLAZA_CY":
					CALLAZA_m_SetObdobie();
					break;
				// The chosen level is remembered and the matrix is rebuilt with accounts up to
				// that level. Passing false means a status bar message is shown and LoadingEnd is
				// called.
				case "CALLAZA_CUR":
					callaza_i_sUroven = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
					CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUroven, false);
					break;
				// Runs only on a real change. An empty CSTR value re-enables HZSTR. Any other
				// value forces HZSTR to "N" and locks it, so @p_PoStrediskach is "N" whenever a
				// specific CSTR value is chosen.
				case "CALLAZA_CSTR":
				{  
					if (pVal.ItemChanged)
					{  
						if (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value == "")
						{  
							this.CALLAZA_m_SwitchItemEnable("CALLAZA_HZSTR", true);
						}
						else
						{  
							this.CALLAZA_p_Items["CALLAZA_HZSTR"].CALLAZA_p_Value = "N";
							this.CALLAZA_m_SwitchItemEnable("CALLAZA_HZSTR", false);
						}
					}
					break;
				}
			}
			//
			// base
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion COMBO_SELECT - BeforeActionFALSE
		#region ITEM_PRESSED - BeforeActionFALSE
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{ 
			switch (pVal.ItemUID)
			{ 
				case "CALLAZA_BPRNT":
				   CALLAZA_m_GenerujCryslatR();
				   break;
				// Passing false moves focus to the month combo and loads the accounts if the shown
				// chart is stale.
				case "CALLAZA_HUCT":
					CALLAZA_m_HandleHUCT(false);
					break;
				// Opens CALLAZA_FVU as a child form and hands it the last account range stored by
				// CALLAZA_m_OznacenieUctov.
				case "CALLAZA_BHL":
					this.callaza_i_clsFVU = (CALLAZA_FVU)this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU", this, true);
					this.callaza_i_clsFVU.CALLAZA_p_UcetOd = this.callaza_i_sUcetOd;
					this.callaza_i_clsFVU.CALLAZA_p_UcetDo = this.callaza_i_sUcetDo;
					break;
				// The three option buttons set a suffix appended to the report file name: none,
				// "_S" or "_E".
				case "CALLAZA_OORNV":
					callaza_i_sTypVystupu = "";
					break;
				case "CALLAZA_OORNS":
					callaza_i_sTypVystupu = "_S";
					break;
				case "CALLAZA_OORE":
					callaza_i_sTypVystupu = "_E";
					break;
				// The chart choice is always stored. Levels and accounts reload at once only while
				// the matrix is visible; otherwise CALLAZA_m_HandleHUCT reloads them later,
				// because callaza_i_sUctovaOsnovaUcty no longer matches.
				case "CALLAZA_OUOU":
					callaza_i_sUctovaOsnova = "1";
					if (this.CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
					{
						CALLAZA_m_NaplUrovneUctov();
						CALLAZA_m_NacitajUcty();
					}
					break;
				case "CALLAZA_OUOR":
					callaza_i_sUctovaOsnova = "2";                    
					if(this.CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
					{
						CALLAZA_m_NaplUrovneUctov();
						CALLAZA_m_NacitajUcty();
					}
					break;
				case "CALLAZA_BPob":
					m_GetFZPOB();
					break;
				// Checking the box opens the branch picker. Unchecking it empties _htPob, although
				// @p_Pobocky is still decided by the checkbox value at print time.
				case "CALLAZA_HPob":
					if (this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
					{  
						m_GetFZPOB();
					}
					else
					{  
						_htPob.Clear();
					}
					break;
		    }
			//
			// base
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion ITEM_PRESSED - BeforeActionFALSE
		#region VALIDATE - BeforeActionFALSE
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
            {
				case "CALLAZA_EDT":
				case "CALLAZA_EDF":
					if (pVal.ItemChanged)
					{
						// If the date is invalid, the last accepted value is restored from
						// callaza_i_htValueOld. That table is seeded when the form loads, so the
						// lookup relies on CALLAZA_m_LoadForm having run.
						if (!CALLAZA_p_Bussiness.m_VerifySqlDateTime(this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted,out callaza_i_sErrMsg))
						{
							if (callaza_i_sErrMsg != "")
							{
								this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							}
							this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_htValueOld[pVal.ItemUID].ToString();
						}
						else
						{
							// Once a valid date is typed by hand, the month and year combos are
							// disabled. They can then no longer fire CALLAZA_m_SetObdobie and
							// overwrite the typed range.
							this.CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_SboItem.Enabled = false;
							this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_SboItem.Enabled = false;
				
							// Only accepted values reach callaza_i_htValueOld, so a rollback
							// always returns to the last valid date.
							callaza_i_htValueOld[pVal.ItemUID]=this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted;
						}
					}
					break;
			}
			//
			// base
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion VALIDATE - BeforeActionFALSE
		#region CLICK - BeforeActionTRUE
		/// <summary>
		/// Fills the CSTR and CPRJ combos from the database on their first click only. Each flag
		/// keeps the query from running again for this form instance.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_CSTR":
						// Once CSTR is loaded, break leaves the switch and the block below is
						// skipped. The block is the first-load path.
						if (callaza_i_bCSTRLoad) break;
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
							this.CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
							// The previously added empty "no filter" entry is the first choice in
							// the list.
							this.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC, false);
							callaza_i_bCSTRLoad = true;
						}
						break;
					case "CALLAZA_CPRJ":
						if (!callaza_i_bCPRJLoad)
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
							this.CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);
							this.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRJ, false);
							callaza_i_bCPRJLoad = true;
						}
						break;
				}
			}
			catch(Exception clsException)
			{
				throw clsException;
			}
			finally
			{
				// Runs for every click handled here, whether or not a list was loaded.
				this.CALLAZA_m_LoadingEnd();
			}
			//
			// base
			base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}
		#endregion CLICK - BeforeActionTRUE
		#region CLICK - BeforeActionFALSE
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "CALLAZA_MUCT")
			{  
				// Row 0 is the column header, so only data rows toggle a single account.
				if (pVal.ColUID == "Col1" && pVal.Row > 0)
				{  
					// Clearing the header marker means the next header click applies "" to every
					// account, that is, it unmarks all of them after a manual change.
					callaza_i_sZnakStlpecX = "";
					// An unmarked row is marked together with all its descendants. A marked row is
					// unmarked together with its descendants and every ancestor, so no ancestor
					// keeps a mark while part of its subtree is unmarked.
					if (callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) != "x")
					{
						CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "x");
					}
					else
					{
						CALLAZA_m_ZnaceniePodradenychUctov(pVal.Row, "");
						CALLAZA_m_OdznacenieNadradenychUctov(pVal.Row, "");
					}
				}
				else if (pVal.ColUID == "Col1" && pVal.Row == 0)
				{  
					CALLAZA_m_OznacenieVsetkychUctov();
				}
			}
			//
			// base
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion CLICK - BeforeActionFALSE
		#region FORM_ACTIVATE - BeforeActionFALSE
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Set through CALLAZA_p_ActiveFZPOB, so the branch selection is read back only
				// once, on the first activation after that form reports a result.
				if (_bActiveFZPOB)
				{
					_bActiveFZPOB = false;
					// Both controls are reset first, so an empty selection leaves the checkbox
					// unchecked and the text empty.
					this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
					this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
					//  
					Hashtable htTmp = (Hashtable)_htFParamsFZPOB["DATA"];
					if (htTmp.Count > 0)
					{
						ArrayList lsValues = new ArrayList(htTmp.Keys);
						// Keys are sorted before being joined with "|". For example, keys "3" and
						// "1" give "1|3". This is string order, so "10" sorts before "2".
						lsValues.Sort();
						int fGetSet = 0;
						string strValue = "";
						foreach (string strKey in lsValues)
						{
							fGetSet++;
							strValue = strValue + strKey + "|";
						}
						if (strValue != "")
						{  
							strValue = strValue.Substring(0, strValue.Length - 1);
						}
						this.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = strValue;
						this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
					}
				}
			}
			catch
			{
			}
			//
			// base
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion FORM_ACTIVATE - BeforeActionFALSE
		#endregion Event's declarations
		#region Events functions
		#region CALLAZA_m_LoadForm
		private void CALLAZA_m_LoadForm()
		{
			string callaza_a_sMonth = string.Empty;
			string callaza_a_sYear = string.Empty;
			//
			try
			{
				// Turns off all six toolbar icon groups the base method exposes for this form.
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				//
				callaza_i_clsMatrix = this.CALLAZA_p_Matrixes["CALLAZA_MUCT"];
				//
				this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
				this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
				// Default date
				callaza_a_sMonth = DateTime.Today.Month.ToString();
				callaza_a_sYear = DateTime.Today.Year.ToString();
				// Month is zero-padded to two digits to match the combo values and the yyyyMMdd
				// string built in CALLAZA_m_SetObdobie.
				if (callaza_a_sMonth.Length == 1)
				{
					callaza_a_sMonth = "0" + callaza_a_sMonth;
				}
				this.CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value = callaza_a_sYear;
				this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value = callaza_a_sMonth;
				CALLAZA_m_SetObdobie();
				//
				this.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
				this.CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
				//
				CALLAZA_m_HandleHUCT(true);
				//
				if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
				{
					this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
					this.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
				}
				else
				{
					this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
				}
				//
				callaza_i_htValueOld.Add("CALLAZA_EDF", this.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
				callaza_i_htValueOld.Add("CALLAZA_EDT", this.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
			}
			catch(Exception clsException)
			{
				throw clsException;
			}			
		}
		#endregion CALLAZA_m_LoadForm
		#region CALLAZA_m_HandleHUCT
		private void CALLAZA_m_HandleHUCT(bool callaza_a_bLoad)
		{
			try
			{
				if (!callaza_a_bLoad)
				{  
					// Only user toggles move focus to the month combo; the load path leaves focus
					// alone.
					this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CM";
				}
				if (this.CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
				{
					// Reloads only when the chart shown differs from the chart last loaded.
					// Because callaza_i_sUctovaOsnovaUcty starts as "", the first showing always
					// loads.
					if (callaza_i_sUctovaOsnovaUcty != callaza_i_sUctovaOsnova)
					{
						CALLAZA_m_NaplUrovneUctov();
						CALLAZA_m_NacitajUcty();
					}
					callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = true;
					this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboItem.Visible = true;
					this.CALLAZA_p_Items["CALLAZA_BHL"].CALLAZA_p_SboItem.Visible = true;
				}
				else
				{
					callaza_i_clsMatrix.CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboItem.Visible = false;
					this.CALLAZA_p_Items["CALLAZA_BHL"].CALLAZA_p_SboItem.Visible = false;
				}
			}
			catch (Exception exc)
			{
				// The wrapped message is prefixed with the form and method names.
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleHUCT :: " + exc.Message);
			}
		}
		#endregion CALLAZA_m_HandleHUCT
		#region CALLAZA_m_SetObdobie
		/// <summary>
		/// Builds yyyyMMdd strings from the combos. The start date uses day 01; the end date uses
		/// the month's day count. For example, month "02" in a leap year gives a day count of 29
		/// and an end string ending in "0229". int.Parse throws if either combo is empty.
		/// </summary>
		private void CALLAZA_m_SetObdobie()
		{
			try
			{
				string callaza_a_sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(this.CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + "01");
				//
				this.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value = callaza_a_sDate;
				//
				int fDaysInMonth = DateTime.DaysInMonth(int.Parse(this.CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value), int.Parse(this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value));
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				callaza_a_sDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(this.CALLAZA_p_Items["CALLAZA_CY"].CALLAZA_p_Value + this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value + fDaysInMonth.ToString());
				//
				this.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value = callaza_a_sDate;
			}
			catch (Exception clsException)
			{
				throw clsException;
			}
		}
		#endregion CALLAZA_m_SetObdobie
		#region CALLAZA_m_NaplnMatrixMUCT
		/// <summary>
		/// Shows only accounts at or above the chosen level. For example, level "2" keeps rows
		/// whose Levels is 1 or 2. The filtered table must line up with the matrix, with matrix row
		/// j matching Rows[j-1], because the marking methods rely on that.
		/// </summary>
		private void CALLAZA_m_NaplnMatrixMUCT(string callaza_a_sUroven, bool callaza_a_bLoadForm)
		{
			// Parsed outside the try, so a non-numeric level throws without the method-name
			// prefix.
			int fUroven = int.Parse(callaza_a_sUroven);
			//
			try
			{
				if (!callaza_a_bLoadForm)
				{
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				}
				// Works on a copy so the full account table, its S_Row numbers and its marks are
				// never reduced.
				callaza_i_dtUctyMatrixu = callaza_i_dtVsetkyUcty.Copy();
				foreach (DataRow drUcet in callaza_i_dtUctyMatrixu.Select("Levels>" + callaza_a_sUroven))
				{  
					drUcet.Delete();
				}
				// AcceptChanges drops the deleted rows physically, so Rows indexes match matrix
				// rows.
				callaza_i_dtUctyMatrixu.AcceptChanges();

				// The form stays frozen while the matrix is cleared and refilled, and is thawed
				// afterwards.
				this.CALLAZA_p_SboForm.Freeze(true);
				callaza_i_clsMatrix.CALLAZA_m_Clear();
				callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_i_dtUctyMatrixu, false);
				callaza_i_clsMatrix.CALLAZA_m_Update();
				this.CALLAZA_p_SboForm.Freeze(false);
				if (!callaza_a_bLoadForm)
				{
					this.CALLAZA_m_LoadingEnd();
				}
			}
			catch (Exception exc)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NaplnMatrixMUCT :: " + exc.Message);
			}
			finally
			{
				// Clears the status bar on every path, including after an exception.
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}
		#endregion CALLAZA_m_NaplnMatrixMUCT
		#region CALLAZA_m_NaplUrovneUctov
		private void CALLAZA_m_NaplUrovneUctov()
		{
			// Any chart value other than "1" or "2" leaves the previous levels table in place.
			switch (callaza_i_sUctovaOsnova)
			{
				case "1":
					callaza_i_dtUrovneUctov = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctov);
					break;
				case "2":
					callaza_i_dtUrovneUctov = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectUrovneUctovRamcova);
					break;
			}
			//
			while (this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Count > 0)
			{
				this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Remove(0, BoSearchKey.psk_Index);
			}
			//
			if (callaza_i_dtUrovneUctov.Rows.Count > 0)
			{
				string fValue;
				foreach (DataRow drRow in callaza_i_dtUrovneUctov.Rows)
				{
					fValue = drRow[0].ToString();
					this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Add(fValue, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_02"));
				}
				// Selects the first level returned. CALLAZA_m_NacitajUcty also uses that level for
				// the initial matrix.
				this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_SboComboBox.ValidValues.Item(0).Value;
				// The last row's Levels is treated as the maximum, so it is the highest level only
				// if the query returns levels in ascending order. If no rows come back, the combo
				// stays empty and the old maximum is kept.
				callaza_i_sUrovenUctovMax = callaza_i_dtUrovneUctov.Rows[callaza_i_dtUrovneUctov.Rows.Count - 1]["Levels"].ToString();
			}
		}
		#endregion CALLAZA_m_NaplUrovneUctov
		#region CALLAZA_m_NacitajUcty
		private void CALLAZA_m_NacitajUcty()
		{
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				//
				callaza_i_sVyberCislaUctov = CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov;
				// Records which chart the loaded accounts belong to, for the staleness check in
				// CALLAZA_m_HandleHUCT.
				callaza_i_sUctovaOsnovaUcty = callaza_i_sUctovaOsnova;
				//
				switch (callaza_i_sUctovaOsnova)
				{
					case "1":
						callaza_i_dtVsetkyUcty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUcty);
						break;
					case "2":
						callaza_i_dtVsetkyUcty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectVsetkyUctyRamcova);
						break;
				}
				// Numbers the rows 1 to n in query order. The marking methods read this number
				// back from matrix column Col0 and subtract 1 to index callaza_i_dtVsetkyUcty.
				for (int i = 0; i < callaza_i_dtVsetkyUcty.Rows.Count; i++)
				{
					callaza_i_dtVsetkyUcty.Rows[i]["S_Row"] = i + 1;
				}
				// Uses the first row of the levels table, so CALLAZA_m_NaplUrovneUctov must have
				// filled it; with no level rows this throws. Passing true suppresses the nested
				// status message and LoadingEnd.
				CALLAZA_m_NaplnMatrixMUCT(callaza_i_dtUrovneUctov.Rows[0]["Levels"].ToString(), true);
			}
			catch (Exception exc)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_NacitajUcty :: " + exc.Message);
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}
		#endregion CALLAZA_m_NacitajUcty
		#region CALLAZA_m_ZnaceniePodradenychUctov
		/// <summary>
		/// Marks an account and all its descendants, generation by generation, through FatherNum.
		/// For example, clicking account A with child B and grandchild C first collects {B};
		/// marking B collects {C}; marking C collects nothing, and the loop ends.
		/// </summary>
		private void CALLAZA_m_ZnaceniePodradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
		{
			string fCode = string.Empty;
			DataTable dtUcty = callaza_i_dtVsetkyUcty.Clone();
			DataTable dtUctyTmp = callaza_i_dtVsetkyUcty.Clone();
			DataRow drr;
			//
			int iRow = int.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;
			//
			callaza_i_dtVsetkyUcty.Rows[iRow]["S_Mark"] = callaza_a_sZnak;
			callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", callaza_a_iRowMatrix, callaza_a_sZnak);
			//
			fCode = callaza_i_dtVsetkyUcty.Rows[iRow]["AcctCode_Account"].ToString();
			//
			dtUcty.Rows.Clear();
			// Children are copied into the clone column by column, so each row keeps its S_Row and
			// still points back into the full table.
			foreach (DataRow dr in callaza_i_dtVsetkyUcty.Select("FatherNum='" + fCode + "'"))
			{
				drr = dtUcty.NewRow();
				foreach (DataColumn dc in dtUcty.Columns)
				{
					drr[dc.ColumnName] = dr[dc.ColumnName];
				}
				dtUcty.Rows.Add(drr);
			}
			//
			while (dtUcty.Rows.Count > 0)
			{
				dtUctyTmp.Rows.Clear();
				foreach (DataRow dr in dtUcty.Rows)
				{
					fCode = dr["AcctCode_Account"].ToString();
					callaza_i_dtVsetkyUcty.Rows[int.Parse(dr["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;
					// Only matrix rows below the clicked row are scanned, because children follow
					// their parent in the list; descendants hidden by the current level are still
					// marked in callaza_i_dtVsetkyUcty via S_Row.
					for (int j = callaza_a_iRowMatrix + 1; j <= callaza_i_dtUctyMatrixu.Rows.Count; j++)
					{
						if (callaza_i_dtUctyMatrixu.Rows[j - 1]["AcctCode_Account"].ToString() == fCode)
						{
							callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", j, callaza_a_sZnak);
						}
					}
					foreach (DataRow drTmp in callaza_i_dtVsetkyUcty.Select("FatherNum='" + fCode + "'"))
					{
						drr = dtUctyTmp.NewRow();
						foreach (DataColumn dc in dtUctyTmp.Columns)
						{
							drr[dc.ColumnName] = drTmp[dc.ColumnName];
						}
						dtUctyTmp.Rows.Add(drr);
					}
				}
				dtUcty.Rows.Clear();
				// Takes a copy rather than a reference, because dtUctyTmp is cleared at the start
				// of the next pass.
				dtUcty = dtUctyTmp.Copy();
			}
		}
		#endregion CALLAZA_m_ZnaceniePodradenychUctov
		#region CALLAZA_m_OdznacenieNadradenychUctov
		/// <summary>
		/// Walks up the FatherNum chain from the clicked account and applies the marker to every
		/// ancestor. The walk stops when no account has the parent code, which is the top of the
		/// chain.
		/// </summary>
		private void CALLAZA_m_OdznacenieNadradenychUctov(int callaza_a_iRowMatrix, string callaza_a_sZnak)
		{
			string fCode = string.Empty;
			DataRow drUcet = null;
			DataRow drUctyTmp = null;
			//
			int iRow = int.Parse(callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col0", callaza_a_iRowMatrix)) - 1;
			//
			fCode = callaza_i_dtVsetkyUcty.Rows[iRow]["FatherNum"].ToString();
			// If several rows matched, the last one wins. No match leaves drUcet null, and nothing
			// is unmarked.
			foreach (DataRow dr in callaza_i_dtVsetkyUcty.Select("AcctCode_Account='" + fCode + "'"))
			{
				drUcet = dr;
			}
			//
			while (drUcet != null)
			{
				drUctyTmp = null;
				callaza_i_dtVsetkyUcty.Rows[int.Parse(drUcet["S_Row"].ToString()) - 1]["S_Mark"] = callaza_a_sZnak;
				// Only matrix rows above the clicked row are scanned, since an ancestor is
				// expected to appear before its descendants.
				for (int j = callaza_a_iRowMatrix - 1; j >= 1; j--)
				{
					if (callaza_i_dtUctyMatrixu.Rows[j - 1]["AcctCode_Account"].ToString() == fCode)
					{
						callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", j, callaza_a_sZnak);
					}
				}
				//
				fCode = callaza_i_dtVsetkyUcty.Rows[int.Parse(drUcet["S_Row"].ToString()) - 1]["FatherNum"].ToString();
				foreach (DataRow dr in callaza_i_dtVsetkyUcty.Select("AcctCode_Account='" + fCode + "'"))
				{
					drUctyTmp = dr;
				}
				drUcet = drUctyTmp;
			}
		}
		#endregion CALLAZA_m_OdznacenieNadradenychUctov
		#region CALLAZA_m_OznacenieVsetkychUctov
		/// <summary>
		/// The header click applies the stored marker to every account, hidden ones included, and
		/// then flips the marker. Starting from "x", the first click marks all rows and the next
		/// one unmarks all.
		/// </summary>
		private void CALLAZA_m_OznacenieVsetkychUctov()
		{
			try
			{
				this.CALLAZA_p_SboForm.Freeze(true);
				string sCALLAZA_S_Mark = callaza_i_sZnakStlpecX;
				callaza_i_sZnakStlpecX = (callaza_i_sZnakStlpecX == "") ? "x" : "";

				foreach (DataRow drRow in callaza_i_dtVsetkyUcty.Rows)
				{
					drRow["S_Mark"] = sCALLAZA_S_Mark;
				}
				for (int i = 1; i <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); i++)
				{
					callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", i, sCALLAZA_S_Mark);
				}
				callaza_i_clsMatrix.CALLAZA_m_Update();
				this.CALLAZA_p_SboForm.Freeze(false);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion CALLAZA_m_OznacenieVsetkychUctov
		#region CALLAZA_m_VyberUctov
		/// <summary>
		/// Joins marked account codes into N-prefixed quoted items separated by commas, for example
		/// N'100',N'200' when the quote character is "'". The result is split across three slots,
		/// each kept under 3000 characters. Returns false and sets callaza_i_sErrMsg when a fourth
		/// slot would be needed. No marks leaves all slots empty and returns true.
		/// </summary>
		private bool CALLAZA_m_VyberUctov(string callaza_a_sZnaky)
		{
			bool callaza_a_bState = false;
			string fStrUctyVsetky = string.Empty;
			string fStrUcty = string.Empty;
			int fCyklus = 0;
			//
			this.callaza_i_sErrMsg = string.Empty;
			for (int i = 0; i < callaza_i_aVybraneUcty.Length; i++)
			{
				callaza_i_aVybraneUcty[i] = string.Empty;
			}
			foreach (DataRow drRow in this.callaza_i_dtVsetkyUcty.Select("S_Mark='x'"))
			{
				// fStrUctyVsetky acts as the separator: "" before the first item of a slot and ","
				// afterwards.
				fStrUcty = fStrUctyVsetky + "N" + callaza_a_sZnaky + drRow["AcctCode_Account"].ToString() + callaza_a_sZnaky;
				//
				if (callaza_i_aVybraneUcty[fCyklus].Length + fStrUcty.Length < 3000)
				{
					callaza_i_aVybraneUcty[fCyklus] = callaza_i_aVybraneUcty[fCyklus] + fStrUcty;
				}
				else
				{
					fCyklus++;
					if (fCyklus.Equals(callaza_i_aVybraneUcty.Length))
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VyberUctov_01");
						break;
					}
					fStrUctyVsetky = string.Empty;
					// The first item of a new slot is rebuilt without a leading comma.
					fStrUcty = fStrUctyVsetky + "N" + callaza_a_sZnaky + drRow["AcctCode_Account"].ToString() + callaza_a_sZnaky;
					callaza_i_aVybraneUcty[fCyklus] = callaza_i_aVybraneUcty[fCyklus] + fStrUcty;
				}
				fStrUctyVsetky = ",";
			}
			//
			if (fCyklus < callaza_i_aVybraneUcty.Length)
			{
				callaza_a_bState = true;
			}
			return callaza_a_bState;
		}
		#endregion CALLAZA_m_VyberUctov
		#region CALLAZA_m_GenerujCryslatR
		/// <summary>
		/// Validates the account selection, builds the report parameters and header rows, then
		/// starts the viewer thread. When the selection does not fit, the error message box is
		/// shown instead.
		/// </summary>
		private void CALLAZA_m_GenerujCryslatR()
		{
			bool callaza_a_bOK = true;
			//
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
				//
				for (int i = 0; i < callaza_i_aVybraneUcty.Length; i++)
				{
					callaza_i_aVybraneUcty[i] = string.Empty;
				}
				if (this.CALLAZA_p_Items["CALLAZA_HUCT"].CALLAZA_p_Value == "Y")
				{
					callaza_a_bOK = CALLAZA_m_VyberUctov("'");
				}
				if (callaza_a_bOK)
				{
					// Parametre
					Hashtable htTmp = new Hashtable();
					htTmp.Add("Schema@", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
					htTmp.Add("@CurrentSchema", this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
					htTmp.Add("@DateFrom", this.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_ValueConverted);
					htTmp.Add("@DateTo", this.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_ValueConverted);
					htTmp.Add("@NulRiadok", this.CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value);
					htTmp.Add("@Stredisko", this.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value);
					htTmp.Add("@Projekt", this.CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value);
					htTmp.Add("@SkupinyUctov1", callaza_i_aVybraneUcty[0]);
					htTmp.Add("@SkupinyUctov2", callaza_i_aVybraneUcty[1]);
					htTmp.Add("@SkupinyUctov3", callaza_i_aVybraneUcty[2]);
					htTmp.Add("@IgnorovanieUprav", CALLAZA_p_IgnorovanieUprav);
					htTmp.Add("@NazovCudziJazyk", CALLAZA_p_NazovCudziJazyk);
					htTmp.Add("@SyntetickeUcty", callaza_i_sUctovaOsnova);
					htTmp.Add("@p_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
					htTmp.Add("@Identifikator", string.Empty);
					if (this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
					{
						// Branch codes are joined with commas, in the enumeration order of _htPob.
						htTmp.Add("@p_Pobocky", this.m_SetValueFZPOB(_htPob));
					}
					else
					{
						htTmp.Add("@p_Pobocky", string.Empty);
					}
					htTmp.Add("@p_PoStrediskach", this.CALLAZA_p_Items["CALLAZA_HZSTR"].CALLAZA_p_Value);
					//
					DataRow drRow = null;
					// The DataSet schema file is chosen by the Polozkova flag and read from the
					// add-on's schema directory.
					callaza_i_dsObratovaPredvaha = this.CALLAZA_p_Bussiness.CALLAZA_m_CreateDataSetFromXSDSchema(this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + ((this.CALLAZA_p_Polozkova == "Y") ? "CALLAZA_ObratovaPredvahaPolozkova" : "CALLAZA_ObratovaPredvaha") + this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
					string callaza_a_sPrintingHeader = string.Empty;
					string callaza_a_sAddress = string.Empty;
					string callaza_a_sTotalsAccuracy = string.Empty;
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PrintingHeader", ref callaza_a_sPrintingHeader);
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("Address", ref callaza_a_sAddress);
					this.CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref callaza_a_sTotalsAccuracy);
					//
					drRow = callaza_i_dsObratovaPredvaha.Tables["Suvaha"].NewRow();
					drRow["UctoJedn"] = callaza_a_sPrintingHeader;
					// Carriage returns in the stored address become ", ", keeping it on one line.
					drRow["Sidlo"] = callaza_a_sAddress.Replace("\r", ", ");
					drRow["DateYearFrom"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.CALLAZA_p_Items["CALLAZA_EDF"].CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
					drRow["DateYearTo"] = this.CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(this.CALLAZA_p_Items["CALLAZA_EDT"].CALLAZA_p_Value, "/", CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboCompany);
					// The result is value + " - " + description. When the description equals the
					// localized _01 text, the separator is left out, so an empty value yields just
					// that text.
					drRow["Stredisko"] = this.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value + (this.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_ComboDescription.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01")) ? "" : " - ") + this.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_ComboDescription;
					drRow["Projekt"] = this.CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value + (this.CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_ComboDescription.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01")) ? "" : " - ") + this.CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_ComboDescription;
					// Uses the _01 text when no accounts were selected, since slot 0 is then
					// empty, and the _02 text otherwise.
					drRow["Ucty"] = (callaza_i_aVybraneUcty[0].Equals(string.Empty) ? CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01") : CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_02"));
					// Uses the _03 text only when both combo values equal the _01 text, and _04
					// otherwise.
					drRow["Popis1"] = (this.CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01")) && this.CALLAZA_p_Items["CALLAZA_CPRJ"].CALLAZA_p_Value.Equals(CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_01")) ? CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_03") : CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_TlacObratovaPredvaha", "CALLAZA_m_TlacObratovaPredvaha_04"));
					// Throws if the stored TotalsAccuracy is not an integer.
					drRow["SumDec"] = int.Parse(callaza_a_sTotalsAccuracy);
					drRow["ZobrazSpolu"] = CALLAZA_p_ZobrazitCelkoveSucty;
					drRow["ZobrazMaDatDal"] = CALLAZA_p_ZobrazMaDatDal;
					drRow["User"] = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOUSR(this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.UserName);
					//
					if (this.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
					{
						// The comma-joined branch codes replace the query placeholder. Names come
						// back joined with ", ". If the query returns no rows, Pobocka is left
						// unset.
						string callaza_a_sTmpSelect = callaza_i_sSelectNazvyVybranychPobociek.Replace("callaza_parameter", this.m_SetValueFZPOB(_htPob));
						DataTable dtTmp = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sTmpSelect);
						if (dtTmp.Rows.Count > 0)
						{
							string callaza_a_sValue = "";
							foreach (DataRow dr in dtTmp.Rows)
							{
								callaza_a_sValue = callaza_a_sValue + (callaza_a_sValue != "" ? ", " : "") + dr["BPLName"].ToString();
							}
							drRow["Pobocka"] = callaza_a_sValue;
						}
					}
					else
					{
						drRow["Pobocka"] = "";
					}
					//
					callaza_i_dsObratovaPredvaha.Tables["Suvaha"].Rows.Add(drRow);

					// Single quotes in the language code are doubled before it is placed into the
					// SQL text.
					string callaza_a_sTmpSelect2 = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng.Replace("'", "''"));
					DataTable dtPopisy = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sTmpSelect2);

					if (dtPopisy.Rows.Count > 0)
					{
						drRow = callaza_i_dsObratovaPredvaha.Tables["Popisy"].NewRow();
						// Each Popisy column is filled from the row whose U_CALLAZA_ITM equals the
						// column name; if several rows match, the last one wins. A "|" in the
						// stored text becomes a line break.
						foreach (DataColumn drColumn in callaza_i_dsObratovaPredvaha.Tables["Popisy"].Columns)
						{
							foreach (DataRow dr in dtPopisy.Select("U_CALLAZA_ITM='" + drColumn.ColumnName + "'"))
							{
								drRow[drColumn.ColumnName] = dr["U_CALLAZA_OBS"].ToString().Replace("|", "\r\n");
							}
						}
						callaza_i_dsObratovaPredvaha.Tables["Popisy"].Rows.Add(drRow);
						// Attaches the single descriptions row to the single header row through
						// the relation defined in the schema.
						callaza_i_dsObratovaPredvaha.Tables["Popisy"].Rows[0].SetParentRow(callaza_i_dsObratovaPredvaha.Tables["Suvaha"].Rows[0]);
					}
					//
					this.callaza_i_sNameRpt = ((this.CALLAZA_p_Polozkova == "Y") ? "CALLAZA_ObratovaPredvahaPolozkova" : "CALLAZA_ObratovaPredvaha") + callaza_i_sTypVystupu + (CALLAZA_p_ZobrazMaDatDal && callaza_i_sTypVystupu == "_E" ? "_MD" : "");
					this.callaza_i_sLocation = "ObratovaPredvaha";
					// ThreadStart takes no arguments, so the worker thread reads the report name,
					// location, parameters and DataSet from these fields.
					this.callaza_i_htParams = htTmp;
					//					
					Thread fWorkingThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
					// STA is required because the report viewer uses Windows Forms. The thread is
					// started without being joined.
					fWorkingThread.SetApartmentState(ApartmentState.STA);
					fWorkingThread.Start();
				}
				else
				{
					this.CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception exc)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GenerujCryslatR :: " + exc.Message);
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}
		#endregion CALLAZA_m_GenerujCryslatR
		#region CALLAZA_m_ThreadTlac
		/// <summary>
		/// Runs on the worker thread. Errors are shown in a message box instead of being thrown,
		/// since an unhandled exception on this thread would end the process.
		/// </summary>
		private void CALLAZA_m_ThreadTlac()
		{
			try
			{
				CALLAZA_ReportView clsReportView = new CALLAZA_ReportView(this.CALLAZA_p_AddOn);
				//
				clsReportView.CALLAZA_m_ShowReport(this.callaza_i_sNameRpt, this.callaza_i_sLocation, this.callaza_i_htParams, this.callaza_i_dsObratovaPredvaha, true, false);
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + ex.Message, 1, "", "", "");
			}
		}
		#endregion CALLAZA_m_ThreadTlac
		#region m_GetFZPOB
		/// <summary>
		/// Prepares the exchange table and opens the branch picker with this form as caller.
		/// </summary>
		private void m_GetFZPOB()
		{
			try
			{
				// The two keys are created once. Later calls only overwrite their values.
				if (_htFParamsFZPOB.Count == 0)
				{
					_htFParamsFZPOB.Add("DATA", "");
					_htFParamsFZPOB.Add("SELECT", "");
				}
				// DATA refers to the _htPob instance itself, not a copy.
				_htFParamsFZPOB["DATA"] = _htPob;
				// Single quotes in the user name are doubled before it replaces the query
				// placeholder.
				_htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", CALLAZA_p_SboCompany.UserName.Replace("'", "''"));
				// Cleared before the picker opens, so a leftover flag cannot make FORM_ACTIVATE
				// read the selection too early.
				_bActiveFZPOB = false;
				CALLAZA_p_CallerForm = this;
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
            }
			catch (Exception exc)
			{
				CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
			}
		}
		#endregion m_GetFZPOB
		#region m_SetValueFZPOB
		/// <summary>
		/// Joins the table's keys with commas in Hashtable enumeration order, which is unsorted,
		/// unlike the "|" list in EPob. An empty table gives "". For example, keys 1 and 3 give
		/// "1,3" or "3,1".
		/// </summary>
		private string m_SetValueFZPOB(Hashtable a_htTmp)
		{
			string fValue = "";
			try
			{
				if (a_htTmp.Count > 0)
				{
					string sKey;
					foreach (DictionaryEntry aiObject in a_htTmp)
					{
						sKey = aiObject.Key.ToString();
						sKey = sKey + ",";
						fValue = fValue + sKey;
					}
					if (fValue != "")
					{
						fValue = fValue.Substring(0, fValue.Length - 1);
					}
				}
			}
			catch (Exception exc)
			{
				CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
			}
			return fValue;
		}
		#endregion m_SetValueFZPOB
		#endregion Events functions
		#endregion SBO_Form
		
		#region CALLAZA_FVU functions
		/// <summary>
		/// Stores the range, then shows the highest level so that no row is filtered out and S_Row
		/// equals the matrix row. It then marks every postable account whose S_Code lies in the
		/// range. The comparison is on strings, so "9" falls after "10". If either code is empty,
		/// only the range is stored.
		/// </summary>
		public void CALLAZA_m_OznacenieUctov(string callaza_a_sUcetOd,string callaza_a_sUcetDo,string callaza_a_sZnak)
		{
			try
			{
				callaza_i_sZnakStlpecX="";

				callaza_i_sUcetOd=callaza_a_sUcetOd;
				callaza_i_sUcetDo=callaza_a_sUcetDo;
                //
                if (callaza_a_sUcetOd != "" && callaza_a_sUcetDo != "")
                {
                    this.CALLAZA_p_Items["CALLAZA_CUR"].CALLAZA_p_Value = callaza_i_sUrovenUctovMax;
                    CALLAZA_m_NaplnMatrixMUCT(callaza_i_sUrovenUctovMax, false);
                    int fRow = 1;
                    foreach (DataRow dr in this.callaza_i_dtVsetkyUcty.Select("S_Code >= '" + callaza_a_sUcetOd + "' AND S_Code <= '" + callaza_a_sUcetDo + "' AND Postable='Y'"))
                    {
                        fRow = int.Parse(dr["S_Row"].ToString());
                        dr["S_Mark"] = callaza_a_sZnak;
                        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("Col1", fRow, callaza_a_sZnak);
                    }

                    // Selects and then deselects the last marked row, or row 1 when nothing
                    // matched.
                    callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(fRow, true, false);
                    callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(fRow, false, false);
                }
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		#endregion CALLAZA_FVU functions

		#region Declarations . . .
		protected CALLAZA_AddOn callaza_i_clsAddOn;
		//
		protected string callaza_i_sErrMsg;

		protected Matrix callaza_i_clsMatrix;
		//
		protected DataTable callaza_i_dtVsetkyUcty;
		/// <summary>
		/// The level-filtered copy shown in the matrix. Matrix row j is Rows[j-1].
		/// </summary>
		protected DataTable callaza_i_dtUctyMatrixu;
		protected DataTable callaza_i_dtUrovneUctov;
		/// <summary>
		/// Rebuilt on every print and read by the viewer thread.
		/// </summary>
		protected DataSet callaza_i_dsObratovaPredvaha;
		/// <summary>
		/// Lazy-load flags for the CSTR and CPRJ combos, set after their first click.
		/// </summary>
		protected bool callaza_i_bCSTRLoad;
		protected bool callaza_i_bCPRJLoad;
		//
		protected string callaza_i_sSelectNastavenia;
		protected string callaza_i_sSelectUrovneUctov;
		protected string callaza_i_sSelectVsetkyUcty;
		protected string callaza_i_sSelectVsetkyUctyRamcova;
		protected string callaza_i_sSelectUrovneUctovRamcova;
		protected string callaza_i_sSelectPopisy;

		protected string callaza_i_sSelectOPRC;
		protected string callaza_i_sSelectOPRJ;
		protected string callaza_i_sSelectOBPL;
		protected string callaza_i_sSelectNazvyVybranychPobociek;
		//
		protected string callaza_i_sUrovenUctovMax;
		//
		protected string callaza_i_sUroven;
		//
		protected string[] callaza_i_aVybraneUcty;
		protected string callaza_i_sUcetOd; // SAP Code
		protected string callaza_i_sUcetDo; // SAP Code
		protected string callaza_i_sVyberCislaUctov;
		/// <summary>
		/// Marker the next header click applies to all accounts, "x" or "". Any single-row click
		/// resets it to "".
		/// </summary>
		protected string callaza_i_sZnakStlpecX;
        protected string callaza_i_sTypVystupu;

		/// <summary>
		/// The chart the user selected ("1" or "2"). The next field holds the chart whose accounts
		/// are currently loaded.
		/// </summary>
		protected string callaza_i_sUctovaOsnova;
		protected string callaza_i_sUctovaOsnovaUcty;

		/// <summary>
		/// The report name, location and parameters are set just before the viewer thread starts,
		/// and the thread reads them.
		/// </summary>
		protected string callaza_i_sNameRpt;
		protected string callaza_i_sLocation;
		protected Hashtable callaza_i_htParams;

		protected CALLAZA_FVU callaza_i_clsFVU;

		protected Hashtable _htFParamsFZPOB;
		protected Hashtable _htPob;

		/// <summary>
		/// True means a branch selection is waiting to be read on the next FORM_ACTIVATE.
		/// </summary>
		protected bool _bActiveFZPOB = false;

		/// <summary>
		/// Keyed by date item UID, and filled in CALLAZA_m_LoadForm.
		/// </summary>
		protected Hashtable callaza_i_htValueOld;
		#endregion Declarations . . .
	}
}
