/*
 * Displays a tax result taken from a parent CALLAZA_FDPSVDPH form and turns it into an FDF
 * printout, a document-list print and an XML export. The constructor loads two SQL statements from
 * the form's XML source and fills the add-on placeholder. The load event then fills the timestamp
 * and form-number placeholders, plus the procedure-name placeholder for local-currency templates.
 * It also copies the parent's first result row into matching items and the parent's second table
 * into matrix CALLAZA_MS2. Before printing, four summary items are recomputed. The XML export runs
 * on its own STA thread, and a shared flag blocks closing the form while that thread runs.
 */
using System;

namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_FDSVDPHCZ : CALLAZA.Base.Form.CALLAZA_Form
	{
		public CALLAZA_FDSVDPHCZ(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base (callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sErrMsg = string.Empty;
			callaza_i_TemplateSVDPHDir = "";
			callaza_i_OutputFdfDir = "";
			callaza_i_sDatumOd = "";
			callaza_i_sDatumDo = "";
			callaza_i_sICDPH = "";
			// Passed as the encoding of the generated XML in CALLAZA_m_ThreadSaveToXML.
			callaza_i_sTypVystupu = "UTF8";
			callaza_i_sCasovaZnacka = "";
			callaza_i_sMenaSablony = "";
			// Row capacity of the printout. More matrix rows than this blocks printing, and the
			// matrix totals split at half of it, so with 40 the halves are rows 1–20 and 21–40.
			callaza_i_iRowsCount = 40;
			callaza_i_sSelectExecSVDPH = "";
			callaza_i_sSelectKonstanty = "";
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			// The parent must be resolved before CALLAZA_m_LoadForm, which reads from it. The
			// selects are loaded here so the load step can fill their remaining placeholders.
			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormSelects();
		}

		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
			{
				callaza_i_clsFDPSVDPH = (CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
			}
		}

		private void CALLAZA_m_SettingFormSelects()
		{
			// Statement 1 is filled and run by the load step and the close handler, and only it
			// gets the prefix-plus-add-on-code substitution. Statement 2 is run unchanged by the
			// XML export.
			callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
		}

		public new CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get{ return callaza_i_clsAddOn;}
		}

		public new CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get{ return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;}
		}

		public CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
		{
			get{ return callaza_i_clsFDPSVDPH;}
		}

		public string CALLAZA_p_DatumOd
		{
			get{ return callaza_i_sDatumOd;}
		}
		public string CALLAZA_p_DatumDo
		{
			get{ return callaza_i_sDatumDo;}
		}
		/// <summary>
		/// Unlike the cached fields above, these getters read the form items live, so they reflect
		/// edits made after load.
		/// </summary>
		public string CALLAZA_p_Mesiac
		{
			get{ return CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_ValueConverted;}
		}
		public string CALLAZA_p_Kvartal
		{
			get{ return CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted;}
		}
		public string CALLAZA_p_Rok
		{
			get{ return CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted;}
		}
		public string CALLAZA_p_ICDPH
		{
			get{ return callaza_i_sICDPH;}
		}
		public string CALLAZA_p_NazovFirmy
		{
			get{ return CALLAZA_p_Items.Item("CALLAZA_ECN").CALLAZA_p_Value;}
		}
		public string CALLAZA_p_Adresa
		{
			// Joins five items into one line. For example, Main, 12, 3, 000 00 and Town give "Main
			// 12/3, 000 00 Town".
			get{ return CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + ' ' + CALLAZA_p_Items.Item("CALLAZA_ECULP").CALLAZA_p_Value + '/' + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value + ',' + ' ' + CALLAZA_p_Items.Item("CALLAZA_EPSC").CALLAZA_p_Value + ' ' + CALLAZA_p_Items.Item("CALLAZA_EMES").CALLAZA_p_Value;}
		}
		public string CALLAZA_p_CasovaZnacka
		{
			get{ return callaza_i_sCasovaZnacka;}
		}
		public int CALLAZA_p_FormNumber
		{
			get{ return callaza_i_iFormNumber;}
		}
		public string CALLAZA_p_MenaSablony
		{
			get{ return callaza_i_sMenaSablony;}
		}

		protected override void CALLAZA_m_FormLoadEvent()
		{
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent ();
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				// While the export thread runs, setting BubbleEvent to false cancels the close.
				// The base close handling runs only when the close is allowed.
				if (callaza_i_bThread) BubbleEvent = false;
			}
			catch {}
			
			if (BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE (ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// On close, the execution statement runs once more with callaza_Akcia replaced by 3.
			// Its returned table is not kept.
			CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecSVDPH.Replace("callaza_Akcia","3"));
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE (ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try 
			{
				switch (pVal.ItemUID) 
				{
					case "CALLAZA_FDPH1":
						this.CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					case "CALLAZA_FDPH2":
						this.CALLAZA_p_SboForm.PaneLevel = 2;
						break;
				}
			}
			catch (System.Exception exp)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exp.Message, 1, "", "", "");
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE (ref pVal, out BubbleEvent);
			}
		}
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BNH":
					// The four summary items are refreshed first so the printout reads current
					// values.
					CALLAZA_m_NastavHodnoty("CALLAZA_EIC2", "");
					CALLAZA_m_NastavHodnoty("CALLAZA_EDP2", "");
					CALLAZA_m_NastavHodnoty("CALLAZA_EKSM21", "");
					CALLAZA_m_NastavHodnoty("CALLAZA_EKSM22", "");
					CALLAZA_m_PrintSVDPH();
					break;
				case "CALLAZA_BD":
					callaza_i_sICDPH = "";
					// Unlike the double-click path, this opens the list with a cleared id and an
					// extra true argument.
					CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
					break;
				case "CALLAZA_BZD":
					CALLAZA_m_PrintZoznamDokladov();
					break;
				case "CALLAZA_BXML":
					CALLAZA_m_SaveToXML();
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE (ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "CALLAZA_MS2" && pVal.Row > 0)
			{
				CALLAZA.Base.Form.CALLAZA_Matrix clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
				callaza_i_sICDPH = clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);

				CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);	
			}

			base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE (ref pVal, out BubbleEvent);
		}

		private void CALLAZA_m_LoadForm()
		{
			try
			{
				CALLAZA_m_SwitchToolBarIcons (false, false, false, false, false, false);

				// Requires a CALLAZA_FDPSVDPH parent. These values fill the timestamp and
				// form-number placeholders of the execution statement below.
				callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
				callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

				callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

				// callazaProcName is replaced only when the template currency equals the local
				// currency. Otherwise the placeholder stays in the statement.
				if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
				}


				callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (CALLAZA_p_ParentFormFDPSVDPH != null)
				{
					// nastavit na hodnoty z parent CALLAZA_FDPSVDPH
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;

					CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
					// Captured at load and later handed to the document-list print, so later edits
					// of CALLAZA_ESAB do not reach that print.
					callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;

					if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null && CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
					{
						System.Data.DataRow dataRow = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];
						foreach (System.Data.DataColumn dataColumn in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
						{
							if (CALLAZA_p_Items.CALLAZA_m_Contains(dataColumn.ColumnName))
							{
								CALLAZA_p_Items.Item(dataColumn.ColumnName).CALLAZA_p_ValueConverted = dataRow[dataColumn.ColumnName].ToString();
							} 

						}

						// After the permission check passes, the current user name is split at its
						// first space. "Ab Cd Ef" gives CALLAZA_EZSM "Ab" and CALLAZA_EZSP "Cd
						// Ef". "Ab " fills only CALLAZA_EZSM, and a name with no space goes whole
						// into CALLAZA_EZSM.
						if (CALLAZA_p_Bussiness.CALLAZA_m_ObjectPermission("oUsers", true))
						{
							string callaza_l_sUserName = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentUserName();
							int callaza_l_iSPace = callaza_l_sUserName.IndexOf(" ");
							if (callaza_l_iSPace > -1)
							{
								CALLAZA_p_Items.Item("CALLAZA_EZSM").CALLAZA_p_Value = callaza_l_sUserName.Substring(0, callaza_l_iSPace);
								if (callaza_l_sUserName.Length > callaza_l_iSPace + 1)
								{
									CALLAZA_p_Items.Item("CALLAZA_EZSP").CALLAZA_p_Value = callaza_l_sUserName.Substring(callaza_l_iSPace + 1, callaza_l_sUserName.Length - (callaza_l_iSPace + 1)); 
								}
							}
							else
							{
								CALLAZA_p_Items.Item("CALLAZA_EZSM").CALLAZA_p_Value = callaza_l_sUserName;
							}
						}

						CALLAZA.Base.Form.CALLAZA_Matrix clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
						CALLAZA_p_SboForm.Freeze(true);
						clsMatrix.CALLAZA_m_Clear();
						// The matrix takes the parent's second result table, while the header
						// items above come from the first. Both load only when the first table has
						// rows.
						clsMatrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
						clsMatrix.CALLAZA_m_SelectionModeAuto();
						clsMatrix.CALLAZA_m_Update();
						CALLAZA_p_SboForm.Freeze(false);
					}
				}

			}
			catch (System.Exception exc)
			{
				// Errors are rethrown with the form and method names prefixed to the message. Only
				// the message text is carried over.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
			}        
		}

		private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
		{
			string callaza_l_szpDatumSVDPH = "";
			try
			{
				switch (callaza_a_sNastavit)
				{
					case "CALLAZA_EIC2":
						// The caption of label CALLAZA_LIC is put in front of the CALLAZA_EIC
						// value.
						CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_LIC").CALLAZA_p_SboStaticText.Caption + CALLAZA_p_Items.Item("CALLAZA_EIC").CALLAZA_p_Value;
						break;
					case "CALLAZA_EDP2":
						callaza_l_szpDatumSVDPH = CALLAZA_p_Items.Item("CALLAZA_EDP").CALLAZA_p_ValueConverted;
						// Reads the converted value as yyyyMMdd and rewrites it as ddMMyyyy from
						// characters 6–7, then 4–5, then 0–3. A value shorter than eight
						// characters throws and is rethrown with the method prefix.
						CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_Value = callaza_l_szpDatumSVDPH.Substring(6,2) + callaza_l_szpDatumSVDPH.Substring(4,2) + callaza_l_szpDatumSVDPH.Substring(0,4);
						break;
					case "CALLAZA_EKSM21":
						decimal callaza_l_dSum1 = 0;
						// Sums Col3 over rows 1 to the smaller of the row count and half the
						// capacity: with 25 rows and capacity 40, rows 1–20. Each cell goes
						// through CALLAZA_m_ConvertNumberSapToSql before parsing.
						for (int i = 1; i <= this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_RowsCount() && i <= callaza_i_iRowsCount / 2; i++)
						{
							callaza_l_dSum1 = callaza_l_dSum1 + CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_GetCellValue("Col3", i)));
						}
						CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_ValueConverted = callaza_l_dSum1.ToString();
						break;
					case "CALLAZA_EKSM22":
						decimal callaza_l_dSum2 = 0;
						// The second half starts at capacity/2 + 1. With 25 rows it sums rows
						// 21–25; with 20 rows or fewer the loop never runs and the total stays 0.
						for (int i = 1 + (callaza_i_iRowsCount / 2); i <= this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_RowsCount() && i <= callaza_i_iRowsCount; i++)
						{
							callaza_l_dSum2 = callaza_l_dSum2 + CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(this.CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_GetCellValue("Col3", i)));
						}
						CALLAZA_p_Items.Item(callaza_a_sNastavit).CALLAZA_p_ValueConverted = callaza_l_dSum2.ToString();
						break;
				}
			}
			catch (System.Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + exc.Message);
			}
		}

		private void CALLAZA_m_PrintSVDPH()
		{
			try
			{
				// More rows than the limit produce only a message, with %par1% replaced by the
				// limit (e.g. 40), and no output. The finally still clears the status bar.
				if (CALLAZA_p_Matrixes.Item("CALLAZA_MS2").CALLAZA_m_RowsCount() > callaza_i_iRowsCount)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_PrintSVDPH_01").Replace("%par1%", callaza_i_iRowsCount.ToString()), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
				else
				{
					CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
					
					CALLAZA.LEGVYKAZY.CALLAZA_Vykazy clsVykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					// Only the matrix-based FDF is generated here. It is named by CALLAZA_ESAB
					// with no suffix and uses the full row capacity.
					clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, callaza_i_iRowsCount, "", false);
				}
			}
			catch (System.Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + exc.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}		
		}

		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				System.Threading.Thread callaza_l_thrSaveToXMLThread = new System.Threading.Thread(new System.Threading.ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
				// The export runs on its own single-threaded-apartment thread, so the UI event
				// returns at once. The thread is not joined.
				callaza_l_thrSaveToXMLThread.SetApartmentState(System.Threading.ApartmentState.STA); 
				callaza_l_thrSaveToXMLThread.Start();
			}
			catch (System.Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + exc.Message);
			}
		}

		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				// Set on the worker thread itself and cleared in finally, so the close guard holds
				// only while this method runs.
				callaza_i_bThread = true;
				System.Data.DataTable dataTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
				System.Data.DataSet dataSetSchema = new System.Data.DataSet();
				// The schema path is the schema directory, namespace prefix, template name and
				// extension joined with no separators.
				dataSetSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +  CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value +  CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

				// naplnit data do XML
				CALLAZA.LEGVYKAZY.CALLAZA_Vykazy clsVykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;
				clsVykazy.CALLAZA_m_GenerujXMLFromDataSet2(this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, dataSetSchema, dataTable, false, "");
			}
			catch(System.Exception exc)
			{
				// Errors are shown here instead of thrown because an exception on this thread
				// would not pass through the form's event handlers.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				callaza_i_bThread = false;
			}
		}

		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				CALLAZA.LEGVYKAZY.CALLAZA_TlacSVDPHZoznamDokladov clsTlacSVDPHZoznamDokladov = new CALLAZA.LEGVYKAZY.CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
				
				clsTlacSVDPHZoznamDokladov.CALLAZA_p_Template = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
				clsTlacSVDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				clsTlacSVDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				// The template state is read from the parent field directly, so this print also
				// needs the parent form.
				clsTlacSVDPHZoznamDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
				clsTlacSVDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				clsTlacSVDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				clsTlacSVDPHZoznamDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;

				// Uses the date range and template name captured at load, not the current
				// CALLAZA_ESAB value.
				clsTlacSVDPHZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, "", "");
			}
			catch (System.Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + exc.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}		
		}
	}
}
