/*
 * Shows a tax result passed from a parent CALLAZA_FDPSVDPH form and prints it. On load, the form
 * copies the parent's date range and template name. It fills the header items from the first
 * result row and fills matrix CALLAZA_MS2 from the whole result table. Row double-clicks and the
 * CALLAZA_BK buttons store an id in callaza_i_sICDPH and then open CALLAZA_FZDSVDPH, which reads
 * the id back through CALLAZA_p_ICDPH. The id must therefore be set before CALLAZA_m_CreateForm
 * runs. The print button produces two FDF outputs through CALLAZA_Vykazy.
 */
namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_FDSVDPH9 : CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// The defaults are empty strings, not nulls, so the getters return "" until the load event
		/// copies the parent's values. The parent is resolved here because CALLAZA_m_LoadForm
		/// depends on it.
		/// </summary>
		public CALLAZA_FDSVDPH9(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base (callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_TemplateSVDPHDir = "";
			callaza_i_OutputFdfDir = "";
			callaza_i_sDatumOd = "";
			callaza_i_sDatumDo = "";
			callaza_i_sICDPH = "";
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			CALLAZA_m_SettingParentForms();
		}

		/// <summary>
		/// The parent is matched by its full type name. Any other parent, or none, leaves
		/// callaza_i_clsFDPSVDPH null, and the load step then copies nothing.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
			{
				callaza_i_clsFDPSVDPH = (CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
			}
		}

		/// <summary>
		/// Hides the base member and returns the add-on subtype stored by the constructor, so
		/// callers need no cast.
		/// </summary>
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
		public string CALLAZA_p_ICDPH
		{
			get{ return callaza_i_sICDPH;}
		}				

		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent ();
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE (ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Tab buttons switch the pane level. Other buttons open the document list form, which
		/// reads the partner id back through CALLAZA_p_ICDPH.
		/// </summary>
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
					case "CALLAZA_BZD":
						// Cleared so the opened form gets no id. The prefix check below also
						// reaches this id and clears it again, because its first ten characters
						// are not CALLAZA_BK.
						callaza_i_sICDPH = "";
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
						break;
					default:
						break;
				}
				// The length check keeps Substring(0, 10) from throwing on short item ids.
				if (pVal.ItemUID.Length >= 10)
				{
					if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
					{
						// Characters 10 and 11 of the item id become the id: an item named
						// CALLAZA_BK07 stores "07". Any exception is shown as a message box, and
						// the base handling still runs in finally.
						callaza_i_sICDPH = pVal.ItemUID.Substring(10, 2);
						CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
					}
					else
					{
						// Every other id of ten or more characters, the tab buttons included,
						// clears the stored id.
						callaza_i_sICDPH = "";
					}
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
				// Printing runs in the after-action phase, once the platform has handled the
				// click.
				case "CALLAZA_BNH":
					CALLAZA_m_PrintSVDPH();
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE (ref pVal, out BubbleEvent);
		}
		protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "CALLAZA_MS2" && pVal.Row > 0)
			{
				CALLAZA.Base.Form.CALLAZA_Matrix clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
				// The partner id is the two matrix cells joined with no separator. The opened form
				// reads it through CALLAZA_p_ICDPH.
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

				callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (CALLAZA_p_ParentFormFDPSVDPH != null)
				{
					// nastavit na hodnoty z parent CALLAZA_FDPSVDPH
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;

					CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
					// Only the first row fills the header items. Each column whose name equals a
					// form item id is copied through ValueConverted, and columns with no matching
					// item are skipped.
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

						CALLAZA.Base.Form.CALLAZA_Matrix clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");
						// Redraw stays suspended while the matrix is cleared and refilled with
						// every row of the same table.
						CALLAZA_p_SboForm.Freeze(true);
						clsMatrix.CALLAZA_m_Clear();
						clsMatrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH, true);
						clsMatrix.CALLAZA_m_SelectionModeAuto();
						clsMatrix.CALLAZA_m_Update();
						CALLAZA_p_SboForm.Freeze(false);

					}

				}

			}
			catch (System.Exception exc)
			{
				throw exc;
			}        
		}

		private void CALLAZA_m_PrintSVDPH()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				CALLAZA.LEGVYKAZY.CALLAZA_Vykazy clsVykazy = new CALLAZA.LEGVYKAZY.CALLAZA_Vykazy(CALLAZA_p_Bussiness);

				// Both outputs use the template name in CALLAZA_ESAB: for T, the item-based pass
				// uses T_1 and the matrix-based pass uses T_2.
				clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_1", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);
				clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA.LEGVYKAZY.CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_2", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 27);

			}
			catch (System.Exception exc)
			{
				throw exc;
			}
			finally
			{
				// Clears the status text whether or not generation failed.
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}		
		}
	}
}
