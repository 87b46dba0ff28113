/*
 * Maintains the rows of one balance-sheet template. A combo picks the template,
 * CALLAZA_m_HandleCSAB applies its state and U_CALLAZA_PRT to the form layout, and
 * CALLAZA_m_RefreshMatrix lists the template's rows in CALLAZA_MPSUV. Double-clicking a row whose
 * Col3 is "0" clears the edit items and copies that row into them through the column-to-item
 * tables built in the constructor. The insert, update and delete buttons then write CALLAZA_VPSU
 * through CALLAZA_p_FormDataProcess and reload the matrix; for type "6" templates the row's
 * account lists are checked with a query first and are written or deleted inside the same company
 * transaction as the row. Every write path builds its field values in the shared
 * CALLAZA_p_AdditiveValues and empties it in a finally block, while two flags decide whether
 * CALLAZA_m_HandleBAKT may re-enable the update button.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Maintenance form for balance-sheet template rows stored in CALLAZA_VPSU. For templates whose
	/// U_CALLAZA_PRT is "6" it also keeps per-row account lists in CALLAZA_VPNU, split into the parts AKT1,
	/// AKT2 and PAS5.
	/// </summary>
	public class CALLAZA_FDSUVE : CALLAZA_Form
	{
		#region VNUTORNE PREMENNE
		/// <summary>
		/// Builds the form through the base class, reads the SQL texts and fills the two column
		/// mapping tables that CALLAZA_m_VyprazdneniePoloziek, CALLAZA_m_NacitanieHodnotRiadku and
		/// the save methods all rely on.
		/// </summary>
		public CALLAZA_FDSUVE(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			// Reads the SQL texts that the load, refresh, account and check methods later fill
			// with their placeholders; until this runs those fields hold empty strings.
			CALLAZA_m_SettingFormSelects();

			// Maps each matrix column to the form item it fills on double-click. Col8, Col9 and
			// Col11 all map to the one option group CALLAZA_OPZ, so one row's three Y/N flags collapse
			// into a single option value.
			callaza_i_htMapovanie.Add("Col1", "CALLAZA_EPSU"); callaza_i_htMapovanie.Add("Col7", "CALLAZA_EDFX");  callaza_i_htMapovanie.Add("Col2", "CALLAZA_ECR");  callaza_i_htMapovanie.Add("Col10", "CALLAZA_EOR");  callaza_i_htMapovanie.Add("Col3", "CALLAZA_CPSR");  callaza_i_htMapovanie.Add("Col4", "CALLAZA_EAKT1");
			callaza_i_htMapovanie.Add("Col5", "CALLAZA_EAKT2");  callaza_i_htMapovanie.Add("Col6", "CALLAZA_EPAS5");  callaza_i_htMapovanie.Add("Col8", "CALLAZA_OPZ");  callaza_i_htMapovanie.Add("Col9", "CALLAZA_OPZ");  callaza_i_htMapovanie.Add("Col11", "CALLAZA_OPZ");
			// Option values of CALLAZA_OPZ that each flag column stands for. For example, a row with
			// "Y" in Col9 sets CALLAZA_OPZ to "3". Columns without an entry here are copied as plain
			// text.
			callaza_i_htMapovanieValue.Add("Col11", "4");  callaza_i_htMapovanieValue.Add("Col9", "3");  callaza_i_htMapovanieValue.Add("Col8", "2");
		}

		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Last CALLAZA_FDSUVE1 form opened by an output button; each press of an output button
		/// replaces it with a newly created form.
		/// </summary>
		private CALLAZA_FDSUVE1 callaza_i_clsFDSUVE1;
		/// <summary>
		/// Wrapper of the CALLAZA_MPSUV matrix, set in CALLAZA_m_LoadForm and used by every method
		/// that reads, selects or refreshes rows.
		/// </summary>
		private CALLAZA_Matrix callaza_i_clsMatrix;

		/// <summary>
		/// Template list as loaded for the combo. CALLAZA_m_HandleCSAB looks up the state and U_CALLAZA_PRT
		/// of the chosen code in it.
		/// </summary>
		private DataTable callaza_i_dtZoznamSablon;
		/// <summary>
		/// Stored accounts of the current row as read from CALLAZA_VPNU. Its first fill comes from
		/// the zero-row select and serves only as the schema for the three part tables; later reads
		/// replace it with the records of one row key.
		/// </summary>
		private DataTable callaza_i_dtSAB6Ucty;
		/// <summary>
		/// Accounts of the current row, one table per part. They are cloned once from the schema of
		/// callaza_i_sSelectSAB6UctyTop0 and then only cleared and refilled, so they stay null until a
		/// type "6" template has been chosen.
		/// </summary>
		private DataTable callaza_i_dtSAB6UctyAKT1;
		private DataTable callaza_i_dtSAB6UctyAKT2;
		private DataTable callaza_i_dtSAB6UctyPAS5;

		/// <summary>
		/// Message text fetched for the "no template chosen" case of the output buttons before it
		/// is shown.
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// User table holding the template rows; every row insert, update and delete in this form
		/// targets it.
		/// </summary>
		private string callaza_i_sUserTableName = "CALLAZA_VPSU";
		/// <summary>
		/// Code of the applied template. It stays empty until CALLAZA_m_HandleCSAB runs, and it
		/// fills callaza_parameter1 in the matrix, account and check queries.
		/// </summary>
		private string callaza_i_sTemplateSuvaha = "";
		/// <summary>
		/// "1".."4" says which output button opened CALLAZA_FDSUVE1. That form can read it through
		/// CALLAZA_p_Vystup.
		/// </summary>
		private string callaza_i_sVystup = "0";
		/// <summary>
		/// Matrix column name to form item UID, filled in the constructor.
		/// </summary>
		private Hashtable callaza_i_htMapovanie = new Hashtable();
		/// <summary>
		/// Flag column name to the CALLAZA_OPZ option value it represents, filled in the
		/// constructor.
		/// </summary>
		private Hashtable callaza_i_htMapovanieValue = new Hashtable();
		/// <summary>
		/// User table holding the per-row account records of type "6" templates.
		/// </summary>
		private string callaza_i_sUserTableNameUctyA = "CALLAZA_VPNU";
		/// <summary>
		/// U_CALLAZA_PRT of the applied template. Only the value "6" switches on the account lists,
		/// their transactions and the account buttons.
		/// </summary>
		private string callaza_i_sPRT = "";
		/// <summary>
		/// Account text checked by CALLAZA_m_SAB6UcetAKontrola, readable through
		/// CALLAZA_p_SAB6UcetA.
		/// </summary>
		private string callaza_i_sSAB6UcetA = "";
		/// <summary>
		/// UID of the edit item whose account was checked last, readable through
		/// CALLAZA_p_SAB6ItemA.
		/// </summary>
		private string callaza_i_sSAB6ItemA = "";

		/// <summary>
		/// Set after a row was written through the CALLAZA branch. While set, CALLAZA_m_HandleBAKT will not
		/// re-enable the update button until another row is loaded.
		/// </summary>
		private bool callaza_i_bAktualizaciaCALLAZA;
		/// <summary>
		/// Set when the row number or designation was edited. While set, CALLAZA_m_HandleBAKT keeps the
		/// update button disabled until a row is reloaded by double-click.
		/// </summary>
		private bool callaza_i_bAktualizaciaCRorOR;
		/// <summary>
		/// Items hidden for templates of state "CZ" and shown for all others; they include the
		/// insert, update and delete buttons and the second output button.
		/// </summary>
		private string[] callaza_i_aCZVisibleItems = new string[] { "CALLAZA_BPR", "CALLAZA_BAKT", "CALLAZA_BNNU", "CALLAZA_BZM", "CALLAZA_COR" };
		/// <summary>
		/// Items shown for "CZ" templates only when the description starts with "QUAMEZO". Other
		/// states show CALLAZA_BZU and CALLAZA_BNZU but never CALLAZA_BZUR.
		/// </summary>
		private string[] callaza_i_aCZFinPredlVisibleItems = new string[] { "CALLAZA_BZU", "CALLAZA_BNZU", "CALLAZA_BZUR" };
		/// <summary>
		/// Template value before a combo selection, restored by CALLAZA_m_HandleCSABPermitted when the
		/// new choice is refused.
		/// </summary>
		private string callaza_i_sSablonaOld = "";

		/// <summary>
		/// Template list query (position 1); it fills both the CALLAZA_CSAB combo and
		/// callaza_i_dtZoznamSablon.
		/// </summary>
		private string callaza_i_sSelectZoznamSablon = "";
		/// <summary>
		/// Matrix query (position 2); callaza_parameter1 takes the template code.
		/// </summary>
		private string callaza_i_sSelectPredpisySuvaha = "";
		/// <summary>
		/// Query (position 3) whose first value is the template preselected on load.
		/// </summary>
		private string callaza_i_sSelectNastavenaSablona = "";
		/// <summary>
		/// Designation list for the CALLAZA_COR combo (position 4); callaza_parameter1 takes the
		/// template code.
		/// </summary>
		private string callaza_i_sSelectOznacenie = "";
		/// <summary>
		/// Stored accounts query (position 5) with the placeholders callaza_parameterFK,
		/// callaza_parameter1, callaza_parameter21 and callaza_parameter22.
		/// </summary>
		private string callaza_i_sSelectSAB6Ucty = "";
		/// <summary>
		/// Query (position 6) used once to get the column schema of the account tables.
		/// </summary>
		private string callaza_i_sSelectSAB6UctyTop0 = "";
		/// <summary>
		/// Account check query (position 7); callaza_parameter3 takes a quoted account list and
		/// callaza_parameter4 the part name.
		/// </summary>
		private string callaza_i_sSelectSAB6UctyOverenie = "";

		#endregion

		#region VEREJNE PREMENNE

		public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
		public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }

		public string CALLAZA_p_TemplateSuvaha { get { return callaza_i_sTemplateSuvaha; } }
		/// <summary>
		/// Description text of the entry currently selected in the CALLAZA_CSAB combo.
		/// </summary>
		public string CALLAZA_p_TemplateDescription { get { return CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription; } }
		/// <summary>
		/// Current row number from CALLAZA_ECR; CALLAZA_m_SAB6UcetAKontrola refuses to open the
		/// account form while it is empty.
		/// </summary>
		public string CALLAZA_p_Riadok { get { return CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value; } }
		public string CALLAZA_p_Vystup { get { return callaza_i_sVystup; } }
		public string CALLAZA_p_SAB6UcetA { get { return callaza_i_sSAB6UcetA; } }
		public string CALLAZA_p_SAB6ItemA { get { return callaza_i_sSAB6ItemA; } }
		/// <summary>
		/// These three tables stay null until a type "6" template has been applied, so callers must
		/// not touch them before that.
		/// </summary>
		public DataTable CALLAZA_p_SAB6UctyAKT1 { get { return callaza_i_dtSAB6UctyAKT1; } }
		public DataTable CALLAZA_p_SAB6UctyAKT2 { get { return callaza_i_dtSAB6UctyAKT2; } }
		public DataTable CALLAZA_p_SAB6UctyPAS5 { get { return callaza_i_dtSAB6UctyPAS5; } }
		#endregion

		#region UDALOSTI FORMULARA

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Loads the combo, the preset template and the matrix before the base class finishes
			// its own load handling.
			CALLAZA_m_LoadForm();
			
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Runs before any combo selection is applied, for every combo on the form.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_CSAB":
					// Keeps the template value as it was before the change, so a refused selection
					// can be put back by CALLAZA_m_HandleCSABPermitted.
					callaza_i_sSablonaOld = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value; 
					break;
			}

			// Every combo change puts the form in OK mode and marks the item changed, so the
			// record layer sees it in CALLAZA_p_ItemsChanged.
			CALLAZA_m_ModeOk();
			CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

			base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Runs after a combo selection and handles the template and designation combos.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_CSAB":
					if (pVal.ItemChanged)
					{
						// Setting BubbleEvent to false refuses the selection.
						// CALLAZA_m_HandleCSABPermitted has already restored the old value by then.
						if (!CALLAZA_m_HandleCSABPermitted())
						{
							BubbleEvent = false;
						}
						else
						{
							// An accepted template is applied first and the matrix is then
							// reloaded with status bar messages, since the reload reads
							// callaza_i_sTemplateSuvaha set by CALLAZA_m_HandleCSAB.
							CALLAZA_m_HandleCSAB();
							CALLAZA_m_RefreshMatrix(false);
						}

						// The saved old value is only needed during this one change, so it is
						// reset whether the choice was accepted or refused.
						callaza_i_sSablonaOld = "";
					}
				break;

				case "CALLAZA_COR":
					if (pVal.ItemChanged && pVal.ActionSuccess)
					{
						// The designation fills CALLAZA_ECR and CALLAZA_EOR, which counts as a row
						// number change; the update button stays locked until a row is reloaded by
						// double-click.
						CALLAZA_m_HandleCOR();
						callaza_i_bAktualizaciaCRorOR = true;
						CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
					}
				break;
			}

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_MPSUV":
					// Row values of zero or below are not data rows and are ignored.
					if (pVal.Row > 0)
					{
						// Only rows whose Col3 is "0" can be loaded for editing; a double-click on
						// any other row does nothing.
						if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_Matrixes["CALLAZA_MPSUV"].CALLAZA_p_SboMatrix, "Col3", pVal.Row) == "0")
						{
							// Clearing must come before loading, because the load sets only the
							// flag option of a "Y" column and relies on the cleared default "1"
							// otherwise.
							CALLAZA_m_VyprazdneniePoloziek();
							CALLAZA_m_NacitanieHodnotRiadku(pVal.Row);
							// Both flags are reset so that the next edit can re-enable the update
							// button through CALLAZA_m_HandleBAKT.
							callaza_i_bAktualizaciaCALLAZA = false;
							callaza_i_bAktualizaciaCRorOR = false;
						}
					}
				break;
			}

			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BZM":
					// Deletes or marks the selected matrix rows; errors are shown inside the
					// method and do not leave this handler.
					CALLAZA_m_VymazRiadku();
				break;

				case "CALLAZA_BAKT":
					// CALLAZA_m_UpdateRiadku and CALLAZA_m_InsertRiadku rethrow their errors, so any
					// failure escapes this handler.
					CALLAZA_m_ModeUpdate();
					// Switches the form to update mode before the row is saved.
					CALLAZA_m_UpdateRiadku();
				break;

				case "CALLAZA_BPR":
					// Switches the form to update mode and saves the edit items as a new row.
					CALLAZA_m_ModeUpdate();
					CALLAZA_m_InsertRiadku();
				break;

				case "CALLAZA_BZU":
					// Outputs need a confirmed template. callaza_i_sTemplateSuvaha is set only in
					// CALLAZA_m_HandleCSAB, not by a bare combo value.
					if (callaza_i_sTemplateSuvaha != "")
					{
						// Must be set before CALLAZA_m_CreateForm so the new form can see which output
						// it serves.
						callaza_i_sVystup = "1";
						// The third argument is false here and true for the account form; the
						// created form is kept in callaza_i_clsFDSUVE1.
						callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1) CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
						// The new form's title gets the caption of the pressed button appended
						// after " - ".
						callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
					}
					else
					{
						// The same message key is used by all four output buttons.
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				break;

				case "CALLAZA_BNNU":
					if (callaza_i_sTemplateSuvaha != "")
					{
						// Output "2" opens the same form as output "1"; only the value readable
						// through CALLAZA_p_Vystup differs.
						callaza_i_sVystup = "2";
						callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1) CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
						callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
						
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				break;

				case "CALLAZA_BNZU":
					if (callaza_i_sTemplateSuvaha != "")
					{
						// Output "3"; same steps as the other output buttons.
						callaza_i_sVystup = "3";
						callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1) CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
						callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				break;

				case "CALLAZA_BZUR":
					if (callaza_i_sTemplateSuvaha != "")
					{
						// Output "4"; its button is visible only for "CZ" templates whose
						// description starts with "QUAMEZO".
						callaza_i_sVystup = "4";
						callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1) CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
						callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				break;

				case "CALLAZA_BAKT1":
				case "CALLAZA_BAKT2":
				case "CALLAZA_BPAS5":
					// Button and edit share the suffix, for example CALLAZA_BAKT1 checks CALLAZA_EAKT1.
					// The account form opens only if that check passes.
					if (CALLAZA_m_SAB6UcetAKontrola(pVal.ItemUID.Replace("CALLAZA_B", "CALLAZA_E")))
					{
						// The account form is created with this form as its parent and can read
						// the checked account, its item UID and the part tables through the public
						// properties.
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU2", this, true);
					}
				break;

				case "CALLAZA_OPZ":
				case "CALLAZA_OPZU":
				case "CALLAZA_OPZR":
				case "CALLAZA_OPZS":
					// Choosing any of these options counts as an edit and may re-enable the update
					// button.
					CALLAZA_m_HandleBAKT();
				break;
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_ECR":
				case "CALLAZA_EOR":
					// Only a changed value that passed validation counts; leaving an item
					// unchanged keeps the current state.
					if (pVal.ItemChanged && pVal.ActionSuccess)
					{
						callaza_i_bAktualizaciaCRorOR = true;
						CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);

						// Type "6" account lists belong to one row number. A new number discards
						// the lists held for the old one, but CALLAZA_EOR edits keep them.
						if (callaza_i_sPRT == "6" && pVal.ItemUID == "CALLAZA_ECR")
						{
							// The part tables are reached through the properties; for type "6"
							// they were created when the template was applied.
							CALLAZA_p_SAB6UctyAKT1.Clear();
							CALLAZA_p_SAB6UctyAKT2.Clear();
							CALLAZA_p_SAB6UctyPAS5.Clear();
						}
					}
				break;
					
				case "CALLAZA_EAKT1":
				case "CALLAZA_EAKT2":
				case "CALLAZA_EPAS5":
					if (pVal.ItemChanged && pVal.ActionSuccess)
					{
						// An account edit counts as a change to the row and may re-enable the
						// update button.
						CALLAZA_m_HandleBAKT();

						if (callaza_i_sPRT == "6")
						{
							// Only the list of the edited part is emptied; the other two parts
							// keep their accounts.
							switch (pVal.ItemUID)
							{
								case "CALLAZA_EAKT1":
									CALLAZA_p_SAB6UctyAKT1.Clear();
								break;

								case "CALLAZA_EAKT2":
									CALLAZA_p_SAB6UctyAKT2.Clear();
								break;

								case "CALLAZA_EPAS5":
									CALLAZA_p_SAB6UctyPAS5.Clear();
								break;
							}
						}
					}
				break;
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion

		#region VLASTNE METODY

		/// <summary>
		/// The seven SQL texts come from the form's XML source by position 1..7. They keep
		/// placeholders such as callaza_parameter1 that are replaced with string Replace before each
		/// use.
		/// </summary>
		private void CALLAZA_m_SettingFormSelects()
		{
			// Position 1: template list, run without placeholders.
			callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			// Position 2: matrix rows of one template.
			callaza_i_sSelectPredpisySuvaha = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			// Position 3: preset template read on load.
			callaza_i_sSelectNastavenaSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			// Position 4: designations for the CALLAZA_COR combo.
			callaza_i_sSelectOznacenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			// Position 5: stored accounts of one row.
			callaza_i_sSelectSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			// Position 6: empty result that only provides the account table schema.
			callaza_i_sSelectSAB6UctyTop0 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			// Position 7: account check used before a save.
			callaza_i_sSelectSAB6UctyOverenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
		}

		private void CALLAZA_m_LoadForm()
		{
			// All six toolbar icons are switched off; the form is driven only by its own buttons.
			CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
			callaza_i_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MPSUV"];
			
			// The same query fills the combo and, in a separate read, the table that
			// CALLAZA_m_HandleCSAB searches by code.
			CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamSablon, true);
			callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);

			// CALLAZA_TCZP1 takes its text from its own item description and stays hidden until an
			// "QUAMEZO" CZ template is chosen.
			CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Description;
			CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;

			// An empty result leaves the combo empty and the matrix unloaded until the user picks
			// a template.
			string callaza_l_sSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectNastavenaSablona);

			if (callaza_l_sSablona != "")
			{
				CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_l_sSablona;
				// During load callaza_i_sSablonaOld is still empty, so a refused preset ends with
				// an empty combo either way.
				if (!CALLAZA_m_HandleCSABPermitted())
				{
					CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
				}
				else
				{
					CALLAZA_m_HandleCSAB();
					// Passing true suppresses the status bar messages during the first load.
					CALLAZA_m_RefreshMatrix(true);
				}
			}
			
			// "0" is the default CALLAZA_CPSR value for new rows. The double-click filter also reads
			// Col3, which maps to this item.
			CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";
		}

		/// <summary>
		/// Resets every edit item to its default value and empties all account tables held for the
		/// previous row.
		/// </summary>
		private void CALLAZA_m_VyprazdneniePoloziek()
		{
			try
			{
				// The update button stays off until an edit re-enables it through
				// CALLAZA_m_HandleBAKT.
				CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);

				// Flag columns give their option value and all other columns give "". The three
				// flag columns share CALLAZA_OPZ, and Hashtable order is not fixed, so the option
				// is set explicitly below.
				foreach (DictionaryEntry callaza_l_dElement in callaza_i_htMapovanie)
				{
					if (callaza_i_htMapovanieValue.ContainsKey(callaza_l_dElement.Key))
					{
						CALLAZA_p_Items[callaza_l_dElement.Value.ToString()].CALLAZA_p_Value = callaza_i_htMapovanieValue[callaza_l_dElement.Key].ToString();
					}
					else
					{
						CALLAZA_p_Items[callaza_l_dElement.Value.ToString()].CALLAZA_p_Value = "";
					}

					CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
				}

				// Option "1" is the state with none of PZ, PZR and PZS set; the save methods write
				// "N" for all three when it is chosen.
				CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value = "1";

				// The template description decides which flag options may be used.
				string callaza_l_sValue = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox.Selected.Description;

				// For these listed template descriptions the options CALLAZA_OPZR and CALLAZA_OPZS
				// are disabled; every other template enables them.
				if (callaza_l_sValue == "suvaha2003sk_1" || callaza_l_sValue == "suvaha2007sk_1" || callaza_l_sValue == "suvahaROPO2006sk_1" || callaza_l_sValue == "suvahaNUJ2006sk_1" || callaza_l_sValue == "suvahaNUJ2008sk_1"
					|| callaza_l_sValue == "suvahaROPO2007sk_1" || callaza_l_sValue == "suvahaNUJ2009sk_1")
				{
					CALLAZA_m_SwitchItemEnable("CALLAZA_OPZR", false);
					CALLAZA_m_SwitchItemEnable("CALLAZA_OPZS", false);
				}
				else
				{
					CALLAZA_m_SwitchItemEnable("CALLAZA_OPZR", true);
					CALLAZA_m_SwitchItemEnable("CALLAZA_OPZS", true);
				}

				CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";

				// The checks for null are needed because the account tables are created only once
				// a type "6" template is applied.
				if (callaza_i_dtSAB6Ucty != null)
				{
					callaza_i_dtSAB6Ucty.Clear();
				}

				if (callaza_i_dtSAB6UctyAKT1 != null)
				{
					callaza_i_dtSAB6UctyAKT1.Clear();
				}

				if (callaza_i_dtSAB6UctyAKT2 != null)
				{
					callaza_i_dtSAB6UctyAKT2.Clear();
				}

				if (callaza_i_dtSAB6UctyPAS5 != null)
				{
					callaza_i_dtSAB6UctyPAS5.Clear();
				}
			}
			catch (Exception callaza_l_oExc)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_VyprazdneniePoloziek: " + callaza_l_oExc.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Reloads the matrix for callaza_i_sTemplateSuvaha. With no template chosen it only shows the
		/// message from CALLAZA_m_TestCSAB.
		/// </summary>
		public void CALLAZA_m_RefreshMatrix(bool callaza_a_bLoadForm)
		{
			string callaza_l_sSelectMatrix = "";
			string callaza_l_sMessage = "";

			try
			{
				if (CALLAZA_m_TestCSAB(out callaza_l_sMessage))
				{
					// Status bar messages are shown only for reloads after the first load.
					if (!callaza_a_bLoadForm)
					{
						CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
					}

					// The template code replaces callaza_parameter1 as it stands, without doubling
					// quotes.
					callaza_l_sSelectMatrix = callaza_i_sSelectPredpisySuvaha.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha);

					// The form is frozen while the matrix is cleared, refilled from the query, set
					// to automatic selection and redrawn, then unfrozen.
					CALLAZA_p_SboForm.Freeze(true);

					callaza_i_clsMatrix.CALLAZA_m_Clear();
					callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_l_sSelectMatrix);
					callaza_i_clsMatrix.CALLAZA_m_SelectionModeAuto();
					callaza_i_clsMatrix.CALLAZA_m_Update();

					CALLAZA_p_SboForm.Freeze(false);

					if (!callaza_a_bLoadForm)
					{
						// Clears the loading message once the matrix is filled.
						CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
					}
				}
				else
				{
					// No template chosen: only the message is shown and the matrix keeps its
					// previous content.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMessage, 1, "", "", "");
				}
			}
			catch (Exception callaza_l_oExc)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_RefreshMatrix: " + callaza_l_oExc.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Copies matrix row callaza_a_iRow into the edit items and, for type "6" templates, reads
		/// its stored accounts into the three part tables.
		/// </summary>
		private void CALLAZA_m_NacitanieHodnotRiadku(int callaza_a_iRow)
		{
			string callaza_l_sMethodeName = "CALLAZA_m_NacitanieHodnotRiadku";
			string callaza_l_sPmValue;
			string callaza_l_sPmItemUID;

			try
			{
				// Nothing is loaded unless the matrix reports at least one selected row.
				if (callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows().Count > 0)
				{
					// The record is a one-row table whose columns carry the matrix column names,
					// so each column name can be looked up in callaza_i_htMapovanie.
					DataTable callaza_l_dtRecord = callaza_i_clsMatrix.CALLAZA_m_GetRecord(callaza_a_iRow);

					CALLAZA_p_SboForm.Freeze(true);

					foreach (DataColumn callaza_l_dcColumn in callaza_l_dtRecord.Columns)
					{
						// Col0 has no entry in callaza_i_htMapovanie, so it must be skipped or the
						// lookup would be null.
						if (callaza_l_dcColumn.ColumnName != "Col0")
						{
							callaza_l_sPmValue = callaza_l_dtRecord.Rows[0][callaza_l_dcColumn.ColumnName].ToString();
							callaza_l_sPmItemUID = callaza_i_htMapovanie[callaza_l_dcColumn.ColumnName].ToString();

							if (callaza_i_htMapovanieValue.ContainsKey(callaza_l_dcColumn.ColumnName))
							{
								// A flag column sets CALLAZA_OPZ only when its value is "Y". Rows with
								// no "Y" keep the "1" set by CALLAZA_m_VyprazdneniePoloziek.
								if (callaza_l_dtRecord.Rows[0][callaza_l_dcColumn.ColumnName].ToString() == "Y")
								{
									CALLAZA_p_Items[callaza_l_sPmItemUID].CALLAZA_p_ValueConverted = callaza_i_htMapovanieValue[callaza_l_dcColumn.ColumnName].ToString();
								}
							}
							else
							{
								// Plain columns are copied as text, for example Col1 into
								// CALLAZA_EPSU, which later gives the row key.
								CALLAZA_p_Items[callaza_l_sPmItemUID].CALLAZA_p_ValueConverted = callaza_l_sPmValue;
							}
						}
					}

					CALLAZA_p_SboForm.Freeze(false);

					// The accounts query uses the row key just copied into CALLAZA_EPSU, so it
					// must run after the column loop.
					if (callaza_i_sPRT == "6")
					{
						string callaza_l_sSAB6Ucty = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value);
						callaza_l_sSAB6Ucty = callaza_l_sSAB6Ucty.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha);
						// For this read, callaza_parameter21 is filled with "" and callaza_parameter22
						// with the quote-doubled row number. The write and delete paths fill
						// callaza_parameter21 with "--" and leave callaza_parameter22 unreplaced.
						callaza_l_sSAB6Ucty = callaza_l_sSAB6Ucty.Replace("callaza_parameter21", "");
						callaza_l_sSAB6Ucty = callaza_l_sSAB6Ucty.Replace("callaza_parameter22", CALLAZA_m_SqlText(CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value));

						// The result replaces callaza_i_dtSAB6Ucty; the write path later reads it
						// again with its own placeholders.
						callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSAB6Ucty);

						// The part tables are emptied first so they hold only this row's accounts;
						// they already exist because the template is of type "6".
						callaza_i_dtSAB6UctyAKT1.Clear();
						callaza_i_dtSAB6UctyAKT2.Clear();
						callaza_i_dtSAB6UctyPAS5.Clear();

						DataRow callaza_l_dtRowNew = null;

						foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6Ucty.Rows)
						{
							// Each stored account goes to its part table by U_CALLAZA_CAST. Only
							// U_CALLAZA_UCET is copied.
							switch (callaza_l_dtRow["U_CALLAZA_CAST"].ToString())
							{
								case "AKT1":
									callaza_l_dtRowNew = callaza_i_dtSAB6UctyAKT1.NewRow();
									callaza_l_dtRowNew["U_CALLAZA_UCET"] = callaza_l_dtRow["U_CALLAZA_UCET"];
									callaza_i_dtSAB6UctyAKT1.Rows.Add(callaza_l_dtRowNew);
								break;

								case "AKT2":
									callaza_l_dtRowNew = callaza_i_dtSAB6UctyAKT2.NewRow();
									callaza_l_dtRowNew["U_CALLAZA_UCET"] = callaza_l_dtRow["U_CALLAZA_UCET"];
									callaza_i_dtSAB6UctyAKT2.Rows.Add(callaza_l_dtRowNew);
								break;

								case "PAS5":
									callaza_l_dtRowNew = callaza_i_dtSAB6UctyPAS5.NewRow();
									callaza_l_dtRowNew["U_CALLAZA_UCET"] = callaza_l_dtRow["U_CALLAZA_UCET"];
									callaza_i_dtSAB6UctyPAS5.Rows.Add(callaza_l_dtRowNew);
								break;
							}
						}
					}
				}
			}
			catch (Exception callaza_l_oExc)
			{
				// Errors are only shown; the form may then hold a partly loaded row.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + "." + callaza_l_sMethodeName + ": " + callaza_l_oExc.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Deletes the selected rows, which must all have Col3 = "0". Rows with Col7 "CALLAZA" are not
		/// deleted; they are updated with U_CALLAZA_CALLAZA = "DFD".
		/// </summary>
		private void CALLAZA_m_VymazRiadku()
		{
			try
			{
				// Row numbers of the selected matrix rows; nothing happens when none is selected.
				ArrayList callaza_l_alSelectedRows = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();

				if (callaza_l_alSelectedRows.Count > 0)
				{
					DataTable callaza_l_dtRecords = callaza_i_clsMatrix.CALLAZA_m_GetRecords(callaza_l_alSelectedRows);

					// If any selected row has Col3 other than "0", the whole delete is refused
					// with a message and no row is touched.
					if (callaza_l_dtRecords.Select("Col3<>'0'").Length == 0)
					{
						// Added before the loop and again before each row updated in the CALLAZA
						// branch, as the type "6" account delete empties the shared values.
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");

						string callaza_l_sKey = "";
						string callaza_l_sSAB6FKey = "";

						foreach (DataRow callaza_l_dtRow in callaza_l_dtRecords.Rows)
						{
							// Col1 holds the row key; the unpadded value is kept for the account
							// delete before padding.
							callaza_l_sKey = callaza_l_dtRow["Col1"].ToString();
							
							if (callaza_i_sPRT == "6")
							{
								// For type "6" each row gets its own transaction, covering the row
								// and its accounts.
								CALLAZA_p_SboCompany.StartTransaction();
								callaza_l_sSAB6FKey = callaza_l_sKey;
							}

							// Record keys are padded to 8 characters by CALLAZA_m_DoplnNaPocetZnakov.
							callaza_l_sKey = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_sKey, 8);

							CALLAZA_RecordResult callaza_l_rrRecordResult;
							
							if (callaza_l_dtRow["Col7"].ToString() == "CALLAZA")
							{
								CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
								// Only the marker field is written; passing null for the changed
								// items leaves the edit items out of this update.
								callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_l_sKey, null, CALLAZA_p_AdditiveValues);
							}
							else
							{
								callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, callaza_l_sKey);
							}

							// A failed row shows its error and rolls back its own transaction, and
							// the loop goes on with the next selected row.
							if (callaza_l_rrRecordResult.CALLAZA_p_IsError)
							{
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");

								if (callaza_i_sPRT == "6" && CALLAZA_p_SboCompany.InTransaction)
								{
									CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
								}
							}
							else
							{
								if (callaza_i_sPRT == "6")
								{
									// Accounts are deleted inside the row's transaction before it
									// is committed.
									CALLAZA_m_SAB6VymazAnalytik(callaza_l_sSAB6FKey);
									
									if (CALLAZA_p_SboCompany.InTransaction)
									{
										CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
									}
								}
							}
						}

						// The matrix is reloaded once, after all selected rows were handled.
						CALLAZA_m_RefreshMatrix(false);

						// The first selected row number is used to select and then deselect that
						// row again, but only when it is above 1 and still within the reloaded row
						// count.
						int callaza_l_iRow = int.Parse(callaza_l_alSelectedRows[0].ToString());

						if (callaza_l_iRow > 1 && callaza_l_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
						{
							callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, true, false);
							callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, false, false);
						}
					}
					else
					{
						// The refusal message uses the cancel caption as its button.
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VymazRiadku_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
				}
			}
			catch (Exception callaza_l_oExc)
			{
				// An exception rolls back any open transaction and is only shown; rows already
				// committed stay committed.
				if (CALLAZA_p_SboCompany.InTransaction)
				{
					CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
				}

				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_VymazRiadku: " + callaza_l_oExc.Message, 1, "", "", "");
			}
			finally
			{
				// CALLAZA_p_AdditiveValues is shared by all record calls, so it must always be emptied
				// here.
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		/// <summary>
		/// Saves the edited row under the key in CALLAZA_EPSU. When CALLAZA_EDFX is "CALLAZA", the existing
		/// record is only marked "DFD" and the edits go into a new record instead.
		/// </summary>
		private void CALLAZA_m_UpdateRiadku()
		{
			string callaza_l_sKey = "";
			CALLAZA_RecordResult callaza_l_rrRecordResult = null;

			try
			{
				// Selected rows are captured before the save, since the matrix reload after it
				// replaces the rows.
				ArrayList callaza_l_alSelectedRows = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
				string callaza_l_sErrorDescription = "";

				// Missing mandatory items stop the save with the message prepared by the check.
				if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrorDescription))
				{
					// The account combination check shows its own message when it fails.
					if (CALLAZA_m_KontrolaSpravnostiVyplnenia())
					{
						callaza_l_sKey = CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value;

						// The account check runs with this row's key as callaza_parameterFK before
						// any write starts.
						if (CALLAZA_m_KontrolaSAB6UctyOverenie(callaza_l_sKey))
						{
							if (callaza_i_sPRT == "6")
							{
								// For type "6" one transaction covers the row write and the
								// account write.
								CALLAZA_p_SboCompany.StartTransaction();
							}

							if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
							{
								// The existing record gets only the "DFD" marker; a failure
								// throws, so the catch below rolls back and rethrows.
								CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
								callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_l_sKey, null, CALLAZA_p_AdditiveValues);
								if (callaza_l_rrRecordResult.CALLAZA_p_IsError)
								{
									throw new Exception(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription);
								}
								// Emptied so the marker is not carried into the values of the new
								// record.
								CALLAZA_p_AdditiveValues.Clear();
								callaza_i_bAktualizaciaCALLAZA = true;
							}

							// Every row field is added from the edit items, with the template code
							// from the combo and the flags derived from CALLAZA_OPZ.
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableName, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("OR", callaza_i_sUserTableName, "U_CALLAZA_OR", CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSR", callaza_i_sUserTableName, "U_CALLAZA_PSR", CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT1", callaza_i_sUserTableName, "U_CALLAZA_AKT1", CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT2", callaza_i_sUserTableName, "U_CALLAZA_AKT2", CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value);
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PAS5", callaza_i_sUserTableName, "U_CALLAZA_PAS5", CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value);
							// Exactly one of PZ, PZR and PZS becomes "Y" when CALLAZA_OPZ is "2", "3"
							// or "4". For example, CALLAZA_OPZ "3" gives N, Y, N.
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZ", callaza_i_sUserTableName, "U_CALLAZA_PZ", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col8"].ToString() ? "Y" : "N");
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZR", callaza_i_sUserTableName, "U_CALLAZA_PZR", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col9"].ToString() ? "Y" : "N");
							CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZS", callaza_i_sUserTableName, "U_CALLAZA_PZS", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col11"].ToString() ? "Y" : "N");

							if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
							{
								// The insert writes the new key back into callaza_l_sKey. The accounts
								// and CALLAZA_EPSU then use that key.
								callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out callaza_l_sKey, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
							}
							else
							{
								// A normal update writes the edited values back under the same
								// key.
								callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_l_sKey, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
							}

							if (!callaza_l_rrRecordResult.CALLAZA_p_IsError)
							{
								if (callaza_i_sPRT == "6")
								{
									// Writes the part tables under the key just written; an error
									// there throws into the catch below, which rolls back the row
									// write too.
									CALLAZA_m_SAB6ZapisAnalytik(callaza_l_sKey);
									// CALLAZA_EPSU gets the key actually written, which is new after
									// the CALLAZA branch.
									CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value = callaza_l_sKey;

									if (CALLAZA_p_SboCompany.InTransaction)
									{
										CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
									}
								}

								// Reloads the matrix so it shows the saved row.
								CALLAZA_m_RefreshMatrix(false);

								if (callaza_l_alSelectedRows.Count > 0)
								{
									int callaza_l_iRow = int.Parse(callaza_l_alSelectedRows[0].ToString());

									if (callaza_l_iRow > 1 && callaza_l_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
									{
										callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, true, false);
										callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, false, false);
									}
								}

								// The update button stays off until the next edit.
								CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
							}
							else
							{
								// A failed row write rolls back any open transaction and shows the
								// error without throwing.
								if (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
								{
									CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
								}

								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
							}
						}
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception callaza_l_oExc)
			{
				if (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
				}

				// The error is rethrown with the method name and leaves the button handler.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_UpdateRiadku :: " + callaza_l_oExc.Message);
			}
			finally
			{
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		/// <summary>
		/// Saves the edit items as a new CALLAZA_VPSU record and, for type "6", stores its account
		/// lists under the new key.
		/// </summary>
		private void CALLAZA_m_InsertRiadku()
		{
			string callaza_l_sKey = "";

			try
			{
				ArrayList callaza_l_alSelectedRows = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
				string callaza_l_sErrorDescription = "";

				if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrorDescription))
				{
					// The row has no key yet, so the account check runs with "-1" as
					// callaza_parameterFK.
					if (CALLAZA_m_KontrolaSpravnostiVyplnenia() && CALLAZA_m_KontrolaSAB6UctyOverenie("-1"))
					{
						if (callaza_i_sPRT == "6")
						{
							CALLAZA_p_SboCompany.StartTransaction();
						}

						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableName, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("OR", callaza_i_sUserTableName, "U_CALLAZA_OR", CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSR", callaza_i_sUserTableName, "U_CALLAZA_PSR", CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT1", callaza_i_sUserTableName, "U_CALLAZA_AKT1", CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT2", callaza_i_sUserTableName, "U_CALLAZA_AKT2", CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PAS5", callaza_i_sUserTableName, "U_CALLAZA_PAS5", CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value);
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZ", callaza_i_sUserTableName, "U_CALLAZA_PZ", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col8"].ToString() ? "Y" : "N");
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZR", callaza_i_sUserTableName, "U_CALLAZA_PZR", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col9"].ToString() ? "Y" : "N");
						CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZS", callaza_i_sUserTableName, "U_CALLAZA_PZS", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col11"].ToString() ? "Y" : "N");

						// The new record key comes back through callaza_l_sKey.
						CALLAZA_RecordResult callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out callaza_l_sKey, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

						if (!callaza_l_rrRecordResult.CALLAZA_p_IsError)
						{
							if (callaza_i_sPRT == "6")
							{
								// Accounts are written under the new key, and CALLAZA_EPSU gets
								// that key so a later update addresses the new record.
								CALLAZA_m_SAB6ZapisAnalytik(callaza_l_sKey);
								CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value = callaza_l_sKey;

								if (CALLAZA_p_SboCompany.InTransaction)
								{
									CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
								}
							}

							// Reloads the matrix so it shows the inserted row.
							CALLAZA_m_RefreshMatrix(false);

							if (callaza_l_alSelectedRows.Count > 0)
							{
								int callaza_l_iRow = int.Parse(callaza_l_alSelectedRows[0].ToString());

								if (callaza_l_iRow > 1 && callaza_l_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
								{
									callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, true, false);
									callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iRow, false, false);
								}
							}

							CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);

							// If the loaded row was marked "CALLAZA" in CALLAZA_EDFX, the update
							// button stays locked until another row is loaded.
							if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
							{
								callaza_i_bAktualizaciaCALLAZA = true;
							}
						}
						else
						{
							// A failed insert rolls back any open transaction and shows the error
							// without throwing.
							if (CALLAZA_p_SboCompany.InTransaction)
							{
								CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
							}

							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
						}
					}
				}
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception callaza_l_oExc)
			{
				if (CALLAZA_p_SboCompany.InTransaction)
				{
					CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
				}

				// The error is rethrown with the method name and leaves the button handler.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_InsertRiadku :: " + callaza_l_oExc.Message);
			}
			finally
			{
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		/// <summary>
		/// Accepts the account items only when AKT1 or AKT2 is filled and PAS5 is empty, or when
		/// only PAS5 is filled. For example AKT1 "x" with PAS5 "" passes, PAS5 "y" alone passes,
		/// while AKT1 "x" with PAS5 "y", or all three empty, shows the message and returns false.
		/// </summary>
		private bool CALLAZA_m_KontrolaSpravnostiVyplnenia()
		{
			bool callaza_l_bValue = false;

			if (CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value == "" && CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value == "" && CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value == ""
				|| (CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value != "" || CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value != "")
				&& (CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value != ""))
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSpravnostiVyplnenia_01"), 1, "", "", "");
			}
			else
			{
				callaza_l_bValue = true;
			}

			return callaza_l_bValue;
		}

		/// <summary>
		/// Applies the chosen template: stores its code, reads state and U_CALLAZA_PRT, sets visibility
		/// and enabling, and finally clears the edit items.
		/// </summary>
		private void CALLAZA_m_HandleCSAB()
		{
			// The code is stored even when the template list has no matching row.
			callaza_i_sTemplateSuvaha = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

			if (callaza_i_dtZoznamSablon != null)
			{
				// The code is placed inside quotes of a DataTable filter on column Kod.
				DataRow[] callaza_l_drFound = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateSuvaha + "'");

				// A code not in the list leaves callaza_i_sPRT and the item layout from the previous
				// template.
				if (callaza_l_drFound.GetLength(0) > 0)
				{
					callaza_i_sPRT = callaza_l_drFound[0]["U_CALLAZA_PRT"].ToString();
					string callaza_l_sStat = callaza_l_drFound[0]["Stat"].ToString();

					// "CZ" templates take row number and designation from the CALLAZA_COR combo, so
					// CALLAZA_ECR is disabled and CALLAZA_EOR becomes mandatory.
					if (callaza_l_sStat == "CZ")
					{
						CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", false);
						CALLAZA_m_SwitchItemEnable("CALLAZA_COR", true);
						CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", false);
						CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = true;
						// The designation combo is refilled with the entries of this template.
						CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOznacenie.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha), true);

						// For "CZ" templates the items of callaza_i_aCZVisibleItems, including the
						// insert, update and delete buttons, are hidden.
						foreach (string callaza_l_sItemVisibleFalse in callaza_i_aCZVisibleItems)
						{
							CALLAZA_p_Items[callaza_l_sItemVisibleFalse].CALLAZA_p_SboItem.Visible = false;
						}

						if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("QUAMEZO"))
						{
							CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = true;

							foreach (string callaza_l_sItemVisibleTrue in callaza_i_aCZFinPredlVisibleItems)
							{
								CALLAZA_p_Items[callaza_l_sItemVisibleTrue].CALLAZA_p_SboItem.Visible = true;
							}
						}
						else
						{
							CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;

							foreach (string callaza_l_sItemVisibleTrue in callaza_i_aCZFinPredlVisibleItems)
							{
								CALLAZA_p_Items[callaza_l_sItemVisibleTrue].CALLAZA_p_SboItem.Visible = false;
							}
						}
					}
					else
					{
						// Templates of any other state enable CALLAZA_ECR, disable CALLAZA_COR and
						// make CALLAZA_EOR optional.
						CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", true);
						CALLAZA_m_SwitchItemEnable("CALLAZA_COR", false);
						CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", true);
						CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = false;

						foreach (string callaza_l_sItemVisibleTrue in callaza_i_aCZVisibleItems)
						{
							CALLAZA_p_Items[callaza_l_sItemVisibleTrue].CALLAZA_p_SboItem.Visible = true;
						}

						CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;

						foreach (string callaza_l_sItemVisibleTrue in callaza_i_aCZFinPredlVisibleItems)
						{
							if (callaza_l_sItemVisibleTrue == "CALLAZA_BZUR")
							{
								CALLAZA_p_Items[callaza_l_sItemVisibleTrue].CALLAZA_p_SboItem.Visible = false;
							}
							else
							{
								CALLAZA_p_Items[callaza_l_sItemVisibleTrue].CALLAZA_p_SboItem.Visible = true;
							}
						} 
					}

					// The three account buttons are shown only for type "6".
					if (callaza_i_sPRT != "6")
					{
						CALLAZA_p_Items["CALLAZA_BAKT1"].CALLAZA_p_SboItem.Visible = false;
						CALLAZA_p_Items["CALLAZA_BAKT2"].CALLAZA_p_SboItem.Visible = false;
						CALLAZA_p_Items["CALLAZA_BPAS5"].CALLAZA_p_SboItem.Visible = false;
					}
					else
					{
						// The schema table is read once; its clones are empty part tables with the
						// same columns, later only cleared and refilled.
						if (callaza_i_dtSAB6Ucty == null)
						{
							callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSAB6UctyTop0);
						}

						if (callaza_i_dtSAB6UctyAKT1 == null)
						{
							callaza_i_dtSAB6UctyAKT1 = callaza_i_dtSAB6Ucty.Clone();
						}

						if (callaza_i_dtSAB6UctyAKT2 == null)
						{
							callaza_i_dtSAB6UctyAKT2 = callaza_i_dtSAB6Ucty.Clone();
						}

						if (callaza_i_dtSAB6UctyPAS5 == null)
						{
							callaza_i_dtSAB6UctyPAS5 = callaza_i_dtSAB6Ucty.Clone();
						}

						CALLAZA_p_Items["CALLAZA_BAKT1"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_BAKT2"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_BPAS5"].CALLAZA_p_SboItem.Visible = true;
					}
				}
			}

			// Runs in every case, also when the code was not found or the list was null, so the
			// edit items always start from their defaults.
			CALLAZA_m_VyprazdneniePoloziek();
		}

		/// <summary>
		/// Checks the combo value itself, not callaza_i_sTemplateSuvaha, and returns false with a
		/// message text when it is empty.
		/// </summary>
		private bool CALLAZA_m_TestCSAB(out string callaza_a_sErrMessage)
		{
			bool callaza_l_bResult = true;
			callaza_a_sErrMessage = string.Empty;

			if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value == "")
			{
				callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestCSAB_01");
				callaza_l_bResult = false;
			}

			return callaza_l_bResult;
		}

		/// <summary>
		/// Splits the chosen designation at its first space: the text before it goes to CALLAZA_ECR and
		/// the trimmed rest to CALLAZA_EOR. For example, "12 A.I. x" gives "12" and "A.I. x". The value
		/// must contain a space.
		/// </summary>
		private void CALLAZA_m_HandleCOR()
		{
			// Both items are emptied first, so an empty designation leaves both empty.
			CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
			CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = "";

			string callaza_l_sValue = CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_Value;

			if (callaza_l_sValue != "")
			{
				// Position of the first space only; further spaces stay in the designation part.
				int callaza_l_iPos = callaza_l_sValue.IndexOf(" ");

				CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = callaza_l_sValue.Substring(0, callaza_l_iPos);
				CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = callaza_l_sValue.Substring(callaza_l_iPos + 1).Trim();
			}
		}

		/// <summary>
		/// Checks before the account form opens. The account must end with "A" and a row number
		/// must be set. The account and its item UID are kept for CALLAZA_FVU2 through CALLAZA_p_SAB6UcetA
		/// and CALLAZA_p_SAB6ItemA.
		/// </summary>
		private bool CALLAZA_m_SAB6UcetAKontrola(string callaza_a_sItemUID)
		{
			bool callaza_l_bValue = false;

			try
			{
				// Account and item UID are stored before the check, so they are set even when it
				// fails.
				callaza_i_sSAB6UcetA = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value;
				callaza_i_sSAB6ItemA = callaza_a_sItemUID;

				// The check is case-sensitive: "211A" passes, "211a" does not.
				if (callaza_i_sSAB6UcetA.EndsWith("A"))
				{
					if (CALLAZA_p_Riadok == "")
					{
						// %par1% in the message is replaced with the caption of the row number
						// label.
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_02").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LCR"].CALLAZA_p_SboStaticText.Caption), 1, "", "", "");
					}
					else
					{
						callaza_l_bValue = true;
					}
				}
				else
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_01"), 1, "", "", "");
				}
			}
			catch (Exception callaza_l_oExc)
			{
				// Both stored values are reset before the error is rethrown with the method name.
				callaza_i_sSAB6UcetA = "";
				callaza_i_sSAB6ItemA = "";
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SAB6UcetAKontrola :: " + callaza_l_oExc.Message);
			}

			return callaza_l_bValue;
		}

		/// <summary>
		/// Writes the three part tables to CALLAZA_VPNU for row key callaza_a_sFKey. Stored records are
		/// reused in order by key, surplus ones are deleted from the end, and missing ones are
		/// inserted.
		/// </summary>
		private void CALLAZA_m_SAB6ZapisAnalytik(string callaza_a_sFKey)
		{
			string callaza_l_sKey = "";
			CALLAZA_RecordResult callaza_l_rrRecordResult = null;

			try
			{
				// callaza_parameter21 becomes "--" here, and the row key and template code fill
				// the other placeholders.
				string callaza_l_sSAB6Ucty = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey);
				callaza_l_sSAB6Ucty = callaza_l_sSAB6Ucty.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha);
				callaza_l_sSAB6Ucty = callaza_l_sSAB6Ucty.Replace("callaza_parameter21", "--");
				
				// Reads the records already stored for this row key, in the order returned by the
				// query.
				callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSAB6Ucty);

				// Number of accounts wanted, summed over all three parts.
				int callaza_l_iPocetMaterezegistricny = callaza_i_dtSAB6UctyAKT1.Rows.Count + callaza_i_dtSAB6UctyAKT2.Rows.Count + callaza_i_dtSAB6UctyPAS5.Rows.Count;

				// Surplus stored records are deleted from the last one down. For example 5 stored
				// and 3 wanted deletes the records at positions 4 and 3; delete errors are only
				// shown.
				if (callaza_i_dtSAB6Ucty.Rows.Count > callaza_l_iPocetMaterezegistricny)
				{
					for (int callaza_l_iCounter = callaza_i_dtSAB6Ucty.Rows.Count; callaza_l_iCounter > callaza_l_iPocetMaterezegistricny; callaza_l_iCounter--)
					{
						callaza_l_sKey = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[(callaza_l_iCounter - 1)]["U_CALLAZA_PNU"].ToString(), 8);
						callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameUctyA, callaza_l_sKey);

						if (callaza_l_rrRecordResult.CALLAZA_p_IsError)
						{
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
						}
					}
				}

				// From here the count means stored records. callaza_l_iPocitadlo runs across all three
				// parts, so one stored record may change part. For example, 2 stored and 4 wanted
				// updates 2 and inserts 2.
				callaza_l_iPocetMaterezegistricny = callaza_i_dtSAB6Ucty.Rows.Count;
				int callaza_l_iPocitadlo = 0;

				// Emptied so no row field from the caller leaks into the account records.
				CALLAZA_p_AdditiveValues.Clear();

				foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6UctyAKT1.Rows)
				{
					// Each account record gets the row key, template code, row number, the fixed
					// value "SUV", its part name and the account.
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", callaza_i_sTemplateSuvaha);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "SUV");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "AKT1");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", callaza_l_dtRow["U_CALLAZA_UCET"].ToString());

					// While stored records remain, the next one is updated with this account and
					// the shared counter moves on. For example with AKT1 holding 2, AKT2 holding 1
					// and 2 stored, both AKT1 accounts update stored records and the AKT2 account
					// is inserted.
					if (callaza_l_iPocitadlo < callaza_l_iPocetMaterezegistricny)
					{
						callaza_l_sKey = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[callaza_l_iPocitadlo]["U_CALLAZA_PNU"].ToString(), 8);
						callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameUctyA, callaza_l_sKey, null, CALLAZA_p_AdditiveValues);
						callaza_l_iPocitadlo++;
					}
					else
					{
						// No stored record is left, so a new one is inserted.
						callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableNameUctyA, out callaza_l_sKey, null, CALLAZA_p_AdditiveValues);
					}

					// Any failed write shows its error and throws, which the caller turns into a
					// rollback of the whole save.
					if (callaza_l_rrRecordResult.CALLAZA_p_IsError)
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
						throw new Exception(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription);
					}

					// Values are emptied after each account so the next one starts fresh.
					CALLAZA_p_AdditiveValues.Clear();
				}

				// Same steps for part AKT2, continuing the counter left by AKT1.
				foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6UctyAKT2.Rows)
				{
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", callaza_i_sTemplateSuvaha);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "SUV");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "AKT2");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", callaza_l_dtRow["U_CALLAZA_UCET"].ToString());

					if (callaza_l_iPocitadlo < callaza_l_iPocetMaterezegistricny)
					{
						callaza_l_sKey = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[callaza_l_iPocitadlo]["U_CALLAZA_PNU"].ToString(), 8);
						callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameUctyA, callaza_l_sKey, null, CALLAZA_p_AdditiveValues);
						callaza_l_iPocitadlo++;
					}
					else
					{
						callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableNameUctyA, out callaza_l_sKey, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
					}

					if (callaza_l_rrRecordResult.CALLAZA_p_IsError)
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
						throw new Exception(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription);
					}

					CALLAZA_p_AdditiveValues.Clear();
				}

				// Same steps for part PAS5, continuing the counter left by AKT2.
				foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6UctyPAS5.Rows)
				{
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", callaza_i_sTemplateSuvaha);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "SUV");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "PAS5");
					CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", callaza_l_dtRow["U_CALLAZA_UCET"].ToString());

					if (callaza_l_iPocitadlo < callaza_l_iPocetMaterezegistricny)
					{
						callaza_l_sKey = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[callaza_l_iPocitadlo]["U_CALLAZA_PNU"].ToString(), 8);
						callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameUctyA, callaza_l_sKey, null, CALLAZA_p_AdditiveValues);
						callaza_l_iPocitadlo++;
					}
					else
					{
						callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableNameUctyA, out callaza_l_sKey, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
					}

					if (callaza_l_rrRecordResult.CALLAZA_p_IsError)
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
						throw new Exception(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription);
					}

					CALLAZA_p_AdditiveValues.Clear();
				}
			}
			catch (Exception callaza_l_oExc)
			{
				// Rethrown with the method name so the caller's catch rolls back the transaction.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SAB6ZapisAnalytik :: " + callaza_l_oExc.Message);
			}
			finally
			{
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		/// <summary>
		/// Deletes all CALLAZA_VPNU accounts stored for row key callaza_a_sFKey. Errors are only shown, so
		/// the caller still commits the row delete.
		/// </summary>
		private void CALLAZA_m_SAB6VymazAnalytik(string callaza_a_sFKey)
		{
			string callaza_l_sKey = "";
			CALLAZA_RecordResult callaza_l_rrRecordResult = null;

			try
			{
				// Reads every stored account of the row key with the same placeholder values as
				// the write path.
				string callaza_l_sSAB6Ucty = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey);
				callaza_l_sSAB6Ucty = callaza_l_sSAB6Ucty.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha);
				callaza_l_sSAB6Ucty = callaza_l_sSAB6Ucty.Replace("callaza_parameter21", "--");
				callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSAB6Ucty);
				
				foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6Ucty.Rows)
				{
					// Each account record key is padded to 8 characters before its delete.
					callaza_l_sKey = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_dtRow["U_CALLAZA_PNU"].ToString(), 8);
					callaza_l_rrRecordResult = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameUctyA, callaza_l_sKey);

					if (callaza_l_rrRecordResult.CALLAZA_p_IsError)
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rrRecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
					}
				}
			}
			catch (Exception callaza_l_oExc)
			{
				// Errors are only shown, not rethrown.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_SAB6VymazAnalytik: " + callaza_l_oExc.Message, 1, "", "", "");
			}
			finally
			{
				CALLAZA_p_AdditiveValues.Clear();
			}
		}

		/// <summary>
		/// Runs the check query for each part that holds accounts and collects every conflict it
		/// returns into one message. Returns true only when no part reports a conflict, including
		/// when no part has any accounts.
		/// </summary>
		private bool CALLAZA_m_KontrolaSAB6UctyOverenie(string callaza_a_sFKey)
		{
			bool callaza_l_bValue = false;

			try
			{
				// The row key, template code and quote-doubled row number fill the common
				// placeholders once, before each part adds its own.
				string callaza_l_sSelect = callaza_i_sSelectSAB6UctyOverenie.Replace("callaza_parameterFK", callaza_a_sFKey);
				callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha);
				callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter22", CALLAZA_m_SqlText(CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value));
				string callaza_l_sSelectIn = "";
				string callaza_l_sSelectIn2 = "";
				string callaza_l_sColMsg = "";
				string callaza_l_sMsg = "";

				// Each part is checked only when its table exists and holds rows.
				if (callaza_i_dtSAB6UctyAKT1 != null && callaza_i_dtSAB6UctyAKT1.Rows.Count > 0)
				{
					callaza_l_sSelectIn = callaza_l_sSelect.Replace("callaza_parameter4", "AKT1");

					foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6UctyAKT1.Rows)
					{						
						// Builds a quoted, comma-separated list with quotes doubled, for example
						// accounts 311 and 3'1 give '311', '3''1'.
						callaza_l_sSelectIn2 = callaza_l_sSelectIn2 + (callaza_l_sSelectIn2 == "" ? "" : ", ") + "'" + CALLAZA_m_SqlText(callaza_l_dtRow["U_CALLAZA_UCET"].ToString()) + "'";
					}

					callaza_l_sSelectIn2 = (callaza_l_sSelectIn2 == "" ? "''" : callaza_l_sSelectIn2);
					callaza_l_sSelectIn = callaza_l_sSelectIn.Replace("callaza_parameter3", callaza_l_sSelectIn2);

					// Each returned record adds "account(row number)" to the list, for example
					// 311(12).
					foreach (DataRow callaza_l_dtRow in CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectIn).Rows)
					{
						callaza_l_sColMsg = callaza_l_sColMsg + (callaza_l_sColMsg == "" ? "" : ", ") + callaza_l_dtRow["U_CALLAZA_UCET"].ToString() + "(" + callaza_l_dtRow["U_CALLAZA_CR"].ToString() + ")";
					}

					if (callaza_l_sColMsg != "")
					{
						// The message names the part by its label caption and ends with the
						// account list and a period.
						callaza_l_sMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LAKT1"].CALLAZA_p_SboStaticText.Caption) + callaza_l_sColMsg + ".";
					}
				}

				if (callaza_i_dtSAB6UctyAKT2 != null && callaza_i_dtSAB6UctyAKT2.Rows.Count > 0)
				{
					// Buffers are reset so the AKT2 list and message text start empty.
					callaza_l_sColMsg = "";
					callaza_l_sSelectIn2 = "";

					callaza_l_sSelectIn = callaza_l_sSelect.Replace("callaza_parameter4", "AKT2");

					foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6UctyAKT2.Rows)
					{
						callaza_l_sSelectIn2 = callaza_l_sSelectIn2 + (callaza_l_sSelectIn2 == "" ? "" : ", ") + "'" + CALLAZA_m_SqlText(callaza_l_dtRow["U_CALLAZA_UCET"].ToString()) + "'";
					}

					callaza_l_sSelectIn2 = (callaza_l_sSelectIn2 == "" ? "''" : callaza_l_sSelectIn2);
					callaza_l_sSelectIn = callaza_l_sSelectIn.Replace("callaza_parameter3", callaza_l_sSelectIn2);

					foreach (DataRow callaza_l_dtRow in CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectIn).Rows)
					{
						callaza_l_sColMsg = callaza_l_sColMsg + (callaza_l_sColMsg == "" ? "" : ", ") + callaza_l_dtRow["U_CALLAZA_UCET"].ToString() + "(" + callaza_l_dtRow["U_CALLAZA_CR"].ToString() + ")";
					}

					if (callaza_l_sColMsg != "")
					{
						// Messages of several parts are joined with line breaks.
						callaza_l_sMsg = callaza_l_sMsg + (callaza_l_sMsg == "" ? "" : "\r\n")
							+ CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LAKT2"].CALLAZA_p_SboStaticText.Caption) + callaza_l_sColMsg + ".";
					}
				}

				if (callaza_i_dtSAB6UctyPAS5 != null && callaza_i_dtSAB6UctyPAS5.Rows.Count > 0)
				{
					// Buffers are reset so the PAS5 list and message text start empty.
					callaza_l_sColMsg = "";
					callaza_l_sSelectIn2 = "";

					callaza_l_sSelectIn = callaza_l_sSelect.Replace("callaza_parameter4", "PAS5");

					foreach (DataRow callaza_l_dtRow in callaza_i_dtSAB6UctyPAS5.Rows)
					{
						callaza_l_sSelectIn2 = callaza_l_sSelectIn2 + (callaza_l_sSelectIn2 == "" ? "" : ", ") + "'" + CALLAZA_m_SqlText(callaza_l_dtRow["U_CALLAZA_UCET"].ToString()) + "'";
					}

					callaza_l_sSelectIn2 = (callaza_l_sSelectIn2 == "" ? "''" : callaza_l_sSelectIn2);
					callaza_l_sSelectIn = callaza_l_sSelectIn.Replace("callaza_parameter3", callaza_l_sSelectIn2);

					foreach (DataRow callaza_l_dtRow in CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectIn).Rows)
					{
						callaza_l_sColMsg = callaza_l_sColMsg + (callaza_l_sColMsg == "" ? "" : ", ") + callaza_l_dtRow["U_CALLAZA_UCET"].ToString() + "(" + callaza_l_dtRow["U_CALLAZA_CR"].ToString() + ")";
					}

					if (callaza_l_sColMsg != "")
					{
						callaza_l_sMsg = callaza_l_sMsg + (callaza_l_sMsg == "" ? "" : "\r\n")
							+ CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LPAS5"].CALLAZA_p_SboStaticText.Caption) + callaza_l_sColMsg + ".";
					}
				}

				// Any conflict shows the combined message and makes the check fail.
				if (callaza_l_sMsg != "")
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sMsg, 1, "", "", "");
				}
				else
				{
					callaza_l_bValue = true;
				}
			}
			catch (Exception callaza_l_oExc)
			{
				// Any error counts as a failed check, because callaza_l_bValue stays false.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaSAB6UctyOverenie: " + callaza_l_oExc.Message, 1, "", "", "");
			}

			return callaza_l_bValue;
		}

		/// <summary>
		/// Refuses a template whose description starts with "uzmuj" unless module UZMUJ is
		/// permitted, restoring the previous value; all other templates pass.
		/// </summary>
		private bool CALLAZA_m_HandleCSABPermitted()
		{
			bool callaza_l_bValue = true;

			try
			{
				if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("uzmuj") && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true))
				{
					callaza_l_bValue = false;
					CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld;
				}
			}
			catch (Exception callaza_l_oExc)
			{
				// An error also refuses the template.
				callaza_l_bValue = false;
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleCSABPermitted: " + callaza_l_oExc.Message, 1, "", "", "");
			}

			return callaza_l_bValue;
		}

		/// <summary>
		/// Enables the update button only when neither flag is set; it never disables it.
		/// </summary>
		public void CALLAZA_m_HandleBAKT()
		{
			try
			{
				if (!callaza_i_bAktualizaciaCALLAZA && !callaza_i_bAktualizaciaCRorOR)
				{
					CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", true);
				}
			}
			catch (Exception callaza_l_oExc)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleBAKT: " + callaza_l_oExc.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Doubles single quotes for use inside SQL string literals, for example O'B becomes O''B;
		/// null stays null.
		/// </summary>
		private static string CALLAZA_m_SqlText(string callaza_a_sValue)
		{
			return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
		}

		#endregion
	}
}
