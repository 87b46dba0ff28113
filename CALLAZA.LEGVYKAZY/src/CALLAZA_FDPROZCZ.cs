/*
 * Drives a report-generation form. It gathers a period, a template, rounding, currency and branch
 * options from the form's items, calls a stored procedure with an ordered parameter list, and
 * keeps the returned table in callaza_i_dtResultSUV for the result form opened afterwards. Event
 * overrides route item presses, combo selections and validations to handlers that update private
 * fields, and CALLAZA_m_Generuj reads those fields at run time. Generation and the file dialog can
 * run on separate STA threads, and callaza_i_bThread blocks closing the form while the dialog
 * thread runs. Branch selection is exchanged with a picker form through _htFParamsFZPOB and read
 * back when this form is activated again.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Holds form state between events. Each handler writes one part of it and generation reads it
	/// all at once, so these fields must be current before CALLAZA_BPRNT is pressed.
	/// </summary>
	public class CALLAZA_FDPROZCZ : CALLAZA_Form
	{
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// True only while CALLAZA_m_ThreadSetFile runs; the close handler refuses to close the
		/// form meanwhile.
		/// </summary>
		private bool callaza_i_bThread;
		/// <summary>
		/// Shared by the SQL client call, which writes it through an out parameter, and by the file
		/// dialog thread, which stores a message template in it.
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// Result of the last generation; it is null or left from an earlier run when the latest
		/// stored-procedure call reports an error.
		/// </summary>
		private DataTable callaza_i_dtResultSUV;
		private bool callaza_i_bZaokruhlovanie;
		private bool callaza_i_bSystemovaMena;
		private string callaza_i_sTemplate = "";
		/// <summary>
		/// Start and end of the period as year, month and day strings, built by
		/// CALLAZA_m_SetObdobie or taken from the edit fields after manual entry.
		/// </summary>
		private string callaza_i_sDatumOd = "";
		private string callaza_i_sDatumDo = "";
		/// <summary>
		/// Selected value of the CALLAZA_CUPO combo. Values "2" to "4" are restricted by
		/// CALLAZA_m_NastavCUPO, and "3" and "4" ask for a file.
		/// </summary>
		private string callaza_i_sUdajePO = "";
		private string callaza_i_sInputDir = "";
		private string callaza_i_sFile = "";
		private bool callaza_i_bAktualizaciaPovolena;
		/// <summary>
		/// Starts true while system currency starts false; CALLAZA_m_HandleHSMaHSFM keeps the two
		/// flags opposite, and loading sets CALLAZA_HFM to "Y" to match.
		/// </summary>
		private bool callaza_i_bFiremnaMena = true;
		/// <summary>
		/// Each is non-empty while the matching option is removed from the CALLAZA_CUPO combo, and
		/// holds that option's description so it can be added back.
		/// </summary>
		private string callaza_i_sPopisCUPO2 = "";
		private string callaza_i_sPopisCUPO3 = "";
		private string callaza_i_sPopisCUPO4 = "";
		/// <summary>
		/// Name of the result form found for the template; CALLAZA_BO reopens it.
		/// </summary>
		private string callaza_i_sForm = "";
		/// <summary>
		/// Cleared by CALLAZA_m_GetValues when the procedure reports an error or throws; callers
		/// check it before showing results.
		/// </summary>
		private bool callaza_i_bReturn = true;
		/// <summary>
		/// 1, 2 or 3, set by the CALLAZA_OUCT, CALLAZA_ODOK and CALLAZA_ODPH options and passed to
		/// the procedure.
		/// </summary>
		private int callaza_i_iTypOdDo;
		private bool callaza_i_bGenerovatVPozadi;
		private bool callaza_i_bSQLClient;
		/// <summary>
		/// Parameters for the branch picker: "DATA" holds the same Hashtable instance as _htPob,
		/// and "SELECT" holds the query text.
		/// </summary>
		private Hashtable _htFParamsFZPOB = new Hashtable();
		/// <summary>
		/// Set from outside through CALLAZA_p_ActiveFZPOB; the next activation of this form reads
		/// the picker result once and resets it.
		/// </summary>
		private bool _bActiveFZPOB;
		/// <summary>
		/// Selected branches as keys; only the keys are read when building parameters.
		/// </summary>
		private Hashtable _htPob = new Hashtable();
		private string callaza_i_sSablonaOld = "";
		/// <summary>
		/// SQL texts loaded once in the constructor. The formular and branch queries contain
		/// placeholders that are replaced before use.
		/// </summary>
		private string callaza_i_sSelectNastavenia = "";
		private string callaza_i_sSelectFormular = "";
		private string callaza_i_sSelectNastavenia2 = "";
		private string callaza_i_sSelectPrednastavenia = "";
		private string callaza_i_sSelectOBPL = "";

		/// <summary>
		/// Loads the SQL texts at once, so they are ready before the load event runs
		/// CALLAZA_m_LoadForm.
		/// </summary>
		public CALLAZA_FDPROZCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			this.callaza_i_clsAddOn = callaza_a_clsAddOn;
			this.CALLAZA_m_SettingFormSelects();
		}

		private void CALLAZA_m_SettingFormSelects()
		{
			this.callaza_i_sSelectNastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0);
			this.callaza_i_sSelectFormular = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
			this.callaza_i_sSelectNastavenia2 = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
			this.callaza_i_sSelectPrednastavenia = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
			this.callaza_i_sSelectOBPL = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
		}

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return this.callaza_i_clsAddOn;
			}
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}

		public DataTable CALLAZA_p_ResultSUV
		{
			get
			{
				return this.callaza_i_dtResultSUV;
			}
		}

		public string CALLAZA_p_Template
		{
			get
			{
				return this.callaza_i_sTemplate;
			}
		}

		public bool CALLAZA_p_Zaokruhlovanie
		{
			get
			{
				return this.callaza_i_bZaokruhlovanie;
			}
		}

		public string CALLAZA_p_UdajePO
		{
			get
			{
				return this.callaza_i_sUdajePO;
			}
		}

		public string CALLAZA_p_File
		{
			get
			{
				return this.callaza_i_sFile;
			}
		}

		public bool CALLAZA_p_SystemovaMena
		{
			get
			{
				return this.callaza_i_bSystemovaMena;
			}
		}

		public bool CALLAZA_p_FiremnaMena
		{
			get
			{
				return this.callaza_i_bFiremnaMena;
			}
		}

		public bool CALLAZA_p_AktualizaciaPovolena
		{
			get
			{
				return this.callaza_i_bAktualizaciaPovolena;
			}
			set
			{
				// Setting the permission re-runs the combo rules through
				// CALLAZA_m_NastavCUPO("1"), so options are added back or removed immediately.
				this.callaza_i_bAktualizaciaPovolena = value;
				this.CALLAZA_m_NastavCUPO("1");
			}
		}

		public string CALLAZA_p_AktualizaciaSumacnyRiadkov
		{
			get
			{
				// Read straight from the CALLAZA_HSUMR item on each call, not cached.
				return base.CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value;
			}
		}

		public int CALLAZA_p_iTypOdDo
		{
			get
			{
				return this.callaza_i_iTypOdDo;
			}
		}

		public Hashtable CALLAZA_p_FParamsFZPOB
		{
			get
			{
				return this._htFParamsFZPOB;
			}
		}

		public bool CALLAZA_p_ActiveFZPOB
		{
			// Write-only. Setting it to true makes the next FORM_ACTIVATE copy the picker
			// selection into CALLAZA_EPob.
			set
			{
				this._bActiveFZPOB = value;
			}
		}

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Form setup runs before the base load handler.
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			string iItemUid = pVal.ItemUID;
			// Keeps the template value as it was before the change; it is cleared again once the
			// change has been handled.
			if (iItemUid != null && iItemUid == "CALLAZA_CSAB")
			{
				this.callaza_i_sSablonaOld = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			string iItemUid;
			iItemUid = pVal.ItemUID;
			switch (iItemUid)
			{
				case "CALLAZA_CSAB":
					// Only a real change re-applies the template, and a failed
					// CALLAZA_m_HandleCSAB cancels the event.
					if (pVal.ItemChanged)
					{
						if (!this.CALLAZA_m_HandleCSAB())
						{
							BubbleEvent = false;
						}
						this.callaza_i_sSablonaOld = "";
					}
					break;
				case "CALLAZA_CUPO":
					this.CALLAZA_m_HandleCUPO(pVal);
					break;
				case "CALLAZA_CMOO":
				case "CALLAZA_CROO":
				case "CALLAZA_CMOD":
				case "CALLAZA_CROD":
					// Any of the four month and year combos rebuilds both period dates.
					this.CALLAZA_m_SetObdobie();
					break;
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			string iItemUid;
			iItemUid = pVal.ItemUID;
			switch (iItemUid)
			{
				case "CALLAZA_BPRNT":
					this.CALLAZA_m_GenerujZostavu();
					break;
				case "CALLAZA_BO":
					this.CALLAZA_m_OpenForm();
					break;
				case "CALLAZA_HZAO":
					this.CALLAZA_m_HandleHZAO(pVal.ItemUID);
					break;
				case "CALLAZA_BF":
					this.CALLAZA_m_SetFile();
					break;
				case "CALLAZA_HSM":
					this.CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
					break;
				case "CALLAZA_BPASS":
					this.CALLAZA_m_AktivujHeslo();
					break;
				// The three period-type options overwrite the same field, so the last one pressed
				// wins.
				case "CALLAZA_OUCT":
					this.callaza_i_iTypOdDo = 1;
					break;
				case "CALLAZA_ODOK":
					this.callaza_i_iTypOdDo = 2;
					break;
				case "CALLAZA_ODPH":
					this.callaza_i_iTypOdDo = 3;
					break;
				case "CALLAZA_BPob":
					this.m_GetFZPOB();
					break;
				// Checking the box opens the branch picker. Unchecking drops all chosen branches,
				// and generation then sends an empty branch string because the box is not "Y".
				case "CALLAZA_HPob":
					if (base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
					{
						this.m_GetFZPOB();
					}
					else
					{
						this._htPob.Clear();
					}
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged)
			{
				string iItemUid;
				iItemUid = pVal.ItemUID;
				switch (iItemUid)
				{
					case "CALLAZA_EFPO":
						// Keeps a file path typed by hand in the same field that the file dialog
						// fills.
						this.callaza_i_sFile = base.CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
						break;
					case "CALLAZA_EOOD":
					case "CALLAZA_EODD":
						// Typing a date by hand disables the month and year combos. From then on,
						// the dates come from the edit fields and not from CALLAZA_m_SetObdobie.
						if (pVal.ItemChanged)
						{
							base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_SboItem.Enabled = false;
							base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_SboItem.Enabled = false;
							base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_SboItem.Enabled = false;
							base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_SboItem.Enabled = false;
							this.callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted;
							this.callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted;
						}
						break;
				}
			}
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				// Closing is vetoed while the file dialog thread still runs, and the base close
				// handler is skipped in that case.
				if (this.callaza_i_bThread)
				{
					BubbleEvent = false;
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

		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// The picker result is consumed once: the flag is reset first, so later
				// activations leave the fields alone.
				if (this._bActiveFZPOB)
				{
					this._bActiveFZPOB = false;
					// Both items are cleared first and stay cleared when the picker returned no
					// keys.
					base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
					base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";
					Hashtable iHTData = (Hashtable)this._htFParamsFZPOB["DATA"];
					if (iHTData.Count > 0)
					{
						// Keys are sorted before joining with "|", so the shown text does not
						// depend on Hashtable order; keys "B" and "A" give "A|B" after the
						// trailing separator is cut off.
						ArrayList iHTTmp = new ArrayList(iHTData.Keys);
						iHTTmp.Sort();
						int iCount = 0;
						string iFPobPUs = "";
						foreach (string iValue in iHTTmp)
						{
							iCount++;
							iFPobPUs = iFPobPUs + iValue + "|";
						}
						if (iFPobPUs != "")
						{
							iFPobPUs = iFPobPUs.Substring(0, iFPobPUs.Length - 1);
						}
						base.CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = iFPobPUs;
						base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
					}
				}
			}
			catch
			{
			}
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		private void CALLAZA_m_LoadForm()
		{
			CALLAZA_DataSupply iC_Select = null;
			try
			{
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				// Loads the settings row into the form items before any item value is read below.
				base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia);
				base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
				this.callaza_i_sInputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
				base.CALLAZA_p_SboForm.Mode = SAPbouiCOM.BoFormMode.fm_UPDATE_MODE;
				// Company currency and rounding start on, and CALLAZA_m_HandleHZAO then syncs the
				// rounding flag from the item.
				base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
				base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
				this.CALLAZA_m_HandleHZAO("CALLAZA_HZAO");
				// Permission is still false here, so this removes options "2" to "4" from
				// CALLAZA_CUPO and saves their descriptions. Setting
				// CALLAZA_p_AktualizaciaPovolena later adds them back under its rules.
				this.CALLAZA_m_NastavCUPO("1");
				iC_Select = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectNastavenia2);
				// A saved template is applied only when the query returns exactly one row. If
				// applying it fails, the combo is cleared, and errors from selecting it are
				// ignored.
				if (iC_Select.CALLAZA_p_Rows.Count == 1)
				{
					string iSablona = iC_Select.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;
					if (iSablona != "")
					{
						try
						{
							base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox.Select(iSablona, SAPbouiCOM.BoSearchKey.psk_Index);
							if (!this.CALLAZA_m_HandleCSAB())
							{
								base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
							}
						}
						catch
						{
						}
					}
				}
				// Presets: each column name of the single row is taken as an item UID and its
				// value is copied into that item, so every column must match an item on the form.
				iC_Select = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(this.callaza_i_sSelectPrednastavenia);
				if (iC_Select.CALLAZA_p_Rows.Count == 1)
				{
					foreach (CALLAZA_Column iCol in iC_Select.CALLAZA_p_Columns)
					{
						base.CALLAZA_p_Items[iCol.CALLAZA_p_Name].CALLAZA_p_ValueConverted = iCol.CALLAZA_p_Value;
					}
				}
				// Selects the CALLAZA_OUCT option, which the press handler maps to period type 1.
				base.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();
				// The branch check box and button are shown only when branches are enabled.
				if (this.CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
				{
					base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
					base.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
				}
				else
				{
					base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
					base.CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
				}
				// Dates are built last, after the presets may have set the month and year combos.
				this.CALLAZA_m_SetObdobie();
			}
			catch (Exception ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
			}
			finally
			{
				if (iC_Select != null)
				{
					iC_Select.Dispose();
				}
			}
		}

		/// <summary>
		/// Builds an ordered parameter list for a procedure named "sp_" + prefix + add-on code +
		/// "_" + CAST + "_CZ". The order is: from, to, template, callaza_a_sUdajePO,
		/// callaza_a_sZaukruhleneNa, then the currency flags for "ROZ", then period type,
		/// callaza_a_sPredchObdobieRok, callaza_a_sIgnorovanieUprav and the branch string. On a
		/// reported error it returns null with callaza_i_bReturn false.
		/// </summary>
		private DataTable CALLAZA_m_GetValues(string callaza_a_sDatumOdRRRMMDD, string callaza_a_sDatumDoRRRMMDD, string callaza_a_sUdajePO, string callaza_a_sZaukruhleneNa, string callaza_a_sTemplate, int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok, string callaza_a_sIgnorovanieUprav, string callaza_a_CAST)
		{
			DataTable iDT_Result = null;
			// Reset on each call, so an earlier failure does not block the next result.
			this.callaza_i_bReturn = true;
			try
			{
				ArrayList iParamList = new ArrayList();
				iParamList.Add(callaza_a_sDatumOdRRRMMDD);
				iParamList.Add(callaza_a_sDatumDoRRRMMDD);
				iParamList.Add(callaza_a_sTemplate);
				iParamList.Add(callaza_a_sUdajePO);
				iParamList.Add(callaza_a_sZaukruhleneNa);
				// The company and system currency flags go in as "1" or "0" only for part "ROZ",
				// which shifts every later parameter by two positions.
				if (callaza_a_CAST == "ROZ")
				{
					if (this.callaza_i_bFiremnaMena)
					{
						iParamList.Add("1");
					}
					else
					{
						iParamList.Add("0");
					}
					if (this.callaza_i_bSystemovaMena)
					{
						iParamList.Add("1");
					}
					else
					{
						iParamList.Add("0");
					}
				}
				iParamList.Add(callaza_a_iTypOdDo);
				iParamList.Add(callaza_a_sPredchObdobieRok);
				iParamList.Add(callaza_a_sIgnorovanieUprav);
				// With branches on, the keys of _htPob go in as one comma-separated string; with
				// branches off, an empty string is sent.
				if (base.CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
				{
					iParamList.Add(this.m_SetValueFZPOB(this._htPob));
				}
				else
				{
					iParamList.Add("");
				}
				// The module setting chooses between the DI API stored-procedure call and a direct
				// SQL client call. Both paths report failure through callaza_i_bReturn.
				this.callaza_i_bSQLClient = (this.CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1");
				if (!this.callaza_i_bSQLClient)
				{
					// A reported error is shown in a message box, and iDT_Result stays null.
					CALLAZA_ResultSP iResult = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_CAST + "_CZ", iParamList, false);
					if (!iResult.CALLAZA_p_IsError)
					{
						iDT_Result = iResult.CALLAZA_p_ResultTable;
					}
					else
					{
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(iResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
						this.callaza_i_bReturn = false;
					}
				}
				else
				{
					iDT_Result = this.CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_CAST + "_CZ", iParamList, out this.callaza_i_sErrMsg, false);
					// The SQL client path signals failure only through a non-empty error message.
					if (this.callaza_i_sErrMsg != "")
					{
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
						this.callaza_i_bReturn = false;
					}
				}
			}
			catch (Exception ex)
			{
				this.callaza_i_bReturn = false;
				// Exceptions are rethrown with the form and method name prefixed to the message.
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValues :: " + ex.Message);
			}
			return iDT_Result;
		}

		/// <summary>
		/// Runs only when the mandatory items are filled. It looks up the result form for the
		/// current template and needs exactly one row; otherwise it shows a message. With
		/// CALLAZA_HG set to "Y", generation runs on a thread and the user opens the results later
		/// with CALLAZA_BO. Otherwise generation runs here and the result form opens at once on
		/// success.
		/// </summary>
		private void CALLAZA_m_GenerujZostavu()
		{
			string iSelect = string.Empty;
			try
			{
				string iMsgTest = "";
				if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out iMsgTest))
				{
					// Single quotes in the template are doubled before the value goes into the
					// query text.
					iSelect = this.callaza_i_sSelectFormular.Replace("callaza_parameter1", (this.callaza_i_sTemplate ?? "").Replace("'", "''"));
					CALLAZA_DataSupply iC_Select = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(iSelect);
					// Cleared first, so a failed lookup leaves no earlier form name behind.
					this.callaza_i_sForm = "";
					if (iC_Select.CALLAZA_p_Rows.Count == 1)
					{
						this.callaza_i_sForm = iC_Select.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
						base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Success);
						this.callaza_i_bGenerovatVPozadi = (base.CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y");
						if (this.callaza_i_bGenerovatVPozadi)
						{
							this.CALLAZA_m_Generuj0();
						}
						else
						{
							// In the foreground path CALLAZA_BO stays disabled, since
							// CALLAZA_m_Generuj enables it only for background runs and the result
							// form opens directly here.
							base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
							this.CALLAZA_m_Generuj();
							if (this.callaza_i_bReturn)
							{
								this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(this.callaza_i_sForm, this);
							}
						}
					}
					else
					{
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1, "", "", "");
					}
				}
				else
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(iMsgTest, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + ex.Message);
			}
			finally
			{
				// The status bar is cleared whatever the outcome.
				base.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_OpenForm()
		{
			try
			{
				// Opens the result form named in callaza_i_sForm, which CALLAZA_m_GenerujZostavu
				// sets.
				this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm(this.callaza_i_sForm, this);
			}
			catch (Exception ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + ex.Message);
			}
		}

		private void CALLAZA_m_Generuj0()
		{
			try
			{
				// STA thread running CALLAZA_m_Generuj. The call returns at once, and
				// CALLAZA_m_Generuj re-enables the buttons itself.
				System.Threading.Thread iWatek = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_Generuj));
				iWatek.SetApartmentState(System.Threading.ApartmentState.STA);
				iWatek.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_Generuj0 :: " + ex.Message);
			}
		}

		private void CALLAZA_m_Generuj()
		{
			// The mode is read once at entry, because the finally block resets the field to false
			// for the next run.
			bool iGenerovatVPozadi = this.callaza_i_bGenerovatVPozadi;
			try
			{
				if (iGenerovatVPozadi)
				{
					// Both buttons are locked during a background run, which keeps CALLAZA_BPRNT
					// from starting a second run until finally enables it again.
					base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
					base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
				}
				// Reads the rounding, CALLAZA_HBPOR and CALLAZA_HIU items at this moment and
				// always requests part "ROZ", so both currency flags are included.
				this.callaza_i_dtResultSUV = this.CALLAZA_m_GetValues(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, this.callaza_i_sUdajePO, base.CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, this.callaza_i_sTemplate, this.callaza_i_iTypOdDo, base.CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, base.CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted, "ROZ");
				if (iGenerovatVPozadi && this.callaza_i_bReturn)
				{
					base.CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
					base.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_Generuj_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
				}
			}
			catch (Exception ex)
			{
				// On the background path, an error whose text contains "Invalid Form" hands the
				// form to CALLAZA_m_FormNull instead of showing a message; every other error is
				// shown.
				if (ex.Message.IndexOf("Invalid Form") >= 0 && iGenerovatVPozadi)
				{
					this.CALLAZA_p_Bussiness.CALLAZA_m_FormNull(base.CALLAZA_p_SboForm);
				}
				else
				{
					base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_Generuj: " + ex.Message, 1, "", "", "");
				}
			}
			finally
			{
				this.callaza_i_bGenerovatVPozadi = false;
				base.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
				// The generate button is re-enabled on success, on failure and after an exception.
				base.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
			}
		}

		/// <summary>
		/// Copies the chosen template and resets CALLAZA_CUPO to "1", keeping callaza_i_sUdajePO in
		/// step. It returns false only when one of these steps throws.
		/// </summary>
		private bool CALLAZA_m_HandleCSAB()
		{
			bool iResult = true;
			try
			{
				this.callaza_i_sTemplate = base.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
				base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
				this.callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
			}
			catch (Exception ex)
			{
				iResult = false;
				base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB: " + ex.Message, 1, "", "", "");
			}
			return iResult;
		}

		private void CALLAZA_m_SetObdobie()
		{
			this.callaza_i_sDatumOd = "";
			this.callaza_i_sDatumDo = "";
			try
			{
				// DaysInMonth takes the year from CALLAZA_CROD and the month from CALLAZA_CMOD.
				// Month "04" gives 30, so the end date is the CROD year followed by "04" and "30",
				// while the start is always day "01" of the CROO/CMOO month. A non-numeric combo
				// value throws and leaves both dates empty.
				int iDaysInMonth = DateTime.DaysInMonth(int.Parse(base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), int.Parse(base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));
				this.callaza_i_sDatumOd = base.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
				this.callaza_i_sDatumDo = base.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + base.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + iDaysInMonth.ToString();
				// Writing the edit fields keeps them in step with the combos.
				base.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted = this.callaza_i_sDatumOd;
				base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted = this.callaza_i_sDatumDo;
			}
			catch (Exception ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + ex.Message);
			}
		}

		/// <summary>
		/// Any value other than "Y" turns rounding off.
		/// </summary>
		private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
		{
			if (base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
			{
				this.callaza_i_bZaokruhlovanie = true;
			}
			else
			{
				this.callaza_i_bZaokruhlovanie = false;
			}
		}

		private void CALLAZA_m_HandleCUPO(SAPbouiCOM.ItemEvent pVal)
		{
			string ComboValue = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
			// Values "3" and "4" need an input file, so the file dialog opens; any other value
			// clears the file.
			if (ComboValue == "3" || ComboValue == "4")
			{
				this.CALLAZA_m_SetFile();
			}
			else
			{
				this.callaza_i_sFile = "";
			}
			// Stores the combo value right after the dialog thread is started; that thread fills
			// callaza_i_sFile later.
			this.callaza_i_sUdajePO = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
		}

		private void CALLAZA_m_SetFile()
		{
			try
			{
				// File dialogs need an STA thread. The dialog runs off the UI event thread, and
				// the result is written back through CALLAZA_m_SetItemValue.
				System.Threading.Thread iWatek = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSetFile));
				iWatek.SetApartmentState(System.Threading.ApartmentState.STA);
				iWatek.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + ex.Message);
			}
		}

		/// <summary>
		/// Runs on the STA thread from CALLAZA_m_SetFile. With no output directory configured, the
		/// dialog starts in the reports directory; with an existing one, it starts there. With a
		/// missing directory, a message names the path through %par1% and the file stays unchanged.
		/// In all three cases the file value is then written to CALLAZA_EFPO.
		/// </summary>
		private void CALLAZA_m_ThreadSetFile()
		{
			string iPath = string.Empty;
			try
			{
				// The flag blocks closing the form until finally clears it, even after an
				// exception.
				this.callaza_i_bThread = true;
				iPath = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				if (iPath.Equals(string.Empty))
				{
					this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(iPath))
				{
					this.callaza_i_sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(iPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", iPath), 1, "", "", "");
				}
				this.CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EFPO", this.callaza_i_sFile);
			}
			catch (Exception ex)
			{
				base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				this.callaza_i_bThread = false;
			}
		}

		/// <summary>
		/// Only CALLAZA_HSM changes the flags. System currency "Y" turns company currency off and
		/// sets CALLAZA_HFM to "N", and any other value does the reverse. The combo rules run for
		/// every item UID passed in.
		/// </summary>
		private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
		{
			if (callaza_a_sItemUID == "CALLAZA_HSM")
			{
				if (base.CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value == "Y")
				{
					this.callaza_i_bSystemovaMena = true;
					this.callaza_i_bFiremnaMena = false;
					base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
				}
				else
				{
					this.callaza_i_bSystemovaMena = false;
					this.callaza_i_bFiremnaMena = true;
					base.CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
				}
			}
			this.CALLAZA_m_NastavCUPO("2");
		}

		private void CALLAZA_m_AktivujHeslo()
		{
			this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
		}

		/// <summary>
		/// Event "1" reacts to a change in update permission, and event "2" to a change of
		/// currency. Any other value does nothing. Removed combo options keep their descriptions in
		/// callaza_i_sPopisCUPO* so they can be added back. A non-empty description means the
		/// option is currently absent from the combo.
		/// </summary>
		private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
		{
			if (!(callaza_a_sUdalost == "1"))
			{
				if (!(callaza_a_sUdalost == "2"))
				{
					return;
				}
				// System currency forces option "1" when "3" or "4" was selected, then removes "3"
				// and "4" unless their descriptions show they are already gone.
				if (this.callaza_i_bSystemovaMena)
				{
					if (this.callaza_i_sUdajePO == "3" || this.callaza_i_sUdajePO == "4")
					{
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
						this.callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
					}
					if (this.callaza_i_sPopisCUPO3 == "")
					{
						this.callaza_i_sPopisCUPO3 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", SAPbouiCOM.BoSearchKey.psk_ByValue);
					}
					if (this.callaza_i_sPopisCUPO4 == "")
					{
						this.callaza_i_sPopisCUPO4 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", SAPbouiCOM.BoSearchKey.psk_ByValue);
					}
				}
				// Options "3" and "4" come back only for company currency with update permission.
				if (this.callaza_i_bFiremnaMena && !this.callaza_i_bSystemovaMena && this.callaza_i_bAktualizaciaPovolena)
				{
					if (this.callaza_i_sPopisCUPO3 != "")
					{
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", this.callaza_i_sPopisCUPO3);
						this.callaza_i_sPopisCUPO3 = "";
					}
					if (this.callaza_i_sPopisCUPO4 != "")
					{
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", this.callaza_i_sPopisCUPO4);
						this.callaza_i_sPopisCUPO4 = "";
						return;
					}
				}
			}
			else
			{
				// Without permission, options "2" to "4" may not stay selected. Each is removed
				// from the combo only once, the first time its description is saved.
				if (!this.callaza_i_bAktualizaciaPovolena && (this.callaza_i_sUdajePO == "2" || this.callaza_i_sUdajePO == "3" || this.callaza_i_sUdajePO == "4"))
				{
					base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
					this.callaza_i_sUdajePO = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
				}
				if (!this.callaza_i_bAktualizaciaPovolena && this.callaza_i_sPopisCUPO2 == "")
				{
					this.callaza_i_sPopisCUPO2 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
					base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2", SAPbouiCOM.BoSearchKey.psk_ByValue);
				}
				if (!this.callaza_i_bAktualizaciaPovolena)
				{
					if (this.callaza_i_sPopisCUPO3 == "")
					{
						this.callaza_i_sPopisCUPO3 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", SAPbouiCOM.BoSearchKey.psk_ByValue);
					}
					if (this.callaza_i_sPopisCUPO4 == "")
					{
						this.callaza_i_sPopisCUPO4 = base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", SAPbouiCOM.BoSearchKey.psk_ByValue);
					}
				}
				// With permission, "2" always comes back, while "3" and "4" come back only with
				// company currency and no system currency.
				if (this.callaza_i_bAktualizaciaPovolena)
				{
					if (this.callaza_i_sPopisCUPO2 != "")
					{
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", this.callaza_i_sPopisCUPO2);
						this.callaza_i_sPopisCUPO2 = "";
					}
					if (this.callaza_i_sPopisCUPO3 != "" && this.callaza_i_bFiremnaMena && !this.callaza_i_bSystemovaMena)
					{
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", this.callaza_i_sPopisCUPO3);
						this.callaza_i_sPopisCUPO3 = "";
					}
					if (this.callaza_i_sPopisCUPO4 != "" && this.callaza_i_bFiremnaMena && !this.callaza_i_bSystemovaMena)
					{
						base.CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", this.callaza_i_sPopisCUPO4);
						this.callaza_i_sPopisCUPO4 = "";
					}
				}
			}
		}

		/// <summary>
		/// Creates the two keys once, then refreshes them on every call. DATA points at _htPob, so
		/// changes made to that table are seen here. SELECT gets the query with the user name,
		/// quotes doubled, in place of callaza_parameter. This form is set as the caller before the
		/// picker opens.
		/// </summary>
		private void m_GetFZPOB()
		{
			try
			{
				if (this._htFParamsFZPOB.Count == 0)
				{
					this._htFParamsFZPOB.Add("DATA", "");
					this._htFParamsFZPOB.Add("SELECT", "");
				}
				this._htFParamsFZPOB["DATA"] = this._htPob;
				this._htFParamsFZPOB["SELECT"] = this.callaza_i_sSelectOBPL.Replace("callaza_parameter", (base.CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));
				this._bActiveFZPOB = false;
				base.CALLAZA_p_CallerForm = this;
				this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
			}
			catch (Exception ex)
			{
				base.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Joins the keys with "," and drops the last comma. Keys "10" and "20" give "10,20" or
		/// "20,10", since Hashtable order is not defined. An empty table gives "".
		/// </summary>
		private string m_SetValueFZPOB(Hashtable a_htTmp)
		{
			string iValue = "";
			try
			{
				if (a_htTmp.Count > 0)
				{
					string iKey;
					foreach (DictionaryEntry iPDE in a_htTmp)
					{
						iKey = iPDE.Key.ToString();
						iKey += ",";
						iValue += iKey;
					}
					if (iValue != "")
					{
						iValue = iValue.Substring(0, iValue.Length - 1);
					}
				}
			}
			catch (Exception ex)
			{
				base.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			return iValue;
		}
	}
}
