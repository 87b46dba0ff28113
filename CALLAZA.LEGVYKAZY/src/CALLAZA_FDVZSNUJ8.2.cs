/*
 * Drives an SAP Business One form that shows, edits, recalculates, prints and saves a statement
 * whose values and header come from a parent CALLAZA_FDPVZS form. On load it copies the parent's
 * header fields into callaza_i_htPrvaStrana, takes the first row of the parent's result table as
 * callaza_i_drResultVykazZiSt, fills matching items from that row and collects line captions into
 * callaza_i_dtPopisy. Printing reads these three structures. The edit handlers keep them in step:
 * header items update the hashtable, and CALLAZA_E0 items update the row and start a recalculation
 * of dependent rows through a mapping table returned by a stored procedure. Saving and loading XML
 * run on separate STA threads, and callaza_i_bThread stops the form from closing while one of them
 * runs.
 */
#region

using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Threading;
using CALLAZA.Base.Form;
using SAPbouiCOM;

#endregion

namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_FDVZSNUJ8 : CALLAZA.Base.Form.CALLAZA_Form
	{
		#region CALLAZA_FDVZSNUJ8

		/// <summary>
		/// Sets up empty state before the form loads. The directories and the template name stay
		/// empty until CALLAZA_m_LoadForm fills them. The parent is resolved here, so
		/// CALLAZA_p_ParentFormFDPVZS is ready by the time the load event runs.
		/// </summary>
		public CALLAZA_FDVZSNUJ8(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sErrMsg = String.Empty;
			callaza_i_TemplateDir = "";
			callaza_i_OutputDir = "";
			callaza_i_sTemplateVZS = "";
			callaza_i_htPrvaStrana = new Hashtable();
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			this.CALLAZA_m_SettingParentForms();
			// Holds one description row per statement line. The print step reads it together with
			// the result row and the header hashtable.
			callaza_i_dtPopisy = new DataTable("Popisy");
			callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Ucet", typeof(string));
			callaza_i_dtPopisy.Columns.Add("NazovItemu", typeof(string));
			// Riadok is the primary key, so each row code can be added once; a second Rows.Add
			// with the same Riadok throws a constraint exception.
			callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { callaza_i_dtPopisy.Columns["Riadok"] };
		}

		private void CALLAZA_m_SettingParentForms()
		{
			// With no parent object, the typed parent also stays null.
			if (this.CALLAZA_p_ParentObject != null)
			{
				// The parent is recognised by its full type name, so any other parent leaves
				// callaza_i_clsFDPVZS null and the load step does nothing.
				if ((this.CALLAZA_p_ParentObject).GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
				{
					callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;
				}
			}
		}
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
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}

		/// <summary>
		/// Null when the form was opened by anything other than CALLAZA_FDPVZS; in that case
		/// CALLAZA_m_LoadForm skips all loading.
		/// </summary>
		public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
		{
			get
			{
				return callaza_i_clsFDPVZS;
			}
		}
		#endregion

		#region Base Event Methods

		/// <summary>
		/// The form's own loading runs first and the base handler second. An exception from
		/// CALLAZA_m_LoadForm propagates before the base handler is reached.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Maps the five folder tabs CALLAZA_FS1 to CALLAZA_FS5 to pane levels 1 to 5, and other
		/// items pass through unchanged. The base handler is called in finally, so it always
		/// assigns BubbleEvent, even after an error message has been shown.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_FS1":
						this.CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					case "CALLAZA_FS2":
						this.CALLAZA_p_SboForm.PaneLevel = 2;
						break;
					case "CALLAZA_FS3":
						this.CALLAZA_p_SboForm.PaneLevel = 3;
						break;
					case "CALLAZA_FS4":
						this.CALLAZA_p_SboForm.PaneLevel = 4;
						break;
					case "CALLAZA_FS5":
						this.CALLAZA_p_SboForm.PaneLevel = 5;
						break;
				}
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BPRNT":  //Tlac hlavnej zostavy
					// Starts at 1 so printing goes ahead without a prompt when rounding is
					// enabled. With rounding disabled the user is asked, and MessageBox returns 1
					// only for the first button, which carries the Yes caption here.
					int iRetValPrint = 1;
					if (!callaza_i_bZaokruhlovanie)
					{
						callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");

						iRetValPrint = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
					}

					//Ak je povoleny prinout, tak tlacit
					if (iRetValPrint == 1)
					{
						this.CALLAZA_m_PrintVykazZS();
					}
					break;
				case "CALLAZA_BUS":  //Ulozenie zostavy vo formate XML                    
					// Each of these buttons only starts a background thread and returns at once;
					// the save or load finishes later on that thread.
					new Action(this.CALLAZA_m_SaveVykazZS).Invoke();
					break;
				case "CALLAZA_BNS":  //Nahratie zostavy z formatu XML                   
					new Action(this.CALLAZA_m_LoadVykazZS).Invoke();
					break;
				case "CALLAZA_BUPO":  //Ulozenie zostavy VV vo formate XML                   
					this.CALLAZA_m_SaveVykazZSVV();
					break;
			}
			// The base handler runs for every item, including those not listed in the switch.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Routes a changed value to the store that printing uses. Any UID containing CALLAZA_E0
		/// goes to the recalculation, which also writes the value into the result row. A header key
		/// goes to the hashtable. Any other item is written to the result row column of the same
		/// name, which requires callaza_i_drResultVykazZiSt to have been set by CALLAZA_m_LoadForm
		/// and to contain that column.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged == true)
			{
				if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
				{
					new Action(() => this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID)).Invoke();
				}
				else
				{
					if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID) == true)
					{
						callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
					}
					else
					{
						callaza_i_drResultVykazZiSt[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_Value;
					}
				}
			}
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Only header items already present in the hashtable are tracked. For combos the stored
		/// value is the displayed description, not the selected key.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged == true)
			{
				if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID) == true)
				{
					callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ComboDescription;
				}
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Keeps the two option buttons mutually exclusive in the hashtable as the strings "1" and
		/// "0". The ContainsKey check means nothing is stored until CALLAZA_m_PrvaStrana(true) has
		/// added the keys.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID) == true)
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_OSPV1":
						callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "1";
						callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = "0";
						break;
					case "CALLAZA_OSPV2":
						callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = "1";
						break;
				}
			}
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Cancels closing while a save or load thread has callaza_i_bThread set, so the form stays
		/// open until that thread's finally block clears the flag. The base close handler runs only
		/// when closing is allowed.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			try
			{
				if (callaza_i_bThread == true)
				{
					BubbleEvent = false;
				}
			}
			catch
			{
			}
			if (BubbleEvent == true)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}
		#endregion

		#region Other Methods

		/// <summary>
		/// Loads only when the parent form is known and its result table has at least one row.
		/// Without a result row, only the header is filled, and without a parent nothing is. Any
		/// failure is rethrown with the form and method name prefixed.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
				if (this.CALLAZA_p_ParentFormFDPVZS != null)
				{
					// Must run before the row is taken. It adds the header keys with
					// Hashtable.Add, and this is the only call that passes true.
					this.CALLAZA_m_PrvaStrana(true);
					//Nacitanie hodnot z ParentForm
					if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null)
					{
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
						{
							//Vrati vsetky CALLAZA_EXXX z prisluchajucej zostavy PVZS
							if (callaza_i_bValuesPVZS == false && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena == true)
							{
								// The mapping is fetched here only when updates are allowed;
								// otherwise the first recalculation fetches it.
								this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
							}
							// Only the first row of the parent's result is used. The same DataRow
							// object is edited in place from now on, so changes made on this form
							// also show in the parent's table.
							callaza_i_drResultVykazZiSt = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
							foreach (DataColumn dcItem in callaza_i_drResultVykazZiSt.Table.Columns)
							{
								if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dcItem.ColumnName) == true)
								{
									// Every column whose name matches an item UID fills that item
									// with the column's text.
									this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_ValueConverted = callaza_i_drResultVykazZiSt[dcItem.ColumnName].ToString();
									// Column names are a 12-character row code followed by a
									// one-character column. For example, CALLAZA_E9943 is row 994,
									// column 3.
									if (dcItem.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || dcItem.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
									{
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena == true)
										{
											// With sum-row updates set to "Y", every E0 and E9
											// item becomes editable. Otherwise a row is enabled
											// only when its row code does not appear as an ItemOUT
											// in the distinct mapping. When that table is null or
											// empty, no item is enabled here.
											if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
											{
												this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
											}
											else
											{
												//ak su nejake mapovane ucty
												if (callaza_i_dtDistinctPVZS != null)
												{
													if (callaza_i_dtDistinctPVZS.Rows.Count > 0)
													{
														// For CALLAZA_E0452 the filter is ItemOUT
														// ='CALLAZA_E045', the first 12 characters of the
														// column name.
														if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + dcItem.ColumnName.Substring(0, 12) + "'").Length == 0)
														{
															this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
														}
													}
												}
											}
										}
										//Stlpce 1
										if (dcItem.ColumnName.Substring(dcItem.ColumnName.Length - 1, 1) == "1")
										{
											// A description row is created when column 1 of a row
											// is met. For CALLAZA_E0451, Riadok becomes "045A",
											// Popis takes the caption of CALLAZA_LA045 and Ucet
											// takes the caption of CALLAZA_LA045U.
											string sRiadok = dcItem.ColumnName.Substring(9, 3);
											DataRow drRow = callaza_i_dtPopisy.NewRow();
											drRow["Riadok"] = sRiadok + "A";
											drRow["Popis"] = this.CALLAZA_p_Items.Item("CALLAZA_LA" + sRiadok).CALLAZA_p_SboStaticText.Caption;
											// These six rows are stored without an account label,
											// so their Ucet stays DBNull.
											if (sRiadok != "038" && sRiadok != "994" && sRiadok != "074" && sRiadok != "075" && sRiadok != "078" && sRiadok != "995")
											{
												drRow["Ucet"] = this.CALLAZA_p_Items.Item("CALLAZA_LA" + sRiadok + "U").CALLAZA_p_SboStaticText.Caption;
											}
											drRow["NazovItemu"] = "CALLAZA_LA" + sRiadok;
											callaza_i_dtPopisy.Rows.Add(drRow);
										}
										//Firemna mena
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
										{
											// Company currency columns 3 and 4 are shown. They are
											// widened to 168 when the system currency columns will
											// not be shown as well.
											string sColl = dcItem.ColumnName.Substring(dcItem.ColumnName.Length - 1, 1);
											switch (sColl)
											{
												case "3":
													this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Visible = true;
													if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == false)
													{
														this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Width = 168;
													}
													break;
												case "4":
													this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Visible = true;
													if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == false)
													{
														this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Width = 168;
													}
													break;
											}
										}
										//Systemova Mena
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
										{
											// System currency columns 9 and A are shown. Without
											// company currency they are moved 90 to the left and
											// widened to 168.
											string sColl = dcItem.ColumnName.Substring(dcItem.ColumnName.Length - 1, 1);
											switch (sColl)
											{
												case "9":
													this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Visible = true;
													if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == false)
													{
														this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Left - 90;
														this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Width = 168;
													}
													break;
												case "A":
													this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Visible = true;
													if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == false)
													{
														this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Left - 90;
														this.CALLAZA_p_Items.Item(dcItem.ColumnName).CALLAZA_p_SboItem.Width = 168;
													}
													break;
											}
										}
									}
								}
							}

							//Ak Parent je pouzity nestandardny zaokruhlovac, tak Verzia Ucetne neda sa spustit
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true || this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == false)
							{
								// Saving and loading XML are disabled when system currency is
								// shown or rounding is off.
								this.CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
								this.CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
								this.CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
							}
							//Ak je p_SystemovaMena tak tlac sa neda spustit pre Ucetnu verziu
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
							{
								this.CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
							}
							//Popisky
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
							{
								// The EM caption items follow the visible currency columns: 31 and
								// 41 go with company currency, 32 and 42 with system currency, and
								// all four are shown when both currencies are.
								this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
							}
							else
							{
								if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
								{
									this.CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
									this.CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
								}
								if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
								{
									this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
									this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
									this.CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 168;
									this.CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 168;
								}
							}
							// When the parent reports UdajePO "3" and names a file, the VV file is
							// loaded synchronously at this point. Because the items have already
							// been filled from the result row, the loaded values override them and
							// are then copied back into the row.
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3")
							{
								if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(String.Empty) == false)
								{
									this.CALLAZA_m_LoadVykazZSVV();
								}
							}
							// The form ends on the first pane, whichever pane the loading steps
							// last selected.
							this.CALLAZA_p_SboForm.PaneLevel = 1;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
			}
		}

		/// <summary>
		/// Runs the stored procedure named from the add-on prefix and code plus
		/// _vykazZiSt2003sk_1_Ptab, passing the template name. Its result becomes the ItemIN,
		/// ItemOUT and Operacia mapping that the recalculation and the enable rules read.
		/// </summary>
		private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
		{
			try
			{
				ArrayList arParams = new ArrayList();
				arParams.Add(callaza_a_sTemplateVZS);
				CALLAZA.Base.StoredProcs.CALLAZA_ResultSP SPRes = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + "vykazZiSt2003sk_1_Ptab", arParams, false);
				if (SPRes.CALLAZA_p_IsError == false)
				{
					callaza_i_dtValuesPVZS = SPRes.CALLAZA_p_ResultTable;
					// Clone copies only the schema. The loop then keeps the first row of each run
					// of equal values in the third column, comparing each row only with the
					// previous one. Values A, A, B, A therefore yield three rows A, B, A, and the
					// result has one row per value only when the procedure returns rows grouped by
					// that column.
					callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
					DataRow[] arrDataRow = callaza_i_dtValuesPVZS.Select();
					string sTmit = "";
					for (int i = 0; i < arrDataRow.Length; i++)
					{
						if (sTmit != arrDataRow[i].ItemArray[2].ToString())
						{
							callaza_i_dtDistinctPVZS.ImportRow(arrDataRow[i]);
							sTmit = arrDataRow[i].ItemArray[2].ToString();
						}
					}
					// Set only on success, so after an error CALLAZA_m_PrepocetHodnot calls the
					// procedure again on the next edit.
					callaza_i_bValuesPVZS = true;
				}
				else
				{
					// On error the procedure's own description is shown, and both mapping tables
					// keep their previous content.
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(SPRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPVZS :: " + ex.Message);
			}
		}

		/// <summary>
		/// Keeps callaza_i_htPrvaStrana, the first page header values used by printing, in sync
		/// with the form. Pass true only once per form: that branch uses Hashtable.Add, which
		/// throws on a duplicate key. Pass false afterwards to overwrite the existing keys.
		/// </summary>
		private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
		{
			//Nahranie hodnot do 1.strany
			if (callaza_a_bLoadForm == true)
			{
				// The template name comes from the parent, is shown read-only and is cached in
				// callaza_i_sTemplateVZS. That cached value later decides whether CALLAZA_EM is
				// tracked and which rounding message is shown.
				this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;  //Parametre
				this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
				callaza_i_sTemplateVZS = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
				callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
				// With rounding off, EOM2 shows a message and is locked together with EULC1. The
				// print button then asks for confirmation.
				if (callaza_i_bZaokruhlovanie == false)
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
					this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
					this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
					this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);
				}
				//Nahranie hodnot z 1. strany ParentFormFDPVZS
				this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOO").CALLAZA_p_Value;  //Meno a priezvisko ucovney osoby (FDPVZS)
				this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROO").CALLAZA_p_Value;  //Rodne cislo ucovne osoby (FDPVZS)
				this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CMOD").CALLAZA_p_Value;  //Meno a priezvisko danovnika (FDPVZS)
				this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_CROD").CALLAZA_p_Value;  //Rodne cislo danovnika (FDPVZS)
				// The stored values are snapshots of the items at this moment. Later edits reach
				// the hashtable only through the event handlers or through a call with false.
				callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_EROO", this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_EROD", this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_OSPV1", this.CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected == true ? "1" : "0");  //Opcia Do zds od 01.01........
				callaza_i_htPrvaStrana.Add("CALLAZA_OSPV2", this.CALLAZA_p_Items.Item("CALLAZA_OSPV2").CALLAZA_p_SboOptionButton.Selected == true ? "1" : "0");  //Opcia Do zdpo ost. uctov. obd. od 01.01........
			}
			else
			{
				//Nahranie Hodnot z 1. strany FDPVZS
				callaza_i_htPrvaStrana["CALLAZA_EMOO"] = this.CALLAZA_p_Items.Item("CALLAZA_EMOO").CALLAZA_p_Value;  //Meno a priezvisko ucovney osoby (FDPVZS)
				callaza_i_htPrvaStrana["CALLAZA_EROO"] = this.CALLAZA_p_Items.Item("CALLAZA_EROO").CALLAZA_p_Value;  //Rodne cislo ucovne osoby (FDPVZS)
				callaza_i_htPrvaStrana["CALLAZA_EMOD"] = this.CALLAZA_p_Items.Item("CALLAZA_EMOD").CALLAZA_p_Value;  //Meno a priezvisko danovnika (FDPVZS)
				callaza_i_htPrvaStrana["CALLAZA_EROD"] = this.CALLAZA_p_Items.Item("CALLAZA_EROD").CALLAZA_p_Value;  //Rodne cislo danovnika (FDPVZS)
				callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = this.CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected == true ? "1" : "0";  //Opcia Do zds od 01.01........
				callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = this.CALLAZA_p_Items.Item("CALLAZA_OSPV2").CALLAZA_p_SboOptionButton.Selected == true ? "1" : "0";  //Opcia Do zdpo ost. uctov. obd. od 01.01........
			}
			//Nazov Priznania     
			if (callaza_a_bLoadForm == true)
			{
				callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");  //Priznanie k
				// For a value other than 1, 2 or 3, EODD keeps whatever it already held, and that
				// value is still added to the hashtable.
				switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
				{
					case 1:
						this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption;  //Oznacenie udajov za ucovne obdobie
						break;
					case 2:
						this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption;  //Oznacenie udajov za ucovne obdobie
						break;
					case 3:
						this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption;  //Oznacenie udajov za ucovne obdobie
						break;
				}
				callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value);  //Priznanie k ...........
			}
			else
			{
				callaza_i_htPrvaStrana["CALLAZA_EODD"] = this.CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value;
			}
			if (callaza_a_bLoadForm == true)
			{
				callaza_i_htPrvaStrana.Add("CALLAZA_CD", this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value);  //Datum z FDPVZS
				callaza_i_htPrvaStrana.Add("CALLAZA_CM", this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value);  //Mesiac z FDPVZS
				callaza_i_htPrvaStrana.Add("CALLAZA_CR", this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value);  //Rok z FDPVZS
				callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value);  //Oznacenie
				//2008SK_1 vykaz
				if (callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_1")
				{
					// Only the template vykazZiStNUJ2008sk_1 has this key, and the refresh branch
					// applies the same test before writing it.
					callaza_i_htPrvaStrana.Add("CALLAZA_EM", this.CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value);
				}
				callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value);  //Datum z FDPVZS
				callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value);  //Mesiac z FDPVZS
				callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value);  //Rok z FDPVZS
			}
			else
			{
				callaza_i_htPrvaStrana["CALLAZA_CD"] = this.CALLAZA_p_Items.Item("CALLAZA_CD").CALLAZA_p_Value;  //Datum z FDPVZS
				callaza_i_htPrvaStrana["CALLAZA_CM"] = this.CALLAZA_p_Items.Item("CALLAZA_CM").CALLAZA_p_Value;  //Mesiac z FDPVZS
				callaza_i_htPrvaStrana["CALLAZA_CR"] = this.CALLAZA_p_Items.Item("CALLAZA_CR").CALLAZA_p_Value;  //Rok z FDPVZS
				callaza_i_htPrvaStrana["CALLAZA_EOM2"] = this.CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value;  //Oznacenie
				//2008SK_1 vykaz
				if (callaza_i_sTemplateVZS == "vykazZiStNUJ2008sk_1")
				{
					callaza_i_htPrvaStrana["CALLAZA_EM"] = this.CALLAZA_p_Items.Item("CALLAZA_EM").CALLAZA_p_Value;
				}
				callaza_i_htPrvaStrana["CALLAZA_CDZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CDZ").CALLAZA_p_Value;  //Datum z FDPVZS
				callaza_i_htPrvaStrana["CALLAZA_CMZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CMZ").CALLAZA_p_Value;  //Mesiac z FDPVZS
				callaza_i_htPrvaStrana["CALLAZA_CRZ"] = this.CALLAZA_p_Items.Item("CALLAZA_CRZ").CALLAZA_p_Value;  //Rok z FDPVZS
			}
			//Zaokruhlovac
			if (callaza_a_bLoadForm == true)
			{
				// The base message depends on rounding. Templates whose name contains 2009 replace
				// it with their own pair of messages, so exactly one text ends up in EZAO and in
				// the hashtable.
				if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == true)
				{
					this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_06");  //Povolene zaokruhlovanie, zaokruhluje na eura
				}
				else
				{
					this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");  //Nepovolene zaokruhlovanie, nezaokruhluje sa
				}
				if (callaza_i_sTemplateVZS.IndexOf("2009") > -1)
				{
					if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie == true)
					{
						this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_07");  //Povolene zaokruhlovanie, uctovna verzia uctovnej zavierky zaokruhluje na eura
					}
					else
					{
						this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_04");  //Nepovolene zaokruhlovanie
					}
				}
				callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value);
			}
			else
			{
				// Hashtable assignment adds a key that is missing and overwrites one that is
				// present, so this branch works whether or not the true branch ran.
				callaza_i_htPrvaStrana["CALLAZA_EZAO"] = this.CALLAZA_p_Items.Item("CALLAZA_EZAO").CALLAZA_p_Value;
			}
		}

		/// <summary>
		/// Passes the three structures built on load and kept current by the event handlers: the
		/// result row with the numbers, the header hashtable and the description table. The status
		/// text is cleared in finally even when printing fails, and the failure is rethrown with
		/// the method name.
		/// </summary>
		private void CALLAZA_m_PrintVykazZS()
		{
			try
			{
				//v priebehu
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				CALLAZA_TlacVykazZiStNUJ8 callaza_TlacVykaz = new CALLAZA_TlacVykazZiStNUJ8(this.CALLAZA_p_Bussiness);
				// The printer receives the cached template name, so it matches the template shown
				// in ESAB at load time.
				callaza_TlacVykaz.CALLAZA_p_TemplateVZS = callaza_i_sTemplateVZS;
				callaza_TlacVykaz.CALLAZA_m_TlacVykazZiStNUJ8(callaza_i_drResultVykazZiSt, callaza_i_htPrvaStrana, callaza_i_dtPopisy);
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintVykazZS :: " + ex.Message);
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_SaveVykazZS()
		{
			try
			{
				// The thread is STA because the save path, and the file dialog on load, run on it
				// and need a single-threaded apartment. callaza_i_bThread is a single flag, so
				// when two saves overlap the first to finish clears it while the other is still
				// running.
				Thread t = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZS));
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZS :: " + ex.Message);
			}
		}

		/// <summary>
		/// Runs on the thread started by CALLAZA_m_SaveVykazZS. Exceptions are shown here rather
		/// than rethrown because nothing on the calling side waits for this thread. The flag and
		/// the status bar are reset in finally in every case.
		/// </summary>
		private void CALLAZA_m_ThreadSaveVykazZS()
		{
			try
			{
				callaza_i_bThread = true;
				//v priebehu
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				//Vychadzajuca zostava vo formate XML
				new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZS :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				callaza_i_bThread = false;
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Uses the same thread setup as CALLAZA_m_SaveVykazZS, but for the VV file.
		/// </summary>
		private void CALLAZA_m_SaveVykazZSVV()
		{
			try
			{
				Thread t = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveVykazZSVV));
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveVykazZSVV :: " + ex.Message);
			}
		}

		/// <summary>
		/// Writes the file under the template name plus "_VV". This is the same name that
		/// CALLAZA_m_LoadVykazZSVV reads back.
		/// </summary>
		private void CALLAZA_m_ThreadSaveVykazZSVV()
		{
			//Vykazy_VV
			string sFileName = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
			try
			{
				// Unlike the plain save, this path sets no status text, and its finally block
				// clears only the flag.
				callaza_i_bThread = true;
				//Vychadzajuca zostava vo formate XML
				new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sFileName, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveVykazZSVV :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				callaza_i_bThread = false;
			}
		}

		/// <summary>
		/// Only starts the STA thread. The file dialog and the load happen on that thread.
		/// </summary>
		private void CALLAZA_m_LoadVykazZS()
		{
			try
			{
				Thread t = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadVykazZS));
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZS :: " + ex.Message);
			}
		}

		/// <summary>
		/// Picks a file with a dialog and loads it into the form. The dialog starts in the business
		/// output directory when it is set and exists, or in the reports directory when it is
		/// empty. When it is set but missing, only a message appears and sFile stays empty, so
		/// nothing loads, but the finally block still runs.
		/// </summary>
		private void CALLAZA_m_ThreadLoadVykazZS()
		{
			string sDir = String.Empty;
			string sFile = String.Empty;
			try
			{
				callaza_i_bThread = true;
				sDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				//File dialog
				if (sDir.Equals(String.Empty) == true)
				{
					sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDir) == true)
				{
					sFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDir + "\\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					// The %par1% placeholder in the message text is replaced by the missing
					// directory.
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sDir), 1, "", "", "");
				}
				if (sFile.Equals(String.Empty) == false)
				{
					// Switches to the first pane, then enables and clicks ESAB before the load,
					// which reads ESAB's value as the template name. The finally block disables
					// ESAB again.
					this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
					this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
					this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

					//v priebehu
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					//Vychadzajucu zostavu vo formate XML
					new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, sFile);
					// The load may have changed the option buttons and header items, so the
					// hashtable is refreshed from them. CALLAZA_m_PrvaStrana(false) then
					// overwrites the remaining header keys.
					callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = this.CALLAZA_p_Items.Item("CALLAZA_OSPV1").CALLAZA_p_SboOptionButton.Selected == true ? "1" : "0";
					callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = this.CALLAZA_p_Items.Item("CALLAZA_OSPV2").CALLAZA_p_SboOptionButton.Selected == true ? "1" : "0";
					this.CALLAZA_m_PrvaStrana(false);
					//Prepisanie hodnot do premennych callaza_i_drResultVykazZiSt
					foreach (CALLAZA_Item callazaItem in this.CALLAZA_p_Items)
					{
						// Copies the converted item values back into the result row for every item
						// whose UID is a column, so printing and later edits see the loaded
						// numbers.
						if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callazaItem.CALLAZA_p_ItemUID) == true)
						{
							callaza_i_drResultVykazZiSt[callazaItem.CALLAZA_p_ItemUID] = callazaItem.CALLAZA_p_ValueConverted;
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadVykazZS :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// Runs whether or not a file was chosen and whether or not the load failed. The
				// flag is cleared so the form can close, and ESAB goes back to read-only.
				callaza_i_bThread = false;
				this.CALLAZA_p_Items.Item("CALLAZA_EDIC").CALLAZA_m_Click();
				this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
				this.CALLAZA_p_SboForm.Update();
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Loads the VV file named by the parent into the form on the calling thread. It uses the
		/// template name plus _VV, the same name CALLAZA_m_ThreadSaveVykazZSVV writes. Errors are
		/// rethrown wrapped, so they end CALLAZA_m_LoadForm as well.
		/// </summary>
		private void CALLAZA_m_LoadVykazZSVV()
		{
			//Vykazy_VV
			string sFileName = this.CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";
			try
			{
				string sFile = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;
				this.CALLAZA_p_Items.Item("CALLAZA_FS1").CALLAZA_m_Click();
				// The pane switch happens before freezing. Freeze(false) in finally releases the
				// form even when the load throws.
				this.CALLAZA_p_SboForm.Freeze(true);
				new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_LoadVykaz(this, sFileName, sFile);
				//Prepisanie hodnot do premennych callaza_i_drResultVykazZiSt
				foreach (CALLAZA_Item callazaItem in this.CALLAZA_p_Items)
				{
					// Only items whose UID is also a result column are copied; header and caption
					// items are left out of the row.
					if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callazaItem.CALLAZA_p_ItemUID) == true)
					{
						callaza_i_drResultVykazZiSt[callazaItem.CALLAZA_p_ItemUID] = callazaItem.CALLAZA_p_ValueConverted;
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadVykazZSVV :: " + ex.Message);
			}
			finally
			{
				this.CALLAZA_p_SboForm.Freeze(false);
				this.CALLAZA_p_Items.Item("CALLAZA_EDIC").CALLAZA_m_Click();
				this.CALLAZA_p_SboForm.Update();
			}
		}

		/// <summary>
		/// Recalculates summary rows after an edit to a CALLAZA_E0 field. The edited row code
		/// (first 12 chars) seeds a breadth-first walk over the ItemIN to ItemOUT mapping: each pass
		/// recomputes every ItemOUT fed by the current rows, then those ItemOUTs become the next
		/// pass's inputs, until no row feeds anything further. The mapping must be acyclic or the
		/// loop never ends.
		/// </summary>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			ArrayList arWhere = new ArrayList();
			ArrayList arWhereNew = new ArrayList();
			// The last character of the UID picks the column: 1 and 2 are the base columns, 3 and
			// 4 the local currency pair, 9 and A the system currency pair. For "CALLAZA_E0121" the
			// column is "1" and the row code is "CALLAZA_E012".
			string sItemInUID = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
			string sItemOUTUID = "";
			double dVal = 0;
			double dValFO = 0;
			string sItemInUIDFO = String.Empty;
			bool bZmrazeny = false;
			try
			{
				// The mapping may not be loaded yet if updates were not allowed when the form
				// loaded.
				if (callaza_i_bValuesPVZS == false)
				{
					this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
				}

				// The edited value goes into the result row first, so it is kept even when no
				// mapping exists and nothing else is recalculated.
				callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = this.CALLAZA_p_Items.Item(callaza_a_sItemUID).CALLAZA_p_ValueConverted;

				// Without mapping rows the form is not frozen and no other item changes.
				if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
				{
					//v priebehu
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					// Nastavenie formularu do stavu cakania
					this.CALLAZA_p_SboForm.Freeze(true);
					// bZmrazeny lets the finally block unfreeze the form when an exception would
					// otherwise leave it frozen.
					bZmrazeny = true;
					// Any other last character skips the recalculation, but the form is still
					// frozen and then released.
					if (sItemInUID == "1" || sItemInUID == "2" || sItemInUID == "3" || sItemInUID == "4" || sItemInUID == "9" || sItemInUID == "A")
					{
						// The queue starts with the edited row's 12-character code as its only
						// entry.
						arWhere.Add(callaza_a_sItemUID.Substring(0, 12));
						//Riadkove sumacie CALLAZA_E0XXX1,2 sa realizuju len pre stlpce 1 a 2, pre Ucozne obdobie
						if (sItemInUID == "1" || sItemInUID == "2")
						{
							//Ak sa nejedna o Sumacny riadok tak vypocitaj ho
							if (callaza_i_dtValuesPVZS.Select("ItemOUT='" + arWhere[0].ToString() + "'").Length == 0)
							{
								// Example: when columns 1 and 2 hold 100 and 50, the value 150
								// goes into column 3 with company currency, or into column 9
								// otherwise, in both the item and the result row. This runs only
								// when the edited row is not itself a computed ItemOUT.
								if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
								{
									dVal = base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0, 12) + "1").CALLAZA_p_ValueConverted) + base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0, 12) + "2").CALLAZA_p_ValueConverted);
									this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0, 12) + "3").CALLAZA_p_ValueConverted = dVal.ToString();
									callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "3"] = (double)dVal;
								}
								else
								{
									dVal = base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0, 12) + "1").CALLAZA_p_ValueConverted) + base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0, 12) + "2").CALLAZA_p_ValueConverted);
									this.CALLAZA_p_Items.Item(callaza_a_sItemUID.Substring(0, 12) + "9").CALLAZA_p_ValueConverted = dVal.ToString();
									callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "9"] = (double)dVal;
								}
							}
						}
						//Ak je nastavena firemna mena, tak je zaroven sItemInUID = 3
						if ((sItemInUID == "1" || sItemInUID == "2" || sItemInUID == "3") && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
						{
							// sItemInUIDFO names a second column recalculated alongside the edited
							// one. Editing 1, 2 or 3 with company currency gives 3; otherwise,
							// editing 1, 2 or 9 with system currency gives 9; editing 4 or A pairs
							// with itself. When none of these cases applies, it stays empty.
							sItemInUIDFO = "3";
						}
						//Ak je nastavena systemova mena, tak je sItemInUID = 9 alebo A vzdy
						else if ((sItemInUID == "1" || sItemInUID == "2" || sItemInUID == "9") && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
						{
							sItemInUIDFO = "9";
						}
						else if (sItemInUID == "4")
						{
							sItemInUIDFO = "4";
						}
						else if (sItemInUID == "A")
						{
							sItemInUIDFO = "A";
						}
						//Cyklus loop
						while (arWhere.Count > 0)
						{
							foreach (object objWhere in arWhere)
							{
								foreach (DataRow drRow in callaza_i_dtValuesPVZS.Select("ItemIN='" + objWhere.ToString() + "'"))
								{
									// CALLAZA_E994 and CALLAZA_E995 are recomputed but never
									// queued, so no further row is derived from them in this loop.
									if ((drRow["ItemOUT"].ToString() != "CALLAZA_E994") && (drRow["ItemOUT"].ToString() != "CALLAZA_E995"))
									{
										arWhereNew.Add(drRow["ItemOUT"]);
									}
									// Each ItemOUT is rebuilt from all of its mapped inputs rather
									// than adjusted by the change alone. An ItemOUT reached from
									// several queued inputs in one pass is recomputed, and queued,
									// once for each of them.
									sItemOUTUID = drRow["ItemOUT"].ToString() + sItemInUID;
									dVal = 0;
									//Kladne
									foreach (DataRow drRow2 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + drRow["ItemOUT"].ToString() + "'"))
									{
										// Example for column 1: if CALLAZA_E020 has inputs
										// CALLAZA_E010 with + and CALLAZA_E011 with -, holding 300
										// and 120, then CALLAZA_E0201 becomes 180. For E994 and
										// E995, a + input adds its absolute value, so -40 counts
										// as 40. Any operation other than + or - is ignored.
										switch (drRow2["Operacia"].ToString())
										{
											case "+":
												if ((drRow["ItemOUT"].ToString() == "CALLAZA_E994") || (drRow["ItemOUT"].ToString() == "CALLAZA_E995"))
												{
													dVal = dVal + Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drRow2["ItemIN"].ToString() + sItemInUID).CALLAZA_p_ValueConverted));
													dValFO = dValFO + Math.Abs(base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drRow2["ItemIN"].ToString() + sItemInUIDFO).CALLAZA_p_ValueConverted));
												}
												else
												{
													dVal = dVal + base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drRow2["ItemIN"].ToString() + sItemInUID).CALLAZA_p_ValueConverted);
													dValFO = dValFO + base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drRow2["ItemIN"].ToString() + sItemInUIDFO).CALLAZA_p_ValueConverted);
												}
												break;
											case "-":
												dVal = dVal - base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drRow2["ItemIN"].ToString() + sItemInUID).CALLAZA_p_ValueConverted);
												dValFO = dValFO - base.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items.Item(drRow2["ItemIN"].ToString() + sItemInUIDFO).CALLAZA_p_ValueConverted);
												break;
										}
									}
									// The sum is written as text to the item and as a double to
									// the result row, so the screen and the print see the same
									// number.
									this.CALLAZA_p_Items.Item(sItemOUTUID).CALLAZA_p_ValueConverted = dVal.ToString();
									callaza_i_drResultVykazZiSt[sItemOUTUID] = (double)dVal;
									dVal = 0;
									if (sItemInUID != sItemInUIDFO) 
									{
										// The paired column gets the same combination of its own
										// inputs. For example, editing column 1 with company
										// currency also rebuilds column 3 of every reached
										// ItemOUT.
										this.CALLAZA_p_Items.Item(drRow["ItemOUT"].ToString() + sItemInUIDFO).CALLAZA_p_ValueConverted = dValFO.ToString();
										callaza_i_drResultVykazZiSt[drRow["ItemOUT"].ToString() + sItemInUIDFO] = (double)dValFO;
										dValFO = 0;
									}
								}
							}
							// Clone gives arWhere its own list before arWhereNew is cleared.
							// Assigning the reference alone would leave both names on the same
							// emptied list, and the loop would stop after one pass.
							arWhere.Clear();
							arWhere = (ArrayList)arWhereNew.Clone();
							arWhereNew.Clear();
						}
					}

					// Nastavenie formularu do stavu updatu
					this.CALLAZA_p_SboForm.Freeze(false);
					bZmrazeny = false;
					// Update runs only after unfreezing, so the screen redraws once with all
					// recalculated values.
					this.CALLAZA_p_SboForm.Update();
					this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
			}
			catch (Exception ex)
			{
				// The wrapped message is what the caller's handler receives; the form is still
				// released by the finally block below.
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + ex.Message);
			}
			finally
			{
				if (bZmrazeny == true)
				{
					this.CALLAZA_p_SboForm.Freeze(false);
				}
			}
		}
		#endregion
	}
}
