/*
 * Shows the sections of a report as grids on the panes of an SAP Business One form opened from a
 * CALLAZA_FDDPHCZ13 parent, from which it copies the template, period, rounding flag and many
 * header items. Each row of the section query becomes one grid, filled by a procedure call built
 * from one SQL text, and edit items named "CALLAZA_E" + grid key + column hold column totals,
 * which a fixed table of pairs then adds into summary lines. Focus and validate events keep the
 * old cell value, so that one edit shifts its total without a recount, while loading and file
 * import recount everything. The export button validates every row and writes XML on a separate
 * thread; other buttons read XML back, print a document list, or check the numbers in column 2 of
 * section A.2 against CALLAZA_VatService. Flags shared with the close handler keep the form open
 * during save and load and stop a running check.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Data;
using System.Data.OleDb;
using System.CodeDom;
using System.Resources;
using System.Diagnostics;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;

using SAPbouiCOM;
using SAPbobsCOM;

using System.Xml.Serialization;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Overrides the base form's event hooks and calls each base hook after its own work, unless it
    /// blocks the event; the state below is shared between the UI event handlers and three worker
    /// threads.
    /// </summary>
    public class CALLAZA_FDKHDPHCZ : CALLAZA_Form
    {	
	#region  /********** DECLARATION **********/
	
		#region Variables
			
				#region Form					
					/// <summary>
					/// Kept from the constructor argument; CALLAZA_p_AddOn returns it and
					/// CALLAZA_p_Bussiness reads through it, so it must be set before any SQL text
					/// is loaded.
					/// </summary>
					private CALLAZA_AddOn callaza_i_clsAddOn;	
					
					/// <summary>
					/// Result of SQL text 1. CALLAZA_m_LoadForm reads U_CALLAZA_SAB and
					/// U_CALLAZA_KSAB from its first row, and the section query is only built when
					/// it has exactly one row.
					/// </summary>
					private System.Data.DataTable callaza_i_dtSablonaKH;	
					/// <summary>
					/// One row per section, with a "Sekcia" column such as "A.1". Every loop over
					/// grids (load, row checks, number checks, file import) walks these rows in the
					/// same order, and stays null when the template lookup did not return one row.
					/// </summary>
					private System.Data.DataTable callaza_i_dtSekcie;
					
					/// <summary>
					/// Scratch text for messages, shared by several methods and by the worker
					/// threads; each user replaces its content before showing it, and the VAT
					/// service call writes its error text here through an out argument.
					/// </summary>
					private string callaza_i_sErrMsg = string.Empty;
					
					/// <summary>
					/// Copied from the parent, written into both procedure texts in the constructor
					/// and passed to the document-list printout; stays 0 when the parent is not
					/// recognised.
					/// </summary>
					private int callaza_i_iFormNumber = 0;
					
					/// <summary>
					/// Both set in CALLAZA_m_LoadForm from the add-on's templates and reports
					/// directories, and handed to XML generation.
					/// </summary>
					private string callaza_i_TemplateDphDir = "";
					private string callaza_i_OutputFdfDir = "";
					
					/// <summary>
					/// Copied from the parent; it replaces "callaza_Znacka" in both procedure texts
					/// and is passed to the printout.
					/// </summary>
					private string callaza_i_sCasovaZnacka = "";
					
					/// <summary>
					/// Encoding name handed to CALLAZA_Vykazy each time the XML is built.
					/// </summary>
					private string callaza_i_sTypVystupu = "UTF8";
					
					/// <summary>
					/// Busy flags for the three worker threads. The save and load flags make the
					/// close handler refuse to close; the check flag works the other way, as a stop
					/// signal that the close handler clears and the check thread polls between
					/// steps.
					/// </summary>
					private bool callaza_i_bThreadSaveToXML = false;
					private bool callaza_i_bThreadLoadFromXML = false;
					private bool callaza_i_bThreadOverenieICDPH = false;
					
					/// <summary>
					/// Grid key to the pane the grid sits on (the item's FromPane), added once per
					/// section in CALLAZA_m_LoadForm; a recount by pane finds its grids here.
					/// </summary>
					private Hashtable callaza_i_htGrids = new Hashtable();
					/// <summary>
					/// Total item UID to grid key, for example "CALLAZA_EA110" to "A1". Focus and
					/// validate events look an edited cell up here to decide whether a total must
					/// follow the edit.
					/// </summary>
					private Hashtable callaza_i_htItemsCelkom = new Hashtable();
					
					/// <summary>
					/// Cell value captured when a total column cell gets focus, so that the
					/// validate event can replace the old amount in the total with the new one
					/// instead of adding up the whole column.
					/// </summary>
					private double callaza_i_dOldValue = 0;
					
					/// <summary>
					/// Entries are "CALLAZA_G" + grid key + column UID for every date-typed column;
					/// the validate event keeps the user in such a cell while its value is null.
					/// </summary>
					private ArrayList callaza_i_alGridDateColumns = new ArrayList();
					
					/// <summary>
					/// Set in the before-validate step when the edited column has a total and read
					/// in the after-validate step, so the pair depends on both steps firing for the
					/// same cell in that order.
					/// </summary>
					private bool callaza_i_bGridColCelkom = false;
					
					/// <summary>
					/// Pairs of (summary item, operand item). Each summary item is the sum of its
					/// operands; for example, CALLAZA_EH1Z = CALLAZA_EA45 + CALLAZA_EA51.
					/// </summary>
					private string[,] callaza_i_aVzorceC = new string[,] 
				                                    {
														{ "CALLAZA_EH1Z","CALLAZA_EA45" },
														{ "CALLAZA_EH1Z","CALLAZA_EA51" },
														
														{ "CALLAZA_EH2Z","CALLAZA_EA47" },
														{ "CALLAZA_EH2Z","CALLAZA_EA49" },
														{ "CALLAZA_EH2Z","CALLAZA_EA53" },
														{ "CALLAZA_EH2Z","CALLAZA_EA55" },
														
														{ "CALLAZA_EH40Z","CALLAZA_EB25" },
														{ "CALLAZA_EH40Z","CALLAZA_EB31" },
														
														{ "CALLAZA_EH41Z","CALLAZA_EB27" },
														{ "CALLAZA_EH41Z","CALLAZA_EB29" },
														{ "CALLAZA_EH41Z","CALLAZA_EB33" },
														{ "CALLAZA_EH41Z","CALLAZA_EB35" },
														
														{ "CALLAZA_EH25Z","CALLAZA_EA15" },
														{ "CALLAZA_EH10Z","CALLAZA_EB15" },
														{ "CALLAZA_EH11Z","CALLAZA_EB17" },
														{ "CALLAZA_EH11Z","CALLAZA_EB19" },
														
														{ "CALLAZA_EH3_13","CALLAZA_EA25" },
														{ "CALLAZA_EH3_13","CALLAZA_EA27" },
														{ "CALLAZA_EH3_13","CALLAZA_EA29" }
													};
					
					/// <summary>
					/// Copies of the parent's values taken in CALLAZA_m_SettingParentForms. The
					/// dates, conversion setting and template code go to the document-list
					/// printout; the rounding flag decides whether XML export is enabled and
					/// whether summary lines are rounded.
					/// </summary>
					private string callaza_i_sDatumOd = "";
					private string callaza_i_sDatumDo = "";
					private string callaza_i_sPrepocetCM = "";
					private string callaza_i_sTemplateDPH = "";
					private bool callaza_i_bZaokruhlovanie = false;
					
					/// <summary>
					/// Created in CALLAZA_m_LoadForm over item CALLAZA_EPB and driven by the number
					/// check through the callaza_Inserting event.
					/// </summary>
					private CALLAZA_ProgressBar callaza_i_clsProgressBar;
					
					/// <summary>
					/// SQL texts taken by index from CALLAZA_p_SqlSourceFileName in the
					/// constructor. The two procedure texts keep the "callazaProcName",
					/// "callaza_Akcia" and "callaza_Sekcia" placeholders, which are filled later
					/// per call.
					/// </summary>
					private string callaza_i_sSelectSablonaKH = "";
					private string callaza_i_sSelectSekcie = "";
					private string callaza_i_sSelectExecDPHKH = "";
					private string callaza_i_sSelectLVNastavenia = "";
					private string callaza_i_sSelectKonstanty = "";
					private string callaza_i_sSelectPopisy = "";
					private string callaza_i_sSelectExecDPHKH_H = "";
			
            		/// <summary>
            		/// Parent form, set only when the parent is a CALLAZA_FDDPHCZ13; most of the
            		/// loading and several SQL placeholders read through it.
            		/// </summary>
            		private CALLAZA_FDDPHCZ13 callaza_i_clsFDDPHCZ13;
				#endregion
				#region Events		
					/// <summary>
					/// Raised by the number check after each number; CALLAZA_m_OnOverenieICDPH is
					/// attached only for the length of one check run.
					/// </summary>
					public event callaza_InsertingEventHandler callaza_Inserting;
				#endregion
		#endregion
	#endregion
	
	#region  /********** METHODS **********/
	
		#region Constructors
			/// <summary>
			/// Builds every SQL text once, with its placeholders filled from the parent form.
			/// CALLAZA_m_SettingParentForms must run first, because the parent and its values are
			/// read here.
			/// </summary>
			public CALLAZA_FDKHDPHCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
			{
				// Stored first, because CALLAZA_p_Bussiness and CALLAZA_p_AddOn, used on the next
				// lines, read the add-on through this field.
				callaza_i_clsAddOn = callaza_a_clsAddOn;
				
				// The form number and time stamp start as 0 and empty and only get the parent's
				// values here, before the Replace calls below use them.
				CALLAZA_m_SettingParentForms();
				
				callaza_i_sSelectSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
    			// The template code from the parent fills the only placeholder of SQL text 1.
    			callaza_i_sSelectSablonaKH = callaza_i_sSelectSablonaKH.Replace("callaza_parameter", callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH);
				callaza_i_dtSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKH);
				// Sections are loaded only when exactly one template row is found. With any other
				// count, callaza_i_dtSekcie stays null.
				if(callaza_i_dtSablonaKH.Rows.Count == 1)
				{
					callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
					// The section query is keyed by the template code from the same first row that
					// CALLAZA_m_LoadForm later reads.
					callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString());
					callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
				}
				
				// Two copies of the same statement (index 3) are prepared. The procedure name
				// placeholder "callazaProcName" is left in both until CALLAZA_m_LoadForm knows the
				// template currency.
				callaza_i_sSelectExecDPHKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
				// The add-on prefix and code fill the name placeholder; then the template, time
				// stamp, form number, rounding flag as "Y" or "N" and conversion setting follow,
				// so rounding on puts "Y" in the text.
				callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
				callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH);
				callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
				callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_ZaokSucty", (callaza_i_bZaokruhlovanie ? "Y" : "N"));
				callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM);
				
				callaza_i_sSelectExecDPHKH_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
				callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
				callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH);
				callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
				// The second copy reads the rounding flag straight from the parent form. The first
				// uses the copy taken in CALLAZA_m_SettingParentForms.
				callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_ZaokSucty", (callaza_i_clsFDDPHCZ13.CALLAZA_p_Zaokruhlovanie ? "Y" : "N"));
				callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM);
				
				// Texts 4 and 5 are used as read; text 6 gets the message language so the column
				// captions come in that language.
				callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
				callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
				callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
				callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
			}
			
			/// <summary>
			/// Only a parent of type CALLAZA_FDDPHCZ13 is recognised. With any other parent,
			/// callaza_i_clsFDDPHCZ13 stays null and the constructor's use of it throws.
			/// </summary>
			private void CALLAZA_m_SettingParentForms()
			{
				if(CALLAZA_p_ParentObject != null)
				{
					// The parent is matched by its exact full type name, so a class derived from
					// CALLAZA_FDDPHCZ13 would not match and every copy below would keep its
					// initial value.
					switch(CALLAZA_p_ParentObject.GetType().FullName)
			        {
						case "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ13":
							callaza_i_clsFDDPHCZ13 = (CALLAZA_FDDPHCZ13)CALLAZA_p_ParentObject;
							
							callaza_i_iFormNumber = callaza_i_clsFDDPHCZ13.CALLAZA_p_FormNumber;
							
							callaza_i_sCasovaZnacka = callaza_i_clsFDDPHCZ13.CALLAZA_p_CasovaZnacka;
							
							callaza_i_sDatumOd = callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumOd;
							callaza_i_sDatumDo = callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumDo;
							callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM;
							callaza_i_sTemplateDPH = callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH;
							callaza_i_bZaokruhlovanie = callaza_i_clsFDDPHCZ13.CALLAZA_p_Zaokruhlovanie;
							
						break;
			        }
				}
			}
		#endregion Constructors
		#region Properties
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
			/// <summary>
			/// Company name for the printout, read from this form's CALLAZA_ECN item, which
			/// CALLAZA_m_LoadForm copies from the parent.
			/// </summary>
			public string CALLAZA_p_NazovFirmy
			{
				get
				{
					return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
				}
			}
			/// <summary>
			/// Joins street, number, postcode and town with a space and a comma: values "S", "7",
			/// "100" and "T" give "S 7, 100 T".
			/// </summary>
			public string CALLAZA_p_Adresa
			{
				get
				{
					return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
				}
			}
		#endregion Properties
        #region SBO Events
            /// <summary>
            /// Grids, totals and parent values are set up before the base load runs.
            /// </summary>
            protected override void CALLAZA_m_FormLoadEvent()
            {
                CALLAZA_m_LoadForm();

                base.CALLAZA_m_FormLoadEvent();
            }
			protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				// After the form has closed, the procedure text runs once more with action 3 and
				// an empty section, in the same shape CALLAZA_m_LoadForm uses with action 2 for
				// each section.
				string callaza_l_sSelect = callaza_i_sSelectExecDPHKH.Replace("callaza_Sekcia","");
				System.Data.DataTable callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia","3"));
				
				base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
			}
			
			protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				try
				{
					// Folder items switch the pane: CALLAZA_FUVOD shows pane 1, CALLAZA_FA1 to
					// CALLAZA_FA5 show panes 2 to 6, and CALLAZA_FB1, CALLAZA_FB2 and CALLAZA_FB3C
					// show panes 7 to 9. The current pane later picks which totals an edit
					// refreshes.
					switch(pVal.ItemUID)
					{
						case "CALLAZA_FUVOD":
							CALLAZA_p_SboForm.PaneLevel = 1;
						break;
						
						case "CALLAZA_FA1":
							CALLAZA_p_SboForm.PaneLevel = 2;
						break;
						case "CALLAZA_FA2":
							CALLAZA_p_SboForm.PaneLevel = 3;
						break;
						case "CALLAZA_FA3":
							CALLAZA_p_SboForm.PaneLevel = 4;
						break;
						case "CALLAZA_FA4":
							CALLAZA_p_SboForm.PaneLevel = 5;
						break;
						case "CALLAZA_FA5":
							CALLAZA_p_SboForm.PaneLevel = 6;
						break;
						// B
						case "CALLAZA_FB1":
							CALLAZA_p_SboForm.PaneLevel = 7;
						break;
						
						case "CALLAZA_FB2":
							CALLAZA_p_SboForm.PaneLevel = 8;
						break;
						case "CALLAZA_FB3C":
							CALLAZA_p_SboForm.PaneLevel = 9;
						break;
					}
					
					// Any item whose UID contains "CALLAZA_BH" is a help button. Help is looked up
					// by form name and item UID.
					if(pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
	                {
	                    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
	                }
				}
				catch(Exception e)
				{
					// Errors are shown to the user, and the finally block still passes the event
					// on to the base form.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message);
				}
				finally
				{
					base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
				}
			}
			protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				// These actions run after the press is handled. The XML export first derives
				// CALLAZA_ODPRR, then runs the row checks, and starts the export thread only when
				// they pass or the user accepts the listed problems.
				switch(pVal.ItemUID)
				{
					case "CALLAZA_BXML":
						CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR","");
						if(CALLAZA_m_KontrolaHodnot())
						{
							CALLAZA_m_SaveToXML();
						}
					break;
					
					case "CALLAZA_BZD":
						CALLAZA_m_PrintZoznamDokladov();
					break;
					
					case "CALLAZA_BNXML":
						CALLAZA_m_LoadFromXML();
					break;
					
					case "CALLAZA_BOIC":
						CALLAZA_m_OverenieICDPH();
					break;
				}
				
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
			}
			
			protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				// Closing is refused while a save or load thread runs. A running number check is
				// told to stop by clearing its flag, and the close then goes on.
				BubbleEvent = true;
				
				try
				{
					if(callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
					{
						BubbleEvent = false;
					}
					else if(callaza_i_bThreadOverenieICDPH)
					{
						callaza_i_bThreadOverenieICDPH = false;
					}
				}
				catch
				{}
				
				if(BubbleEvent)
				{
					base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
				}
			}
			
			protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				BubbleEvent = true;
				
				// Menu events reported with form UID "1300" are blocked and never reach the base
				// handler.
				if(pVal.FormUID=="1300")
				{
					BubbleEvent = false;
				}
				
				if(BubbleEvent)
				{
					base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
				}
			}
			
			protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				// Only grid items are handled; the value kept here is what
				// CALLAZA_m_VALIDATE_BeforeActionFALSE later subtracts from the total.
				if(pVal.ItemUID.StartsWith("CALLAZA_G"))
				{
					callaza_i_dOldValue = 0;
					// Grid item "CALLAZA_G" + key maps to total item "CALLAZA_E" + key + column.
					// Columns without a total leave the stored old value at 0.
					if(callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G","CALLAZA_E")+pVal.ColUID.ToString()))
					{
						// The data table is named by the grid key, so grid "CALLAZA_GA1" reads
						// table "A1"; a cell that does not parse as a double makes double.Parse
						// throw here.
						callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G","")).GetValue(pVal.ColUID, pVal.Row).ToString());
					}
				}
				
				base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
			}
			
			protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				BubbleEvent = true;
				
				// Reset on every validate so that a flag left from an earlier cell cannot start a
				// recount.
				callaza_i_bGridColCelkom = false;
				
				if(pVal.ItemUID.StartsWith("CALLAZA_G"))
				{
					// Total columns are checked first, so a column with a total is never also
					// checked as a date column.
					if(callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G","CALLAZA_E")+pVal.ColUID.ToString()))
					{
						callaza_i_bGridColCelkom = true;
					}
					else if(callaza_i_alGridDateColumns.Contains(pVal.ItemUID+pVal.ColUID.ToString()))
					{
						// A date cell left null keeps the user in the cell with an error message,
						// because the event is not passed on.
						if(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G","")).GetValue(pVal.ColUID, pVal.Row)==null)
						{
							BubbleEvent = false;
							CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
						}
					}
				}
				
				if(BubbleEvent)
				{
					base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
				}
			}
			
			protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
			{
				if(pVal.ItemUID.StartsWith("CALLAZA_G"))
				{
					// The recount runs only for a total column whose value changed and was
					// accepted; the old value is then reset, so a later edit without a focus event
					// starts from 0.
					if(callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
					{
						// The row recount swaps the old amount for the new one in this column's
						// total, then rebuilds the summary lines; the current pane is passed but
						// has no effect because a grid key is given.
						CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G",""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
						callaza_i_dOldValue = 0;
					}
				}
				
				base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
			}
			
		#endregion SBO Events
		#region Methods
			
			private void CALLAZA_m_LoadForm()
			{
				// Stays true unless the section table is missing or a grid fails; the finally
				// block closes the form when it turns false.
				bool callaza_l_bResult = true;
				
				try
				{
					// All six toolbar icon switches are turned off for this form.
					CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
					
					CALLAZA_p_SboForm.PaneLevel = 1;
					
					callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

					// Items named in SQL text 4 get their values first; any item also copied from
					// the parent below ends up with the parent's value, because those copies run
					// later.
					CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);
					//for general section
					
					// The section table is only filled when the template query returned exactly one
					// row; otherwise the form is closed without reading the template.
					if(callaza_i_dtSekcie == null)
					{
						callaza_l_bResult = false;
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + callaza_i_dtSablonaKH.Rows.Count.ToString(), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
						return;
					}
					// The form's own template items come from the first and only row of the
					// template query.
					CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString();
					CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_KSAB"].ToString();
					
					// Header items are copied one by one from the parent, so each UID used here
					// must exist on both forms.
					CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
					
					//for platiteľ/ručitel
					
					CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value;
					
					CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value;
					CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value;
					
					Double callaza_l_dTemp = 0;
					Grid callaza_l_sboGrid;
					
					#region Riadok 1 -> 3 až 6,9,12-13 (= A.2-F.1) *
					// Line 3_13 is the sum of the parent's lines 3, 4, 5, 6, 9, 12 and 13. Values
					// that do not parse count through CALLAZA_m_ParseDouble.
					callaza_l_dTemp += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER3Z"].CALLAZA_p_ValueConverted);
					callaza_l_dTemp += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER4Z"].CALLAZA_p_ValueConverted);
					callaza_l_dTemp += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER5Z"].CALLAZA_p_ValueConverted);
					callaza_l_dTemp += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER6Z"].CALLAZA_p_ValueConverted);
					callaza_l_dTemp += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER9Z"].CALLAZA_p_ValueConverted);
					callaza_l_dTemp += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER12Z"].CALLAZA_p_ValueConverted);
					callaza_l_dTemp += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER13Z"].CALLAZA_p_ValueConverted);
					
					CALLAZA_p_Items["CALLAZA_ER3_13"].CALLAZA_p_ValueConverted = callaza_l_dTemp.ToString();
					
					#endregion
					
					// The template currency picks the procedure: local currency uses DPH_KH and
					// DPH_KH2, any other currency the DPHCM_ pair. This is the only replace of the
					// placeholder, so the texts hold it until the form loads.
					if(callaza_i_clsFDDPHCZ13.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
					{
						callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName","DPH_KH");
						callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName","DPH_KH2");
					}
					else
					{
						callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName","DPHCM_KH");
						callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName","DPHCM_KH2");
					}
					
					callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
					callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
					
					if(callaza_i_clsFDDPHCZ13!=null)
					{
						// Without rounding the XML button starts disabled; the number check later
						// restores it to this same state when it finishes.
						if(!callaza_i_bZaokruhlovanie)
						{
							CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
						}
						
						string callaza_l_sSekcia = "";
						string callaza_l_sGridKey = "";
						SAPbouiCOM.Item callaza_l_itemGrid;
						string callaza_l_sSelect = "";
						string callaza_l_sColUID = "";
						GridColumn callaza_l_sboGridColumn;
						
						BoFieldsType callaza_l_boType;
						
						string callaza_l_sItemCelkom = "";
						
						// vyhladam popisy stlpcov
						System.Data.DataTable callaza_l_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);
						
						for(int i=0;i<callaza_i_dtSekcie.Rows.Count;i++)
						{
							callaza_l_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
							
							// The grid key is the section code without dots. For example, "A.1"
							// becomes "A1", with grid item "CALLAZA_GA1" and data table "A1".
							callaza_l_sGridKey = callaza_l_sSekcia.Replace(".","");
							
							// Action 2 with the section code fills one grid: for section "A.1" the
							// text gets "2" and "A.1", and its rows go into data table "A1".
							callaza_l_sSelect = callaza_i_sSelectExecDPHKH.Replace("callaza_Akcia","2");
							callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sekcia",callaza_l_sSekcia);
							
							callaza_l_itemGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G"+callaza_l_sGridKey);
							
							// Hashtable.Add throws on a repeated key, so section codes must stay
							// unique once the dots are removed; this line is outside the inner
							// try, so a clash ends the whole load through the outer catch.
							callaza_i_htGrids.Add(callaza_l_sGridKey, callaza_l_itemGrid.FromPane);
							
							callaza_l_sboGrid = (Grid)callaza_l_itemGrid.Specific;
							
							// Each grid gets its own form data table named by the grid key, and
							// every later lookup in this class depends on that name.
							CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sGridKey);
							try
							{
								CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGridKey).ExecuteQuery(callaza_l_sSelect);
								
								callaza_l_sboGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGridKey);
								
								// When the last column of the first row reads the text "null",
								// that row is removed before totals and checks see it.
								if(callaza_l_sboGrid.DataTable.GetValue(callaza_l_sboGrid.Columns.Count-1, 0).ToString() == "null")
						        {
						            callaza_l_sboGrid.DataTable.Rows.Remove(0);
						        }
								
								// Each column is set up inside its own try, so a failing column is
								// skipped and the remaining columns still load.
								for(int j=0;j<callaza_l_sboGrid.Columns.Count;j++)
								{
									try
									{
										callaza_l_sboGridColumn = callaza_l_sboGrid.Columns.Item(j);
										
										callaza_l_sColUID = callaza_l_sboGridColumn.UniqueID;
										
										if(callaza_l_sColUID == "UZ")
										{
											// The UZ column gets linked object type "30" in every
											// section except A.5 and B.3.
											if(callaza_l_sSekcia!="A.5" && callaza_l_sSekcia!="B.3")
											{
												((EditTextColumn)callaza_l_sboGridColumn).LinkedObjectType = "30";
											}
										}
										else
										{
											try
											{
												// A column gets a total only if the form defines a
												// matching CALLAZA_E item. The item UID is stored
												// against the grid key.
												if(CALLAZA_p_Items.CALLAZA_m_Contains(("CALLAZA_E"+callaza_l_sGridKey+callaza_l_sColUID)))
												{
													callaza_l_sItemCelkom = CALLAZA_p_SboForm.Items.Item("CALLAZA_E"+callaza_l_sGridKey+callaza_l_sColUID).UniqueID;
													// A second registration of the same total UID throws
													// on Add and is dropped by the empty catch, so the
													// first grid keeps it.
													callaza_i_htItemsCelkom.Add(callaza_l_sItemCelkom,callaza_l_sGridKey);
												}
											}
											catch
											{}
										}
										
										// Numeric-like types are right-justified; undefined,
										// alphanumeric, text and date columns keep the default
										// alignment.
										callaza_l_boType = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGridKey).Columns.Item(callaza_l_sColUID).Type;
										if(callaza_l_boType != BoFieldsType.ft_NotDefined && callaza_l_boType != BoFieldsType.ft_AlphaNumeric && 
										   callaza_l_boType != BoFieldsType.ft_Text && callaza_l_boType != BoFieldsType.ft_Date)
										{
											callaza_l_sboGridColumn.RightJustified = true;
										}
										
										if(callaza_l_boType == BoFieldsType.ft_Date)
										{
											// Date columns are recorded for the null check in the
											// validate event.
											callaza_i_alGridDateColumns.Add("CALLAZA_G"+callaza_l_sGridKey+callaza_l_sColUID);
										}
										
										// Captions come from the description rows for this grid
										// and column. UZ and P show the description alone; other
										// columns get the column UID in front, so column "10" with
										// description "Base" shows "10 Base". When several rows
										// match, the last one sets the caption.
										foreach(DataRow callaza_l_dr in callaza_l_dtPopisy.Select("U_CALLAZA_ITM='CALLAZA_G"+callaza_l_sGridKey+"' AND U_CALLAZA_COL='"+callaza_l_sColUID+"'"))
										{
											if(callaza_l_sColUID=="UZ" || callaza_l_sColUID=="P")
											{
												callaza_l_sboGridColumn.TitleObject.Caption = callaza_l_dr["U_CALLAZA_OBS"].ToString();
											}
											else
											{
												callaza_l_sboGridColumn.TitleObject.Caption = callaza_l_sColUID+" "+callaza_l_dr["U_CALLAZA_OBS"].ToString();
											}
										}
									}
									catch
									{}
								}
								
								// A full recount (empty column, row -1) fills every total of this
								// grid as soon as its data is loaded.
								CALLAZA_m_PrepocetCelkom(callaza_l_itemGrid.FromPane.ToString(), callaza_l_sGridKey, "", -1, 0);
							}
							catch(Exception callaza_ex)
							{
								// A failing section stops the loop; later grids are not built and
								// the finally block closes the form.
								callaza_l_bResult = false;
								CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName +".CALLAZA_m_LoadForm :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
								break;
							}
						}
					}
				}
				catch(Exception callaza_ex)
				{
					// The message gets the method name in front; the finally block still runs and
					// closes the form only if the flag was already false.
					throw new Exception(CALLAZA_p_FormName +".CALLAZA_m_LoadForm :: " + callaza_ex.Message);
				}
				finally
				{
					if(!callaza_l_bResult)
					{
						CALLAZA_p_SboForm.Close();
					}
				}
			}
			
			private void CALLAZA_m_SaveToXML()
			{
				try
				{
					Thread callaza_l_thread = new
			              Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
					// The export runs on its own STA thread, so the UI handler returns at once;
					// the thread sets the busy flag that keeps the form open.
					callaza_l_thread.SetApartmentState(ApartmentState.STA);
					callaza_l_thread.Start();
				}
				catch(Exception callaza_ex)
				{
					throw new Exception(CALLAZA_p_FormName +".CALLAZA_m_SaveToXML :: " + callaza_ex.Message);
				}
			}
			/// <summary>
			/// Builds the XML filing from the form's current values and the schema named by the
			/// template code in CALLAZA_ESAB. While this runs, callaza_i_bThreadSaveToXML stays
			/// true and the form cannot be closed.
			/// </summary>
			private void CALLAZA_m_ThreadSaveToXML()
			{
				try
				{
					CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
					
					// This flag is read by CALLAZA_m_FORM_CLOSE_BeforeActionTRUE. The finally
					// block always resets it, even when generation throws.
					callaza_i_bThreadSaveToXML = true;
					
					DataSet callaza_l_dsXmlSchema = new DataSet();

					CALLAZA_Vykazy callaza_l_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					callaza_l_clsVykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

					System.Data.DataTable callaza_l_dtKonstanty = null;
					
					string callaza_l_sSablona = "";
					
					string callaza_l_sXPath = "";
					
					callaza_l_dtKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);
					
					callaza_l_sSablona = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
					
		            // Schema file path is schema directory + namespace prefix + template code +
		            // schema extension.
		            callaza_l_dsXmlSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sSablona + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
					
					// The schema, the constants table and this form are handed to CALLAZA_Vykazy,
					// which builds the file from the form's items; the XPath argument is empty.
					callaza_l_clsVykaz.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_l_sSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsXmlSchema, callaza_l_dtKonstanty, false, callaza_l_sXPath, true, 0);
					
				}
				catch(Exception callaza_ex)
				{
					// Errors appear as a message box because no caller waits on this thread.
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
				}
				finally
				{
					callaza_i_bThreadSaveToXML = false;
				}
			}
			/// <summary>
			/// Refreshes column totals, then summary lines. With a grid and a column only that
			/// total changes; with a grid and no column every total of the grid is recounted; with
			/// no grid every grid on the given pane is recounted. Row -1 means a full recount, a
			/// row index an update from the old value; errors are shown and return false.
			/// </summary>
			private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
			{
				bool callaza_l_bResult = true;
				
				try
				{
					ArrayList callaza_l_alGrids = new ArrayList();
					ArrayList callaza_l_alItemsCelkom = new ArrayList();
					
					// Grid keys and pane numbers are both compared as strings, because
					// callaza_i_htGrids stores the pane as an object.
					if(String.IsNullOrEmpty(callaza_a_sGrid))
					{
						foreach(DictionaryEntry callaza_l_de in callaza_i_htGrids)
						{
							if(callaza_l_de.Value.ToString() == callaza_a_sPaneLevel)
							{
								callaza_l_alGrids.Add(callaza_l_de.Key);
							}
						}
					}
					else
					{
						callaza_l_alGrids.Add(callaza_a_sGrid);
					}
					
					string callaza_l_sGrid = "";
					double callaza_l_dTemp = 0;
					double callaza_l_dTotal = 0;
					string callaza_l_vItem = "";
					
					// Both lists grow across grids within one call; see the note further down.
					foreach(object o in callaza_l_alGrids)
					{
						callaza_l_sGrid = o.ToString();
						
						// With no column, every total registered for this grid is refreshed; with
						// a column the total UID is built directly and need not be registered.
						if(String.IsNullOrEmpty(callaza_a_sColUID))
						{
							foreach(DictionaryEntry callaza_l_de in callaza_i_htItemsCelkom)
							{
								if(callaza_l_de.Value.ToString() == callaza_l_sGrid)
								{
									callaza_l_alItemsCelkom.Add(callaza_l_de.Key);
								}
							}
						}
						else
						{
							// Total items are named "CALLAZA_E" + grid key + column UID. For
							// example, grid "A1" and column "10" give CALLAZA_EA110.
							callaza_l_alItemsCelkom.Add("CALLAZA_E"+callaza_l_sGrid+callaza_a_sColUID);
						}
						
						foreach(object i_o in callaza_l_alItemsCelkom)
						{
							callaza_l_dTemp = 0;
							// The running total starts from the value already shown in the item.
							// A full recount resets it to zero before adding the rows.
							callaza_l_dTotal = CALLAZA_m_ParseDouble(CALLAZA_p_Items[i_o.ToString()].CALLAZA_p_ValueConverted);
							callaza_l_vItem = i_o.ToString();
							// Strips the item prefix to recover the column UID. For example,
							// CALLAZA_EA110 minus CALLAZA_EA1 leaves column "10".
							callaza_l_vItem = callaza_l_vItem.Replace("CALLAZA_E"+o.ToString(),"");
							
							// Update case: new total = shown total − old cell + new cell, for
							// example 1000 − 200 + 350 = 1150. The loop leaves after the first
							// item, which is the only one when a column is given.
							if(callaza_a_iRow > -1)
							{
								callaza_l_dTemp = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(o.ToString()).GetValue(callaza_l_vItem, callaza_a_iRow).ToString());
								callaza_l_dTotal = callaza_l_dTotal - callaza_a_dOldValue + callaza_l_dTemp;
								CALLAZA_p_Items[i_o.ToString()].CALLAZA_p_ValueConverted = callaza_l_dTotal.ToString();
								break;
							}
							else
							{
								// Full recount adds every row of the column, starting from zero.
								// Any cell that does not parse as a double throws, and the method
								// reports the failure.
								callaza_l_dTotal = 0;
								for(int j=0; j<CALLAZA_p_SboForm.DataSources.DataTables.Item(o.ToString()).Rows.Count; j++)
								{
									callaza_l_dTemp = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(o.ToString()).GetValue(callaza_l_vItem, j).ToString());
									callaza_l_dTotal += callaza_l_dTemp;
								}
							}
							
							// After a full recount each total is written once here.
							CALLAZA_p_Items[i_o.ToString()].CALLAZA_p_ValueConverted = callaza_l_dTotal.ToString();
						}
						
						// Second stage: rebuild the summary lines from callaza_i_aVzorceC. Each
						// result item is the sum of its operand items.
						string callaza_l_vzorecVysledok = "";
						string callaza_l_vzorecPolozka = "";
						
						bool callaza_l_bSuctyVzorca = false;
						
						// Length counts both cells of every row, so halving it gives the 19 pairs.
						// Rows for one summary item must stay next to each other, because a result
						// is written only when the result name changes.
						for(int i=0; i<(callaza_i_aVzorceC.Length/2); i++)
						{
							callaza_l_vzorecVysledok = callaza_i_aVzorceC[i,0];
							if(callaza_l_vzorecVysledok != callaza_l_vzorecPolozka)
							{
								// A finished group is written only when at least one operand was a
								// total just refreshed. For example, when CALLAZA_EA47 is among
								// them, CALLAZA_EH2Z becomes EA47 + EA49 + EA53 + EA55, say 100 +
								// 50 + 0 + 0 = 150.
								if(callaza_l_vzorecPolozka != "" & callaza_l_bSuctyVzorca)
								{
									if(callaza_i_bZaokruhlovanie)
									{
										// With rounding on, the sum is rounded by
										// CALLAZA_m_ZaokruhliMatematicky to 0 decimal places
										// before it is written.
										callaza_l_dTotal = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_l_dTotal), 0));
									}
									CALLAZA_p_Items[callaza_l_vzorecPolozka].CALLAZA_p_ValueConverted = callaza_l_dTotal.ToString();
								}
								callaza_l_vzorecPolozka = callaza_l_vzorecVysledok;
								callaza_l_bSuctyVzorca = false;
								callaza_l_dTemp = 0;
								callaza_l_dTotal = 0;
							}
							
							callaza_l_vItem = callaza_i_aVzorceC[i,1];
							
							// callaza_l_alItemsCelkom is never cleared between grids, so a later
							// grid also sees operands touched for earlier grids. This makes those
							// summary lines recompute again.
							callaza_l_bSuctyVzorca = (callaza_l_bSuctyVzorca || callaza_l_alItemsCelkom.Contains(callaza_l_vItem));
							
							callaza_l_dTemp = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_vItem].CALLAZA_p_ValueConverted);
							callaza_l_dTotal += callaza_l_dTemp;
						}
						
						// The last group has no later name change, so it is written here after the
						// loop.
						if(callaza_l_bSuctyVzorca)
						{
							if(callaza_i_bZaokruhlovanie)
							{
								callaza_l_dTotal = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_l_dTotal), 0));
							}
							CALLAZA_p_Items[callaza_l_vzorecVysledok].CALLAZA_p_ValueConverted = callaza_l_dTotal.ToString();
						}
					}

				}
				catch(Exception callaza_ex)
				{
					// Failures are reported here and returned as false; the callers in this class
					// do not read the result.
					callaza_l_bResult = false;
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
				}
				
				return callaza_l_bResult;
			}
			/// <summary>
			/// Checks header items and every grid row before export and collects one text line per
			/// faulty row. Returns true with no problems or when the user chooses to go on; an
			/// empty date column (4, or 7 in A.3) does not let the user go on.
			/// </summary>
			private bool CALLAZA_m_KontrolaHodnot()
			{
				bool callaza_l_bResult = true;
				
				try
				{
					SAPbouiCOM.DataTable callaza_l_sboDataTable;
					string callaza_l_sSekcia = "";
					string callaza_l_sGridKey = "";
					string callaza_l_vString;
					DateTime callaza_l_dtDatum;
					
					ArrayList callaza_l_alChybne = new ArrayList();
					
					string callaza_l_sChyba = "";
					string callaza_l_spredTT = "";
					string callaza_l_sTT = "";
					
					bool callaza_l_bChyba = false;
					int callaza_l_iPocetChyb = 0;
					bool callaza_l_bLtrIsZero = false;
					
					string callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath+CALLAZA_p_FormName;
					// Report path is the reports directory plus the form name, with the txt
					// extension set by CALLAZA_m_SetPath.
					callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");
					
					#region kontrola datacol1
					
					// Header checks: an empty CALLAZA_EIC and an empty CALLAZA_EFU each add a
					// message, and both together count as one faulty line, joined by ", ".
					callaza_l_vString = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
					
					if(callaza_l_vString=="")
					{
						callaza_l_bChyba = true;
						callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
						callaza_l_spredTT = ", ";
					}
					
					callaza_l_vString = CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_ValueConverted;
					
					if(callaza_l_vString=="")
					{
						callaza_l_bChyba = true;
						callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
						callaza_l_spredTT = ", ";
					}
					
					if(callaza_l_bChyba)
					{
						callaza_l_iPocetChyb++;
						callaza_l_alChybne.Add(callaza_l_sChyba);
					}
					
					#endregion kontrola datacol1
										
					for(int j=0;j<callaza_i_dtSekcie.Rows.Count;j++)
					{
						callaza_l_sSekcia = callaza_i_dtSekcie.Rows[j]["Sekcia"].ToString();
						
						callaza_l_sGridKey = callaza_l_sSekcia.Replace(".","");
						
						CALLAZA_p_SboForm.Items.Item("CALLAZA_G"+callaza_l_sGridKey);
						callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGridKey);
						
						callaza_l_vString = "";
						
						for(int i=0;i<callaza_l_sboDataTable.Rows.Count;i++)
						{
							// Message parts restart for each row; each failing check appends its
							// text after the separator, so two failures read "first, second".
							callaza_l_bChyba = false;
							callaza_l_sTT = "";
							callaza_l_sChyba = "";
							callaza_l_spredTT = "";
							string callaza_l_sCol;
						
							#region kontrola A.1 & A.4 - datacol2
							if(callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.4")
							{
								callaza_l_vString = callaza_l_sboDataTable.GetValue("2", i).ToString();
								
								if(callaza_l_vString=="")
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola A.1 & A.4 - datacol2
							
							#region kontrola A.1 & B.1 - dátum zdaniteľného plnenia
							if(callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "B.1")
							{
								// Column 6 in A.1 and 11 in B.1; the message names the column
								// through the callaza_Column placeholder.
								callaza_l_sCol = callaza_l_sSekcia == "A.1" ? "6" : "11";
								callaza_l_vString = callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString();
								
								if(callaza_l_vString=="")
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12").Replace("callaza_Column",callaza_l_sCol);
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola A.1 & B.1 - dátum zdaniteľného plnenia
							
							#region kontrola A.1 - B.1 - A.2 - A.4 - A.3 - DÚPP alebo Dátum vzniku daň.pov.
							if(callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "A.3" || callaza_l_sSekcia == "A.4")
							{
								// A.3 keeps this value in column 7, the others in column 4. A null
								// or empty value also sets callaza_l_bLtrIsZero, which later stops
								// the export without a choice.
								callaza_l_sCol = callaza_l_sSekcia == "A.3" ? "7" : "4";
								
								if(callaza_l_sboDataTable.GetValue(callaza_l_sCol, i)!=null)
								{
									callaza_l_vString = callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString();
									
									if(callaza_l_vString=="")
									{
										callaza_l_bLtrIsZero = true;
										callaza_l_bChyba = true;
										callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column",callaza_l_sCol);
										callaza_l_spredTT = ", ";
									}
								}
								else
								{
									callaza_l_bLtrIsZero = true;
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column",callaza_l_sCol);
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola A.1 - B.1 - A.2 - A.4 - A.3 - DÚPP alebo Dátum vzniku daň.pov.
							
							#region kontrola A.1 - A.2 - A.3 - A.4 - B.1 - B.2 - číslo faktúry
							
							if(callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "A.3" || callaza_l_sSekcia == "A.4" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2")
							{
								// The invoice number is column 6 in A.3 and 3 elsewhere; an empty
								// value and a value containing a space give different messages.
								callaza_l_sCol = callaza_l_sSekcia == "A.3" ? "6" : "3";
								callaza_l_vString = callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString();

								if(callaza_l_vString=="")
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08").Replace("callaza_Column", callaza_l_sCol);
									callaza_l_spredTT = ", ";
								}
								else if(callaza_l_vString.IndexOf(" ") > -1)
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09").Replace("callaza_Column", callaza_l_sCol);
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola A.1 - A.2 - A.3 - A.4 - B.1 - B.2 - číslo faktúry
							
							#region kontrola A.4 - eviden.číslo pokladnice
							if(callaza_l_sSekcia == "A.4")
							{
								// A.4 rows must have column 11 filled.
								callaza_l_sCol = "11";
								callaza_l_vString = callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString();
								
								if(callaza_l_vString=="")
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20");
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola A.4 - eviden.číslo pokladnice
							
							#region kontrola A.4 & B.2 - DUZP
							if(callaza_l_sSekcia == "A.4" || callaza_l_sSekcia == "B.2")
							{
								// A.4 and B.2 rows must have column 12 filled.
								callaza_l_sCol = "12";
								callaza_l_vString = callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString();
								
								if(callaza_l_vString=="")
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21");
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola A.4 & B.2 - DUZP
							
							#region kontrola B.1 & B.2 - DIC
							if(callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2")
							{
								// B.1 and B.2 rows must have column 2 filled; a B.2 row with it
								// empty also gets the next message from the same column.
								callaza_l_sCol = "2";
								callaza_l_vString = callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString();
								
								if(callaza_l_vString=="")
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola B.1 & B.2 - DIC
							
							#region kontrola B.2 - DICzahr
							if(callaza_l_sSekcia == "B.2")
							{
								callaza_l_sCol = "2";
								callaza_l_vString = callaza_l_sboDataTable.GetValue(callaza_l_sCol, i).ToString();
								
								if(callaza_l_vString=="")
								{
									callaza_l_bChyba = true;
									callaza_l_sChyba = callaza_l_sChyba + callaza_l_spredTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
									callaza_l_spredTT = ", ";
								}
							}
							#endregion kontrola B.2 - DICzahr
							
							if(callaza_l_bChyba)
							{
								// The row heading names the section and the UZ value, then adds
								// identifying columns that depend on the section.
								callaza_l_sCol = callaza_l_sboDataTable.GetValue("UZ", i).ToString();
								
								callaza_l_sTT = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_l_sSekcia + ", UZ=" + callaza_l_sCol;
								
								switch(callaza_l_sSekcia)
								{
									case "A.1":
									case "A.2":
									case "A.4":
									case "B.1":
									case "B.2":
										callaza_l_vString = callaza_l_sboDataTable.GetValue("2", i).ToString();
										callaza_l_sTT = callaza_l_sTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_vString;
										
										callaza_l_vString = callaza_l_sboDataTable.GetValue("3", i).ToString();
										callaza_l_sTT = callaza_l_sTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column","3") + callaza_l_vString;
										
										callaza_l_vString = "";
										// Column 4 is shown as dd.MM.yyyy when it holds a value
										// other than empty or "0"; otherwise its raw text, or
										// nothing when null, is shown.
										if(callaza_l_sboDataTable.GetValue("4", i)!=null)
										{
											callaza_l_vString = callaza_l_sboDataTable.GetValue("4", i).ToString();
											
											if(callaza_l_vString!=""&& callaza_l_vString!="0")
											{
												callaza_l_dtDatum = Convert.ToDateTime(callaza_l_vString);
												
												callaza_l_vString = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_dtDatum, "dd.MM.yyyy");
											}
										}
										callaza_l_sTT = callaza_l_sTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_vString;
									break;
									case "A.3":
										callaza_l_vString = callaza_l_sboDataTable.GetValue("2", i).ToString();
										callaza_l_sTT = callaza_l_sTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_vString;
										
										callaza_l_vString = callaza_l_sboDataTable.GetValue("6", i).ToString();
										callaza_l_sTT = callaza_l_sTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column","6") + callaza_l_vString;
									break;
								}
								
								callaza_l_iPocetChyb++;
								// Each faulty row becomes one line: heading, a joining text, then
								// the joined messages.
								callaza_l_alChybne.Add(callaza_l_sTT + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sChyba);
							}
						}
					}
					
					if(callaza_l_iPocetChyb > 0)
					{
						callaza_l_bResult = false;
						
						// Without the reports directory the list is not written; only a message
						// naming the directory appears.
						if(!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
						{
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
							
							callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
							
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%",CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath));
						}
						else
						{
							CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alChybne);
							
							callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
							callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%",callaza_l_sOutputFile);
							
							// Answer 1 is the first button, Yes; it opens the report in Notepad,
							// and a failing start is ignored.
							if(CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo)==1)
							{
								try
								{
									Process.Start("notepad.exe", "\""+callaza_l_sOutputFile+"\"");
								}
								catch{}
							}
						}
						
						// An empty date column blocks export outright; other problems let the user
						// choose, and Yes turns the result back to true.
						if(callaza_l_bLtrIsZero)
						{
							CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
						}
						else
						{
							if(CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo)==1)
							{
								callaza_l_bResult = true;
							}
						}
					}
				}
				catch(Exception callaza_ex)
				{
					callaza_l_bResult = false;
					throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_ex.Message);
				}
				
				return callaza_l_bResult;
			}
			private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
			{
				StreamWriter callaza_l_sw = null;
				
				try
				{
					// A StreamWriter opened on a path replaces any existing file, so each run
					// leaves only its own list; the finally block closes it even when a write
					// fails.
					callaza_l_sw = new StreamWriter(callaza_a_sOutputFile);
					
					string callaza_l_String;
					for(int i=0; i<callaza_a_alChybne.Count; i++)
					{
						// One line per entry, using the entry's ToString.
						callaza_l_String = callaza_a_alChybne[i].ToString();						
						callaza_l_sw.WriteLine(callaza_l_String);
					}
					
				}
				catch(Exception callaza_ex)
				{
					throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_ex.Message);
				}
				finally
				{
					if(callaza_l_sw != null)
					{
						callaza_l_sw.Close();
					}
				}
			}
			
			private void CALLAZA_m_PrintZoznamDokladov()
			{
				try
				{
					// A waiting message stays in the status bar while the printout is built; the
					// finally block clears it whatever the outcome.
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					
					// The template code comes from this form's CALLAZA_ESAB, the template name
					// from the parent, and the country is fixed to "CZ"; the call passes the
					// period, conversion setting and currency "CZK".
					new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness)
					{
						CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value,
						CALLAZA_p_Sablona = callaza_i_sTemplateDPH,
						CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy,
						CALLAZA_p_Adresa = CALLAZA_p_Adresa,
						CALLAZA_p_StatSablony = "CZ",
						CALLAZA_p_FormNumber = callaza_i_iFormNumber,
						CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka
					}.CALLAZA_m_TlacDPHZoznamDokladovKH(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "CZK");
				}
				catch(Exception callaza_ex)
				{
					throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_ex.Message);
				}
				finally
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				}
			}
			
			private void CALLAZA_m_LoadFromXML()
			{
				try
				{
					// The form is frozen on the UI thread and unfrozen in the load thread's
					// finally block, so drawing resumes only after values and totals are in place.
					CALLAZA_p_SboForm.Freeze(true);
					
					Thread callaza_l_thread = new
			              Thread(new ThreadStart(CALLAZA_m_ThreadLoadFromXML));
					callaza_l_thread.SetApartmentState(ApartmentState.STA);
					callaza_l_thread.Start();
				}
				catch(Exception callaza_ex)
				{
					throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + callaza_ex.Message);
				}
			}
			private void CALLAZA_m_ThreadLoadFromXML()
			{
		        string callaza_l_sInputDir = string.Empty;
		        string callaza_l_sInputFileName = string.Empty;
		        
		        try
		        {
		        	// Set inside the thread, so the close handler refuses to close from here until
		        	// finally clears it.
		        	callaza_i_bThreadLoadFromXML = true;
		        	
		            // The dialog opens in the configured output directory, or in the reports
		            // directory when none is configured; a configured directory that does not
		            // exist only gives a message and no file is chosen.
		            callaza_l_sInputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
		            if (callaza_l_sInputDir.Equals(string.Empty))
		            {
		                callaza_l_sInputFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")+".xml", "xml");
		            }
		            else
		            {
		                if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sInputDir))
		                {
		                    callaza_l_sInputFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sInputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")+".xml", "xml");
		                }
		                else
		                {
		                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
		                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sInputDir));
		                }
		            }
		            
		            // An empty name, from a cancelled dialog or a missing directory, ends the
		            // thread without changing the form.
		            if (!callaza_l_sInputFileName.Equals(string.Empty))
		            {
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
		            	
		            	CALLAZA_Vykazy callaza_l_vykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
		      
		            	// Values from the chosen file are loaded into this form for template
		            	// CALLAZA_ESAB, with "kv_dph_2014" as the fixed last argument.
		            	callaza_l_vykazy.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sInputFileName, "kv_dph_2014");
						
		            	// prepocet celkov
		            	for(int i=0;i<callaza_i_dtSekcie.Rows.Count;i++)
						{
		            		// Every section's totals are fully recounted, since loaded values do
		            		// not pass through the validate events. The pane argument (i+2) has no
		            		// effect because a grid key is always given.
		            		CALLAZA_m_PrepocetCelkom((i+2).ToString(), callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".",""),"",-1,0);
						}
		            	
		            	// Cell colours left by an earlier number check are reset after loading.
		            	CALLAZA_m_OdznacenieICDPH();
		            }
		        }
		        catch(Exception callaza_ex)
		        {
		        	CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
		        }
		        finally
		        {
		        	// Flag, freeze and status text are all restored here, also after an error.
		        	callaza_i_bThreadLoadFromXML = false;
		        	CALLAZA_p_SboForm.Freeze(false);
		        	CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
		        }
			}

			private void CALLAZA_m_OverenieICDPH()
			{
				try
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
					
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%","\r\n");
					
					// Runs only when the user answers Yes; CALLAZA_m_InitItems runs before the
					// thread starts, because the thread writes to the progress text it binds.
					if(CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo)==1)
					{
						CALLAZA_m_InitItems();
						
						Thread callaza_l_thread = new
				              Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
						callaza_l_thread.SetApartmentState(ApartmentState.STA);
						callaza_l_thread.Start();
					}
				}
				catch(Exception callaza_ex)
				{
					throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_ex.Message);
				}
			}
			private void CALLAZA_m_ThreadOverenieICDPH()
			{
				// Set outside the try so the close handler can clear it at any moment; every loop
				// below checks it and stops once it turns false.
				callaza_i_bThreadOverenieICDPH = true;
				
				try
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Long, BoStatusBarMessageType.smt_Warning);
					
					// The three action buttons are disabled for the run and re-enabled in finally.
					CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
					CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
					CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
					
					long callaza_l_lDICPocet = 0;
					long callaza_l_lDICPocetAktualny = 0;
					
					ArrayList callaza_l_alDIC = new ArrayList();
					
					SAPbouiCOM.DataTable callaza_l_sboDataTable;
					
					string callaza_l_sSekcia = "";
					string callaza_l_sGridKey = "";
					string callaza_l_sDIC = "";
					
					ArrayList callaza_l_alChybne = new ArrayList();
					
					// A separate report path with a "_DIC_" suffix, built now but written only if
					// the user asks after failures.
					string callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath+CALLAZA_p_FormName+"_DIC_";
					callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");
					
					// First pass: collect numbers from column 2 of section A.2 only.
					for(int j=0;j<callaza_i_dtSekcie.Rows.Count;j++)
					{
						if(callaza_i_bThreadOverenieICDPH)
						{
							callaza_l_sSekcia = callaza_i_dtSekcie.Rows[j]["Sekcia"].ToString();
		
							if(callaza_l_sSekcia == "A.2")
							{
								callaza_l_sGridKey = callaza_l_sSekcia.Replace(".","");
								
								if(callaza_i_bThreadOverenieICDPH)
								{
									callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGridKey);
									
									for(int i=0;i<callaza_l_sboDataTable.Rows.Count;i++)
									{
										callaza_l_sDIC = callaza_l_sboDataTable.GetValue("2", i).ToString();
										// Numbers already confirmed in CALLAZA_p_PlatneICDPH are
										// not sent again, and duplicates in the grid are sent
										// once.
										if(callaza_l_sDIC != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sDIC) && !callaza_l_alDIC.Contains(callaza_l_sDIC))
										{
											callaza_l_alDIC.Add(callaza_l_sDIC);
										}
									}
								}
								else
								{
									break;
								}
							}
						}
						else
						{
							break;
						}
					}
					
					CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_vatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
					
					string callaza_l_sPar1 = "";
					string callaza_l_sPar2 = "";
					
					// Count taken once as the progress maximum; the handler is attached just
					// before the loop and detached in finally.
					callaza_l_lDICPocet = callaza_l_alDIC.Count;
					CALLAZA_m_ProgressMessage("Overovanie DIČ ...");
					callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
					foreach(object o in callaza_l_alDIC)
					{
						if(!callaza_i_bThreadOverenieICDPH)
						{
							break;
						}
						
						// Numbers longer than two characters are split after the second one; for
						// example "CZ12345678" is sent as "CZ" and "12345678". Shorter numbers are
						// counted as failed without a service call.
						if(o.ToString().Length > 2)
						{
							callaza_l_sPar1 = o.ToString().Substring(0, 2);
			        		callaza_l_sPar2 = o.ToString().Substring(2,o.ToString().Length-2);
			        		
			        		if(callaza_l_vatService.m_CheckVatService(callaza_l_sPar1, callaza_l_sPar2, out callaza_i_sErrMsg))
			        		{
								// Confirmed numbers go into the add-on's shared list, which later
								// runs skip and the colouring pass reads.
								CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(o);
							}
							else
							{
								callaza_l_alChybne.Add(o);
							}
						}
						else
						{
							callaza_l_alChybne.Add(o);
						}
						
						callaza_l_lDICPocetAktualny++;
						
						// Progress is reported after every number, e.g. 3 of 4 after the third.
						CALLAZA_InsertingEventArgs callaza_l_Args = new CALLAZA_InsertingEventArgs
						            (callaza_l_lDICPocet, callaza_l_lDICPocetAktualny);
						CALLAZA_m_OnInserting(callaza_l_Args);
					}
					
					bool callaza_l_bNespravneDIC = false;
					bool callaza_l_bSpravneDIC = false;
					
					// The colouring pass runs frozen; finally lifts the freeze only when the run
					// was not stopped.
					CALLAZA_p_SboForm.Freeze(true);
					
					for(int j=0;j<callaza_i_dtSekcie.Rows.Count;j++)
					{
						if(callaza_i_bThreadOverenieICDPH)
						{
							callaza_l_sSekcia = callaza_i_dtSekcie.Rows[j]["Sekcia"].ToString();
					
							if(callaza_l_sSekcia == "A.2")
							{
								callaza_l_sGridKey = callaza_l_sSekcia.Replace(".","");
								
								Grid callaza_l_sboGrid = (Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G"+callaza_l_sGridKey).Specific;
								
								callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGridKey);
								
								int callaza_l_iDICCol = 0;
								
								for(int i=0;i<callaza_l_sboDataTable.Rows.Count;i++)
								{
									callaza_l_sDIC = callaza_l_sboDataTable.GetValue("2", i).ToString();
									if(callaza_l_sDIC != "")
									{
										if(callaza_i_bThreadOverenieICDPH)
										{
											if(CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sDIC))
											{
												callaza_l_bSpravneDIC = true;
												
												// SPRAVNE
												callaza_l_iDICCol = Color.Black.R | (Color.Black.G << 8) | (Color.Black.B << 16);
												// Grid rows are one-based in SetCellFontColor, so
												// data row i is grid row i+1. The colour packs as R
												// | G<<8 | B<<16, so black gives 0 and red gives
												// 255.
												callaza_l_sboGrid.CommonSetting.SetCellFontColor(i+1,2,callaza_l_iDICCol);
											}
											else
											{
												callaza_l_bNespravneDIC = true;
												
												// NESPRAVNE
												callaza_l_iDICCol = Color.Red.R | (Color.Red.G << 8) | (Color.Red.B << 16);
												callaza_l_sboGrid.CommonSetting.SetCellFontColor(i+1,2,callaza_l_iDICCol);
											}
										}
										else
										{
											break;
										}
									}
								}
							}
						}
						else
						{
							break;
						}

					}
					
					// Outcome: only valid numbers gives message 02; any invalid number offers to
					// write and open the failure list; no numbers at all gives message 06. A
					// stopped run shows none of these.
					if(!callaza_l_bNespravneDIC && callaza_l_bSpravneDIC && callaza_i_bThreadOverenieICDPH)
					{
				        CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
					}
					else if(callaza_l_bNespravneDIC && callaza_i_bThreadOverenieICDPH)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%","\r\n");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%",callaza_l_sOutputFile);
						
				        if(CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo)==1)
						{
				        	// The failure list holds numbers rejected by the service or too short,
				        	// one per line.
				        	CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alChybne);
							try
							{
								Process.Start("notepad.exe", "\""+callaza_l_sOutputFile+"\"");
							}
							catch{}
						}
					}
					else if(callaza_i_bThreadOverenieICDPH)
					{
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
					}
				}
				catch(Exception callaza_ex)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
				}
				finally
				{
					// When the close handler cleared the flag, freeze, flag and buttons are left
					// as they are; otherwise the XML button returns to its rounding-based state.
					if(callaza_i_bThreadOverenieICDPH)
					{
						CALLAZA_p_SboForm.Freeze(false);
						callaza_i_bThreadOverenieICDPH = false;
						CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
						CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
						CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
					}
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
					
					// Detaching matches the attach before the loop, so repeated runs do not stack
					// handlers on the event.
					callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
				}
			}
			
			/// <summary>
			/// Sets the font colour to black for every A.2 row whose column 2 has a value.
			/// </summary>
			private void CALLAZA_m_OdznacenieICDPH()
			{
				try
				{
					SAPbouiCOM.DataTable callaza_l_sboDataTable;
					
					string callaza_l_sSekcia = "";
					string callaza_l_sGridKey = "";
					
					for(int j=0;j<callaza_i_dtSekcie.Rows.Count;j++)
					{
						callaza_l_sSekcia = callaza_i_dtSekcie.Rows[j]["Sekcia"].ToString();
		
						if(callaza_l_sSekcia == "A.2")
						{
							callaza_l_sGridKey = callaza_l_sSekcia.Replace(".","");
							
							Grid callaza_l_sboGrid = (Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G"+callaza_l_sGridKey).Specific;
							
							callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGridKey);
							
							int callaza_l_iDICCol = 0;
							
							for(int i=0;i<callaza_l_sboDataTable.Rows.Count;i++)
							{
								if(callaza_l_sboDataTable.GetValue("2", i).ToString() != "")
								{
									// SPRAVNE
									callaza_l_iDICCol = Color.Black.R | (Color.Black.G << 8) | (Color.Black.B << 16);
									callaza_l_sboGrid.CommonSetting.SetCellFontColor(i+1,1,callaza_l_iDICCol);
								}
							}
						}
					}
				}
				catch(Exception callaza_ex)
				{
					throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + callaza_ex.Message);
				}
			}
			
			/// <summary>
			/// Derives CALLAZA_ODPRR from CALLAZA_ODPR and CALLAZA_HDPO. Without HDPO "Y", 1
			/// becomes 1 and 2 becomes 3. With HDPO "Y", 1 becomes 2 and 2 becomes 4. Other values
			/// leave it unchanged.
			/// </summary>
			private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
			{
				try
				{
					if(callaza_a_sNastavit == "CALLAZA_ODPRR")
					{
						if(CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
						{
							if(CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
							{
								CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";
							}
							
							if(CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
							{
								CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
							}
						}
						else
						{
							if(CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
							{
								CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";
							}
							
							if(CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
							{
								CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
							}
						}
					}
				}
				catch(Exception callaza_ex)
				{
					throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_ex.Message);
				}
			}
			
			#region CALLAZA_m_InitItems()
			/// <summary>
			/// Clears the progress text and the progress bar before a new check starts.
			/// CALLAZA_m_ProgressMessage needs callaza_i_sboEPS, which is set here.
			/// </summary>
			private void CALLAZA_m_InitItems()
			{
				try
				{
					callaza_i_sboEPS =	(SAPbouiCOM.EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
					callaza_i_sboEPS.String = "";
					
					// The progress bar is restored and CALLAZA_EPB cleared, so each check starts
					// from zero.
					callaza_i_clsProgressBar.CALLAZA_m_Restore();
					
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
				}
			   	catch(Exception ex)
			   	{ 
			   		throw ex; 
			   	} 
			}
			#endregion CALLAZA_m_InitItems()
			
			#region CALLAZA_m_OnOverenieICDPH()
			private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
			{
				try
				{
					// Copies the event's maximum and current count into the progress bar and
					// redraws it.
					callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
					callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
					callaza_i_clsProgressBar.CALLAZA_m_Refresh();
				}
				catch(Exception ex)
				{
					throw ex;
				}
				finally
				{
					sender = null;
					// A garbage collection is forced after every progress update.
					GC.Collect();
				}
			}
			#endregion CALLAZA_m_OnOverenieICDPH()
			
			#region CALLAZA_m_ProgressMessage()
			/// <summary>
			/// Bound in CALLAZA_m_InitItems and null until then.
			/// </summary>
			EditText callaza_i_sboEPS;
			
			private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
			{
				callaza_i_sboEPS.String = callaza_a_sMessage;
			}
			#endregion CALLAZA_m_ProgressMessage()
			
			#region CALLAZA_m_OnInserting()
	        /// <summary>
	        /// Raises callaza_Inserting only when a handler is attached.
	        /// </summary>
	        private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
	        {
	            if (callaza_Inserting != null)
	            {
	                callaza_Inserting.Invoke(this, callaza_EventArgs);
	            }
	        }
			#endregion CALLAZA_m_OnInserting()
			
		#endregion Methods
	#endregion
    }
}
