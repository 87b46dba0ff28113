/*
 * Shows the first row of the result table that a CALLAZA_FDPSUV parent prepared, spread over six
 * panes, and keeps that shared row in step with the user's edits. When a value cell changes,
 * CALLAZA_m_PrepocetHodnot follows formula rows from a stored procedure, pass by pass, and
 * rewrites the dependent totals both on screen and in the row. First-page fields go into a
 * hashtable and row captions into a table, and printing hands the row, hashtable and table to
 * CALLAZA_TlacSuvahaNUJ8. Saving and loading go through CALLAZA_Vykazy on STA worker threads, and
 * a flag those threads set stops the form from closing while they run. The parent reference is set
 * in the constructor, before load, and without it nothing is filled.
 */
using System;
using System.Collections;
using System.Data;
using System.Resources;
using System.Threading;

using SAPbouiCOM;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{    
    /// <summary>
    /// This form shows the balance sheet for the result row prepared by the CALLAZA_FDPSUV parent
    /// form. It recalculates dependent totals on edit and prints, saves or loads the statement.
    /// </summary>
    public class CALLAZA_FDSUVNUJ8
        : CALLAZA.Base.Form.CALLAZA_Form
    {
        /// <summary>
        /// Kept for the wrapper properties below and for the application object, status bar and
        /// directory paths that the methods reach through it.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn;

        /// <summary>
        /// Set to true only after the stored procedure in CALLAZA_m_GetValuesPSU succeeds. While it
        /// is false, every recalculation fetches again, so a failed fetch is retried on the next
        /// edit.
        /// </summary>
        private bool callaza_i_bValuesPSU = false;
        /// <summary>
        /// Copied from the parent in CALLAZA_m_PrvaStrana(true). When false, printing first asks
        /// for Yes/No confirmation, and the EOM2 and EULC1 fields are disabled.
        /// </summary>
        private bool callaza_i_bZaokruhlovanie = false;		
		/// <summary>
		/// Every formula row the stored procedure returned. The code reads column index 2 as the
		/// output row code, index 3 as the sign '+' or '-', and indexes 4, 5 and 6 as input row
		/// codes for the ItemINAkt1, ItemINAkt2 and ItemINPas5 groups. A row code is the first
		/// twelve characters of an item UID, without its one-character column suffix.
		/// </summary>
		private DataTable callaza_i_dtValuesPSU = null;
        /// <summary>
        /// Same columns as callaza_i_dtValuesPSU, but a row is dropped when its output code repeats
        /// the previous row's. The load path only asks it whether a row code is an output at all.
        /// </summary>
        private DataTable callaza_i_dtDistinctPSU = null;
		/// <summary>
		/// Rows with a non-empty ItemINAkt1. They drive the sums into the suffix 1, 3, 4, 7 and 8
		/// columns, including the net column rebuilt after a suffix 1 or 2 edit.
		/// </summary>
		private DataTable callaza_i_dtValuesAkt1 = null;
		/// <summary>
		/// Rows with a non-empty ItemINAkt2, used only for the suffix 2 sums.
		/// </summary>
		private DataTable callaza_i_dtValuesAkt2 = null;
		/// <summary>
		/// Rows with a non-empty ItemINPas5, used for the suffix 5, 6, 9 and a outputs. Which input
		/// column they read depends on whether the input row number is below 61.
		/// </summary>
		private DataTable callaza_i_dtValuesPas5 = null;
        /// <summary>
        /// True while a save or load worker thread runs. The close handler refuses to close the
        /// form while it is set.
        /// </summary>
        private bool callaza_i_bThread = false;
        /// <summary>
        /// Holds the localized text fetched just before it is shown or copied into an item.
        /// </summary>
        private string callaza_i_sErrMsg = String.Empty;

        /// <summary>
        /// Template and report folders, read from the add-on in CALLAZA_m_LoadForm and passed to
        /// CALLAZA_Vykazy when saving.
        /// </summary>
        private string callaza_i_TemplateDir = "";
        private string callaza_i_OutputDir = "";
        /// <summary>
        /// Template name copied from the ESAB item on the first CALLAZA_m_PrvaStrana call. Printing
        /// receives it, and the EMA and EZAO handling depend on its text.
        /// </summary>
        private string callaza_i_sTemplateSUV = "";

        /// <summary>
        /// The parent's first result row itself, not a copy, so every write here also changes the
        /// parent's table. Item UIDs and column names are the same strings, which is how values
        /// move between the items and this row.
        /// </summary>
        private DataRow callaza_i_drResultSuvaha;
        /// <summary>
        /// First-page values keyed by item UID, which printing reads. Keys are added once by
        /// CALLAZA_m_PrvaStrana(true). The validate and click handlers only touch keys that already
        /// exist, while the combo handler's indexer adds a key it lacks.
        /// </summary>
        private Hashtable callaza_i_htPrvaStrana = new Hashtable();
		/// <summary>
		/// Pairs of row number and caption, passed to printing and filled while the form loads.
		/// </summary>
		private DataTable callaza_i_dtPopisy;
        /// <summary>
        /// Row-and-suffix codes appended in CALLAZA_m_LoadForm before the column loop reads them,
        /// so the list must be filled before any cell is enabled.
        /// </summary>
        private ArrayList callaza_i_alPolozkyX = new ArrayList();

        /// <summary>
        /// Null unless the parent is CALLAZA_FDPSUV. Nearly every fill, layout and recalculation
        /// decision reads its properties.
        /// </summary>
        private CALLAZA_FDPSUV callaza_i_clsFDPSUV;      

        /// <summary>
        /// CALLAZA_m_SettingParentForms reads CALLAZA_p_ParentObject after the base constructor has
        /// run with the same parent argument.
        /// </summary>
        public CALLAZA_FDSUVNUJ8(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {         
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentForms();
			
			// Riadok is the primary key, so Rows.Add throws a ConstraintException if the same row
			// number is added twice. The table starts empty, and the load loop is what fills it.
			callaza_i_dtPopisy = new DataTable("Popisy");
            callaza_i_dtPopisy.Columns.Add("Riadok", typeof(String));
            callaza_i_dtPopisy.Columns.Add("Popis", typeof(String));
            callaza_i_dtPopisy.PrimaryKey = new DataColumn[] { callaza_i_dtPopisy.Columns["Riadok"] };
        }

        /// <summary>
        /// A reference is kept only when the parent is CALLAZA_FDPSUV. Any other parent leaves it
        /// null, and then the form load skips all filling.
        /// </summary>
        private void CALLAZA_m_SettingParentForms()
        {
            string sParentFormName;
            if (this.CALLAZA_p_ParentObject != null)
            {
                sParentFormName = this.CALLAZA_p_ParentObject.GetType().FullName;
                // The match is on the exact full type name, so even a subclass of CALLAZA_FDPSUV
                // has a different name and leaves the reference null.
                switch (sParentFormName)
                {
                    case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV":
                        callaza_i_clsFDPSUV = (CALLAZA_FDPSUV)this.CALLAZA_p_ParentObject;                  
                        break;

                }
            }
        }

        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read through the add-on on every access, not cached here.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }     

        public CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV
        {
            get { return callaza_i_clsFDPSUV; }
        }

        #region CALLAZA_Form redefinition

        /// <summary>
        /// Fills the form from the parent first, then lets the base class finish its own load
        /// handling.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            this.CALLAZA_m_LoadForm();

            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// The buttons CALLAZA_FSUV1 to CALLAZA_FSUV6 select panes 1 to 6, and any other item falls
        /// through. The base call sits in finally, so BubbleEvent, an out parameter, is assigned
        /// even when setting the pane throws and the error is only shown in a message box.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FSUV1":
                        this.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;

                    case "CALLAZA_FSUV2":
                        this.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;

                    case "CALLAZA_FSUV3":
                        this.CALLAZA_p_SboForm.PaneLevel = 3;
                        break;

                    case "CALLAZA_FSUV4":
						this.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;

                    case "CALLAZA_FSUV5":
                        this.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;

                    case "CALLAZA_FSUV6":
                        this.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                }                
            }
            catch(Exception exc)
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message);
            }
            finally
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }  

        /// <summary>
        /// Runs after the press has been handled, and each button starts its own action. The save
        /// and load buttons return as soon as their threads start.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {	
			switch(pVal.ItemUID)
			{
				case "CALLAZA_BPRNT":
					//tvorba tlače

                    int buttonPressed = 1;

                    // A confirmation prompt appears only when rounding is off.
                    if (!callaza_i_bZaokruhlovanie)
                    {
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // The second argument makes button 2, No, the default.
                        buttonPressed = this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo);
                    }

                    // MessageBox returns the number of the pressed button counted from 1, so 1
                    // means Yes. Because buttonPressed starts at 1, printing goes ahead with no
                    // prompt when rounding is on, and choosing No prints nothing.
                    if (buttonPressed == 1)
                    {
                        this.CALLAZA_m_PrintSuvaha();
                    }
						
					break;

				// The save runs on a worker thread and finishes after this handler has returned.
				case "CALLAZA_BUS":
					//uloženie úpravy suvahy
					this.CALLAZA_m_SaveSuvaha();
					break;

				// The load also runs on a worker thread, and the form and result row are refreshed
				// when it ends.
				case "CALLAZA_BNS":
					//načítanie súvahy z xml
					this.CALLAZA_m_LoadSuvaha();

					break;

				// Saves the _VV variant of the template on a worker thread.
				case "CALLAZA_BUPO":
					//uloženie/uprava údajov PO
					this.CALLAZA_m_SaveSuvahaVV();
					break;
			}
			
            // The base handler runs for every item, whichever action was started above.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
        
		/// <summary>
		/// Only values that actually changed are processed.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
			if (pVal.ItemChanged)
			{
				// Value cells whose UID contains CALLAZA_E0, CALLAZA_E1 or CALLAZA_E9 go to the
				// full recalculation, which also stores the new value in the result row.
				if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E9", 0) > -1)
				{
					this.CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
				}
				else
				{
					// First-page fields that are already keyed in the hashtable are updated there.
					// Any other changed item is written to the result-row column of the same name,
					// so such items need a matching column.
					if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
					{
						callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
					}
					else
					{
						callaza_i_drResultSuvaha[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
					}
				}
			}
			
			// The base handler runs whether or not anything changed.
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
		/// <summary>
		/// Stores the combo's shown description, not its value, for printing. The indexer adds the
		/// key when it is missing.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemChanged)
			{
				callaza_i_htPrvaStrana[pVal.ItemUID] = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ComboDescription;
			}
			
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		
		/// <summary>
		/// Only option buttons already keyed by CALLAZA_m_PrvaStrana are handled. The three act as
		/// one group: the clicked one is stored as '1' and the other two as '0'.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {	
			if (callaza_i_htPrvaStrana.ContainsKey(pVal.ItemUID))
			{
				switch(pVal.ItemUID)
                {
                    case "CALLAZA_OSPR":
						callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "1";
						callaza_i_htPrvaStrana["CALLAZA_OSPM"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPP"] = "0";

                        break;

                    case "CALLAZA_OSPM":
						callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPM"] = "1";
						callaza_i_htPrvaStrana["CALLAZA_OSPP"] = "0";
                        break;

                    case "CALLAZA_OSPP":
						callaza_i_htPrvaStrana["CALLAZA_OSPR"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPM"] = "0";
						callaza_i_htPrvaStrana["CALLAZA_OSPP"] = "1";
                        break;
                }
			}
			
            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
		/// <summary>
		/// Setting BubbleEvent to false cancels the close, so the form stays open while a save or
		/// load thread runs, and the base close handling is skipped.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

			try
            {
                // The flag is written by the worker threads and read here on the UI thread.
                if (callaza_i_bThread)
                {
                    BubbleEvent = false;            
                }
            }
            catch { }

            if (BubbleEvent)
            {
			   base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }
        
		#endregion 
        
        #region Other Functions
		
        /// <summary>
        /// Fills the form from the parent. Without a CALLAZA_FDPSUV parent, only the toolbar and
        /// the two directories are set. Any error is rethrown with the form and method name as a
        /// prefix, which is the pattern the other methods here follow too.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
			try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                // Both folders are stored once here, and the save threads read them later.
                callaza_i_TemplateDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
                callaza_i_OutputDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if(CALLAZA_p_ParentFormFDPSUV != null)
				{
					//nastavenie hodnot prvej strany
					this.CALLAZA_m_PrvaStrana(true);

                    // These row codes are compared against characters 9 to 12 of the column names
                    // below, and cells that match are never enabled for editing.
                    callaza_i_alPolozkyX.Add("0102");
                    callaza_i_alPolozkyX.Add("0112");
                    callaza_i_alPolozkyX.Add("0452");
                    callaza_i_alPolozkyX.Add("0462");
                    callaza_i_alPolozkyX.Add("0472");
                    callaza_i_alPolozkyX.Add("0522");
                    callaza_i_alPolozkyX.Add("0532");
                    callaza_i_alPolozkyX.Add("0542");

                    // Nothing in this block runs when the parent has no result rows, and then
                    // callaza_i_drResultSuvaha stays null.
                    if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
					{
						// Formula rows are fetched up front only when updating is allowed.
						// Otherwise the first edit fetches them in CALLAZA_m_PrepocetHodnot.
						if(!callaza_i_bValuesPSU && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
						{
							this.CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
						}

						// Only the first result row is used. The loop below fills every item whose
						// UID equals a column name.
						callaza_i_drResultSuvaha = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
                        DataRow drPopisy;
                        string sRiadok;

                        foreach (DataColumn dcol in callaza_i_drResultSuvaha.Table.Columns)
						{
							// Columns without a same-named item are skipped, so the result table
							// can hold more columns than the form shows.
							if(this.CALLAZA_p_Items.CALLAZA_m_Contains(dcol.ColumnName))
							{
								// Each value is set from the column's ToString text through
								// CALLAZA_p_ValueConverted.
								this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_ValueConverted = callaza_i_drResultSuvaha[dcol.ColumnName].ToString();

								// Enabling, captions and layout apply only to value cells: UIDs
								// containing CALLAZA_E0, CALLAZA_E1 or CALLAZA_E9.
								if(dcol.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || dcol.ColumnName.IndexOf("CALLAZA_E1", 0) > -1 ||
									dcol.ColumnName.IndexOf("CALLAZA_E9", 0) > -1)
								{
									// A cell can become editable only when updating is allowed and
									// its row-and-suffix code, for example '0452' from
									// CALLAZA_E0452, is not in callaza_i_alPolozkyX. In every
									// other case Enabled is left as the form defines it.
									if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena && !callaza_i_alPolozkyX.Contains(dcol.ColumnName.Substring(9, 4)))
									{
										if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
										{
											//Ak užívateľ zvolí "Aktualizáciu vypočítaných hodnôt" apod. = "Aktualizovať" a aktualizácia vypočítaných 
											//položiek "Pri zmene v súvzťažiacich riadkoch" + "Pri zmene v ostatných súvzťažiacich riadkoch" apod. = "Áno", 
											//všetky výpočtové riadky zostanú aktívne.
											this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
										}
										else if(callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0 && 
                                            callaza_i_dtDistinctPSU.Select("ItemOUT ='" + dcol.ColumnName.Substring(0, 12) + "'").Length == 0 &&
                                            dcol.ColumnName.Substring(12, 1) != "3" && dcol.ColumnName.Substring(12, 1) != "7")
										{
											// Without 'Y', a cell is enabled only when formula
											// rows were fetched, its first twelve characters are
											// not an output code in callaza_i_dtDistinctPSU, and
											// its suffix is not 3 or 7. Rows that the formulas
											// write, and the suffix 3 and 7 columns, therefore
											// stay locked, and nothing is enabled here when no
											// formula rows exist.
											this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
										}                                        
									}
									
									//popisky
									if(dcol.ColumnName.IndexOf("1", dcol.ColumnName.Length-1) > -1 || dcol.ColumnName.IndexOf("5", dcol.ColumnName.Length-1) > -1)
									{
										// One caption per row, taken from the columns that end in
										// 1 or 5. For CALLAZA_E0101 the key is '010', and the
										// caption comes from the label CALLAZA_L010.
										sRiadok = dcol.ColumnName.Substring(9, 3);

                                        drPopisy = callaza_i_dtPopisy.NewRow();
										drPopisy["Riadok"] = sRiadok;
										drPopisy["Popis"] = this.CALLAZA_p_Items["CALLAZA_L" + sRiadok].CALLAZA_p_SboStaticText.Caption;
                                        callaza_i_dtPopisy.Rows.Add(drPopisy);
									}
									
									// Company currency shows suffixes 3 to 6. When system currency
									// is off as well, suffixes 3 and 4 widen to 170 and suffixes 5
									// and 6 to 251.
									if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
									{
										switch(dcol.ColumnName.Substring(dcol.ColumnName.Length-1,1))
										{
											case "3":
											case "4":	
												this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Visible = true;
												if(!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
												{
													this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Width = 170;
												}												
												break;
                                            case "5":
                                            case "6":
                                                this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                                                {
                                                    this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
									}
									
									// System currency shows suffixes 7, 8, 9 and a. When company
									// currency is off, suffixes 7 and 8 shift left by 86 and widen
									// to 170, and suffixes 9 and a shift left by 126 and widen to
									// 251.
									if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
									{
										switch(dcol.ColumnName.Substring(dcol.ColumnName.Length-1,1))
										{
											case "7":
											case "8":															
												this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Visible = true;
												if(!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
												{
													this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Left - 86;
													this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Width = 170;
												}
												break;
                                            case "9":
                                            case "a":
                                                this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Visible = true;
                                                if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                                {
                                                    this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Left - 126;
                                                    this.CALLAZA_p_Items[dcol.ColumnName].CALLAZA_p_SboItem.Width = 251;
                                                }
                                                break;
                                        }
									}
								}
							}
						}
					}
					
					// The save, load and VV buttons stay enabled only when system currency is off
					// and rounding is on. Printing is disabled whenever system currency is on.
					if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie == false)
					{
						this.CALLAZA_p_Items["CALLAZA_BUPO"].CALLAZA_p_SboItem.Enabled = false;
						this.CALLAZA_p_Items["CALLAZA_BUS"].CALLAZA_p_SboItem.Enabled = false;
						this.CALLAZA_p_Items["CALLAZA_BNS"].CALLAZA_p_SboItem.Enabled = false;
					}	
					
					if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
					{
						this.CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;						
					}
					
					// The EM header items follow the value columns: EM31 to EM61 belong to company
					// currency and EM32 to EM62 to system currency. When only system currency is
					// shown, its headers shift left by 86 or 126 and are resized. When only
					// company currency is shown, its headers are resized but not moved.
					if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
					{
						//EM31, EM32
						this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
						this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
						//EM41, EM42
						this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
						this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
						//EM51, EM52
						this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
						this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
						//EM61, EM62
						this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
						this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
					}
					else
					{
						if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
						{
							//EM32
							this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Visible = true;
							//EM42
							this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Visible = true;
							//EM52
							this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Visible = true;
							//EM62
							this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Visible = true;
							//EM32
							this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Left - 86;
							this.CALLAZA_p_Items["CALLAZA_EM32"].CALLAZA_p_SboItem.Width = 170;
							//EM42
							this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Left - 86;
							this.CALLAZA_p_Items["CALLAZA_EM42"].CALLAZA_p_SboItem.Width = 170;
							//EM52
							this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Left - 126;
							this.CALLAZA_p_Items["CALLAZA_EM52"].CALLAZA_p_SboItem.Width = 251;
							//EM62
							this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left = this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Left - 126;
							this.CALLAZA_p_Items["CALLAZA_EM62"].CALLAZA_p_SboItem.Width = 251;
						}
						if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
						{						
							//EM31
							this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Visible = true;
							//EM41
							this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Visible = true;
							//EM51
							this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Visible = true;
							//EM61
							this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Visible = true;
							//EM31
							this.CALLAZA_p_Items["CALLAZA_EM31"].CALLAZA_p_SboItem.Width = 170;
							//EM41
							this.CALLAZA_p_Items["CALLAZA_EM41"].CALLAZA_p_SboItem.Width = 170;
							//EM51
							this.CALLAZA_p_Items["CALLAZA_EM51"].CALLAZA_p_SboItem.Width = 251;
							//EM61
							this.CALLAZA_p_Items["CALLAZA_EM61"].CALLAZA_p_SboItem.Width = 251;
						}
					}
					
					// When the parent chose option '3' for CALLAZA_p_UdajePO and named a file, the
					// VV values are loaded from that file at once, on this thread.
					if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(String.Empty))
					{
						this.CALLAZA_m_LoadSuvahaVV();
					}

					// Every load ends on pane 1.
					this.CALLAZA_p_SboForm.PaneLevel = 1;
				}
			}
			catch(Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + exc.Message);
            }
        }
		
		/// <summary>
		/// Runs the add-on's stored procedure with the template name as its only parameter. On
		/// success it splits the rows into the lookup tables used by CALLAZA_m_PrepocetHodnot. On
		/// error it shows the description, leaves callaza_i_bValuesPSU false and keeps the tables
		/// as they were. The procedure name is built from 'sp_', the add-on prefix and code, and a
		/// fixed suffix.
		/// </summary>
		private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
		{
			try
            {               
				ArrayList arlParameters = new ArrayList();
                string sAktualizacia = "";

				arlParameters.Add(callaza_a_sTemplateSuvaha);             
                CALLAZA.Base.StoredProcs.CALLAZA_ResultSP Result = this.CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", arlParameters, false);

                if (!Result.CALLAZA_p_IsError)
                {
					callaza_i_dtValuesPSU = Result.CALLAZA_p_ResultTable;

                    //vytvorenie tabulky s distinktnymi itemami
                    callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();

                    // Rows keep the order the procedure returned them in. A row is imported only
                    // when its output code differs from the previous row's, so only runs of equal
                    // codes collapse: A, A, B, A gives A, B, A.
                    DataRow[] dr = callaza_i_dtValuesPSU.Select();
                    for (int i = 0; i < dr.Length; i++)
                    {
                        if (sAktualizacia != dr[i].ItemArray[2].ToString())
                        {
                            callaza_i_dtDistinctPSU.ImportRow(dr[i]);
                            sAktualizacia = dr[i].ItemArray[2].ToString();
                        }
                    }
					
					//vytvorenie tabulky pre aktualizacie AT6 (01022007)
					callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
					// Clone copies only the columns, so each subset starts empty and then receives
					// copies of the matching rows.
					dr = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");

					for(int i=0; i < dr.Length; i++)
                    {
                        callaza_i_dtValuesAkt1.ImportRow(dr[i]);
                    }
					
					//vytvorenie tabulky pre aktualizacie AT7 (01022007)
					callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
					dr = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");

					for(int i=0; i < dr.Length; i++)
					{
                        callaza_i_dtValuesAkt2.ImportRow(dr[i]);
					}
					
					//vytvorenie tabulky pre aktualizacie PAS5 (01022007)
					callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
					dr = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");

					for(int i=0; i < dr.Length; i++)
					{
                        callaza_i_dtValuesPas5.ImportRow(dr[i]);
					}
					
                    // Set last, so an exception partway through leaves the flag false and the
                    // fetch runs again later.
                    callaza_i_bValuesPSU = true;
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(Result.CALLAZA_p_ErrorDescription);
                }
            }
            catch (Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + exc.Message);
            }
		}
		
		/// <summary>
		/// Mirrors the first-page fields into callaza_i_htPrvaStrana, which printing reads. It must
		/// be called with true only once per form, because that path uses Hashtable.Add, and Add
		/// throws on a key that already exists. Later refreshes pass false and overwrite the keys
		/// through the indexer.
		/// </summary>
		private void CALLAZA_m_PrvaStrana(bool callaza_a_bLoadForm)
		{
			if(callaza_a_bLoadForm)
			{
				// The template name shown in ESAB is the one that later saves and loads use.
				this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
				callaza_i_sTemplateSUV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
                		
				//tlacove zostavy
				callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
				// With rounding off, EOM2 shows a localized notice, and both it and EULC1 are
				// locked.
				if(!callaza_i_bZaokruhlovanie)
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
					this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value = callaza_i_sErrMsg;

					this.CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
					this.CALLAZA_m_SwitchItemEnable("CALLAZA_EULC1", false);										
				}
				
				this.CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value;
				this.CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value;
				this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value;
				this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value;
				
				callaza_i_htPrvaStrana.Add("CALLAZA_EMOO", this.CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_EMOD", this.CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_EROO", this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_EROD", this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value);
			
				// Option buttons are stored as '1' or '0' from their Selected state, the same
				// encoding the click handler uses.
				callaza_i_htPrvaStrana.Add("CALLAZA_OSPR", this.CALLAZA_p_Items["CALLAZA_OSPR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
				callaza_i_htPrvaStrana.Add("CALLAZA_OSPM", this.CALLAZA_p_Items["CALLAZA_OSPM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");
				callaza_i_htPrvaStrana.Add("CALLAZA_OSPP", this.CALLAZA_p_Items["CALLAZA_OSPP"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0");				
			}
			else
			{
				callaza_i_htPrvaStrana["CALLAZA_EMOO"] = this.CALLAZA_p_Items["CALLAZA_EMOO"].CALLAZA_p_Value;
				callaza_i_htPrvaStrana["CALLAZA_EMOD"] = this.CALLAZA_p_Items["CALLAZA_EMOD"].CALLAZA_p_Value;
				callaza_i_htPrvaStrana["CALLAZA_EROO"] = this.CALLAZA_p_Items["CALLAZA_EROO"].CALLAZA_p_Value;
				callaza_i_htPrvaStrana["CALLAZA_EROD"] = this.CALLAZA_p_Items["CALLAZA_EROD"].CALLAZA_p_Value;
				
				callaza_i_htPrvaStrana["CALLAZA_OSPR"] = this.CALLAZA_p_Items["CALLAZA_OSPR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
				callaza_i_htPrvaStrana["CALLAZA_OSPM"] = this.CALLAZA_p_Items["CALLAZA_OSPM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
				callaza_i_htPrvaStrana["CALLAZA_OSPP"] = this.CALLAZA_p_Items["CALLAZA_OSPP"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";				
			}			
			
			if(callaza_a_bLoadForm)
			{
				callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");

				// The period text is the localized prefix plus the caption of the parent's option
				// that matches CALLAZA_p_iTypOdDo 1, 2 or 3. Any other value leaves EODD as it is,
				// and that value is still stored.
				switch(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
				{
					case 1: //nastavenie uctovnych obdobi
						this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_p_SboOptionButton.Caption;
						break;

					case 2: //nastavenie kalendarneho obdobia
						this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODOK"].CALLAZA_p_SboOptionButton.Caption;
						break;
					
					case 3: //nastavenie pozadovaneho obdobia
						this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items["CALLAZA_ODPH"].CALLAZA_p_SboOptionButton.Caption;
						break;
				}
				callaza_i_htPrvaStrana.Add("CALLAZA_EODD", this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value);
			}
			else
			{
				callaza_i_htPrvaStrana["CALLAZA_EODD"] = this.CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_Value;
			}
			
			if(callaza_a_bLoadForm)
			{
				callaza_i_htPrvaStrana.Add("CALLAZA_CD", this.CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_CM", this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_CR", this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value);

				callaza_i_htPrvaStrana.Add("CALLAZA_EOM2", this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value);
				
				// EMA is stored only for the template suvahaNUJ2008sk_1. The refresh branch checks
				// the same name, so the key exists whenever it is updated.
				if(callaza_i_sTemplateSUV == "suvahaNUJ2008sk_1")
				{
					callaza_i_htPrvaStrana.Add("CALLAZA_EMA", this.CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value);
				}
				
				callaza_i_htPrvaStrana.Add("CALLAZA_CDZ", this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_CMZ", this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value);
				callaza_i_htPrvaStrana.Add("CALLAZA_CRZ", this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value);
			}
			else
			{
				callaza_i_htPrvaStrana["CALLAZA_CD"] = this.CALLAZA_p_Items["CALLAZA_CD"].CALLAZA_p_Value;
				callaza_i_htPrvaStrana["CALLAZA_CM"] = this.CALLAZA_p_Items["CALLAZA_CM"].CALLAZA_p_Value;
				callaza_i_htPrvaStrana["CALLAZA_CR"] = this.CALLAZA_p_Items["CALLAZA_CR"].CALLAZA_p_Value;

				callaza_i_htPrvaStrana["CALLAZA_EOM2"] = this.CALLAZA_p_Items["CALLAZA_EOM2"].CALLAZA_p_Value;

				if(callaza_i_sTemplateSUV == "suvahaNUJ2008sk_1")
				{
					callaza_i_htPrvaStrana["CALLAZA_EMA"] = this.CALLAZA_p_Items["CALLAZA_EMA"].CALLAZA_p_Value;
				}

				callaza_i_htPrvaStrana["CALLAZA_CDZ"] = this.CALLAZA_p_Items["CALLAZA_CDZ"].CALLAZA_p_Value;
				callaza_i_htPrvaStrana["CALLAZA_CMZ"] = this.CALLAZA_p_Items["CALLAZA_CMZ"].CALLAZA_p_Value;
				callaza_i_htPrvaStrana["CALLAZA_CRZ"] = this.CALLAZA_p_Items["CALLAZA_CRZ"].CALLAZA_p_Value;
			}
			
			if(callaza_a_bLoadForm)
			{
				// The EZAO text depends on rounding: message 06 when it is on, 05 when it is off.
				// For templates whose name contains '2009', that text is overwritten with 07 or
				// 04.
				if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
				{
					this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_06");
				}
				else
				{
					this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_05");
				}

				if(callaza_i_sTemplateSUV.IndexOf("2009") > -1)
				{
					if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
					{
						this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_07");
					}
					else
					{
						this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
					}
				}
				
				callaza_i_htPrvaStrana.Add("CALLAZA_EZAO", this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value);
			}
			else
			{
				callaza_i_htPrvaStrana["CALLAZA_EZAO"] = this.CALLAZA_p_Items["CALLAZA_EZAO"].CALLAZA_p_Value;
			}
		}
		
		/// <summary>
		/// Shows a status text, then hands the result row, the first-page hashtable and the
		/// captions table to CALLAZA_TlacSuvahaNUJ8 along with the template name. The status bar is
		/// cleared in finally, whether printing succeeds or throws.
		/// </summary>
		private void CALLAZA_m_PrintSuvaha()
        {
            try
            { 
                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

                CALLAZA_TlacSuvahaNUJ8 clsTlacSuvaha = new CALLAZA_TlacSuvahaNUJ8(CALLAZA_p_Bussiness);
                clsTlacSuvaha.CALLAZA_p_TemplateSUV = callaza_i_sTemplateSUV;
				
				//nastavenie parametrov 1. strany                
				clsTlacSuvaha.CALLAZA_m_TlacSuvahaNUJ8(callaza_i_drResultSuvaha, callaza_i_htPrvaStrana, callaza_i_dtPopisy);				
            }
			catch(Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvaha :: " + exc.Message);
            }
            finally
            {
                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
            }
        }
		
		private void CALLAZA_m_SaveSuvaha()
        {
            try
            {				
				// The work runs on its own STA thread, because the file dialog and COM calls made
				// during saving need a single-threaded apartment. callaza_i_bThread blocks closing
				// until it ends.
				Thread t = new Thread(this.CALLAZA_m_ThreadSaveSuvaha);
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch(Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + exc.Message);
            }
        }

		/// <summary>
		/// Runs on the worker thread. Errors are shown in a message box rather than rethrown,
		/// because an exception left unhandled on a worker thread ends the process. Clearing the
		/// flag in finally means a failure does not leave the form unable to close.
		/// </summary>
		private void CALLAZA_m_ThreadSaveSuvaha()
		{
            try
			{
                callaza_i_bThread = true;

                this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);

				CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				// Passes this form, the template named in ESAB and both folders to the XML
				// generator.
				clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
			}
			catch(Exception exc)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel); 
			}
			finally
			{
                callaza_i_bThread = false;

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}
		
		/// <summary>
		/// Uses the same threading as CALLAZA_m_SaveSuvaha, but for the _VV template, and shows no
		/// status text.
		/// </summary>
		private void CALLAZA_m_SaveSuvahaVV()
		{
			try
			{
				Thread t = new Thread(this.CALLAZA_m_ThreadSaveSuvahaVV);
                t.SetApartmentState(ApartmentState.STA);
				t.Start();
			}
			catch(Exception exc)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + exc.Message);
			}
		}
		
		private void CALLAZA_m_ThreadSaveSuvahaVV()
		{
			// The template name is the ESAB value plus '_VV', read at the start of the thread.
			string sTemplateVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
			
			try
			{
				callaza_i_bThread = true;
				
				CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sTemplateVV, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
			}
			catch(Exception exc)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				// Cleared in finally, so the form can close again after a failure too.
				callaza_i_bThread = false;
			}
		}
		
		private void CALLAZA_m_LoadSuvaha()
        {
            try
            {				
				Thread t = new Thread(this.CALLAZA_m_ThreadLoadSuvaha);
                // STA for the same reason given in CALLAZA_m_SaveSuvaha.
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
            }
            catch(Exception exc)
            {
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + exc.Message);
            }
        }

		/// <summary>
		/// Picks a file, loads it into this form through CALLAZA_Vykazy, then copies the item
		/// values back into the result row, so later recalculation and printing see the loaded
		/// numbers.
		/// </summary>
		private void CALLAZA_m_ThreadLoadSuvaha()
		{
			string sDir = string.Empty;
			string sFileName = string.Empty;
			
			try
			{
                callaza_i_bThread = true;

				sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

                // An empty directory from the business layer means the reports folder is offered.
                // A configured directory that does not exist shows an error with %par1% replaced
                // by its path, and sFileName then stays empty, so nothing is loaded.
                if(sDir.Equals(string.Empty))
                {    
				    sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if(CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDir))
				{
                   sFileName = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDir + @"\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");

                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sDir));
				}

				if(!sFileName.Equals(string.Empty))
				{
					this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click(); //kvoli otvarajucemu sa plavajucemu formuláru (suvahaNUJ...)

					// ESAB is enabled and clicked before loading, and finally disables it again
					// whatever the outcome.
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = true;
					this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_m_Click();
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					// Uses the template named in ESAB together with the chosen file.
					clsVykazy.CALLAZA_m_LoadVykaz(this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, sFileName);

					// Option states are read back after loading. CALLAZA_m_PrvaStrana(false) then
					// refreshes the remaining first-page keys, and it must take the false path
					// because the keys already exist.
					callaza_i_htPrvaStrana["CALLAZA_OSPR"] = this.CALLAZA_p_Items["CALLAZA_OSPR"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
					callaza_i_htPrvaStrana["CALLAZA_OSPM"] = this.CALLAZA_p_Items["CALLAZA_OSPM"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";
					callaza_i_htPrvaStrana["CALLAZA_OSPP"] = this.CALLAZA_p_Items["CALLAZA_OSPP"].CALLAZA_p_SboOptionButton.Selected ? "1" : "0";

					//nastavenie hodnot prvej strany
					this.CALLAZA_m_PrvaStrana(false);
				
					//nastavenie novsiet hodnotsiet do source tabulky
                	foreach(CALLAZA.Base.Form.CALLAZA_Item callazaItem in this.CALLAZA_p_Items)
                	{
                    	// Only items whose UID is also a result-row column are copied, using their
                    	// converted values.
                    	if(callaza_i_drResultSuvaha.Table.Columns.Contains(callazaItem.CALLAZA_p_ItemUID))
                    	{
                        	callaza_i_drResultSuvaha[callazaItem.CALLAZA_p_ItemUID] = callazaItem.CALLAZA_p_ValueConverted;
                    	}
                	}
				}
			}
			catch(Exception exc)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
                callaza_i_bThread = false;
					
				// These steps run even when no file was chosen or loading failed.
				this.CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_m_Click(); //kvoli nastaveniu znovu na suvahu
				this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_SboItem.Enabled = false;
				this.CALLAZA_p_SboForm.Update();

                this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}
		
		/// <summary>
		/// Runs on the calling thread while the form loads. The form is frozen while CALLAZA_Vykazy
		/// fills it from the parent's file with the _VV template, and the item values are then
		/// copied into the result row. Finally unfreezes, clicks EDIC and redraws even on error,
		/// and the error is rethrown to CALLAZA_m_LoadForm.
		/// </summary>
		private void CALLAZA_m_LoadSuvahaVV()
		{
			string sTemplateVV = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_VV";
			
			try
			{                
                string sFileName = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;
				
				this.CALLAZA_p_Items["CALLAZA_FSUV1"].CALLAZA_m_Click(); //kvoli otvarajucemu sa plavajucemu formuláru (suvahaNUJ...)
				this.CALLAZA_p_SboForm.Freeze(true);
				CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				clsVykazy.CALLAZA_m_LoadVykaz(this, sTemplateVV, sFileName);
				
				//nastavenie novsiet hodnotsiet do source tabulky
                foreach(CALLAZA.Base.Form.CALLAZA_Item callazaItem in this.CALLAZA_p_Items)
                {
                    if(callaza_i_drResultSuvaha.Table.Columns.Contains(callazaItem.CALLAZA_p_ItemUID))
                    {
                        callaza_i_drResultSuvaha[callazaItem.CALLAZA_p_ItemUID] = callazaItem.CALLAZA_p_ValueConverted;
                    }
                }
			}
			catch(Exception exc)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + exc.Message);
			}
			finally
			{
				this.CALLAZA_p_SboForm.Freeze(false);
				this.CALLAZA_p_Items["CALLAZA_EDIC"].CALLAZA_m_Click(); //kvoli nastaveniu znovu na suvahu
				this.CALLAZA_p_SboForm.Update();
			}
		}
		
		/// <summary>
		/// Recalculates totals after one value cell changes. The new value goes into the result
		/// row, and a work list starts with the edited UID. Each pass finds the formula rows whose
		/// input code occurs in a listed UID, sums their signed inputs into the output cell and
		/// lists that output, so its own dependents follow in the next pass. Outputs are written to
		/// both the item and the result row. The loop stops when a pass lists nothing, which needs
		/// formula rows that form chains without cycles.
		/// </summary>
		private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
		{	
			ArrayList arlItemUID = new ArrayList();
			ArrayList arlItemUIDTemp = new ArrayList();
			// The edited UID's suffix picks the branch in every pass, including passes over listed
			// outputs that carry other suffixes.
			string sTypRiadku = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length-1, 1);
			int i = 0;
			string sOUT = "";
			string sIN = "";
			string sItem = "";
			string sItemIN = "";
			double iSum = 0;
			string sOUTTemp = "";
            string sINTemp = "";
            string sSuma = string.Empty;

            bool callaza_l_bFrozen = false;
            try
			{
                // Formula rows are fetched on first use if the load did not fetch them.
                if (!callaza_i_bValuesPSU)
                {
                    this.CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
                }

				// The edit is stored even when no formula rows exist and nothing else is
				// recalculated.
				callaza_i_drResultSuvaha[callaza_a_sItemUID] = this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_ValueConverted;

				if(callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
				{
					// The status text and the freeze cover the whole recalculation, so the form
					// redraws once at the end.
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					this.CALLAZA_p_SboForm.Freeze(true);
					callaza_l_bFrozen = true;
					
					arlItemUID.Add(callaza_a_sItemUID);
					
					// The first twelve characters identify the row without its column suffix. They
					// are used to look up whether this row is itself a computed output.
					sIN = callaza_a_sItemUID.Substring(0, 12);

                    //výnimka pre prepočty
                    if ((callaza_a_sItemUID.Substring(12, 1) == "1" || callaza_a_sItemUID.Substring(12, 1) == "2") &&
                        callaza_i_dtValuesPSU.Select("ItemOUT='" + sIN + "'").Length == 0)
					{
						// An input cell (suffix 1 or 2) on a row that is not itself an output gets
						// its net value at once: suffix 1 minus suffix 2, for example 1000 − 200 =
						// 800. The net value goes to suffix 3 in company currency and to suffix 7
						// otherwise.
						if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
						{
							iSum = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sIN + "1"].CALLAZA_p_ValueConverted)-this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sIN + "2"].CALLAZA_p_ValueConverted);		
							this.CALLAZA_p_Items[sIN + "3"].CALLAZA_p_ValueConverted = iSum.ToString();
							callaza_i_drResultSuvaha[sIN + "3"] = iSum;
						}
						else
						{
							iSum = this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sIN + "1"].CALLAZA_p_ValueConverted)-this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sIN + "2"].CALLAZA_p_ValueConverted);		
							this.CALLAZA_p_Items[sIN + "7"].CALLAZA_p_ValueConverted = iSum.ToString();
							callaza_i_drResultSuvaha[sIN + "7"] = iSum;
						}
					}

					// Each pass replaces the work list with the outputs found in it, so dependents
					// are handled level by level.
					while(arlItemUID.Count > 0)
					{
						arlItemUIDTemp.Clear();
						
						foreach(string s in arlItemUID)
						{
							// sOUT and sINTemp are reset for each listed UID. They skip a formula
							// row only when it has the same output as the row just matched, so
							// consecutive rows for one output are summed once.
							iSum = 0;
							sOUT = "";
							sINTemp = "";	

							switch(sTypRiadku)
							{
								case "1":
								case "2":
									//riadky pre bunky IN, OUT, ina bunka					
									if(s.IndexOf("CALLAZA_E991") == -1  && s.IndexOf("CALLAZA_E992") == -1) //(02022007) - nesmú sa načítať tieto itemy, lebo je problém pri prepočte
									{
										// i is 1 or 2, so ItemArray[3 + i] reads index 4 (the
										// ItemINAkt1 input) or index 5 (the ItemINAkt2 input).
										i = System.Convert.ToInt16(sTypRiadku);	
                                        
										foreach(DataRow dr in callaza_i_dtValuesPSU.Rows)
										{
											//popisna polozka ItemOUT-xyz1/xyz2						
											if(dr.ItemArray[3+i].ToString() != "" && s.IndexOf(dr.ItemArray[3+i].ToString()) > -1 && dr.ItemArray[2].ToString() != sOUT)
											{
												// Matching uses IndexOf, so a 12-character input
												// code is found inside a 13-character UID whatever
												// its suffix: CALLAZA_E0101 matches the input
												// CALLAZA_E010.
												sOUT = dr.ItemArray[2].ToString();
												sOUTTemp = dr.ItemArray[2].ToString();
												// The output with the same suffix is listed, so the
												// rows that depend on it are recalculated in the
												// next pass.
												arlItemUIDTemp.Add(sOUTTemp+sTypRiadku);
												iSum = 0;

												switch(sTypRiadku)
												{
													case "1":
														//Aktualizacia - AT6
														foreach(DataRow row in callaza_i_dtValuesAkt1.Rows)
														{
															if(row.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
															{
																// Each ItemINAkt1 row for this output adds or
																// subtracts the item at its input code plus the same
																// suffix. For the outputs CALLAZA_E991 and
																// CALLAZA_E992, a '+' adds the absolute value, so
																// inputs of 100 and −40, both '+', give 140 instead
																// of 60.
																sItem = row.ItemArray[3+i].ToString() + sTypRiadku;
																switch(row.ItemArray[3].ToString())
																{
																	case "+":								
                                                                        //(01022007) - vylučovacie položky - všetky plus
                                                                        if (row["ItemOUT"].ToString() == "CALLAZA_E991" || row["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            iSum = iSum + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
                                                                            iSum = iSum + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
                                                                        }
				
																		break;
	
																	case "-":
																		iSum = iSum - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
																		break;
																}
															}
														}
														
														break;
											
													case "2":
														//Aktualizacia - AT7
														foreach(DataRow row in callaza_i_dtValuesAkt2.Rows)
														{
															if(row.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
															{
																// Same summing over the ItemINAkt2 rows for suffix
																// 2, reading the input from index 5.
																sItem = row.ItemArray[3+i].ToString() + sTypRiadku;
																switch(row.ItemArray[3].ToString())
																{
																	case "+":								
                                                                        //(01022007) - výlučovacie položky - všetky plus
                                                                        if (row["ItemOUT"].ToString() == "CALLAZA_E991" || row["ItemOUT"].ToString() == "CALLAZA_E992")
                                                                        {
                                                                            iSum = iSum + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted));
                                                                        }
                                                                        else
                                                                        {
																		iSum = iSum + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
                                                                        }
				
																		break;
	
																	case "-":
																		iSum = iSum - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
																		break;
																}
															}
														}
														
														break;
												}
												
												CALLAZA_p_Items[sOUTTemp+sTypRiadku].CALLAZA_p_ValueConverted = iSum.ToString();
												callaza_i_drResultSuvaha[sOUTTemp+sTypRiadku] = iSum;
												iSum = 0;
                                                //Aktualizacia - AT6, AT6
												if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
												{
                                                    // The net column is then rebuilt from the ItemINAkt1
                                                    // rows for this output, whichever of suffix 1 or 2
                                                    // was edited: suffix 3 in company currency,
                                                    // otherwise 7. Here the absolute-value rule tests
                                                    // the output code itself, not the row's ItemOUT.
                                                    sSuma = "3";
												}
                                                else
                                                {
                                                    sSuma = "7";
                                                }

                                                foreach (DataRow row in callaza_i_dtValuesAkt1.Rows)
                                                {
                                                    if (row["ItemOUT"].ToString() == dr.ItemArray[2].ToString())
                                                    {
                                                        sItem =  row["ItemINAkt1"].ToString() + sSuma;
                                                        switch (row.ItemArray[3].ToString())
                                                        {
                                                            case "+":
                                                                //(01022007) - výlučovacie položky - všetky plus
                                                                if (sOUTTemp == "CALLAZA_E991" || sOUTTemp == "CALLAZA_E992")
                                                                {
                                                                    iSum = iSum + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted));
                                                                }
                                                                else
                                                                {
                                                                    iSum = iSum + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
                                                                }

                                                                break;

                                                            case "-":
                                                                iSum = iSum - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
                                                                break;
                                                        }
                                                    }
                                                }
											
												// The net result is written to the item and to the
												// result row, but the net cell is not added to the
												// work list.
												CALLAZA_p_Items[sOUTTemp+sSuma].CALLAZA_p_ValueConverted = iSum.ToString();
												callaza_i_drResultSuvaha[sOUTTemp+sSuma] = iSum;
											}
											
											//cast riadku pre dalsie riadky posting
											if(dr.ItemArray[6].ToString() != "" && s.IndexOf(dr.ItemArray[6].ToString()) > -1 && dr.ItemArray[2].ToString() != sINTemp)
											{
												// A formula row whose ItemINPas5 code occurs in the
												// UID also feeds a second output, at suffix 5 in
												// company currency or 9 otherwise. sIN is reused to
												// hold that suffix.
												sINTemp = dr.ItemArray[2].ToString();
												
												//duvod - ina dimenzia pre itemy po roku 61 (05022007)
												if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
												{
													sIN = "5"; //brutto
												}
												else
												{
													sIN = "9"; //korekcie
												}

												// sOUTTemp now holds the second output with its
												// suffix, and it is listed too.
												sOUTTemp = dr.ItemArray[2].ToString() + sIN;
												arlItemUIDTemp.Add(sOUTTemp);
												iSum = 0;
												
												foreach(DataRow row in callaza_i_dtValuesPas5.Rows)
												{
													// Characters 9 to 11 of the input code give its row
													// number, for example 45 from CALLAZA_E045. Rows
													// below 61 read their input from the net column (3
													// or 7), and rows 61 and up read it from the second
													// output's suffix.
													if(row.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
													{				
														//duvod - ina dimenzia pre itemy po roku 61 (05022007)
														if(System.Convert.ToInt16(row.ItemArray[6].ToString().Substring(9, 3)) < 61)
														{
															if(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
															{
																sItemIN = row.ItemArray[6].ToString() + "3";
															}
															else
															{
																sItemIN = row.ItemArray[6].ToString() + "7";
															}
														}
														else
														{
															sItemIN = row.ItemArray[6].ToString() + sIN;
														}
														
														switch(row.ItemArray[3].ToString())
														{
															case "+":
																//(01022007) - výlučovacie položky - všetky plus
																if(row["ItemOUT"].ToString() == "CALLAZA_E993")
																{
																	// For the output CALLAZA_E993, a '+' adds the
																	// absolute value.
																	iSum = iSum + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted));
																}
																else
																{
																	iSum = iSum + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted);
																}
				
																break;
			
															case "-":
																iSum = iSum - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted);
																break;
														}
													}
												}
											
												CALLAZA_p_Items[sOUTTemp].CALLAZA_p_ValueConverted = iSum.ToString();
												callaza_i_drResultSuvaha[sOUTTemp] = iSum;
												iSum = 0;
											}
										}
									}
									break;
									
								//Pasíva	
								case "3":
								case "7":
								case "4":
								case "8":
									//riadky pre bunky IN, OUT						
									foreach(DataRow dr in callaza_i_dtValuesPSU.Rows)
									{	
										//popisna polozka ItemOUT-xyz1/xyz2
										if(dr.ItemArray[4].ToString() != "" && s.IndexOf(dr.ItemArray[4].ToString()) > -1 && dr.ItemArray[2].ToString() != sOUT)
										{
											// For an edited suffix 3, 4, 7 or 8 cell, outputs come
											// from formula rows whose index 4 input occurs in the
											// UID, summed over the ItemINAkt1 rows at the same
											// suffix.
											sOUT = dr.ItemArray[2].ToString();
											sOUTTemp = dr.ItemArray[2].ToString() + sTypRiadku;
											arlItemUIDTemp.Add(sOUTTemp);
											iSum = 0;
			
											//Aktualizacia - AT6
											foreach(DataRow row in callaza_i_dtValuesAkt1.Rows)
											{
												if(row.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
												{
													sItem = row.ItemArray[4].ToString() + sTypRiadku;
													switch(row.ItemArray[3].ToString())
													{
														case "+":
                                                            //(01022007) - vylucovacie polozky - vsetky plus
                                                            if (row["ItemOUT"].ToString() == "CALLAZA_E991" || row["ItemOUT"].ToString() == "CALLAZA_E992")
                                                            {
                                                                iSum = iSum + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted));
                                                            }
                                                            else
                                                            {
                                                                iSum = iSum + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
                                                            }
				
                                                            break;
	
														case "-":
															iSum = iSum - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItem].CALLAZA_p_ValueConverted);
															break;
                                                    }
												}
											}
										
											CALLAZA_p_Items[sOUTTemp].CALLAZA_p_ValueConverted = iSum.ToString();
											callaza_i_drResultSuvaha[sOUTTemp] = iSum;
											iSum = 0;
										}
										
										//cast riadku pre dalsie riadky posting
										if(dr.ItemArray[6].ToString() != "" && s.IndexOf(dr.ItemArray[6].ToString()) > -1 && dr.ItemArray[2].ToString() != sINTemp)
										{
											sINTemp = dr.ItemArray[2].ToString();
											
											// The second output's suffix maps 3 to 5, 7 to 9, 4 to
											// 6 and 8 to a. Input rows below 61 read the edited
											// suffix, and the others read the mapped one.
											switch(sTypRiadku)
											{
												case "3":
													sIN = "5"; //brutto
													break;
												
												case "7":
													sIN = "9"; //korekcie
													break;
												
												case "4":
													sIN = "6"; //brutto
													break;
												
												case "8":
													sIN = "a"; //korekcie
													break;
											}
											
											sOUTTemp = dr.ItemArray[2].ToString() + sIN;
											arlItemUIDTemp.Add(sOUTTemp);
											iSum = 0;
										
											foreach(DataRow row in callaza_i_dtValuesPas5.Rows)
											{
												if(row.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
												{				
													//duvod - ina dimenzia pre itemy po roku 61 (05022007)
													if(System.Convert.ToInt16(row.ItemArray[6].ToString().Substring(9, 3)) < 61)
													{
														sItemIN = row.ItemArray[6].ToString()+sTypRiadku;
													}
													else
													{
														sItemIN = row.ItemArray[6].ToString()+sIN;
													}
													
													switch(row.ItemArray[3].ToString())
													{
														case "+":
															//(01022007) - výlučovacie položky - všetky plus
															if(row["ItemOUT"].ToString() == "CALLAZA_E993")
															{
																iSum = iSum + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted));
															}
															else
															{
																iSum = iSum + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted);
															}
															break;
															
														case "-":
															iSum = iSum - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted);
															break;
													}
												}
											}
											
											CALLAZA_p_Items[sOUTTemp].CALLAZA_p_ValueConverted = iSum.ToString();
											callaza_i_drResultSuvaha[sOUTTemp] = iSum;
											iSum = 0;
										}
									}
									break;
									
								//Vylucovacie polozky - (01022007)
								case "5":
								case "6":
								case "9":
								case "a":
									//riadky pre bunky IN, OUT						
									foreach(DataRow dr in callaza_i_dtValuesPas5.Rows)
									{	
										//popisna polozka ItemPos-cislo
										if(dr.ItemArray[6].ToString() != "" && s.IndexOf(dr.ItemArray[6].ToString()) > -1 && dr.ItemArray[2].ToString() != sOUT)
										{								
											//cast riadku pre dalsie riadky posting - rozdelenie na dva riadky
											sOUT = dr.ItemArray[2].ToString();
											// For suffixes 5, 6, 9 and a, only the ItemINPas5 rows
											// are followed, and the output keeps the edited
											// suffix.
											sOUTTemp = dr.ItemArray[2].ToString() + sTypRiadku;
											arlItemUIDTemp.Add(sOUTTemp);
											iSum = 0;	
											
											foreach(DataRow row in callaza_i_dtValuesPas5.Rows)
											{
												// Input rows below 61 map back from the edited
												// suffix (5 to 3, 6 to 4, 9 to 7, a to 8), and rows
												// 61 and up keep the edited suffix.
												if(row.ItemArray[2].ToString() == dr.ItemArray[2].ToString())
												{				
													//duvod - ina dimenzia pre itemy po roku 61 (05022007)
													if(System.Convert.ToInt16(row.ItemArray[6].ToString().Substring(9, 3)) < 61)
													{
														switch(sTypRiadku)
														{
															case "5":
																sItemIN = row.ItemArray[6].ToString()+"3";
																break;
															
															case "6":
																sItemIN = row.ItemArray[6].ToString()+"4";
																break;
																
															case "9":
																sItemIN = row.ItemArray[6].ToString()+"7";
																break;
																
															case "a":
																sItemIN = row.ItemArray[6].ToString()+"8";
																break;
															
															default:
																break;
														}
													}
													else
													{
														sItemIN = row.ItemArray[6].ToString()+sTypRiadku;
													}
													
													switch(row.ItemArray[3].ToString())
													{
														case "+":
															//(01022007) - výlučovacie položky - všetky plus
															if(row["ItemOUT"].ToString() == "CALLAZA_E993")
															{
																iSum = iSum + Math.Abs(this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted));
															}
															else
															{
																iSum = iSum + this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted);
															}
															break;
															
														case "-":
															iSum = iSum - this.CALLAZA_m_ParseDouble(CALLAZA_p_Items[sItemIN].CALLAZA_p_ValueConverted);
															break;
													}
												}
											}
											
											CALLAZA_p_Items[sOUTTemp].CALLAZA_p_ValueConverted = iSum.ToString();
											callaza_i_drResultSuvaha[sOUTTemp] = iSum;
											iSum = 0;
										}
									}
									break;
							}
						}

                        // The temporary list is cloned rather than assigned, because it is cleared
                        // at the start of the next pass.
                        arlItemUID.Clear();
						arlItemUID = (ArrayList)arlItemUIDTemp.Clone();
					}
					
					// The freeze and status text are undone here, or in the catch before the error
					// is rethrown.
					this.CALLAZA_p_SboForm.Freeze(false);
					callaza_l_bFrozen = false;
					this.CALLAZA_p_SboForm.Update();
					this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
			}
			catch(Exception exc)
			{
				// The flag shows whether this call froze the form, so an error thrown before
				// freezing skips this cleanup.
				if (callaza_l_bFrozen)
				{
					this.CALLAZA_p_SboForm.Freeze(false);
					this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
				// The error goes back to CALLAZA_m_VALIDATE_BeforeActionFALSE, which does not
				// catch it.
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + exc.Message);
			}										
		}
        #endregion
    }
}
