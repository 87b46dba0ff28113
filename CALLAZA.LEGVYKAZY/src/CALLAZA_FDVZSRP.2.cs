/*
 * Shows one result row from the parent CALLAZA_FDPVZS form, lets the user edit its amounts, and
 * recalculates the total rows that depend on each edited amount. On load, it copies header values
 * and the parent's first result row into the form items. It also builds a label table and sets
 * which amount columns are visible, enabled and how wide, based on the parent's currency and
 * rounding flags. Validation and combo events write each edit either into the
 * callaza_i_htPrvaStrana header table or into the result row, so both stay in step with the
 * screen. Print, save and load buttons hand that row, header table and label table to the report
 * classes, and loading from XML copies item values back into the row.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
	public partial class CALLAZA_FDVZSRP : CALLAZA_Form
	{
		#region Class variables

		/// <summary>
		/// Scratch holder for the last localized message fetched. Several methods overwrite it, so
		/// its content only means something right after it is set.
		/// </summary>
		protected string callaza_i_sErrMsg = string.Empty;

		/// <summary>
		/// Set in CALLAZA_m_LoadForm from the add-on templates directory and passed to the XML
		/// generator on both save buttons.
		/// </summary>
		private string callaza_i_TemplateDir = "";

		/// <summary>
		/// Set in CALLAZA_m_LoadForm from the add-on reports directory and passed as the output
		/// directory for generated XML.
		/// </summary>
		private string callaza_i_OutputDir = "";

		/// <summary>
		/// Label table for the printed report, with one row per amount row found on load. It is
		/// keyed by the row number plus a section letter, such as "012A", so adding the same key
		/// twice makes Rows.Add throw.
		/// </summary>
		private DataTable callaza_i_dtPopisy = null;

		/// <summary>
		/// Header values keyed by item ID and handed to the print routine. Keys are added only in
		/// CALLAZA_m_LoadForm; the event handlers later update only keys that already exist.
		/// </summary>
		protected Hashtable callaza_i_htPrvaStrana = new Hashtable();

		#endregion

		/// <summary>
		/// Stores the typed add-on, resolves the parent form, then defines the label table's four
		/// text columns with Riadok as its primary key.
		/// </summary>
		public CALLAZA_FDVZSRP(LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) :
			base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// The typed add-on is kept so that CALLAZA_p_AddOn and CALLAZA_p_Bussiness can reach
			// LEGVYKAZY-specific members.
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// Reads CALLAZA_p_ParentObject, so it has to come after the base constructor, which
			// received the parent object.
			CALLAZA_m_SettingParentForms();

			callaza_i_dtPopisy = new DataTable("Popisy");
			callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Ucet", typeof(string));
			callaza_i_dtPopisy.Columns.Add("NazovItemu", typeof(string));
			callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { callaza_i_dtPopisy.Columns["Riadok"] };
		}

		private void CALLAZA_m_SettingParentForms()
		{
			// The parent is used only when its runtime type is exactly CALLAZA_FDPVZS. Otherwise
			// CALLAZA_p_ParentFormFDPVZS stays unset and the form loads with no data.
			if (base.CALLAZA_p_ParentObject != null && base.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
			{
				callaza_i_clsFDPVZS = (CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS)base.CALLAZA_p_ParentObject;
			}
		}

		public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get
			{
				return this.callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Shortcut to the business object, used for stored procedures, Yes/No captions and the
		/// report classes.
		/// </summary>
		public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get
			{
				return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}
		
		/// <summary>
		/// Parent form (CALLAZA_FDPVZS, if exist)
		/// </summary>
		public CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
		{
			get
			{
				return this.callaza_i_clsFDPVZS;
			}
		}

		#region Method from CALLAZA_Form

		/// <summary>
		/// Fills and configures the form from the parent before the base class's load handling
		/// runs.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Folder tabs CALLAZA_FS1 to CALLAZA_FS5 switch the form to pane level 1 to 5 before the
		/// press is processed further.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_FS1":
						CALLAZA_p_SboForm.PaneLevel = 1;
						break;
					case "CALLAZA_FS2":
						CALLAZA_p_SboForm.PaneLevel = 2;
						break;
					case "CALLAZA_FS3":
						CALLAZA_p_SboForm.PaneLevel = 3;
						break;
					case "CALLAZA_FS4":
						CALLAZA_p_SboForm.PaneLevel = 4;
						break;
					case "CALLAZA_FS5":
						CALLAZA_p_SboForm.PaneLevel = 5;
						break;
				}
			}
			catch (Exception clsError)
			{
				// A failure is reported in a message box instead of propagating out of the event.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsError.Message, 1, "", "", "");
			}
			finally
			{
				// The base handler runs in finally, so BubbleEvent is assigned even when switching
				// panes throws.
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Dispatches button presses after the action: print, save XML, load XML, and save the _VV
		/// part.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BPRNT":
					// A value of 1 means go ahead. When rounding is on, printing proceeds without
					// asking.
					int liRes = 1;
					if (!callaza_i_bZaokruhlovanie)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						// MessageBox returns the 1-based index of the pressed button, so 1 is the
						// Yes caption and 2 is the No caption.
						liRes = base.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
					}
					if (liRes == 1)
						CALLAZA_m_PrintVykazZS();
					break;
				case "CALLAZA_BUS":
					CALLAZA_m_SaveVykazZS();
					break;
				case "CALLAZA_BNS":
					CALLAZA_m_LoadVykazZS();
					break;
				// Saves under the template name with the suffix _VV, the counterpart of
				// CALLAZA_m_LoadVykazZSVV.
				case "CALLAZA_BUPO":
					CALLAZA_m_SaveVykazZSVV();
					break;
			}

			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Routes a changed value. Amount fields whose ID contains CALLAZA_E0 trigger
		/// recalculation, which also stores the value. Tracked header fields update
		/// callaza_i_htPrvaStrana. Every other field is written into the result row under its item
		/// ID.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged)
			{
				if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
					CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
				else if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
					callaza_i_htPrvaStrana[pVal.ItemUID] = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
				else
					callaza_i_drResultVykazZiSt[pVal.ItemUID] = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// For tracked combos, the stored header value is the combo description. CALLAZA_CR and
		/// CALLAZA_CRZ instead store the paired label's caption minus its first character, followed
		/// by the combo value. For example, caption "#ab" and value "cd" give "abcd".
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged)
			{
				if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
				{
					switch (pVal.ItemUID)
					{
						case "CALLAZA_CR":
							callaza_i_htPrvaStrana["CALLAZA_CR"] = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
							break;
						case "CALLAZA_CRZ":
							callaza_i_htPrvaStrana["CALLAZA_CRZ"] = CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
							break;
						default:
							callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
							break;
					}
				}
			}

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region Loading Form
		/// <summary>
		/// Runs only useful work when a CALLAZA_FDPVZS parent exists. It copies header data into
		/// items and callaza_i_htPrvaStrana, then loads the parent's first result row into the
		/// amount fields while building the label table and setting column layout.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// All six flags are false, so every toolbar icon handled by the base switch is
				// turned off.
				base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (CALLAZA_p_ParentFormFDPVZS != null)
				{
					// The template name comes from the parent and is locked. CALLAZA_m_LoadVykazZS
					// unlocks it only while loading a file.
					base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
					base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

					// This flag also decides whether printing asks for confirmation in the press
					// handler.
					this.callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
					// Without rounding, a localized note is placed in CALLAZA_EOM2, and both
					// CALLAZA_EOM2 and CALLAZA_EULC are disabled.
					if (!this.callaza_i_bZaokruhlovanie)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
						this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC", false);
					}

					base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
					// Hashtable.Add throws on an existing key, so this block can run only once per
					// form instance.
					callaza_i_htPrvaStrana.Add("CALLAZA_EMES", base.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value);

					base.CALLAZA_p_Items["CALLAZA_EROK"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
					callaza_i_htPrvaStrana.Add("CALLAZA_EROK", base.CALLAZA_p_Items["CALLAZA_EROK"].CALLAZA_p_Value);

					// The period text is a localized prefix followed by the caption of the parent
					// option button chosen by CALLAZA_p_iTypOdDo 1, 2 or 3. Any other value leaves
					// CALLAZA_EODD as it was, but it is still recorded.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
					switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
					{
						case 1:
							base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
							break;
						case 2:
							base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
							break;
						case 3:
							base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
							break;
					}
					callaza_i_htPrvaStrana.Add("CALLAZA_EODD", base.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
					
					callaza_i_htPrvaStrana.Add("CALLAZA_CD", base.CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CM", base.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
					// Uses the same caption-minus-first-character plus value format as the combo
					// handler, so later changes overwrite it consistently.
					callaza_i_htPrvaStrana.Add("CALLAZA_CR", CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);

					callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_EM", this.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value);

					callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", base.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", base.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);

					callaza_i_htPrvaStrana.Add("CALLAZA_CPF", base.CALLAZA_p_Items["CALLAZA_CPF"].CALLAZA_p_Value);

					// When rounding is off, the CALLAZA_LZAO caption is replaced with a localized
					// text.
					if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
						this.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");

					// Everything below needs at least one result row, and only the first row is
					// used.
					if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
					{
						// Dependency rows are fetched at most once, and only when editing is
						// allowed, so the enable check below can consult callaza_i_dtDistinctPVZS.
						if (!callaza_i_bValuesPVZS && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
							CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);

						// DataRow is a reference, so this is the parent's own row: edits made here
						// also change the parent's table.
						callaza_i_drResultVykazZiSt = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
						foreach (DataColumn dataColumn in callaza_i_drResultVykazZiSt.Table.Columns)
						{
							// Only columns with a same-named form item are displayed. Other
							// columns stay only in the row.
							if (base.CALLAZA_p_Items.CALLAZA_m_Contains(dataColumn.ColumnName))
							{
								base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultVykazZiSt[dataColumn.ColumnName].ToString();
								// Amount columns are those whose name contains CALLAZA_E0 or
								// CALLAZA_E9.
								if (dataColumn.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || dataColumn.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
								{
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
									{
										// When sum-row updates are "Y", every amount field is
										// enabled. Otherwise a field is enabled only if its
										// 12-character row prefix, such as "CALLAZA_E012" for
										// "CALLAZA_E0123", never appears as an ItemOUT, meaning it
										// is not a computed total. If the distinct table is null
										// or empty, the field keeps its current state.
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
										{
											base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
										}
										else if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0 && callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + dataColumn.ColumnName.Substring(0, 12) + "'").Length == 0)
										{
											base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
										}
									}

									// The trailing column character decides which label set
									// describes the row: 1 means section A (labels "LA"), 5 means
									// section B ("LB") and 7 means section C ("LC"). Characters
									// 9-11 of the name give the 3-digit row number.
									switch (dataColumn.ColumnName.Substring(dataColumn.ColumnName.Length - 1, 1))
									{
										case "1":
											// For example, column "CALLAZA_E0121" gives Riadok
											// "012A", Popis from CALLAZA_LA012, Ucet from
											// CALLAZA_LA012U, and NazovItemu "CALLAZA_LA012".
											string lsCastVykazu_11 = dataColumn.ColumnName.Substring(9, 3);

											DataRow drPopis_11 = callaza_i_dtPopisy.NewRow();
											drPopis_11["Riadok"] = lsCastVykazu_11 + "A";
											drPopis_11["Popis"] = base.CALLAZA_p_Items["CALLAZA_LA" + lsCastVykazu_11].CALLAZA_p_SboStaticText.Caption;

											// The listed rows have no account label item, so Ucet
											// stays null for them.
											if (lsCastVykazu_11 != "031" && lsCastVykazu_11 != "994" && lsCastVykazu_11 != "058" && lsCastVykazu_11 != "059" && lsCastVykazu_11 != "062" && lsCastVykazu_11 != "995") //ze neobsahuje ucty
												drPopis_11["Ucet"] = base.CALLAZA_p_Items["CALLAZA_LA" + lsCastVykazu_11 + "U"].CALLAZA_p_SboStaticText.Caption;

											drPopis_11["NazovItemu"] = "CALLAZA_LA" + lsCastVykazu_11;
											callaza_i_dtPopisy.Rows.Add(drPopis_11);
											break;
										case "5":
											string lsCastVykazu_5 = dataColumn.ColumnName.Substring(9, 3);

											DataRow drPopis_5 = callaza_i_dtPopisy.NewRow();
											drPopis_5["Riadok"] = lsCastVykazu_5 + "B";
											drPopis_5["Popis"] = base.CALLAZA_p_Items["CALLAZA_LB" + lsCastVykazu_5].CALLAZA_p_SboStaticText.Caption;

											// Section B rows 012 and 996 have no account label, so
											// Ucet stays null.
											if (lsCastVykazu_5 != "012" && lsCastVykazu_5 != "996") //ze neobsahuje ucty
												drPopis_5["Ucet"] = base.CALLAZA_p_Items["CALLAZA_LB" + lsCastVykazu_5 + "U"].CALLAZA_p_SboStaticText.Caption;

											drPopis_5["NazovItemu"] = "CALLAZA_LB" + lsCastVykazu_5;
											callaza_i_dtPopisy.Rows.Add(drPopis_5);
											break;
										case "7":
											string lsCastVykazu_7 = dataColumn.ColumnName.Substring(9, 3);

											DataRow drPopis_7 = callaza_i_dtPopisy.NewRow();
											drPopis_7["Riadok"] = lsCastVykazu_7 + "C";
											drPopis_7["Popis"] = base.CALLAZA_p_Items["CALLAZA_LC" + lsCastVykazu_7].CALLAZA_p_SboStaticText.Caption;

											// These section C rows have no account label, so Ucet
											// stays null.
											if (lsCastVykazu_7 != "005" && lsCastVykazu_7 != "006" && lsCastVykazu_7 != "008" && lsCastVykazu_7 != "014") //ze neobsahuje ucty
												drPopis_7["Ucet"] = base.CALLAZA_p_Items["CALLAZA_LC" + lsCastVykazu_7 + "U"].CALLAZA_p_SboStaticText.Caption;

											drPopis_7["NazovItemu"] = "CALLAZA_LC" + lsCastVykazu_7;
											callaza_i_dtPopisy.Rows.Add(drPopis_7);
											break;
									}

									// With company currency, columns ending 3 to 8 are shown. They
									// are widened to 178 when the system-currency set is not
									// shown.
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
									{
										switch (dataColumn.ColumnName.Substring(dataColumn.ColumnName.Length - 1, 1))
										{
											case "3":
											case "4":
											case "5":
											case "6":
											case "7":
											case "8":
												base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;
												if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
													base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Width = 178;
												break;
										}
									}
									// With system currency, columns ending 9 and A to E are shown.
									// When they are the only set, each moves 90 to the left and
									// widens to 178.
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
									{
										switch (dataColumn.ColumnName.Substring(dataColumn.ColumnName.Length - 1, 1))
										{
											case "9":
											case "A":
											case "B":
											case "C":
											case "D":
											case "E":
												base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Visible = true;
												if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
												{
													base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Left = base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Left - 90;
													base.CALLAZA_p_Items[dataColumn.ColumnName].CALLAZA_p_SboItem.Width = 178;
												}
												break;
										}
									}
								}
							}
						}

						// Save and load buttons are disabled when system currency is shown or
						// rounding is off. Print is disabled only when system currency is shown.
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
						{
							this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
							this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
							this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
						}
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
						{
							this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
						}

						// Items ending 1 follow the company-currency flag and items ending 2
						// follow the system-currency flag. The company set is widened only when it
						// is shown alone.
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
						{
							this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
							this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;

							this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
							this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;

							this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
							this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;

							this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
							this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
						}
						else
						{
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
							{
								this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
							}

							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
							{
								this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;

								this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 178;
								this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 178;
								this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 178;
								this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 178;
							}

						}

						// When the parent's CALLAZA_p_UdajePO is "3" and a file path is set, the
						// _VV part is loaded from that file straight away.
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
						{
							CALLAZA_m_LoadVykazZSVV();
						}

						// The form always opens on the first pane once data is present.
						base.CALLAZA_p_SboForm.PaneLevel = 1;
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}
		#endregion

		#region Print_Save_Load Methods

		/// <summary>
		/// Runs the stored procedure named from the add-on prefix, the add-on code and a fixed
		/// suffix, with the template as its only parameter. It keeps the full dependency table and
		/// builds callaza_i_dtDistinctPVZS from the first row of each run of equal third-column
		/// values. Only consecutive rows are merged, so values X, X, Y, X give three rows: X, Y, X.
		/// </summary>
		private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
		{
			try
			{
				ArrayList alParams = new ArrayList();

				DataRow[] drRows;
				string lsItemOUT = "";

				alParams.Add(callaza_a_sTemplateVZS);
				CALLAZA_ResultSP clsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", alParams, false);

				if (!clsResult.CALLAZA_p_IsError)
				{
					callaza_i_dtValuesPVZS = clsResult.CALLAZA_p_ResultTable;
					// Clone copies only the schema, so the distinct table starts empty.
					callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();
					drRows = callaza_i_dtValuesPVZS.Select();
					for (int i = 0; i < drRows.Length; i++)
					{
						if (lsItemOUT != drRows[i].ItemArray[2].ToString())
						{
							callaza_i_dtDistinctPVZS.ImportRow(drRows[i]);
							lsItemOUT = drRows[i].ItemArray[2].ToString();
						}
					}
					// Set only on success, so a failed call is retried on the next edit and its
					// error box shows again.
					callaza_i_bValuesPVZS = true;
				}
				else
				{
					// On error, the dependency tables keep their previous contents and the flag
					// stays false.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Shows a status message, passes the result row, header table and label table to the print
		/// class, and clears the status bar in finally whether or not printing succeeded.
		/// </summary>
		private void CALLAZA_m_PrintVykazZS()
		{
			try
			{
				base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				//--- Tlac vystupnej zostavy
				CALLAZA_TlacVykazZiStROPO clsTlacVykazZiStROPO = new CALLAZA_TlacVykazZiStROPO(CALLAZA_p_Bussiness);

				clsTlacVykazZiStROPO.CALLAZA_m_TlacVykazZiStROPO(callaza_i_drResultVykazZiSt, callaza_i_htPrvaStrana, callaza_i_dtPopisy);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				//--- Informovanie in statusbar-e o skonceni procesoru
				base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Generates XML for the template named in CALLAZA_ESAB from this form's items into the
		/// output directory. Status text is shown during the run and cleared afterwards.
		/// </summary>
		private void CALLAZA_m_SaveVykazZS()
		{
			try
			{
				//--- Informovanie in statusbar-e o vykonavani procesoru
				base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				//--- Informovanie in statusbar-e o skonceni procesoru
				base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Same as CALLAZA_m_SaveVykazZS but under the template name plus "_VV", and with no status
		/// bar text.
		/// </summary>
		private void CALLAZA_m_SaveVykazZSVV()
		{
			string lsCastVykazu = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

			try
			{
				CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_Vykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, lsCastVykazu, callaza_i_TemplateDir, callaza_i_OutputDir);

			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Chooses an XML file. When the business output directory is empty, the dialog opens in
		/// the add-on reports directory; when that directory exists, it opens there. Otherwise a
		/// message shows the path in place of %par1% and nothing is loaded. After loading, the
		/// file's values are copied from the items back into the result row.
		/// </summary>
		private void CALLAZA_m_LoadVykazZS()
		{
			string lsTemplatesDirectory = string.Empty;
			string lsFilePath = string.Empty;

			try
			{
				lsTemplatesDirectory = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				if (lsTemplatesDirectory.Equals(string.Empty))
				{
					lsFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
				}
				else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(lsTemplatesDirectory))
				{
					lsFilePath = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(lsTemplatesDirectory + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml", null);
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", lsTemplatesDirectory), 1, "", "", "");
				}

				// An empty path skips loading, but the finally block below still runs its cleanup.
				if (!lsFilePath.Equals(string.Empty))
				{
					CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
					// The template field is enabled and clicked before loading. The finally block
					// disables it again.
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

					base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					// Freezing stops the form redrawing for every item that the loader sets.
					CALLAZA_p_SboForm.Freeze(true);
					CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					callaza_Vykazy.CALLAZA_m_LoadVykaz(this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, lsFilePath);
					// Copies loaded values back into the result row so that print and save use
					// them. Items that are not columns of the row are skipped.
					foreach (CALLAZA.Base.Form.CALLAZA_Item dataItem in CALLAZA_p_Items)
					{
						if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(dataItem.CALLAZA_p_ItemUID))
						{
							callaza_i_drResultVykazZiSt[dataItem.CALLAZA_p_ItemUID] = dataItem.CALLAZA_p_ValueConverted;
						}
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// Freeze is always released, even on failure, so the form does not stay frozen.
				// CALLAZA_EICO is clicked to move focus away from the field that is disabled right
				// after.
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
				this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_SboForm.Update();
				base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}
		
		/// <summary>
		/// Opens the XML file dialog in the given directory with a fixed filter caption and returns
		/// the chosen path.
		/// </summary>
		private string CALLAZA_m_GetFile(string callaza_a_sDirectoryPath)
		{
			string lsReturnFile = "";
			try
			{
				lsReturnFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_a_sDirectoryPath, "Súbory typu .XML", "xml", null);
			}
			catch (Exception e)
			{
				throw e;
			}

			return lsReturnFile;
		}

		/// <summary>
		/// Loads the _VV part from the parent's stored file path without a dialog or status text,
		/// then copies item values into the result row. Unlike CALLAZA_m_LoadVykazZS, it does not
		/// change CALLAZA_ESAB.
		/// </summary>
		private void CALLAZA_m_LoadVykazZSVV()
		{
			string lsCastVykazu = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

			try
			{
				string lsFilePath = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

				CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
				CALLAZA_p_SboForm.Freeze(true);

				//--- Vloz Vystup
				CALLAZA_Vykazy callaza_Vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_Vykazy.CALLAZA_m_LoadVykaz(this, lsCastVykazu, lsFilePath);
				foreach (CALLAZA.Base.Form.CALLAZA_Item dataItem in CALLAZA_p_Items)
				{
					if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(dataItem.CALLAZA_p_ItemUID))
					{
						callaza_i_drResultVykazZiSt[dataItem.CALLAZA_p_ItemUID] = dataItem.CALLAZA_p_ValueConverted;
					}
				}
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
				CALLAZA_p_SboForm.Update();
			}
		}

		#endregion

		/// <summary>
		/// Recalculates the subtotal rows that depend on the edited amount, using the dependency
		/// rows loaded by CALLAZA_m_GetValuesPVZS (columns ItemIN, ItemOUT, CastIN, CastOUT,
		/// Operacia). Item IDs are a 12-character row prefix plus one trailing character that
		/// selects the column, so "CALLAZA_E0123" means row "CALLAZA_E012" in column "3". The
		/// edited value is written to the result row first, and the totals then propagate level by
		/// level until no dependent rows are left.
		/// </summary>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			// Each section has a pair of worklists. Start holds the row prefixes to process in the
			// current pass; Next collects the totals found, which become the next pass's Start.
			ArrayList alItemStart = new ArrayList();
			ArrayList alItemNext = new ArrayList();

			ArrayList alItemStart5 = new ArrayList();
			ArrayList alItemNext5 = new ArrayList();

			ArrayList alItemStart7 = new ArrayList();
			ArrayList alItemNext7 = new ArrayList();

			// The column character of the edited field, for example "3" for CALLAZA_E0123.
			string lsCastVykazu = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
			string lsColumnNameNext = "";
			double ldSuma = 0.00;

			// A secondary total for the paired column psItemNext, built alongside ldSuma for
			// section A totals.
			double ldSumaD = 0.00;
			// Records whether Freeze(true) ran, so the catch block unfreezes only a form that was
			// frozen here.
			bool lbFrozen = false;

			// psItemStart is the column where section C totals are written. psItemNext is the
			// paired column that is also summed for section A totals.
			string psItemStart = string.Empty;
			string psItemNext = string.Empty;

			try
			{
				// Fetches the dependency rows on the first edit if the load step did not fetch
				// them.
				if (!this.callaza_i_bValuesPVZS)
					CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);

				//--- Ulozi hodnotu do results DataTable
				callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

				// With no dependency rows, nothing is recalculated, and the stored edit is the
				// only change.
				if (callaza_i_dtValuesPVZS != null && callaza_i_dtValuesPVZS.Rows.Count > 0)
				{
					//--- Informovanie in statusbar-e o vykonavani procesoru
					base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
					CALLAZA_p_SboForm.Freeze(true);
					lbFrozen = true;

					// Columns 1 to 4, 9 and A start in section A; 5, 6, B and C start in section
					// B; 7, 8, D and E start in section C.
					switch (lsCastVykazu)
					{
						case "1":
						case "2":
						case "3":
						case "4":
						case "9":
						case "A":
							//--- vypocet sumacneho riadku
							alItemStart.Add(callaza_a_sItemUID.Substring(0, 12));
							// For an edit in column 1 or 2 of a row that is not itself a total,
							// the row sum of columns 1 and 2 goes to column 3 under company
							// currency and to column 9 otherwise. For example, 100 and 50 give
							// 150.
							if (lsCastVykazu == "1" || lsCastVykazu == "2")
							{
								if (callaza_i_dtValuesPVZS.Select("ItemOUT='" + alItemStart[0].ToString() + "'").Length == 0)
								{
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
									{
										ldSuma = base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);
										base.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "3"].CALLAZA_p_ValueConverted = ldSuma.ToString();
										callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "3"] = (double)ldSuma;
									}
									else
									{
										ldSuma = base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);
										base.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "9"].CALLAZA_p_ValueConverted = ldSuma.ToString();
										callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "9"] = (double)ldSuma;
									}
								}
							}
							// Picks the column pair. Under company currency, edits in 1 to 3 use 7
							// and 3; under system currency, edits in 1, 2 or 9 use D and 9. Column
							// 4 uses 8 and 4, and column A uses E and A. If none match, both stay
							// empty.
							if ((lsCastVykazu == "1" || lsCastVykazu == "2" || lsCastVykazu == "3") && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
							{
								psItemStart = "7";
								psItemNext = "3";
							}
							else if ((lsCastVykazu == "1" || lsCastVykazu == "2" || lsCastVykazu == "9") && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
							{
								psItemStart = "D";
								psItemNext = "9";
							}
							else if (lsCastVykazu == "4")
							{
								psItemStart = "8";
								psItemNext = "4";
							}
							else if (lsCastVykazu == "A")
							{
								psItemStart = "E";
								psItemNext = "A";
							}
							break;
						case "5":
						case "6":
						case "B":
						case "C":
							// Section B only recalculates the edited column, through lsCastVykazu.
							alItemStart5.Add(callaza_a_sItemUID.Substring(0, 12));
							break;
						case "7":
						case "8":
						case "D":
						case "E":
							alItemStart7.Add(callaza_a_sItemUID.Substring(0, 12));
							// Section C totals are written in the edited column itself.
							psItemStart = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
							break;
					}

					// Each pass moves one dependency level up, and the loop ends once a pass finds
					// no further totals in any section. It ends only if the dependency rows
					// contain no cycle.
					while (alItemStart.Count > 0 || alItemStart5.Count > 0 || alItemStart7.Count > 0)
					{
						//--- Prepocitanie suctu riadkov "A" pre prvu cast vykazu
						foreach (object lsColumnName in alItemStart)
						{
							// For every section A total fed by this row, the total is rebuilt from
							// all of its inputs rather than by adding the change.
							foreach (DataRow drRow7 in callaza_i_dtValuesPVZS.Select("ItemIN='" + lsColumnName.ToString() + "' AND CastOUT='A'"))
							{
								//--- Pridaj riadok do alItemNext
								if (drRow7["ItemOUT"].ToString() != "CALLAZA_E994" && drRow7["ItemOUT"].ToString() != "CALLAZA_E995")
									alItemNext.Add(drRow7["ItemOUT"]);

								lsColumnNameNext = drRow7["ItemOUT"].ToString() + lsCastVykazu;
								ldSuma = 0.00;
								// The ItemIN<>'' condition skips dependency rows that carry no
								// input.
								foreach (DataRow drRow8 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + drRow7["ItemOUT"].ToString() + "' AND CastOUT='A' AND ItemIN<>''"))
								{
									switch (drRow8["Operacia"].ToString())
									{
										case "+":
											// For these two totals, "+" inputs are added as
											// absolute values, so inputs 40 and -10 give 50
											// instead of 30.
											if (drRow7["ItemOUT"].ToString() == "CALLAZA_E994" || drRow7["ItemOUT"].ToString() == "CALLAZA_E995")
											{
												ldSuma = ldSuma + Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + lsCastVykazu].CALLAZA_p_ValueConverted));
												ldSumaD = ldSumaD + Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemNext].CALLAZA_p_ValueConverted));
											}
											else
											{
												ldSuma = ldSuma + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + lsCastVykazu].CALLAZA_p_ValueConverted);
												ldSumaD = ldSumaD + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemNext].CALLAZA_p_ValueConverted);
											}
											break;
										case "-":
											ldSuma = ldSuma - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + lsCastVykazu].CALLAZA_p_ValueConverted);
											// For the "-" operation, the secondary total ldSumaD
											// subtracts the value in the psItemNext column, as
											// "+" adds it.
											ldSumaD = ldSumaD - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemNext].CALLAZA_p_ValueConverted);
											break;
									}
								}
								base.CALLAZA_p_Items[lsColumnNameNext].CALLAZA_p_ValueConverted = ldSuma.ToString();
								callaza_i_drResultVykazZiSt[lsColumnNameNext] = (double)ldSuma;
								ldSuma = 0.00;

								// The paired column is written only when it differs from the
								// edited column, so the same cell is not written twice with
								// different sums.
								if (lsCastVykazu != psItemNext)
								{
									base.CALLAZA_p_Items[drRow7["ItemOUT"].ToString() + psItemNext].CALLAZA_p_ValueConverted = ldSumaD.ToString();
									callaza_i_drResultVykazZiSt[drRow7["ItemOUT"].ToString() + psItemNext] = (double)ldSumaD;
									ldSumaD = 0.00;
								}
							}

							// Section C totals that take section A rows as input are recalculated
							// in column psItemStart and queued for the section C passes.
							foreach (DataRow drRow7 in callaza_i_dtValuesPVZS.Select("ItemIN='" + lsColumnName.ToString() + "' AND CastOUT='C' AND CastIN='A'"))
							{
								//--- Pridaj riadok do alItemStart7
								alItemStart7.Add(drRow7["ItemOUT"]);

								lsColumnNameNext = drRow7["ItemOUT"].ToString() + psItemStart;
								ldSuma = 0.00;
								foreach (DataRow drRow8 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + drRow7["ItemOUT"].ToString() + "' AND CastOUT='C' AND ItemIN<>''"))
								{
									switch (drRow8["Operacia"].ToString())
									{
										case "+":
											// Inputs from section A are read from column
											// psItemNext; all others are read from psItemStart.
											// Under company currency, that means section A inputs
											// come from column 3 and section C inputs from column
											// 7.
											if (drRow8["CastIN"].ToString() == "A")
												ldSuma = ldSuma + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemNext].CALLAZA_p_ValueConverted);
											else
												ldSuma = ldSuma + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemStart].CALLAZA_p_ValueConverted);
											break;
										case "-":
											if (drRow8["CastIN"].ToString() == "A")
												ldSuma = ldSuma - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemNext].CALLAZA_p_ValueConverted);
											else
												ldSuma = ldSuma - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemStart].CALLAZA_p_ValueConverted);
											break;
									}

								}
								base.CALLAZA_p_Items[lsColumnNameNext].CALLAZA_p_ValueConverted = ldSuma.ToString();
								callaza_i_drResultVykazZiSt[lsColumnNameNext] = (double)ldSuma;
								ldSuma = 0.00;
							}
						}

						//--- klonuj ArrayList alItemNext do alItemStart, alItemNext vycisti
						alItemStart.Clear();
						// Clone creates a separate list, so clearing alItemNext afterwards does
						// not empty the new alItemStart.
						alItemStart = (ArrayList)alItemNext.Clone();
						alItemNext.Clear();

						//--- Prepocitanie suctu riadkov "B" pre druhu cast vykazu
						foreach (object lsColumnName5 in alItemStart5)
						{
							foreach (DataRow drRow5 in callaza_i_dtValuesPVZS.Select("ItemIN='" + lsColumnName5.ToString() + "' AND CastOUT='B'"))
							{
								//--- Pridaj riadok do alItemNext5
								if (drRow5["ItemOUT"].ToString() != "CALLAZA_E996")
									alItemNext5.Add(drRow5["ItemOUT"]);

								lsColumnNameNext = drRow5["ItemOUT"].ToString() + lsCastVykazu;
								ldSuma = 0.00;
								foreach (DataRow drRow6 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + drRow5["ItemOUT"].ToString() + "' AND CastOUT='B' AND ItemIN<>''"))
								{
									switch (drRow6["Operacia"].ToString())
									{
										case "+":
											if (drRow6["ItemOUT"].ToString() == "CALLAZA_E996")
												ldSuma = ldSuma + Math.Abs(base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow6["ItemIN"].ToString() + lsCastVykazu].CALLAZA_p_ValueConverted));
											else
												ldSuma = ldSuma + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow6["ItemIN"].ToString() + lsCastVykazu].CALLAZA_p_ValueConverted);
											break;
										case "-":
											ldSuma = ldSuma - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow6["ItemIN"].ToString() + lsCastVykazu].CALLAZA_p_ValueConverted);
											break;
									}
								}
								base.CALLAZA_p_Items[lsColumnNameNext].CALLAZA_p_ValueConverted = ldSuma.ToString();
								callaza_i_drResultVykazZiSt[lsColumnNameNext] = (double)ldSuma;
								ldSuma = 0.00;
							}
						}

						alItemStart5.Clear();
						alItemStart5 = (ArrayList)alItemNext5.Clone();
						alItemNext5.Clear();

						//--- Prepocitanie suctu riadkov "C" pre treti cast vykazu
						foreach (object lsColumnName7 in alItemStart7)
						{
							// This step considers only dependencies whose CastIN is empty or C,
							// both when choosing totals and when summing their inputs.
							foreach (DataRow drRow7 in callaza_i_dtValuesPVZS.Select("ItemIN='" + lsColumnName7.ToString() + "' AND CastOUT='C' AND CastIN IN ('', 'C')"))
							{
								//--- Pridaj riadok do alItemNext7
								alItemNext7.Add(drRow7["ItemOUT"]);

								lsColumnNameNext = drRow7["ItemOUT"].ToString() + psItemStart;
								ldSuma = 0.00;
								foreach (DataRow drRow8 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + drRow7["ItemOUT"].ToString() + "' AND CastOUT='C' AND CastIN IN ('', 'C') AND ItemIN<>''"))
								{
									switch (drRow8["Operacia"].ToString())
									{
										case "+":
											ldSuma = ldSuma + base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemStart].CALLAZA_p_ValueConverted);
											break;
										case "-":
											ldSuma = ldSuma - base.CALLAZA_m_ParseDouble(base.CALLAZA_p_Items[drRow8["ItemIN"].ToString() + psItemStart].CALLAZA_p_ValueConverted);
											break;
									}

								}
								base.CALLAZA_p_Items[lsColumnNameNext].CALLAZA_p_ValueConverted = ldSuma.ToString();
								callaza_i_drResultVykazZiSt[lsColumnNameNext] = (double)ldSuma;
								ldSuma = 0.00;
							}
						}

						alItemStart7.Clear();
						alItemStart7 = (ArrayList)alItemNext7.Clone();
						alItemNext7.Clear();
					}

					// The form is unfrozen and redrawn once, after all passes are done.
					base.CALLAZA_p_SboForm.Freeze(false);
					lbFrozen = false;
					base.CALLAZA_p_SboForm.Update();

					//--- Informovanie in statusbar-e o skonceni procesoru
					base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
			}
			catch (Exception e)
			{
				// Unfreezes and clears the status only if this method froze the form, then
				// rethrows the exception.
				if (lbFrozen)
				{
					base.CALLAZA_p_SboForm.Freeze(false);
					base.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
				throw e;
			}
		}
	}
}
