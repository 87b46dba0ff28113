/*
 * Shows and edits one report row taken from the parent CALLAZA_FDPVZS form, then recomputes
 * dependent rows, prints the report, or saves and loads it as XML. The constructor binds the
 * parent and builds the description table, and the load handler fills callaza_i_htPrvaStrana from
 * header items, copies the parent's first result row into matching items and sets which cells are
 * enabled and visible. Validate and combo handlers write user edits back into that shared DataRow
 * or the hashtable. Edits to "CALLAZA_E0" cells run CALLAZA_m_PrepocetHodnot, which walks the
 * mapping table returned by a stored procedure. Print hands the row, hashtable and descriptions to
 * the print class, and file loads copy item values back into the row, so the load handler must
 * have set the row first.
 */
using System;
using System.Data;
using System.Collections;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
  /// <summary>
  /// A multi-pane form whose state centres on callaza_i_drResultVykazZiSt: that DataRow is the same
  /// object held in the parent's result table, so each write here changes the parent's data too.
  /// </summary>
  public class CALLAZA_FDVZSRP : CALLAZA_Form
	{
		#region '*** CALLAZA_m_Members ***'

		// Button a message box returns: the first one ("Yes") is 1.
		private enum MessageBoxResult { CALLAZA_MB_Yes = 1 }

		/// <summary>
		/// Returned by the `new` properties below instead of the base class's add-on reference.
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn = null;
		/// <summary>
		/// Scratch field that holds the most recently fetched message text, then passes it on to a
		/// message box, status item or caption.
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;
		/// <summary>
		/// Becomes true only after CALLAZA_m_GetValuesPVZS succeeds; while false, each
		/// recalculation calls the stored procedure again.
		/// </summary>
		private bool callaza_i_bValuesPVZS = false;
		/// <summary>
		/// Copied from the parent on load. When false, the print button asks for confirmation and
		/// the load handler locks CALLAZA_EOM2 and CALLAZA_EULC.
		/// </summary>
		private bool callaza_i_bZaokruhlovanie = false;
		/// <summary>
		/// Read from the add-on on load and passed to CALLAZA_Vykazy by both save methods.
		/// </summary>
		private string callaza_i_TemplateDir = "";
		private string callaza_i_OutputDir = "";
		/// <summary>
		/// Mapping rows with the columns ItemIN, ItemOUT, Operacia, CastIN and CastOUT; each links
		/// an input report row to an output row with a sign.
		/// </summary>
		private DataTable callaza_i_dtValuesPVZS = null;
		/// <summary>
		/// Same schema as callaza_i_dtValuesPVZS, but holds only the first row of each run of equal
		/// values in the column at index 2; load uses it to check whether a row is itself an
		/// output.
		/// </summary>
		private DataTable callaza_i_dtDistinctPVZS = null;
		/// <summary>
		/// Stays null unless the parent object is exactly a CALLAZA_FDPVZS; most of load depends on
		/// it being set.
		/// </summary>
		private CALLAZA_FDPVZS callaza_i_clsFDPVZS = null;
		/// <summary>
		/// Stays null until load finds at least one result row; the validate handler and both file
		/// loads write into it without a null check.
		/// </summary>
		private DataRow callaza_i_drResultVykazZiSt = null;
		/// <summary>
		/// Header values keyed by item ID. Load adds the keys with Add, so a second load on the
		/// same instance would throw on a duplicate key.
		/// </summary>
		private Hashtable callaza_i_htPrvaStrana = new Hashtable();
		/// <summary>
		/// Built once during load and passed to the print class; one row per report row and sheet
		/// letter.
		/// </summary>
		private DataTable callaza_i_dtPopisy = null;
		
		#endregion
		
		#region '*** CALLAZA_m_Constructor/Destructors ***'
		
		/// <summary>
		/// Binds the parent before any load event so CALLAZA_m_LoadForm can read from it.
		/// </summary>
		public CALLAZA_FDVZSRP(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject):base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			CALLAZA_m_SettingParentForms();

			// Columns are all strings; Ucet is left DBNull for rows without an account label.
			callaza_i_dtPopisy = new DataTable("Popisy");
			callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Ucet", typeof(string));
			callaza_i_dtPopisy.Columns.Add("NazovItemu", typeof(string));
			// Riadok is the key, so each row code and sheet letter pair may appear only once.
			callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { callaza_i_dtPopisy.Columns["Riadok"] };
		}
		
		#endregion
		#region '*** CALLAZA_m_Properties ***'
		
		/// <summary>
		/// Starter (Client) AddOn Object (Getter)
		/// </summary>
		public new CALLAZA_AddOn CALLAZA_p_AddOn 
		{
			// Hides the base property with `new`; a caller holding a CALLAZA_Form reference gets
			// the base member instead.
			get 
			{
				return callaza_i_clsAddOn;
			}
		}

		/// <summary>
		/// Server AddOn Object (Getter)
		/// </summary>
		public new CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			// Reads through the add-on each time, so it follows whatever business object the
			// add-on holds.
			get 
			{
				return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
			}
		}
		
		/// <summary>
		/// FDPVZS Form Object (Getter)
		/// </summary>
		public CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
		{
			get 
			{
				return callaza_i_clsFDPVZS;
			}
		}
		#endregion
		#region '*** CALLAZA_m_Methodes ***'
		
		/// <summary>
		/// Nastavenie rodičovského formulára
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			// With no parent object, callaza_i_clsFDPVZS stays null.
			if (this.CALLAZA_p_ParentObject != null)
			{
				string callaza_l_sTypeName = this.CALLAZA_p_ParentObject.GetType().FullName;
				// The parent is recognised by its full type name. Any other parent leaves
				// callaza_i_clsFDPVZS null, and the form then skips all filling.
				if (callaza_l_sTypeName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS")
				{
					callaza_i_clsFDPVZS = (CALLAZA_FDPVZS)this.CALLAZA_p_ParentObject;
				}
			}
		}
		
		/// <summary>
		/// Form Load Event Handler
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{  
			// Items are filled before the base load handler runs.
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

    /// <summary>
    /// Item Pressed Event Handler Before Action is true
    /// </summary>
    /// <param name="pVal">Event Parameter</param>
    /// <param name="BubbleEvent">Determine if Event Bubbles</param>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				
				// Each folder item selects the pane with its own number; any other item leaves the
				// pane unchanged.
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
				// Errors are shown in a one-button message box and not rethrown.
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
			}
			finally 
			{
				// Called in finally so BubbleEvent, an out parameter, is assigned on every path,
				// including after an exception.
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

    /// <summary>
    /// Item Pressed Event Handler Before Action is false
    /// </summary>
    /// <param name="pVal">Event Parameter</param>
    /// <param name="BubbleEvent">Determine if Event Bubbles</param>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BPRNT": 
					// Starts at Yes so printing proceeds without a question when
					// callaza_i_bZaokruhlovanie is true.
					int callaza_l_MessageboxResult = (int)MessageBoxResult.CALLAZA_MB_Yes;
					
					if (!callaza_i_bZaokruhlovanie)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						// A two-button box returns 1 for the first button and 2 for the second;
						// only 1 leads to printing.
						callaza_l_MessageboxResult = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
					}

					// Printing reads callaza_i_drResultVykazZiSt, callaza_i_htPrvaStrana and
					// callaza_i_dtPopisy as they stand after all edits.
					if (callaza_l_MessageboxResult == (int)MessageBoxResult.CALLAZA_MB_Yes)
						this.CALLAZA_m_PrintVykazZS();
					break;
				case "CALLAZA_BUS": 
					// Writes the form's items to XML using the template named in CALLAZA_ESAB.
					this.CALLAZA_m_SaveVykazZS();
					break;
				case "CALLAZA_BNS": 
					// Opens an XML file and copies its values into the items and the result row.
					this.CALLAZA_m_LoadVykazZS();
					break;
				case "CALLAZA_BUPO": 
					// Same as CALLAZA_BUS, but with the "_VV" template.
					this.CALLAZA_m_SaveVykazZSVV();
					break;
			}
			
			// Runs after the action. If the action throws, the exception leaves this handler
			// before base is reached.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

    /// <summary>
    /// Item Validate Event Handler Before Action is false
    /// </summary>
    /// <param name="pVal">Event Parameter</param>
    /// <param name="BubbleEvent">Determine if Event Bubbles</param>
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// Only changed values are copied; leaving an unchanged field does nothing here.
			if (pVal.ItemChanged)
			{	
				// Only edits to items whose ID contains "CALLAZA_E0" trigger a recalculation.
				if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1)
				{
					// The recalculation also stores the edited value in the result row, so no
					// separate write is needed on this branch.
					CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
				}
				else
				{
					// Header items were registered in the hashtable on load. Every other changed
					// item must match a column of the result row, because the DataRow indexer
					// throws ArgumentException for an unknown column name.
					if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
					{
						callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
					}
					else
					{
						callaza_i_drResultVykazZiSt[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
					}
				}
			}
			
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

    /// <summary>
    /// Combo Select Event Handler Before Action is false
    /// </summary>
    /// <param name="pVal">Event Parameter</param>
    /// <param name="BubbleEvent">Determine if Event Bubbles</param>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// Only combos registered on load are tracked; other combo changes are ignored here.
			if (pVal.ItemChanged)	
			{
				if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
				{
					switch (pVal.ItemUID)
					{
						case "CALLAZA_CR":
							// The stored value is the label caption without its first character,
							// followed by the selected value; for caption "a12" and value "34" it
							// stores "1234".
							callaza_i_htPrvaStrana["CALLAZA_CR"] = 
								CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) 
								+ CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
							break;

						case "CALLAZA_CRZ":
							callaza_i_htPrvaStrana["CALLAZA_CRZ"] = 
								CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) 
								+ CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
							break;

						default:
							// Other tracked combos store the selected entry's description, not its
							// value.
							callaza_i_htPrvaStrana[pVal.ItemUID] = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
							break;
					}
				}
			}

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		
		/// <summary>
		/// Initialize Form
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// Switches off all six toolbar icons this base method controls.
				this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				
				//Nastavenie parametrov
				callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				// Both directories are read once here; later changes in the add-on are not seen by
				// the save methods.
				callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				//Nastavenie pre prvú stranu z rodičovského formulára
				if (this.CALLAZA_p_ParentFormFDPVZS != null)
				{
					// The template name comes from the parent and is locked; CALLAZA_m_LoadVykazZS
					// is the only code here that unlocks it, and only during a load.
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
					
					//Zaokrúhľovanie podľa rodičovského formulára
					callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;
					if (!callaza_i_bZaokruhlovanie)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadForm_01");
						// With the flag false, CALLAZA_EOM2 shows a fixed message and cannot be
						// edited.
						this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC", false);
					}
					
					this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
					// Each header item is registered with its starting value, so the validate
					// handler later finds it with ContainsKey and updates it.
					callaza_i_htPrvaStrana.Add("CALLAZA_EMES", this.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value);

					this.CALLAZA_p_Items["CALLAZA_EROK"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
					callaza_i_htPrvaStrana.Add("CALLAZA_EROK", this.CALLAZA_p_Items["CALLAZA_EROK"].CALLAZA_p_Value);

					// Shared prefix for CALLAZA_EODD; the parent's option button caption is
					// appended to it.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadForm_02");
					
					// For values other than 1, 2 or 3, CALLAZA_EODD keeps its form value but is
					// still registered below.
					switch (CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
					{
						case 1:
							this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
							break;
						case 2:
							this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
							break;
						case 3:
							this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
							break;
					}
					
					callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);

					callaza_i_htPrvaStrana.Add("CALLAZA_CD", this.CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CM", this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
					
					// Uses the same caption trimming as the combo handler, so the initial entry
					// matches what later combo changes write.
					callaza_i_htPrvaStrana.Add("CALLAZA_CR",
						this.CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) 
						+ this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);

					callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_EM", this.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value);

					callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CRZ",
						this.CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) 
						+ this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);

					callaza_i_htPrvaStrana.Add("CALLAZA_CPF", this.CALLAZA_p_Items["CALLAZA_CPF"].CALLAZA_p_Value);

					// Same condition as callaza_i_bZaokruhlovanie above; it changes only the
					// CALLAZA_LZAO caption.
					if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
					{
						this.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadForm_05");
					}
					
					//Nastavenie pre druhú stranu výkazu z výsledkov
					if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null)
					{				
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
						{
							//Načítanie udajov z tabuľky mapovania
							if (!callaza_i_bValuesPVZS)
							{
								// Loads the mapping early only when updates are allowed; otherwise
								// the first recalculation loads it.
								if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena) this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
							}									

							// Only the first result row is shown and edited; any further rows are
							// ignored.
							callaza_i_drResultVykazZiSt = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];
							
							DataRow callaza_l_drPopisy;
							string callaza_l_sRiadok;

							// Columns with no item of the same ID are skipped.
							foreach (DataColumn callaza_l_dcColumna in callaza_i_drResultVykazZiSt.Table.Columns)
							{		
								if (this.CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_dcColumna.ColumnName))
								{									
									// The value goes through CALLAZA_p_ValueConverted, the same
									// property the recalculation and the file loads use.
									this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultVykazZiSt[callaza_l_dcColumna.ColumnName].ToString();
										
									// Only report value columns ("CALLAZA_E0" or "CALLAZA_E9") get
									// the enable, description and visibility handling.
									if (callaza_l_dcColumna.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || callaza_l_dcColumna.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
									{
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
										{
											// With "Y", every value cell is enabled; otherwise
											// only rows that are not outputs in the distinct
											// mapping are.
											if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
											{
												this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
											}
											else
											{
												// If the mapping was never loaded or came back
												// empty, no value cell is enabled on this branch.
												if ((callaza_i_dtDistinctPVZS != null) && (callaza_i_dtDistinctPVZS.Rows.Count > 0))
												{
													// Substring(0,12) is the row key. A row that already
													// has a mapped output is a computed total and stays
													// read-only unless summary rows are allowed to be
													// edited.
													if (callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + callaza_l_dcColumna.ColumnName.Substring(0,12) + "'").Length == 0)
													{
														this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
													}
												}
											}										
										}
										
										// The last character picks the first column of each sheet,
										// 1 for A, 5 for B and 7 for C. This adds one description
										// row per report row to callaza_i_dtPopisy.
										switch (callaza_l_dcColumna.ColumnName.Substring(callaza_l_dcColumna.ColumnName.Length - 1, 1))
										{
											case "1":

												// Characters 9 to 11 hold the three-digit row number
												// after the "CALLAZA_E" prefix. Because Riadok is
												// the primary key, a second load would throw a
												// duplicate key error.
												callaza_l_sRiadok = callaza_l_dcColumna.ColumnName.Substring(9, 3);
                                                // Example: column "CALLAZA_E0011" yields row "001",
                                                // Riadok "001A", label "CALLAZA_LA001" and account
                                                // label "CALLAZA_LA001U".
                                                callaza_l_drPopisy = callaza_i_dtPopisy.NewRow();
												callaza_l_drPopisy["Riadok"] =  callaza_l_sRiadok + "A";
												callaza_l_drPopisy["Popis"] = this.CALLAZA_p_Items["CALLAZA_LA" + callaza_l_sRiadok].CALLAZA_p_SboStaticText.Caption;
												// For the listed rows no account label is read and
												// Ucet stays DBNull; each other row needs a "U"
												// label item.
												if (callaza_l_sRiadok !="031" && callaza_l_sRiadok !="994" && callaza_l_sRiadok !="058" && callaza_l_sRiadok !="059" && callaza_l_sRiadok !="062" && callaza_l_sRiadok !="995")
												{
													callaza_l_drPopisy["Ucet"] = this.CALLAZA_p_Items["CALLAZA_LA" + callaza_l_sRiadok + "U"].CALLAZA_p_SboStaticText.Caption;
												}

												callaza_l_drPopisy["NazovItemu"] = "CALLAZA_LA" + callaza_l_sRiadok;
												callaza_i_dtPopisy.Rows.Add(callaza_l_drPopisy);

												break;
											case "5":

												// Sheet B uses the same layout with the "CALLAZA_LB"
												// label prefix and Riadok ending in "B".
												callaza_l_sRiadok = callaza_l_dcColumna.ColumnName.Substring(9, 3);
                                                callaza_l_drPopisy = callaza_i_dtPopisy.NewRow();
												callaza_l_drPopisy["Riadok"] =  callaza_l_sRiadok + "B";
												callaza_l_drPopisy["Popis"] = this.CALLAZA_p_Items["CALLAZA_LB" + callaza_l_sRiadok].CALLAZA_p_SboStaticText.Caption;
												// Rows "012" and "996" have no account label on
												// sheet B.
												if (callaza_l_sRiadok !="012" && callaza_l_sRiadok !="996")
												{
													callaza_l_drPopisy["Ucet"] = this.CALLAZA_p_Items["CALLAZA_LB" + callaza_l_sRiadok + "U"].CALLAZA_p_SboStaticText.Caption;
												}

												callaza_l_drPopisy["NazovItemu"] = "CALLAZA_LB" + callaza_l_sRiadok;
												callaza_i_dtPopisy.Rows.Add(callaza_l_drPopisy);

												break;
											case "7":

												// Sheet C uses the "CALLAZA_LC" label prefix and
												// Riadok ending in "C".
												callaza_l_sRiadok = callaza_l_dcColumna.ColumnName.Substring(9, 3);
                                                callaza_l_drPopisy = callaza_i_dtPopisy.NewRow();
												callaza_l_drPopisy["Riadok"] =  callaza_l_sRiadok + "C";
												callaza_l_drPopisy["Popis"] = this.CALLAZA_p_Items["CALLAZA_LC" + callaza_l_sRiadok].CALLAZA_p_SboStaticText.Caption;
												// Four sheet C rows have no account label.
												if (callaza_l_sRiadok !="005" && callaza_l_sRiadok !="006" && callaza_l_sRiadok !="008" && callaza_l_sRiadok !="014")
												{
													callaza_l_drPopisy["Ucet"] = this.CALLAZA_p_Items["CALLAZA_LC" + callaza_l_sRiadok + "U"].CALLAZA_p_SboStaticText.Caption;
												}

												callaza_l_drPopisy["NazovItemu"] = "CALLAZA_LC" + callaza_l_sRiadok;
												callaza_i_dtPopisy.Rows.Add(callaza_l_drPopisy);
												break;
										}
									
										// When CALLAZA_p_FiremnaMena is on, columns ending 3 to 8
										// are shown; if CALLAZA_p_SystemovaMena is off as well,
										// they are widened to 178.
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
										{
											switch (callaza_l_dcColumna.ColumnName.Substring(callaza_l_dcColumna.ColumnName.Length - 1, 1))
											{
												case "3":
												case "4":
												case "5":
												case "6":
												case "7":
												case "8":
													this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Visible = true;
  
													if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
													{
                                                      this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Width = 178;
													}

													break;
											}
										}
									
										// When CALLAZA_p_SystemovaMena is on, columns ending 9 and
										// A to E are shown; without CALLAZA_p_FiremnaMena they
										// move 90 to the left and widen to 178. With both flags
										// on, sizes stay as defined.
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
										{
											switch (callaza_l_dcColumna.ColumnName.Substring(callaza_l_dcColumna.ColumnName.Length - 1, 1))
											{
												case "9":
												case "A":
												case "B":
												case "C":
												case "D":
												case "E":
													this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Visible = true;
  
													if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
													{
                                                      this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Left - 90;
                                                      this.CALLAZA_p_Items[callaza_l_dcColumna.ColumnName].CALLAZA_p_SboItem.Width = 178;
													}

													break;
											}
										}
									}

								}
							}
							
							// Both the save and file-load buttons are disabled whenever
							// CALLAZA_p_SystemovaMena is on or the parent's rounding flag is off.
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
							{
								this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
								this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
								this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
							}

							// Printing is also disabled with CALLAZA_p_SystemovaMena.
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
							{
								this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
							}

							// The EM items pair up by their last digit: those ending in 1 follow
							// CALLAZA_p_FiremnaMena and those ending in 2 follow
							// CALLAZA_p_SystemovaMena.
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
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

									// These are widened only when CALLAZA_p_FiremnaMena is on and
									// CALLAZA_p_SystemovaMena is off.
									this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 178;
									this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 178;
									this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 178;
									this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 178;
								}
							}

							// Automatic "_VV" load runs last, after the result row is set, because
							// it writes into that row.
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
							{
								CALLAZA_m_LoadVykazZSVV();
							}
		
							// Always opens on the first pane after filling.
							this.CALLAZA_p_SboForm.PaneLevel = 1;
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Načítanie hodnôt z tabuľky čo definuje vzťahy medzi riadkami
		/// </summary>
		/// <param name="callaza_a_sTemplateVZS">Šablóna výkazu</param>
		private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
		{
			try
			{
				// The stored procedure takes one parameter, the template name.
				ArrayList callaza_l_alParam = new ArrayList();
				callaza_l_alParam.Add(callaza_a_sTemplateVZS);

				// The procedure name is built from "sp_", the add-on prefix, the add-on code and a
				// fixed suffix.
				CALLAZA_ResultSP callaza_l_clsResultSP = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", callaza_l_alParam, false);

				if (!callaza_l_clsResultSP.CALLAZA_p_IsError)
				{		
					callaza_i_dtValuesPVZS = callaza_l_clsResultSP.CALLAZA_p_ResultTable;
					// Clone copies only the schema, so the distinct table starts empty.
					callaza_i_dtDistinctPVZS = callaza_i_dtValuesPVZS.Clone();

					DataRow[] callaza_l_drPVZS = callaza_i_dtValuesPVZS.Select();
					string callaza_l_sItemUID = "";
					
					// Only consecutive duplicates are dropped: values X, X, Y, X at index 2 import
					// X, Y, X. The distinct table is unique only if the procedure returns rows
					// grouped on that column.
					for (int i = 0; i <callaza_l_drPVZS.Length; i++)
					{
						if (callaza_l_sItemUID != callaza_l_drPVZS[i].ItemArray[2].ToString())
						{
							callaza_i_dtDistinctPVZS.ImportRow(callaza_l_drPVZS[i]);
							callaza_l_sItemUID = callaza_l_drPVZS[i].ItemArray[2].ToString();
						}
					}

					// Set only on success. On error the message is shown, the flag stays false and
					// both tables keep their earlier contents.
					callaza_i_bValuesPVZS = true;
				}
				else
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Tlač formulára Výkaz ziskov a strát
		/// </summary>
		private void CALLAZA_m_PrintVykazZS()
		{
			try
			{
				// The status message stays until finally clears it, even if printing throws.
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_LOAD","CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
				
				
				// A new print object is created for each print.
				CALLAZA_TlacVykazZiStROPO callaza_l_clsVykazZiStROPO = new CALLAZA_TlacVykazZiStROPO(this.CALLAZA_p_Bussiness);
				callaza_l_clsVykazZiStROPO.CALLAZA_m_TlacVykazZiStROPO(callaza_i_drResultVykazZiSt, callaza_i_htPrvaStrana, callaza_i_dtPopisy);
				
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}
		
		/// <summary>
		/// Uloženie výsledkov do súboru výkazu.
		/// </summary>
		private void CALLAZA_m_SaveVykazZS()
		{
			try
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

				// CALLAZA_Vykazy receives this form and reads the item values from it.
				CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
				
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}
		
		
		/// <summary>
		/// Uloženie výsledkov do súboru výkazu podľa šablóny _VV.
		/// </summary>
		private void CALLAZA_m_SaveVykazZSVV()
		{
			// The "_VV" template name is built before the try block. Unlike CALLAZA_m_SaveVykazZS,
			// this shows no status message.
			string callaza_l_sTemplate = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
			
			try
			{
				CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, callaza_l_sTemplate, callaza_i_TemplateDir, callaza_i_OutputDir);
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		
		/// <summary>
		/// Načítanie Súboru výkazu z diskú
		/// </summary>
		private void CALLAZA_m_LoadVykazZS()
		{
			// Stays empty unless a dialog returns a path; empty means nothing is loaded.
			string callaza_l_sDefaultOutputDir = string.Empty;
			string callaza_l_sFileName = string.Empty;

			try
			{
				callaza_l_sDefaultOutputDir = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				// With no configured output directory, the dialog opens in the add-on's reports
				// directory.
				if (callaza_l_sDefaultOutputDir.Equals(string.Empty))
				{
					callaza_l_sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath,"" 
							+ CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml"
							, "xml", null);
				}
				else
				{
					// A configured directory that no longer exists produces a message with
					// "%par1%" replaced by its path, and no dialog.
					if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sDefaultOutputDir))
					{
						callaza_l_sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sDefaultOutputDir + "\\",  "" 
								+ CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml"
								, "xml", null);
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sDefaultOutputDir), 1, "", "", "");
					}
				}

				if (!callaza_l_sFileName.Equals(string.Empty))
				{
					// Switches to the first pane and enables CALLAZA_ESAB for the load; finally
					// locks it again.
					CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_FDVZS","CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					// Freeze stops redraws while items fill; finally always releases it.
					this.CALLAZA_p_SboForm.Freeze(true);

					CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
					callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this,this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFileName);

					// Copies each loaded item into the result row column of the same ID, so
					// printing and later recalculation use the loaded numbers.
					foreach (CALLAZA_Item callaza_l_Item in this.CALLAZA_p_Items)
					{
						if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_l_Item.CALLAZA_p_ItemUID))
							callaza_i_drResultVykazZiSt[callaza_l_Item.CALLAZA_p_ItemUID] = callaza_l_Item.CALLAZA_p_ValueConverted;
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Runs even when no file was chosen, so CALLAZA_ESAB is locked again and the form
				// updated in every case.
				this.CALLAZA_p_SboForm.Freeze(false);
				this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
				this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
				this.CALLAZA_p_SboForm.Update();

				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
			}
		}
		
  	/// <summary>
		/// Pomocná funkcia vyberie súbor typu XML.
		/// </summary>
		/// <param name="callaza_a_sDirectoryPath">Adresár kde sa spustí dialóg.</param>
		/// <returns>Vráti cestu k vybranému súboru</returns>
		private string CALLAZA_m_GetFile(string callaza_a_sDirectoryPath)
		{
			// Returns the dialog's result; the value is passed through as it comes back from
			// CALLAZA_m_OpenFileDialog.
			string callaza_l_sRtnValue = "";
			try
			{
				callaza_l_sRtnValue = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_a_sDirectoryPath, "Súbory typu .XML", "xml", null);
			}
			catch (Exception ex)
			{
				throw ex;
			}
			
			return callaza_l_sRtnValue;
		}

		/// <summary>
		/// Načítanie Súboru výkazu z diskú
		/// </summary>
		private void CALLAZA_m_LoadVykazZSVV()
		{
			// Uses the "_VV" template and the file path held by the parent, so no dialog opens and
			// CALLAZA_ESAB stays locked.
			string callaza_l_sTemplate = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
			
			try
			{				
				// Called only when the parent gives CALLAZA_p_UdajePO "3" and a non-empty file
				// path.
				string callaza_l_sFileName = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

				CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

				this.CALLAZA_p_SboForm.Freeze(true);

				CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				callaza_l_clsVykazy.CALLAZA_m_LoadVykaz(this,callaza_l_sTemplate, callaza_l_sFileName);

				// Copies each loaded item into the result row, as CALLAZA_m_LoadVykazZS does.
				foreach (CALLAZA_Item callaza_l_Item in this.CALLAZA_p_Items)
				{
					if (callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_l_Item.CALLAZA_p_ItemUID))
						callaza_i_drResultVykazZiSt[callaza_l_Item.CALLAZA_p_ItemUID] = callaza_l_Item.CALLAZA_p_ValueConverted;
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Releases the freeze and refreshes the form whether or not the load succeeded.
				this.CALLAZA_p_SboForm.Freeze(false);
				this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();
				this.CALLAZA_p_SboForm.Update();
			}
		}

		/// <summary>
		/// Prepočty pre výkaz
		/// </summary>
		/// <param name="callaza_a_sItemUID">Formátová pozícia</param>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			// Propagation works in passes. callaza_l_alParam, callaza_l_alOUT2 and
			// callaza_l_alOUT3 hold the sheet A, B and C rows changed in the current pass. Each
			// pass recomputes every output that uses those rows, and the outputs become the next
			// pass's lists. The loop stops only when no new outputs appear, so the mapping must
			// not contain cycles.
			ArrayList callaza_l_alParam = new ArrayList();
			// Collects the sheet A outputs found in a pass, which become callaza_l_alParam for the
			// next pass.
			ArrayList callaza_l_alOUT = new ArrayList();
			ArrayList callaza_l_alIN1 = new ArrayList();
			// Pairs with callaza_l_alIN1: B outputs found in a pass are collected there and become
			// this list.
			ArrayList callaza_l_alOUT2 = new ArrayList();
			ArrayList callaza_l_alIN2 = new ArrayList();
			// Pairs with callaza_l_alIN2 for sheet C.
			ArrayList callaza_l_alOUT3 = new ArrayList();
			// The last character of the edited item's ID selects the value column (1-9, A-E) and
			// drives every recalculation below. The first 12 characters ("CALLAZA_" plus a letter
			// and three digits) name the report row, so row IDs must stay this long.
			string callaza_l_sCastTable = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
			// Column letter used for all sheet C cells during this recalculation.
			string callaza_l_sPrepisCastTable = "";
			double callaza_l_dVal = 0;
			// Running total for the callaza_l_sFiremnaPozicia column of a sheet A output.
			double callaza_l_dPrepisVal = 0;
			// Second sheet A column kept in step with the edited one; stays empty when no case
			// below matches.
			string callaza_l_sFiremnaPozicia = string.Empty;

			bool callaza_l_bFreeze = false;
			try
			{
				// Loads the mapping on the first edit if load did not.
				if (!callaza_i_bValuesPVZS)
				{
					CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
				}
					
				// Stored first, so the row matches the edited cell even when there is no mapping.
				callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

				// With no mapping rows, only the edited value is stored.
				if ((callaza_i_dtValuesPVZS != null) && (callaza_i_dtValuesPVZS.Rows.Count > 0))
				{
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"CALLAZA_LOAD","CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					// The flag tells finally whether it must release the freeze.
					this.CALLAZA_p_SboForm.Freeze(true);						
					callaza_l_bFreeze = true;
				
					//Vyber položiek podľa typu prepísanej položky
					switch (callaza_l_sCastTable)
					{
						// Sheet A columns.
						case "1":
						case "2":
						case "3":
						case "4":
						case "9":
						case "A":

							//Pre sčítavanie a odčítanie
							callaza_l_alParam.Add(callaza_a_sItemUID.Substring(0, 12));

							if (callaza_l_sCastTable == "1" || callaza_l_sCastTable == "2")
							{
								// A row that is not an output gets column 3 (with
								// CALLAZA_p_FiremnaMena) or column 9 set to column 1 plus column
								// 2; for example 100 and 50 give 150.
								if (callaza_i_dtValuesPVZS.Select("ItemOUT='" + ((string)callaza_l_alParam[0]) + "'").Length == 0)
								{
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
									{
										callaza_l_dVal = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);
										this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "3"].CALLAZA_p_ValueConverted = callaza_l_dVal.ToString();
										callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "3"] = callaza_l_dVal;
									}
									else
									{
										callaza_l_dVal = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "1"].CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "2"].CALLAZA_p_ValueConverted);
										this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0, 12) + "9"].CALLAZA_p_ValueConverted = callaza_l_dVal.ToString();
										callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0, 12) + "9"] = callaza_l_dVal;
									}
								}
							}

							// Picks the shadow column and the sheet C column: 1, 2 or 3 with
							// CALLAZA_p_FiremnaMena give 3 and 7; 1, 2 or 9 with
							// CALLAZA_p_SystemovaMena give 9 and D; 4 gives 4 and 8; A gives A and
							// E. Any other combination leaves both empty.
							if ((callaza_l_sCastTable == "1" || callaza_l_sCastTable == "2" || callaza_l_sCastTable == "3") && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
							{
								callaza_l_sFiremnaPozicia = "3";
								callaza_l_sPrepisCastTable = "7";
							}
							else
							{
								if ((callaza_l_sCastTable == "1" || callaza_l_sCastTable == "2" || callaza_l_sCastTable == "9") && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
								{
									callaza_l_sFiremnaPozicia = "9";
									callaza_l_sPrepisCastTable = "D";
								}
								else
								{
									if (callaza_l_sCastTable == "4")
									{
										callaza_l_sFiremnaPozicia = "4";
										callaza_l_sPrepisCastTable = "8";
									}
									else
									{
										if (callaza_l_sCastTable == "A")
										{
											callaza_l_sFiremnaPozicia = "A";
											callaza_l_sPrepisCastTable = "E";
										}
									}
								}
							}

							break;

						case "5":
						case "6":
						case "B":
						case "C":
							
							//Pre sčítavanie a odčítanie položiek bilancie
							callaza_l_alOUT2.Add(callaza_a_sItemUID.Substring(0, 12));
							break;

						case "7":
						case "8":
						case "D":
						case "E":
							
							//Pre sčítavanie a odčítanie položiek výsledovky
							callaza_l_alOUT3.Add(callaza_a_sItemUID.Substring(0, 12));
							// For a sheet C edit, the edited column itself is used for all C
							// cells.
							callaza_l_sPrepisCastTable = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);

							break;
					}
						
					// Within one pass sheet A runs first, then B, then C, so C outputs queued from
					// A rows are handled in the same pass.
					while (callaza_l_alParam.Count > 0 || callaza_l_alOUT2.Count > 0 || callaza_l_alOUT3.Count > 0)
					{
						foreach (object callaza_l_sParam in callaza_l_alParam)
						{
							// Finds sheet A outputs that use this row as an input.
							foreach (DataRow callaza_l_drOUT in callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_l_sParam.ToString() + "' AND CastOUT='A'"))
							{
								// "CALLAZA_E994" and "CALLAZA_E995" are recomputed but not queued,
								// so nothing is propagated from them.
								if (callaza_l_drOUT["ItemOUT"].ToString() != "CALLAZA_E994" && callaza_l_drOUT["ItemOUT"].ToString() != "CALLAZA_E995")
								{
									callaza_l_alOUT.Add(callaza_l_drOUT["ItemOUT"]);
								}
								
								// callaza_a_sItemUID is reused as the target cell ID. After this
								// point it no longer names the edited item.
								callaza_a_sItemUID = callaza_l_drOUT["ItemOUT"].ToString() + callaza_l_sCastTable;
								// Each output is recomputed in full from all of its inputs, not
								// changed by the difference.
								callaza_l_dVal = 0;
									
								// Example: an output with inputs +X = 100 and -Y = 30 gets 100 -
								// 30 = 70.
								foreach (DataRow callaza_l_drIN1 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_l_drOUT["ItemOUT"].ToString() + "' AND CastOUT='A' AND ItemIN<>''"))
								{
									switch (callaza_l_drIN1["Operacia"].ToString())
									{
										case "+":
											if (callaza_l_drOUT["ItemOUT"].ToString() == "CALLAZA_E994" || callaza_l_drOUT["ItemOUT"].ToString() == "CALLAZA_E995")
											{
												// For these two rows, each added input counts by
												// absolute value: an input of -40 adds 40.
												callaza_l_dVal += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN1["ItemIN"].ToString() + callaza_l_sCastTable].CALLAZA_p_ValueConverted));
												// The shadow total for the callaza_l_sFiremnaPozicia
												// column is accumulated alongside the main total. It
												// is written back only when that column differs from
												// the edited one.
												callaza_l_dPrepisVal += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN1["ItemIN"].ToString() + callaza_l_sFiremnaPozicia].CALLAZA_p_ValueConverted));
											}
											else
											{
												callaza_l_dVal += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN1["ItemIN"].ToString() + callaza_l_sCastTable].CALLAZA_p_ValueConverted);
												callaza_l_dPrepisVal += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN1["ItemIN"].ToString() + callaza_l_sFiremnaPozicia].CALLAZA_p_ValueConverted);
											}
											break;
										case "-":
											callaza_l_dVal -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN1["ItemIN"].ToString() + callaza_l_sCastTable].CALLAZA_p_ValueConverted);
											// Subtraction on the shadow total reads the
											// callaza_l_sFiremnaPozicia column, as addition
											// does.
											callaza_l_dPrepisVal -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN1["ItemIN"].ToString() + callaza_l_sFiremnaPozicia].CALLAZA_p_ValueConverted);
											break;
									}
								}
								
								// Each result is written to both the item and the row, so later
								// passes read the new value from the items.
								this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted = callaza_l_dVal.ToString();
								callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = callaza_l_dVal;

								callaza_l_dVal = 0;
								
								// This resets callaza_l_dPrepisVal only when it is written. When
								// both columns coincide, the sum carries over to the next output
								// row.
								if (callaza_l_sCastTable != callaza_l_sFiremnaPozicia)
								{
									this.CALLAZA_p_Items[callaza_l_drOUT["ItemOUT"].ToString() + callaza_l_sFiremnaPozicia].CALLAZA_p_ValueConverted = callaza_l_dPrepisVal.ToString();
									callaza_i_drResultVykazZiSt[callaza_l_drOUT["ItemOUT"].ToString() + callaza_l_sFiremnaPozicia] = callaza_l_dPrepisVal;
									callaza_l_dPrepisVal = 0;
								}
							}
							
							// This covers rows on sheet C that take inputs from sheet A. Their A
							// inputs are read from the callaza_l_sFiremnaPozicia column, and their
							// other inputs from the callaza_l_sPrepisCastTable column.
							foreach (DataRow callaza_l_drIN1 in callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_l_sParam.ToString() + "' AND CastOUT='C' AND CastIN='A'"))
							{
								// Queued so the sheet C outputs that depend on this one are
								// recomputed in the C step.
								callaza_l_alOUT3.Add(callaza_l_drIN1["ItemOUT"]);
								// The result goes to the callaza_l_sPrepisCastTable column.
								callaza_a_sItemUID = callaza_l_drIN1["ItemOUT"].ToString() + callaza_l_sPrepisCastTable;
								callaza_l_dVal = 0;
									
								foreach (DataRow callaza_l_drIN2 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_l_drIN1["ItemOUT"].ToString() + "' AND CastOUT='C' AND ItemIN<>''"))
								{
									switch (callaza_l_drIN2["Operacia"].ToString())
									{
										case "+":
											if (callaza_l_drIN2["CastIN"].ToString() == "A")
											{
												callaza_l_dVal += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sFiremnaPozicia].CALLAZA_p_ValueConverted);
											}
											else
											{
												callaza_l_dVal += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sPrepisCastTable].CALLAZA_p_ValueConverted);
											}
											break;
										case "-":
											if (callaza_l_drIN2["CastIN"].ToString() == "A")
											{
												callaza_l_dVal -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sFiremnaPozicia].CALLAZA_p_ValueConverted);
											}
											else
											{
												callaza_l_dVal -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sPrepisCastTable].CALLAZA_p_ValueConverted);
											}
											break;
									}
								}
								
								this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted = callaza_l_dVal.ToString();
								callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = callaza_l_dVal;
								callaza_l_dVal = 0;	
							}
							
						}
						
						// Clone makes a new list, so clearing callaza_l_alOUT next does not empty
						// the list the next pass uses.
						callaza_l_alParam.Clear();
						callaza_l_alParam = (ArrayList)callaza_l_alOUT.Clone();
						callaza_l_alOUT.Clear();
						
						foreach (object callaza_l_sOut2 in callaza_l_alOUT2)
						{
							// Finds sheet B outputs of this row; all B cells use the edited
							// column.
							foreach (DataRow callaza_l_drIN1 in callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_l_sOut2.ToString() + "' AND CastOUT='B'"))
							{
								// "CALLAZA_E996" is recomputed but never queued further.
								if (callaza_l_drIN1["ItemOUT"].ToString() != "CALLAZA_E996")
								{
                                    callaza_l_alIN1.Add(callaza_l_drIN1["ItemOUT"]);
								}
								
								callaza_a_sItemUID = callaza_l_drIN1["ItemOUT"].ToString() + callaza_l_sCastTable;
								callaza_l_dVal = 0;	

								foreach (DataRow callaza_l_drIN2 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_l_drIN1["ItemOUT"].ToString() + "' AND CastOUT='B' AND ItemIN<>''"))
								{
									switch (callaza_l_drIN2["Operacia"].ToString())
									{
										case "+":
											// For "CALLAZA_E996", added inputs count by absolute
											// value.
											if (callaza_l_drIN1["ItemOUT"].ToString() == "CALLAZA_E996")
											{
												callaza_l_dVal += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sCastTable].CALLAZA_p_ValueConverted));
											}
											else
											{
												callaza_l_dVal += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sCastTable].CALLAZA_p_ValueConverted);
											}
											break;
										case "-":
											callaza_l_dVal -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sCastTable].CALLAZA_p_ValueConverted);
											break;
									}
								}
								this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted = callaza_l_dVal.ToString();
								callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = callaza_l_dVal;

							}

						}
						
						callaza_l_alOUT2.Clear();
						// The B outputs of this pass become the next pass's B list.
						callaza_l_alOUT2 = (ArrayList)callaza_l_alIN1.Clone();
						callaza_l_alIN1.Clear();
	
						foreach (object callaza_l_sOut31 in callaza_l_alOUT3)
						{
							// Sheet C outputs whose inputs are on sheet C or have no sheet letter;
							// every cell read and written uses callaza_l_sPrepisCastTable.
							foreach (DataRow callaza_l_drIN1 in callaza_i_dtValuesPVZS.Select("ItemIN='" + callaza_l_sOut31.ToString() + "' AND CastOUT='C' AND CastIN IN ('', 'C')"))
							{
								callaza_l_alIN2.Add(callaza_l_drIN1["ItemOUT"]);
								callaza_a_sItemUID = callaza_l_drIN1["ItemOUT"].ToString() + callaza_l_sPrepisCastTable;
								callaza_l_dVal = 0;

								foreach (DataRow callaza_l_drIN2 in callaza_i_dtValuesPVZS.Select("ItemOUT='" + callaza_l_drIN1["ItemOUT"].ToString() + "' AND CastOUT='C' AND CastIN IN ('', 'C') AND ItemIN<>''"))
								{
									switch (callaza_l_drIN2["Operacia"].ToString())
									{
										case "+":
											callaza_l_dVal += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sPrepisCastTable].CALLAZA_p_ValueConverted);
											break;
										case "-":
											callaza_l_dVal -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_l_drIN2["ItemIN"].ToString() + callaza_l_sPrepisCastTable].CALLAZA_p_ValueConverted);
											break;
									}
								}
								this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted = callaza_l_dVal.ToString();
								callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = callaza_l_dVal;

							}

						}
						
						callaza_l_alOUT3.Clear();
						// The C outputs of this pass become the next pass's C list.
						callaza_l_alOUT3 = (ArrayList)callaza_l_alIN2.Clone();
						callaza_l_alIN2.Clear();
						
					}

					// If the loop throws, the finally block unfreezes the form.
					this.CALLAZA_p_SboForm.Freeze(false);
					// Cleared so finally does not release the freeze a second time.
					callaza_l_bFreeze = false;
					this.CALLAZA_p_SboForm.Update();
					this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_Success);
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Releases the freeze only if the loop exited through an exception.
				if (callaza_l_bFreeze)
				{
					this.CALLAZA_p_SboForm.Freeze(false);
				}
			}
		}

		#endregion
	}
}
