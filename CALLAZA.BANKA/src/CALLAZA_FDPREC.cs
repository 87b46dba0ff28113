/*
 * Maintains KELAR_BPREC records in three kinds selected by callaza_i_sKodCiselnika. Kind M fills
 * lines from a barcode or an item choose-from-list, kind P copies lines from a chosen document of
 * type 18, 20 or 23, and kind D loads lines for a date range. The constructor reads the SQL
 * templates, CALLAZA_m_LoadForm sets up the form, and CALLAZA_m_AddFormInit prepares an empty
 * record. Header edits go through CALLAZA_m_Continue, which opens and fills the matrix once the
 * required fields are set. Add runs CALLAZA_m_CompleteITM1 inside a company transaction, and
 * shared flags steer find, navigation and reload through CALLAZA_m_FindReset and
 * CALLAZA_m_RecordMove.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.BANKA
{
	// Všeobecne predpisovaná cena
	public partial class CALLAZA_FDPREC : CALLAZA_Form
	{
		// Fields of the form (the state its constructor and event handlers keep).
		private ArrayList callaza_i_alSeries, al;
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Set only when the parent object is CALLAZA_SAPMENU. Its CALLAZA_p_KodCiselnika gives the
		/// record kind that every kind-specific switch in this form reads.
		/// </summary>
		private CALLAZA_SAPMENU callaza_i_clsSAPMENU;
		/// <summary>
		/// Choose-from-list references for the three document types and for the item list on
		/// U_KELAR_EA. CALLAZA_m_SetCFL_ItemX returns an existing list unchanged when the reference
		/// passed in is non-null. CALLAZA_m_ResetVariables(false) nulls the three document
		/// references, so the next type change rewrites their condition.
		/// </summary>
		private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_Doc18, callaza_i_sboCFL_Doc20, callaza_i_sboCFL_Doc23, callaza_i_sboCFL_EA;
		private ComboBox callaza_i_sboComboBoxSeries;
		/// <summary>
		/// PREC is the header data source and PREC1 the line data source behind the matrix. Matrix
		/// rows are 1-based and PREC1 records are 0-based, so matrix row r maps to record r - 1 in
		/// every place that pairs them.
		/// </summary>
		private DBDataSource callaza_i_sboDBDataSourcePREC, callaza_i_sboDBDataSourcePREC1;
		private EditText callaza_i_sboEditTextDocNum;
		/// <summary>
		/// Snapshot of header values keyed by item UID. It is filled on validation and combo
		/// changes in add mode, and the line queries and CALLAZA_m_Continue read it instead of the
		/// items. A value that has been typed but not yet validated is therefore not used by those
		/// queries.
		/// </summary>
		private Hashtable callaza_i_htHeadItems;
		private Item callaza_i_sboItemMatrix, callaza_i_sboItemSeries, callaza_i_sboItemSeriesName;
		private Matrix callaza_i_sboMatrix;
		/// <summary>
		/// Flags that carry state between event handlers. Once callaza_i_bDataAddStart is set,
		/// callaza_i_bDataAdded turns true on the first changed item and stays true until a reset,
		/// which makes find and navigation ask for confirmation. The Find and Move flags steer
		/// CALLAZA_m_FindReset and the form-activate handler.
		/// </summary>
		private bool callaza_i_bAddMode, callaza_i_bDataAddStart, callaza_i_bDataAdded, callaza_i_bEndCFL, callaza_i_bFindActivated, callaza_i_bFindCanceled,
		   callaza_i_bFindSelected, callaza_i_bFormReload, callaza_i_bMoveActivated, callaza_i_bMoveSelected, callaza_i_bUpdated;
		/// <summary>
		/// callaza_i_iCFLRow is the row the item choose-from-list last filled, and focus moves
		/// there after the list closes. callaza_i_iMatrixMaxId is the running LineId.
		/// callaza_i_iMatrixRow is the row last clicked in Col0, which delete button 5 acts on.
		/// </summary>
		private int callaza_i_iCFLRow, callaza_i_iMatrixMaxId, callaza_i_iMatrixRow;
		/// <summary>
		/// UID of the single matrix. Several handlers test IndexOf on this text to tell matrix
		/// events from header item events.
		/// </summary>
		private const string callaza_i_sMatrix = "CALLAZA_M";
		/// <summary>
		/// SQL templates read from the form's XML source in the constructor, plus the price and
		/// percent decimals read from admin info at load. Each template keeps its placeholders, and
		/// every use replaces them on a fresh copy.
		/// </summary>
		private string callaza_i_sDocNum, callaza_i_sKodCiselnika, callaza_i_sLastDocEntry, callaza_i_sPercentDec, callaza_i_sPriceDec,
		   callaza_i_sSelectAnySeries, callaza_i_sSelectDefaultSeries, callaza_i_sSelectDocNumF, callaza_i_sSelectDocNumL, callaza_i_sSelectDocNumN, callaza_i_sSelectDocNumP,
		   callaza_i_sSelectHeadAdd, callaza_i_sSelectHeadOK, callaza_i_sSelectLastDoc, callaza_i_sSelectLastDocEntry, callaza_i_sSelectLinesAdd,
		   callaza_i_sSelectLinesAddFromD, callaza_i_sSelectLinesAddFromM_EA, callaza_i_sSelectLinesAddFromM_IC, callaza_i_sSelectLinesAddFromP, callaza_i_sSelectLinesOK,
		   callaza_i_sSelectLinesOKID, callaza_i_sSelectObjectName, callaza_i_sSelectSeries, callaza_i_sSelectUpdateITM1, callaza_i_sSelectUpdateOSCN, callaza_i_sSelectVV_AM,
		   callaza_i_sSelectVV_CC;
		/// <summary>
		/// Object code passed when the series are loaded, when the default series is chosen, and
		/// when the next serial number is requested.
		/// </summary>
		private string callaza_i_sUDO = "KELAR_BPREC";

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Reference to AddOn object</param>
		/// <param name="callaza_a_sFormName">Name that is subject to SAP resource</param>
		/// <param name="callaza_a_ParentObject">Parent object</param>
		public CALLAZA_FDPREC(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// Set basic local variables
			callaza_i_sFormName = "CALLAZA_FDPREC";
			callaza_i_sErrMsg = string.Empty;

			callaza_i_alSeries = new ArrayList();
			callaza_i_sDocNum = "";
			callaza_i_sLastDocEntry = "";
			al = new ArrayList();
			callaza_i_htHeadItems = new Hashtable();

			// Set basic local object references
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// Set basic local variables
			callaza_i_sPriceDec = "";
			callaza_i_sPercentDec = "";
			callaza_i_sKodCiselnika = "";
			callaza_i_sSelectHeadOK = "";
			callaza_i_sSelectLinesOK = "";
			callaza_i_sSelectLinesOKID = "";
			callaza_i_sSelectHeadAdd = "";
			callaza_i_sSelectLinesAdd = "";
			callaza_i_sSelectSeries = "";
			callaza_i_sSelectDefaultSeries = "";
			callaza_i_sSelectAnySeries = "";
			callaza_i_sSelectObjectName = "";
			callaza_i_sSelectLinesAddFromM_EA = "";
			callaza_i_sSelectLinesAddFromM_IC = "";
			callaza_i_sSelectLinesAddFromP = "";
			callaza_i_sSelectLinesAddFromD = "";
			callaza_i_sSelectDocNumF = "";
			callaza_i_sSelectDocNumP = "";
			callaza_i_sSelectDocNumN = "";
			callaza_i_sSelectDocNumL = "";
			callaza_i_sSelectUpdateITM1 = "";
			callaza_i_sSelectLastDoc = "";
			callaza_i_sSelectUpdateOSCN = "";
			callaza_i_sSelectLastDocEntry = "";
			callaza_i_sSelectVV_CC = "";
			callaza_i_sSelectVV_AM = "";

			// Set local reference to MainMenu object and globals
			if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
			{
				// Any other parent leaves callaza_i_sKodCiselnika empty. In that case none of the
				// M, P or D cases in the switches below match, and the form gets no kind-specific
				// setup.
				callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;
				callaza_i_sKodCiselnika = callaza_i_clsSAPMENU.CALLAZA_p_KodCiselnika;
			}

			// Get values from XML
			callaza_i_sSelectHeadOK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			// Each template is read once by its number in the SQL source file. Placeholders such
			// as callaza_parameter1 are filled later with string Replace, so values inserted as
			// text must already be in SQL form, for example dates converted by
			// CALLAZA_m_ConvertDateSapToSql.
			callaza_i_sSelectLinesOK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectLinesOKID = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectHeadAdd = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectLinesAdd = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			callaza_i_sSelectDefaultSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
			callaza_i_sSelectAnySeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
			callaza_i_sSelectObjectName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
			callaza_i_sSelectLinesAddFromM_EA = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
			callaza_i_sSelectLinesAddFromM_IC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
			callaza_i_sSelectLinesAddFromP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 13);
			callaza_i_sSelectLinesAddFromD = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 14);
			// Templates 21 to 24 serve CALLAZA_m_RecordMove in its F, P, N and L modes, in that
			// order.
			callaza_i_sSelectDocNumF = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 21);
			callaza_i_sSelectDocNumP = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 22);
			callaza_i_sSelectDocNumN = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 23);
			callaza_i_sSelectDocNumL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 24);
			callaza_i_sSelectUpdateITM1 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 31);
			callaza_i_sSelectLastDoc = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 32);
			callaza_i_sSelectUpdateOSCN = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 33);
			callaza_i_sSelectLastDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 34);
			// Templates 91 and 92 give the valid values for the CALLAZA_CCEN combo and for the
			// U_KELAR_AM currency column in CALLAZA_m_LoadForm.
			callaza_i_sSelectVV_CC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
			callaza_i_sSelectVV_AM = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
		}

		// Reference to actual AddOn object (cast as CALLAZA_AddOn)
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		// Reference to actual Bussiness object (cast as CALLAZA_Bussiness)
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}

		// Form in find mode is active
		public bool CALLAZA_p_FindActivated
		{
			// Written by this form and by other code. It is true while a find started by
			// CALLAZA_m_FindReset(0) is open, and while it is true the activate handler skips the
			// selected and canceled follow-ups.
			set { callaza_i_bFindActivated = value; }
			get { return callaza_i_bFindActivated; }
		}

		// Go on from Find mode - Find Code is selected
		public bool CALLAZA_p_FindSelected
		{
			// Set from outside. The form-activate handler consumes it and runs
			// CALLAZA_m_FindReset(2) when find mode is no longer active.
			set { callaza_i_bFindSelected = value; }
		}

		// Find mode canceled
		public bool CALLAZA_p_FindCanceled
		{
			// Set from outside. The form-activate handler consumes it and runs
			// CALLAZA_m_FindReset(3), but only when the selected flag did not take precedence.
			set { callaza_i_bFindCanceled = value; }
		}

		/// <summary>
		/// Call from CFL form to end CFL activity ...
		/// </summary>
		public bool CALLAZA_p_EndCFL
		{
			// Set by the choose-from-list form. The next activation of this form clears it and
			// runs the follow-up step for the current kind.
			set { callaza_i_bEndCFL = value; }
		}

		/// <summary>
		/// The form data is prepared before the base load logic runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Load form
			CALLAZA_m_LoadForm();

			// Continue with load
			base.CALLAZA_m_FormLoadEvent();
		}

		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// The base handler runs first, then the pending flags are handled. If both selected
			// and canceled are set, only the selected branch runs, and the canceled flag stays set
			// for a later activation.
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

			try
			{
				if (callaza_i_bFindSelected && !callaza_i_bFindActivated)
				{
					callaza_i_bFindSelected = false;
					CALLAZA_m_FindReset(2);
				}
				else if (callaza_i_bFindCanceled && !callaza_i_bFindActivated)
				{
					callaza_i_bFindCanceled = false;
					CALLAZA_m_FindReset(3);
				}

				// End CFL
				if (callaza_i_bEndCFL)
				{
					// The flag is cleared before acting, so a second activation does not repeat
					// the step. Kind D has nothing to do here.
					callaza_i_bEndCFL = false;

					switch (callaza_i_sKodCiselnika)
					{
						case "D":
							{ break; }

						case "M":
							{
								// Kind M moves focus to the new-price cell of the row the item
								// list just filled. It then enables button 6 and makes it the
								// default again. A row value of 0 means the list filled nothing,
								// so focus stays where it is.
								if (callaza_i_iCFLRow != 0)
								{
									callaza_i_sboMatrix.Columns.Item("U_KELAR_AC").Cells.Item(callaza_i_iCFLRow).Click(BoCellClickType.ct_Regular, 0);

									CALLAZA_m_SwitchItemEnable("6", true);
									CALLAZA_p_SboForm.DefButton = "6";
									callaza_i_iCFLRow = 0;
								}

								break;
							}

						case "P":
							{
								// Kind P returns focus to the date field and hides the CFL edit
								// CALLAZA_ECDNX once a document has been chosen.
								// CALLAZA_m_Continue shows the plain CALLAZA_ECDN field instead.
								CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDAT";
								CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDNX").Visible = false;
								break;
							}
					}
				}
			}
			catch
			{ }
		}

		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Item UIDs that contain CALLAZA_M are skipped, so focus inside the matrix leaves the
			// last focused header item recorded. Failures, such as an unknown UID, are ignored and
			// the base handler still runs.
			try
			{
				// Remember focused item
				if (CALLAZA_p_Items.Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") < 0)
					CALLAZA_p_FocusedItem = CALLAZA_p_Items[pVal.ItemUID];
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Matrix combos are skipped because CALLAZA_p_Items is indexed by header item UIDs.
			// The data-added flag is only ever switched on here. A combo handled in add mode also
			// goes to CALLAZA_m_HandleCombo for series, type, price list or document type.
			try
			{
				// Set value changed on item
				if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
					CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = pVal.ItemChanged;

				// Start handling changed data in edit fields from data adding to user input
				if (!callaza_i_bDataAdded)
					callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;

				// Only in the Add mode
				if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
					CALLAZA_m_HandleCombo(pVal);
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Handles the item list on the barcode column and the three document lists. Exceptions
		/// inside are shown in a message box, and the base handler still runs. Only a document
		/// selection, where iJob is 2, calls CALLAZA_m_Continue afterwards, once the document
		/// fields are set.
		/// </summary>
		protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Event initialization
			BubbleEvent = true;

			// Get global variable values for later use
			IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
			string sCFL_ID = oCFLEvento.ChooseFromListUID;

			ChooseFromList oCFL = CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
			SAPbouiCOM.DataTable oDataTable = oCFLEvento.SelectedObjects;
			int iJob = 0;
			string sCode = "";
			// Reset on every event, so the activate follow-up moves focus only when this event
			// actually filled a row.
			callaza_i_iCFLRow = 0;

			// Start handling changed data in edit fields from data adding to user input
			if (!callaza_i_bDataAdded)
				callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;

			// When the list is closed without a choice, SelectedObjects is null and nothing is
			// filled.
			if (oDataTable != null)
			{
				try
				{
					switch (sCFL_ID)
					{
						///
						/// CFL only in the Add mode
						///
						case "CALLAZA_CFL_EA":
							{
								#region CALLAZA_CFL_EA
								if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
								{
									// iJob 1 marks a selection on the last matrix row, but only
									// the value 2 leads to any further action below.
									if (callaza_i_sboMatrix.RowCount == pVal.Row)
										iJob = 1;

									// Substitute goes into U_KELAR_EA and ItemCode into
									// U_KELAR_IC. An empty Substitute leaves the row unchanged and
									// does not record callaza_i_iCFLRow.
									sCode = oDataTable.GetValue("Substitute", 0).ToString();
									string sEA = oDataTable.GetValue("ItemCode", 0).ToString();

									if (sCode != "")
									{
										CALLAZA_p_SboForm.Freeze(true);

										try
										{
											// The line query takes the price-list code from the
											// header snapshot, the item code with its quotes
											// doubled, and the price and percent decimals. Each is
											// placed into its own numbered placeholder.
											string sSelect = callaza_i_sSelectLinesAddFromM_IC.Replace("callaza_parameter3", callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
											sSelect = sSelect.Replace("callaza_parameter6", CALLAZA_m_SqlText(sEA));
											sSelect = sSelect.Replace("callaza_parameter7", callaza_i_sPriceDec);
											sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);

											DataTable oDTLines = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
											// The offset is saved, then pointed at this row's
											// record. GetLineData copies the visible row into that
											// record, so the SetValue calls below change it.
											// SetLineData writes it back and the old offset is
											// restored. For example, matrix row 3 uses record 2.
											int iDSOffset = callaza_i_sboDBDataSourcePREC1.Offset;
											callaza_i_sboDBDataSourcePREC1.Offset = pVal.Row - 1;
											callaza_i_sboMatrix.GetLineData(pVal.Row);

											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_IC", pVal.Row - 1, sEA);
											// Only the first result row is used. If the query
											// returns no rows, Rows[0] throws, the inner catch
											// swallows the exception, and the row is not updated.
											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_IN", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_IN"].ToString());
											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_PC", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_PC"].ToString());
											// The D-only price column is set to 0 for rows filled
											// from an item.
											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_DC", pVal.Row - 1, "0");
											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_PM", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_PM"].ToString());
											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_AC", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_AC"].ToString());

											// An empty currency falls back to the add-on's local
											// currency. CALLAZA_m_CompleteITM1 rejects a nonzero
											// price that has no currency.
											if (oDTLines.Rows[0]["U_KELAR_AM"].ToString() == "")
											{
												callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_AM", pVal.Row - 1, CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
											}
											else
											{
												callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_AM", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_AM"].ToString());
											}

											// These fixed values are also written by the barcode
											// path in CALLAZA_m_FillMatrixRowM, so rows from
											// either path get the same values.
											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_TS", pVal.Row - 1, "Y");
											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_PS", pVal.Row - 1, "1");

											callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_EA", pVal.Row - 1, sCode);

											// The checkbox, difference, margin and D-price columns
											// are bound to user data sources, so they are set by
											// alias. The row starts checked, which keeps it when
											// CALLAZA_m_CompleteITM1 drops unchecked rows on Add.
											CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col1").DataBind.Alias).ValueEx = "Y";
											CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col2").DataBind.Alias).ValueEx = oDTLines.Rows[0]["S_CALLAZA_ROZD"].ToString();
											CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col3").DataBind.Alias).ValueEx = oDTLines.Rows[0]["S_CALLAZA_ZISK"].ToString();
											CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col4").DataBind.Alias).ValueEx = "0";

											callaza_i_sboMatrix.SetLineData(pVal.Row);
											callaza_i_sboDBDataSourcePREC1.Offset = iDSOffset;
										}
										catch
										{ }
										finally
										{
											// The finally block runs even when the fill fails. The
											// form is always unfrozen, and callaza_i_iCFLRow is
											// always set, so the activate handler still moves
											// focus to this row.
											CALLAZA_p_SboForm.Freeze(false);
											CALLAZA_p_SboForm.Update();
											callaza_i_iCFLRow = pVal.Row;
											CALLAZA_p_CallerForm = this;
										}
									}
								}

								break;
								#endregion
							}

						///
						/// CFL only in the Add mode
						///
						case "CALLAZA_CFL_Doc18":
						case "CALLAZA_CFL_Doc20":
						case "CALLAZA_CFL_Doc23":
							{
								#region CALLAZA_CFL_Doc18 - CALLAZA_CFL_Doc23
								if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
								{
									// A document selection stores DocNum and DocEntry both in the
									// header snapshot and in the visible header items.
									iJob = 2;

									sCode = oDataTable.GetValue("DocNum", 0).ToString();
									callaza_i_htHeadItems["CALLAZA_ECDN"] = sCode;
									callaza_i_htHeadItems["CALLAZA_ECDE"] = oDataTable.GetValue("DocEntry", 0);

									CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDE", callaza_i_htHeadItems["CALLAZA_ECDE"].ToString());
									CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDN", sCode);
								}

								break;
								#endregion
							}
					}
				}
				catch (Exception ex)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
				}
			}

			// BubbleEvent is still true at this point, because no step above changes it, so the
			// base handler always runs.
			if (BubbleEvent)
				base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);

			if (iJob == 2)
				CALLAZA_m_Continue();
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Set value changed on item
				if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
					CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = pVal.ItemChanged;

				// Start handling changed data in edit fields from data adding to user input
				if (!callaza_i_bDataAdded)
					callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;

				switch (pVal.ItemUID)
				{
					///
					/// Validation only in the Add mode
					///
					case "CALLAZA_EDAT":
					case "CALLAZA_EDOD":
					case "CALLAZA_EDDO":
						{
							#region CALLAZA_EDAT, CALLAZA_EDOD, CALLAZA_EDDO

							// Dates are kept in the snapshot in SQL format, so the D line query
							// can insert them directly. CALLAZA_m_Continue then checks whether the
							// header is complete.
							if (pVal.ItemChanged &&
								pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
							{
								callaza_i_htHeadItems[pVal.ItemUID] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, pVal.ItemUID).ToString(), false, CALLAZA_p_SboCompany);
								CALLAZA_m_Continue();
							}

							break;
							#endregion
						}

					case callaza_i_sMatrix:
						{
							#region Matrix

							// When a new price is validated in add mode, the difference and margin
							// columns of that row are recomputed.
							if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE &&
								pVal.Row > 0 &&
								pVal.ColUID == "U_KELAR_AC")
							{
								decimal dOldPrice;

								// Kind D compares against Col4 and the other kinds against the
								// previous price U_KELAR_PC. Example: a previous price of 80 and a
								// new price of 100 put 20 in Col2 and 20 in Col3.
								if (callaza_i_sKodCiselnika == "D")
								{
									dOldPrice = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "Col4", pVal.Row)));
								}
								else
								{
									dOldPrice = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_PC", pVal.Row)));
								}

								decimal dNewPrice = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_AC", pVal.Row)));
								decimal dRozdiel;
								decimal dZisk;
								CALLAZA_m_ComputeRozdZisk(dOldPrice, dNewPrice, out dRozdiel, out dZisk);

								CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "Col2", pVal.Row, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dRozdiel.ToString()));
								CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "Col3", pVal.Row, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(dZisk.ToString()));

								// Update the matrix item value
								callaza_i_sboItemMatrix.Update();
							}

							break;
							#endregion
						}
				}
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.ItemUID == callaza_i_sMatrix &&
					pVal.Row > 0 &&
					pVal.ColUID == "Col0")
				{
					// Only a click on the row-number column Col0 records the row that button 5
					// deletes.
					callaza_i_iMatrixRow = pVal.Row;
				}
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// A Tab reported on the barcode column is sent again as a TAB keystroke.
				if (pVal.ItemUID == callaza_i_sMatrix &&
					pVal.Row > 0 &&
					pVal.ColUID == "U_KELAR_EA" &&
					pVal.CharPressed == 9) // Tab
				{
					CALLAZA_p_SboApplication.SendKeys("{TAB}");
				}
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Initialization
			BubbleEvent = true;

			try
			{
				// Enter in the barcode column fills the row from the barcode. BubbleEvent false
				// then keeps both the default Enter handling and the base handler from running.
				if (pVal.ItemUID == callaza_i_sMatrix &&
					pVal.Row > 0 &&
					pVal.ColUID == "U_KELAR_EA" &&
					pVal.CharPressed == 13) // Enter
				{
					CALLAZA_m_FillMatrixRowM(ref pVal);
					BubbleEvent = false;
				}
			}
			catch
			{ }

			if (BubbleEvent)
				base.CALLAZA_m_KEY_DOWN_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					#region 1  : //Add
					case "1":
						{
							// bLastRowEmpty is true for an empty matrix or when the last row has
							// no item code. One empty row is blocked. Two rows with the last one
							// empty pass, and the empty row is removed. One filled row passes.
							if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
							{
								// Ensure at least one filled row
								bool bLastRowEmpty = (callaza_i_sboMatrix.RowCount == 0) ||
									CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_IC", callaza_i_sboMatrix.RowCount) == "";

								if ((bLastRowEmpty && callaza_i_sboMatrix.RowCount < 2) ||
									(!bLastRowEmpty && callaza_i_sboMatrix.RowCount < 1))
								{
									BubbleEvent = false;
									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
									return;
								}
								else
								{
									// Test form mandatory fileds
									string sErrMsg = "";
									// Header mandatory items are checked first. Any failed step
									// sets BubbleEvent false, and the block below then rolls back
									// and shows sErrMsg when it is not empty.
									BubbleEvent = CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItemsU(out sErrMsg);
									if (BubbleEvent)
									{
										// Remove last row if it contains no data
										if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_IC", callaza_i_sboMatrix.RowCount) == "")
										{
											callaza_i_sboMatrix.DeleteRow(callaza_i_sboMatrix.RowCount);
											// After DeleteRow, RowCount is one lower and equals
											// the 0-based index of the removed record. Example:
											// with three rows, deleting row 3 leaves RowCount 2,
											// and RemoveRecord(2) removes the third record.
											callaza_i_sboDBDataSourcePREC1.RemoveRecord(callaza_i_sboMatrix.RowCount);
										}

										// Test matrix mandatory columns
										BubbleEvent = CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryColumnsU(out sErrMsg, callaza_i_sMatrix, false);
										if (BubbleEvent)
										{
											// All price writes in CALLAZA_m_CompleteITM1 share one
											// company transaction, and it is committed only when
											// every write succeeds.
											try
											{
												// Start transaction
												CALLAZA_p_SboCompany.StartTransaction();

												// Update ITM1 table with new or/and deleted items
												BubbleEvent = CALLAZA_m_CompleteITM1(out sErrMsg);
												if (BubbleEvent)
												{
													// Inside the add branch FormMode is ADD, so this
													// stores false.
													callaza_i_bUpdated = (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE);

													// End transaction
													if (CALLAZA_p_SboCompany.InTransaction)
														CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
												}
											}
											catch (Exception ex)
											{
												BubbleEvent = false;
												sErrMsg = ex.Message;
											}
										}
									}

									// Rollback if needed
									if (!BubbleEvent)
									{
										// Any failure, including an exception from the writes,
										// rolls back the open transaction. The return then leaves
										// before the base handler, so the record is not saved.
										if (CALLAZA_p_SboCompany.InTransaction)
											CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);

										if (sErrMsg != "")
											CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg, 1, "", "", "");

										return;
									}
								}
							}
							else if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
							{
								// An update freezes the form here. The after-action handler ends
								// through CALLAZA_m_FindReset(2), which unfreezes the form again.
								callaza_i_bUpdated = (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE);
								if (callaza_i_bUpdated)
									CALLAZA_p_SboForm.Freeze(true);
							}
							else if (pVal.FormMode == (int)BoFormMode.fm_FIND_MODE &&
									 callaza_i_bFindActivated)
							{
								// A find press freezes the form too. The after-action handler
								// unfreezes it if the find fails.
								CALLAZA_p_SboForm.Freeze(true);
							}

							break;
						}
					#endregion

					#region 2  : //Cancel
					case "2":
						{
							// Cancel rolls back a transaction that is still open.
							if (CALLAZA_p_SboCompany.InTransaction)
							{
								CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
							}

							break;
						}
					#endregion

					#region 5  : //Delete matrix row from Table
					case "5":
						{
							CALLAZA_m_DeleteMatrixRow();

							break;
						}
					#endregion

					#region 6  : //Add Matrix row to Table
					case "6":
						{
							CALLAZA_m_AddEmptyMatrixRow(0);

							break;
						}
					#endregion

					#region CALLAZA_NCDE
					case "CALLAZA_NCDE":
						{
							// The document link follows the type in CALLAZA_CTD: 18 opens a
							// purchase invoice, 20 a goods receipt PO and 23 a quotation. Any
							// other value opens nothing.
							switch (CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTD").ToString())
							{
								case "18":
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, pVal.ItemUID, BoLinkedObject.lf_PurchaseInvoice);
									break;

								case "20":
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, pVal.ItemUID, BoLinkedObject.lf_GoodsReceiptPO);
									break;

								case "23":
									CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, pVal.ItemUID, BoLinkedObject.lf_Quotation);
									break;
							}

							break;
						}
					#endregion
				}
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.ItemUID == "1")
				{
					if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
					{
						// After a successful add, the newest record of this kind for the current
						// user is looked up.
						if (pVal.ActionSuccess)
						{
							// Set last Doc entry
							string sSelect = callaza_i_sSelectLastDoc.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
							sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());

							// A result of 0 is treated as none found. In that case the form is
							// prepared for a new record. Otherwise the found record is loaded
							// after the base handler runs.
							callaza_i_sLastDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
							if (callaza_i_sLastDocEntry == "0")
								callaza_i_sLastDocEntry = "";

							// Form had to be reloaded
							if (callaza_i_sLastDocEntry == "")
								CALLAZA_m_AddFormInit();
						}
					}
					else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && callaza_i_bUpdated)
					{
						if (pVal.ActionSuccess)
						{
							// If form is in the ok mode (additional selection of row check) and update is successful - load form for add ...
							callaza_i_bDataAdded = false;
							callaza_i_bDataAddStart = true;
							CALLAZA_m_FindReset(2);
						}
					}
					else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && !callaza_i_bUpdated)
					{
						CALLAZA_m_FindReset(2);
					}
					else if (pVal.FormMode == (int)BoFormMode.fm_FIND_MODE && callaza_i_bFindActivated && !pVal.Action_Success)
					{
						CALLAZA_p_SboForm.Freeze(false);
						CALLAZA_p_SboForm.Update();
					}

					// Cleared after every press of button 1, so the next press starts from false.
					callaza_i_bUpdated = false;
				}
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

			try
			{
				// When callaza_i_bFormReload is set, both data sources are cleared and Cancel,
				// item 2, is clicked.
				if (callaza_i_bFormReload)
				{
					CALLAZA_p_SboForm.Freeze(true);

					callaza_i_sboDBDataSourcePREC.Clear();
					callaza_i_sboDBDataSourcePREC1.Clear();

					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();

					// Data had to be loaded ...
					CALLAZA_p_SboForm.Items.Item("2").Click(BoCellClickType.ct_Regular);
				}

				// The saved record is loaded by DocEntry and shown through CALLAZA_m_FindReset(2).
				// CALLAZA_m_SetUserItems and CALLAZA_m_SetMatrixOK then read
				// callaza_i_sLastDocEntry, which is still set here, fill the lines from PREC1 and
				// clear it.
				if (callaza_i_sLastDocEntry != "")
				{
					callaza_i_bDataAdded = false;
					callaza_i_bDataAddStart = true;

					Conditions sboConditions = new Conditions();
					Condition sboCondition = sboConditions.Add();
					sboCondition.Alias = "DocEntry";
					sboCondition.Operation = BoConditionOperation.co_EQUAL;
					sboCondition.CondVal = callaza_i_sLastDocEntry;
					callaza_i_sboDBDataSourcePREC.Query(sboConditions);

					CALLAZA_m_FindReset(2);
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
			}
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);

			try
			{
				// When callaza_i_bFormReload is set, closing reopens the form through the menu
				// item for its kind. The flag is cleared first, so this runs once. An empty kind
				// leaves sMenuItem_ID empty, and the catch absorbs any failure.
				if (callaza_i_bFormReload)
				{
					try
					{
						callaza_i_bFormReload = false;
						string sMenuItem_ID = "";
						switch (callaza_i_sKodCiselnika)
						{
							case "M":
								{
									sMenuItem_ID = "CALLAZA_KB_PrecMan";
									break;
								}

							case "P":
								{
									sMenuItem_ID = "CALLAZA_KB_PrecDok";
									break;
								}
							case "D":
								{
									sMenuItem_ID = "CALLAZA_KB_PrecDop";
									break;
								}
						}

						CALLAZA_p_SboApplication.ActivateMenuItem(sMenuItem_ID);
					}
					catch { }
				}
			}
			catch
			{ }
		}

		// Actions on menu events
		protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Only if form is in the update mode
			if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
			{
				// In update mode the user must confirm losing the changes. OK returns the form to
				// OK mode and lets the add go on. Cancel stops the add.
				if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1)
				{
					CALLAZA_m_ModeOk();
				}
				else
				{
					BubbleEvent = false;
				}
			}

			if (BubbleEvent)
				base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// The add form is prepared before the base handler runs. A failure here is
				// ignored.
				CALLAZA_m_AddFormInit();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
			}
			catch
			{ }

			// Continue handling
			base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);

			if (callaza_i_bFormReload)
			{
				CALLAZA_p_SboForm.Items.Item("2").Click(BoCellClickType.ct_Regular);
			}
		}

		protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			// Find asks for confirmation when user input was recorded or the form is in update
			// mode. The first, previous, next and last handlers below repeat the same check.
			BubbleEvent = true;

			// Check to data added
			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
				BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1);

			if (BubbleEvent)
			{
				// Reset cursor to actual document
				if (!callaza_i_bMoveActivated)
				{
					// The current DocNum is kept so that a cancelled find can return to it. A new
					// record reports 0, which is stored as empty.
					callaza_i_sDocNum = callaza_i_sboDBDataSourcePREC.GetValue("DocNum", callaza_i_sboDBDataSourcePREC.Offset);
					callaza_i_sDocNum = (callaza_i_sDocNum == "0" ? "" : callaza_i_sDocNum);
				}

				// Reset find mode
				CALLAZA_m_FindReset(0);

				// Continue handling
				base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_RecordFind_BeforeActionFALSE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			// bMoveSelected is set by the navigation branch of CALLAZA_m_FindReset(0). After a
			// navigation load, the form is therefore switched to its loaded view.
			if (callaza_i_bMoveSelected)
			{
				CALLAZA_m_FindReset(2);
			}

			base.CALLAZA_m_RecordFind_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Check to data added
			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
				BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1);

			if (BubbleEvent)
			{
				// The default navigation is cancelled, and CALLAZA_m_RecordMove finds and loads
				// the target itself.
				BubbleEvent = false;
				CALLAZA_m_RecordMove("F");
			}
		}

		protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Check to data added
			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
				BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1);

			if (BubbleEvent)
			{
				BubbleEvent = false;
				// Previous and next pass the current DocNum into the query, while first and last
				// only need the kind.
				CALLAZA_m_RecordMove("P");
			}
		}

		protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Check to data added
			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
				BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1);

			if (BubbleEvent)
			{
				BubbleEvent = false;
				CALLAZA_m_RecordMove("N");
			}
		}

		protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Check to data added
			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
				BubbleEvent = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1);

			if (BubbleEvent)
			{
				BubbleEvent = false;
				CALLAZA_m_RecordMove("L");
			}
		}

		/// <summary>
		/// Load form data
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			// Called once from the load event. Any exception is shown in a message box instead of
			// being thrown.
			try
			{
				// Set form focusded item
				CALLAZA_p_AddOn.CALLAZA_m_SetFormFocus(callaza_i_sFormName, CALLAZA_p_Items["CALLAZA_EFOCUS"]);

				// Set form title
				switch (callaza_i_sKodCiselnika)
				{
					// The title is a localised text chosen by kind. An empty kind keeps the
					// existing title.
					case "M":
						{
							CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_07"); //Všeobecne predpisované ceny  cenníka
							break;
						}
					case "P":
						{
							CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_08"); //Všeobecne predpisované ceny  dokladu
							break;
						}
					case "D":
						{
							CALLAZA_p_SboForm.Title = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_09"); //Všeobecne predpisované ceny  dátumové
							break;
						}
				}

				// Set browse by - (for form navigation)
				CALLAZA_p_SboForm.DataBrowser.BrowseBy = "CALLAZA_EDE";

				// Matrix
				callaza_i_sboItemMatrix = CALLAZA_p_SboForm.Items.Item(callaza_i_sMatrix);
				{ callaza_i_sboMatrix = callaza_i_sboItemMatrix.Specific; };

				// Set valid values for combo box Banka
				CALLAZA_m_SetItemValidValuesDB((ComboBox)CALLAZA_p_SboForm.Items.Item("CALLAZA_CCEN").Specific, callaza_i_sSelectVV_CC, false);
				// An empty valid value is added so a currency cell can be blank.
				// CALLAZA_m_CompleteITM1 writes blank for a zero price.
				CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrix, "U_KELAR_AM", callaza_i_sSelectVV_AM, false);
				callaza_i_sboMatrix.Columns.Item("U_KELAR_AM").ValidValues.Add("", "");

				// Get globals from admin
				CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PriceAccuracy", ref callaza_i_sPriceDec);
				// The decimals stay strings. They are pasted into the line queries, and the
				// percent value is parsed to round the margin.
				CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("PercentageAccuracy", ref callaza_i_sPercentDec);

				// Datasources
				callaza_i_sboDBDataSourcePREC = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@KELAR_BPREC");
				callaza_i_sboDBDataSourcePREC1 = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@KELAR_BPREC1");

				// Item references
				callaza_i_sboItemSeries = CALLAZA_p_SboForm.Items.Item("CALLAZA_CSER");

				// Item references
				callaza_i_sboItemSeriesName = CALLAZA_p_SboForm.Items.Item("CALLAZA_ESERN");

				// Item references
				{ callaza_i_sboEditTextDocNum = CALLAZA_p_SboForm.Items.Item("CALLAZA_EDN").Specific; };
				{ callaza_i_sboComboBoxSeries = callaza_i_sboItemSeries.Specific; };
				// Series are loaded for add mode, and their values are copied into
				// callaza_i_alSeries. CALLAZA_m_ManageSeries only accepts a series found in this
				// list.
				callaza_i_sboComboBoxSeries.ValidValues.LoadSeries(callaza_i_sUDO, BoSeriesMode.sf_Add);
				ValidValues sboValidValues = callaza_i_sboComboBoxSeries.ValidValues;
				if (sboValidValues.Count > 0)
				{
					foreach (ValidValue sboValidValue in sboValidValues)
					{
						callaza_i_alSeries.Add(sboValidValue.Value);
					}
				}

				// Update OSCN table just because of assurance that CFLs will be shown when form is in the add mode
				if (callaza_i_sKodCiselnika == "M")
				{
					// Kind M runs the OSCN update template and arranges the OSCN list columns
					// before the item list is used.
					CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_i_sSelectUpdateOSCN);

					// Arrange CFL
					CALLAZA_m_ArrangeCFL_OSCN();
				}

				// Check demo
				if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
				{
					//
					// Ready for add data ...
					//
					CALLAZA_m_AddFormInit();
				}
				else
				{
					//
					// Demo version has expired...
					//
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");

					// When the demo check fails, the last record of this kind is loaded and shown
					// through CALLAZA_m_FindReset(2). If there is no record, menu item 1281 is
					// activated instead.
					string sSelect = callaza_i_sSelectLastDocEntry.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
					string sLastDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
					if (sLastDocEntry != "" && sLastDocEntry != "0")
					{
						Conditions sboConditions = new Conditions();
						Condition sboCondition = sboConditions.Add();
						sboCondition.Alias = "DocEntry";
						sboCondition.Operation = BoConditionOperation.co_EQUAL;
						sboCondition.CondVal = sLastDocEntry;
						callaza_i_sboDBDataSourcePREC.Query(sboConditions);

						sboConditions = new Conditions();
						sboCondition = sboConditions.Add();
						sboCondition.Alias = "DocEntry";
						sboCondition.Operation = BoConditionOperation.co_EQUAL;
						sboCondition.CondVal = sLastDocEntry;
						callaza_i_sboDBDataSourcePREC1.Query(sboConditions);

						callaza_i_sboMatrix.LoadFromDataSource();

						if (!CALLAZA_p_SboForm.Selected)
							CALLAZA_p_SboForm.Select();

						CALLAZA_m_FindReset(2);
					}
					else
					{
						if (!CALLAZA_p_SboForm.Selected)
							CALLAZA_p_SboForm.Select();

						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
			}
		}

		/// <summary>
		/// Set automatic document series
		/// </summary>
		/// <returns>Result of operation</returns>
		private string CALLAZA_m_ManageSeries(out string callaza_a_sErrorMessage)
		{
			// sReturn is never changed, so the method returns an empty string on every path.
			// Callers learn of a failure only from the error message.
			string sReturn = "";
			callaza_a_sErrorMessage = "";
			DataTable oDataTable = null;

			try
			{
				// From user department
				string sSelect = callaza_i_sSelectDefaultSeries.Replace("callaza_parameter1", callaza_i_sUDO);
				sSelect = sSelect.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());
				string sSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
				// A default series from the user query that is not in the loaded list is
				// discarded.
				if (sSeries != "" && !callaza_i_alSeries.Contains(sSeries))
					sSeries = "";

				// Find any series for object
				if (sSeries == "")
				{
					sSelect = callaza_i_sSelectAnySeries.Replace("callaza_parameter1", callaza_i_sUDO);
					oDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
					if (oDataTable != null && oDataTable.Rows.Count > 0)
					{
						foreach (DataRow drRow in oDataTable.Rows)
						{
							// The first series from the any-series query that is also in the
							// loaded list is taken.
							if (callaza_i_alSeries.Contains(drRow[0].ToString()))
							{
								sSeries = drRow[0].ToString();
								break;
							}
						}
					}

					// Get form name
					if (sSeries == "")
					{
						sSelect = callaza_i_sSelectObjectName.Replace("callaza_parameter", callaza_i_sUDO);
						string sFormName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

						callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageSeries_01");
						// The object name from the object-name query is appended in parentheses on
						// a new line.
						callaza_a_sErrorMessage = callaza_a_sErrorMessage + "\n (" + sFormName + ")";
					}
				}

				if (sSeries != "")
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSER", sSeries);
			}
			catch (Exception ex)
			{
				callaza_a_sErrorMessage = ex.Message;
			}
			finally
			{
				// Released in finally, including when the table is still null.
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(oDataTable);
			}

			return sReturn;
		}

		/// <summary>
		/// Set next document number for the selected series
		/// </summary>
		/// <param name="pVal">Event arguments</param>
		private void CALLAZA_m_HandleSeries(ItemEvent pVal)
		{
			try
			{
				// If reading the selection or the next number fails, the message combines the
				// localised text with the exception text.
				string sSeries = callaza_i_sboComboBoxSeries.Selected.Value;
				int iNextNumber = CALLAZA_p_SboForm.BusinessObject.GetNextSerialNumber(sSeries, callaza_i_sUDO);
				callaza_i_sboEditTextDocNum.String = iNextNumber.ToString();
				// The number is stored in the snapshot as well.
				callaza_i_htHeadItems["CALLAZA_EDN"] = iNextNumber.ToString();
			}
			catch (Exception ex)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleSeries_01");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Handle changes on Document series and type combo
		/// </summary>
		/// <param name="pVal">Event arguments</param>
		private void CALLAZA_m_HandleCombo(ItemEvent pVal)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					#region CALLAZA_CSER (Document series)
					case "CALLAZA_CSER":
						{
							if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
							{
								CALLAZA_m_HandleSeries(pVal);
							}

							// No need to test anymore
							break;
						}
					#endregion

					#region CALLAZA_CTYP (Document type)
					case "CALLAZA_CTYP":
						{
							// CALLAZA_m_ManageSeries returns an empty string, so the message shows
							// whenever it set an error text.
							if (CALLAZA_m_ManageSeries(out callaza_i_sErrMsg) == "" && callaza_i_sErrMsg != "")
							{
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							}

							break;
						}
					#endregion

					#region CALLAZA_CCEN
					case "CALLAZA_CCEN":
						{
							// The price list is recorded only when it changed. CALLAZA_m_Continue
							// compares this stored value with the combo.
							if (pVal.ItemChanged &&
								pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
							{
								callaza_i_htHeadItems[pVal.ItemUID] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, pVal.ItemUID).ToString();
								CALLAZA_m_Continue();
							}

							break;
						}
					#endregion

					#region CALLAZA_CTD
					case "CALLAZA_CTD":
						{
							if (pVal.ItemChanged &&
								pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
							{
								callaza_i_htHeadItems[pVal.ItemUID] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, pVal.ItemUID).ToString();

								// Changing the document type clears the previously chosen
								// document. CALLAZA_ECDNX is then pointed at the list for the new
								// type, filtered to documents with a non-null DocNum.
								CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDNX", "");
								CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDN", "");
								CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDE", "");

								switch (callaza_i_htHeadItems[pVal.ItemUID].ToString())
								{
									case "18":
										{
											callaza_i_sboCFL_Doc18 = CALLAZA_m_SetCFL_ItemX(CALLAZA_p_SboForm,
																					"CALLAZA_ECDNX",
																					"CALLAZA_CFL_Doc18",
																					callaza_i_htHeadItems[pVal.ItemUID].ToString(),
																					"DocNum",
																					BoConditionOperation.co_NOT_NULL,
																					"",
																					callaza_i_sboCFL_Doc18);
											break;
										}

									case "20":
										{
											callaza_i_sboCFL_Doc20 = CALLAZA_m_SetCFL_ItemX(CALLAZA_p_SboForm,
																					"CALLAZA_ECDNX",
																					"CALLAZA_CFL_Doc20",
																					callaza_i_htHeadItems[pVal.ItemUID].ToString(),
																					"DocNum",
																					BoConditionOperation.co_NOT_NULL,
																					"",
																					callaza_i_sboCFL_Doc20);
											break;
										}

									case "23":
										{
											callaza_i_sboCFL_Doc23 = CALLAZA_m_SetCFL_ItemX(CALLAZA_p_SboForm,
																					"CALLAZA_ECDNX",
																					"CALLAZA_CFL_Doc23",
																					callaza_i_htHeadItems[pVal.ItemUID].ToString(),
																					"DocNum",
																					BoConditionOperation.co_NOT_NULL,
																					"",
																					callaza_i_sboCFL_Doc23);
											break;
										}
								}

								// Focus goes to the document list edit, ready for the choice.
								CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECDNX";
							}

							break;
						}
					#endregion
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Initilization of Add form
		/// </summary>
		private void CALLAZA_m_AddFormInit()
		{
			// Runs at load, from the add menu, and after an add whose new record could not be
			// found. The whole setup runs inside a frozen form.
			try
			{
				// Demo over
				string sErrMsg = "";
				if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out sErrMsg))
				{
					//
					// Init add form
					//

					CALLAZA_p_SboForm.Freeze(true);

					// Mode is add
					CALLAZA_m_ModeAdd();
					callaza_i_bUpdated = false;

					// Pane level
					CALLAZA_m_SetPane();

					// Set form items value to ""
					foreach (CALLAZA_Item callazaItem in CALLAZA_p_Items)
						callazaItem.CALLAZA_p_Value = "";

					// Reset form items changed property to false
					CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();

					// Empty additive values
					CALLAZA_p_AdditiveValues.Clear();

					// List of items with disabled state
					ArrayList alItemsDisabled = new ArrayList();
					// The disabled and enabled lists are extended by the kind cases below and
					// applied after them. Kind M disables add-row button 6 until the header is
					// complete and enables delete button 5.
					alItemsDisabled.Add("CALLAZA_ESERN");	// Series Name
					alItemsDisabled.Add("CALLAZA_BTS");		// test the values

					// List of items with enabled state
					ArrayList alItemsEnabled = new ArrayList();
					alItemsEnabled.Add("CALLAZA_CSER");		// Series
					alItemsEnabled.Add("CALLAZA_EDAT");		// Date
					alItemsEnabled.Add("CALLAZA_CCEN");		// Bank

					// Mandatory form items
					ArrayList alMandatoryItems = new ArrayList();
					// The kind cases add their own mandatory items before both lists are passed
					// on.
					alMandatoryItems.Add("CALLAZA_CTYP");	// Doc. type
					alMandatoryItems.Add("CALLAZA_EDAT");	// Date
					alMandatoryItems.Add("CALLAZA_CCEN");	// Bank

					// Mandatory matrix columns
					ArrayList alMandatoryMatrixColumns = new ArrayList();
					alMandatoryMatrixColumns.Add("U_KELAR_IC"); // Class code
					alMandatoryMatrixColumns.Add("U_KELAR_IN"); // Class name

					// Clear Head items
					callaza_i_htHeadItems.Clear();
					// The snapshot is rebuilt with every key the handlers read, each set to an
					// empty string. Lookups such as
					// callaza_i_htHeadItems["CALLAZA_CCEN"].ToString() then never hit a missing
					// key.
					callaza_i_htHeadItems.Add("CALLAZA_EDN", "");
					callaza_i_htHeadItems.Add("CALLAZA_EDAT", "");
					callaza_i_htHeadItems.Add("CALLAZA_CCEN", "");
					callaza_i_htHeadItems.Add("CALLAZA_CTD", "");
					callaza_i_htHeadItems.Add("CALLAZA_ECDN", "");
					callaza_i_htHeadItems.Add("CALLAZA_ECDE", "");
					callaza_i_htHeadItems.Add("CALLAZA_EDOD", "");
					callaza_i_htHeadItems.Add("CALLAZA_EDDO", "");

					// Configurate CFL according to form kind
					callaza_i_sboMatrix.Columns.Item("U_KELAR_AC").Editable = true;
					callaza_i_sboMatrix.Columns.Item("U_KELAR_AM").Editable = true;

					switch (callaza_i_sKodCiselnika)
					{
						#region Form M ----------------
						case "M":
							{
								alItemsDisabled.Add("6");
								alItemsEnabled.Add("5");

								// Kind M fills item codes only from a barcode or the item list, so
								// U_KELAR_IC is read-only and U_KELAR_EA editable. The checkbox
								// and the D columns are locked or hidden.
								callaza_i_sboMatrix.Columns.Item("U_KELAR_IC").Editable = false;
								callaza_i_sboMatrix.Columns.Item("U_KELAR_EA").Editable = true;
								callaza_i_sboMatrix.Columns.Item("Col1").Editable = false;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_DC").Visible = false;
								callaza_i_sboMatrix.Columns.Item("Col4").Visible = false;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_PC").TitleObject.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01"); //Predchádzajúca cena
								callaza_i_sboMatrix.Columns.Item("U_KELAR_PC").Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_04"); //Predchádzajúca cena - aktuálna
								callaza_i_sboMatrix.Columns.Item("U_KELAR_PM").Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_10"); //Predchádzajúca mena - aktuálna

								// The list on U_KELAR_EA shows object 73 records whose Substitute
								// is not null.
								callaza_i_sboCFL_EA = CALLAZA_m_SetCFL_Column(CALLAZA_p_SboForm,
																	  callaza_i_sMatrix,
																	  "U_KELAR_EA",
																	  "CALLAZA_CFL_EA",
																	  "73", //ITEM
																	  "Substitute",
																	  BoConditionOperation.co_NOT_NULL,
																	  "");

								// Kind M has no default button, while kinds P and D use button 1.
								CALLAZA_p_SboForm.DefButton = "";

								break;
							}
						#endregion

						#region Form P ----------------
						case "P":
							{
								// Kind P enables the document fields and makes them mandatory.
								// Input goes through the list edit CALLAZA_ECDNX, and the plain
								// CALLAZA_ECDN field stays hidden.
								alItemsEnabled.Add("CALLAZA_CTD");
								alItemsEnabled.Add("CALLAZA_ECDN");
								alItemsEnabled.Add("CALLAZA_ECDE");
								alItemsEnabled.Add("CALLAZA_ECDNX");

								alMandatoryItems.Add("CALLAZA_CTD");
								alMandatoryItems.Add("CALLAZA_ECDN");
								alMandatoryItems.Add("CALLAZA_ECDE");

								CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDN").Visible = false;
								CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDNX").Visible = true;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_IC").Editable = false;
								callaza_i_sboMatrix.Columns.Item("U_KELAR_EA").Editable = false;
								callaza_i_sboMatrix.Columns.Item("Col1").Editable = false;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_DC").Visible = false;
								callaza_i_sboMatrix.Columns.Item("Col4").Visible = false;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_PC").TitleObject.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02"); // Predchádzajúca cena
								callaza_i_sboMatrix.Columns.Item("U_KELAR_PC").Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_05"); //Predchádzajúca cena - aktuálna
								callaza_i_sboMatrix.Columns.Item("U_KELAR_PM").Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_11"); //Predchádzajúca mena - aktuálna

								CALLAZA_p_SboForm.DefButton = "1";

								break;
							}
						#endregion

						#region Form D ----------------
						case "D":
							{
								// Kind D shows the date range and makes it mandatory. The checkbox
								// in Col1 becomes editable, so lines can be unchecked and then
								// dropped on Add.
								alItemsEnabled.Add("CALLAZA_EDOD");
								alItemsEnabled.Add("CALLAZA_EDDO");

								alMandatoryItems.Add("CALLAZA_EDOD");
								alMandatoryItems.Add("CALLAZA_EDDO");

								CALLAZA_p_Items["CALLAZA_EDOD"].CALLAZA_p_SboItem.Visible = true;
								CALLAZA_p_Items["CALLAZA_EDDO"].CALLAZA_p_SboItem.Visible = true;
								CALLAZA_p_Items["CALLAZA_LDOD"].CALLAZA_p_SboItem.Visible = true;
								CALLAZA_p_Items["CALLAZA_LDDO"].CALLAZA_p_SboItem.Visible = true;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_IC").Editable = false;
								callaza_i_sboMatrix.Columns.Item("U_KELAR_EA").Editable = false;
								callaza_i_sboMatrix.Columns.Item("Col1").Editable = true;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_DC").Visible = true;
								callaza_i_sboMatrix.Columns.Item("Col4").Visible = true;

								callaza_i_sboMatrix.Columns.Item("U_KELAR_PC").TitleObject.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_03"); // Predchádzajúca cena
								callaza_i_sboMatrix.Columns.Item("U_KELAR_PC").Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_06"); //Predchádzajúca cena - aktuálna
								callaza_i_sboMatrix.Columns.Item("U_KELAR_PM").Description = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_12"); //Predchádzajúca mena - aktuálna

								CALLAZA_p_SboForm.DefButton = "1";

								break;
							}
						#endregion
					}

					// Setup mandatory controll
					CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryItems(CALLAZA_p_SboForm, alMandatoryItems);
					CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryColumns(CALLAZA_p_SboForm, callaza_i_sMatrix, alMandatoryMatrixColumns);

					// Control items to be disabled
					CALLAZA_m_SwitchItemsEnable(alItemsDisabled, false);

					// Control items to be enabled
					CALLAZA_m_SwitchItemsEnable(alItemsEnabled, true);

					// Series items
					callaza_i_sboItemSeries.Visible = true;
					// The series combo is shown for input and the series name is hidden.
					// CALLAZA_m_FindReset swaps them back when a record is viewed.
					callaza_i_sboItemSeriesName.Visible = false;

					// Set doc. type values
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTYP", callaza_i_sKodCiselnika);

					//
					// Date
					//
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAT", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());

					// Clear matrix
					callaza_i_sboMatrix.Clear();
					// Clearing the matrix also resets the LineId counter that
					// CALLAZA_m_AddEmptyMatrixRow continues from.
					callaza_i_iMatrixMaxId = 0;

					// Allow one row selection
					CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeSingle(CALLAZA_p_SboForm, callaza_i_sMatrix);

					// Resize all columns
					callaza_i_sboMatrix.AutoResizeColumns();

					// Control matrix fields to disable
					CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, false);

					if (!CALLAZA_p_SboForm.Selected)
						CALLAZA_p_SboForm.Select();

					// Set form activeitem
					CALLAZA_p_SboForm.ActiveItem = "CALLAZA_CCEN";

					// Reset literals
					CALLAZA_m_ResetVariables(true);

					// Unfreeze form
					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();

					// Configurate form toolbar controlls
					CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
				}
				else
				{
					//
					// Demo version has expired...
					//
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg, 1, "", "", "");

					// After an expired demo the toolbar is set and the form goes to OK mode with
					// no add setup.
					CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
					CALLAZA_m_ModeOk();
				}

				// Input tracking restarts for the new record on both paths, and the line data
				// source is emptied.
				callaza_i_bDataAdded = false;
				callaza_i_bDataAddStart = true;

				// Datasources
				callaza_i_sboDBDataSourcePREC1.Clear();
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.ToString(), 1, "", "", "");
			}
		}

		/// <summary>
		/// Reset local variables
		/// </summary>
		/// <param name="callaza_a_bAdd">True - created for add data mode, False - created for refresh after cancel</param>
		private void CALLAZA_m_ResetVariables(bool callaza_a_bAdd)
		{
			// True blanks the snapshot. False copies the displayed header values into it, converts
			// the three dates to SQL format, and nulls the document list references.
			if (callaza_a_bAdd)
			{
				// Data had to be add to ...
				callaza_i_htHeadItems["CALLAZA_EDN"] = "";
				callaza_i_htHeadItems["CALLAZA_EDAT"] = "";
				callaza_i_htHeadItems["CALLAZA_CCEN"] = "";
				callaza_i_htHeadItems["CALLAZA_CTD"] = "";
				callaza_i_htHeadItems["CALLAZA_ECDN"] = "";
				callaza_i_htHeadItems["CALLAZA_ECDE"] = "";
				callaza_i_htHeadItems["CALLAZA_EDOD"] = "";
				callaza_i_htHeadItems["CALLAZA_EDDO"] = "";
			}
			else
			{
				// Flag if form have been updated
				callaza_i_bUpdated = false;

				// Form items values
				foreach (CALLAZA_Item callazaItem in CALLAZA_p_Items)
				{
					// callaza_a_bAdd is false in this branch, so every item except CALLAZA_ESERN
					// is blanked.
					if (callazaItem.CALLAZA_p_ItemUID != "CALLAZA_ESERN" || callaza_a_bAdd)
						callazaItem.CALLAZA_p_Value = "";
				}

				// Reset form items changed property to false
				CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();

				// Clear additive values
				CALLAZA_p_AdditiveValues.Clear();

				//
				// Data had not to be added to ...
				//
				// Arrange head items hash table ...
				callaza_i_htHeadItems["CALLAZA_EDN"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDN").ToString();
				callaza_i_htHeadItems["CALLAZA_EDAT"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAT").ToString(), false, CALLAZA_p_SboCompany);
				callaza_i_htHeadItems["CALLAZA_CCEN"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCEN").ToString();
				callaza_i_htHeadItems["CALLAZA_CTD"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTD").ToString();
				callaza_i_htHeadItems["CALLAZA_ECDN"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDN").ToString();
				callaza_i_htHeadItems["CALLAZA_ECDE"] = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDE").ToString();
				callaza_i_htHeadItems["CALLAZA_EDOD"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOD").ToString(), false, CALLAZA_p_SboCompany);
				callaza_i_htHeadItems["CALLAZA_EDDO"] = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDDO").ToString(), false, CALLAZA_p_SboCompany);

				callaza_i_sboCFL_Doc18 = null;
				callaza_i_sboCFL_Doc20 = null;
				callaza_i_sboCFL_Doc23 = null;
			}

			// Set caller form
			CALLAZA_p_CallerForm = null;

			// Reset control variables
			callaza_i_bFindActivated = false;
			// Both paths clear the find, move and list flags, mark add mode, and drop the last doc
			// entry.
			callaza_i_bFindSelected = false;
			callaza_i_bFindCanceled = false;
			callaza_i_bEndCFL = false;
			callaza_i_bMoveActivated = false;
			callaza_i_bMoveSelected = false;
			callaza_i_bAddMode = true;
			callaza_i_iCFLRow = 0;

			// Reset last doc. entry
			callaza_i_sLastDocEntry = "";
		}

		/// <summary>
		/// Set active pane
		/// </summary>
		private void CALLAZA_m_SetPane()
		{
			// Kinds M, P and D use pane levels 1, 2 and 3. An empty kind keeps the current pane.
			switch (callaza_i_sKodCiselnika)
			{
				case "M":
					{
						CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					}

				case "P":
					{
						CALLAZA_p_SboForm.PaneLevel = 2;
						break;
					}

				case "D":
					{
						CALLAZA_p_SboForm.PaneLevel = 3;
						break;
					}
			}
		}

		/// <summary>
		/// Reset form find elements
		/// </summary>
		/// <param name="callaza_a_iCode">Action code</param>
		private void CALLAZA_m_FindReset(int callaza_a_iCode)
		{
			// Applies the record-view layout first, then acts on the code. 0 enters find mode or
			// loads a navigation target, 2 shows the loaded record in OK mode, and 3 leaves a
			// cancelled find. Any other code only applies the layout and the toolbar.
			CALLAZA_m_SetPane();

			CALLAZA_p_SboForm.DefButton = "1";

			CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EFOCUS";

			ArrayList alItemsEnabled = new ArrayList();
			alItemsEnabled.Add("CALLAZA_EDN");			// Document number
			alItemsEnabled.Add("CALLAZA_CSER");			// Series
			alItemsEnabled.Add("CALLAZA_ESERN");		// Series Name
			alItemsEnabled.Add("CALLAZA_EDAT");			// Date
			alItemsEnabled.Add("CALLAZA_CCEN");			// Bank

			switch (callaza_i_sKodCiselnika)
			{
				case "M":
					{
						CALLAZA_m_SwitchItemEnable("5", false);

						CALLAZA_m_SwitchItemEnable("6", false);

						break;
					}

				case "P":
					{
						alItemsEnabled.Add("CALLAZA_CTD");
						alItemsEnabled.Add("CALLAZA_ECDN");
						alItemsEnabled.Add("CALLAZA_ECDE");
						alItemsEnabled.Add("CALLAZA_ECDNX");

						CALLAZA_p_Items["CALLAZA_ECDN"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_ECDNX"].CALLAZA_p_SboItem.Visible = false;

						break;
					}

				case "D":
					{
						CALLAZA_p_Items["CALLAZA_EDOD"].CALLAZA_p_SboItem.Visible = false;
						CALLAZA_p_Items["CALLAZA_EDDO"].CALLAZA_p_SboItem.Visible = false;
						CALLAZA_p_Items["CALLAZA_LDOD"].CALLAZA_p_SboItem.Visible = false;
						CALLAZA_p_Items["CALLAZA_LDDO"].CALLAZA_p_SboItem.Visible = false;

						callaza_i_sboMatrix.Columns.Item("Col1").Editable = false;

						break;
					}
			}

			// Control items to be disabled
			CALLAZA_m_SwitchItemsEnable(alItemsEnabled, false);

			// The test button stays usable in the view layout, while the header items listed above
			// are disabled.
			CALLAZA_p_Items["CALLAZA_BTS"].CALLAZA_p_SboItem.Enabled = true;

			// Control matrix fields to enabled
			CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);

			// Control matrix fields to disable
			callaza_i_sboMatrix.Columns.Item("U_KELAR_EA").Editable = false;
			// The matrix stays enabled for row selection, but its input columns become read-only.
			callaza_i_sboMatrix.Columns.Item("U_KELAR_AC").Editable = false;
			callaza_i_sboMatrix.Columns.Item("U_KELAR_AM").Editable = false;
			callaza_i_sboMatrix.Columns.Item("Col1").Editable = false;

			// Series to be disabled
			callaza_i_sboItemSeries.Enabled = false;
			// The series name replaces the combo for viewing. Find mode shows the combo again
			// below.
			callaza_i_sboItemSeries.Visible = false;
			callaza_i_sboItemSeriesName.Visible = true;

			switch (callaza_a_iCode)
			{
				case 0:
					{
						// Find activated by menu or by move but not from CFL ...
						if (!callaza_i_bMoveActivated)
						{
							// A plain find puts the form into find mode with an empty series name
							// and the kind preset in CALLAZA_CTYP. Clearing
							// callaza_i_bDataAddStart stops input tracking while searching.
							CALLAZA_p_SboForm.Freeze(true);

							CALLAZA_m_ModeFind();
							CALLAZA_p_CallerForm = this;

							callaza_i_bFindActivated = true;

							callaza_i_bDataAdded = false;
							callaza_i_bDataAddStart = false;

							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTYP", callaza_i_sKodCiselnika);

							callaza_i_sboItemSeries.Visible = true;
							callaza_i_sboItemSeriesName.Visible = false;

							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
						}
						else
						{
							// Navigation sets bMoveSelected, so the find after-action handler
							// later runs CALLAZA_m_FindReset(2). The header is queried by the
							// stored DocNum, then the lines by the DocEntry of the first header
							// result.
							callaza_i_bMoveActivated = false;
							callaza_i_bMoveSelected = true;

							CALLAZA_p_SboForm.Freeze(true);
							CALLAZA_m_ModeFind();
							CALLAZA_p_CallerForm = this;
							callaza_i_bFindActivated = true;
							callaza_i_bDataAdded = false;
							callaza_i_bDataAddStart = false;
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
							callaza_i_sboItemSeries.Visible = true;
							callaza_i_sboItemSeriesName.Visible = false;
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDN", callaza_i_sDocNum);

							// Find in XML Query for find document data
							Conditions oConditions = new Conditions();
							Condition oCondition = oConditions.Add();
							oCondition.Alias = "DocNum";
							oCondition.Operation = BoConditionOperation.co_EQUAL;
							oCondition.CondVal = callaza_i_sDocNum;
							callaza_i_sboDBDataSourcePREC.Query(oConditions);

							string sDocEntry = callaza_i_sboDBDataSourcePREC.GetValue("DocEntry", 0);

							oConditions = new Conditions();
							oCondition = oConditions.Add();
							oCondition.Alias = "DocEntry";
							oCondition.Operation = BoConditionOperation.co_EQUAL;
							oCondition.CondVal = sDocEntry;
							callaza_i_sboDBDataSourcePREC1.Query(oConditions);

							callaza_i_sboMatrix.LoadFromDataSource();

							callaza_i_bFindActivated = false;
							callaza_i_bAddMode = false;

							// The target DocNum is cleared, so a later cancel does not navigate
							// again.
							callaza_i_sDocNum = "";
							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
						}
						break;
					}

				case 2:
					{
						CALLAZA_p_CallerForm = null;

						// Reset control variables
						callaza_i_bFindActivated = false;
						callaza_i_bFindSelected = false;
						callaza_i_bFindCanceled = false;
						callaza_i_bMoveSelected = false;
						// CALLAZA_m_SetUserItems loads the record before
						// CALLAZA_m_ResetVariables(false) copies the displayed values into the
						// snapshot. The snapshot is only right if the calls keep this order.
						callaza_i_bAddMode = false;

						// Set userItems from model ...
						CALLAZA_m_SetUserItems();

						// Reset form to ok.
						CALLAZA_m_ResetVariables(false);
						CALLAZA_p_SboForm.Freeze(false);
						CALLAZA_p_SboForm.Update();

						break;
					}

				case 3:
					{
						CALLAZA_p_CallerForm = null;

						// Reset control variables
						callaza_i_bFindActivated = false;
						callaza_i_bFindSelected = false;
						callaza_i_bFindCanceled = false;

						// Reset form to "zero" status and press add from menu
						CALLAZA_p_SboForm.Freeze(false);
						CALLAZA_p_SboForm.Update();

						// A remembered DocNum sets the move flag, so the next find returns to that
						// record. Menu item 1281 or 1282 is then activated depending on
						// callaza_i_bAddMode, which is cleared when 1282 is chosen.
						if (callaza_i_sDocNum != "")
							callaza_i_bMoveActivated = true;

						if (!callaza_i_bAddMode)
						{
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
						}
						else
						{
							callaza_i_bAddMode = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1282");
						}

						break;
					}
			}

			// Configurate form toolbar controlls
			CALLAZA_m_SwitchToolBarIcons(true,
									 CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness),
									 true,
									 true,
									 true,
									 true);
		}

		/// <summary>
		/// Set form items from the stored record
		/// </summary>
		private void CALLAZA_m_SetUserItems()
		{
			try
			{
				// The record key comes from CALLAZA_EDE. An empty key skips loading, but the form
				// still goes to OK mode.
				string sDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDE").ToString();
				if (sDocEntry != "")
				{
					DataTable oDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectHeadOK.Replace("callaza_parameter", sDocEntry));
					// The header query is run by DocEntry. Its first row fills the user data
					// sources, then the lines are filled by CALLAZA_m_SetMatrixOK. An empty result
					// loads nothing.
					if (oDataTable.Rows.Count > 0)
					{
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemsUserDataSources(CALLAZA_p_SboForm, oDataTable);

						// Set matrix data ...
						CALLAZA_m_SetMatrixOK(sDocEntry);
					}
				}

				CALLAZA_m_ModeOk();
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.ToString(), 1, "", "", "");
			}
		}

		/// <summary>
		/// Set values for existing record from its stored rows
		/// </summary>
		/// <param name="callaza_a_sKey">Record key (Doc. Entry)</param>
		private void CALLAZA_m_SetMatrixOK(string callaza_a_sKey)
		{
			try
			{
				// Get max line id
				string sSelect = callaza_i_sSelectLinesOKID.Replace("callaza_parameter", callaza_a_sKey);
				// The highest stored LineId seeds callaza_i_iMatrixMaxId, so rows added outside
				// add mode continue after it.
				callaza_i_iMatrixMaxId = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect));

				//
				// Set matrix data sources
				//
				sSelect = callaza_i_sSelectLinesOK.Replace("callaza_parameter1", callaza_a_sKey);
				sSelect = sSelect.Replace("callaza_parameter2", callaza_i_sPriceDec);
				DataTable oDataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

				// Right after an add, when callaza_i_sLastDocEntry is set, the lines come from
				// PREC1 filtered by that DocEntry together with the query table. Otherwise only
				// the user data sources are set. The entry is cleared after one use.
				if (callaza_i_sLastDocEntry != "")
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1, "DocEntry", BoConditionOperation.co_EQUAL, callaza_i_sLastDocEntry, "#", oDataTable);
					callaza_i_sLastDocEntry = "";
				}
				else
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixUserDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, "#", oDataTable);
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Add empty row
		/// </summary>
		private void CALLAZA_m_AddEmptyMatrixRow(int callaza_a_iActiveItem)
		{
			// Add new row in the UI
			callaza_i_sboMatrix.AddRow(1, -1);
			// The new row is always last, and its record is inserted at the matching 0-based
			// index.
			int iNewRow = callaza_i_sboMatrix.RowCount;

			// Add record in the datatable
			callaza_i_sboDBDataSourcePREC1.InsertRecord(iNewRow - 1);

			// Add new line to the matrix and set id to every row
			if (CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE)
			{
				// Outside add mode the counter continues from the stored maximum. In add mode it
				// is recomputed from the previous row's LineId: a previous LineId of 4 gives 5,
				// and no previous row gives 1.
				callaza_i_iMatrixMaxId++;
			}
			else
			{
				if (iNewRow > 1)
					callaza_i_iMatrixMaxId = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "LineId", iNewRow - 1));
				else
					callaza_i_iMatrixMaxId = 0;

				callaza_i_iMatrixMaxId++;
			}

			CALLAZA_p_SboForm.Freeze(true);

			Hashtable htID = new Hashtable();
			htID.Add("LineId", callaza_i_iMatrixMaxId);

			Hashtable htDefaults = new Hashtable();
			// New rows start checked, with zero difference and zero margin.
			htDefaults.Add("S_CALLAZA_AKT", "Y");
			htDefaults.Add("S_CALLAZA_ROZD", "0");
			htDefaults.Add("S_CALLAZA_ZISK", "0");

			CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixRowFromDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1, iNewRow, "#", htID, htDefaults);

			callaza_i_sboItemMatrix.Update();
			CALLAZA_p_SboForm.Freeze(false);
			CALLAZA_p_SboForm.Update();

			// With callaza_a_iActiveItem 0, button 6 is switched off until the row is filled, and
			// focus goes to the new barcode cell. The barcode fill or the list follow-up switches
			// the button back on.
			if (callaza_a_iActiveItem == 0)
			{
				CALLAZA_p_SboForm.DefButton = "";
				CALLAZA_m_SwitchItemEnable("6", false);

				callaza_i_sboMatrix.Columns.Item("U_KELAR_EA").Cells.Item(iNewRow).Click(BoCellClickType.ct_Regular, 0);
				CALLAZA_p_CallerForm = this;
			}
		}

		/// <summary>
		/// Delete matrix row
		/// </summary>
		private void CALLAZA_m_DeleteMatrixRow()
		{
			// A row must first be chosen in Col0. A row without an item code is not deleted and
			// gets the same message as no selection.
			if (callaza_i_iMatrixRow > 0)
			{
				try
				{
					if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_IC", callaza_i_iMatrixRow) != "")
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_01");

						if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel) == 1)
						{
							callaza_i_sboMatrix.DeleteRow(callaza_i_iMatrixRow);
							// Col0 numbers are rewritten from the deleted row down. Deleting row 2
							// of 4 renumbers the remaining rows 2 and 3.
							callaza_i_sboDBDataSourcePREC1.RemoveRecord(callaza_i_iMatrixRow - 1);

							for (int i = callaza_i_iMatrixRow; i <= callaza_i_sboMatrix.RowCount; i++)
							{
								CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "Col0", i, i.ToString());
							}

							// Update the matrix
							callaza_i_sboItemMatrix.Update();

							// Outside add mode a deletion switches the form to update mode.
							if (CALLAZA_p_SboForm.Mode != BoFormMode.fm_ADD_MODE)
							{
								CALLAZA_m_ModeUpdate();
							}
						}
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				}
				catch (Exception ex)
				{
					throw ex;
				}
			}
			else
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DeleteMatrixRow_02");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
			}

			// The chosen row and the selection are cleared on every path, so each delete needs a
			// new Col0 click.
			callaza_i_iMatrixRow = 0;
			callaza_i_sboMatrix.ClearSelections();
		}

		/// <summary>
		/// Test admin mandatory fields for continue
		/// </summary>
		private void CALLAZA_m_Continue()
		{
			bool bMandatory = true;

			try
			{
				// Runs only while the matrix is empty, so once lines exist, header changes no
				// longer refill it. Every kind requires a series, a price list and a date.
				if (callaza_i_sboMatrix.RowCount == 0)
				{
					bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSER").ToString() != "";
					bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCEN").ToString() != "";
					bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDAT").ToString() != "";

					switch (callaza_i_sKodCiselnika)
					{
						case "M":
							{
								// Kind M also needs the price list combo to equal the validated
								// snapshot value. The matrix then opens, the price list is locked,
								// and button 6 becomes the default for adding rows.
								if (bMandatory &&
									CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CCEN").ToString() == callaza_i_htHeadItems["CALLAZA_CCEN"].ToString())
								{
									CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);
									CALLAZA_m_SwitchItemEnable("CALLAZA_CCEN", false);

									CALLAZA_m_SwitchItemEnable("6", true);
									CALLAZA_p_SboForm.DefButton = "6";
								}

								break;
							}
						case "P":
							{
								// Kind P also needs the document type, number and entry. The
								// header is then locked, the document number is shown, and the
								// lines are copied from the document.
								bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_CTD").ToString() != "";
								bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDN").ToString() != "";
								bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECDE").ToString() != "";

								if (bMandatory)
								{
									CALLAZA_m_SwitchItemEnable("CALLAZA_CCEN", false);
									CALLAZA_m_SwitchItemEnable("CALLAZA_CTD", false);
									CALLAZA_m_SwitchItemEnable("CALLAZA_ECDN", false);
									CALLAZA_m_SwitchItemEnable("CALLAZA_ECDE", false);

									CALLAZA_p_SboForm.Items.Item("CALLAZA_ECDN").Visible = true;

									CALLAZA_m_SetMatrixFromP();
									CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);

									CALLAZA_p_CallerForm = this;
								}

								break;
							}
						case "D":
							{
								// Kind D also needs both range dates. The header is then locked,
								// and the lines are loaded for the range.
								bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDOD").ToString() != "";
								bMandatory = bMandatory && CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDDO").ToString() != "";

								if (bMandatory)
								{
									CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDAT";

									CALLAZA_m_SwitchItemEnable("CALLAZA_CCEN", false);
									CALLAZA_m_SwitchItemEnable("CALLAZA_EDOD", false);
									CALLAZA_m_SwitchItemEnable("CALLAZA_EDDO", false);

									CALLAZA_m_SetMatrixFromD();
									CALLAZA_m_SwitchMatrixEnable(callaza_i_sMatrix, true);
								}

								break;
							}
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Counts fields Rozdiel and Zisk by passed parameters
		/// </summary>
		/// <param name="callaza_a_dOldPrice">Old price</param>
		/// <param name="callaza_a_dNewPrice">New price</param>
		/// <param name="callaza_a_dRozd">(out) Counted Rozdiel</param>
		/// <param name="callaza_a_dZisk">(out) Counted Zisk</param>
		private void CALLAZA_m_ComputeRozdZisk(decimal callaza_a_dOldPrice, decimal callaza_a_dNewPrice, out decimal callaza_a_dRozd, out decimal callaza_a_dZisk)
		{
			// Rozdiel
			callaza_a_dRozd = callaza_a_dNewPrice - callaza_a_dOldPrice;

			// Zisk
			if (callaza_a_dNewPrice == 0 && callaza_a_dOldPrice == 0)
			{
				// When both prices are zero the margin is 0, which avoids a division by zero. A
				// zero new price gives -100.
				callaza_a_dZisk = 0;
			}
			else if (callaza_a_dNewPrice == 0)
			{
				callaza_a_dZisk = -100;
			}
			else
			{
				// The margin is relative to the new price. Old 80 and new 100 give (20 / 100) *
				// 100 = 20, and old 120 and new 100 give -20. The result is then rounded to the
				// percent decimals.
				callaza_a_dZisk = ((callaza_a_dNewPrice - callaza_a_dOldPrice) / callaza_a_dNewPrice) * 100;
			}

			// Round
			callaza_a_dZisk = CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(callaza_a_dZisk, CALLAZA_m_ParseInt(callaza_i_sPercentDec));
		}

		/// <summary>
		/// Add new positions into ITM1 table, delete old/not selected positions
		/// </summary>
		/// <param name="callaza_a_sErrMessage">(out) Error message</param>
		/// <returns>result of operation</returns>
		private bool CALLAZA_m_CompleteITM1(out string callaza_a_sErrMessage)
		{
			// Returns true only when rows remain after the unchecked ones are dropped and every
			// row was written.
			bool bReturn = false;
			callaza_a_sErrMessage = "";

			bool bSuccess = true;
			bool bFormFreezed = false;

			try
			{
				// Update values
				CALLAZA_p_SboForm.Freeze(true);
				// bFormFreezed tracks the freeze, so the finally block unfreezes exactly once.
				bFormFreezed = true;

				// Delete all not checked
				for (int i = callaza_i_sboMatrix.RowCount; i >= 1; i--)
				{
					// Unchecked rows are removed from the bottom up, so each deletion leaves the
					// rows still to be visited at the same index.
					if (!((CheckBox)callaza_i_sboMatrix.Columns.Item("Col1").Cells.Item(i).Specific).Checked)
					{
						bSuccess = CALLAZA_m_DeleteMatrixRow(i, out callaza_a_sErrMessage);
						if (!bSuccess)
							break;
					}
				}

				// Insert new rows into ITM1 table
				if (bSuccess)
				{
					// After the deletions, the LineId counter is set to the number of remaining
					// rows.
					callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;
					if (callaza_i_iMatrixMaxId > 0)
					{
						// Update statement for the price list
						string sSelect = callaza_i_sSelectUpdateITM1.Replace("callaza_parameter2", callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());

						// New rows
						for (int j = 1; j <= callaza_i_sboMatrix.RowCount; j++)
						{
							string sICode = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_IC", j);
							string sPrice = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_AC", j));
							decimal dPrice = CALLAZA_m_ParseDecimal(sPrice);

							// A zero price clears the currency. A nonzero price needs a currency,
							// or the loop stops with a message. A price of 0 writes an empty
							// currency, while 12.5 with no currency fails.
							if (dPrice == 0)
							{
								CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_AM", j, "");
							}

							string sCurr = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_AM", j);

							if (dPrice == 0 || sCurr != "")
							{
								// Each row gets its own copy of the template, with the item code,
								// the price in SQL number form and the currency filled in.
								string sSelect2 = sSelect.Replace("callaza_parameter1", sICode);
								sSelect2 = sSelect2.Replace("callaza_parameter3", sPrice);
								sSelect2 = sSelect2.Replace("callaza_parameter4", sCurr);

								bSuccess = CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sSelect2, ref callaza_a_sErrMessage);
								if (!bSuccess)
									break;
							}
							else
							{
								bSuccess = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CompleteITM1_02");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
								break;
							}
						}

						// Result
						bReturn = bSuccess;
					}
					else
					{
						// No rows in the matrix
						if (bFormFreezed)
						{
							// With no rows left, the form is unfrozen before the message box, and
							// bReturn stays false.
							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
							bFormFreezed = false;
						}

						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CompleteITM1_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				}
			}
			catch (Exception ex)
			{
				// An exception makes the method return false and passes on the exception message.
				callaza_a_sErrMessage = ex.Message;
			}
			finally
			{
				if (bFormFreezed)
				{
					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();
					bFormFreezed = false;
				}
			}

			return bReturn;
		}

		/// <summary>
		/// Delete row from matrix
		/// </summary>
		/// <param name="callaza_a_iRow">Matrix row index</param>
		/// <param name="callaza_a_sErrMessage">(out) Error message</param>
		/// <returns>result of operation</returns>
		private bool CALLAZA_m_DeleteMatrixRow(int callaza_a_iRow, out string callaza_a_sErrMessage)
		{
			// Used for the automatic removal during Add: no confirmation and no change of form
			// mode. Failures come back as false with the message.
			bool bReturn = true;
			callaza_a_sErrMessage = "";

			try
			{
				callaza_i_sboMatrix.DeleteRow(callaza_a_iRow);
				callaza_i_sboDBDataSourcePREC1.RemoveRecord(callaza_a_iRow - 1);

				for (int i = callaza_a_iRow; i <= callaza_i_sboMatrix.RowCount; i++)
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "Col0", i, i.ToString());
				}
			}
			catch (Exception ex)
			{
				bReturn = false;
				callaza_a_sErrMessage = ex.Message;
			}

			return bReturn;
		}

		/// <summary>
		/// Move record in the datatable
		/// </summary>
		/// <param name="callaza_a_sMode">String with movement mode</param>
		private void CALLAZA_m_RecordMove(string callaza_a_sMode)
		{
			try
			{
				// Starts from the DocNum of the current header record. When no record is shown,
				// nothing happens.
				callaza_i_sDocNum = "";
				string sDN = callaza_i_sboDBDataSourcePREC.GetValue("DocNum", callaza_i_sboDBDataSourcePREC.Offset);

				if (sDN != "")
				{
					string sSelect = "";
					string sDocNum = "";

					string sErr = "";

					switch (callaza_a_sMode)
					{
						case "F":
							sSelect = callaza_i_sSelectDocNumF.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
							break;

						case "P":
							sSelect = callaza_i_sSelectDocNumP.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
							sSelect = sSelect.Replace("callaza_parameter2", sDN);
							break;

						case "N":
							sSelect = callaza_i_sSelectDocNumN.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
							sSelect = sSelect.Replace("callaza_parameter2", sDN);
							break;

						case "L":
							sSelect = callaza_i_sSelectDocNumL.Replace("callaza_parameter1", callaza_i_sKodCiselnika);
							break;
					}

					// The query returns a dn column with the target DocNum and an er column. With
					// two rows the first usable dn wins, otherwise the second. A dn of 0 or empty
					// means no target.
					DataTable dtDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

					switch (dtDocNum.Rows.Count)
					{
						case 1:
							sDocNum = dtDocNum.Rows[0]["dn"].ToString();
							sErr = dtDocNum.Rows[0]["er"].ToString();

							if (sDocNum != "" && sDocNum != "0")
								callaza_i_sDocNum = sDocNum;

							break;

						case 2:
							sDocNum = dtDocNum.Rows[0]["dn"].ToString();
							if (sDocNum != "" && sDocNum != "0")
							{
								callaza_i_sDocNum = sDocNum;
								sErr = dtDocNum.Rows[0]["er"].ToString();
							}
							else
							{
								sDocNum = dtDocNum.Rows[1]["dn"].ToString();
								if (sDocNum != "" && sDocNum != "0")
								{
									callaza_i_sDocNum = sDocNum;
									sErr = dtDocNum.Rows[1]["er"].ToString();
								}
							}

							break;
					}

					if (callaza_i_sDocNum != "")
					{
						callaza_i_bMoveActivated = true;

						// An er value of BOF or EOF becomes the business object's message and is
						// shown as a short warning. Any other value shows nothing.
						switch (sErr)
						{
							case "BOF":
								{
									sErr = CALLAZA_p_Bussiness.CALLAZA_p_MessageBOF;
									break;
								}

							case "EOF":
								{
									sErr = CALLAZA_p_Bussiness.CALLAZA_p_MessageEOF;
									break;
								}

							default:
								{
									sErr = "";
									break;
								}
						}

						if (sErr != "")
						{
							CALLAZA_p_SboApplication.StatusBar.SetText(sErr, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
						}

						// Reset data added flags
						callaza_i_bDataAdded = false;
						callaza_i_bDataAddStart = false;

						// With bMoveActivated set, the next CALLAZA_m_FindReset(0) loads
						// callaza_i_sDocNum instead of opening an empty find.
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_RecordMove_01");
						// When no target is found, an error is shown on the status bar and the
						// current record stays.
						CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Error);
					}
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Arranges CFLs of Standard table OSCN
		/// </summary>
		private void CALLAZA_m_ArrangeCFL_OSCN()
		{
			try
			{
				// chooseFromList object
				SAPbobsCOM.ChooseFromList oCFL = (SAPbobsCOM.ChooseFromList)CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oChooseFromList);

				// iReturnValue -1 marks a definition that does not exist yet, so the end of the
				// method calls Add instead of Update.
				int iReturnValue = 0;
				int iJob = 0;

				// Chcek if CFL exist
				if (!oCFL.GetByKey("OSCN"))
				{
					oCFL.ObjectName = "OSCN";
					iReturnValue = -1;
				}

				// Change CFL's columns
				SAPbobsCOM.ChooseFromList_Lines oCFL_Lines = oCFL.ChooseFromList_Lines;

				#region CFL Columns
				#region Column 1
				// A line is added only when the definition has too few, and each line is then set
				// by index. Fields 2 and 0 are shown, and U_KELAR_IC is hidden, in that visual
				// order.
				if (oCFL_Lines.Count <= iJob) oCFL_Lines.Add();
				oCFL_Lines.SetCurrentLine(iJob);
				oCFL_Lines.FieldNo = "2";
				oCFL_Lines.DisplayedName = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ArrangeCFL_OSCN_01");
				oCFL_Lines.ShowType = SAPbobsCOM.BoYesNoEnum.tYES;
				oCFL_Lines.VisualIndex = iJob;
				iJob++;
				#endregion

				#region Column 2
				if (oCFL_Lines.Count <= iJob) oCFL_Lines.Add();
				oCFL_Lines.SetCurrentLine(iJob);
				oCFL_Lines.FieldNo = "U_KELAR_IC";
				oCFL_Lines.DisplayedName = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ArrangeCFL_OSCN_02");
				oCFL_Lines.ShowType = SAPbobsCOM.BoYesNoEnum.tNO;
				oCFL_Lines.VisualIndex = iJob;
				iJob++;
				#endregion

				#region Column 3
				if (oCFL_Lines.Count <= iJob) oCFL_Lines.Add();
				oCFL_Lines.SetCurrentLine(iJob);
				oCFL_Lines.FieldNo = "0";
				oCFL_Lines.DisplayedName = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ArrangeCFL_OSCN_03");
				oCFL_Lines.ShowType = SAPbobsCOM.BoYesNoEnum.tYES;
				oCFL_Lines.VisualIndex = iJob;
				iJob++;
				#endregion
				#endregion

				if (iReturnValue < 0)
				{
					iReturnValue = oCFL.Add();
				}
				else
				{
					iReturnValue = oCFL.Update();
				}

				// A nonzero result from Add or Update shows the company's last error text.
				if (iReturnValue != 0)
				{
					CALLAZA_p_SboCompany.GetLastError(out iReturnValue, out callaza_i_sErrMsg);
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Fill all mandatory matrix row fields from barcode
		/// </summary>
		/// <param name="pVal">Event arguments</param>
		private void CALLAZA_m_FillMatrixRowM(ref ItemEvent pVal)
		{
			try
			{
				bool bContinue = false;

				// Read EAN
				string sEAN = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_EA", pVal.Row);

				if (sEAN != "")
				{
					// Check dupllicates
					switch (CALLAZA_p_Bussiness.CALLAZA_m_GetBarCodeDupl(sEAN))
					{
						case 0: // Barcode not found
							{
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillMatrixRowM_01"); //Zadaný EAN kód nebol nájdený v tabuľke z EAN kódmi
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
								break;
							}

						case 1: // Success
							{
								bContinue = true;
								break;
							}

						default: // Duplicates
							{
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillMatrixRowM_02"); //Zadaný EAN kód sa vyskytol vo viac než jednej položke materiálu
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
								break;
							}
					}

					if (bContinue)
					{
						CALLAZA_p_SboForm.Freeze(true);

						// Get mandatory data
						string sSelect = callaza_i_sSelectLinesAddFromM_EA.Replace("callaza_parameter3", callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
						sSelect = sSelect.Replace("callaza_parameter7", callaza_i_sPriceDec);
						sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);
						sSelect = sSelect.Replace("callaza_parameter9", CALLAZA_m_SqlText(sEAN));

						DataTable oDTLines = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
						int iDSOffset = callaza_i_sboDBDataSourcePREC1.Offset;
						callaza_i_sboDBDataSourcePREC1.Offset = pVal.Row - 1;
						callaza_i_sboMatrix.GetLineData(pVal.Row);

						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_IC", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_IC"].ToString());
						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_IN", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_IN"].ToString());
						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_PC", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_PC"].ToString());
						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_DC", pVal.Row - 1, "0");
						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_PM", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_PM"].ToString());
						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_AC", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_AC"].ToString());

						if (oDTLines.Rows[0]["U_KELAR_AM"].ToString() == "")
						{
							callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_AM", pVal.Row - 1, CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);
						}
						else
						{
							callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_AM", pVal.Row - 1, oDTLines.Rows[0]["U_KELAR_AM"].ToString());
						}

						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_TS", pVal.Row - 1, "Y");
						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_PS", pVal.Row - 1, "1");
						callaza_i_sboDBDataSourcePREC1.SetValue("U_KELAR_EA", pVal.Row - 1, sEAN);

						CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col1").DataBind.Alias).ValueEx = "Y";
						CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col2").DataBind.Alias).ValueEx = oDTLines.Rows[0]["S_CALLAZA_ROZD"].ToString();
						CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col3").DataBind.Alias).ValueEx = oDTLines.Rows[0]["S_CALLAZA_ZISK"].ToString();
						CALLAZA_p_SboForm.DataSources.UserDataSources.Item(callaza_i_sboMatrix.Columns.Item("Col4").DataBind.Alias).ValueEx = "0";

						callaza_i_sboMatrix.SetLineData(pVal.Row);
						callaza_i_sboDBDataSourcePREC1.Offset = iDSOffset;

						// cursor to next field
						callaza_i_sboMatrix.Columns.Item("U_KELAR_AC").Cells.Item(pVal.Row).Click(BoCellClickType.ct_Regular, 0);

						// Button 6 is enabled and becomes the default again, ready for the next
						// row.
						CALLAZA_m_SwitchItemEnable("6", true);
						CALLAZA_p_SboForm.DefButton = "6";

						CALLAZA_p_SboForm.Freeze(false);
						CALLAZA_p_SboForm.Update();
					}
					else
					{
						//
						// Fail ... clean up wrong values ...
						//
						CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixCellValue(callaza_i_sboMatrix, "U_KELAR_EA", pVal.Row, "");
						// On failure the barcode cell is emptied and a TAB is sent.
						CALLAZA_p_SboApplication.SendKeys("{TAB}");
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Doubles single quotes so that a value stays inside its SQL string literal
		/// </summary>
		/// <param name="callaza_a_sValue">Value placed into a quoted SQL literal</param>
		/// <returns>Value with doubled single quotes</returns>
		private static string CALLAZA_m_SqlText(string callaza_a_sValue)
		{
			// Null becomes empty, and A'B becomes A''B.
			return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
		}

		/// <summary>
		/// Fill matrix from P doc.
		/// </summary>
		private void CALLAZA_m_SetMatrixFromP()
		{
			bool bFrozenForm = false;
			try
			{
				string sTYPE = "";
				// The document type selects the line table name placed in the query: 18 gives
				// PCH1, 20 gives PDN1 and 23 gives QUT1. Any other type leaves the name empty.
				switch (callaza_i_htHeadItems["CALLAZA_CTD"].ToString())
				{
					case "18":
						sTYPE = "PCH1";
						break;
					case "20":
						sTYPE = "PDN1";
						break;
					case "23":
						sTYPE = "QUT1";
						break;
				}

				// Get matrix data ...
				string sSelect = callaza_i_sSelectLinesAddFromP.Replace("callaza_parameter1", sTYPE);
				sSelect = sSelect.Replace("callaza_parameter2", callaza_i_htHeadItems["CALLAZA_ECDE"].ToString());
				sSelect = sSelect.Replace("callaza_parameter3", callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
				sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);

				DataTable oDTLines = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
				if (oDTLines.Rows.Count > 0)
				{
					// Arrange rows
					foreach (DataRow drRow in oDTLines.Rows)
					{
						if (drRow["U_KELAR_AM"].ToString() == "")
						{
							// Blank currencies are replaced with the local currency in the query
							// table before it is written into PREC1.
							drRow["U_KELAR_AM"] = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
						}
					}

					CALLAZA_p_SboForm.Freeze(true);
					bFrozenForm = true;

					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1, "#", oDTLines);

					// LineId is renumbered 1 to n through each record. Set offset i, copy row i +
					// 1 in, set LineId, then copy it back. The counter ends equal to the row
					// count.
					for (int i = 0; i < callaza_i_sboDBDataSourcePREC1.Size; i++)
					{
						callaza_i_sboDBDataSourcePREC1.Offset = i;
						callaza_i_sboMatrix.GetLineData(i + 1);
						callaza_i_sboDBDataSourcePREC1.SetValue("LineId", i, (i + 1).ToString());
						callaza_i_sboMatrix.SetLineData(i + 1);
					}

					callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetMatrixFromP_01"); // Prázdny doklad
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			finally
			{
				if (bFrozenForm)
				{
					// The form is unfrozen only when this method froze it.
					CALLAZA_p_SboForm.Freeze(false);
				}
			}
		}

		/// <summary>
		/// Fill matrix from D doc.
		/// </summary>
		private void CALLAZA_m_SetMatrixFromD()
		{
			bool bFrozenForm = false;

			try
			{
				// Get matrix data ...
				string sSelect = callaza_i_sSelectLinesAddFromD.Replace("callaza_parameter3", callaza_i_htHeadItems["CALLAZA_CCEN"].ToString());
				sSelect = sSelect.Replace("callaza_parameter4", callaza_i_htHeadItems["CALLAZA_EDOD"].ToString());
				sSelect = sSelect.Replace("callaza_parameter5", callaza_i_htHeadItems["CALLAZA_EDDO"].ToString());
				sSelect = sSelect.Replace("callaza_parameter8", callaza_i_sPercentDec);
				sSelect = sSelect.Replace("callaza_parameter7", callaza_i_sPriceDec);

				DataTable oDTLines = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);
				if (oDTLines.Rows.Count > 0)
				{
					// Arrange rows
					foreach (DataRow drRow in oDTLines.Rows)
					{
						if (drRow["U_KELAR_AM"].ToString() == "")
						{
							drRow["U_KELAR_AM"] = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
						}
					}

					CALLAZA_p_SboForm.Freeze(true);
					bFrozenForm = true;

					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourcePREC1, "#", oDTLines);

					for (int i = 0; i < callaza_i_sboDBDataSourcePREC1.Size; i++)
					{
						callaza_i_sboDBDataSourcePREC1.Offset = i;
						callaza_i_sboMatrix.GetLineData(i + 1);
						callaza_i_sboDBDataSourcePREC1.SetValue("LineId", i, (i + 1).ToString());
						callaza_i_sboMatrix.SetLineData(i + 1);
					}

					callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SetMatrixFromD_01"); // Prázdny doklad
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			finally
			{
				if (bFrozenForm)
				{
					CALLAZA_p_SboForm.Freeze(false);
				}
			}
		}

		/// <summary>
		/// Set CFL to FormItem
		/// </summary>
		/// <param name="callaza_a_sboForm">Form</param>
		/// <param name="callaza_a_sItemUID">Form item</param>
		/// <param name="callaza_a_sCFLUID">CFL UID</param>
		/// <param name="callaza_a_sObjectType">Object type</param>
		/// <param name="callaza_a_sAlias">Alias</param>
		/// <param name="callaza_a_sboOperation">Operation</param>
		/// <param name="callaza_a_sCondVal">Condition value</param>
		/// <param name="callaza_a_sboCFL">CFL</param>
		/// <returns>ChooseFromList</returns>
		public ChooseFromList CALLAZA_m_SetCFL_ItemX(Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID, string callaza_a_sObjectType, string callaza_a_sAlias, BoConditionOperation callaza_a_sboOperation, string callaza_a_sCondVal, ChooseFromList callaza_a_sboCFL)
		{
			ChooseFromList sboCFL = null;

			// Create the new CFL
			ChooseFromListCreationParams sboCFL_CreationParams = (ChooseFromListCreationParams)CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
			sboCFL_CreationParams.MultiSelection = false;
			ChooseFromListCollection sboCFLCollection = callaza_a_sboForm.ChooseFromLists;

			try
			{
				Conditions sboBP_Conditions;
				Condition sboBP_Condition;

				bool bCFL_Exists = false;

				// Check to actual CFL
				if (sboCFLCollection.Count > 0)
				{
					// An existing list is returned untouched when a non-null reference was passed
					// in. With a null reference it is reused and its first condition is
					// overwritten.
					foreach (ChooseFromList cfl in sboCFLCollection)
					{
						if (cfl.UniqueID == callaza_a_sCFLUID)
						{
							bCFL_Exists = true;

							if (callaza_a_sboCFL != null)
								return cfl;
							else
								sboCFL = cfl;

							break;
						}
					}
				}

				sboCFL_CreationParams.ObjectType = callaza_a_sObjectType;
				sboCFL_CreationParams.UniqueID = callaza_a_sCFLUID;
				// A new list is created only when none with this UID exists. The creation
				// parameters are filled either way.
				if (!bCFL_Exists)
					sboCFL = sboCFLCollection.Add(sboCFL_CreationParams);

				sboBP_Conditions = sboCFL.GetConditions();
				if (!bCFL_Exists)
				{
					sboBP_Condition = sboBP_Conditions.Add();
				}
				else
				{
					sboBP_Condition = sboBP_Conditions.Item(0);
				}

				sboBP_Condition.Alias = callaza_a_sAlias;
				// co_NOT_NULL ignores callaza_a_sCondVal. Every other operation sets both the
				// operation and the value.
				if (callaza_a_sboOperation != BoConditionOperation.co_NOT_NULL)
				{
					sboBP_Condition.Operation = callaza_a_sboOperation;
					sboBP_Condition.CondVal = callaza_a_sCondVal;
				}
				else
				{
					sboBP_Condition.Operation = BoConditionOperation.co_NOT_NULL;
				}

				sboCFL.SetConditions(sboBP_Conditions);

				// Set CFL to edit item
				EditText oEditText = callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
				{
					// The list is bound to the edit item by UID and alias, so choosing from the
					// edit opens this list.
					oEditText.ChooseFromListUID = callaza_a_sCFLUID;
					oEditText.ChooseFromListAlias = callaza_a_sAlias;
				};
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return sboCFL;
		}
	}
}
