/*
 * Maintains the rows of user table CALLAZA_VPVZS that belong to the template chosen in combo
 * CALLAZA_CSAB, and lists them in matrix CALLAZA_MPVZS. Choosing a template stores its code and
 * its U_CALLAZA_PRT prefix, shows or enables items according to the template's Stat value, clears
 * the edit fields and reloads the matrix. Double-clicking a matrix row copies its cells into the
 * edit fields through two Hashtables. The insert, update and delete buttons write those fields
 * back through CALLAZA_p_AdditiveValues and CALLAZA_p_FormDataProcess, then reload the matrix.
 * When the prefix is "6", account rows in CALLAZA_VPNU are rewritten in the same company
 * transaction, from the working DataTable callaza_i_dtSAB6UctyV.
 */
using System;
using System.Collections;
using System.Data;

using SAPbouiCOM;
using SAPbobsCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;
using DataRow = System.Data.DataRow;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Each event override does its own work first and then calls the matching CALLAZA_Form hook,
	/// passing BubbleEvent on to it.
	/// </summary>
	public class CALLAZA_FDVZSE : CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// Template list, loaded once at form load by the same select that fills the CALLAZA_CSAB
		/// combo. CALLAZA_m_HandleCSAB looks up the chosen code in its Kod column to read
		/// U_CALLAZA_PRT, Popis and Stat.
		/// </summary>
		DataTable callaza_i_dtZoznamSablon;
		/// <summary>
		/// Child form from the latest output button press; it is replaced by a new instance on
		/// every press.
		/// </summary>
		CALLAZA_FDVZSE1 callaza_i_clsFDVZSE1;
		/// <summary>
		/// Cached at load from CALLAZA_p_Matrixes["CALLAZA_MPVZS"]; every row read, selection and
		/// refresh in this class goes through it.
		/// </summary>
		CALLAZA.Base.Form.CALLAZA_Matrix callaza_i_clsMatrix;

		/// <summary>
		/// Target table for the rows shown in the matrix; all insert, update and delete calls use
		/// it.
		/// </summary>
		private string callaza_i_sUserTableName = "CALLAZA_VPVZS";
		/// <summary>
		/// Code of the applied template, set only by CALLAZA_m_HandleCSAB. While it is empty, the
		/// output buttons show an error instead of opening a form. Otherwise it replaces
		/// callaza_parameter1 in every select.
		/// </summary>
		private string callaza_i_sTemplateVZS = "";
		/// <summary>
		/// Output code chosen by the last output button: "1" for CALLAZA_BZU, "2" for CALLAZA_BNNU,
		/// "3" for CALLAZA_BNZU and "4" for CALLAZA_BZUR. It is set before CALLAZA_FDVZSE1 is
		/// created and exposed through CALLAZA_p_Vystup.
		/// </summary>
		private string callaza_i_sVystup = "0";
		/// <summary>
		/// Maps matrix column names to edit item UIDs. CALLAZA_m_VyprazdneniePoloziek clears every
		/// value in it, and CALLAZA_m_NacitanieHodnotRiadku looks up each matrix column except Col0
		/// here and calls ToString on the result, so every other column needs a key.
		/// </summary>
		private Hashtable callaza_i_htMapovanie = new Hashtable();
		/// <summary>
		/// Value overrides used when a row is loaded. A key "Col_value" replaces that one cell
		/// value, and a plain column key is the fallback for all other values of that column. For
		/// Col8, a cell "V" gives "2", "N" gives "3" and any other value gives "1"; insert and
		/// update map these back to "V", "N" and "" for U_CALLAZA_TYPU.
		/// </summary>
		private Hashtable callaza_i_htMapovanieValue = new Hashtable();
		//SAP/SAB6
		DataTable callaza_i_dtSAB6Ucty;
		/// <summary>
		/// Working list of account numbers for the row being edited, with the same columns as
		/// callaza_i_dtSAB6Ucty because it is cloned from it. Only U_CALLAZA_UCET is filled. It is
		/// the input for the overlap check and for CALLAZA_m_SAB6ZapisAnalytik.
		/// </summary>
		DataTable callaza_i_dtSAB6UctyV; //pracovna table pri editacii
		/// <summary>
		/// Table that holds the account rows linked to a main row through U_CALLAZA_PSU.
		/// </summary>
		private string callaza_i_sUserTableNameUctyA = "CALLAZA_VPNU";
		/// <summary>
		/// Prefix taken from the template's U_CALLAZA_PRT column; only the value "6" turns on the
		/// account-row handling and its transactions.
		/// </summary>
		private string callaza_i_sPRT = "";
		/// <summary>
		/// Value and UID of the account edit field, stored by CALLAZA_m_SAB6UcetAKontrola just
		/// before CALLAZA_FVU2 is created, and exposed through the two properties below.
		/// </summary>
		private string callaza_i_sSAB6UcetA = "";
		private string callaza_i_sSAB6ItemA = "";
		/// <summary>
		/// Set after a row whose CALLAZA_EDFX value is "CALLAZA" is saved; while it is true,
		/// CALLAZA_m_HandleBAKT does not enable the update button. A double-click row load resets
		/// it.
		/// </summary>
		private bool callaza_i_bAktualizaciaCALLAZA = false;
		/// <summary>
		/// Set when the row number or the label changes (typed, or taken from combo CALLAZA_COR).
		/// It blocks the update button the same way until a row is loaded again.
		/// </summary>
		private bool callaza_i_bAktualizaciaCRorOR = false;

		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Items hidden for CZ templates and shown for all other templates.
		/// </summary>
		private string[] callaza_i_aCZVisibleItems = { "CALLAZA_BPR", "CALLAZA_BAKT", "CALLAZA_BNNU", "CALLAZA_BZM", "CALLAZA_COR" };
		/// <summary>
		/// Output buttons whose visibility depends on the template: CZ templates show all of them
		/// only when the description starts with "QUAMEZO", and other templates show every one
		/// except CALLAZA_BZUR.
		/// </summary>
		private string[] callaza_i_aCZFinPredlVisibleItems = { "CALLAZA_BZU", "CALLAZA_BNZU", "CALLAZA_BZUR" };
		/// <summary>
		/// Template value before a combo change, captured in BeforeActionTRUE.
		/// CALLAZA_m_HandleCSABPermitted puts it back when the new template is refused, and it is
		/// set to "" after every change.
		/// </summary>
		private string callaza_i_sSablonaOld = "";

		#region Selects

		string callaza_i_sSelectZoznamSablon = "";
		string callaza_i_sSelectPredpisyVZS = "";
		string callaza_i_sSelectNastavenaSablona = "";
		string callaza_i_sSelectOznacenie = "";
		string callaza_i_sSelectSAB6Ucty = "";
		string callaza_i_sSelectSAB6UctyTop0 = "";
		string callaza_i_sSelectSAB6UctyOverenie = "";

		/// <summary>
		/// Loads the seven SQL texts by index 1 to 7 from the form's SQL source. They hold
		/// placeholders (callaza_parameter1, callaza_parameterFK, callaza_parameter21,
		/// callaza_parameter22, callaza_parameter3) that are filled by plain string replacement
		/// before each query, so this must run before CALLAZA_m_LoadForm.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectPredpisyVZS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectNastavenaSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectOznacenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectSAB6UctyTop0 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectSAB6UctyOverenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
		}

		#endregion

		/// <summary>
		/// Loads the selects and fills both maps before any form event can use them. A second Add
		/// with the same key would make Hashtable throw.
		/// </summary>
		public CALLAZA_FDVZSE(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			CALLAZA_m_SettingFormSelects();
			// Column-to-item pairs: Col1 holds the row key shown in CALLAZA_EPVZS, which update,
			// delete and the account queries use as the foreign key.
			callaza_i_htMapovanie.Add("Col1", "CALLAZA_EPVZS");
			callaza_i_htMapovanie.Add("Col5", "CALLAZA_EDFX");
			callaza_i_htMapovanie.Add("Col2", "CALLAZA_ECR");
			callaza_i_htMapovanie.Add("Col6", "CALLAZA_EOR");
			callaza_i_htMapovanie.Add("Col7", "CALLAZA_CCAST");
			callaza_i_htMapovanie.Add("Col3", "CALLAZA_CPSR");
			callaza_i_htMapovanie.Add("Col4", "CALLAZA_ECU");
			callaza_i_htMapovanie.Add("Col8", "CALLAZA_OTU");
			// Col8 has no fixed value: "1" is the fallback, and the "Col8_V" and "Col8_N" keys are
			// checked first for the cell values "V" and "N".
			callaza_i_htMapovanieValue.Add("Col8", "1");
			callaza_i_htMapovanieValue.Add("Col8_V", "2");
			callaza_i_htMapovanieValue.Add("Col8_N", "3");
		}

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Comes from the add-on object; it is used here for SQL texts, data tables, cell reads,
		/// key padding and the module permission check.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}

		public String CALLAZA_p_TemplateVZS
		{
			get
			{
				return callaza_i_sTemplateVZS;
			}
		}

		public String CALLAZA_p_TemplateDescription
		{
			get
			{
				// Display text of the chosen combo entry. CALLAZA_m_TestCast,
				// CALLAZA_m_HandleCCAST, CALLAZA_m_HandleCSAB and CALLAZA_m_HandleCSABPermitted
				// compare against it rather than against the stored code.
				return CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription;
			}
		}

		public String CALLAZA_p_Riadok
		{
			get
			{
				// Current row number field; CALLAZA_m_SAB6UcetAKontrola refuses to go on while it
				// is empty.
				return CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value;
			}
		}

		public string CALLAZA_p_Vystup
		{
			get
			{
				return callaza_i_sVystup;
			}
		}

		public string CALLAZA_p_SAB6UcetA
		{
			get
			{
				return callaza_i_sSAB6UcetA;
			}
		}

		public string CALLAZA_p_SAB6ItemA
		{
			get
			{
				return callaza_i_sSAB6ItemA;
			}
		}

		/// <summary>
		/// The same instance that CALLAZA_m_HandleCSAB creates, so changes made through this
		/// property reach the overlap check and the account write.
		/// </summary>
		public DataTable CALLAZA_p_SAB6UctyV
		{
			get
			{
				return callaza_i_dtSAB6UctyV;
			}
		}

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form is set up before the base load handler runs.
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Keeps the template in force before the change, so a refused selection can be undone
			// after the change.
			if (pVal.ItemUID == "CALLAZA_CSAB")
			{
				//opustena sablona
				callaza_i_sSablonaOld = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
			}
			// The form is put back into OK mode and the item is flagged as changed before the base
			// hook sees the event.
			base.CALLAZA_m_ModeOk();
			base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
			base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_CSAB":
					// Runs only when the selection really changed. The permission check may put
					// the old template back, and only a permitted template is applied, the fields
					// emptied and the matrix reloaded without the load-time silence.
					if (pVal.ItemChanged == true)
					{
						//vykonat test opravneneia pre vybrany ciselnik - uzmuj
						if (CALLAZA_m_HandleCSABPermitted() == true)
						{
							CALLAZA_m_HandleCSAB();
							//SAP
							CALLAZA_m_VyprazdneniePoloziek();
							CALLAZA_m_RefreshMatrix(false);
                        }
                        else
                        {
							BubbleEvent = false;
						}
					}
					//pomocna pre riadnu obsluhuzachytenia stiihnutiia klavesy enter v combo
					callaza_i_sSablonaOld = "";
					break;
				case "CALLAZA_COR":
					if (pVal.ItemChanged == true && pVal.ActionSuccess == true)
					{
						// Splits the chosen label into row number and label text, then blocks the
						// update button until a row is loaded again.
						CALLAZA_m_HandleCOR();
						callaza_i_bAktualizaciaCRorOR = true;
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
					}
					break;
				default:
					break;
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_MPVZS":
					//ak je prvy stlpec oznaceny a 3 stlpec pre zostavu LEG je 0, nacita sa vybrany riadok na kontrolu a prepisanie
					if (pVal.Row > 0)
					{
						if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_Matrixes["CALLAZA_MPVZS"].CALLAZA_p_SboMatrix, "Col3", pVal.Row) == "0")
						{
							// Loading a row resets both blocking flags, so later edits of option
							// buttons, part or account can enable the update button. Only rows
							// whose Col3 is "0" are loaded, and Row 0 is excluded.
							CALLAZA_m_NacitanieHodnotRiadku(pVal.Row);
							callaza_i_bAktualizaciaCALLAZA = false;
							callaza_i_bAktualizaciaCRorOR = false;
						}
					}
					break;
				default:
					break;
			}
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BAKT":
					// Form mode is switched to Update before the row is written; CALLAZA_BPR below
					// does the same before inserting.
					base.CALLAZA_m_ModeUpdate();
					CALLAZA_m_UpdateRiadku();
					break;
				case "CALLAZA_BZM":
					CALLAZA_m_VymazRiadku();
					break;
				case "CALLAZA_BPR":
					base.CALLAZA_m_ModeUpdate();
					CALLAZA_m_InsertRiadku();
					break;
				case "CALLAZA_BZU":
					// Output buttons need an applied template. Each stores its own output code,
					// creates CALLAZA_FDVZSE1 with this form as parent, and appends the button
					// caption to the child's title.
					if (callaza_i_sTemplateVZS != "")
					{
						callaza_i_sVystup = "1";
						callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
						callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
					}
					else
						CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"));
					break;
				case "CALLAZA_BNNU":
					if (callaza_i_sTemplateVZS != "")
					{
						callaza_i_sVystup = "2";
						callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
						callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
					}
					else
						CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"));
					break;
				case "CALLAZA_BNZU":
					if (callaza_i_sTemplateVZS != "")
					{
						callaza_i_sVystup = "3";
						callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
						callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
					}
					else
						CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"));
					break;
				case "CALLAZA_BZUR":
					if (callaza_i_sTemplateVZS != "")
					{
						callaza_i_sVystup = "4";
						callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
						callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
					}
					else
						CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"));
					break;
				case "CALLAZA_BCU":
					// The button UID maps to its edit field by prefix, so CALLAZA_BCU reads
					// CALLAZA_ECU.
					if (CALLAZA_m_SAB6UcetAKontrola(pVal.ItemUID.Replace("CALLAZA_B", "CALLAZA_E")) == true)
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU2", this, true);
					break;
				// These option buttons only re-evaluate whether the update button may be enabled.
				case "CALLAZA_OTU":
				case "CALLAZA_OVYN":
				case "CALLAZA_ONAKL":
					CALLAZA_m_HandleBAKT();
					break;
				default:
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_ECR":
				case "CALLAZA_EOR":
					// A changed row number or label blocks the update button. With prefix "6",
					// changing the row number also empties the working account list, since that
					// list was loaded for the previous row number.
					if (pVal.ItemChanged == true && pVal.ActionSuccess == true)
					{
						callaza_i_bAktualizaciaCRorOR = true;
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
						//pre SAP
						if (callaza_i_sPRT == "6" && pVal.ItemUID == "CALLAZA_ECR")
							CALLAZA_p_SAB6UctyV.Clear();
					}
					break;
				case "CALLAZA_CCAST":
				case "CALLAZA_ECU":
					if (pVal.ItemChanged == true && pVal.ActionSuccess == true)
					{
						// A changed part or account value may enable the update button. With
						// prefix "6", changing the account field also empties the working account
						// list.
						CALLAZA_m_HandleBAKT();
						//pre SAP
						if (callaza_i_sPRT == "6" && pVal.ItemUID == "CALLAZA_ECU")
							CALLAZA_p_SAB6UctyV.Clear();
					}
					break;
				default:
					break;
			}
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		//###############################################################################
		//
		//	Metody
		//
		//###############################################################################

		private void CALLAZA_m_LoadForm()
		{
			// All six toolbar icons are switched off for this form.
			base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
			callaza_i_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MPVZS"];
			//sablony
			base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamSablon, true);
			// The same select fills the combo and this table, so every combo code has a row to
			// look up in CALLAZA_m_HandleCSAB.
			callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);

			// The label takes its text from its own item description and stays hidden until a CZ
			// template whose description starts with "QUAMEZO" is chosen.
			CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Description;
			CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;

			// Select 3 gives a preset template. An empty result leaves the combo empty and the
			// matrix unfilled, and a refused preset is blanked again.
			string callaza_lc_sSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectNastavenaSablona);
			if (callaza_lc_sSablona != "")
			{
				CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_lc_sSablona;
				//vykonat test opravneneia pre vybrany ciselnik - uzmuj
				if (CALLAZA_m_HandleCSABPermitted() == false)
				{
					CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
				}
				else
				{
					CALLAZA_m_HandleCSAB();
					// Loading with true keeps the status bar messages off during form load.
					CALLAZA_m_RefreshMatrix(true);
				}
			}
			// The part-column flag starts at "0" on every load.
			CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";
		}

		/// <summary>
		/// Disables the update button and empties every mapped field plus the part flag. Both
		/// account tables stay null until a template with prefix "6" is applied, hence the null
		/// checks. Errors only show a message.
		/// </summary>
		private void CALLAZA_m_VyprazdneniePoloziek()
		{
			try
			{
				base.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
				// Enumerates the Hashtable values, that is the item UIDs, so each mapped edit
				// field is emptied.
				foreach (DictionaryEntry item in callaza_i_htMapovanie)
				{
					CALLAZA_p_Items[item.Value.ToString()].CALLAZA_p_Value = "";
				}
				//riadok pre ine prefixy
				CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
				//priznak stlpca cast
				CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";
				//SAB6
				if (callaza_i_dtSAB6Ucty != null)
					callaza_i_dtSAB6Ucty.Clear();
				if (callaza_i_dtSAB6UctyV != null)
					callaza_i_dtSAB6UctyV.Clear();
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_VyprazdneniePoloziek: " + ex.Message);
			}
		}

		/// <summary>
		/// Reloads the matrix for the applied template. An empty combo shows the CALLAZA_m_TestCSAB
		/// message and leaves the matrix untouched. Status bar texts appear only when the call does
		/// not come from form load. Exceptions go to the caller.
		/// </summary>
		public void CALLAZA_m_RefreshMatrix(bool callaza_a_bLoadForm)
		{
			string callaza_lc_sCommand = "";
			string callaza_lc_sErrMessage = "";
			try
			{
				if (CALLAZA_m_TestCSAB(out callaza_lc_sErrMessage) == true)
				{
					if (callaza_a_bLoadForm == false)
						CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), SAPbouiCOM.BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

					// Only callaza_parameter1 is replaced, with the template code, so the matrix
					// lists that template's rows.
					callaza_lc_sCommand = callaza_i_sSelectPredpisyVZS.Replace("callaza_parameter1", callaza_i_sTemplateVZS);
					//matrix
					CALLAZA_p_SboForm.Freeze(true);
					callaza_i_clsMatrix.CALLAZA_m_Clear();
					callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_lc_sCommand);
					callaza_i_clsMatrix.CALLAZA_m_SelectionModeAuto();
					callaza_i_clsMatrix.CALLAZA_m_Update();
					CALLAZA_p_SboForm.Freeze(false);

					if (callaza_a_bLoadForm == false)
						CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrMessage, 1, "OK", "", "");
				}
			}
			catch (Exception Ex)
			{
				throw Ex;
			}
		}

		/// <summary>
		/// Copies one matrix row into the edit fields, through the value override map first and
		/// then the column map. With prefix "6" it also reloads that row's accounts into the
		/// working list. Nothing happens when no matrix row is selected, and errors end in a
		/// message box.
		/// </summary>
		private void CALLAZA_m_NacitanieHodnotRiadku(int callaza_a_iRow)
		{
			string callaza_lc_sErrMeassage = "CALLAZA_m_NacitanieHodnotRiadku";
			try
			{
				if (callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows().Count > 0)
				{
					// The record for the given row comes back as a DataTable; only its first row
					// is read below.
					DataTable callaza_lc_DataTable = callaza_i_clsMatrix.CALLAZA_m_GetRecord(callaza_a_iRow);
					CALLAZA_p_SboForm.Freeze(true);
					string callaza_lc_sColValue;
					string callaza_lc_sItemUID;
					foreach (DataColumn column in callaza_lc_DataTable.Columns)
					{
						switch (column.ColumnName)
						{
							// Col0 has no edit field and is skipped.
							case "Col0":
								break;
							default:
								callaza_lc_sColValue = callaza_lc_DataTable.Rows[0][column.ColumnName].ToString();
								// Example for Col8 with cell "V": the key "Col8_V" exists, so
								// CALLAZA_OTU gets "2". An empty cell gives "Col8_", which is
								// missing, so the fallback "Col8" gives "1". Other columns have no
								// override and take the cell text as is.
								callaza_lc_sItemUID = callaza_i_htMapovanie[column.ColumnName].ToString();
								//ak sa nachadza hodnota riadku v mapovani pouzije sa
								if (callaza_i_htMapovanieValue.ContainsKey(column.ColumnName + "_" + callaza_lc_sColValue) == true)
									CALLAZA_p_Items[callaza_lc_sItemUID].CALLAZA_p_ValueConverted = callaza_i_htMapovanieValue[column.ColumnName + "_" + callaza_lc_sColValue].ToString();
								// ak sa nachadza hodnota stlpca v mapovani pouzije sa
								else if (callaza_i_htMapovanieValue.ContainsKey(column.ColumnName) == true)
									CALLAZA_p_Items[callaza_lc_sItemUID].CALLAZA_p_ValueConverted = callaza_i_htMapovanieValue[column.ColumnName].ToString();
								else
									CALLAZA_p_Items[callaza_lc_sItemUID].CALLAZA_p_ValueConverted = callaza_lc_sColValue;
								break;
						}
					}
					CALLAZA_p_SboForm.Freeze(false);
					//SAB6
					if (callaza_i_sPRT == "6")
					{
						// The account query takes the row key from CALLAZA_EPVZS, which was just
						// filled, and the row number with single quotes doubled. Here
						// callaza_parameter21 becomes "", whereas the write and delete paths put
						// "--" there.
						string callaza_lc_sFormSelect = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value);
						callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter1", callaza_i_sTemplateVZS);
						callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter21", "");
						callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter22", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value.Replace("'", "''"));
						callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sFormSelect);
						// The working table must already exist, which CALLAZA_m_HandleCSAB ensures
						// for prefix "6". It is emptied before it is refilled.
						callaza_i_dtSAB6UctyV.Clear();
						DataRow callaza_lc_DataRow = null;
						// Only the account number is copied into the working list.
						foreach (DataRow dr in callaza_i_dtSAB6Ucty.Rows)
						{
							callaza_lc_DataRow = callaza_i_dtSAB6UctyV.NewRow();
							callaza_lc_DataRow["U_CALLAZA_UCET"] = dr["U_CALLAZA_UCET"];
							callaza_i_dtSAB6UctyV.Rows.Add(callaza_lc_DataRow);
						}
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + "." + callaza_lc_sErrMeassage + ": " + ex.Message);
			}
		}

		/// <summary>
		/// Removes the selected rows, or marks them. It refuses the whole selection if any row has
		/// Col3 other than "0". Rows with Col5 "CALLAZA" are updated with the "DFD" marker, and all
		/// others are deleted. With prefix "6", each row runs in its own transaction, which also
		/// removes its account rows.
		/// </summary>
		private void CALLAZA_m_VymazRiadku()
		{
			try
			{
				ArrayList callaza_lc_ArrayList = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
				if (callaza_lc_ArrayList.Count > 0)
				{
					DataTable callaza_lc_DataTable = callaza_i_clsMatrix.CALLAZA_m_GetRecords(callaza_lc_ArrayList);

					// DataTable.Select returns every selected row whose Col3 differs from '0'; one
					// such row stops the whole delete.
					if (callaza_lc_DataTable.Select("Col3<>'0'").Length == 0)
					{
						// The marker value is added once before the loop and is used by the marker
						// updates.
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
						string callaza_lc_sSAB6Key = "";
						foreach (DataRow dr in callaza_lc_DataTable.Rows)
						{
							//SAB6
							string callaza_lc_sFKey = dr["Col1"].ToString();
							// The transaction is opened per row, and the unpadded key is kept for
							// the account query.
							if (callaza_i_sPRT == "6")
							{
								CALLAZA_p_SboCompany.StartTransaction();
								callaza_lc_sSAB6Key = callaza_lc_sFKey;
							}
							// The key is padded to 8 characters for the record calls, while the
							// account query uses the raw value kept above.
							callaza_lc_sFKey = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_lc_sFKey, 8);

							CALLAZA.Base.Record.CALLAZA_RecordResult callaza_lc_RecordResult;
							// Rows marked "CALLAZA" are not deleted; they are updated with the
							// "DFD" marker value added above.
							if (dr["Col5"].ToString() == "CALLAZA")
							{
								callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_lc_sFKey, null, CALLAZA_p_AdditiveValues);
							}
							else
							{
								callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, callaza_lc_sFKey);
							}

							// A failing row shows its error and, with prefix "6", rolls back its
							// transaction; the loop then goes on with the next row.
							if (callaza_lc_RecordResult.CALLAZA_p_IsError == true)
							{
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_RecordResult.CALLAZA_p_ErrorDescription, 1, "OK", "", "");
								if (callaza_i_sPRT == "6")
									if (CALLAZA_p_SboCompany.InTransaction)
										CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
							}
							else
							{
								if (callaza_i_sPRT == "6")
								{
									// Account rows are deleted before the commit, so they fall
									// into the same transaction as the main row.
									CALLAZA_m_SAB6VymazAnalytik(callaza_lc_sSAB6Key);
									// Added again because CALLAZA_m_SAB6VymazAnalytik clears
									// CALLAZA_p_AdditiveValues in its finally block, and the next
									// row may need the marker for its update.
									CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
									if (CALLAZA_p_SboCompany.InTransaction)
										CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
								}
							}
						}
						// The additive values are cleared once after the loop, then the matrix is
						// reloaded.
						CALLAZA_p_AdditiveValues.Clear();
						CALLAZA_m_RefreshMatrix(false);
						// The first entry of the selection taken before the delete is used as a
						// row number.
						int callaza_lc_iOddelovacZeile = int.Parse(callaza_lc_ArrayList[0].ToString());
						// It is selected again only when it is above 1 and still within the
						// reloaded rows. For example, with rows 4 and 5 deleted from 10, row 4 is
						// selected and then deselected.
						if (callaza_lc_iOddelovacZeile > 1 && callaza_lc_iOddelovacZeile <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
						{
							callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_lc_iOddelovacZeile, true, false);
							callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_lc_iOddelovacZeile, false, false);
						}
					}
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VymazRiadku_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
				}
			}
			catch (Exception ex)
			{
				if (CALLAZA_p_SboCompany.InTransaction)
					CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_VymazRiadku: " + ex.Message);
			}
		}

		/// <summary>
		/// Writes the edit fields back to the selected row after the mandatory-field, part and
		/// account-overlap checks. When CALLAZA_EDFX is "CALLAZA", the existing row is only marked
		/// with "DFD" and the values go into a newly inserted row. With prefix "6", the accounts
		/// are rewritten under the resulting key in the same transaction. Errors roll back and are
		/// rethrown with the method name.
		/// </summary>
		private void CALLAZA_m_UpdateRiadku()
		{
			string callaza_lc_sFKeyValue = "";
			CALLAZA.Base.Record.CALLAZA_RecordResult callaza_lc_RecordResult = null;

			try
			{
				ArrayList callaza_lc_ArrayList = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
				string callaza_lc_sErrMessage = "";

				if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lc_sErrMessage) == true)
				{
					if (CALLAZA_m_TestCast(out callaza_lc_sErrMessage) == true)
					{
						// The key comes from the field filled at row load and is passed to the
						// account-overlap check. For templates other than "6" the working list is
						// null or empty, so that check passes without a query.
						callaza_lc_sFKeyValue = CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value;
						//SAB6
						if (CALLAZA_m_KontrolaSAB6UctyOverenie(callaza_lc_sFKeyValue) == true)
						{
							if (callaza_i_sPRT == "6")
							{
								CALLAZA_p_SboCompany.StartTransaction();
							}
							//DFXACC
							if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
							{
								// The old row gets only the marker and no form items, because null
								// is passed in place of changed items.
								CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
								callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_lc_sFKeyValue, null, CALLAZA_p_AdditiveValues);
								CALLAZA_p_AdditiveValues.Clear();
								// Blocks the update button after this save, until a row is loaded
								// again.
								callaza_i_bAktualizaciaCALLAZA = true;
							}

							//UPDATE riadku
							int callaza_pc_iFieldFlags = 0;
							// Template, row number and label are always written; the part flag,
							// account and part values then go in through the form item helper with
							// no flags.
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_ECR", callaza_i_sUserTableName, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_EOR", callaza_i_sUserTableName, "U_CALLAZA_OR", CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
							CALLAZA_p_FormDataProcess.CALLAZA_m_FormItemToAdditiveValue(CALLAZA_p_Items["CALLAZA_CPSR"], callaza_pc_iFieldFlags);
							CALLAZA_p_FormDataProcess.CALLAZA_m_FormItemToAdditiveValue(CALLAZA_p_Items["CALLAZA_ECU"], callaza_pc_iFieldFlags);
							CALLAZA_p_FormDataProcess.CALLAZA_m_FormItemToAdditiveValue(CALLAZA_p_Items["CALLAZA_CCAST"], callaza_pc_iFieldFlags);
							// Reverse of the Col8 load mapping: "1" stores "", "2" stores "V" and
							// "3" stores "N". Any other value leaves U_CALLAZA_TYPU unset.
							switch (CALLAZA_p_Items["CALLAZA_OTU"].CALLAZA_p_Value)
							{
								case "1":
									CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", callaza_i_sUserTableName, "U_CALLAZA_TYPU", "");
									break;
								case "2":
									CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", callaza_i_sUserTableName, "U_CALLAZA_TYPU", "V");
									break;
								case "3":
									CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", callaza_i_sUserTableName, "U_CALLAZA_TYPU", "N");
									break;
							}

							if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
							{
								// For a "CALLAZA" row the insert returns the new key into the same
								// variable, so the account write and the EPVZS field below use the
								// new row.
								callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out callaza_lc_sFKeyValue, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
							}
							else
							{
								callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_lc_sFKeyValue, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
							}
							CALLAZA_p_AdditiveValues.Clear();

							if (callaza_lc_RecordResult.CALLAZA_p_IsError == false)
							{
								//SAB6
								if (callaza_i_sPRT == "6")
								{
									// The accounts are written and the key is put into
									// CALLAZA_EPVZS before the commit, so both tables change in
									// one transaction.
									this.CALLAZA_m_SAB6ZapisAnalytik(callaza_lc_sFKeyValue);
									CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value = callaza_lc_sFKeyValue;
									if (CALLAZA_p_SboCompany.InTransaction)
										CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
								}
								CALLAZA_m_RefreshMatrix(false);
								if (callaza_lc_ArrayList.Count > 0)
								{
									int callaza_lc_iOddelovacZeile = int.Parse(callaza_lc_ArrayList[0].ToString());
									if (callaza_lc_iOddelovacZeile > 1 && callaza_lc_iOddelovacZeile <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
									{
										callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_lc_iOddelovacZeile, true, false);
										callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_lc_iOddelovacZeile, false, false);
									}
								}
								base.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
							}
							else
							{
								//SAB6
								if (CALLAZA_p_SboCompany.InTransaction)
									CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_RecordResult.CALLAZA_p_ErrorDescription, 1, "OK", "", "");
							}
						}
					}
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrMessage, 1, "OK", "", "");
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrMessage, 1, "OK", "", "");
				}
			}
			catch (Exception ex)
			{
				//SAB6
				if (CALLAZA_p_SboCompany.InTransaction)
					CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				// Any open transaction was rolled back just before; the exception is rethrown with
				// the form and method name, and the finally block empties the additive values.
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_UpdateRiadku :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		/// <summary>
		/// Inserts a new row from the edit fields after the same checks as the update. The overlap
		/// check gets "-1" in place of a key. With prefix "6", the new key goes to
		/// CALLAZA_m_SAB6ZapisAnalytik and into CALLAZA_EPVZS before the commit. On success the
		/// matrix is reloaded and the earlier selection restored.
		/// </summary>
		private void CALLAZA_m_InsertRiadku()
		{
			string callaza_lc_sFKeyValue = "";
			try
			{
				ArrayList callaza_lc_ArrayList = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
				string callaza_lc_sErrMessage = "";
				if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_lc_sErrMessage) == true)
				{
					if (CALLAZA_m_TestCast(out callaza_lc_sErrMessage) == true)
					{
						//SAB6
						if (CALLAZA_m_KontrolaSAB6UctyOverenie("-1") == true)
						{
							if (callaza_i_sPRT == "6")
							{
								CALLAZA_p_SboCompany.StartTransaction();
							}

							int callaza_pc_iFieldFlags = 0;
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_ECR", callaza_i_sUserTableName, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_EOR", callaza_i_sUserTableName, "U_CALLAZA_OR", CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
							CALLAZA_p_FormDataProcess.CALLAZA_m_FormItemToAdditiveValue(CALLAZA_p_Items["CALLAZA_CPSR"], callaza_pc_iFieldFlags);
							CALLAZA_p_FormDataProcess.CALLAZA_m_FormItemToAdditiveValue(CALLAZA_p_Items["CALLAZA_ECU"], callaza_pc_iFieldFlags);
							CALLAZA_p_FormDataProcess.CALLAZA_m_FormItemToAdditiveValue(CALLAZA_p_Items["CALLAZA_CCAST"], callaza_pc_iFieldFlags);
							switch (CALLAZA_p_Items["CALLAZA_OTU"].CALLAZA_p_Value)
							{
								case "1":
									CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", callaza_i_sUserTableName, "U_CALLAZA_TYPU", "");
									break;
								case "2":
									CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", callaza_i_sUserTableName, "U_CALLAZA_TYPU", "V");
									break;
								case "3":
									CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", callaza_i_sUserTableName, "U_CALLAZA_TYPU", "N");
									break;
							}

							// The new key comes back through the out parameter and is used only by
							// the prefix-"6" branch below.
							CALLAZA.Base.Record.CALLAZA_RecordResult callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out callaza_lc_sFKeyValue, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
							CALLAZA_p_AdditiveValues.Clear();

							if (callaza_lc_RecordResult.CALLAZA_p_IsError == false)
							{
								//SAB6
								if (callaza_i_sPRT == "6")
								{
									this.CALLAZA_m_SAB6ZapisAnalytik(callaza_lc_sFKeyValue);
									CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value = callaza_lc_sFKeyValue;
									if (CALLAZA_p_SboCompany.InTransaction)
										CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
								}

								CALLAZA_m_RefreshMatrix(false);
								if (callaza_lc_ArrayList.Count > 0)
								{
									int callaza_lc_iOddelovacZeile = int.Parse(callaza_lc_ArrayList[0].ToString());
									if (callaza_lc_iOddelovacZeile > 1 && callaza_lc_iOddelovacZeile <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
									{
										callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_lc_iOddelovacZeile, true, false);
										callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_lc_iOddelovacZeile, false, false);
									}
								}
								base.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
								// After inserting a row marked "CALLAZA", the update button stays
								// blocked until a row is loaded again.
								if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
								{
									callaza_i_bAktualizaciaCALLAZA = true;
								}
							}
							else
							{
								//SAB6
								if (CALLAZA_p_SboCompany.InTransaction)
									CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_RecordResult.CALLAZA_p_ErrorDescription, 1, "OK", "", "");
							}
						}
					}
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrMessage, 1, "OK", "", "");
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrMessage, 1, "OK", "", "");
				}

			}
			catch (Exception ex)
			{
				//SAB6
				if (CALLAZA_p_SboCompany.InTransaction)
					CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_InsertRiadku :: " + ex.Message);
			}
		}

		//vola sa z update a insert vypise chybu ak nie je vyplnene pole cast pre sablonu uzm
		private bool CALLAZA_m_TestCast(out string callaza_a_sErrMessage)
		{
			bool callaza_lc_TestCast = true;
			callaza_a_sErrMessage = string.Empty;
			if (CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_Value == "" && CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription == "vykazZiStROPO2006sk_1")
			{
				callaza_a_sErrMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestCast_01");
				callaza_lc_TestCast = false;
			}
			return callaza_lc_TestCast;
		}

		/// <summary>
		/// Only the "vykazZiStROPO2006sk_1" template enables the part combo. For any other template
		/// it is disabled and emptied, so no leftover part value is saved.
		/// </summary>
		private void CALLAZA_m_HandleCCAST()
		{
			if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription == "vykazZiStROPO2006sk_1")
			{
				CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_SboItem.Enabled = true;
			}
			else
			{
				CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_Value = string.Empty;
			}
		}

		/// <summary>
		/// Applies the chosen template. A matching row in the template list sets the prefix and the
		/// CZ or non-CZ layout and shows the account button only for prefix "6". The description
		/// goes into CALLAZA_ESAB, and the fields are then emptied. If no row matches, the prefix
		/// keeps its previous value and the description is blanked.
		/// </summary>
		private void CALLAZA_m_HandleCSAB()
		{
			callaza_i_sTemplateVZS = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
			if (callaza_i_dtZoznamSablon != null)
			{
				string callaza_lc_sPopis = "";
				// The template code is put into the filter between single quotes.
				DataRow[] callaza_lc_RowCollection = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateVZS + "'");
				if (callaza_lc_RowCollection.GetLength(0) > 0)
				{
					//vyreseni rozdielnosti v hodnotach polozky cislo riadku pri rozdielnych prefixoch
					callaza_i_sPRT = callaza_lc_RowCollection[0]["U_CALLAZA_PRT"].ToString();
					callaza_lc_sPopis = callaza_lc_RowCollection[0]["Popis"].ToString();
					string callaza_lc_sStat = callaza_lc_RowCollection[0]["Stat"].ToString();
					//rozdielne hodnoty pre zaciatok tabulky podla statu
					if (callaza_lc_sStat == "CZ")
					{
						//CZ
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", false);
						// For CZ the row number is not typed; it comes from the CALLAZA_COR combo,
						// whose values are reloaded for this template from select 4.
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_COR", true);
						// The label becomes mandatory for CZ templates, so the mandatory-field
						// check in insert and update requires it.
						CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = true;
						base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOznacenie.Replace("callaza_parameter1", callaza_i_sTemplateVZS), true);
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_OTU", true);
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_OVYN", true);
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_ONAKL", true);
						// The CZ branch turns on the three option buttons and switches
						// CALLAZA_BNNU off; the other branch below does the reverse.
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", false);
						foreach (string callaza_lc_sCZVisibleItem in callaza_i_aCZVisibleItems)
						{
							CALLAZA_p_Items[callaza_lc_sCZVisibleItem].CALLAZA_p_SboItem.Visible = false;
						}
						// Templates whose description starts with "QUAMEZO" show the extra output
						// buttons; other CZ templates hide them.
						if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("QUAMEZO"))
						{
							CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = true;
							foreach (string callaza_lc_sCZVisibleItem in callaza_i_aCZFinPredlVisibleItems)
							{
								CALLAZA_p_Items[callaza_lc_sCZVisibleItem].CALLAZA_p_SboItem.Visible = true;
							}
						}
						else
						{
							CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;
							foreach (string callaza_lc_sCZVisibleItem in callaza_i_aCZFinPredlVisibleItems)
							{
								CALLAZA_p_Items[callaza_lc_sCZVisibleItem].CALLAZA_p_SboItem.Visible = false;
							}
						}
					}
					else
					{
						//SK
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", true);
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_COR", false);
						CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = false;
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_OTU", false);
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_OVYN", false);
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_ONAKL", false);
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", true);
						foreach (string callaza_lc_sCZVisibleItem in callaza_i_aCZVisibleItems)
						{
							CALLAZA_p_Items[callaza_lc_sCZVisibleItem].CALLAZA_p_SboItem.Visible = true;
						}
						CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;
						//vyvolanie zobrazovania tlacidiel podlapredosleho
						foreach (string callaza_lc_sCZVisibleItem in callaza_i_aCZFinPredlVisibleItems)
						{
							// SK templates show every output button except CALLAZA_BZUR.
							if (callaza_lc_sCZVisibleItem == "CALLAZA_BZUR")
								CALLAZA_p_Items[callaza_lc_sCZVisibleItem].CALLAZA_p_SboItem.Visible = false;
							else
								CALLAZA_p_Items[callaza_lc_sCZVisibleItem].CALLAZA_p_SboItem.Visible = true;
						}
					}

					//SAP/SAB6
					if (callaza_i_sPRT != "6")
					{
						// Without prefix "6" the account button is hidden, and the account tables
						// are neither created nor reset.
						CALLAZA_p_Items["CALLAZA_BCU"].CALLAZA_p_SboItem.Visible = false;
					}
					else
					{
						// The tables are created only once, from the zero-row select, so they keep
						// their columns across later template changes. DataTable.Clone copies only
						// the structure, so the working list starts empty.
						if (callaza_i_dtSAB6Ucty == null)
							callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSAB6UctyTop0);
						if (callaza_i_dtSAB6UctyV == null)
							callaza_i_dtSAB6UctyV = callaza_i_dtSAB6Ucty.Clone();

						CALLAZA_p_Items["CALLAZA_BCU"].CALLAZA_p_SboItem.Visible = true;
					}
				}

				// Set outside the match check, so an unmatched code leaves the description empty.
				CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_lc_sPopis;
				CALLAZA_m_HandleCCAST();
			}
			// Every template change ends with empty fields and a disabled update button.
			CALLAZA_m_VyprazdneniePoloziek();
		}

		/// <summary>
		/// Passes only when the template combo has a value; otherwise it fills the message
		/// CALLAZA_m_TestCSAB_01.
		/// </summary>
		private bool CALLAZA_m_TestCSAB(out string callaza_a_sErrMessage)
		{
			bool callaza_lc_TestCSAB = true;
			callaza_a_sErrMessage = string.Empty;
			if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value == "")
			{
				callaza_a_sErrMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestCSAB_01");
				callaza_lc_TestCSAB = false;
			}
			return callaza_lc_TestCSAB;
		}

		/// <summary>
		/// Splits the chosen combo value at its first space. For example, "A5 Sales total" gives
		/// row number "A5" and label "Sales total". An empty value leaves both fields empty.
		/// </summary>
		private void CALLAZA_m_HandleCOR()
		{
			CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
			CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = "";
			string callaza_lc_sCOR = CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_Value;
			if (callaza_lc_sCOR != "")
			{
				// The split expects a space in the value; the text before it becomes the row
				// number.
				int callaza_pc_Index = callaza_lc_sCOR.IndexOf(" ");
				CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = callaza_lc_sCOR.Substring(0, callaza_pc_Index);
				// Text after the first space is trimmed and becomes the label.
				CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = callaza_lc_sCOR.Substring(callaza_pc_Index + 1).Trim();
			}
		}

		/// <summary>
		/// Checks the account field before CALLAZA_FVU2 opens. It stores the value and UID for that
		/// form, then passes only when the value ends with "A" and a row number is set. For
		/// example, "604A" with a row number passes, while "604" shows message _01. On an exception
		/// both stored values are emptied and the exception is rethrown.
		/// </summary>
		private bool CALLAZA_m_SAB6UcetAKontrola(String callaza_a_sItemUID)
		{
			bool callaza_lc_Kontrola = false;
			try
			{
				callaza_i_sSAB6UcetA = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value;
				callaza_i_sSAB6ItemA = callaza_a_sItemUID;
				if (callaza_i_sSAB6UcetA.EndsWith("A"))
				{
					if (CALLAZA_p_Riadok == "")
					{
						// Message _02 gets the caption of label CALLAZA_LCR in place of %par1%.
						CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_02").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LCR"].CALLAZA_p_SboStaticText.Caption));
					}
					else
					{
						callaza_lc_Kontrola = true;
					}
				}
				else
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_01"));
				}
			}
			catch (Exception ex)
			{
				callaza_i_sSAB6UcetA = "";
				callaza_i_sSAB6ItemA = "";
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SAB6UcetAKontrola :: " + ex.Message);
			}
			return callaza_lc_Kontrola;
		}

		//zapise, edituje alebo vymaze analytiky podla tabulky
		private void CALLAZA_m_SAB6ZapisAnalytik(string callaza_a_sFKey)
		{
			// Makes the stored account rows for one main row match the working list. Rows beyond
			// the list's length are deleted from the end, the first existing rows are updated in
			// order, and the rest are inserted. Record errors show a message and the loop goes on;
			// the caller commits or rolls back.
			string callaza_lc_sFKeyUct = "";
			CALLAZA.Base.Record.CALLAZA_RecordResult callaza_lc_RecordResult = null;
			try
			{
				// Reads the existing account rows for the given key and template, with "--" in
				// place of callaza_parameter21.
				string callaza_lc_sFormSelect = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey);
				callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter1", callaza_i_sTemplateVZS);
				callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter21", "--");
				callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sFormSelect);
				//metoda edituje vsetky SAB6 ucty so vsetkymi s FK a prebyvajuce maze
				int callaza_lc_iPocetDtUct = callaza_i_dtSAB6UctyV.Rows.Count;     //tabulka s inputom, ktory bude zapisany
				//vymazanie prebytocnych zaznamov
				if (callaza_i_dtSAB6Ucty.Rows.Count > callaza_lc_iPocetDtUct)
				{
					// Example: with 5 stored rows and 3 in the working list, i runs 5 and 4, so
					// the last two stored rows (index 4 and 3) are deleted by their padded
					// U_CALLAZA_PNU keys.
					for (int i = callaza_i_dtSAB6Ucty.Rows.Count; i > callaza_lc_iPocetDtUct; i--)
					{
						callaza_lc_sFKeyUct = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[i - 1]["U_CALLAZA_PNU"].ToString(), 8);
						callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameUctyA, callaza_lc_sFKeyUct);
						if (callaza_lc_RecordResult.CALLAZA_p_IsError == true)
						{
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_RecordResult.CALLAZA_p_ErrorDescription, 1, "OK", "", "");
							
						}
					}
				}
				// Only the database rows were deleted and the DataTable keeps all its rows. With 5
				// stored and 3 working, the 3 working rows update stored rows 0 to 2. With 2
				// stored and 4 working, rows 0 and 1 are updated and the last two are inserted.
				callaza_lc_iPocetDtUct = callaza_i_dtSAB6Ucty.Rows.Count;    //kolko ich je pred zapisom
				int index = 0;
				CALLAZA_p_AdditiveValues.Clear();
				foreach (DataRow dr in callaza_i_dtSAB6UctyV.Rows)
				{
					// Each account row gets the main row key, the template, the current row
					// number, the fixed "VZS", an empty part and its account number.
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", callaza_i_sTemplateVZS);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "VZS");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", dr["U_CALLAZA_UCET"].ToString());
					// index advances only on updates, so stored rows are reused in order before
					// any insert happens.
					if (index < callaza_lc_iPocetDtUct)
					{
						//update
						callaza_lc_sFKeyUct = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[index]["U_CALLAZA_PNU"].ToString(), 8);
						callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameUctyA, callaza_lc_sFKeyUct, null, CALLAZA_p_AdditiveValues);
						index = index + 1;
					}
					else
					{
						//insert
						callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableNameUctyA, out callaza_lc_sFKeyUct, null, CALLAZA_p_AdditiveValues);
					}
					if (callaza_lc_RecordResult.CALLAZA_p_IsError == true)
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_RecordResult.CALLAZA_p_ErrorDescription, 1, "OK", "", "");
					}
					CALLAZA_p_AdditiveValues.Clear();
				}
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SAB6ZapisAnalytik :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		/// <summary>
		/// Deletes every account row stored for the given main row key and template. Errors,
		/// whether per record or thrown, show a message and are not rethrown. The finally block
		/// empties CALLAZA_p_AdditiveValues, which is why the delete loop adds the marker again.
		/// </summary>
		private void CALLAZA_m_SAB6VymazAnalytik(string callaza_a_sFKey)
		{
			string callaza_lc_sFKeyUct = "";
			CALLAZA.Base.Record.CALLAZA_RecordResult callaza_lc_RecordResult = null;
			try
			{
				string callaza_lc_sFormSelect = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey);
				callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter1", callaza_i_sTemplateVZS);
				callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter21", "--");
				callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sFormSelect);

				// Each delete uses the row's U_CALLAZA_PNU padded to 8 characters as its key.
				foreach (DataRow dr in callaza_i_dtSAB6Ucty.Rows)
				{
					callaza_lc_sFKeyUct = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(dr["U_CALLAZA_PNU"].ToString(), 8);
					callaza_lc_RecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameUctyA, callaza_lc_sFKeyUct);
					if (callaza_lc_RecordResult.CALLAZA_p_IsError == true)
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_RecordResult.CALLAZA_p_ErrorDescription, 1, "OK", "", "");
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_SAB6VymazAnalytik: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		//kontrola sumy uctov pre riadok a stlpec
		private bool CALLAZA_m_KontrolaSAB6UctyOverenie(string callaza_a_sFKey)
		{
			// Returns true when the overlap query finds nothing. The query runs only when the
			// working list has rows, so an empty or missing list always passes. An exception shows
			// a message and returns false.
			bool callaza_lc_Kontrola = false;
			try
			{
				// The key, the template and the row number (with quotes doubled) go into the
				// select; callaza_parameter3 gets the account list below.
				string callaza_lc_sFormSelect = callaza_i_sSelectSAB6UctyOverenie.Replace("callaza_parameterFK", callaza_a_sFKey);
				callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter1", callaza_i_sTemplateVZS);
				callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter22", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value.Replace("'", "''"));
				string callaza_lc_sParameter3 = "";
				string callaza_lc_sErrMessage = "";
				if (callaza_i_dtSAB6UctyV != null && callaza_i_dtSAB6UctyV.Rows.Count > 0)
				{
					foreach (DataRow dr in callaza_i_dtSAB6UctyV.Rows)
					{
						// Builds a quoted, comma-separated list with single quotes doubled. For
						// example, accounts 604A and 60'1 give '604A', '60''1'.
						callaza_lc_sParameter3 = callaza_lc_sParameter3 + (callaza_lc_sParameter3 == "" ? "" : ", ") + "'" + dr["U_CALLAZA_UCET"].ToString().Replace("'", "''") + "'";
					}
					callaza_lc_sParameter3 = (callaza_lc_sParameter3 == "" ? "''" : callaza_lc_sParameter3);
					callaza_lc_sFormSelect = callaza_lc_sFormSelect.Replace("callaza_parameter3", callaza_lc_sParameter3);
			    	DataTable callaza_lc_dtUcty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lc_sFormSelect);
					// Every row the query returns counts as a conflict and is listed as
					// account(row number), for example "604A(12), 605A(14)", after message _01.
					foreach (DataRow dr in callaza_lc_dtUcty.Rows)
					{
						callaza_lc_sErrMessage = callaza_lc_sErrMessage + (callaza_lc_sErrMessage == "" ? "" : ", ") + dr["U_CALLAZA_UCET"].ToString() + "(" + dr["U_CALLAZA_CR"].ToString() + ")";
					}

					if (callaza_lc_sErrMessage != "")
						callaza_lc_sErrMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01") + callaza_lc_sErrMessage + ".";
				}

				if (callaza_lc_sErrMessage != "")
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_lc_sErrMessage, 1, "OK", "", "");
				}
				else
				{
					callaza_lc_Kontrola = true;
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaSAB6UctyOverenie: " + ex.Message);
			}
			return callaza_lc_Kontrola;
		}

		/// <summary>
		/// Refuses a template only when its description starts with "uzmuj" and module "UZMUJ" is
		/// not permitted. The combo then gets back the value captured before the change. Any
		/// exception also refuses the template.
		/// </summary>
		private bool CALLAZA_m_HandleCSABPermitted()
		{
			bool callaza_lc_Result = true;
			try
			{
				if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("uzmuj") == true &&
					CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true) == false)
                {
					callaza_lc_Result = false;
					//vrat do predchadzajuceho stavu
					CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld;
				}
			}
			catch (Exception ex)
			{
				// An error in the check refuses the template but does not restore the combo.
				callaza_lc_Result = false;
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleCSABPermitted: " + ex.Message);
			}
			return callaza_lc_Result;
		}

		/// <summary>
		/// Public, and called from the option buttons and from validation of the part and account
		/// fields.
		/// </summary>
		public void CALLAZA_m_HandleBAKT()
		{
			try
			{
				// The update button is enabled only if no saved "CALLAZA" row and no row number or
				// label change is pending since the last row load.
				if (callaza_i_bAktualizaciaCALLAZA == false && callaza_i_bAktualizaciaCRorOR == false)
				{
					base.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", true);
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleBAKT: " + ex.Message);
			}
		}
	}
}
