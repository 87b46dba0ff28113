/*
 * Runs a summary VAT report screen whose period, template, form number, time stamp, currency and
 * result rows all come from a parent CALLAZA_FDPSVDPH form during load. The SQL command text read
 * from the XML source has its placeholders filled step by step, first in the constructor and then
 * in the load. Buttons recompute helper fields and print an FDF report from the matrix, print
 * document lists, export XML on a background thread, or check the matrix's VAT IDs against a VAT
 * service on another background thread. Two flags link those threads to the close handler: a
 * running export blocks closing, while closing during a check clears its flag so the check stops
 * early.
 */
using System;
using System.IO;
using System.Data;
using System.Collections;
using System.Diagnostics;
using System.Threading;

using SAPbobsCOM;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.AddOn;

using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;


namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Summary VAT report screen opened from the CALLAZA_FDPSVDPH form; it takes the period,
	/// template and result tables from that parent.
	/// </summary>
	public  class CALLAZA_FDSVDPHCZ13 : CALLAZA_Form
	{

		#region Private Variables

		/// <summary>
		/// Add-on passed to the constructor; the business layer, directories and the add-on-wide
		/// list of valid VAT IDs are all reached through it.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Template name read back from item CALLAZA_ESAB during load; it fills the callaza_Sablona
		/// placeholder and is passed to both document-list printers.
		/// </summary>
		private string callaza_i_sTemplateDPHNazovProc;
		/// <summary>
		/// Template and output folders, copied from the add-on in CALLAZA_m_LoadForm and handed to
		/// the FDF and XML generators.
		/// </summary>
		private string callaza_i_TemplateSVDPHDir = "";
		private string callaza_i_OutputFdfDir = "";

		/// <summary>
		/// Period bounds copied from the parent at load and passed to the document-list printers.
		/// </summary>
		private string callaza_i_sDatumOd = "";
		private string callaza_i_sDatumDo = "";

		/// <summary>
		/// VAT ID exposed to the CALLAZA_FZDSVDPH form opened from here: a double-click sets it to
		/// Col1 plus Col2 of the chosen row, and the CALLAZA_BD button clears it first.
		/// </summary>
		private string callaza_i_sICDPH = "";

		/// <summary>
		/// Shared message buffer: it holds prompt texts and also receives the error text from each
		/// VAT service call.
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;

		/// <summary>
		/// Encoding name assigned to the XML generator.
		/// </summary>
		private string callaza_i_sTypVystupu = "UTF8";

		/// <summary>
		/// True while the XML export thread runs; the close handler refuses to close the form while
		/// it is set.
		/// </summary>
		private bool callaza_i_bThread = false;
		private string callaza_i_sCasovaZnacka = "";
		private string callaza_i_sMenaSablony = "";

		private int callaza_i_iFormNumber;
		/// <summary>
		/// Row limit of the report; the two matrix halves, rows 1 to 20 and 21 to 40, are summed
		/// separately.
		/// </summary>
		private int callaza_i_iRowsCount = 40;

		/// <summary>
		/// SQL command text whose placeholders are replaced in stages: the namespace prefix in the
		/// constructor, then time stamp, form number, procedure name and template during load;
		/// callaza_Akcia is filled only on a copy at close.
		/// </summary>
		private string callaza_i_sSelectExecSVDPH = "";
		/// <summary>
		/// Query for the constants table used by the XML export.
		/// </summary>
		private string callaza_i_sSelectKonstanty = "";

		/// <summary>
		/// True while the VAT ID check runs; the worker loop reads it to stop early, and both the
		/// close handler and the worker's finally block clear it.
		/// </summary>
		private bool callaza_i_bThreadOverenieICDPH = false;

		private CALLAZA_ProgressBar callaza_i_clsProgressBar;

		/// <summary>
		/// Status text box, bound only in CALLAZA_m_InitItems, so that method must run before
		/// CALLAZA_m_ProgressMessage writes to it.
		/// </summary>
		private EditText callaza_i_sboEPS;

		/// <summary>
		/// Parent form; it stays null when the form is opened from a parent of any other type.
		/// </summary>
		private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;

		#endregion

		#region Public Events

		/// <summary>
		/// Raised once for each checked VAT ID; CALLAZA_m_OnOverenieICDPH is subscribed only while
		/// the check runs.
		/// </summary>
		public event callaza_InsertingEventHandler callaza_Inserting;

		#endregion

		#region Constructor

		/// <summary>
		/// The parent is resolved and the queries are read in the constructor, before the load
		/// event, so CALLAZA_m_LoadForm can rely on the namespace placeholder already being
		/// replaced.
		/// </summary>
		public CALLAZA_FDSVDPHCZ13(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormSelects();
		}

		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null)
			{
				string typeName = CALLAZA_p_ParentObject.GetType().FullName;

				// The parent is recognised by its full type name; any other parent leaves
				// callaza_i_clsFDPSVDPH null.
				if (typeName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
				{
					callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
				}
			}
		}

		private void CALLAZA_m_SettingFormSelects()
		{
			// Query 1 is the report command and query 2 is the constants query, both taken from
			// the form's SQL source file.
			callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
		}

		#endregion

		#region Private Properties



		#endregion

		#region Public Properties

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return callaza_i_clsAddOn;
			}
		}

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
		{
			get
			{
				return callaza_i_clsFDPSVDPH;
			}
		}

		public string CALLAZA_p_DatumOd
		{
			get
			{
				return callaza_i_sDatumOd;
			}
		}

		public string CALLAZA_p_DatumDo
		{
			get
			{
				return callaza_i_sDatumDo;
			}
		}

		public string CALLAZA_p_Mesiac
		{
			get
			{
				// Month, quarter and year come from the converted values of the form items, not
				// from stored fields.
				return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted;
			}
		}

		public string CALLAZA_p_Kvartal
		{
			get
			{
				return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
			}
		}

		public string CALLAZA_p_Rok
		{
			get
			{
				return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
			}
		}

		public string CALLAZA_p_ICDPH
		{
			get
			{
				return callaza_i_sICDPH;
			}
		}

		public string CALLAZA_p_NazovFirmy
		{
			get
			{
				return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
			}
		}

		public string CALLAZA_p_Adresa
		{
			get
			{
				// Joins street, two house numbers, postal code and town, so the values A, 1, 2,
				// 999 and B give "A 1/2, 999 B".
				return (CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value + "/") + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
			}
		}

		public string CALLAZA_p_CasovaZnacka
		{
			get
			{
				return callaza_i_sCasovaZnacka;
			}
		}

		public int CALLAZA_p_FormNumber
		{
			get
			{
				return callaza_i_iFormNumber;
			}
		}

		public string CALLAZA_p_MenaSablony
		{
			get
			{
				return callaza_i_sMenaSablony;
			}
		}

		private string CALLAZA_p_TypVystupu
		{
			get
			{
				// Gives "E" unless option item CALLAZA_OZDTV1 holds "1", in which case it gives an
				// empty string; the value is passed to both document-list printers.
				if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value != "1")
				{
					return "E";
				}
				else
				{
					return "";
				}
			}
		}

		#endregion

		#region Loading

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form's own load runs before the base load handler.
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}

		#endregion

		#region Events

		#region Before Action TRUE

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Closing is refused during an XML export; during a VAT ID check the flag is cleared
			// instead, so the worker stops at its next check and does not touch the form in its
			// finally block.
			BubbleEvent = true;

			try
			{
				if (callaza_i_bThread)
				{
					BubbleEvent = false;
				}
				else if (callaza_i_bThreadOverenieICDPH)
				{
					callaza_i_bThreadOverenieICDPH = false;
				}
			}
			catch (Exception)
			{

			}

			if (BubbleEvent)
			{
				// The base handler runs only when closing is allowed.
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			string selectsvdph = callaza_i_sSelectExecSVDPH;
			// Replace works on a local copy, so the field keeps the callaza_Akcia placeholder, and
			// the command runs with action code 3 when the form closes.
			DataTable dt = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(selectsvdph.Replace("callaza_Akcia", "3"));

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// The two tab buttons switch the form between pane levels 1 and 2.
				switch (pVal.ItemUID)
				{
					case "CALLAZA_FDPH1":
						CALLAZA_p_SboForm.PaneLevel = 1;
						break;

					case "CALLAZA_FDPH2":
						CALLAZA_p_SboForm.PaneLevel = 2;
						break;
				}
			}
			catch (Exception callaza_ex)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message);
			}
			finally
			{
				// The base handler runs in finally, so BubbleEvent is assigned even when switching
				// panes throws.
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		#endregion
		#region Before Action FALSE

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BNH":
					// The four helper fields are recomputed from the current items and matrix
					// right before printing, so the report never uses stale values.
					CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
					CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
					CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
					CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");

					CALLAZA_m_PrintSVDPH();
					break;

				case "CALLAZA_BD":
					// The VAT ID is cleared so the child form opens with no partner selected.
					callaza_i_sICDPH = "";

					CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
					break;

				case "CALLAZA_BZD":
					CALLAZA_m_PrintZoznamDokladov();
					break;

				case "CALLAZA_BXML":
					CALLAZA_m_SaveToXML();
					break;

				case "CALLAZA_BZPD":
					CALLAZA_m_PrintZoznamPrepocDokladov();
					break;

				case "CALLAZA_BOIC":
					CALLAZA_m_OverenieICDPH();
					break;
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Only rows above 0 react; the VAT ID is built the same way the check thread builds
			// it, as Col1 followed by Col2.
			if ((pVal.ItemUID == "CALLAZA_MS2") && (pVal.Row > 0))
			{
				CALLAZA_Matrix matrixHistory = CALLAZA_p_Matrixes["CALLAZA_MS2"];

				callaza_i_sICDPH = matrixHistory.CALLAZA_m_GetCellValue("Col1", pVal.Row) + matrixHistory.CALLAZA_m_GetCellValue("Col2", pVal.Row);
				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
			}
			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion

		#endregion

		#region General Methods

		private void CALLAZA_m_LoadForm()
		{
			try
			{
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

				// Form number, time stamp and template currency are taken from the parent first,
				// because the placeholders below need them.
				callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
				callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

				callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

				// A template in the local currency uses procedure SVDPH_1 and shows the
				// recalculated-documents button; any other currency uses SVDPHCM_1 and hides and
				// disables that button.
				if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
					CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
					CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
				}
				else
				{
					callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
					CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
					CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
				}

				callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (CALLAZA_p_ParentFormFDPSVDPH != null)
				{
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
					// The template name shown in CALLAZA_ESAB is copied from the parent and then
					// read back for the procedure name and the placeholder.
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
					callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

					// Only the first result row is used: each column whose name matches an item
					// UID on this form fills that item, and columns with no matching item are
					// ignored.
					if ((CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null) && (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0))
					{
						DataRow row = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

						foreach (DataColumn col in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
						{
							if (CALLAZA_p_Items.CALLAZA_m_Contains(col.ColumnName))
							{
								CALLAZA_p_Items[col.ColumnName].CALLAZA_p_ValueConverted = row[col.ColumnName].ToString();
							}
						}

						CALLAZA_Matrix matrix = CALLAZA_p_Matrixes["CALLAZA_MS2"];
						// The form stays frozen while the matrix is cleared and refilled from the
						// parent's second result table, so it is redrawn only once.
						CALLAZA_p_SboForm.Freeze(true);
						matrix.CALLAZA_m_Clear();
						matrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
						matrix.CALLAZA_m_SelectionModeAuto();
						matrix.CALLAZA_m_Update();
						CALLAZA_p_SboForm.Freeze(false);
					}

					// When the parent reports no recalculation, the recalculated-documents button
					// is disabled, even for a local-currency template.
					if (!CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM)
					{
						CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
					}
				}
			}
			catch (Exception callaza_ex)
			{
				// Errors are rethrown with the form and method name prefixed to the message.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_ex.Message);
			}
		}

		private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
		{
			string datum = "";
			decimal sucet = 0;

			try
			{
				switch (callaza_a_sNastavit)
				{
					case "CALLAZA_EIC2":
						// Concatenates the caption of label CALLAZA_LIC with the CALLAZA_EIC
						// value, so a caption AB and a value 123 give AB123.
						CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_LIC"].CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
						break;

					case "CALLAZA_EDP2":
						datum = CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_ValueConverted;
						// Reorders a yyyyMMdd value into ddMMyyyy by taking characters 6-7, then
						// 4-5, then 0-3; a value shorter than 8 characters throws, and that error
						// is wrapped below.
						CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_Value = datum.Substring(6, 2) + datum.Substring(4, 2) + datum.Substring(0, 4);
						break;

					case "CALLAZA_EKSM21":
						// Sums Col3 over matrix rows 1 to 20 and stops early if the matrix is
						// shorter; with 25 rows, EKSM21 covers rows 1 to 20 and EKSM22 covers rows
						// 21 to 25, and an empty matrix gives 0.
						for (int row = 1; row <= callaza_i_iRowsCount / 2; row++)
						{
							if (row > CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount())
							{
								break;
							}

							// Each cell is converted from SAP number format to SQL format before
							// parsing, so the locale's decimal separator does not affect the sum.
							sucet += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetCellValue("Col3", row)));
						}

						CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = sucet.ToString();
						break;

					case "CALLAZA_EKSM22":
						for (int row = 1 + callaza_i_iRowsCount / 2; row <= callaza_i_iRowsCount; row++)
						{
							if (row > CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount())
							{
								break;
							}

							sucet += CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_GetCellValue("Col3", row)));
						}

						CALLAZA_p_Items[callaza_a_sNastavit].CALLAZA_p_ValueConverted = sucet.ToString();
						break;

					default:
						break;
				}
			}
			catch (Exception callaza_ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_ex.Message);
			}

		}

		private void CALLAZA_m_PrintSVDPH()
		{
			CALLAZA_Vykazy vykazy;

			try
			{
				// The form holds at most callaza_i_iRowsCount partners (40), so a longer list is
				// refused with a message instead of being printed.
				if (CALLAZA_p_Matrixes["CALLAZA_MS2"].CALLAZA_m_RowsCount() > callaza_i_iRowsCount)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").Replace("%par1%", callaza_i_iRowsCount.ToString()),
									1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);

					return;
				}

				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
				vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				// Generates the FDF report from this form's items and matrix, using the template
				// named in CALLAZA_ESAB, the template and output folders, and the 40-row limit.
				vykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, callaza_i_iRowsCount);
			}
			catch (Exception callaza_ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + callaza_ex.Message);
			}
			finally
			{
				// The status bar is cleared in finally, so this also happens on the early return
				// for an oversized matrix.
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}



		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				// The export runs on a new STA thread and this method returns at once; errors
				// inside the thread are reported by the thread itself, not raised here.
				Thread thread = new Thread(CALLAZA_m_ThreadSaveToXML);
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
			}
			catch (Exception callaza_ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_ex.Message);
			}
		}

		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				DataSet callaza_OutputDataSet;
				CALLAZA_Vykazy vykazy;
				DataTable dtKonstanty;

				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"),
									BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
				// The flag is set only after the status text is shown; from here on, closing the
				// form is refused.
				callaza_i_bThread = true;

				dtKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);

				callaza_OutputDataSet = new DataSet();
				// The schema path is the schema folder plus namespace prefix plus template name
				// plus schema extension; the generator fills the empty DataSet built from it.
				callaza_OutputDataSet.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

				vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				vykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

				vykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, callaza_OutputDataSet, dtKonstanty, false, "");
			}
			catch (Exception callaza_ex)
			{
				// Errors are shown in a message box, because an exception on this worker thread
				// would have no caller to catch it.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_ex.Message,
									1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				// Resetting the flag in finally allows the form to close again, whether the export
				// succeeded or failed.
				callaza_i_bThread = false;
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_PrintZoznamDokladov()
		{
			CALLAZA_TlacSVDPHZoznamDokladov tlacZoznamDokladov;

			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

				tlacZoznamDokladov = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
				// Header data of the printout comes from this form's items and from the values
				// copied from the parent; the template's country is read from the parent directly.
				tlacZoznamDokladov.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				tlacZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				tlacZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				tlacZoznamDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
				tlacZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				tlacZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				tlacZoznamDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
				tlacZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
			}
			catch (Exception callaza_ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_ex.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_PrintZoznamPrepocDokladov()
		{
			CALLAZA_TlacSVDPHZoznamPrepocDokladov tlacZoznamPrepocDokladov;

			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

				// Same setup as the plain document list, but for recalculated documents; the
				// button for it is shown only for local-currency templates.
				tlacZoznamPrepocDokladov = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
				tlacZoznamPrepocDokladov.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				tlacZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				tlacZoznamPrepocDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				tlacZoznamPrepocDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
				tlacZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				tlacZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				tlacZoznamPrepocDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
				tlacZoznamPrepocDokladov.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
			}
			catch (Exception callaza_ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_ex.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_OverenieICDPH()
		{
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

				// Button 1 (yes) starts the check; the progress controls are reset on this thread
				// before the worker starts, so CALLAZA_m_ProgressMessage finds its text box bound.
				if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
				{
					CALLAZA_m_InitItems();
					Thread thread = new Thread(CALLAZA_m_ThreadOverenieICDPH);

					thread.SetApartmentState(ApartmentState.STA);
					thread.Start();
				}
			}
			catch (Exception callaza_ex)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_ex.Message);
			}
		}

		private void CALLAZA_m_ThreadOverenieICDPH()
		{
			// The flag is set before any work, so closing the form from this point on can cancel
			// the check.
			callaza_i_bThreadOverenieICDPH = true;

			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"),
									BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

				// The check and XML buttons stay disabled until the finally block, and they are
				// re-enabled only if the check was not cancelled.
				CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

				long callaza_ProgressMaxValue = 0;
				long callaza_ProgressCurrentValue = 0;

				DataTable dtIC_DPH;

				string matrixName = "CALLAZA_MS2";
				string icDPH = "";

				bool chyba = false;
				bool chybaPlatnost = false;

				ArrayList alIC_DPH = new ArrayList();
				ArrayList chybne = new ArrayList();

				string callaza_OutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
				callaza_OutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_OutputFile, "txt");

				dtIC_DPH = CALLAZA_p_Matrixes[matrixName].CALLAZA_m_GetRecords();

				if (dtIC_DPH != null)
				{
					if (callaza_i_bThreadOverenieICDPH)
					{
						// Collects each distinct, non-empty VAT ID not already in the add-on's
						// valid list, so IDs found valid before, even from another form, are not
						// sent to the service again.
						foreach (DataRow row in dtIC_DPH.Rows)
						{
							icDPH = row["Col1"].ToString() + row["Col2"].ToString();

							if ((icDPH != "") && (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(icDPH)) &&
								!alIC_DPH.Contains(icDPH))
							{
								alIC_DPH.Add(icDPH);
							}
						}
					}

					CALLAZA_VatService vatService;

					string krajina;
					string ic;

					vatService = new CALLAZA_VatService();
					krajina = "";
					ic = "";

					callaza_ProgressMaxValue = alIC_DPH.Count;

					CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));

					callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

					foreach (object ic_dph in alIC_DPH)
					{
						if (!callaza_i_bThreadOverenieICDPH)
						{
							break;
						}

						// IDs of two characters or fewer go straight to the invalid list; longer
						// ones are split after the second character, so AB123 becomes country AB
						// and number 123.
						if (ic_dph.ToString().Length > 2)
						{
							krajina = ic_dph.ToString().Substring(0, 2);
							ic = ic_dph.ToString().Substring(2, ic_dph.ToString().Length - 2);

							if (vatService.m_CheckVatService(krajina, ic, out callaza_i_sErrMsg))
							{
								// Valid IDs are added to the add-on-wide list, which the coloring
								// pass below then reads.
								CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(ic_dph);
							}
							else
							{
								chybne.Add(ic_dph);
							}
						}
						else
						{
							chybne.Add(ic_dph);
						}

						callaza_ProgressCurrentValue = callaza_ProgressCurrentValue + 1;


						CALLAZA_InsertingEventArgs callaza_EventArgs = new CALLAZA_InsertingEventArgs(callaza_ProgressMaxValue, callaza_ProgressCurrentValue);
						// One progress event per ID; with 4 IDs to check, the bar receives 1/4,
						// 2/4, 3/4 and 4/4.
						CALLAZA_m_OnInserting(callaza_EventArgs);
					}

					if (!callaza_i_bThreadOverenieICDPH)
					{
						// A cancelled check returns before coloring; since the flag is already
						// false, the finally block leaves the form alone.
						return;
					}

					CALLAZA_p_SboForm.Freeze(true);
					Matrix matrix = (Matrix)CALLAZA_p_SboForm.Items.Item(matrixName).Specific;

					icDPH = "";

					int colorChyba = 0;

					// Table row i matches matrix row i + 1 because the matrix counts from 1;
					// columns 3 and 4 turn black for a valid ID and red for any other.
					for (int i = 0; i < dtIC_DPH.Rows.Count; i++)
					{
						icDPH = dtIC_DPH.Rows[i]["Col1"].ToString() + dtIC_DPH.Rows[i]["Col2"].ToString();

						if (icDPH != "")
						{
							if (!callaza_i_bThreadOverenieICDPH)
							{
								break;
							}

							if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(icDPH))
							{
								chybaPlatnost = true;
								// The color is packed as R | G << 8 | B << 16, so black gives 0
								// and red gives 255.
								colorChyba = System.Drawing.Color.Black.R | (System.Drawing.Color.Black.G << 8) | (System.Drawing.Color.Black.B << 16);
								matrix.CommonSetting.SetCellFontColor(i + 1, 3, colorChyba);
								matrix.CommonSetting.SetCellFontColor(i + 1, 4, colorChyba);
							}
							else
							{
								chyba = true;
								colorChyba = System.Drawing.Color.Red.R | (System.Drawing.Color.Red.G << 8) | (System.Drawing.Color.Red.B << 16);
								matrix.CommonSetting.SetCellFontColor(i + 1, 3, colorChyba);
								matrix.CommonSetting.SetCellFontColor(i + 1, 4, colorChyba);
							}
						}
					}
				}

				// At least one valid ID and no invalid ones shows message 02; any invalid ID shows
				// message 01 with the file path; no VAT IDs at all shows message 06; a cancelled
				// check shows nothing.
				if (!chyba && chybaPlatnost && callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"),
										1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
				}
				else if (chyba && callaza_i_bThreadOverenieICDPH)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_OutputFile);

					if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
					{
						// On yes, the invalid IDs checked in this run are written to the text file
						// and opened in Notepad; a failure to start Notepad is ignored.
						CALLAZA_m_ZapisDoSuboruChybne(callaza_OutputFile, chybne);

						try
						{
							Process.Start("notepad.exe", "\"" + callaza_OutputFile + "\"");
						}
						catch (Exception)
						{

						}
					}
				}
				else if (callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"),
										1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
				}
			}
			catch (Exception callaza_ex)
			{
				try
				{
					// The error box has its own try, so a failure to show it cannot escape the
					// worker thread.
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_ex.Message,
										1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
				}
				catch (Exception)
				{

				}
			}
			finally
			{
				// Form cleanup runs only when the check was not cancelled, because the close
				// handler clears the flag before the form goes away.
				if (callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboForm.Freeze(false);
					callaza_i_bThreadOverenieICDPH = false;
					CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;
				}

				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

				// Removing a new delegate with the same target and method unsubscribes the handler
				// added above, so later checks do not update the progress bar twice.
				callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
			}
		}

		#endregion

		#region Other

		#region ProgressBar

		/// <summary>
		/// Inicializacie controlov
		/// </summary>
		private void CALLAZA_m_InitItems()
		{
			try
			{
				// Binds the status text box that CALLAZA_m_ProgressMessage writes to, then resets
				// the progress bar and clears item CALLAZA_EPB.
				callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
				callaza_i_sboEPS.String = "";

				callaza_i_clsProgressBar.CALLAZA_m_Restore();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
			}
			catch (Exception callaza_ex)
			{
				throw callaza_ex;
			}
		}


		/// <summary>
		/// Vlastnàcka OnInserting na naplnanie progressBaru pri overovani ic dph
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="callaza_EventArgs"></param>
		private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				// Copies the maximum and current count into the progress bar before redrawing it;
				// this runs on the check thread that raised the event.
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;

				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch (Exception callaza_ex)
			{
				throw callaza_ex;
			}
			finally
			{
				sender = null;
				GC.Collect();
			}
		}

		/// <summary>
		/// Nastavi text do status baru pri overen˝ch ICDPH
		/// </summary>
		/// <param name="callaza_a_sMessage">Text status baru</param>
		private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
		{
			// Throws if CALLAZA_m_InitItems has not bound the text box yet.
			callaza_i_sboEPS.String = callaza_a_sMessage;
		}

		#endregion

		#region CreateFile

		private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
		{
			System.IO.StreamWriter sw = null;

			try
			{
				// The StreamWriter constructor overwrites any existing file and writes one VAT ID
				// per line; the writer is closed in finally even when writing fails.
				sw = new StreamWriter(callaza_a_sOutputFile);

				for (int i = 0; i < callaza_a_alChybne.Count; i++)
				{
					string icDPH = callaza_a_alChybne[i].ToString();

					sw.WriteLine(icDPH);
				}
			}
			catch (Exception callaza_ex)
			{
				throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_ex.Message);
			}
			finally
			{
				if (sw != null)
				{
					sw.Close();
				}
			}
		}

		#endregion

		#endregion

		#region Import

		private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			// The event is raised only when a handler is subscribed, which happens only while the
			// VAT ID check runs.
			if (callaza_Inserting != null)
			{
				callaza_Inserting(this, callaza_EventArgs);
			}
		}

		#endregion

	}
}
