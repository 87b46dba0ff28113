/*
 * Shows results computed by a parent CALLAZA_FDPUZPOD form in header fields and three grids,
 * CALLAZA_MSUVA, CALLAZA_MSUVP and CALLAZA_MVZS, and recalculates dependent total rows when a
 * value cell is edited, using formula tables from a stored procedure. The constructor records the
 * parent. The load event fills items and grids and sets editability and column widths from the
 * parent's flags, and each validated grid edit runs CALLAZA_m_PrepocetHodnot. Buttons print
 * through CALLAZA_Vykazy on the UI thread, or export or load XML on worker threads. The formula
 * tables are fields shared by loading and recalculation, and callaza_i_bThread is shared by the
 * worker threads and the close handler.
 */
using System;
using System.Collections;
using System.Data;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using SAPbobsCOM;
using BusinessPartners = SAPbobsCOM.BusinessPartners;
using Recordset = SAPbobsCOM.Recordset;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
	public class CALLAZA_FDUZMUJ14 : CALLAZA_Form
	{
	    #region CALLAZA_m_Variables

	    /// <summary>
	    /// The add-on passed to the constructor. Every path to the SBO application, the business
	    /// object, the directories and the add-on code goes through it, so it must be set before
	    /// anything else runs, which the constructor does.
	    /// </summary>
	    private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// A shared buffer for localized message text. Each lookup overwrites it before use, so no
		/// value is carried from one handler to the next.
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// Becomes true only when both the "SUV" and the "VZS" formula tables have loaded. Load and
		/// recalculation both read it to decide whether a stored procedure call is still needed.
		/// </summary>
		private bool callaza_i_bValuesP;
        /// <summary>
        /// Copied from the parent's CALLAZA_p_Zaokruhlovanie during load. The print button reads it
        /// to decide whether to ask for confirmation first; until load has run it is false, so
        /// printing would ask.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie;

        /// <summary>
        /// The whole "SUV" formula table returned by the procedure. The recalculation reads its
        /// rows by column position, so it is also the source from which the distinct list and the
        /// three filtered views are cloned.
        /// </summary>
        private DataTable callaza_i_dtValuesPSU;
		/// <summary>
		/// One row per run of equal ItemOUT values from callaza_i_dtValuesPSU. During load it is
		/// searched for the row numbers of both balance grids to find total rows to lock; it stays
		/// null until the "SUV" table is fetched.
		/// </summary>
		private DataTable callaza_i_dtDistinctPSU;
		/// <summary>
		/// Rows of the "SUV" table whose ItemINAkt1 is not empty. They are summed for value kind 1,
		/// for the net columns and for all four asset net kinds.
		/// </summary>
		private DataTable callaza_i_dtValuesAkt1;
		/// <summary>
		/// Rows of the "SUV" table whose ItemINAkt2 is not empty, summed only when value kind 2 is
		/// edited.
		/// </summary>
		private DataTable callaza_i_dtValuesAkt2;
		/// <summary>
		/// Rows of the "SUV" table whose ItemINPas5 is not empty. Every total written into the
		/// liabilities grid is rebuilt from these rows.
		/// </summary>
		private DataTable callaza_i_dtValuesPas5;

		/// <summary>
		/// Read from the add-on once during load and passed to CALLAZA_Vykazy for both printing and
		/// XML export, so a later change to the add-on path is not seen by this form.
		/// </summary>
		private string callaza_i_TemplateDir = "";
		/// <summary>
		/// The output directory, read together with the template directory during load and used by
		/// the same two exports.
		/// </summary>
		private string callaza_i_OutputDir = "";
		private bool callaza_i_bThread;
		/// <summary>
		/// Handed to the XML export as CALLAZA_p_Encoding.
		/// </summary>
		private string callaza_i_sTypVystupu = "";
		/// <summary>
		/// The grid wrappers are looked up by item UID in CALLAZA_m_LoadForm. Recalculation
		/// dereferences them, so they must be set before the first edit.
		/// </summary>
		private CALLAZA_Matrix callaza_i_clsMatrixMSUVA;
        private CALLAZA_Matrix callaza_i_clsMatrixMSUVP;
        /// <summary>
        /// The whole "VZS" formula table. Its dependants are matched through column 4 of the whole
        /// list.
        /// </summary>
        private DataTable callaza_i_dtValuesPVZS;
        /// <summary>
        /// One row per run of equal ItemOUT values from the "VZS" table, used during load to lock
        /// total rows of CALLAZA_MVZS.
        /// </summary>
        private DataTable callaza_i_dtDistinctPVZS;
        /// <summary>
        /// Rows of the "VZS" table whose ItemIN is not empty; they hold the source rows summed into
        /// each "VZS" total.
        /// </summary>
        private DataTable callaza_i_dtValuesVZS;
        private CALLAZA_Matrix callaza_i_clsMatrixMVZS;

        /// <summary>
        /// The parent form, set only when the parent has the exact type CALLAZA_FDPUZPOD. When it
        /// is null, the load fills nothing beyond directories and grid wrappers.
        /// </summary>
        private CALLAZA_FDPUZPOD callaza_i_clsFDPUZPOD;

	    #endregion

        #region CALLAZA_m_FormDeclaration

        /// <summary>
        /// The base constructor has already received the same parent object when this body runs.
        /// The add-on is stored first, and then the parent is resolved.
        /// </summary>
        public CALLAZA_FDUZMUJ14(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;
		    CALLAZA_m_SettingParentForms();
		}
		/// <summary>
		/// The parent is matched by comparing its full type name as a string. Only
		/// "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD" is recognised; a null parent or any other type,
		/// including a subclass with a different name, leaves callaza_i_clsFDPUZPOD null.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null)
			{
				string callaza_l_sObjectType = CALLAZA_p_ParentObject.GetType().FullName;

			    switch (callaza_l_sObjectType)
				{
				    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPUZPOD":
				        callaza_i_clsFDPUZPOD = (CALLAZA_FDPUZPOD) CALLAZA_p_ParentObject;
				        break;
				}
			}
		}

		/// <summary>
		/// Read-only access to the add-on stored by the constructor.
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		/// <summary>
		/// A shortcut to the add-on's business object, used here for stored procedures, message
		/// button captions, number conversion and the output directory.
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
		}

		#endregion

		#region CALLAZA_m_VirtualMethods

		/// <summary>
		/// This form's own data is filled before the base load handling runs, so anything the base
		/// does on load already sees the filled items and grids.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		#endregion

		#region CALLAZA_m_VirtualInterfaceEvents

		/// <summary>
		/// The four tab buttons CALLAZA_FUZ1 to CALLAZA_FUZ4 select pane levels 1 to 4; other items
		/// pass through untouched. The base handler sits in finally, so it runs and sets
		/// BubbleEvent even if changing the pane throws, and the exception is only shown in a
		/// message box.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FUZ1":
                        CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FUZ2":
                        CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FUZ3":
                        CALLAZA_p_SboForm.PaneLevel = 3;
                        break;
                    case "CALLAZA_FUZ4":
                        CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                }
			}
			catch (Exception callaza_l_exc)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_exc.Message, 1, "", "", "");
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Acts after the press on the load, print and export buttons. There is no try block here,
		/// so an exception rethrown by one of those methods leaves this handler before the base
		/// call is reached.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				// This returns as soon as the worker thread has started; the actual load finishes
				// later on that thread.
				case "CALLAZA_BNS":
					CALLAZA_m_LoadSuvaha();
					break;
				case "CALLAZA_BPRNT":
                    // Without rounding, printing asks for confirmation first, and only answer 1,
                    // the first button, prints.
                    if (callaza_i_bZaokruhlovanie)
				    {
                        // With rounding on, printing starts at once with no question.
                        CALLAZA_m_PrintSuvahaFDF();
				    }
				    else
				    {
				        // The confirmation text is looked up under the "CALLAZA_FDSUV" key set,
				        // not under this form's CALLAZA_p_FormName.
				        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // The second argument makes button 2, the "No" caption, the default button
                        // of the SAP message box, so pressing Enter does not print.
                        int iRetVal = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo);
				        if (iRetVal == 1)
				        {
                            CALLAZA_m_PrintSuvahaFDF();
				        }
				    }
					break;
                // Export runs on a worker thread after the header texts are joined on this thread.
                case "CALLAZA_BXML":
                    CALLAZA_m_SaveToXML();
                    break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
		    // Recalculation runs only for the grids, whose UIDs start with "CALLAZA_M", and only
		    // when the value really changed.
		    if (pVal.ItemUID.StartsWith("CALLAZA_M") && pVal.ItemChanged)
		    {
                // The row and the column UID are passed on; the last character of the column UID
                // later decides which kind of recalculation runs.
                CALLAZA_m_PrepocetHodnot(pVal.ItemUID, pVal.Row, pVal.ColUID);
		    }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Closing is blocked while a worker thread is loading or exporting, because that thread
		/// still uses the form.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Closing is allowed by default, and only a running worker thread blocks it.
			BubbleEvent = true;
			
			try
			{
				if (callaza_i_bThread)
				{
					BubbleEvent = false;
				}
			}
			catch
			{
			}

			// When closing is blocked, the base handler is skipped, and BubbleEvent false cancels
			// the close in the SBO event model.
			if (BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		#endregion

        #region CALLAZA_m_PrivateProcedures

        /// <summary>
        /// Fills the form from the parent form's results. Editability, column widths and the
        /// visible header fields all depend on the parent's currency, rounding and update settings,
        /// so this must run after the parent has computed its results.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                // The toolbar icons are switched off at the start of loading, before any data is
                // placed in the form.
                CALLAZA_m_SwitchToolBarIcons(false);
                // Both directories are taken from the add-on here and then only read by print and
                // export.
                callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				// The grid wrappers are fetched whether or not a parent exists, so these fields
				// are set on every load.
				callaza_i_clsMatrixMSUVA = CALLAZA_p_Matrixes["CALLAZA_MSUVA"];
				callaza_i_clsMatrixMSUVP = CALLAZA_p_Matrixes["CALLAZA_MSUVP"];
                callaza_i_clsMatrixMVZS = CALLAZA_p_Matrixes["CALLAZA_MVZS"];

				// Everything below depends on the parent's results and flags. Without a parent the
				// form keeps its defined layout and data.
				if (callaza_i_clsFDPUZPOD != null)
				{
					// The template name placed in CALLAZA_ESAB is later used as the report name
					// for printing, export and file loading, and CALLAZA_m_LoadSuvahaVV appends a
					// suffix to it.
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_clsFDPUZPOD.CALLAZA_p_Template;
                    callaza_i_bZaokruhlovanie = callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie;

				    // Without rounding, the output can still be printed after confirmation, but
				    // the related header fields are locked.
				    if (callaza_i_bZaokruhlovanie == false)
				    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
                        CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
				        CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
                    }

					// This text is the prefix for the period description. The switch appends the
					// caption of the parent's option button chosen by CALLAZA_p_iTypOdDo 1, 2 or
					// 3; any other value leaves CALLAZA_EODD unchanged.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
					switch (callaza_i_clsFDPUZPOD.CALLAZA_p_iTypOdDo)
					{
						case 1:
							CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
							break;
						case 2:
							CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
							break;
						case 3:
							CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
							break;
					}
				    // The rounding label caption is replaced from a localized text when the parent
				    // has no rounding. The parent is read directly here, but it gives the same
				    // value as the copied field.
				    if (callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie == false)
				    {
				        CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption =
				            CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV",
				                "CALLAZA_m_LoadForm_04");
				    }

					// Grids are filled only when the parent's balance result exists and has rows.
					// Otherwise the grids stay empty, while the button, header and tab settings
					// below still apply.
					if (callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV != null && callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows.Count > 0)
					{
						// Formula tables are needed here so that total rows can be locked against
						// editing.
						if (callaza_i_bValuesP == false)
						{
                            // The tables are fetched during load only when updating is allowed,
                            // because only then the locking loops below need
                            // callaza_i_dtDistinctPSU and callaza_i_dtDistinctPVZS; otherwise the
                            // first edit fetches them.
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                            {
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV");
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS");

							}
						}

						// Header values come from the first result row only; further rows feed
						// only the grids.
						DataRow callaza_l_dr = callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Rows[0];
						foreach (DataColumn callaza_l_dc in callaza_l_dr.Table.Columns)
						{
						    // Result columns whose names match form items are copied into those
						    // items, and other columns are ignored.
						    if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dc.ColumnName))
						    {
						        // CALLAZA_p_ValueConverted receives the cell's text form, so
						        // numeric and date columns pass through ToString before
						        // conversion.
						        CALLAZA_p_Items[callaza_l_dc.ColumnName].CALLAZA_p_ValueConverted = callaza_l_dr[callaza_l_dc.ColumnName].ToString();
                            }
						}

                        // The same result table feeds both balance grids. Rows with a non-empty
                        // ColSAC fill the asset grid and rows with a non-empty ColSPC fill the
                        // liabilities grid, each ordered by Riadok.
                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSAC<>''", "Riadok"), false);
					    // Cells are editable only in grid column positions 4 to 9. The hashtable
					    // maps each value column UID to its one-based position, which is why
					    // position + 1 is compared against it.
					    int[] callaza_l_iRowsMSUVA = new int[] { 4, 9 };
				        Hashtable callaza_l_htColsMSUVA = new Hashtable { { "ColSAE1", 5 }, { "ColSAE2", 6 }, { "ColSAE3", 7 }, { "ColSAE7", 8 }, { "ColSAE4", 9 }, { "ColSAE8", 10 } };
                        // Cells become editable only when the parent allows updating; otherwise no
                        // cell is made editable here, and the form definition decides.
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            // Grid rows are one-based, matching the row numbers that the SBO
                            // matrix API expects.
                            for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrixMSUVA.CALLAZA_m_RowsCount(); ++callaza_l_iRow)
                            {
                                bool bDotahovat = false;

                                // A row is a computed total when its number appears as ItemOUT.
                                // Totals stay read-only unless the parent allows summary rows to
                                // be updated ("Y").
                                if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    // The row number is taken as text from ColSAC and placed
                                    // inside the Select filter, so it has to match the ItemOUT
                                    // text exactly.
                                    var sCislo = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue("ColSAC", callaza_l_iRow);

                                    if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sCislo + "'").Length > 0)
                                    {
                                        bDotahovat = true;
                                    }
                                }

                                if (!bDotahovat || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    // This walks grid column positions 4 to 9, the six value
                                    // columns.
                                    for (int callaza_l_iCol = callaza_l_iRowsMSUVA[0]; callaza_l_iCol <= callaza_l_iRowsMSUVA[1]; ++callaza_l_iCol)
                                    {
                                        // When summary rows may be updated, every cell in the
                                        // range becomes editable on every row, the net columns
                                        // included.
                                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                        {
                                            callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iCol, true);
                                        }
                                        else
                                        {
                                            // For example, position 6 gives "7", which is the
                                            // mapped value of ColSAE3, so that cell stays
                                            // read-only, while position 4 gives "5", ColSAE1,
                                            // which becomes editable.
                                            var iCol = callaza_l_iCol + 1;
                                            var sCol = iCol.ToString();
                                            // Net columns 3 and 7 are calculated from columns 1
                                            // and 2, so they stay read-only even on ordinary rows.
                                            if (sCol != callaza_l_htColsMSUVA["ColSAE3"].ToString() && sCol != callaza_l_htColsMSUVA["ColSAE7"].ToString())
                                            {
                                                callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iCol, true);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Widths are set whether or not updating is allowed. With only the company
                        // currency active, positions 6 and 8 give "7" and "9", so ColSAE3 and
                        // ColSAE4 are widened to 190 and ColSAE7 and ColSAE8 get zero width. With
                        // both currencies active, neither inner condition holds and the widths
                        // stay as defined.
                        for (int callaza_l_iCol = callaza_l_iRowsMSUVA[0]; callaza_l_iCol <= callaza_l_iRowsMSUVA[1]; ++callaza_l_iCol)
                        {
                            var iCol = callaza_l_iCol + 1;
                            var sCol = iCol.ToString();
                            // When only one currency mode is active, its column is widened and the
                            // column of the other mode is collapsed to zero width.
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if (sCol == callaza_l_htColsMSUVA["ColSAE3"].ToString() || sCol == callaza_l_htColsMSUVA["ColSAE4"].ToString())
                                {
                                    // Each shown column is paired with the hidden column of the
                                    // same period in the other currency: 3 with 7, and 4 with 8.
                                    Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVA["ColSAE3"].ToString() ? "ColSAE3" : "ColSAE4");
                                    Column callaza_l_colHidden = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVA["ColSAE3"].ToString() ? "ColSAE7" : "ColSAE8");
                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena == false)
                                    {
                                        callaza_l_colDisplay.Width = 190;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }

                            // This mirrors the company case: with only the system currency,
                            // columns 7 and 8 are shown and columns 3 and 4 are collapsed.
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if (sCol == callaza_l_htColsMSUVA["ColSAE7"].ToString() || sCol == callaza_l_htColsMSUVA["ColSAE8"].ToString())
                                {
                                    Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVA["ColSAE7"].ToString() ? "ColSAE7" : "ColSAE8");
                                    Column callaza_l_colHidden = callaza_i_clsMatrixMSUVA.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVA["ColSAE7"].ToString() ? "ColSAE3" : "ColSAE4");
                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena == false)
                                    {
                                        callaza_l_colDisplay.Width = 190;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                        }

                        // The liabilities grid has value columns at positions 4 to 7. Unlike the
                        // asset grid, it has no net columns to exclude, so on allowed rows all
                        // four become editable.
                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultSUV.Select("ColSPC<>''", "Riadok"), false);
                        int[] callaza_l_iRowsMSUVP = new int[] { 4, 7 };
                        Hashtable callaza_l_htColsMSUVP = new Hashtable { { "ColSPE5", 5 }, { "ColSPE9", 6 }, { "ColSPE6", 7 }, { "ColSPEA", 8 } };
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrixMSUVP.CALLAZA_m_RowsCount(); ++callaza_l_iRow)
                            {
                                bool bDotahovat = false;

                                // The liabilities grid is checked against the same "SUV" distinct
                                // list as the asset grid, because both grids share one formula
                                // table.
                                if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0)
                                {
                                    var sCislo = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", callaza_l_iRow);

                                    if (callaza_i_dtDistinctPSU.Select("ItemOUT ='" + sCislo + "'").Length > 0)
                                    {
                                        bDotahovat = true;
                                    }
                                }

                                if (!bDotahovat || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    for (int callaza_l_iCol = callaza_l_iRowsMSUVP[0]; callaza_l_iCol <= callaza_l_iRowsMSUVP[1]; ++callaza_l_iCol)
                                    {
                                        callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iCol, true);
                                    }
                                }
                            }
                        }

                        // The same width rule for the liabilities grid pairs ColSPE5 with ColSPE9
                        // and ColSPE6 with ColSPEA, using a width of 305.
                        for (int callaza_l_iCol = callaza_l_iRowsMSUVP[0]; callaza_l_iCol <= callaza_l_iRowsMSUVP[1]; ++callaza_l_iCol)
                        {
                            var iCol = callaza_l_iCol + 1;
                            var sCol = iCol.ToString();
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if (sCol == callaza_l_htColsMSUVP["ColSPE5"].ToString() || sCol == callaza_l_htColsMSUVP["ColSPE6"].ToString())
                                {
                                    Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVP["ColSPE5"].ToString() ? "ColSPE5" : "ColSPE6");
                                    Column callaza_l_colHidden = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVP["ColSPE5"].ToString() ? "ColSPE9" : "ColSPEA");
                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena == false)
                                    {
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }

                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if (sCol == callaza_l_htColsMSUVP["ColSPE9"].ToString() || sCol == callaza_l_htColsMSUVP["ColSPEA"].ToString())
                                {
                                    Column callaza_l_colDisplay = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVP["ColSPE9"].ToString() ? "ColSPE9" : "ColSPEA");
                                    Column callaza_l_colHidden = callaza_i_clsMatrixMSUVP.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMSUVP["ColSPE9"].ToString() ? "ColSPE5" : "ColSPE6");
                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena == false)
                                    {
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                        }


                        // The profit grid is filled from the parent's second result table, inside
                        // the block that checks only the balance result for rows.
                        callaza_i_clsMatrixMVZS.CALLAZA_m_SetMatrixFromDataRows(callaza_i_clsFDPUZPOD.CALLAZA_p_ResultVZS.Select("ColZSC<>''", "Riadok"), false);
                        int[] callaza_l_iRowsMVZS = new int[] { 4, 7 };
                        Hashtable callaza_l_htColsMVZS = new Hashtable { { "ColZSE1", 5 }, { "ColZSE3", 6 }, { "ColZSE2", 7 }, { "ColZSE4", 8 } };
                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaPovolena)
                        {
                            for (int callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrixMVZS.CALLAZA_m_RowsCount(); ++callaza_l_iRow)
                            {
                                bool bDotahovat = false;

                                // Total rows of this grid are recognised through the "VZS"
                                // distinct list instead of the "SUV" one.
                                if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0)
                                {
                                    var sCislo = callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValue("ColZSC", callaza_l_iRow);

                                    if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + sCislo + "'").Length > 0)
                                    {
                                        bDotahovat = true;
                                    }
                                }

                                if (!bDotahovat || callaza_i_clsFDPUZPOD.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                                {
                                    for (int callaza_l_iCol = callaza_l_iRowsMVZS[0]; callaza_l_iCol <= callaza_l_iRowsMVZS[1]; ++callaza_l_iCol)
                                    {
                                        callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.CommonSetting.SetCellEditable(callaza_l_iRow, callaza_l_iCol, true);
                                    }
                                }
                            }
                        }

                        // The width rule here pairs ColZSE1 with ColZSE3 and ColZSE2 with ColZSE4,
                        // also at width 305.
                        for (int callaza_l_iCol = callaza_l_iRowsMVZS[0]; callaza_l_iCol <= callaza_l_iRowsMVZS[1]; ++callaza_l_iCol)
                        {
                            var iCol = callaza_l_iCol + 1;
                            var sCol = iCol.ToString();
                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                            {
                                if (sCol == callaza_l_htColsMVZS["ColZSE1"].ToString() || sCol == callaza_l_htColsMVZS["ColZSE2"].ToString())
                                {
                                    Column callaza_l_colDisplay = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMVZS["ColZSE1"].ToString() ? "ColZSE1" : "ColZSE2");
                                    Column callaza_l_colHidden = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMVZS["ColZSE1"].ToString() ? "ColZSE3" : "ColZSE4");
                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena == false)
                                    {
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }

                            if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
                            {
                                if (sCol == callaza_l_htColsMVZS["ColZSE3"].ToString() || sCol == callaza_l_htColsMVZS["ColZSE4"].ToString())
                                {
                                    Column callaza_l_colDisplay = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMVZS["ColZSE3"].ToString() ? "ColZSE3" : "ColZSE4");
                                    Column callaza_l_colHidden = callaza_i_clsMatrixMVZS.CALLAZA_p_SboMatrix.Columns.Item(sCol == callaza_l_htColsMVZS["ColZSE3"].ToString() ? "ColZSE1" : "ColZSE2");
                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena == false)
                                    {
                                        callaza_l_colDisplay.Width = 305;
                                        callaza_l_colHidden.Width = 0;
                                    }
                                }
                            }
                        }
                    }

                    // In system-currency mode, or without rounding, loading and XML export are
                    // disabled. In system-currency mode printing is also disabled.
                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena || callaza_i_clsFDPUZPOD.CALLAZA_p_Zaokruhlovanie == false)
					{
						// The load button is disabled directly through its SBO item, while the
						// export button goes through CALLAZA_m_SwitchItemEnable.
						CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
						CALLAZA_m_SwitchItemEnable("CALLAZA_BXML", false);
					}

					if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
					{
						CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
					}

					// The header currency fields follow the same currency flags as the grid
					// columns: suffix 1 for company and 2 for system, and with both modes active
					// all eight are shown in place.
					if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena && callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
					{
						CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
						CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
					}
					else
					{
						// With system currency alone, the fields ending in 2 are shown and moved
						// left, by 95 for EM32 and EM42 and by 153 for EM52 and EM62, then widened
						// to 188 or 304.
						if (callaza_i_clsFDPUZPOD.CALLAZA_p_SystemovaMena)
						{
							CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;

							CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 95;
							CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 188;
							CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 95;
							CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 188;
							CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 153;
							CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 304;
							CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 153;
							CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 304;
						}

						// With company currency alone, the fields ending in 1 are shown and
						// widened to 188 or 304 without being moved. When neither flag is set,
						// none of the eight fields is made visible here.
						if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
						{
							CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
							CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
							
							CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 188;
							CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 188;
							CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 304;
							CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 304;
						}
					}


					// An import file chosen on the parent is loaded immediately. UdajePO "3" and
					// "4" pick the template suffix.
					if (!callaza_i_clsFDPUZPOD.CALLAZA_p_File.Equals(String.Empty))
					{
						// Any other CALLAZA_p_UdajePO value loads nothing, even when a file was
						// chosen.
						switch (callaza_i_clsFDPUZPOD.CALLAZA_p_UdajePO)
						{
							case "3":
								CALLAZA_m_LoadSuvahaVV("PP");
								break;
							case "4":
								CALLAZA_m_LoadSuvahaVV("AP");
								break;
						}
					}
					
					// The cost-centre text is appended to whatever CALLAZA_EOM1 already holds; its
					// prefix is looked up under this form's name, not under "CALLAZA_FDSUV".
					if (callaza_i_clsFDPUZPOD.CALLAZA_p_Stredisko != "")
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_LoadForm_01");
						CALLAZA_p_Items["CALLAZA_EOM1"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EOM1"].CALLAZA_p_Value + callaza_i_sErrMsg + callaza_i_clsFDPUZPOD.CALLAZA_p_StrediskoPopis;
					}

					// The form opens on the first tab, whatever pane the loading steps above left
					// active.
					CALLAZA_p_SboForm.PaneLevel = 1;
				}
			}
			catch (Exception callaza_l_exc)
			{
				// Only the message of the inner exception is kept, prefixed with the form and
				// method name; its type and stack are not passed on.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_l_exc.Message);
			}
		}

        /// <summary>
        /// Loads the formula table for one part ("SUV" for balance sheet, "VZS" for profit and
        /// loss) and derives the filtered views used by recalculation. If the procedure reports an
        /// error, it shows a message and leaves callaza_i_bValuesP false, so a later edit tries
        /// again.
        /// </summary>
        private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha, string callaza_a_sCast)
        {
            try
            {
                // The procedure receives the template name first and the part code second.
                ArrayList callaza_l_aPar = new ArrayList();
                callaza_l_aPar.Add(callaza_a_sTemplateSuvaha);
                callaza_l_aPar.Add(callaza_a_sCast);
                // The procedure name is built from the add-on's namespace prefix and add-on code
                // followed by "_UZPOD_Ptab_SK".
                CALLAZA_ResultSP callaza_l_clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_UZPOD_Ptab_SK", callaza_l_aPar, false);
                if (!callaza_l_clsResultSP.CALLAZA_p_IsError)
                {
                    // This holds the ItemOUT text of the last row copied into the distinct list.
                    // Comparing against it drops only adjacent repeats.
                    string sCisloPoloziky = "";
                    switch (callaza_a_sCast)
                    {
                        case "SUV":
                            callaza_i_dtValuesPSU = callaza_l_clsResultSP.CALLAZA_p_ResultTable;
                            // Clone copies only the schema. The distinct list keeps the first row
                            // of each run of equal ItemOUT values, so it matches real duplicates
                            // only when the procedure returns rows grouped by ItemOUT.
                            callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
                            DataRow[] foundValuesPSU = callaza_i_dtValuesPSU.Select();
                            // For example, ItemOUT values 10, 10, 12, 10 in that order give a
                            // distinct list of 10, 12, 10. The second run of 10 is kept because it
                            // does not follow another 10.
                            for (int i = 0; i < foundValuesPSU.Length; i++)
                            {
                                if (sCisloPoloziky != foundValuesPSU[i].ItemArray[2].ToString())
                                {
                                    callaza_i_dtDistinctPSU.ImportRow(foundValuesPSU[i]);
                                    sCisloPoloziky = foundValuesPSU[i].ItemArray[2].ToString();
                                }
                            }

                            // Each view keeps only the rows that have a source row for one column
                            // family. The recalculation loops scan these views instead of
                            // filtering again on every edit.
                            callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
                            foundValuesPSU = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
                            for (int i = 0; i < foundValuesPSU.Length; i++)
                            {
                                callaza_i_dtValuesAkt1.ImportRow(foundValuesPSU[i]);
                            }

                            callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
                            foundValuesPSU = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
                            for (int i = 0; i < foundValuesPSU.Length; i++)
                            {
                                callaza_i_dtValuesAkt2.ImportRow(foundValuesPSU[i]);
                            }

                            callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
                            foundValuesPSU = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
                            for (int i = 0; i < foundValuesPSU.Length; i++)
                            {
                                callaza_i_dtValuesPas5.ImportRow(foundValuesPSU[i]);
                            }

                            break;
                        case "VZS":
                            // The "VZS" part gets one view only, of rows with an ItemIN, because
                            // its recalculation has a single column family.
                            callaza_i_dtValuesPVZS = callaza_l_clsResultSP.CALLAZA_p_ResultTable;
                            callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
                            DataRow[] foundValuesPVZS = callaza_i_dtValuesPVZS.Select();
                            for (int i = 0; i < foundValuesPVZS.Length; i++)
                            {
                                // This uses the same adjacent-run rule as the "SUV" distinct list,
                                // on column 2.
                                if (sCisloPoloziky != foundValuesPVZS[i].ItemArray[2].ToString())
                                {
                                    callaza_i_dtDistinctPVZS.ImportRow(foundValuesPVZS[i]);
                                    sCisloPoloziky = foundValuesPVZS[i].ItemArray[2].ToString();
                                }
                            }

                            callaza_i_dtValuesVZS = callaza_i_dtValuesPVZS.Clone();
                            foundValuesPVZS = callaza_i_dtValuesPVZS.Select("ItemIN <> ''");
                            for (int i = 0; i < foundValuesPVZS.Length; i++)
                            {
                                callaza_i_dtValuesVZS.ImportRow(foundValuesPVZS[i]);
                            }

                            break;
                    }
                    
                    // This is set once both parts have loaded. Until then each part is fetched on
                    // the first edit in its matrix.
                    callaza_i_bValuesP = callaza_i_dtValuesPSU != null && callaza_i_dtValuesPVZS != null;
                }
                else
                {
                    // On a procedure error the existing tables stay as they were, and no exception
                    // reaches the caller.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
                }
            }
            catch (Exception callaza_l_exc)
            {
                // Errors from the call or from the table copying are rethrown with this method's
                // name as a prefix.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + callaza_l_exc.Message);
            }
        }

        /// <summary>
        /// Printing runs on the UI thread and returns only after CALLAZA_Vykazy has produced the
        /// FDF output for the report named in CALLAZA_ESAB, so the form is not frozen and
        /// callaza_i_bThread is not set.
        /// </summary>
        private void CALLAZA_m_PrintSuvahaFDF()
        {
            try
            {
                // A warning text is shown in the status bar while the output is produced, and the
                // finally block clears it even when generation fails.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

                // The CALLAZA_Vykazy instance is configured with save1 and the fdf type, then
                // given this form as its data source together with the two directories read at
                // load.
                new CALLAZA_Vykazy(CALLAZA_p_Bussiness) { CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1 }.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, true, false, "");
            }
            catch (Exception callaza_l_exc)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + callaza_l_exc.Message);
            }
            finally
            {
                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }

        /// <summary>
        /// The file dialog runs on a separate STA thread, since Windows dialogs need STA. The form
        /// is frozen here and unfrozen by the thread's finally block.
        /// </summary>
        private void CALLAZA_m_LoadSuvaha()
        {
            try
            {
                // The form stays frozen while the worker thread shows the dialog and loads the
                // file.
                CALLAZA_p_SboForm.Freeze(true);

                // The thread is started and not joined, so this method and the press handler
                // return at once.
                Thread callaza_l_thread = new Thread(CALLAZA_m_ThreadLoadSuvaha);
                callaza_l_thread.SetApartmentState(ApartmentState.STA);
                callaza_l_thread.Start();
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + e.Message);
            }
        }

        /// <summary>
        /// This runs on the STA worker thread that CALLAZA_m_LoadSuvaha starts. It picks the XML
        /// file, loads it into the form and always clears the busy flag and unfreezes the form at
        /// the end.
        /// </summary>
        private void CALLAZA_m_ThreadLoadSuvaha()
        {
            string callaza_l_sWorkDir = string.Empty;
            string callaza_l_sFile = string.Empty;

            try
            {
                // Setting the flag first means the close handler refuses to close while the dialog
                // is open and the file is loading.
                callaza_i_bThread = true;

                // An empty work directory makes the dialog start in the add-on reports directory.
                // A directory that no longer exists shows a message with %par1% replaced by the
                // path, and no dialog opens.
                callaza_l_sWorkDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                if (callaza_l_sWorkDir.Equals(String.Empty))
                {
                    // The dialog offers a default name built from a localized text plus ".xml" and
                    // filters on the "xml" extension.
                    callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                }
                else
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sWorkDir))
                    {
                        callaza_l_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sWorkDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sWorkDir), 1, "", "", "");
                    }
                }

                // An empty path, from a cancelled dialog or a missing directory, skips loading,
                // but the finally block still resets the form.
                if (!callaza_l_sFile.Equals(String.Empty))
                {
                    // Loading starts from the first tab so that the grids and header fields of
                    // that pane are active.
                    CALLAZA_p_Items["CALLAZA_FUZ1"].CALLAZA_m_Click();
                    // The template field is enabled and focused for the load, and the finally
                    // block disables it again after moving focus elsewhere.
                    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
					CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					// The CALLAZA_ESAB value is passed unchanged as the report name here, unlike
					// CALLAZA_m_LoadSuvahaVV, which appends a suffix.
					callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2x(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFile, "", "ucMuj1Suvaha");
					// After loading, the combined header texts are split back into their short
					// year and date parts.
					CALLAZA_m_NastavenieHodnot(false);
				}
			}
			catch (Exception callaza_l_exc)
			{
				// The error is shown instead of rethrown. In .NET an exception that escapes a
				// thread's start method ends the process.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + callaza_l_exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
                // A click on another field moves focus away from the template field, so it can be
                // disabled.
                callaza_i_bThread = false;
				// This unfreezes the form frozen by CALLAZA_m_LoadSuvaha before the thread
				// started, including after a cancel or an error.
				CALLAZA_p_SboForm.Freeze(false);
			    CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

                // The template field is locked again so that its value cannot be edited by hand.
                CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
				// The update redraws the form with everything the load wrote while it was frozen.
				CALLAZA_p_SboForm.Update();
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

	    /// <summary>
	    /// This is called synchronously from CALLAZA_m_LoadForm when the parent supplies a file.
	    /// The report name is the template plus "_" plus the suffix, so a template "T" with "PP"
	    /// gives "T_PP".
	    /// </summary>
	    private void CALLAZA_m_LoadSuvahaVV(string callaza_a_sVstup)
	    {
            string sVykaz = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_" + callaza_a_sVstup;

	        try
	        {
	            // The file path comes from the parent, so no dialog is shown.
	            string callaza_l_sFile = callaza_i_clsFDPUZPOD.CALLAZA_p_File;

                // The first tab is selected before freezing, so the pane change is not held back
                // by the freeze.
                CALLAZA_p_Items["CALLAZA_FUZ1"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Freeze(true);

                CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
                // Unlike the threaded load, the header texts are not split back afterwards here.
                callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2x(this, sVykaz, callaza_l_sFile, "", "ucMuj1Suvaha");
            }
	        catch(Exception callaza_l_exc)
	        {
	            // CALLAZA_m_LoadForm catches this and wraps it again, so the final message carries
	            // both method prefixes.
	            throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + callaza_l_exc.Message);
	        }
            finally
            {
                // The finally block unfreezes, moves focus to CALLAZA_EICO and redraws, even when
                // loading fails.
                CALLAZA_p_SboForm.Freeze(false);
                CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
                CALLAZA_p_SboForm.Update();
            }
	    }

        /// <summary>
        /// Recalculates dependent total rows after one cell changes, walking the dependency graph
        /// breadth-first: each pass collects the rows whose formula references a row changed in the
        /// previous pass, recomputes them, and feeds them into the next pass until nothing new
        /// depends on the last level.
        /// </summary>
        private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID, int callaza_a_iRow, string callaza_a_sCol)
        {
            // This is the work list of the current pass. The first entry is an int and later
            // entries are ItemOUT strings, so they are compared through ToString.
            var callaza_l_alRows = new ArrayList();
            // This collects the targets found in the current pass and becomes the next work list.
            var callaza_l_alNextRows = new ArrayList();
            // The last character of the column UID selects the value kind, for example "ColSAE3"
            // gives "3" and "ColSPEA" gives "A"; the switches below branch on this single
            // character.
            string callaza_l_sTyp = callaza_a_sCol.Substring(callaza_a_sCol.Length - 1, 1);
            // This is 1 or 2 when value kind 1 or 2 is edited, so column 3 + varCol of a formula
            // row holds the source row for that kind.
            int varCol = 0;
            // The last target handled for the same-side total while scanning for one source row,
            // so adjacent formula rows of that target are not recomputed twice.
            string varItemOUT = "";
            string varRow = "";
            string varRow2 = "";
            string varColName = "";
            string sCisla = "";
            // This plays the same role as varItemOUT, but for liabilities-side targets, so one
            // formula row can trigger both kinds of target without the two checks blocking each
            // other.
            string sCisla5 = "";
            string sCol = string.Empty;
            // This is true only while this method holds a freeze, so the finally block knows
            // whether it must unfreeze.
            bool bVisibleSpin = false;
            string sCisla2 = "";

            // The base names of the value columns; a value kind character such as "3" or "A" is
            // appended to address a column.
            string sNameOfColSAE = "ColSAE";
            string sNameOfColSPE = "ColSPE";
            string sNameOfColZSE = "ColZSE";

            double callaza_l_dblValueNew = 0;
            // Row numbers in the liabilities grid continue the asset numbering, so the first row's
            // number is the offset between formula row numbers and grid positions. For example, if
            // it is 80, formula row 85 sits at grid row 85 - 80 + 1 = 6. This parse runs outside
            // the try block, so a non-numeric first cell throws without the form-name prefix.
            int iFirstNumberRowSPC = int.Parse(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue("ColSPC", 1));

            try
            {
                // The dependency tables are fetched lazily on the first edit when the form load
                // did not fetch them, which happens when updating is not allowed.
                if (callaza_i_bValuesP == false)
                {
                    // Only the table of the edited grid's part is fetched, so an edit in
                    // CALLAZA_MVZS does not load the "SUV" table.
                    switch (callaza_a_sItemUID)
                    {
                        case "CALLAZA_MSUVA":
                        case "CALLAZA_MSUVP":
                            if (callaza_i_dtValuesPSU == null)
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "SUV");
                            break;
                        case "CALLAZA_MVZS":
                            if (callaza_i_dtValuesPVZS == null)
                                CALLAZA_m_GetValuesPSU(callaza_i_clsFDPUZPOD.CALLAZA_p_Template, "VZS");
                            break;
                    }
                }
                // The two balance grids share the "SUV" tables, and CALLAZA_MVZS uses the "VZS"
                // tables.
                switch (callaza_a_sItemUID)
                {
                    case "CALLAZA_MSUVA":
                    case "CALLAZA_MSUVP":
                        // When the fetch failed, the table stays null and the edit is kept without
                        // recalculation and without freezing.
                        if (callaza_i_dtValuesPSU != null)
                        {
                            if (callaza_i_dtValuesPSU.Rows.Count > 0)
                            {
                                // A status text is shown and the form frozen while the many cell
                                // writes run, and bVisibleSpin records the freeze.
                                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                                CALLAZA_p_SboForm.Freeze(true);
                                bVisibleSpin = true;

                                switch (callaza_a_sItemUID)
                                {
                                    case "CALLAZA_MSUVA":
                                        // Trimming 'E' and appending 'C' turns "ColSAE" into the
                                        // row-number column "ColSAC".
                                        sCisla2 = callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValue(sNameOfColSAE.TrimEnd('E') + "C", callaza_a_iRow);
                                        // The asset grid index is the formula number itself, so
                                        // row 5 enters the work list as 5.
                                        callaza_l_alRows.Add(callaza_a_iRow);
                                        break;
                                    case "CALLAZA_MSUVP":
                                        sCisla2 = callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValue(sNameOfColSPE.TrimEnd('E') + "C", callaza_a_iRow);
                                        // Liabilities grid rows are shifted into the shared
                                        // formula numbering so that they match the ItemIN values
                                        // in the table.
                                        callaza_l_alRows.Add(callaza_a_iRow + iFirstNumberRowSPC - 1);
                                        break;
                                }
                                // A row that is not itself a computed total gets its net value
                                // recomputed as column 1 minus column 2, written into column 3 or
                                // 7 depending on the currency mode. For example, 1000 and 250 give
                                // 750.
                                if (callaza_l_sTyp == "1" || callaza_l_sTyp == "2")
                                {
                                    // Rows that appear as ItemOUT are totals; they are filled by
                                    // the loop below and are not recomputed here.
                                    if (callaza_i_dtValuesPSU.Select("ItemOUT='" + sCisla2 + "'").Length == 0)
                                    {
                                        // Both operands are read from the asset grid at the edited
                                        // row index.
                                        callaza_l_dblValueNew = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "1", callaza_a_iRow)) -
                                            CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "2", callaza_a_iRow));
                                        // The net result goes into column 3 in company currency
                                        // and into column 7 otherwise.
                                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                        {
                                            callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sNameOfColSAE + "3", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                        }
                                        else
                                        {
                                            callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sNameOfColSAE + "7", callaza_a_iRow, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                        }
                                    }
                                }

                                // Each pass replaces the work list with the targets found in it,
                                // so the loop ends only when a pass finds no dependants. This
                                // relies on the formula table having no cycles.
                                while (callaza_l_alRows.Count > 0)
                                {
                                    // The next list is reset for each pass, so only targets found
                                    // in this pass are carried forward.
                                    callaza_l_alNextRows.Clear();
                                    foreach (var callaza_l_iRowZoStringu in callaza_l_alRows)
                                    {

                                        // These are reset for every row in the work list, so a
                                        // target reached from two different source rows in one
                                        // pass is recomputed and queued twice; since totals are
                                        // rebuilt from scratch, both writes give the same value.
                                        callaza_l_dblValueNew = 0;
                                        varItemOUT = "";
                                        sCisla5 = "";
                                        // In the dependency table, columns 2 and 3 hold ItemOUT
                                        // and the sign; columns 4 and 5 hold the asset row for
                                        // value kinds 1 and 2; column 6 holds the liability-side
                                        // source row. The code reads these by position, so the
                                        // procedure's column order must not change.
                                        switch (callaza_l_sTyp)
                                        {
                                            case "1":
                                            case "2":
                                                // For example, kind "2" gives varCol 2, so the
                                                // source row is read from column 5 of each formula
                                                // row.
                                                varCol = System.Convert.ToInt16(callaza_l_sTyp);
                                                foreach (DataRow callaza_l_dr in callaza_i_dtValuesPSU.Rows)
                                                {
                                                    // The varItemOUT check skips consecutive rows with
                                                    // the same target, so each target is recomputed once
                                                    // per source row. This assumes that rows of one
                                                    // target are adjacent.
                                                    if (callaza_l_dr.ItemArray[3 + varCol].ToString() != "" && callaza_l_iRowZoStringu.ToString() == callaza_l_dr.ItemArray[3 + varCol].ToString() &&
                                                        callaza_l_dr.ItemArray[2].ToString() != varItemOUT)
                                                    {
                                                        varItemOUT = callaza_l_dr.ItemArray[2].ToString();
                                                        sCisla = callaza_l_dr.ItemArray[2].ToString();
                                                        callaza_l_alNextRows.Add(sCisla);
                                                        // The total is rebuilt from all its source rows
                                                        // using their signs. It is not adjusted by the
                                                        // changed amount, so repeating a recalculation gives
                                                        // the same result.
                                                        callaza_l_dblValueNew = 0;
                                                        switch (callaza_l_sTyp)
                                                        {
                                                            case "1":
                                                                foreach (DataRow callaza_l_dr2 in callaza_i_dtValuesAkt1.Rows)
                                                                {
                                                                    // Only view rows with the same ItemOUT as the target
                                                                    // contribute, each with its own sign and source row.
                                                                    if (callaza_l_dr2.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                                    {
                                                                        varRow = callaza_l_dr2.ItemArray[3 + varCol].ToString();
                                                                        switch (callaza_l_dr2.ItemArray[3].ToString())
                                                                        {
                                                                            case "+":
                                                                                // The source row number is also the asset grid row,
                                                                                // converted with Convert.ToInt16.
                                                                                callaza_l_dblValueNew = callaza_l_dblValueNew + CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + varCol, System.Convert.ToInt16(varRow)));
                                                                                break;
                                                                            case "-":
                                                                                callaza_l_dblValueNew = callaza_l_dblValueNew - CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + varCol, System.Convert.ToInt16(varRow)));
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                            case "2":
                                                                foreach (DataRow callaza_l_dr2 in callaza_i_dtValuesAkt2.Rows)
                                                                {
                                                                    if (callaza_l_dr2.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                                    {
                                                                        varRow = callaza_l_dr2.ItemArray[3 + varCol].ToString();
                                                                        switch (callaza_l_dr2.ItemArray[3].ToString())
                                                                        {
                                                                            case "+":
                                                                                callaza_l_dblValueNew = callaza_l_dblValueNew + CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + varCol, System.Convert.ToInt16(varRow)));
                                                                                break;
                                                                            case "-":
                                                                                callaza_l_dblValueNew = callaza_l_dblValueNew - CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + varCol, System.Convert.ToInt16(varRow)));
                                                                                break;
                                                                        }
                                                                    }
                                                                }
                                                                break;
                                                        }
                                                        // The target row number is used directly as the
                                                        // asset grid position, since asset numbering starts
                                                        // at grid row 1.
                                                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sNameOfColSAE + callaza_l_sTyp, Convert.ToInt16(sCisla), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                                        // The sum is cleared so that the net re-sum below
                                                        // starts from zero.
                                                        callaza_l_dblValueNew = 0;

                                                        // After column 1 or 2 changes, the net column of the
                                                        // same target is also re-summed: 3 for the company
                                                        // currency and 7 otherwise.
                                                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                        {
                                                            sCol = "3";
                                                        }
                                                        else
                                                        {
                                                            sCol = "7";
                                                        }
                                                        // The net re-sum uses the ItemINAkt1 source rows for
                                                        // both kinds 1 and 2. For example, a target with
                                                        // +row 3 and -row 4, whose net values are 750 and
                                                        // 200, gets 550.
                                                        foreach (DataRow callaza_l_drAkt in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (callaza_l_drAkt["ItemOUT"].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                            {
                                                                varRow = callaza_l_drAkt["ItemINAkt1"].ToString();
                                                                switch (callaza_l_drAkt.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew + CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + sCol, System.Convert.ToInt16(varRow)));
                                                                        break;
                                                                    case "-":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew - CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + sCol, System.Convert.ToInt16(varRow)));
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        // The net total is written into the same target row
                                                        // as the kind 1 or 2 total above.
                                                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sNameOfColSAE + sCol, Convert.ToInt16(sCisla), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                                    }
                                                    // A source row listed in column 6 feeds a
                                                    // liabilities-side total, which is written to column
                                                    // 5 or 9 depending on the currency mode.
                                                    if (callaza_l_dr.ItemArray[6].ToString() != "" && callaza_l_iRowZoStringu.ToString() == callaza_l_dr.ItemArray[6].ToString() &&
                                                        callaza_l_dr.ItemArray[2].ToString() != sCisla5)
                                                    {
                                                        // The liability-side target is remembered
                                                        // separately, so it is recomputed once per run of
                                                        // adjacent formula rows.
                                                        sCisla5 = callaza_l_dr.ItemArray[2].ToString();
                                                        // The liabilities target column follows the currency
                                                        // mode, not the edited kind, so both kind 1 and kind
                                                        // 2 edits write to column 5 or 9.
                                                        if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                        {
                                                            varColName = "5";
                                                        }
                                                        else
                                                        {
                                                            varColName = "9";
                                                        }

                                                        sCisla = callaza_l_dr.ItemArray[2].ToString();
                                                        callaza_l_alNextRows.Add(sCisla);
                                                        callaza_l_dblValueNew = 0;
                                                        // Every Pas5 row of the same target is summed,
                                                        // whichever grid its source lies in.
                                                        foreach (DataRow callaza_l_dr2 in callaza_i_dtValuesPas5.Rows)
                                                        {
                                                            // Each contribution starts at zero, so a source row
                                                            // whose sign is neither "+" nor "-" adds nothing.
                                                            double callaza_l_dblSum = 0;
                                                            if (callaza_l_dr2.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                            {
                                                                varRow2 = callaza_l_dr2.ItemArray[6].ToString();
                                                                // A source row number below the first liability row
                                                                // number belongs to the asset grid and is read from
                                                                // its net column; any other number is mapped into
                                                                // the liabilities grid.
                                                                if (System.Convert.ToInt16(callaza_l_dr2.ItemArray[6].ToString()) < iFirstNumberRowSPC)
                                                                {
                                                                    if (callaza_i_clsFDPUZPOD.CALLAZA_p_FiremnaMena)
                                                                    {
                                                                        // An asset source is read from the net column of the
                                                                        // active currency, because the liabilities side
                                                                        // totals net values.
                                                                        callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "3", int.Parse(varRow2)));
                                                                    }
                                                                    else
                                                                    {
                                                                        callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "7", int.Parse(varRow2)));
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // For example, with the first liability number 80,
                                                                    // source row 85 is read from liabilities grid row 85
                                                                    // - 80 + 1 = 6.
                                                                    callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sNameOfColSPE + varColName, int.Parse(varRow2) - iFirstNumberRowSPC + 1));
                                                                }

                                                                // Only "+" and "-" change the total, and any other
                                                                // sign text is ignored.
                                                                switch (callaza_l_dr2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew + callaza_l_dblSum;
                                                                        break;
                                                                    case "-":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew - callaza_l_dblSum;
                                                                        break;
                                                                }
                                                            }
                                                        }

                                                        // The target is converted from the shared numbering
                                                        // back to a liabilities grid position.
                                                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sNameOfColSPE + varColName, Convert.ToInt16(sCisla) - iFirstNumberRowSPC + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                                        // The sum is cleared before the next formula row of
                                                        // the same scan.
                                                        callaza_l_dblValueNew = 0;
                                                    }
                                                }
                                                break;
                                            // Net-value columns: 3 and 4 are company currency, and
                                            // 7 and 8 are system currency. The asset totals use
                                            // the ItemINAkt1 row numbers for all four.
                                            case "3":
                                            case "7":
                                            case "4":
                                            case "8":
                                                // For all four net kinds, dependants are found
                                                // through column 4, ItemINAkt1, and the sum reads
                                                // the edited column itself. For example, editing
                                                // ColSAE4 on row 7 recomputes every target whose
                                                // formula lists row 7 in that column from ColSAE4 of
                                                // its source rows.
                                                foreach (DataRow callaza_l_dr in callaza_i_dtValuesPSU.Rows)
                                                {
                                                    if (callaza_l_dr.ItemArray[4].ToString() != "" && callaza_l_iRowZoStringu.ToString() == callaza_l_dr.ItemArray[4].ToString() &&
                                                        callaza_l_dr.ItemArray[2].ToString() != varItemOUT)
                                                    {
                                                        varItemOUT = callaza_l_dr.ItemArray[2].ToString();
                                                        sCisla = callaza_l_dr.ItemArray[2].ToString();
                                                        callaza_l_alNextRows.Add(sCisla);
                                                        callaza_l_dblValueNew = 0;
                                                        foreach (DataRow callaza_l_dr2 in callaza_i_dtValuesAkt1.Rows)
                                                        {
                                                            if (callaza_l_dr2.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                            {
                                                                varRow = callaza_l_dr2.ItemArray[4].ToString();
                                                                switch (callaza_l_dr2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew + CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + callaza_l_sTyp, System.Convert.ToInt16(varRow)));
                                                                        break;
                                                                    case "-":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew - CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + callaza_l_sTyp, System.Convert.ToInt16(varRow)));
                                                                        break;
                                                                }
                                                            }
                                                        }
                                                        // The target is written into the same net column
                                                        // that was edited, at its asset grid row.
                                                        callaza_i_clsMatrixMSUVA.CALLAZA_m_SetCellValue(sNameOfColSAE + callaza_l_sTyp, Convert.ToInt16(sCisla), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                                        callaza_l_dblValueNew = 0;
                                                    }
                                                    if (callaza_l_dr.ItemArray[6].ToString() != "" && callaza_l_iRowZoStringu.ToString() == callaza_l_dr.ItemArray[6].ToString() &&
                                                        callaza_l_dr.ItemArray[2].ToString() != sCisla5)
                                                    {
                                                        sCisla5 = callaza_l_dr.ItemArray[2].ToString();
                                                        // The asset net columns map to liability columns in
                                                        // this way: 3 to 5, 7 to 9, 4 to 6, 8 to A. This
                                                        // keeps the currency and period pairing on both
                                                        // sides.
                                                        switch (callaza_l_sTyp)
                                                        {
                                                            // The mapped liabilities column is needed both to
                                                            // read liability sources and to write the target.
                                                            case "3":
                                                                varColName = "5";
                                                                break;
                                                            case "7":
                                                                varColName = "9";
                                                                break;
                                                            case "4":
                                                                varColName = "6";
                                                                break;
                                                            case "8":
                                                                varColName = "A";
                                                                break;
                                                        }

                                                        sCisla = callaza_l_dr.ItemArray[2].ToString();
                                                        callaza_l_alNextRows.Add(sCisla);
                                                        callaza_l_dblValueNew = 0;
                                                        // Unlike the kind 1 and 2 branch, asset sources here
                                                        // are read from the edited net column itself, not
                                                        // from column 3 or 7 by currency.
                                                        foreach (DataRow callaza_l_dr2 in callaza_i_dtValuesPas5.Rows)
                                                        {
                                                            double callaza_l_dblSum = 0;
                                                            if (callaza_l_dr2.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                            {
                                                                varRow2 = callaza_l_dr2.ItemArray[6].ToString();
                                                                if (System.Convert.ToInt16(callaza_l_dr2.ItemArray[6].ToString()) < iFirstNumberRowSPC)
                                                                {
                                                                    // The asset source value comes from the same column
                                                                    // kind that was edited.
                                                                    callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + callaza_l_sTyp, int.Parse(varRow2)));
                                                                }
                                                                else
                                                                {
                                                                    // Liability sources are read from the mapped column
                                                                    // at the shifted grid row.
                                                                    callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sNameOfColSPE + varColName, int.Parse(varRow2) - iFirstNumberRowSPC + 1));
                                                                }
                                                                
                                                                switch (callaza_l_dr2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew + callaza_l_dblSum;
                                                                        break;
                                                                    case "-":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew - callaza_l_dblSum;
                                                                        break;
                                                                }
                                                            }
                                                        }

                                                        // The target row is shifted back from the shared
                                                        // numbering into the liabilities grid.
                                                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sNameOfColSPE + varColName, Convert.ToInt16(sCisla) - iFirstNumberRowSPC + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                                        callaza_l_dblValueNew = 0;
                                                    }
                                                }
                                                break;
                                            // An edit in a liabilities column only spreads through
                                            // the Pas5 formulas, within the liabilities grid or
                                            // from asset rows.
                                            case "5":
                                            case "6":
                                            case "9":
                                            case "A":
                                                // Here dependants are searched in the Pas5 view, not
                                                // in the whole table, and that view is scanned a
                                                // second time to sum each target.
                                                foreach (DataRow callaza_l_dr in callaza_i_dtValuesPas5.Rows)
                                                {
                                                    if (callaza_l_dr.ItemArray[6].ToString() != "" && callaza_l_iRowZoStringu.ToString() == callaza_l_dr.ItemArray[6].ToString() &&
                                                        callaza_l_dr.ItemArray[2].ToString() != sCisla5)
                                                    {
                                                        // Both guards are set to the same target because
                                                        // this branch has only one kind of target.
                                                        sCisla5 = callaza_l_dr.ItemArray[2].ToString();
                                                        sCisla = callaza_l_dr.ItemArray[2].ToString();
                                                        callaza_l_alNextRows.Add(sCisla);
                                                        callaza_l_dblValueNew = 0;

                                                        foreach (DataRow callaza_l_dr2 in callaza_i_dtValuesPas5.Rows)
                                                        {
                                                            double callaza_l_dblSum = 0;
                                                            if (callaza_l_dr2.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                            {
                                                                varRow2 = callaza_l_dr2.ItemArray[6].ToString();
                                                                if (System.Convert.ToInt16(callaza_l_dr2.ItemArray[6].ToString()) < iFirstNumberRowSPC)
                                                                {
                                                                    // An asset source for liability column 5, 6, 9 or A
                                                                    // is read from the matching asset net column 3, 4, 7
                                                                    // or 8.
                                                                    switch (callaza_l_sTyp)
                                                                    {
                                                                        // Each liability kind reads the asset net column of
                                                                        // the same currency and period, for example "9"
                                                                        // reads asset column 7.
                                                                        case "5":
                                                                            callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "3", int.Parse(varRow2)));
                                                                            break;
                                                                        case "6":
                                                                            callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "4", int.Parse(varRow2)));
                                                                            break;
                                                                        case "9":
                                                                            callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "7", int.Parse(varRow2)));
                                                                            break;
                                                                        case "A":
                                                                            callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVA.CALLAZA_m_GetCellValueConverted(sNameOfColSAE + "8", int.Parse(varRow2)));
                                                                            break;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    // A liability source is read from the same column
                                                                    // that was edited, at its shifted grid row.
                                                                    callaza_l_dblSum = CALLAZA_m_ParseDouble(callaza_i_clsMatrixMSUVP.CALLAZA_m_GetCellValueConverted(sNameOfColSPE + callaza_l_sTyp, int.Parse(varRow2) - iFirstNumberRowSPC + 1));
                                                                }

                                                                switch (callaza_l_dr2.ItemArray[3].ToString())
                                                                {
                                                                    case "+":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew + callaza_l_dblSum;
                                                                        break;
                                                                    case "-":
                                                                        callaza_l_dblValueNew = callaza_l_dblValueNew - callaza_l_dblSum;
                                                                        break;
                                                                }
                                                            }
                                                        }

                                                        // The total is written back into the edited column
                                                        // of the liabilities grid.
                                                        callaza_i_clsMatrixMSUVP.CALLAZA_m_SetCellValue(sNameOfColSPE + callaza_l_sTyp, Convert.ToInt16(sCisla) - iFirstNumberRowSPC + 1, CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                                        callaza_l_dblValueNew = 0;
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    // A clone is taken instead of keeping the reference, because
                                    // callaza_l_alNextRows is cleared at the start of the next
                                    // pass.
                                    callaza_l_alRows.Clear();
                                    // For example, editing row 5 whose total is row 10, itself
                                    // part of total 20, gives passes [5], [10], [20] and then an
                                    // empty list, which ends the loop.
                                    callaza_l_alRows = (ArrayList)callaza_l_alNextRows.Clone();
                                }

                                // The form is unfrozen here on success, and the finally block
                                // unfreezes it if an exception skips this point.
                                CALLAZA_p_SboForm.Freeze(false);
                                // The flag is cleared so that the finally block does not unfreeze
                                // a second time.
                                bVisibleSpin = false;
                                CALLAZA_p_SboForm.Update();
                                // The status text shown at the start of recalculation is cleared.
                                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                            }
                        }
                        break;
                    case "CALLAZA_MVZS":
                        // When the "VZS" fetch failed, the edit is kept and nothing is
                        // recalculated.
                        if (callaza_i_dtValuesPVZS != null)
                        {
                            if (callaza_i_dtValuesPVZS.Rows.Count > 0)
                            {
                                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                                CALLAZA_p_SboForm.Freeze(true);
                                bVisibleSpin = true;

                                // The profit grid row index is used as the formula number
                                // directly, with no offset.
                                callaza_l_alRows.Add(callaza_a_iRow);
                                while (callaza_l_alRows.Count > 0)
                                {
                                    callaza_l_alNextRows.Clear();
                                    foreach (var callaza_l_iRowZoStringu in callaza_l_alRows)
                                    {
                                        // The target column is the edited kind itself, so every
                                        // value column recalculates only within itself.
                                        varColName = callaza_l_sTyp;
                                        // Only one guard is needed here, because this grid has no
                                        // second target side.
                                        varItemOUT = "";
                                        foreach (DataRow callaza_l_dr in callaza_i_dtValuesPVZS.Rows)
                                        {
                                            // The profit and loss grid finds the dependants in
                                            // column 4 of the whole list, sums the sources of its
                                            // view of rows with a source row, and writes back into
                                            // the same value column that was edited.
                                            if (callaza_l_iRowZoStringu.ToString() == callaza_l_dr.ItemArray[4].ToString() && callaza_l_dr.ItemArray[2].ToString() != varItemOUT)
                                            {
                                                varItemOUT = callaza_l_dr.ItemArray[2].ToString();
                                                sCisla = callaza_l_dr.ItemArray[2].ToString();
                                                callaza_l_alNextRows.Add(callaza_l_dr.ItemArray[2].ToString());
                                                callaza_l_dblValueNew = 0;
                                                // For example, a target with +row 2 and -row 3
                                                // holding 500 and 120 in the edited column gets 380.
                                                foreach (DataRow callaza_l_dr2 in callaza_i_dtValuesVZS.Rows)
                                                {
                                                    if (callaza_l_dr2.ItemArray[2].ToString() == callaza_l_dr.ItemArray[2].ToString())
                                                    {
                                                        varRow = callaza_l_dr2.ItemArray[4].ToString();
                                                        switch (callaza_l_dr2.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                callaza_l_dblValueNew = callaza_l_dblValueNew + CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(sNameOfColZSE + varColName, System.Convert.ToInt16(varRow)));
                                                                break;
                                                            case "-":
                                                                callaza_l_dblValueNew = callaza_l_dblValueNew - CALLAZA_m_ParseDouble(callaza_i_clsMatrixMVZS.CALLAZA_m_GetCellValueConverted(sNameOfColZSE + varColName, System.Convert.ToInt16(varRow)));
                                                                break;
                                                        }
                                                    }
                                                }
                                                // The target row number is also its grid row in
                                                // CALLAZA_MVZS.
                                                callaza_i_clsMatrixMVZS.CALLAZA_m_SetCellValue(sNameOfColZSE + varColName, Convert.ToInt16(sCisla), CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSqlToSap(callaza_l_dblValueNew.ToString()));
                                                callaza_l_dblValueNew = 0;
                                            }
                                        }
                                    }
                                    callaza_l_alRows.Clear();
                                    callaza_l_alRows = (ArrayList)callaza_l_alNextRows.Clone();
                                }

                                // This unfreezes on success and clears the flag, as the balance
                                // branch does.
                                CALLAZA_p_SboForm.Freeze(false);
                                bVisibleSpin = false;
                                CALLAZA_p_SboForm.Update();
                                CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                            }
                        }
                        break;
                }
            }
            catch (Exception callaza_l_exc)
            {
                // The exception is rethrown with the method prefix after the finally block has
                // released any freeze.
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + callaza_l_exc.Message);
            }
            finally
            {
                // Freeze calls must be balanced, or the form stays frozen after an exception
                // raised during recalculation.
                if (bVisibleSpin)
                {
                    // This releases a freeze left by an exception thrown between freezing and the
                    // normal unfreeze.
                    CALLAZA_p_SboForm.Freeze(false);
                }
            }
        }

        private void CALLAZA_m_SaveToXML()
        {
            try
            {
                // The header texts are built on the UI thread before the export thread starts.
                CALLAZA_m_NastavenieHodnot(true);

                // The export thread is STA, as the load thread is, and it is started without being
                // joined.
                Thread callaza_l_thread = new Thread(CALLAZA_m_ThreadSaveToXML);
                callaza_l_thread.SetApartmentState(ApartmentState.STA);
                callaza_l_thread.Start();
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + e.Message);
            }
        }

        /// <summary>
        /// This runs on the worker thread and exports the form as XML for the report named in
        /// CALLAZA_ESAB, marking the form busy meanwhile so it cannot be closed.
        /// </summary>
        private void CALLAZA_m_ThreadSaveToXML()
        {
            try
            {
                // The busy flag is set only inside the thread, and the finally block clears it
                // even if the export fails.
                callaza_i_bThread = true;

                // Unlike printing, this uses the save type, the xml1 output and the encoding
                // field, and passes true and false where printing passes true for the first flag.
                new CALLAZA_Vykazy(CALLAZA_p_Bussiness) { CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save, CALLAZA_p_Encoding = callaza_i_sTypVystupu }.CALLAZA_m_GenerujVykazZMatrixu4(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, false, false, "");
            }
            catch (Exception e)
            {
                // The error is shown rather than rethrown, for the same reason as in the load
                // thread.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
            finally
            {
                // No freeze is released here, because the export path does not freeze the form.
                callaza_i_bThread = false;
            }
        }

        /// <summary>
        /// true joins the header fields into the text exported to XML; false splits that text back
        /// into them. In the split direction, years must have 4 characters, giving for example
        /// "2023" to "23", and dates must have 10, as in "31.12.2023", giving day "31", month "12"
        /// and year "23".
        /// </summary>
        private void CALLAZA_m_NastavenieHodnot(bool callaza_a_bSetEditTexty)
        {
            try
            {
                // In the join direction each edit text is the label caption followed by the combo
                // value. For example, if the caption is "20" and the combo holds "23", CALLAZA_ER
                // becomes "2023".
                if (callaza_a_bSetEditTexty)
                {
                    CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LROO"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LROD"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LRPO"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_CRPO"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LRPD"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_CRPD"].CALLAZA_p_Value;
                    // Dates are joined as day, dot, month, dot, label caption and year. For
                    // example, "31", "12", caption "20" and "23" give "31.12.2023".
                    CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
                    CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_CMS"].CALLAZA_p_Value + "." + CALLAZA_p_Items["CALLAZA_LRS"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_CRS"].CALLAZA_p_Value;
                }
                else
                {
                    // This holds the whole date text while its parts are cut out.
                    string callaza_l_sDate = "";

                    // A year text of any other length leaves its combo unchanged. For example,
                    // "23" alone is not split.
                    if (CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value.Length == 4)
                    {
                        CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value.Substring(2, 2);
                    }

                    if (CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value.Length == 4)
                    {
                        CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    
                    if (CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value.Length == 4)
                    {
                        CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value.Substring(2, 2);
                    }

                    if (CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value.Length == 4)
                    {
                        CALLAZA_p_Items["CALLAZA_CRPO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERPO"].CALLAZA_p_Value.Substring(2, 2);
                    }
                    
                    if (CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value.Length == 4)
                    {
                        CALLAZA_p_Items["CALLAZA_CRPD"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERPD"].CALLAZA_p_Value.Substring(2, 2);
                    }

                    // Only ten-character dates are split, at positions 0, 3 and 8. The separators
                    // at positions 2 and 5 are not checked.
                    if (CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sDate = CALLAZA_p_Items["CALLAZA_EDATZ"].CALLAZA_p_Value;
                        CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value = callaza_l_sDate.Substring(0, 2);
                        CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value = callaza_l_sDate.Substring(3, 2);
                        CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value = callaza_l_sDate.Substring(8, 2);
                    }

                    if (CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value.Length == 10)
                    {
                        callaza_l_sDate = CALLAZA_p_Items["CALLAZA_EDATS"].CALLAZA_p_Value;
                        CALLAZA_p_Items["CALLAZA_CDS"].CALLAZA_p_Value = callaza_l_sDate.Substring(0, 2);
                        CALLAZA_p_Items["CALLAZA_CMS"].CALLAZA_p_Value = callaza_l_sDate.Substring(3, 2);
                        CALLAZA_p_Items["CALLAZA_CRS"].CALLAZA_p_Value = callaza_l_sDate.Substring(8, 2);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are shown and not rethrown. A failure partway leaves the fields already
                // set with their new values.
                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_NastavenieHodnot :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
            }
        }
        #endregion
    }
}
