/*
 * Lists the rows returned by the matrix query in matrix CALLAZA_MFakt and keeps the DataTable
 * callaza_i_dtMatrixFakt in step with it: row i of the matrix is row i-1 of the table, Col14
 * mirrors S_Spr, and the total of S_CastUhr over checked rows is shown in CALLAZA_ESUM. The
 * constructor loads numbered SQL templates, and CALLAZA_m_LoadForm then fills their placeholders
 * from the parent CALLAZA_FVPPL form's parameters, so that parent must be set before the form
 * loads. Pressing item "3" runs the form-level checks and then CALLAZA_m_Test, which checks every
 * checked row. It then calls CALLAZA_m_PrepareDataToBank, which writes one insert per row under a
 * series allocated by a stored procedure, inside a company transaction. After the user confirms,
 * CALLAZA_m_CreateFileToBank runs. Reports are printed on a background STA thread, one at a time,
 * and their PDFs may be emailed. The series rows are deleted again when creating the file fails or
 * when the user declines.
 */
using System;
using System.Collections;
using System.Data;
using DataTable = System.Data.DataTable;
using System.Drawing;
using System.Threading;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Matrix;

using CALLAZA.BANKA;

namespace CALLAZA.BANKA {
	public partial class CALLAZA_FDPPL: CALLAZA_Form {
		// Fields of the form (the state its constructor and event handlers keep).
		private ArrayList _alSortMatrix;
		/// <summary>
		/// Add-on object passed to the constructor; the CALLAZA_p_AddOn and CALLAZA_p_Bussiness
		/// properties read through it.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Parent form, set only when the parent object's full type name is
		/// CALLAZA.BANKA.CALLAZA_FVPPL; CALLAZA_m_LoadForm and the item "3" handler read its
		/// CALLAZA_p_FormParams without a null check.
		/// </summary>
		private CALLAZA_FVPPL callaza_i_clsFVPPL;
		/// <summary>
		/// Wrapper for the matrix, used to read and write cells by column UID; it is fetched again
		/// from CALLAZA_p_Matrixes after every CALLAZA_m_FillMatrixFromDataTable call.
		/// </summary>
		private CALLAZA_Matrix callaza_i_clsMatrixFakt;
		private SAPbouiCOM.ChooseFromList _sboCFL_BPPL;
		/// <summary>
		/// Sorted rows taken from callaza_i_dtMatrixFakt, used only as the step between the sort
		/// order and the new table in CALLAZA_m_SortTable996.
		/// </summary>
		private System.Data.DataRow[] callaza_i_draMatrixFakt;
		/// <summary>
		/// _dtRptExport holds the rows of the payment-advice query, one PDF per row.
		/// callaza_i_dtMatrixFakt is the backing table whose row index is always one less than the
		/// matrix row.
		/// </summary>
		private System.Data.DataTable _dtRptExport, callaza_i_dtMatrixFakt;
		/// <summary>
		/// callaza_i_htRptParams carries the parameters to the print thread. callaza_i_htStr holds
		/// FormCodeO, BankCode, FormCodeI and CurrType, split or looked up in CALLAZA_m_LoadForm.
		/// </summary>
		private Hashtable callaza_i_htRptParams, callaza_i_htStr;
		private Matrix callaza_i_sboMatrixFakt;
		/// <summary>
		/// The last print thread started; every print call first waits, polling IsAlive each
		/// second, until it has ended, so the report fields it reads are not overwritten while it
		/// runs.
		/// </summary>
		private Thread callaza_i_tPrintThread;
		/// <summary>
		/// callaza_i_bZahrMet is set when the currency type is "Z" and callaza_i_bVseobMet when it
		/// is "G". _bVerifyIBAN becomes true only when a check date is set and column Col5_1 is
		/// visible.
		/// </summary>
		private bool _bDlhyVarSym, _bPAS, _bVerifyIBAN, callaza_i_bPA, callaza_i_bPrPap, callaza_i_bVseobMet, callaza_i_bZahrMet;
		/// <summary>
		/// _iColorR and _iColorB are sums of the RGB components (Red 255+0+0 = 255, Black 0+0+0 =
		/// 0) and are compared with cell font colours. _iColumnIBAN is the index of Col5_1, or -1
		/// until it is found. callaza_i_iContextMenuInfoRow is the right-clicked matrix row, or 0
		/// once the menu is removed.
		/// </summary>
		private int _iColorB, _iColorR, _iColumnIBAN, _iPoznMaxLength, callaza_i_iContextMenuInfoRow;
		private const string callaza_i_sMatrixFakt = "CALLAZA_MFakt";
		/// <summary>
		/// callaza_i_sStrOut is FormCodeO followed by "O" (for example "K01" becomes "K01O") and
		/// selects every code-specific branch below. callaza_i_sSeries is the series allocated by
		/// CALLAZA_m_PrepareDataToBank, or "" when none is held.
		/// </summary>
		private string _sDatumIBAN, _sRptExportFile, _sRptExportFileAvizo, callaza_i_sDSDo, callaza_i_sDSOd, callaza_i_sDSpl, callaza_i_sMenuCALLAZA_1292, callaza_i_sMet, callaza_i_sOkamzP, callaza_i_sRptLocation, callaza_i_sRptName, callaza_i_sSelectCurrType, callaza_i_sSelectDeleteBABO1,
		   callaza_i_sSelectForm, callaza_i_sSelectInsertBABO1, callaza_i_sSelectMatrix, callaza_i_sSelectTlacPlatAviza, callaza_i_sSelectTlacPlatAvizaPodpis,
		   callaza_i_sSelectUpdateBABO1Groupe, callaza_i_sSelectVV_Charges, callaza_i_sSelectVV_Charges_Dflt, callaza_i_sSelectValidMe2, callaza_i_sSelectValidPartner,
		   callaza_i_sSeries, callaza_i_sStr, callaza_i_sStrOut;

		/// <summary>
		/// Sets every string field to "" and every table to empty before anything else reads them,
		/// then takes the parent form and loads the SQL templates by number from the XML source
		/// named by CALLAZA_p_SqlSourceFileName.
		/// </summary>
		public CALLAZA_FDPPL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject):
		base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject) {
			callaza_i_sFormName = "CALLAZA_FDPPL";
			callaza_i_sErrMsg = string.Empty;			
			callaza_i_htResize = new Hashtable();
			_alSortMatrix = new ArrayList();
			callaza_i_sMenuCALLAZA_1292 = "";
			callaza_i_sDSpl = "";
			callaza_i_sDSOd = "";
			callaza_i_sDSDo = "";
			callaza_i_sMet = "";
			callaza_i_sStr = "";
			callaza_i_sStrOut = "";
			callaza_i_sSeries = "";
			callaza_i_sOkamzP = "";
			callaza_i_htStr = new Hashtable();
			callaza_i_sRptName = "";
			callaza_i_sRptLocation = "";
			_sRptExportFile = "";
			_sRptExportFileAvizo = "";
			callaza_i_htRptParams = new Hashtable();
			_sDatumIBAN = "";
			_iColumnIBAN = -1;
			// The red and black font values used in the IBAN check are derived here from the
			// colour components rather than stored as constants.
			_iColorR = Color.Red.R + Color.Red.G + Color.Red.B;
			_iColorB = Color.Black.R + Color.Black.G + Color.Black.B;
			callaza_i_sSelectForm = "";
			callaza_i_sSelectValidMe2 = "";
			callaza_i_sSelectMatrix = "";
			callaza_i_sSelectValidPartner = "";
			callaza_i_sSelectDeleteBABO1 = "";
			callaza_i_sSelectInsertBABO1 = "";
			callaza_i_sSelectCurrType = "";
			callaza_i_sSelectVV_Charges = "";
			callaza_i_sSelectVV_Charges_Dflt = "";
			callaza_i_sSelectUpdateBABO1Groupe = "";
			callaza_i_sSelectTlacPlatAviza = "";
			callaza_i_sSelectTlacPlatAvizaPodpis = "";
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			// The parent is cast to CALLAZA_Form before its type name is compared, so a parent of
			// another type simply leaves callaza_i_clsFVPPL null.
			if (callaza_a_ParentObject != null) {
				if (((CALLAZA_Form) CALLAZA_p_ParentObject).GetType().FullName == "CALLAZA.BANKA.CALLAZA_FVPPL") {
					callaza_i_clsFVPPL = (CALLAZA_FVPPL) CALLAZA_p_ParentObject;
				}
			}
			// Each template keeps placeholders such as callaza_parameter1 or
			// callaza_parameter(Series), which later code replaces by plain text substitution
			// before running it.
			callaza_i_sSelectForm				= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,  1);
			callaza_i_sSelectValidMe2			= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,  2);
			callaza_i_sSelectMatrix				= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,  3);
			callaza_i_sSelectValidPartner		= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,  5);
			callaza_i_sSelectDeleteBABO1		= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName,  9);
			callaza_i_sSelectInsertBABO1		= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
			callaza_i_sSelectCurrType			= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 16);
			callaza_i_sSelectVV_Charges			= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 91);
			callaza_i_sSelectVV_Charges_Dflt	= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 92);
			callaza_i_sSelectUpdateBABO1Groupe	= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 95);
			callaza_i_sSelectTlacPlatAviza		= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 97);
			callaza_i_sSelectTlacPlatAvizaPodpis		= CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 98);
		} // public CALLAZA_FDPPL(...

		public CALLAZA_AddOn CALLAZA_p_AddOn {
			get {
				return callaza_i_clsAddOn;
			}
		} // public CALLAZA_AddOn CALLAZA_p_AddOn {...

		/// <summary>
		/// Read through the add-on on each access, not cached in this form.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness {
			get {
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		} // public CALLAZA_Bussiness CALLAZA_p_Bussiness

		/// <summary>
		/// The form is filled before the base load event runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()  {
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		} // protected override void CALLAZA_m_FormLoadEvent(...

		/// <summary>
		/// Opens the sort form CALLAZA_FD996, with this form as its caller, only when the matrix
		/// has rows; with an empty matrix BubbleEvent becomes false and the base handler is
		/// skipped.
		/// </summary>
		protected override void CALLAZA_m_SortTable_BeforeActionFALSE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)  {
			BubbleEvent = true;
			if (callaza_i_sboMatrixFakt.RowCount > 0) {
				CALLAZA_p_CallerForm = this;
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FD996", this, true);
			} else {
				BubbleEvent = false;
			}
			if (BubbleEvent) {
				base.CALLAZA_m_SortTable_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
			}
		} // protected override void CALLAZA_m_SortTable_BeforeActionFALSE(...

		/// <summary>
		/// A right-click on a data row of the matrix (Row &gt; 0) adds context menu CALLAZA_1292,
		/// with the caption read in CALLAZA_m_LoadForm, and remembers the row for the RowAdd
		/// handler.
		/// </summary>
		protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent) {
			if (ContextMenuInfo.ItemUID == callaza_i_sMatrixFakt && ContextMenuInfo.Row > 0) {
				CALLAZA_m_CreateContextMenu("CALLAZA_1292", callaza_i_sMenuCALLAZA_1292, true);
				callaza_i_iContextMenuInfoRow = ContextMenuInfo.Row;
			}
			base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
		} // protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(...

		/// <summary>
		/// After the right-click ends, the row is set back to 0 and the menu removed, so the RowAdd
		/// handler only acts while the menu is up.
		/// </summary>
		protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent) {
			if (ContextMenuInfo.ItemUID == callaza_i_sMatrixFakt) {
				callaza_i_iContextMenuInfoRow = 0;
				CALLAZA_m_RemoveContextMenu("CALLAZA_1292");
			}
			base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
		} // protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(...

		/// <summary>
		/// When the active matrix is this one and a right-clicked row is recorded, the row's red
		/// IBAN font is reset to black and the row is checked alone; in single-row mode
		/// CALLAZA_m_MarkEnabled shows its messages and unchecks the row on failure. The IBAN
		/// counter is not used here, and BubbleEvent stays true.
		/// </summary>
		protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent) {
			BubbleEvent = true;
			if (callaza_a_sboForm.Settings.MatrixUID == callaza_i_sMatrixFakt && callaza_i_iContextMenuInfoRow > 0) {
				int b_iInvalidIBAN = 0;
				if (_bVerifyIBAN) {
					if (callaza_i_sboMatrixFakt.CommonSetting.GetCellFontColor(callaza_i_iContextMenuInfoRow, _iColumnIBAN) == _iColorR) {
						callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(callaza_i_iContextMenuInfoRow, _iColumnIBAN, _iColorB);
					}
				}
				CALLAZA_m_MarkEnabled(callaza_i_iContextMenuInfoRow, false, ref b_iInvalidIBAN);
			}
			if (BubbleEvent) {
				base.CALLAZA_m_RowAdd_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
			}
		} // protected override void CALLAZA_m_RowAdd_BeforeActionTRUE(...

		/// <summary>
		/// The first resize records the original Top and Left values in callaza_i_htResize and sets
		/// callaza_i_bResize; later resizes move the items back to them. The flag keeps
		/// Hashtable.Add from running twice with the same key.
		/// </summary>
		protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)  {
			try {
				try {
					if (callaza_i_bResize) {
						CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Top = (int) callaza_i_htResize["CALLAZA_NMET_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Left = (int) callaza_i_htResize["CALLAZA_NMET_L"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUM").Top = (int) callaza_i_htResize["CALLAZA_LSUM_T"];
						// CALLAZA_ESUM shares the saved top of CALLAZA_LSUM, and both are aligned
						// with the left edges of CALLAZA_LDSPL and CALLAZA_EDSPL.
						CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUM").Top = (int) callaza_i_htResize["CALLAZA_LSUM_T"];
						CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUM").Left  = CALLAZA_p_SboForm.Items.Item("CALLAZA_LDSPL").Left;
						CALLAZA_p_SboForm.Items.Item("CALLAZA_ESUM").Left = CALLAZA_p_SboForm.Items.Item("CALLAZA_EDSPL").Left;
					} else {
						callaza_i_htResize.Add("CALLAZA_NMET_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Top);
						callaza_i_htResize.Add("CALLAZA_NMET_L", CALLAZA_p_SboForm.Items.Item("CALLAZA_NMET").Left);
						callaza_i_htResize.Add("CALLAZA_LSUM_T", CALLAZA_p_SboForm.Items.Item("CALLAZA_LSUM").Top);
						callaza_i_bResize = true;
					}
				} catch {
				}
				// Errors from item lookups are swallowed in both try blocks, so the base resize
				// handler always runs.
				callaza_i_sboMatrixFakt.AutoResizeColumns();
			} catch {
			}
			base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(...

		protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)  {
			try {
				if (pVal.ItemUID == callaza_i_sMatrixFakt && pVal.Row > 0) {

					// Leaving an amount cell in Col10 stores the parsed value into S_CastUhr in
					// the same 20-character zero-padded form CALLAZA_m_LoadForm gives it, then
					// recomputes the total from the table.
					if (pVal.ColUID == "Col10") {
						decimal callaza_l_dAmount = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row)));
						callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(callaza_l_dAmount, 6, false).PadLeft(20, '0');
						decimal callaza_l_dSum = CALLAZA_m_GetSelectedInvoicesValue();
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dSum.ToString()));
					};

				}
			} catch {
			}
			base.CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // protected override void CALLAZA_m_LOST_FOCUS_BeforeActionFALSE(...

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)  {
			try {
				// A combo change in Col12 is copied into S_Popl of the matching table row (matrix
				// row minus one).
				if (pVal.ItemUID == callaza_i_sMatrixFakt && pVal.Row > 0 && pVal.ColUID == "Col12") {
					callaza_i_dtMatrixFakt.Rows[pVal.Row - 1]["S_Popl"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, pVal.Row);
				};
			} catch {
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(...

		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)  {
			try {
				// A click in the check column Col14 copies the Y/N state of every row, not just
				// the clicked one, into S_Spr, then shows the new total; any other cell value than
				// "Y" becomes "N".
				if (pVal.ItemUID == callaza_i_sMatrixFakt && pVal.Row > 0 && pVal.ColUID == "Col14") {

					int callaza_l_iRowCount = callaza_i_sboMatrixFakt.RowCount;
					for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_l_iRowCount; callaza_l_iCounter++) {
						callaza_i_dtMatrixFakt.Rows[callaza_l_iCounter - 1]["S_Spr"] = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue(pVal.ColUID, callaza_l_iCounter) == "Y" ? "Y" : "N";
					} // for (int callaza_l_iCounter = 1; callaza_l_iCounter <= callaza_l_iRowCount; callaza_l_iCounter++) {...
					decimal callaza_l_dSum = CALLAZA_m_GetSelectedInvoicesValue();
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dSum.ToString()));
				}
			} catch {
			}
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // protected override void CALLAZA_m_CLICK_BeforeActionFALSE(...

		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)  {
			try {
				if (pVal.ItemUID == callaza_i_sMatrixFakt && pVal.Row > 0 && pVal.ColUID == "Col8") {
					// Drops the first three characters of the Col8 cell (for example "XYZ1001"
					// becomes "1001") and uses the rest as the Code to match.
					string callaza_l_sCardCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col8", pVal.Row).Substring(3);
					CALLAZA_p_CallerForm = this;
					// Resets choose-from-list CALLAZA_CFL_BPPL on item CALLAZA_ECFL to a single
					// condition Code = that value, then makes CALLAZA_ECFL active and sends a TAB
					// key to the application.
					_sboCFL_BPPL = CALLAZA_p_Bussiness.CALLAZA_m_ReSetCFL_Item(CALLAZA_p_SboForm,
																		"CALLAZA_ECFL",
																		"CALLAZA_CFL_BPPL",
																		"WELRILIO_BPPL",
																		"Code",
																		BoConditionOperation.co_EQUAL,
																		callaza_l_sCardCode);
					CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECFL";
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SendKeys("{TAB}");
				}	
			} catch {
			}
			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(...

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)  {
			try {
				// "4" closes the form, "5" checks every row, and "6" clears every row. "3" does
				// nothing in this switch and is handled after it.
				switch (pVal.ItemUID) {
					case "3":
						break;
					case "4":
						CALLAZA_p_SboForm.Close();
						break;
					case "5":
						// Sets S_Spr to "Y" on every table row, refills the matrix from the table
						// while frozen, fetches the wrapper again and shows the new total.
						if (callaza_i_sboMatrixFakt.RowCount > 0) {
							CALLAZA_p_SboForm.Freeze(true);
							int callaza_l_iRowCount = callaza_i_sboMatrixFakt.RowCount;
							for (int i = 1; i <= callaza_l_iRowCount; i++) {
								callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = "Y";
							}
							CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, true);
							callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];
							decimal callaza_l_dSum = CALLAZA_m_GetSelectedInvoicesValue();
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dSum.ToString()));
							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
						}
						break;

					// Sets S_Spr to "N" on every row, refills the matrix and writes 0 straight
					// into the total field, since nothing is selected.
					case "6":
						if (callaza_i_sboMatrixFakt.RowCount > 0) {
							CALLAZA_p_SboForm.Freeze(true);
							int callaza_l_iRowCount = callaza_i_sboMatrixFakt.RowCount;
							for (int i = 1; i <= callaza_l_iRowCount; i++) {
								callaza_i_dtMatrixFakt.Rows[i - 1]["S_Spr"] = "N";
							}
							CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, true);
							callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];
							CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", "0");
							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
						}
						break;
					default:
						break;
				} //switch (pVal.ItemUID) {
				// callaza_l_bError stays true while processing may continue; it becomes false when
				// the matrix is empty or the form-level check on CALLAZA_EMET fails.
				if (pVal.ItemUID == "3") {
					bool callaza_l_bError = true;
					if (callaza_i_sboMatrixFakt.RowCount == 0) {
						callaza_l_bError = false;
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
					if (callaza_l_bError) {
						if (!CALLAZA_m_SpecificValidationM(CALLAZA_p_Items["CALLAZA_EMET"].CALLAZA_p_ValueConverted)) {
							callaza_l_bError = false;
						}
					}
					if (callaza_l_bError) {
						// The steps run in this order: row checks (the user may cancel), the demo
						// check (whose message is shown when it fails), writing the rows under a
						// new series, and then a yes/no question before the bank file is made.
						if (CALLAZA_m_Test()) {
							if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg)) {
								if (CALLAZA_m_PrepareDataToBank()) {
									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
									if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1) {
										string callaza_l_sVS = "";
										// For C04O and C05O the symbol comes from CALLAZA_EUCET:
										// the text before "/" is taken, then the part after "-",
										// then it is left-padded to 10. For example
										// "19-123456/0900" gives "19-123456", then "123456", then
										// "0000123456". For other codes it stays "".
										if (callaza_i_sStrOut == "C04O" || callaza_i_sStrOut == "C05O") {
											callaza_l_sVS = CALLAZA_p_Items["CALLAZA_EUCET"].CALLAZA_p_ValueConverted;
											callaza_l_sVS = callaza_l_sVS.Substring(0, callaza_l_sVS.IndexOf("/"));
											if (callaza_l_sVS.IndexOf("-") > -1) {
												callaza_l_sVS = callaza_l_sVS.Substring(callaza_l_sVS.IndexOf("-") + 1);
											}
											callaza_l_sVS = callaza_l_sVS.PadLeft(10, '0');
										}
										bool callaza_l_bCodeAlreadyExists = false;
										// Returns true on success into callaza_l_bError and
										// reports through the out flag whether the code already
										// existed; the grouping flag comes from the parent's
										// CALLAZA_HGRP parameter.
										callaza_l_bError = CALLAZA_p_Bussiness.CALLAZA_m_CreateFileToBank(callaza_i_sMet,
																							  callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y",
																							  "PPL",
																							  callaza_i_sStrOut,
																							  callaza_i_sSeries,
																							  callaza_l_sVS,
																							  out callaza_l_bCodeAlreadyExists);
										// Advice reports are printed only for a grouped,
										// successful run with the CALLAZA_HPA parameter set. With
										// _bPAS on, one PDF is made per query row; otherwise a
										// single report is printed without export.
										if (callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y" && callaza_i_bPA && callaza_l_bError) {
											_sRptExportFile = "";
											if (_bPAS) {
												try {
													string callaza_l_sSql = callaza_i_sSelectTlacPlatAviza;
													// Query 97 gets the series as @Series; its first
													// column is used as the card code and file-name part
													// for each row.
													_dtRptExport = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSql.Replace("@Series", callaza_i_sSeries));
													if (_dtRptExport != null && _dtRptExport.Rows.Count > 0) {
														callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_04");
														CALLAZA_p_SboApplication.StatusBar.SetText(callaza_i_sErrMsg, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Warning);
														// The file-name prefix is chosen once, from
														// BNAS_TAKOP of the first row, and used for every
														// file and for the message pattern.
														_sRptExportFileAvizo = _dtRptExport.Rows[0]["BNAS_TAKOP"].ToString() == "Y" ? "AdviceOfPay" : "PlatAvizo";
														string callaza_l_sRptExportFile;
														string callaza_l_sFileName = "";
														foreach (DataRow callaza_l_drRow in _dtRptExport.Rows) {
															callaza_l_sFileName = callaza_l_drRow["AVIZO"].ToString();
															// Example: with series "57", first column "C100" and
															// AVIZO "A1", the file is the reports directory
															// followed by PlatAvizo_57_C100_A1.pdf. Each print
															// call waits for the previous thread, so the PDFs
															// are written one after another.
															callaza_l_sRptExportFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + _sRptExportFileAvizo + "_" + callaza_i_sSeries.ToString() +"_" + callaza_l_drRow[0].ToString() + "_" + callaza_l_sFileName + ".pdf";
															CALLAZA_m_TlacPlatAviza(callaza_i_sSeries, callaza_l_drRow[0].ToString(), callaza_l_sRptExportFile);
														} // foreach (DataRow callaza_l_drRow in _dtRptExport.Rows) {
														callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_03");
														// The message shows the wildcard pattern for this
														// series and, in brackets, how many rows were
														// printed.
														callaza_i_sErrMsg += CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + _sRptExportFileAvizo + "_" + callaza_i_sSeries.ToString() +"_*.pdf";
														callaza_i_sErrMsg += " (" + _dtRptExport.Rows.Count.ToString() + ")";
														CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
														// Before files are attached, the code waits a second
														// and then until the last print thread has ended,
														// since that thread writes the last PDF.
														if (_dtRptExport.Select("EMAIL<>''").Length > 0) {
															Thread.Sleep(1000);
															if (callaza_i_tPrintThread != null) {
																while (callaza_i_tPrintThread.IsAlive) {
																	Thread.Sleep(1000);
																}
															}
															int callaza_l_iSentCount = 0;
															int callaza_l_iErrorSentCount = 0;
															string callaza_l_sMailSubj = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_08");
															string callaza_l_sMailBody = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_09");
															callaza_l_sSql = callaza_i_sSelectTlacPlatAvizaPodpis;
															// Query 98 gets the SBO user name as @UserCode;
															// Rows[0] is read directly, so the query is expected
															// to return a row.
															DataTable callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSql.Replace("@UserCode", CALLAZA_p_SboCompany.UserName));
															// With a non-empty PODPIS the body template _091 is
															// used and takes the signature as a whole; otherwise
															// the default body gets the name, company, phone and
															// email fields one by one. %parLN% becomes a line
															// break in both.
															if (callaza_l_dtResult.Rows[0]["PODPIS"].ToString() != "") {
																callaza_l_sMailBody = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_091");
																callaza_l_sMailBody = callaza_l_sMailBody.Replace("%parLN%", "\r\n");
																callaza_l_sMailBody = callaza_l_sMailBody.Replace("%podpis%", callaza_l_dtResult.Rows[0]["PODPIS"].ToString());
															} else {
																callaza_l_sMailBody = callaza_l_sMailBody.Replace("%parLN%", "\r\n");
																callaza_l_sMailBody = callaza_l_sMailBody.Replace("%podpisName%", callaza_l_dtResult.Rows[0]["U_NAME"].ToString());
																callaza_l_sMailBody = callaza_l_sMailBody.Replace("%podpisFirma%", callaza_l_dtResult.Rows[0]["FIRMA"].ToString());
																callaza_l_sMailBody = callaza_l_sMailBody.Replace("%podpisTel%", callaza_l_dtResult.Rows[0]["TEL"].ToString());
																callaza_l_sMailBody = callaza_l_sMailBody.Replace("%podpisEmail%", callaza_l_dtResult.Rows[0]["E_MAIL"].ToString());
															}
															Hashtable callaza_l_htError = new Hashtable();
															int callaza_l_iAttachmentsCounter = 0;
															// Only rows with a non-empty EMAIL are mailed. When
															// m_AddAttachments returns false, the row counts
															// neither as sent nor as failed.
															foreach (DataRow callaza_l_drRow in _dtRptExport.Select("EMAIL<>''")) {
																callaza_l_sFileName = callaza_l_drRow["AVIZO"].ToString();
																try {
																	if (CALLAZA_p_Bussiness.m_AddAttachments(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, _sRptExportFileAvizo + "_" + callaza_i_sSeries.ToString() + "_" + callaza_l_drRow[0].ToString() + "_" + callaza_l_sFileName+ ".pdf", out callaza_l_iAttachmentsCounter)) {
																		CALLAZA_p_Bussiness.m_SendEMail(
																			callaza_l_sMailSubj.Replace("%par1%", callaza_l_sFileName),
																			callaza_l_sMailBody.Replace("%par1%", callaza_l_sFileName),
																			callaza_l_drRow["NAME_TO"].ToString(),
																			callaza_l_drRow["EMAIL"].ToString(),
																			callaza_l_drRow[0].ToString(),
																			"ContactPerson",
																			callaza_l_iAttachmentsCounter
																			);
																		callaza_l_iSentCount++;
																	}
																} catch(Exception e) {
																	callaza_l_iErrorSentCount++;
																	// Errors are keyed by the row's first column, so two
																	// failures with the same key keep only the last
																	// message.
																	callaza_l_htError[callaza_l_drRow[0].ToString()] = e.Message;
																};																
															} // foreach (DataRow callaza_l_drRow in _dtRptExport.Select("EMAIL<>''")) {
															// Builds the summary from the sent count and the
															// error count. At most 10 error lines are added;
															// with 12 errors, 10 lines are listed followed by
															// "....".
															callaza_i_sErrMsg = "";
															if (callaza_l_iSentCount > 0) {
																callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_10").Replace("%par1%", callaza_l_iSentCount.ToString());
															}
															if (callaza_l_iErrorSentCount > 0) {
																callaza_i_sErrMsg += (callaza_i_sErrMsg != "" ? "\r\n" : "");
																callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_11").Replace("%par1%", callaza_l_iErrorSentCount.ToString());
																int callaza_l_iError = 0;
																foreach (DictionaryEntry callaza_l_Error in callaza_l_htError) {
																	callaza_i_sErrMsg += Environment.NewLine;
																	callaza_i_sErrMsg += callaza_l_Error.Key.ToString() + ":" + callaza_l_Error.Value.ToString();
																	callaza_l_iError++;
																	if (callaza_l_iError == 10) {
																		callaza_i_sErrMsg += Environment.NewLine;
																		callaza_i_sErrMsg += "....";
																		break;
																	} // if (callaza_l_iError == 10) {...
																} // foreach (DictionaryEntry callaza_l_Error in callaza_l_htError) {...
															}
															CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
														} // if (_dtRptExport.Select("EMAIL<>''").Length > 0) {...
													}
												} catch(Exception e) {
													callaza_i_sErrMsg = e.Message;
													CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
												} finally {
													CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(_dtRptExport);
													CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
												}
											} else {
												// Without _bPAS, one report is printed for the whole
												// series with an empty card code and no export file.
												CALLAZA_m_TlacPlatAviza(callaza_i_sSeries, "", "");
											}
										}
										// The payment order report is printed when the
										// CALLAZA_HPRP parameter is set and the bank file was
										// made.
										if (callaza_i_bPrPap && callaza_l_bError) {
											CALLAZA_m_TlacPrikaz(callaza_i_sSeries);
										}

										// When the code already existed or the file failed, the
										// series rows are deleted by query 9 (with
										// callaza_parameter2 set to "0") and the form stays open;
										// after success the form closes.
										if (callaza_l_bCodeAlreadyExists || !callaza_l_bError) {
											if (callaza_i_sSeries != "") {
												string callaza_l_SQSKLLB = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter2", "0");
												callaza_l_SQSKLLB = callaza_l_SQSKLLB.Replace("callaza_parameter1", callaza_i_sSeries);
												CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_SQSKLLB);
											}
										} else {
											CALLAZA_p_SboForm.Close();
										}    
									} else {
										// The user declined the bank file, so the rows just
										// written under the series are deleted.
										if (callaza_i_sSeries != "") {
											string callaza_l_SQSKLLB = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
											callaza_l_SQSKLLB = callaza_l_SQSKLLB.Replace("callaza_parameter2", "0");
											CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_SQSKLLB);
										}
									}
								}
							} else {
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							}
						} // if (CALLAZA_m_Test()) {...
					} // if (callaza_l_bError) {...
				} // if (pVal.ItemUID == "3") {...
			} catch (Exception e) {
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
				if (callaza_i_sSeries != "") {
					string callaza_l_SQSKLLB = callaza_i_sSelectDeleteBABO1.Replace("callaza_parameter1", callaza_i_sSeries);
					callaza_l_SQSKLLB = callaza_l_SQSKLLB.Replace("callaza_parameter2", "0");
					CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_SQSKLLB);
				}
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

		} // protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(...

		/// <summary>
		/// Runs after the matrix has sorted itself on a sortable column, so the table can be
		/// rebuilt in the new row order and row i still matches table row i-1.
		/// </summary>
		protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)  {
			try {
				if (_alSortMatrix.Contains(pVal.ColUID)) {
					CALLAZA_m_SortMatrix();
				}
			} catch {
			}
			base.CALLAZA_m_GRID_SORT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // protected override void CALLAZA_m_GRID_SORT_BeforeActionFALSE(...

		/// <summary>
		/// Reads the parent's parameters and the two settings, loads the form data, derives
		/// callaza_i_sStrOut and the currency type, sets which columns are visible and the Col13
		/// limit for that code, then loads and shows the rows. Any error is shown in a message box
		/// and the rest of the loading is skipped.
		/// </summary>
		private void CALLAZA_m_LoadForm() {
			try {
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				string callaza_l_sLocalCurrency = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
				callaza_i_sMet = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_CMET"].ToString();
				callaza_i_sDSpl = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_EDSPL"].ToString();
				callaza_i_sOkamzP = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HOkaP"].ToString();
				callaza_i_sDSOd = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_EDSOD"].ToString();
				callaza_i_sDSDo = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_EDSDO"].ToString();
				callaza_i_bPrPap = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HPRP"].ToString() == "Y";
				callaza_i_bPA = callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HPA"].ToString() == "Y";
				_bPAS = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_TAS"].ToString() == "Y";
				_bDlhyVarSym = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_DVS"].ToString() == "Y";
				// The form query takes the payment method, the currency from CALLAZA_CMEN and the
				// date CALLAZA_EDSPL.
				string callaza_l_sSQL = callaza_i_sSelectForm.Replace("callaza_parameter1", callaza_i_sMet);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_CMEN"].ToString());
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3", callaza_i_sDSpl);
				CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_l_sSQL);
				// Moving to the first record fills CALLAZA_ESTR, whose value is read next.
				CALLAZA_p_FormDataSupply.CALLAZA_m_MoveFirst();   
				callaza_i_sStr = CALLAZA_p_Items["CALLAZA_ESTR"].CALLAZA_p_ValueConverted;
				// CALLAZA_ESTR is split on ';', and its first two parts are required: for example
				// "K01;1100" gives FormCodeO "K01", BankCode "1100" and callaza_i_sStrOut "K01O".
				string[] callaza_l_sStr = callaza_i_sStr.Split(';');
				callaza_i_htStr.Add("FormCodeO", callaza_l_sStr[0]);
				callaza_i_htStr.Add("BankCode", callaza_l_sStr[1]);
				callaza_i_htStr.Add("FormCodeI", "");
				callaza_i_sStrOut = "";
				callaza_i_sStrOut += callaza_i_htStr["FormCodeO"].ToString();
				callaza_i_sStrOut += "O";
				// Query 16 looks up the currency type for the output code and bank code; "Z" and
				// "G" turn on the two flags used to choose columns, checks and report names.
				callaza_l_sSQL = callaza_i_sSelectCurrType.Replace("callaza_parameter1", callaza_i_sStrOut);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", callaza_i_htStr["BankCode"].ToString());
				string callaza_l_sCurrType = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_l_sSQL);
				callaza_i_htStr.Add("CurrType", callaza_l_sCurrType);
				callaza_i_bZahrMet = callaza_l_sCurrType == "Z";
				callaza_i_bVseobMet = callaza_l_sCurrType == "G";
				callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];
				callaza_i_sboMatrixFakt = callaza_i_clsMatrixFakt.CALLAZA_p_SboMatrix;
				callaza_i_clsMatrixFakt.CALLAZA_m_Clear();
				// The first group of codes hides the charges column Col12. The second shows it and
				// fills its valid values from query 91. For that group the long-symbol flag comes
				// from p_DlhyVarSym for M04O and is false otherwise; codes outside both groups
				// keep the value from setting U_WELRILIO_DVS.
				switch (callaza_i_sStrOut) {
					case "K01O":
					case "G01O":
					case "V01O":
					case "M01O":
					case "M03O":
					case "A01O":
					case "C01O":
					case "D01O":
					case "C04O":
					case "P01O":
						Column callaza_l_clsColumn = callaza_i_sboMatrixFakt.Columns.Item("Col12");
						callaza_l_clsColumn.Visible = false;
						break;
					case "G02O":
					case "G03O":
					case "V02O":
					case "M02O":
					case "M04O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
					case "A02O":
					case "S04O":
					case "B01O":
					case "M05O":
						callaza_l_clsColumn = callaza_i_sboMatrixFakt.Columns.Item("Col12");
						callaza_l_clsColumn.Visible = true;
						string callaza_l_sSelectVV_Charges = callaza_i_sSelectVV_Charges.Replace("callaza_parameter", callaza_i_sStrOut);
						CALLAZA_m_SetColumnValidValuesDB(callaza_i_sboMatrixFakt, "Col12", callaza_l_sSelectVV_Charges, false);
						callaza_l_sSelectVV_Charges = callaza_i_sSelectVV_Charges_Dflt.Replace("callaza_parameter", callaza_i_sStrOut);
						if (callaza_i_sStrOut == "M04O") {
							_bDlhyVarSym = CALLAZA_p_Bussiness.p_DlhyVarSym;
						} else {
							_bDlhyVarSym = false;
						}
						break;
				} //switch (callaza_i_sStrOut) {
				// Col4 and Col5 are shown for currency types other than "Z" and "G", and Col4_1
				// and Col5_1 in their place for those two. The IBAN check below depends on Col5_1
				// being visible.
				callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible = !callaza_i_bZahrMet && !callaza_i_bVseobMet;
				callaza_i_sboMatrixFakt.Columns.Item("Col5").Visible = callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible;
				callaza_i_sboMatrixFakt.Columns.Item("Col4_1").Visible = !callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible;
				callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible = !callaza_i_sboMatrixFakt.Columns.Item("Col4").Visible;
				// Sets the maximum length of Col13 that CALLAZA_m_MarkEnabled allows. Codes not
				// listed, M05O among them, get 0 and have Col13 hidden, so any non-empty Col13
				// would then fail the check.
				switch (callaza_i_sStrOut) {
					case "K01O":
					case "G01O":
					case "G02O":
					case "G03O":
					case "V01O":
					case "V02O":
					case "M01O":
					case "M03O":
					case "M02O":
					case "M04O":
					case "A01O":
					case "A02O":
					case "C01O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C04O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
					case "S04O":
					case "B01O":
						_iPoznMaxLength = 35;
						break;
					case "D01O":
						_iPoznMaxLength = 20;
						break;
					case "P01O":
						_iPoznMaxLength = 24;
						break;
					default:
						_iPoznMaxLength = 0;
						callaza_i_sboMatrixFakt.Columns.Item("Col13").Visible = false;
						break;
				} //switch (callaza_i_sStrOut) {...
				// Query 3 gets the output code, the date range, the currency and the CALLAZA_HOkaP
				// flag by text substitution.
				callaza_l_sSQL = callaza_i_sSelectMatrix.Replace("callaza_parameter(StrOut)", callaza_i_sStrOut);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(DatOd)", callaza_i_sDSOd);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(DatDo)", callaza_i_sDSDo);
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter(Mena)", callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_CMEN"].ToString());
				callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_InstPparameter", callaza_i_sOkamzP);

				// The UIDs of the sortable columns are collected so the grid-sort handler rebuilds
				// the table only for them.
				foreach (Column callaza_l_clsColumn in callaza_i_sboMatrixFakt.Columns) {
					if (callaza_l_clsColumn.TitleObject.Sortable) {
						_alSortMatrix.Add(callaza_l_clsColumn.UniqueID);
					} 
				} // foreach (Column callaza_l_clsColumn in callaza_i_sboMatrixFakt.Columns) {...
				callaza_i_dtMatrixFakt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL);
				// Every amount column is parsed and rewritten as a 20-character zero-padded
				// string, the form the Col10 and sort handlers write back as well.
				foreach (DataRow callaza_l_dRow in callaza_i_dtMatrixFakt.Rows) {
					callaza_l_dRow["S_Cast"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dRow["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
					callaza_l_dRow["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dRow["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
					callaza_l_dRow["S_CastBank"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dRow["S_CastBank"].ToString()), 6, false).PadLeft(20, '0');
				} // foreach (DataRow callaza_l_dRow in callaza_i_dtMatrixFakt.Rows) {
				CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, true);
				callaza_i_sboMatrixFakt.AutoResizeColumns();
				callaza_i_sMenuCALLAZA_1292 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
				// The IBAN check is turned on only when the parent gives a date and Col5_1 is
				// visible; _iColumnIBAN keeps its index for the font-colour calls.
				_sDatumIBAN = callaza_i_clsFVPPL.p_DatumIBAN;
				if (_sDatumIBAN != "") {
					for (int callaza_l_iColumnID = 0; callaza_l_iColumnID < callaza_i_sboMatrixFakt.Columns.Count; callaza_l_iColumnID++) {
						if (callaza_i_sboMatrixFakt.Columns.Item(callaza_l_iColumnID).UniqueID == "Col5_1") {
							if (!callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Visible) {
								break;
							}
							_iColumnIBAN = callaza_l_iColumnID;
							_bVerifyIBAN = true;
							break;
						}
					} // for (int callaza_l_iColumnID = 0; callaza_l_iColumnID < callaza_i_sboMatrixFakt.Columns.Count; callaza_l_iColumnID++) {...
				}
				if (!CALLAZA_p_SboForm.Selected) {
					CALLAZA_p_SboForm.Select();
				}
				CALLAZA_m_ModeOk();
			} catch (Exception e) {
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}
		} // private void CALLAZA_m_LoadForm() {...

		/// <summary>
		/// Checks one row for a missing SWIFT code. A partner lookup runs only for currency type Z
		/// or G or code C06O, so otherwise the code stays "". The result is "" or a "\n"-prefixed
		/// message per error, and exceptions are thrown on to the caller.
		/// </summary>
		private string CALLAZA_m_SpecificValidation(int callaza_a_iRow) {
			string callaza_l_sRet = "";
			try {
				ArrayList callaza_l_alErrors = new ArrayList();
				string callaza_l_sSwift = "";
				if (callaza_i_bZahrMet || callaza_i_bVseobMet || callaza_i_sStrOut == "C06O") {
					string callaza_l_sAccount = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow);
					string callaza_l_sCountryCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
					string callaza_l_sIBan = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
					string callaza_l_sCardCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col2", callaza_a_iRow);
					// Query 5 gets Col4, Col2, Col5 and Col5_1 with apostrophes doubled, and "YY"
					// as the fifth value; swift is taken from its first row when there is one.
					string callaza_l_sSQL = callaza_i_sSelectValidPartner.Replace("callaza_parameter1", CALLAZA_m_SqlText(callaza_l_sAccount));
					callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter2", CALLAZA_m_SqlText(callaza_l_sCardCode));
					callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter3", CALLAZA_m_SqlText(callaza_l_sCountryCode));
					callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter4", CALLAZA_m_SqlText(callaza_l_sIBan));
					callaza_l_sSQL = callaza_l_sSQL.Replace("callaza_parameter5", "YY");
					DataTable callaza_l_dtPartner = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL);
					if (callaza_l_dtPartner.Rows.Count > 0) {
						callaza_l_sSwift = callaza_l_dtPartner.Rows[0]["swift"].ToString();
					}
				}

				// Codes in the first group need nothing here; codes in the second get error _01
				// when no SWIFT code was found.
				switch (callaza_i_sStrOut) {
					case "K01O":
					case "G01O":
					case "V01O":
					case "M01O":
					case "M03O":
					case "A01O":
					case "C01O":
					case "D01O":
					case "C04O":
					case "B01O":
					case "P01O":
						break;
					case "G02O":
					case "G03O":
					case "V02O":
					case "M02O":
					case "M04O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
					case "A02O":
					case "S04O":
					case "M05O":
						if (callaza_l_sSwift == "") {
							callaza_l_alErrors.Add("CALLAZA_m_SpecificValidation_01");
						}
						break;
				} //switch (callaza_i_sStrOut) {...
				if (callaza_l_alErrors.Count > 0) {
					foreach (string callaza_l_sError in callaza_l_alErrors) {
						callaza_l_sRet += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sError);
					} // foreach (string callaza_l_sError in callaza_l_alErrors) {...
				} // if (callaza_l_alErrors.Count > 0) {...
			} catch(Exception e) {
				throw e;
			}
			return callaza_l_sRet;
		} // private string CALLAZA_m_SpecificValidation(...

		/// <summary>
		/// Checks the payment method passed in. Query 2 must return a row, or message _04 is shown
		/// and false is returned. Depending on the output code it then needs swift, iban and EUR as
		/// the currency of CALLAZA_EMEN. All problems found are joined under heading _01 in one
		/// message box, and false is returned.
		/// </summary>
		private bool CALLAZA_m_SpecificValidationM(string callaza_a_sMet) {
			bool callaza_l_boRet = true;
			DataTable callaza_l_dtResult = null;

			try {
				ArrayList callaza_l_alErrors = new ArrayList();
				string callaza_l_sSQL = "";
				callaza_l_sSQL = callaza_i_sSelectValidMe2.Replace("callaza_parameter", callaza_a_sMet);
				callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSQL);
				if (callaza_l_dtResult != null && callaza_l_dtResult.Rows.Count > 0) {
					// Codes that match no case, and the first group, pass without further checks.
					switch (callaza_i_sStrOut) {
						case "K01O":
						case "G01O":
						case "V01O":
						case "M01O":
						case "M03O":
						case "A01O":
						case "A02O":
						case "C01O":
						case "D01O":
						case "G02O":
						case "G03O":
						case "V02O":
						case "C02O":
						case "C04O":
						case "C05O":
						case "G04O":
						case "B01O":
							break;
						case "M02O":
						case "M04O":
						case "D02O":
						case "C03O":
						case "C06O":
						case "C07O":
						case "M05O":
							if (callaza_l_dtResult.Rows[0]["swift"].ToString() == "") {
								callaza_l_alErrors.Add("CALLAZA_m_SpecificValidationM_02");
							}
							break;
						// S01O to S04O need swift and iban and the EUR currency; P01O needs iban
						// and EUR but not swift.
						case "S01O":
						case "S02O":
						case "S03O":
						case "S04O":
							if (callaza_l_dtResult != null && callaza_l_dtResult.Rows.Count > 0) {
								if (callaza_l_dtResult.Rows[0]["swift"].ToString() == "") {
									callaza_l_alErrors.Add("CALLAZA_m_SpecificValidationM_02");
								}
								if (callaza_l_dtResult.Rows[0]["iban"].ToString() == "") {
									callaza_l_alErrors.Add("CALLAZA_m_SpecificValidationM_03");
								}
								if (CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted != "EUR") {
									callaza_l_alErrors.Add("CALLAZA_m_SpecificValidationM_05");
								};
							} else {
								callaza_l_boRet = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
								CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							}
							break;
						case "P01O":
							if (callaza_l_dtResult != null && callaza_l_dtResult.Rows.Count > 0) {
								if (callaza_l_dtResult.Rows[0]["iban"].ToString() == "") {
									callaza_l_alErrors.Add("CALLAZA_m_SpecificValidationM_03");
								}
								if (CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted != "EUR") {
									callaza_l_alErrors.Add("CALLAZA_m_SpecificValidationM_05");
								};
							} else {
								callaza_l_boRet = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
								CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							}
							break;
					}
				} else {
					callaza_l_boRet = false;
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_04");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}

				if (callaza_l_alErrors.Count > 0) {
					callaza_l_boRet = false;
					string callaza_l_sError = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_SpecificValidationM_01");
					foreach (string callaza_l_sKey in callaza_l_alErrors) {
						callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, callaza_l_sKey);
					} // foreach (string callaza_l_sKey in callaza_l_alErrors) {...
					CALLAZA_p_SboApplication.MessageBox(callaza_l_sError, 1, "", "", "");
				}
			} catch(Exception e) {
				throw e;
			} finally {
				// The result table is released even after an exception or when the query returned
				// nothing.
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_l_dtResult);
			}

			return callaza_l_boRet;
		} // private bool CALLAZA_m_SpecificValidationM(...

		/// <summary>
		/// Checks one row and returns true only when every rule holds. The IBAN validation adds to
		/// the message and the counter but not to the result. In single-row mode
		/// (callaza_a_bAllRows false) it shows the message and unchecks the row on a rule failure;
		/// in all-rows mode it only leaves the text in callaza_i_sErrMsg.
		/// </summary>
		private bool CALLAZA_m_MarkEnabled(int callaza_a_iRow, bool callaza_a_bAllRows, ref int a_iInvalidIBAN) {
			bool callaza_l_boRet = false;
			try {
				bool callaza_l_boAllOk = true;
				string callaza_l_sError = "";
				string callaza_l_sVS = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col6", callaza_a_iRow);
				// The variable symbol in Col6 is checked with a length of 10 and the long-symbol
				// flag set in CALLAZA_m_LoadForm.
				if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sVS, 10, true, _bDlhyVarSym)) {
					callaza_l_boAllOk = false;
					callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_02");
				} // if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sVS, 10, true, _bDlhyVarSym)) {...
				string callaza_l_sSS = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col7", callaza_a_iRow);
				// The constant symbol in Col7 is checked with a length of 3 for currency type Z
				// and 4 otherwise; each case has its own message.
				if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sSS, callaza_i_bZahrMet ? 3 : 4, false)) {
					callaza_l_boAllOk = false;
					if (callaza_i_bZahrMet) {
						callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_11");
					} else {
						callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_09");
					}
				} // if (!CALLAZA_p_Bussiness.CALLAZA_m_IsVariableSymbolValid(ref callaza_l_sSS, callaza_i_bZahrMet ? 3 : 4, false)) {...
				// A Col13 text longer than the limit for the code fails; the message states the
				// limit.
				if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col13", callaza_a_iRow).Length > _iPoznMaxLength) {
					callaza_l_boAllOk = false;
					callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_12").Replace("%par1%", _iPoznMaxLength.ToString());
				} // if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col13", callaza_a_iRow).Length > _iPoznMaxLength) {...
				string callaza_l_sMet00f = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col4", callaza_a_iRow);
				// Col4 must be non-empty and contain a "|" character.
				if (callaza_l_sMet00f == "" || callaza_l_sMet00f.IndexOf("|") < 0) {
					callaza_l_boAllOk = false;
					callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_13");
				} // if (callaza_l_sMet00f == "" || callaza_l_sMet00f.IndexOf("|") < 0) {...
				// For currency types Z and G the IBAN column Col5_1 must be filled; otherwise Col5
				// must be filled and the prefix and account taken from it must pass the modulo 11
				// check.
				if (callaza_i_bZahrMet || callaza_i_bVseobMet) {
					if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow) == "") {
						callaza_l_boAllOk = false;
						callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_07");
					} // if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow) == "") {...
				} else {
					string callaza_l_sMet01c = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5", callaza_a_iRow);
					if (callaza_l_sMet01c == "") {
						callaza_l_boAllOk = false;
						callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_03");
					} else if (!CALLAZA_p_Bussiness.CALLAZA_m_CheckModulo11(CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_sMet01c))) {
						callaza_l_boAllOk = false;
						callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_04");
					} // if (callaza_l_sMet01c == "") {...
				} // if (callaza_i_bZahrMet || callaza_i_bVseobMet) {...
				// Codes whose charges column is shown need a value chosen in Col12.
				switch (callaza_i_sStrOut) {
					case "G02O":
					case "G03O":
					case "V02O":
					case "M02O":
					case "M04O":
					case "A02O":
					case "C02O":
					case "D02O":
					case "C03O":
					case "S01O":
					case "C05O":
					case "S02O":
					case "G04O":
					case "C06O":
					case "C07O":
					case "S03O":
					case "S04O":
					case "B01O":
					case "M05O":
						if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col12", callaza_a_iRow) == "") {
							callaza_l_boAllOk = false;
							callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_06");
						}
						break;
					default:
						break;
				} //switch (callaza_i_sStrOut) {...
				decimal callaza_l_dUHR = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col10", callaza_a_iRow)));
				decimal callaza_l_dPREPL = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col9", callaza_a_iRow)));
				decimal callaza_l_dZAPL = CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col11", callaza_a_iRow)));
				// The amount must be above zero and no more than Col9 minus Col11: with 100 and 30
				// the limit is 70, so 70 passes, 70.01 fails, and 0 fails.
				if (callaza_l_dUHR <= decimal.Zero || callaza_l_dUHR > callaza_l_dPREPL - callaza_l_dZAPL) {
					callaza_l_boAllOk = false;
					callaza_l_sError += "\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_MarkEnabled_08");
				} // if (callaza_l_dUHR <= decimal.Zero || callaza_l_dUHR > callaza_l_dPREPL - callaza_l_dZAPL) {...
				string callaza_l_sError0 = CALLAZA_m_SpecificValidation(callaza_a_iRow);
				if(callaza_l_sError0 != "") {
					callaza_l_boAllOk = false;
					callaza_l_sError += callaza_l_sError0;
				}// if(callaza_l_sError0 != "") {...

				string callaza_l_sVE = "";
				// The IBAN in Col5_1 is validated for the card code against the parent's date; a
				// failure raises the caller's counter, and when the format flag comes back true
				// the cell font turns red.
				if (_bVerifyIBAN) {
					string callaza_l_sCardCode = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col2", callaza_a_iRow);
					string callaza_l_sIBan = callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col5_1", callaza_a_iRow);
					bool callaza_l_bFormat = false;
					callaza_l_sVE = CALLAZA_p_Bussiness.m_ObuValidation(callaza_l_sCardCode, callaza_l_sIBan, _sDatumIBAN, ref callaza_l_bFormat);
					if (callaza_l_sVE != "") {
						callaza_l_sVE = "\n" + callaza_l_sVE;
						++a_iInvalidIBAN;
						callaza_l_sError += callaza_l_sVE;
						if (callaza_l_bFormat) {
							callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(callaza_a_iRow, _iColumnIBAN, _iColorR);
						}
					} // if (callaza_l_sVE != "") {...
				} // if (_bVerifyIBAN) {...
				// callaza_i_sErrMsg is set only when something failed; in single-row mode a row
				// with only an IBAN message stays checked.
				if (!callaza_l_boAllOk || callaza_l_sVE != "") {
					callaza_i_sErrMsg = callaza_l_sError;
					if (!callaza_a_bAllRows) {
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						if (!callaza_l_boAllOk) {
							callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col14", callaza_a_iRow, "N");
						}
					} // if (!callaza_a_bAllRows) {...
				} //if (!callaza_l_boAllOk || callaza_l_sVE != "") {..
				callaza_l_boRet = callaza_l_boAllOk;
			} catch (Exception e) {
				throw e;
			}
			return callaza_l_boRet;
		} // private bool CALLAZA_m_MarkEnabled(...

		/// <summary>
		/// Runs every checked row through CALLAZA_m_MarkEnabled in all-rows mode while the form is
		/// frozen, unchecks failed rows in both the matrix and the table, and shows the new total.
		/// It then reports IBAN problems, and when rows failed it asks whether to go on. The result
		/// is true when nothing failed or the user chose the first button.
		/// </summary>
		private bool CALLAZA_m_Test() {
			bool callaza_l_BoRet = true;
			try {
				int callaza_l_iRowsCount;
				CALLAZA_p_SboForm.Freeze(true);
				string callaza_l_sMess = "";
				int callaza_l_iInvalidIBAN_Counter = 0;
				callaza_l_iRowsCount = callaza_i_sboMatrixFakt.RowCount;
				for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowsCount; callaza_l_iRow++) {
					// Red IBAN fonts from an earlier run are reset to black before each row is
					// checked again.
					if (_bVerifyIBAN) {
						if (callaza_i_sboMatrixFakt.CommonSetting.GetCellFontColor(callaza_l_iRow, _iColumnIBAN) == _iColorR) {
							callaza_i_sboMatrixFakt.CommonSetting.SetCellFontColor(callaza_l_iRow, _iColumnIBAN, _iColorB);
						}
					}
					if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col14", callaza_l_iRow) == "Y") {
						if (!CALLAZA_m_MarkEnabled(callaza_l_iRow, true, ref callaza_l_iInvalidIBAN_Counter)) {
							callaza_i_clsMatrixFakt.CALLAZA_m_SetCellValue("Col14", callaza_l_iRow, "N");
							callaza_i_dtMatrixFakt.Rows[callaza_l_iRow - 1]["S_Spr"] = "N";
							// Failed rows are collected by their Col0 values: rows "101" and "105"
							// give " 101 105", and the leading space is cut off when the message
							// is built.
							callaza_l_sMess = callaza_l_sMess + " " + callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col0", callaza_l_iRow);
						}
					} // if (callaza_i_clsMatrixFakt.CALLAZA_m_GetCellValue("Col14", callaza_l_iRow) == "Y") {...
				} // for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_l_iRowsCount; callaza_l_iRow++) {...
				decimal callaza_l_dSum = CALLAZA_m_GetSelectedInvoicesValue();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESUM", CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dSum.ToString()));
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
				// The IBAN message gets the check date as %par1% and a line break as %par2%.
				if (callaza_l_iInvalidIBAN_Counter > 0) {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Test_02");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", _sDatumIBAN).Replace("%par2%", "\r\n");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
				if (callaza_l_sMess != "") {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Test_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n" + callaza_l_sMess.Substring(1) + "\r\n");
					callaza_l_BoRet = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
				} // if (callaza_l_sMess != "") { ...
			} catch(Exception e) {
				throw e;
			}
			return callaza_l_BoRet;
		} // private bool CALLAZA_m_Test() {...

		/// <summary>
		/// Sums S_CastUhr over table rows with S_Spr 'Y', so it reads the table, not the matrix:
		/// two selected rows of 12.5 and 7.5 give 20. An error returns the sum built so far, or
		/// zero.
		/// </summary>
		private decimal CALLAZA_m_GetSelectedInvoicesValue() {
			decimal callaza_l_dSum = decimal.Zero;
			try {
				DataRow[] callaza_l_draRows = callaza_i_dtMatrixFakt.Select("S_Spr='Y'");
				foreach (DataRow callaza_l_draRow in callaza_l_draRows) {
					callaza_l_dSum += CALLAZA_m_ParseDecimal(callaza_l_draRow["S_CastUhr"].ToString());
				} // foreach (DataRow callaza_l_draRow in callaza_l_draRows) {...
			} catch {
			}
			return callaza_l_dSum;
		} // private decimal CALLAZA_m_GetSelectedInvoicesValue() {...

		/// <summary>
		/// Doubles each apostrophe so the value can sit inside a quoted SQL literal; null becomes
		/// "".
		/// </summary>
		private static string CALLAZA_m_SqlText(string callaza_a_sValue) {
			return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
		} // private static string CALLAZA_m_SqlText(string callaza_a_sValue) {...

		/// <summary>
		/// Builds one insert per checked row from the matrix controls, allocates a series for them
		/// with a stored procedure, and runs the inserts, plus the group update for grouped runs,
		/// in one company transaction. It returns true only after the commit. On any failure the
		/// series is set back to "" and the transaction rolled back.
		/// </summary>
		private bool CALLAZA_m_PrepareDataToBank() {
			bool callaza_l_boRet = false;
			try {
				bool callaza_l_boQuestion = true;
				string callaza_l_sCurrType = callaza_i_htStr["CurrType"].ToString();
				// The form's currency gives "T" when it equals the local currency and "Z"
				// otherwise. A mismatch with a configured "T" asks question _04 and one with a
				// configured "Z" asks _03, while "G" never asks; a "No" ends the method with
				// false.
				string callaza_l_sCurrType00c = (CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency ? "T" : "Z");
				if (callaza_l_sCurrType00c != callaza_l_sCurrType && callaza_l_sCurrType == "T") {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_04");
					callaza_l_boQuestion = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
				} else if (callaza_l_sCurrType00c != callaza_l_sCurrType && callaza_l_sCurrType == "Z") {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_03");
					callaza_l_boQuestion = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1;
				}
				if (!callaza_l_boQuestion) {
					return callaza_l_boRet;
				}
				int callaza_l_iAskVS_SS_KS = 0;
				if (callaza_i_clsFVPPL.CALLAZA_p_FormParams["CALLAZA_HGRP"].ToString() == "Y") {
					callaza_l_iAskVS_SS_KS = 1;
				} else {
					callaza_l_iAskVS_SS_KS = 0;
				}
				string callaza_l_sCurr = CALLAZA_p_Items["CALLAZA_EMEN"].CALLAZA_p_ValueConverted;
				// The ordering account is the account for the payment method, with the M04O flag,
				// followed by "/" and the bank code.
				string callaza_l_sBNKAC = CALLAZA_p_Bussiness.CALLAZA_m_GetAccountNumber(callaza_i_sMet, callaza_i_sStrOut == "M04O") + "/" + callaza_i_htStr["BankCode"].ToString();
				string callaza_l_sBABO_CardCode;
				string callaza_l_sBABO_CardName;
				string callaza_l_sBABO_VariableSymbol;
				string callaza_l_sBABO_ConstantSymbol;
				string callaza_l_sBABO_SpecificSymbol = "".PadLeft(10, '0');
				string callaza_l_sBABO_BankCode;
				string callaza_l_sBABO_Account;
				string callaza_l_sBABO_DocCur;
				string callaza_l_sBABO_DocNum;
				string callaza_l_sBABO_Amount;
				string callaza_l_sCharges;
				string callaza_l_sStrOut = callaza_i_sStrOut;
				string callaza_l_sBABO_InvType = "YY";
				string callaza_l_sBABO_DocEntry = "0";
				int callaza_l_iCompanyDI_UserSign = CALLAZA_p_SboCompany.UserSignature;
				string callaza_l_sCurrentDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
				string callaza_l_sSql;
				string callaza_l_sBABO_AccountF;
				string callaza_l_sBABO_DueDate;
				string callaza_l_sBABO_IBAN;
				string callaza_l_sBABO_Pozn;
				string callaza_l_sBABO_RefNum;
				string callaza_l_sInstP;
				callaza_l_sInstP = (callaza_i_sOkamzP == "Y" ? "1" : "0");
				bool callaza_l_bSelected = false;
				EditText callaza_l_edtControl;
				ArrayList callaza_l_alData = new ArrayList();
				for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_sboMatrixFakt.RowCount; callaza_l_iRow++) {
					// Values are read from the cell controls by their checkbox state, so the
					// matrix as shown, not the table, decides which rows are written.
					if (((CheckBox) callaza_i_sboMatrixFakt.Columns.Item("Col14").Cells.Item(callaza_l_iRow).Specific).Checked) {
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col1").Cells.Item(callaza_l_iRow).Specific);
						callaza_l_sBABO_DocNum = callaza_l_edtControl.String;
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col2").Cells.Item(callaza_l_iRow).Specific);
						callaza_l_sBABO_CardCode = callaza_l_edtControl.String;
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col3").Cells.Item(callaza_l_iRow).Specific);
						callaza_l_sBABO_CardName = CALLAZA_p_Bussiness.CALLAZA_m_GetStringAsSqlString(callaza_l_edtControl.String);
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col4").Cells.Item(callaza_l_iRow).Specific);
						callaza_l_sBABO_BankCode = callaza_l_edtControl.String;
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col5").Cells.Item(callaza_l_iRow).Specific);
						callaza_l_sBABO_Account = callaza_l_edtControl.String;
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col5_1").Cells.Item(callaza_l_iRow).Specific);
						callaza_l_sBABO_IBAN = CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_edtControl.String);

						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col6").Cells.Item(callaza_l_iRow).Specific);
						// Col6 is left-padded to 10 and cut to its first 10 characters: "123"
						// gives "0000000123", "123456789012" gives "1234567890". The unpadded text
						// goes to RefNum.
						callaza_l_sBABO_VariableSymbol = callaza_l_edtControl.String.PadLeft(10, '0');
						callaza_l_sBABO_VariableSymbol = callaza_l_sBABO_VariableSymbol.Substring(0, 10);
						callaza_l_sBABO_RefNum = callaza_l_edtControl.String.ToString();

						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col7").Cells.Item(callaza_l_iRow).Specific);
						// Col7 is padded to 4 ("8" gives "0008"), and the specific symbol is
						// always ten zeros.
						callaza_l_sBABO_ConstantSymbol = callaza_l_edtControl.String.PadLeft(4, '0');
						callaza_l_sBABO_SpecificSymbol = "".PadLeft(10, '0');
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col10").Cells.Item(callaza_l_iRow).Specific);
						string callaza_l_sBABO_Amount_SS = callaza_l_edtControl.String;
						callaza_l_sBABO_Amount = CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_l_sBABO_Amount_SS);
						// Charges come from the combo's selected value only while Col12 is shown;
						// otherwise they are empty.
						if (callaza_i_sboMatrixFakt.Columns.Item("Col12").Visible) {
							ComboBox callaza_l_cboCharges = ((ComboBox) callaza_i_sboMatrixFakt.Columns.Item("Col12").Cells.Item(callaza_l_iRow).Specific);
							callaza_l_sCharges = callaza_l_cboCharges.Selected.Value;
						} else {
							callaza_l_sCharges = "";
						}
						callaza_l_sBABO_DueDate = callaza_i_sDSpl;
						callaza_l_edtControl = ((EditText) callaza_i_sboMatrixFakt.Columns.Item("Col13").Cells.Item(callaza_l_iRow).Specific);
						callaza_l_sBABO_Pozn = CALLAZA_p_Bussiness.CALLAZA_m_GetPrefixAndAccountFromComplex(callaza_l_edtControl.String);
						// Each statement has every placeholder filled except
						// callaza_parameter(Series), which is replaced once the series is known.
						callaza_l_sSql = callaza_i_sSelectInsertBABO1.Replace("callaza_parameter(CardCode)", CALLAZA_m_SqlText(callaza_l_sBABO_CardCode));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(CardName)", callaza_l_sBABO_CardName);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(VarSym)", CALLAZA_m_SqlText(callaza_l_sBABO_VariableSymbol));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(ConsSym)", CALLAZA_m_SqlText(callaza_l_sBABO_ConstantSymbol));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(SpecSym)", callaza_l_sBABO_SpecificSymbol);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(BankCode)", CALLAZA_m_SqlText(callaza_l_sBABO_BankCode));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Account)", CALLAZA_m_SqlText(callaza_l_sBABO_Account));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DocCur)", callaza_l_sCurr);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DocNum)", callaza_l_sBABO_DocNum);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Amount)", callaza_l_sBABO_Amount);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(AmountS)", callaza_l_sBABO_Amount);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(InvType)", callaza_l_sBABO_InvType);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Grouped)", "0");
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(AccountF)", callaza_l_sBNKAC);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DueDate)", callaza_l_sBABO_DueDate);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Charges)", callaza_l_sCharges);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DocEntry)", callaza_l_sBABO_DocEntry);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(UserSign)", callaza_l_iCompanyDI_UserSign.ToString());
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Date)", callaza_l_sCurrentDate);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(PayMethCod)", callaza_i_sMet);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(IBAN)", CALLAZA_m_SqlText(callaza_l_sBABO_IBAN));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(DateReq)", callaza_i_sDSpl);
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Pozn)", CALLAZA_m_SqlText(callaza_l_sBABO_Pozn));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(RefNum)", CALLAZA_m_SqlText(callaza_l_sBABO_RefNum));
						callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(InstP)", callaza_l_sInstP);
						callaza_l_alData.Add(callaza_l_sSql);
						callaza_l_bSelected = true;
					}
				}
				// No checked row means nothing to write: message _01 is shown and false returned
				// before any series is allocated.
				if (callaza_l_boQuestion && !callaza_l_bSelected) {
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_PrepareDataToBank_01");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					return callaza_l_boRet;
				}
				callaza_i_sSeries = "";
				ArrayList callaza_l_alParameters = new ArrayList();
				callaza_l_alParameters.Add(callaza_l_alData.Count);
				// The procedure name is "sp_" plus the add-on prefix, the add-on code and
				// "_AllocateBABO1", and its one parameter is the number of statements.
				CALLAZA_ResultSP callaza_l_clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_AllocateBABO1", callaza_l_alParameters);
				if (callaza_l_clsResultSP.CALLAZA_p_IsError) {
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorMsg, 1, "", "", "");
					return callaza_l_boRet;
				}
				// A result row with CALLAZA_LogErrCode "0" gives the series; another code shows
				// CALLAZA_ErrMsg. With no result row the series stays "" and false is returned
				// without a message.
				if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows.Count > 0) {
					if (callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_LogErrCode"].ToString() == "0") {
						callaza_i_sSeries = callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["series"].ToString();
					} else {
						callaza_i_sErrMsg = callaza_l_clsResultSP.CALLAZA_p_ResultTable.Rows[0]["CALLAZA_ErrMsg"].ToString();
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						return callaza_l_boRet;
					}
				}
				if (callaza_i_sSeries == "") {
					return callaza_l_boRet;
				}
				// Inside the transaction each stored statement gets the series and runs; the first
				// failure clears the series, rolls back and shows the error, so later cleanup
				// keyed on the series has nothing to delete.
				CALLAZA_p_SboCompany.StartTransaction();
				foreach(string callaza_l_sItem in callaza_l_alData) {
					callaza_l_sSql = callaza_l_sItem;
					callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter(Series)", callaza_i_sSeries);
					if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg)) {
						callaza_i_sSeries = "";
						CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
						return callaza_l_boRet;
					}
				}
				// For grouped runs, query 95 updates the rows of the series before the commit; its
				// failure is handled like a failed insert.
				if (callaza_l_iAskVS_SS_KS == 1) {
					callaza_l_sSql = callaza_i_sSelectUpdateBABO1Groupe.Replace("callaza_parameter(Series)", callaza_i_sSeries);
					if (!CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg)) {
						callaza_i_sSeries = "";
						CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox("UpdateBABO1Groupe:" + callaza_i_sErrMsg, 1, "", "", "");
						return callaza_l_boRet;
					}
				}
				CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
				callaza_l_boRet = true;
			} catch(Exception e) {
				callaza_i_sSeries = "";
				if (CALLAZA_p_SboCompany.InTransaction) {
					CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
				}
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}
			return callaza_l_boRet;
		} // private bool CALLAZA_m_PrepareDataToBank() {...

		/// <summary>
		/// Waits for any running print, then sets the report fields that CALLAZA_m_ThreadTlac reads
		/// and starts it on a new STA thread. Report PrikazZ is used for currency types Z and G,
		/// and PrikazT otherwise, with no export file.
		/// </summary>
		private void CALLAZA_m_TlacPrikaz(string callaza_a_sSeries) {
			try {
				if (callaza_i_tPrintThread != null) {
					while (callaza_i_tPrintThread.IsAlive) {
						Thread.Sleep(1000);
					}
				}
				_sRptExportFile = "";
				callaza_i_sRptName = "";
				callaza_i_sRptLocation = "";
				callaza_i_htRptParams = new Hashtable();
				callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
				callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
				callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
				if (callaza_i_bZahrMet || callaza_i_bVseobMet) {
					callaza_i_sRptName = "PrikazZ"; // report na tlac prikazu k uhrade pre hromadny prikaz na zahr.uhradu
				} else {
					callaza_i_sRptName = "PrikazT"; // report na tlac prikazu k uhrade pre hromadny prikaz na tuz.uhradu
				}
				callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
				callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
				callaza_i_tPrintThread.Start();				
			} catch (Exception e) {
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
			}
		} // private void CALLAZA_m_TlacPrikaz(string callaza_a_sSeries) {...

		/// <summary>
		/// Same pattern as CALLAZA_m_TlacPrikaz for report PlatAvizo, adding the card code as a
		/// parameter and the export path; empty values print the whole series without export.
		/// </summary>
		private void CALLAZA_m_TlacPlatAviza(string callaza_a_sSeries, string a_sCardCode, string a_sRptExportFile) {
			try {
				if (callaza_i_tPrintThread != null) {
					while (callaza_i_tPrintThread.IsAlive) {
						Thread.Sleep(1000);
					}
				}
				callaza_i_sRptName = "PlatAvizo";
				callaza_i_sRptLocation = "";
				_sRptExportFile = a_sRptExportFile;
				callaza_i_htRptParams = new Hashtable();
				callaza_i_htRptParams.Add("Schema@", CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
				callaza_i_htRptParams.Add("Series", callaza_a_sSeries);
				callaza_i_htRptParams.Add("Lng", CALLAZA_p_AddOn.CALLAZA_p_MessagesLng);
				callaza_i_htRptParams.Add("CardCode", a_sCardCode);

				callaza_i_tPrintThread = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
				callaza_i_tPrintThread.SetApartmentState(ApartmentState.STA);
				callaza_i_tPrintThread.Start();				
			} catch (Exception e) {
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
			}
		} // private void CALLAZA_m_TlacPlatAviza(string callaza_a_sSeries, string a_sCardCode, string a_sRptExportFile) {...

		/// <summary>
		/// Runs on the print thread and shows the report named in the fields set just before the
		/// thread started; errors are shown in a message box from that thread.
		/// </summary>
		private void CALLAZA_m_ThreadTlac() {
			CALLAZA_ReportView callaza_l_clsReportView = null;
			try {
				callaza_l_clsReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
				if (callaza_l_clsReportView != null) {
					callaza_l_clsReportView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams, _sRptExportFile);
				}
			} catch (Exception e){
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + e.Message, 1, "", "", "");
			} finally {
				if (callaza_l_clsReportView != null) {
					callaza_l_clsReportView = null;
				}
			} // try {...finally {...
		} // private void CALLAZA_m_ThreadTlac() {...

		/// <summary>
		/// Copies the matrix, now in its sorted order, back into the table, then rewrites the three
		/// amount columns in the 20-character zero-padded form so the later sums and sorts read
		/// them as before.
		/// </summary>
		private void CALLAZA_m_SortMatrix() {
			try {
				CALLAZA_p_Bussiness.CALLAZA_m_FillDataTableFromMatrix(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, false);
				foreach (DataRow callaza_l_dRow in callaza_i_dtMatrixFakt.Rows) {
					callaza_l_dRow["S_Cast"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dRow["S_Cast"].ToString()), 6, false).PadLeft(20, '0');
					callaza_l_dRow["S_CastUhr"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dRow["S_CastUhr"].ToString()), 6, false).PadLeft(20, '0');
					callaza_l_dRow["S_CastBank"] = CALLAZA_p_Bussiness.CALLAZA_m_TransformNumberToString(CALLAZA_m_ParseDecimal(callaza_l_dRow["S_CastBank"].ToString()), 6, false).PadLeft(20, '0');
				}
			} catch (Exception e) {
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			}
		} // private void CALLAZA_m_SortMatrix() {...
		
		/// <summary>
		/// Builds a DataTable sort order from the rows of the given sort matrix and rebuilds the
		/// table and matrix in that order, inside a freeze that the finally block always ends.
		/// </summary>
		public void CALLAZA_m_SortTable996(Matrix callaza_a_sboMatrix996, UserDataSource callaza_a_sboUDS1, UserDataSource callaza_a_sboUDS2) {
			try {
				CALLAZA_p_SboForm.Freeze(true);
				string callaza_l_sSortColumns = "";
				ValidValues callaza_l_sboValidValues = callaza_a_sboMatrix996.Columns.Item(1).ValidValues;
				int callaza_l_iCountRows = callaza_a_sboMatrix996.RowCount;
				for (int callaza_l_iRowCounter = 1; callaza_l_iRowCounter <= callaza_l_iCountRows; callaza_l_iRowCounter++) {
					// GetLineData loads each sort row into the two user data sources: the first
					// holds a column UID of this matrix and the second the direction, "2" for DESC
					// and anything else ASC.
					callaza_a_sboMatrix996.GetLineData(callaza_l_iRowCounter);
					// Rows left empty or set to the first valid value of column 1 are skipped.
					if (callaza_a_sboUDS1.ValueEx != "" && callaza_a_sboUDS1.ValueEx != callaza_l_sboValidValues.Item(0).Value) {
						string callaza_l_sColumnName = callaza_i_sboMatrixFakt.Columns.Item(callaza_a_sboUDS1.ValueEx).DataBind.Alias;
						string callaza_l_sSortOption = (callaza_a_sboUDS2.ValueEx == "2" ? "DESC" : "ASC");
						// Column UIDs are turned into their bound aliases; for example Col2
						// ascending then Col10 descending give "alias2 ASC,alias10 DESC," before
						// the trailing comma is cut off.
						callaza_l_sSortColumns += callaza_l_sColumnName + " " + callaza_l_sSortOption + ",";
					}
				}
				callaza_l_sSortColumns = callaza_l_sSortColumns.Substring(0, callaza_l_sSortColumns.Length - 1);
				// Select with "1=1" returns every row in the requested order, and CopyToDataTable
				// turns them into a new table that replaces the old one before the matrix is
				// refilled and its wrapper fetched again.
				callaza_i_draMatrixFakt = callaza_i_dtMatrixFakt.Select("1=1", callaza_l_sSortColumns);
				callaza_i_dtMatrixFakt = callaza_i_draMatrixFakt.CopyToDataTable();
				CALLAZA_p_Bussiness.CALLAZA_m_FillMatrixFromDataTable(CALLAZA_p_SboForm, ref callaza_i_sboMatrixFakt, ref callaza_i_dtMatrixFakt, true);
				callaza_i_clsMatrixFakt = CALLAZA_p_Matrixes[callaza_i_sMatrixFakt];
			} catch (Exception e) {
				CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
			} finally {
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboForm.Update();
			}
		} // public void CALLAZA_m_SortTable996(...

	} // public partial class CALLAZA_FDPPL: CALLAZA_Form {...

} // namespace CALLAZA.BANKA {...
