/*
 * Drives one statement form built on SAPbouiCOM. Its values come from a parent parameter form of
 * type CALLAZA_FDPVZS, and it can print the statement, save it through a template, or load it from
 * an XML file. The constructor resolves the parent, and the form-load event then runs
 * CALLAZA_m_LoadForm once. That step copies values from the first row of the parent's result table
 * into the items, builds the cover-page hashtable and the row descriptions, and enables or shows
 * row items according to the parent's settings. Edits go back into that shared result row.
 * Changing a row value starts CALLAZA_m_PrepocetHodnot, which uses ItemIN/ItemOUT/Operacia rows
 * returned by a stored procedure to recalculate dependent rows, round after round. Printing,
 * saving and loading all work on the same row, hashtable and description table, so
 * CALLAZA_m_LoadForm must have filled them first.
 */
using System;
using System.Data;
using System.Collections;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	///  Výkaz ziskov a strát Formulár na UJ
	/// </summary>
	public class CALLAZA_FDVZSNUJ : CALLAZA_Form
	{
		/// <summary>
		/// AddOn
		/// </summary>
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Hodnoty pre Formulár výkazov 
		/// </summary>
		private bool callaza_i_bValuesPVZS = false;

		/// <summary>
		/// Možnosť zaokrúhlovania
		/// </summary>
		private bool callaza_i_bZaokruhlovanie;

		/// <summary>
		/// DataTable s hodnotami
		/// </summary>
		private DataTable callaza_i_dtValuesPVZS;

		/// <summary>
		/// DataTable s hodnotami bez duplicit
		/// </summary>
		private DataTable callaza_i_dtDistinctPVZS;

		/// <summary>
		/// Rodič
		/// </summary>
		CALLAZA_FDPVZS callaza_i_clsFDPVZS;

		/// <summary>
		/// DataRow s hodnotami Výkazu
		/// </summary>
		DataRow callaza_i_drResultVykazZiSt;

		/// <summary>
		/// DataTable: Popisy
		/// </summary>
		DataTable callaza_i_dtPopisy;

		/// <summary>
		/// Chyba formulára
		/// </summary>
		private string callaza_i_sErrMsg = string.Empty;

		/// <summary>
		/// Adresár šablón
		/// </summary>
		private string callaza_i_TemplateDir = "";

		/// <summary>
		///  Adresár výstupov
		/// </summary>
		private string callaza_i_OutputDir = "";

		/// <summary>
		/// Pole políčok na 1. Strane
		/// </summary>
		Hashtable callaza_i_htPrvaStrana = new Hashtable();

		/// <summary>
		/// Konštruktor
		/// </summary>
		/// <param name="callaza_a_clsAddOn"></param>
		/// <param name="callaza_a_sFormName"></param>
		/// <param name="callaza_a_ParentObject"></param>
		public CALLAZA_FDVZSNUJ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			this.callaza_i_clsAddOn = callaza_a_clsAddOn;
			// Resolves the parent here so that CALLAZA_p_ParentFormFDPVZS is set when
			// CALLAZA_m_LoadForm checks it; if the parent is not recognised, that method loads no
			// values.
			this.CALLAZA_m_SettingParentForms();

			// text popisov
			callaza_i_dtPopisy = new DataTable("Popisy");
			// One row per statement line, filled in CALLAZA_m_LoadForm and handed to the printout
			// together with the result row and the cover-page hashtable.
			callaza_i_dtPopisy.Columns.Add("Riadok", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Popis", typeof(string));
			callaza_i_dtPopisy.Columns.Add("Ucet", typeof(string));
			callaza_i_dtPopisy.Columns.Add("NazovItemu", typeof(string));
			// Riadok is the key, so adding a second row with the same line number throws a
			// ConstraintException; the table is filled only once, during the single form load.
			callaza_i_dtPopisy.PrimaryKey = new DataColumn[]
			{
				callaza_i_dtPopisy.Columns["Riadok"]
			}; 
		}
		#region Metódy pre Fields

		/// <summary>
		/// Nastavenie rodičovkých formulárov
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			// The parent is recognized only by its full type name. Any other parent leaves
			// CALLAZA_p_ParentFormFDPVZS null, and the form then loads no values.
			if (this.CALLAZA_p_ParentObject != null)
			{
				// The comparison uses the exact full type name, so a subclass of CALLAZA_FDPVZS
				// would not match and would leave the parent unset.
				string sTypeName = this.CALLAZA_p_ParentObject.GetType().FullName;
				switch (sTypeName)
				{
					case "CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS":
						this.callaza_i_clsFDPVZS = (CALLAZA_FDPVZS) this.CALLAZA_p_ParentObject;
						break;
				}
			}
		}
		#endregion

		#region Metódy pre Properties

		/// <summary>
		/// Vrací/Nastaví CALLAZA_p_AddOn
		/// </summary>
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			// Returns the add-on passed to the constructor.
			get {return this.callaza_i_clsAddOn;}
		}

		/// <summary>
		/// Vrací/Nastaví CALLAZA_p_Bussiness
		/// </summary>
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			// Read through the add-on on every access; no copy is held in this form.
			get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness;}
		}

		/// <summary>
		/// Vrací/Nastaví rodičovský formulár CALLAZA_FDPVZS
		/// </summary>
		public CALLAZA.LEGVYKAZY.CALLAZA_FDPVZS CALLAZA_p_ParentFormFDPVZS
		{
			// Null unless the constructor found a parent of the exact CALLAZA_FDPVZS type.
			get {return this.callaza_i_clsFDPVZS;}
		}

		#endregion

		#region ODF events
		/// <summary>
		/// Vyvolá sa keď nastane událosť form load pri inicializácii formulára
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form is filled before the base handler runs; if filling throws, the exception
			// propagates and the base handler is not reached.
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Vyvolá sa pri uvoľnení fokusu z buttonu
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Exceptions from switching panes are shown in a message box and not propagated. The
			// finally block calls the base handler in every case, so BubbleEvent is always set by
			// the base class.
			try
			{
				// The five folder items CALLAZA_FS1 to CALLAZA_FS5 set pane levels 1 to 5, which
				// selects which page of the form is visible; any other item leaves the pane level
				// unchanged.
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
			catch(Exception ex)
			{
				this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
				return;
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Vyvolá sa pri uvoľnení fokusu z buttonu
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Actions run in the phase after the item was pressed, and each button maps to exactly
			// one action below.
			string sValueID = pVal.ItemUID;
			switch (sValueID)
			{
				case "CALLAZA_BPRNT":
					#region Tlač výkazov

					// Starts at 1 so that printing proceeds without asking when rounding is
					// allowed; otherwise it becomes the number of the button the user pressed, and
					// only the first (Yes) button leads to printing.
					int iRetValTisk = 1;

					// informovanie o možnosti nezaokrúhľovania
					if (!this.callaza_i_bZaokruhlovanie)
					{
						// The question text is looked up by add-on code, form key and message key,
						// and it is also kept in callaza_i_sErrMsg.
						this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
						iRetValTisk = this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
					}

					if (iRetValTisk == 1)
					{
						// tlač formulárov
						this.CALLAZA_m_PrintVykazZS();
					}

					#endregion
					break;
				// Saves the current items through the XML template named in CALLAZA_ESAB.
				case "CALLAZA_BUS":
					#region Update a vygenerovanie XML súboru
					// uloženie Výkazov
					this.CALLAZA_m_SaveVykazZS();
					#endregion
					break;
				// Loads item values from an XML file chosen in a file dialog.
				case "CALLAZA_BNS":
					#region Načítanie XML súboru
					// načítanie Výkazov
					this.CALLAZA_m_LoadVykazZS();
					#endregion
					break;
				// Same as the save above, but it uses the template name with the suffix _VV.
				case "CALLAZA_BUPO":
					#region Update a vygenerovanie XML súboru pre Vysporiadanie výsledku hospodárenia
					// uloženie Výkazov Vysporiadanie Výsledku hospodárenia
					this.CALLAZA_m_SaveVykazZSVV();
					#endregion
					break;
			}

			// An exception from any branch propagates before this line, so the base handler runs
			// only after the action has finished without error.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Vyvolá sa pri zmene hodnoty v item-e
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Only values the user actually changed are handled; leaving an item without changing
			// it does nothing here.
			if ((pVal.ItemChanged))
			{
				// Items whose UID contains CALLAZA_E0 are statement rows and trigger
				// recalculation. Other items are stored either as cover-page fields or directly in
				// the result row.
				if (pVal.ItemUID.IndexOf("CALLAZA_E0",0) > -1)
				{
					// The changed row value is written into the result row, and dependent rows are
					// then recalculated.
					this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
				}
				else
				{
					if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
					{
						// Cover-page keys are created in CALLAZA_m_LoadForm, so only those items
						// are tracked here; the printout reads the current text from this table.
						callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
					}
					else
					{
						// This requires callaza_i_drResultVykazZiSt. It is assigned in
						// CALLAZA_m_LoadForm only when the parameter form returned at least one
						// result row.
						callaza_i_drResultVykazZiSt[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
					}
				}
			}

			// The base handler runs whether or not anything changed.
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Vyvolá sa pri zmene hodnoty v combobox item-e
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Only combo boxes that have a key in the cover-page table are recorded; other combos
			// fall through to the base handler.
			if ((pVal.ItemChanged))
			{
				if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
				{
					switch (pVal.ItemUID)
					{
						case "CALLAZA_CR":
							// The stored text is the label caption without its first character,
							// followed by the selected value; for example, caption "AB" and value
							// "7" give "B7". An empty caption would make Substring(1) throw.
							callaza_i_htPrvaStrana["CALLAZA_CR"] = this.CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) + this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;
							break;
						case "CALLAZA_CRZ":
							// Same rule as above, using the CALLAZA_LRZ label and the CALLAZA_CRZ
							// combo.
							callaza_i_htPrvaStrana["CALLAZA_CRZ"] = this.CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
							break;
						default:
							// For all other tracked combos the description of the selection is
							// stored, not its value.
							callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
							break;
					}
				}
			}

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Vyvolá sa pri Kliknutí na Item-e
		/// </summary>
		/// <param name="pVal"></param>
		/// <param name="BubbleEvent"></param>
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{

			// The three option buttons are stored as "1" or "0". Clicking one sets it to "1" and
			// the other two to "0", so exactly one flag is "1" after any click.
			if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
			{
				switch (pVal.ItemUID)
				{
					case "CALLAZA_OSPV1":
						callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "1";
						callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPV3"] = "0";
						break;
					case "CALLAZA_OSPV2":
						callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = "1";
						callaza_i_htPrvaStrana["CALLAZA_OSPV3"] = "0";
						break;
					case "CALLAZA_OSPV3":
						callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPV3"] = "1";
						break;
				}
			}

			// The base click handling runs for every item, tracked or not.
			base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion

		#region Help metódy
		/// <summary>
		/// Načítanie formulára
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			// Exceptions are rethrown to the form-load event.
			try
			{
				// lišta Inpute,Ok,Cancel
				base.CALLAZA_m_SwitchToolBarIcons(false,false,false,false,false,false);

				// adresáre šablon a výstupov
				this.callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				// Both directories are kept for CALLAZA_m_SaveVykazZS and CALLAZA_m_SaveVykazZSVV,
				// which pass them to the template generator.
				this.callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				// načítanie hodnoty z formu Parametre
				if(this.CALLAZA_p_ParentFormFDPVZS != null)
				{

					#region Šablona XML
					// šablona XML súboru
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS;
					// The template name comes from the parent and cannot be edited here;
					// CALLAZA_m_LoadVykazZS enables it only for the time of a load.
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
					#endregion

					#region Indikativne riadky

					// Cached because the print button checks it again later to decide whether to
					// ask before printing.
					callaza_i_bZaokruhlovanie = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie;

					// ak nie je možné zaokrúhľovanie
					if (!callaza_i_bZaokruhlovanie)
					{
						// Without rounding, CALLAZA_EOM2 shows an explanatory message instead of
						// its normal content and is disabled together with CALLAZA_EULC1.
						this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_01");
						this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = this.callaza_i_sErrMsg;
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
						this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1",false);
					}

					#endregion

					#region 1. strana
					// Období M + D + R
					this.CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
					// Hashtable.Add throws if the key already exists, so this block must run only
					// once per form instance; later changes use the indexer instead.
					callaza_i_htPrvaStrana.Add("CALLAZA_EMOO",this.CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value);

					this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
					// Each cover-page key matches an item UID, which lets the validate and combo
					// handlers find it by pVal.ItemUID.
					callaza_i_htPrvaStrana.Add("CALLAZA_EROO", this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value);


					// Predchádzajúce obdobie M + D + R
					this.CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
					// The same pattern as above for the previous period: copy the value from the
					// parent's combo, then record it under the item's own UID.
					callaza_i_htPrvaStrana.Add("CALLAZA_EMOD",this.CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value);

					this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
					// The year of the previous period, copied and recorded the same way.
					callaza_i_htPrvaStrana.Add("CALLAZA_EROD", this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value);

					// Účtovná závierka zostavená za obdobie: (OS1)
					callaza_i_htPrvaStrana.Add("CALLAZA_OSPV1", this.CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");

					// Účtovná závierka zostavená ku dňu: (OS2)
					callaza_i_htPrvaStrana.Add("CALLAZA_OSPV2", this.CALLAZA_p_Items["CALLAZA_OSPV2"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
					// Účtovná závierka zostavená ku dňu: (OS3)
					callaza_i_htPrvaStrana.Add("CALLAZA_OSPV3", this.CALLAZA_p_Items["CALLAZA_OSPV3"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");

					// Výkaz zostavený pre typ účtovnej jednotky:
					// nastavenie investora
					this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_02");
					// Values 1, 2 and 3 append the caption of one of the parent's three option
					// buttons to a prefix message. Any other value leaves CALLAZA_EODD as it was,
					// and that value is still recorded below.
					switch (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_iTypOdDo)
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
					// Recorded after the switch so that the hashtable holds the combined text.
					callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);

					// Sídlo
					callaza_i_htPrvaStrana.Add("CALLAZA_CD", this.CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CM", this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
					// Uses the same caption-without-first-character rule as the combo handler, so
					// the initial value matches what a later selection would store.
					callaza_i_htPrvaStrana.Add("CALLAZA_CR", this.CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Substring(1) + this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);
					// IČO
					callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
					// Právna forma
					callaza_i_htPrvaStrana.Add("CALLAZA_CPF", this.CALLAZA_p_Items["CALLAZA_CPF"].CALLAZA_p_Value);
					// Kód NACE
					callaza_i_htPrvaStrana.Add("CALLAZA_EULC2", this.CALLAZA_p_Items["CALLAZA_EULC2"].CALLAZA_p_Value);
					// Predmet podnikania
					callaza_i_htPrvaStrana.Add("CALLAZA_EM", this.CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value);

					// Sídlo
					callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
					callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
					// The same construction for the second address block, which uses CALLAZA_LRZ
					// and CALLAZA_CRZ.
					callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items["CALLAZA_LRZ"].CALLAZA_p_SboStaticText.Caption.Substring(1) + this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
					#endregion  

					#region Ak nie je POVOLENÉ ZAOKRÚHĽOVANIE nastávajú tieto úpravy
					// Uses the same parent flag that was cached in callaza_i_bZaokruhlovanie
					// above; only the label caption changes here.
					if (!this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
					{
						this.CALLAZA_p_Items["CALLAZA_LZAO"].CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadForm_05");
					}
					#endregion

					#region Načítanie hodnôt z PVZS
					// načítanie hodnôt z Parametrov VZS do formulára
					if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS != null && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows.Count > 0)
					{
						// The parameter rows are read here only when updates are allowed.
						// Otherwise callaza_i_dtDistinctPVZS stays null and the per-row enabling
						// below does nothing.
						if (!this.callaza_i_bValuesPVZS && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
						{
							// Loads the parameter rows once; the callaza_i_bValuesPVZS check
							// prevents a second stored-procedure call.
							this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
						}

						// načítanie hodnôt z Parametrov VZS do formulára
						this.callaza_i_drResultVykazZiSt = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_ResultVZS.Rows[0];

						DataRow drPopisy;
						string sRiadok;

						// Columns without an item of the same UID on this form are skipped, so the
						// result table may contain extra columns.
						foreach (DataColumn dtCol in this.callaza_i_drResultVykazZiSt.Table.Columns)
						{
							if (this.CALLAZA_p_Items.CALLAZA_m_Contains(dtCol.ColumnName))
							{
								// Every matching item gets the row value as text, including null
								// values, which become an empty string.
								this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_ValueConverted = this.callaza_i_drResultVykazZiSt[dtCol.ColumnName].ToString();

								// povolia sa pomocou Parametrov s informáciou o povolení aktualizácie položky
								if ((dtCol.ColumnName.IndexOf("CALLAZA_E0",0) > -1 || dtCol.ColumnName.IndexOf("CALLAZA_E9",0) > -1))
								{
									// podmienka
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena)
									{
										// ak je aktualizácia povolená pre všetky sumačné riadky v Parametroch
										if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
										{
											// With "Y", every row item is enabled, including rows
											// that are computed from other rows.
											this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;	
										}
										else if (callaza_i_dtDistinctPVZS != null && callaza_i_dtDistinctPVZS.Rows.Count > 0 && callaza_i_dtDistinctPVZS.Select("ItemOUT ='" + dtCol.ColumnName.Substring(0,12) + "'").Length == 0)
										{
											// Otherwise a row is enabled only when its
											// 12-character row ID (for example CALLAZA_E001 from
											// CALLAZA_E0011) is not an ItemOUT, which means it is
											// not computed. If the distinct table is empty or
											// null, no row is enabled here.
											this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Enabled = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_AktualizaciaPovolena;
										}
									}

									// zaplní dataset s textami
									string sPartName = dtCol.ColumnName.Substring(dtCol.ColumnName.Length -1,1);
									// Only the column with suffix "1" adds a description, so each
									// statement line gets at most one row in callaza_i_dtPopisy.
									if (sPartName == "1")
									{
										// Characters 9 to 11 are the three-digit line number; for
										// example, CALLAZA_E0011 gives "001" and CALLAZA_E9941
										// gives "994".
										sRiadok = dtCol.ColumnName.Substring(9,3);

										drPopisy = callaza_i_dtPopisy.NewRow();
										// The key gets the suffix "A", so line "001" is stored as
										// "001A".
										drPopisy["Riadok"] = sRiadok + "A";
										drPopisy["Popis"] = this.CALLAZA_p_Items["CALLAZA_LA" + sRiadok].CALLAZA_p_SboStaticText.Caption;
										// These six lines have no account label item, so their
										// Ucet value stays DBNull.
										if (sRiadok != "036" && sRiadok != "994" && sRiadok != "072" && sRiadok != "073" && sRiadok != "076" && sRiadok != "995")
										{
											drPopisy["Ucet"] = this.CALLAZA_p_Items["CALLAZA_LA" + sRiadok + "U"].CALLAZA_p_SboStaticText.Caption;
										}
										// Keeps the label item name so the printout can refer back
										// to the source label.
										drPopisy["NazovItemu"] = "CALLAZA_LA" + sRiadok;
										// A duplicate line number would throw here because of the
										// Riadok primary key.
										callaza_i_dtPopisy.Rows.Add(drPopisy);
									}

									// VM
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == true)
									{
										sPartName = dtCol.ColumnName.Substring(dtCol.ColumnName.Length -1,1);
										// With company currency, the columns with suffixes 3 and 4
										// are shown.
										if (sPartName == "3" || sPartName == "4")
										{
											this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Visible = true;

											if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == false)
											{
												// When only company currency is active, these
												// columns are widened to 178.
												this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Width = 178;
											}
										}
									}

									// SM
									if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena == true)
									{
										sPartName = dtCol.ColumnName.Substring(dtCol.ColumnName.Length -1,1);
										// With system currency, the columns with suffixes 9 and A
										// are shown.
										if (sPartName == "9" || sPartName == "A")
										{
											this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Visible = true;
											if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena == false)
											{
												// When only system currency is active, these columns
												// are moved left by 90 and widened to 178.
												this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Left - 90;
												this.CALLAZA_p_Items[dtCol.ColumnName].CALLAZA_p_SboItem.Width = 178;
											}
										}
									}
								}
							}
						}

						
						// Parametre
						#region Podmienky pre formulár výkazov
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena || !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_Zaokruhlovanie)
						{
							// With system currency, or without rounding, all three save and load
							// buttons are disabled, so those actions cannot be started from this
							// form.
							this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
							this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
							this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
						}
						
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
						{
							// With system currency, printing is also disabled.
							this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
						}

						// The four CALLAZA_EM items follow the same currency rules as the row
						// columns: both pairs are shown when both currencies are active, otherwise
						// only the matching pair.
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena && this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
						{
							this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
							this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
							this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
							this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
						}
						else
						{
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena)
							{
								this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
							}

							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
							{
								this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
								this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;

								// When only company currency is active, the company pair is
								// widened to 178.
								this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 178;
								this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 178;
							}
						}

						// The file name from the parent must not be null, since Equals is called
						// on it. Only option "3" with a file name triggers the automatic load.
						if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_UdajePO == "3" && !this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File.Equals(string.Empty))
						{
							// Runs after the result row has been assigned above, because the load
							// writes values back into it.
							this.CALLAZA_m_LoadVykazZSVV();
						}


						#endregion

						// nastavenie formulára na prvú stranu - už by mal byť v tomto bode prvý
						this.CALLAZA_p_SboForm.PaneLevel = 1;
					}
					#endregion
				}
			}
			catch (System.Exception ex)
			{
				// Exceptions are rethrown to CALLAZA_m_FormLoadEvent.
				throw ex;
			}
		}

		/// <summary>
		/// Načítanie hodnôt z tabulky CALLAZA_E1A02
		/// </summary>
		/// <param name="callaza_a_sTemplateVZS"></param>
		private void CALLAZA_m_GetValuesPVZS(string callaza_a_sTemplateVZS)
		{
			try
			{
				//načítanie hodnôt z tabuľky CALLAZA_FDPVZS
				ArrayList arrVal = new ArrayList();
				// The template name is the only parameter passed to the stored procedure.
				arrVal.Add(callaza_a_sTemplateVZS);

				// The procedure name is built from the add-on's prefix and code plus a fixed
				// suffix.
				CALLAZA_ResultSP resVZS = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + this.CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_vykazZiSt2003sk_1_Ptab", arrVal, false);

				// If the procedure fails, a message is shown and callaza_i_bValuesPVZS stays
				// false, so the next row edit tries the call again.
				if(!resVZS.CALLAZA_p_IsError)
				{
					// Every parameter row is kept here; recalculation filters this table by ItemIN
					// and ItemOUT.
					this.callaza_i_dtValuesPVZS = resVZS.CALLAZA_p_ResultTable;

					// rozklad hodntý do jednotilých parametrových riadkov
					string sItemOUT = "";
					// Clone copies only the columns, so the distinct table starts empty.
					this.callaza_i_dtDistinctPVZS = this.callaza_i_dtValuesPVZS.Clone();
					// Select() without a filter returns all rows.
					DataRow[] dtRowsPVZS = this.callaza_i_dtValuesPVZS.Select();
					for (int i = 0; i < dtRowsPVZS.Length; i++)
					{
						// A row is kept only when its third column differs from that of the row
						// before. The result is distinct only when the procedure returns the rows
						// grouped by that column; for example, A, A, B, A gives A, B, A.
						if (sItemOUT != dtRowsPVZS[i].ItemArray[2].ToString())
						{
							this.callaza_i_dtDistinctPVZS.ImportRow(dtRowsPVZS[i]);
							sItemOUT = dtRowsPVZS[i].ItemArray[2].ToString();
						}
					}
					// Set only on success, which stops later calls from reloading.
					this.callaza_i_bValuesPVZS = true;
				}
				else
				{
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(resVZS.CALLAZA_p_ErrorDescription, 1, "", "", "");
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Tlač
		/// </summary>
		private void CALLAZA_m_PrintVykazZS()
		{
			// Exceptions are rethrown to the button handler after the status bar is cleared.
			try
			{
				//// hláška info
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				// tlač proti účtovaniu
				CALLAZA_TlacVykazZiStNUJ callaza_clsTlacVykazZiSt = new CALLAZA_TlacVykazZiStNUJ(this.CALLAZA_p_Bussiness);
				// The printout uses the result row, the cover-page hashtable and the descriptions.
				// All three must be filled by CALLAZA_m_LoadForm first.
				callaza_clsTlacVykazZiSt.CALLAZA_m_TlacVykazZiStNUJ(this.callaza_i_drResultVykazZiSt, this.callaza_i_htPrvaStrana, callaza_i_dtPopisy);
			}
			catch(Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Clears the status message whether or not printing succeeded.
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Uloží Doklad
		/// </summary>
		private void CALLAZA_m_SaveVykazZS()
		{
			// The status message is shown while the template is generated and is cleared in the
			// finally block.
			try
			{	
				// hláška info
				this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_SaveVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				//vykazZiSt2003sk_1_XML načítanie XML a odoslanie dát (INSERT/UPDATE tabuľky CALLAZA_E1A02) do DB
				CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				// The generator receives this form itself, so it reads the current item values. It
				// also gets the template name from CALLAZA_ESAB and the two directories set at
				// load time.
				callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
			}
			catch (System.Exception ex)
			{
				// Rethrown to the button handler after the finally block runs.
				throw ex;
			}
			finally
			{
				// Clears the status message whether or not generation succeeded.
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Uloží Doklad VV
		/// </summary>
		private void CALLAZA_m_SaveVykazZSVV()
		{			
			// For example, template "T" becomes "T_VV".
			string sTemplateVzsVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

			try
			{					
				//vykazZiSt2003sk_1_XML načítanie XML a odoslanie dát (INSERT/UPDATE tabuľky CALLAZA_E1A02) do DB
				CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				// Unlike CALLAZA_m_SaveVykazZS, no status message is shown around this call.
				callaza_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sTemplateVzsVV, this.callaza_i_TemplateDir, this.callaza_i_OutputDir);
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Načítanie Výkazov
		/// </summary>
		private void CALLAZA_m_LoadVykazZS()
		{
			// Stays empty unless a file dialog returns a name; an empty name skips the whole load.
			string sFileVzsParam = string.Empty;
			// Filled from the business layer's output directory setting.
			string sDirectory = string.Empty;

			try
			{
				// Adresár výstupov
				sDirectory = this.CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

				// Without a configured output directory, the dialog opens in the add-on's reports
				// directory.
				if (sDirectory.Equals(string.Empty))
				{
					// otvorenie dialógu pre výber súboru
					sFileVzsParam = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")+ ".xml", "xml", null);
				}
				else
				{
					// A configured directory is used only if it exists.
					if (this.CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDirectory))
					{
						// otvorenie dialógu pre výber súboru
						sFileVzsParam = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDirectory + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")+ ".xml", "xml", null);
					}
					else
					{
						this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
						// The %par1% placeholder in the message is replaced by the directory that
						// was not found; no file is chosen, so nothing is loaded.
						this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg.Replace("%par1%", sDirectory), 1, "", "", "");
					}
				}
				
				// Loading runs only when a file name was obtained.
				if(!sFileVzsParam.Equals(string.Empty))
				{
					// nastavenie focusu na prvu stranu
					this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

					// focus na šablónu
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
					// The template item is enabled and clicked before the load; the finally block
					// disables it again.
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();

					// hláška info
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDVZS", "CALLAZA_m_LoadVykazZS_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					// zamrznutie formulára
					this.CALLAZA_p_SboForm.Freeze(true);

					//vykazZiSt2003sk_1_XML načítanie XML do Výkazov
					CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
					// The loader receives this form, the template name and the file, and writes
					// the values into the form's items.
					callaza_clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, sFileVzsParam);

					// nastavenie hodnôt pol s informáciou, ktoré Input-y sú zaplnené
					callaza_i_htPrvaStrana["CALLAZA_OSPV1"] = this.CALLAZA_p_Items["CALLAZA_OSPV1"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
					callaza_i_htPrvaStrana["CALLAZA_OSPV2"] = this.CALLAZA_p_Items["CALLAZA_OSPV2"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
					callaza_i_htPrvaStrana["CALLAZA_OSPV3"] = this.CALLAZA_p_Items["CALLAZA_OSPV3"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";

					// naplnenie DataRow callaza_i_drResultVykazZiSt novými parametrami z formulára
					foreach (CALLAZA_Item callaza_item in this.CALLAZA_p_Items)
					{
						// Copies every item whose UID is a column of the result row back into it,
						// so printing and saving use the loaded values. The result row must
						// already be set.
						if (this.callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_item.CALLAZA_p_ItemUID))
						{
							this.callaza_i_drResultVykazZiSt[callaza_item.CALLAZA_p_ItemUID] = callaza_item.CALLAZA_p_ValueConverted;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				// Rethrown after the finally block has restored the form.
				throw ex;
			}
			finally
			{
				// The finally block runs even when no file was chosen, so the form is unfrozen,
				// CALLAZA_EICO is clicked and the template item is disabled in every case.
				this.CALLAZA_p_SboForm.Freeze(false);

				// zavrenie EditForm
				this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

				// focus na šablónu
				this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;

				// Redraws the form after it is unfrozen.
				this.CALLAZA_p_SboForm.Update();
				// Clears the status message set before the load.
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Načítanie Výkazov
		/// </summary>
		private void CALLAZA_m_LoadVykazZSVV()
		{
			// The same "_VV" template naming as CALLAZA_m_SaveVykazZSVV.
			string sTemplateVzsVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";

			try
			{
				// nastavenie názf súboru hodnoty z formŕulára Parametrov
				string sFileVzsParam = this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_File;

				// nastavenie focusu na prvu stranu
				this.CALLAZA_p_Items["CALLAZA_FS1"].CALLAZA_m_Click();

				// zamrznutie formulára
				this.CALLAZA_p_SboForm.Freeze(true);

				//vykazZiSt2003sk_1_XML načítanie XML do Výkazov
				CALLAZA_Vykazy callaza_clsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
				// Writes the file's values into this form's items through the "_VV" template.
				callaza_clsVykazy.CALLAZA_m_LoadVykaz(this, sTemplateVzsVV, sFileVzsParam);

				// naplnenie DataRow callaza_i_drResultVykazZiSt novými parametrami z formulára
				foreach (CALLAZA_Item callaza_item in this.CALLAZA_p_Items)
				{
					// Only item UIDs that are columns of the result row are copied back into it.
					if (this.callaza_i_drResultVykazZiSt.Table.Columns.Contains(callaza_item.CALLAZA_p_ItemUID))
					{
						this.callaza_i_drResultVykazZiSt[callaza_item.CALLAZA_p_ItemUID] = callaza_item.CALLAZA_p_ValueConverted;
					}
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Unfreezes and clicks CALLAZA_EICO even when the load throws.
				this.CALLAZA_p_SboForm.Freeze(false);

				// zavrenie EditForm
				this.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_m_Click();

				// Redraws the form after it is unfrozen.
				this.CALLAZA_p_SboForm.Update();
			}
		}

		/// <summary>
		/// Prepocet hodnoty
		/// </summary>
		/// <param name="callaza_a_sItemUID"></param>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{
			// Holds the row IDs whose changes must be carried into dependent rows in the current
			// round.
			ArrayList arrIN = new ArrayList();
			// Collects the outputs found in the current round; they become the next round's
			// inputs.
			ArrayList arrCheckIN = new ArrayList();
			// The last character names the column of the row; for example, CALLAZA_E0011 has
			// suffix "1".
			string sFieldName = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length -1,1);
			string sItemOut = "";
			double dValue = 0;
			// Running total for the second column, which is computed alongside the edited one.
			double dFOValue = 0;
			// Suffix of that second column; it stays empty when no rule below sets it.
			string sFieldNameFO = string.Empty;

			// Tracks whether the form is frozen, so that the finally block unfreezes it only if
			// the normal path did not.
			bool bFreeze = false;
			try
			{
				// načítanie hodnôt
				if(!this.callaza_i_bValuesPVZS)
				{
					// Loads the parameter rows on first use when CALLAZA_m_LoadForm did not load
					// them, for example because updates were not allowed.
					this.CALLAZA_m_GetValuesPVZS(this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_TemplateVZS);
				}

				// nastavenie hodnoty
				this.callaza_i_drResultVykazZiSt[callaza_a_sItemUID] = this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

				// ak existujú r7adky z Parametrov
				if (this.callaza_i_dtValuesPVZS != null && this.callaza_i_dtValuesPVZS.Rows.Count > 0)
				{
					// hláška info
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					// zamrznutie formulára
					this.CALLAZA_p_SboForm.Freeze(true);
					// Set right after freezing so that an exception from here on still unfreezes
					// the form.
					bFreeze = true;

					// Only these six suffixes start propagation; for any other suffix arrIN stays
					// empty and the loop below does not run.
					if (sFieldName == "1" || sFieldName == "2" || sFieldName == "3" || sFieldName == "4" || sFieldName == "9" || sFieldName == "A")
					{
						// vnorný riadok zo zadaním hodnoty
						arrIN.Add(callaza_a_sItemUID.Substring(0,12));

						// FO
						if (sFieldName == "1" || sFieldName == "2")
						{
							// For a row that is not computed from other rows, columns 1 and 2 are
							// summed into column 3 when company currency is active, otherwise into
							// column 9.
							if (callaza_i_dtValuesPVZS.Select("ItemOUT='" + arrIN[0].ToString() + "'").Length == 0)
							{
								if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
								{
									// Example: CALLAZA_E0011 = 100 and CALLAZA_E0012 = 50 give
									// CALLAZA_E0013 = 150, in both the item and the result row.
									dValue = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0,12) + "1"].CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0,12) + "2"].CALLAZA_p_ValueConverted);

									this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0,12) + "3"].CALLAZA_p_ValueConverted = dValue.ToString(); 
									callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0,12) + "3"] = dValue;
								}
								else
								{
									// The same sum without company currency; it goes into column 9
									// instead.
									dValue = this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0,12) + "1"].CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0,12) + "2"].CALLAZA_p_ValueConverted);

									this.CALLAZA_p_Items[callaza_a_sItemUID.Substring(0,12) + "9"].CALLAZA_p_ValueConverted = dValue.ToString(); 
									callaza_i_drResultVykazZiSt[callaza_a_sItemUID.Substring(0,12) + "9"] = dValue;
								}
							}
						}

						// zistenie názvu pola v DataRow callaza_i_drResultVykazZiSt mena delta a hodnoty riadku, ak je platný FO
						if (sFieldName == "1" || sFieldName == "2" || sFieldName == "3")
						{
							// Picks the second column for the computation: with company currency,
							// edits in columns 1, 2 or 3 also recompute column 3.
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_FiremnaMena)
							{
								sFieldNameFO = "3";
							}
						}

						if (sFieldName == "1" || sFieldName == "2" || sFieldName == "9")
						{
							// Without company currency but with system currency, edits in columns
							// 1, 2 or 9 recompute column 9.
							if (this.CALLAZA_p_ParentFormFDPVZS.CALLAZA_p_SystemovaMena && sFieldNameFO.Equals(string.Empty))
							{
								sFieldNameFO = "9";
							}
						}

						if (sFieldName == "4")
						{
							// Columns 4 and A compute only themselves, because the second column
							// equals the edited one.
							sFieldNameFO = "4";
						}

						if (sFieldName == "A")
						{
							sFieldNameFO = "A";
						}
					}

					// prepocet hodnôt parametrových riadkov
					while (arrIN.Count > 0)
					{
						// Each round recomputes every output that uses any of the current inputs.
						foreach (object objIN in arrIN)
						{
							// Each matching parameter row names one output that uses this input.
							foreach (DataRow dtRow in this.callaza_i_dtValuesPVZS.Select("ItemIN='" + objIN.ToString() + "'"))
							{
								// CALLAZA_E994 and CALLAZA_E995 are recalculated but never queued
								// as inputs, so propagation always stops at them.
								if (dtRow["ItemOUT"].ToString() != "CALLAZA_E994" && dtRow["ItemOUT"].ToString() != "CALLAZA_E995")
								{
									// The loop ends only when a round queues no further outputs,
									// so the ItemIN/ItemOUT relations must not form a cycle. An
									// output reached from two inputs is queued twice and computed
									// twice, with the same result.
									arrCheckIN.Add(dtRow["ItemOUT"]);
								}

								// The output item has the same suffix as the edited column; for
								// example, output CALLAZA_E010 with suffix "1" gives
								// CALLAZA_E0101.
								sItemOut = dtRow["ItemOUT"].ToString() + sFieldName;

								// Resets the total before this output's operands are summed.
								dValue = 0;
								// prepočet parametrového riadku
								foreach (DataRow dtRowOper in this.callaza_i_dtValuesPVZS.Select("ItemOUT='" + dtRow["ItemOUT"].ToString() + "'"))
								{
									// All operand rows of the output are summed, not only the
									// changed one; rows with an operator other than "+" or "-" are
									// ignored. Example: +E001 = 100, +E002 = 50, -E003 = 30 gives
									// 120.
									if (dtRowOper["Operacia"].ToString() == "+")
									{
										if (dtRow["ItemOUT"].ToString() == "CALLAZA_E994" || dtRow["ItemOUT"].ToString() == "CALLAZA_E995")
										{
											// For CALLAZA_E994 and CALLAZA_E995 the "+" operands
											// are added as absolute values. With inputs 100 and
											// -40 the result is 140, not 60.
											dValue += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[dtRowOper["ItemIN"].ToString() + sFieldName].CALLAZA_p_ValueConverted));
											dFOValue += Math.Abs(this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[dtRowOper["ItemIN"].ToString() + sFieldNameFO].CALLAZA_p_ValueConverted));
										}
										else
										{
											// Operands are read from the items, so outputs
											// computed in earlier rounds already hold their new
											// values.
											dValue += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[dtRowOper["ItemIN"].ToString() + sFieldName].CALLAZA_p_ValueConverted);
											dFOValue += this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[dtRowOper["ItemIN"].ToString() + sFieldNameFO].CALLAZA_p_ValueConverted);
										}
									}
									else if (dtRowOper["Operacia"].ToString() == "-")
									{
										// A "-" operand is subtracted as it stands, with no
										// absolute value, even for CALLAZA_E994 and CALLAZA_E995.
										dValue -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[dtRowOper["ItemIN"].ToString() + sFieldName].CALLAZA_p_ValueConverted);
										dFOValue -= this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items[dtRowOper["ItemIN"].ToString() + sFieldNameFO].CALLAZA_p_ValueConverted);
									}
								}

								// The result goes to both the item and the result row, so the
								// printout and later saves see it.
								this.CALLAZA_p_Items[sItemOut].CALLAZA_p_ValueConverted = dValue.ToString();

								callaza_i_drResultVykazZiSt[sItemOut] = dValue;

								dValue = 0;
								// FO
								if (sFieldName != sFieldNameFO)
								{
									// The second column receives the sum of the same operands read
									// from the second column.
									this.CALLAZA_p_Items[dtRow["ItemOUT"].ToString() + sFieldNameFO].CALLAZA_p_ValueConverted = dFOValue.ToString(); 
									callaza_i_drResultVykazZiSt[dtRow["ItemOUT"].ToString() + sFieldNameFO] = dFOValue;

									dFOValue = 0;
								}
							}
						}

						// kontrola ešte ne existenciu hodnoty ItemOUT v ItemIN callaza_i_dtValuesPVZS
						arrIN.Clear();
						// The queued outputs become the next round's inputs, and the queue is
						// emptied for that round.
						arrIN = (ArrayList)arrCheckIN.Clone();
						arrCheckIN.Clear();
					}

					// zrušenie zamrznutia formulára
					this.CALLAZA_p_SboForm.Freeze(false);
					// Cleared so the finally block does not unfreeze a second time.
					bFreeze = false;
					// Redraws the form after the recalculated values have been written.
					this.CALLAZA_p_SboForm.Update();
					// Clears the status message set before the recalculation.
					this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
			}
			catch (System.Exception ex)
			{
				throw ex;
			}
			finally
			{
				// Unfreezes only when an exception left the form frozen.
				if (bFreeze)
				{
					this.CALLAZA_p_SboForm.Freeze(false);
				}
			}
		}

		#endregion
	}
}
