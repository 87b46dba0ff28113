/*
 * Builds and drives a SAP Business One form that shows one grid per section of a statement
 * template. It fills each grid from a stored-procedure call read from the add-on's SQL source and
 * keeps total and recap fields equal to the grid sums. The constructor must take header values
 * from a parent CALLAZA_FDDPHCZ13 form before it fills the query placeholders. CALLAZA_m_LoadForm
 * then picks the procedure names by template currency, creates the data tables, and records which
 * grid columns have totals and which hold dates; the focus and validate events use those records
 * to update totals after an edit. XML export, XML import and checking the identifiers in section
 * A.2 with the VAT service each run on their own STA thread, and the close handler uses their
 * flags to block or cancel them.
 */
using System;
using System.Collections;
using System.IO;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Threading;

using SAPbouiCOM;
using SAPbobsCOM;

using CrystalDecisions.Shared;
using CrystalDecisions.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

using CALLAZA.Base;
using CALLAZAToSAP = CALLAZA.Base.ToSAP;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.SAPBusiness;
using CALLAZA.Base.VatService;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Screen for the control statement filing. Each section from the section table gets a grid
	/// "CALLAZA_G" plus the section name without its dot (for example A.1 becomes CALLAZA_GA1). It
	/// is backed by a form data table named by that section alone ("A1"). Its total fields are
	/// items named "CALLAZA_E" + section + column UID.
	/// </summary>
	public class CALLAZA_FDKHDPHCZ : CALLAZA_Form
	{
		private CALLAZA_AddOn callaza_i_clsAddOn;
		/// <summary>
		/// Parent form. It is set only when the parent object is a CALLAZA_FDDPHCZ13, and the
		/// constructor, CALLAZA_m_LoadForm and the query building all read its properties and
		/// items, so opening this form needs that parent.
		/// </summary>
		private CALLAZA_FDDPHCZ13 callaza_i_clsFDDPHCZ13;
		/// <summary>
		/// Progress bar on item "CALLAZA_EPB". It is created in CALLAZA_m_LoadForm, reset by
		/// CALLAZA_m_InitItems and updated through the callaza_Inserting event while identifiers
		/// are checked.
		/// </summary>
		private CALLAZA_ProgressBar callaza_i_clsProgressBar;

		/// <summary>
		/// Form number copied from the parent. It replaces "callaza_FormNumber" in both copies of
		/// query 3 and is passed to the document-list print.
		/// </summary>
		private int callaza_i_iFormNumber;
		/// <summary>
		/// Rounding flag from the parent. When false, the XML export button is disabled. When true,
		/// every recap sum in CALLAZA_m_PrepocetCelkom is rounded to whole numbers, and the query
		/// receives "Y" instead of "N".
		/// </summary>
		private bool callaza_i_bZaokruhlovanie = false;

		/// <summary>
		/// Result of query 1 for the parent's template. Row 0 supplies U_CALLAZA_SAB, which selects
		/// the sections, and U_CALLAZA_KSAB, which CALLAZA_m_LoadForm copies into item
		/// CALLAZA_ESAB.
		/// </summary>
		private System.Data.DataTable callaza_i_dtSablonaKH;
		/// <summary>
		/// One row per section, read by column "Sekcia" (for example "A.1"). CALLAZA_m_LoadForm,
		/// the validation, the XML import and the identifier checks all loop over it in row order.
		/// </summary>
		private System.Data.DataTable callaza_i_dtSekcie;

		/// <summary>
		/// Template and output directories. CALLAZA_m_LoadForm copies them from the add-on paths,
		/// and the XML export thread passes them to the report generator.
		/// </summary>
		private string callaza_i_TemplateDphDir;
		private string callaza_i_OutputFdfDir;
		/// <summary>
		/// Set while the XML export thread runs. CALLAZA_m_FORM_CLOSE_BeforeActionTRUE refuses to
		/// close the form while this flag or the import flag is true.
		/// </summary>
		private bool callaza_i_bThreadSaveToXML = false;
		private bool callaza_i_bThreadLoadFromXML = false;
		/// <summary>
		/// True while identifiers are being checked. Clearing it from the close handler makes the
		/// worker leave its loops at the next check and skip restoring the form in its finally
		/// block.
		/// </summary>
		private bool callaza_i_bThreadOverenieICDPH = false;

		/// <summary>
		/// Time stamp from the parent. It replaces "callaza_Znacka" in query 3 and is given to the
		/// document-list print.
		/// </summary>
		private string callaza_i_sCasovaZnacka;
		/// <summary>
		/// Encoding name that the XML export hands to CALLAZA_Vykazy.
		/// </summary>
		private string callaza_i_sTypVystupu;

		/// <summary>
		/// Shared message buffer. The validation, the import, the identifier check and the VAT
		/// service call (as its out argument) all overwrite it, so it holds only the last message
		/// built.
		/// </summary>
		private string callaza_i_sErrMsg;

		/// <summary>
		/// Maps each grid name (a section without its dot, such as "A1") to the pane the grid sits
		/// on. CALLAZA_m_PrepocetCelkom compares the values as strings with a pane number when it
		/// must recalculate every grid of one pane.
		/// </summary>
		private Hashtable callaza_i_htGrids;
		/// <summary>
		/// Maps each total item UID ("CALLAZA_E" + grid + column, such as "CALLAZA_EA14") to its
		/// grid name. The focus and validate handlers look keys up in it to decide whether an
		/// edited cell changes a total.
		/// </summary>
		private Hashtable callaza_i_htItemsCelkom;
		/// <summary>
		/// Holds "CALLAZA_G" + grid + column for every date column. The validate handler uses it to
		/// refuse an empty date cell.
		/// </summary>
		private ArrayList callaza_i_alGridDateColumns;
		private string[,] callaza_i_aVzorceC;
		/// <summary>
		/// Cell value read when a total column gets focus. After a successful edit it is subtracted
		/// from the total so that only the difference is applied, and then it is reset to 0.
		/// </summary>
		private double callaza_i_dOldValue = 0;
		/// <summary>
		/// Set by the validate handler before the action and read by the one after it. The
		/// after-action step recalculates only when the edited column has a total.
		/// </summary>
		private bool callaza_i_bGridColCelkom = false;

		/// <summary>
		/// Status text item "CALLAZA_EPS". It is assigned in CALLAZA_m_InitItems, so
		/// CALLAZA_m_ProgressMessage works only after that call.
		/// </summary>
		private EditText callaza_i_sboEPS;

		#region Premenne z kreatora
		/// <summary>
		/// Period start and end and the conversion setting copied from the parent. They go
		/// unchanged to the document-list print.
		/// </summary>
		private string callaza_i_sDatumOd;
		private string callaza_i_sDatumDo;
		private string callaza_i_sPrepocetCM;
		/// <summary>
		/// Template value from the parent. It is passed to the print as CALLAZA_p_Sablona, while
		/// the print's template code comes from item CALLAZA_ESAB.
		/// </summary>
		private string callaza_i_sTemplateDPH;

		/// <summary>
		/// SQL texts read from the add-on's SQL source by number. Query 1 is the template, 2 the
		/// sections, 3 the procedure call in two copies, 4 the local settings, 5 the constants and
		/// 6 the column captions.
		/// </summary>
		private string callaza_i_sSelectSablonaKH;
		private string callaza_i_sSelectSekcie;
		private string callaza_i_sSelectExecDPHKH;
		private string callaza_i_sSelectLVNastavenia;
		private string callaza_i_sSelectKonstanty;
		private string callaza_i_sSelectPopisy;
		private string callaza_i_sSelectExecDPHKH_H;
		#endregion

		/// <summary>
		/// Progress event. The identifier-check thread raises it once per checked identifier, and
		/// it is subscribed only during that run.
		/// </summary>
		public event callaza_InsertingEventHandler callaza_Inserting;
		#region CONSTRUCTOR
		/// <summary>
		/// Konštruktor
		/// </summary>
		/// <param name="callaza_a_clsAddOn">Používateľský doplnok</param>
		/// <param name="callaza_a_sFormName">Meno Form-y do obrazovky SAP</param>
		public CALLAZA_FDKHDPHCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject) :
				base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// Field defaults. CALLAZA_m_SettingParentForms overwrites the parent-derived ones
			// right after, before any query text is built.
			callaza_i_sErrMsg = string.Empty;

			callaza_i_TemplateDphDir = "";
			callaza_i_OutputFdfDir = "";
			callaza_i_sCasovaZnacka = "";
			callaza_i_sTypVystupu = "UTF8";

			callaza_i_htGrids = new Hashtable();
			callaza_i_htItemsCelkom = new Hashtable();
			callaza_i_alGridDateColumns = new ArrayList();
			// Recap formulas as (target item, source item) pairs. Rows for one target must stay
			// next to each other, because CALLAZA_m_PrepocetCelkom closes a group only when the
			// target changes. For example, CALLAZA_EH2Z = EA47 + EA49 + EA53 + EA55. There are 19
			// rows, and the loop reads Length / 2 of them.
			callaza_i_aVzorceC = new string[19, 2] {
												{"CALLAZA_EH1Z", "CALLAZA_EA45"},
												{"CALLAZA_EH1Z", "CALLAZA_EA51"},
												{"CALLAZA_EH2Z", "CALLAZA_EA47"},
												{"CALLAZA_EH2Z", "CALLAZA_EA49"},
												{"CALLAZA_EH2Z", "CALLAZA_EA53"},
												{"CALLAZA_EH2Z", "CALLAZA_EA55"},
												{"CALLAZA_EH40Z", "CALLAZA_EB25"},
												{"CALLAZA_EH40Z", "CALLAZA_EB31"},
												{"CALLAZA_EH41Z", "CALLAZA_EB27"},
												{"CALLAZA_EH41Z", "CALLAZA_EB29"},
												{"CALLAZA_EH41Z", "CALLAZA_EB33"},
												{"CALLAZA_EH41Z", "CALLAZA_EB35"},
												{"CALLAZA_EH25Z", "CALLAZA_EA15"},
												{"CALLAZA_EH10Z", "CALLAZA_EB15"},
												{"CALLAZA_EH11Z", "CALLAZA_EB17"},
												{"CALLAZA_EH11Z", "CALLAZA_EB19"},
												{"CALLAZA_EH3_13", "CALLAZA_EA25"},
												{"CALLAZA_EH3_13", "CALLAZA_EA27"},
												{"CALLAZA_EH3_13", "CALLAZA_EA29"}
			};

			callaza_i_sDatumOd = "";
			callaza_i_sDatumDo = "";
			callaza_i_sPrepocetCM = "";
			callaza_i_sTemplateDPH = "";
			callaza_i_sSelectSablonaKH = "";
			callaza_i_sSelectSekcie = "";

			callaza_i_sSelectExecDPHKH = "";
			callaza_i_sSelectLVNastavenia = "";
			callaza_i_sSelectKonstanty = "";
			callaza_i_sSelectPopisy = "";
			callaza_i_sSelectExecDPHKH_H = "";

			// AddOn
			callaza_i_clsAddOn = callaza_a_clsAddOn;

			//--------------------------
			// Nastavenie Parent Form-y
			//--------------------------
			CALLAZA_m_SettingParentForms();

			// Vyhľadanie SQL stringu zo zdrojového XML súboru
			callaza_i_sSelectSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			// The placeholder "callaza_parameter" in query 1 takes the template code from the
			// parent form.
			callaza_i_sSelectSablonaKH = callaza_i_sSelectSablonaKH.Replace("callaza_parameter", callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH);
			
			// CALLAZA_m_LoadForm reads Rows[0] of this table without checking the row count, so a
			// template that returns no row makes the load throw.
			callaza_i_dtSablonaKH = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKH);
			
			// The section list is loaded only when the template query returns exactly one row.
			// Otherwise callaza_i_dtSekcie stays null, and every later loop over sections depends
			// on it.
			if(callaza_i_dtSablonaKH.Rows.Count == 1)
			{
				callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
				// Query 2 selects sections by the template's U_CALLAZA_SAB value, not by the
				// parent's template code.
				callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString());

				callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
			}

			// Query 3 is built twice. This copy serves the close clean-up (action 3), and the _H
			// copy serves per-section loading (actions 2 and 21). "callazaProcName" is still left
			// in both; CALLAZA_m_LoadForm replaces it by currency.
			callaza_i_sSelectExecDPHKH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			// The procedure name is prefixed with the add-on namespace and code, so the same SQL
			// text serves any prefix.
			callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH);
			// This and the next replacement use values filled in CALLAZA_m_SettingParentForms.
			// Calling it earlier in the constructor is what keeps the defaults "" and 0 out of the
			// query.
			callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_Znacka"  , callaza_i_sCasovaZnacka);
			callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

			// This copy takes the rounding flag from the field filled in
			// CALLAZA_m_SettingParentForms. The _H copy below reads the parent property directly.
			callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_ZaokSucty", callaza_i_bZaokruhlovanie ? "Y" : "N");
			// Both copies take the conversion setting from the parent's property rather than the
			// field copy.
			callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM);

			callaza_i_sSelectExecDPHKH_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sablona", callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH);
			callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Znacka"  , callaza_i_sCasovaZnacka);
			callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

			callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_ZaokSucty", callaza_i_clsFDDPHCZ13.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
			callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM);

			// Query 4 feeds item values at load, query 5 feeds the constants table for the XML
			// export, and query 6 feeds the column captions.
			callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			// "callaza_parameter1" is replaced by the message language, so column captions come in
			// that language.
			callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
		}
		#endregion //CONSTRUCTOR

		/// <summary>
		/// Nastavenie Parent Form-y
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			// Nastavenie Parent Form-y
			if(CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ13")
			{
				// The parent is matched by its full type name. For any other parent, every field
				// here keeps its constructor default and the parent reference stays null.
				callaza_i_clsFDDPHCZ13		= (CALLAZA_FDDPHCZ13)CALLAZA_p_ParentObject;
				callaza_i_iFormNumber		= callaza_i_clsFDDPHCZ13.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka		= callaza_i_clsFDDPHCZ13.CALLAZA_p_CasovaZnacka;
				callaza_i_sDatumOd			= callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumOd;
				callaza_i_sDatumDo			= callaza_i_clsFDDPHCZ13.CALLAZA_p_DatumDo;
				callaza_i_sPrepocetCM		= callaza_i_clsFDDPHCZ13.CALLAZA_p_PrepocetCM;
				callaza_i_sTemplateDPH		= callaza_i_clsFDDPHCZ13.CALLAZA_p_TemplateDPH;
				callaza_i_bZaokruhlovanie	= callaza_i_clsFDDPHCZ13.CALLAZA_p_Zaokruhlovanie;
			}
		}

		#region ACCESORS
		//--------------------
		// F: public
		// G: Hlavný doplnok
		//--------------------
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			// The add-on passed to the constructor. Every business call, path and application
			// handle below goes through it.
			get { return callaza_i_clsAddOn; }
		}

		//-----------------------
		// F: public
		// G: Biznis metódy
		//-----------------------
		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			// Business helper of the add-on, used for all SQL, path, message and rounding calls
			// here.
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}

		//-----------------------
		// F: public
		// G: Názov spoločnosti
		//-----------------------
		public string CALLAZA_p_NazovFirmy
		{
			// Company name taken from item CALLAZA_ECN. It is passed to the document-list print.
			get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
		}

		//--------------------
		// F: public
		// G: Adresa
		//--------------------
		public string CALLAZA_p_Adresa
		{
			// Joins four items for the print header. CALLAZA_EUL and CALLAZA_ECUL are separated by
			// a space, then comes ", ", then CALLAZA_EPSC and CALLAZA_EMES with a space. For
			// values "A", "1", "100" and "B" the result is "A 1, 100 B".
			get { 
				return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " +
						CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " +
						CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " +
						CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
			}
		}
		#endregion //ACCESORS

		#region EVENTS
		/// <summary>
		/// Načítanie obrazovky
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Grids, data tables and totals must exist before the base load event runs.
			CALLAZA_m_LoadForm();

			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Zatvorenie formulára
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			string callaza_a_sSelect = "";

			// The close clean-up calls the procedure once with an empty section and action 3.
			// CALLAZA_m_LoadForm has already set the name to DPH_KH or DPHCM_KH, so the quoted
			// name ending in _KH" becomes _KH3", for example DPH_KH3. The returned table is not
			// used.
			callaza_a_sSelect = callaza_i_sSelectExecDPHKH.Replace("callaza_Sekcia", "");
			callaza_a_sSelect = callaza_a_sSelect.Replace("_KH\"", "_KH3\"");
			CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_sSelect.Replace("callaza_Akcia", "3"));

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Folder buttons switch panes 1 to 9. CALLAZA_m_LoadForm stores each grid's
				// FromPane, and the validate handler passes the current pane, so these numbers
				// must match the panes the grids are placed on.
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

				//Help
				if(pVal.ItemUID.IndexOf(@"CALLAZA_BH") != -1)
				{
					CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
				}
			}
			catch(Exception callaza_a_er)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_a_er.Message, 1, "", "", "");
			}
			finally
			{
				// Running the base handler in finally makes sure BubbleEvent is assigned even
				// after an error was shown.
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Stlačenie položky formulára
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
		{
			switch(pVal.ItemUID)
			{
				// The export first derives CALLAZA_ODPRR from the form's flags. It then stops if
				// CALLAZA_m_KontrolaHodnot returns false and starts the export thread otherwise.
				case "CALLAZA_BXML":
					CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");

					if(!CALLAZA_m_KontrolaHodnot())
						break;

					CALLAZA_m_SaveToXML();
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

		/// <summary>
		/// Zatváranie formulára
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			try
			{
				// Closing is refused while an export or import thread is still running. A running
				// identifier check is not waited for; clearing its flag lets the close go ahead
				// and makes the thread stop.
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
			{
			}

			if(BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// MENU Udalost - BeforeActionTRUE
		/// </summary>
		protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Menu events of form UID "1300" are stopped here and never reach the base handler.
			if(pVal.FormUID == "1300")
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
			// Only for grid items is the old value kept. The total key is built by turning the
			// grid prefix into the total prefix, so grid CALLAZA_GA1, column "4", gives key
			// CALLAZA_EA14.
			if(pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				callaza_i_dOldValue = 0;
				if(callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					// The data table name is the grid UID without the "CALLAZA_G" prefix.
					callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
				}
			}

			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			// The flag is cleared on every validation, so a stale true cannot carry over to a
			// column without a total.
			callaza_i_bGridColCelkom = false;

			if(pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				if(callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					callaza_i_bGridColCelkom = true;
				}
				else if(callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
				{
					if(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
					{
						BubbleEvent = false;
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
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
			// The recalculation runs only for a changed, successful edit in a total column. It
			// passes the stored old value, and the old value is then reset.
			if(pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
			{
				CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
				callaza_i_dOldValue = 0;
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}
		#endregion //EVENTS

		#region FORM_METHODS
		/// <summary>
		/// Načítanie obrazovky
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			bool callaza_l_bContinue = true;

			try
			{
				// All six toolbar icons are switched off.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				//Tab nastavime na prvu zalozku
				CALLAZA_p_SboForm.PaneLevel = 1;

				// The progress bar is created here, before CALLAZA_m_InitItems or the progress
				// event can use it.
				callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

				//Nacitanie hodnot z Lokalnych nastaveni
				CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

				CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString();
				CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_KSAB"].ToString();

				//Items
				CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;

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
				
				// CALLAZA_ER3_13 is the sum of seven parent items: ER3Z, ER4Z, ER5Z, ER6Z, ER9Z,
				// ER12Z and ER13Z. For example, 100 in ER3Z, 20 in ER4Z and 0 elsewhere give
				// "120".
				double callaza_l_dER3_13 = CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER3Z"].CALLAZA_p_ValueConverted);
				callaza_l_dER3_13 += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER4Z"].CALLAZA_p_ValueConverted);
				callaza_l_dER3_13 += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER5Z"].CALLAZA_p_ValueConverted);
				callaza_l_dER3_13 += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER6Z"].CALLAZA_p_ValueConverted);
				callaza_l_dER3_13 += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER9Z"].CALLAZA_p_ValueConverted);
				callaza_l_dER3_13 += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER12Z"].CALLAZA_p_ValueConverted);
				callaza_l_dER3_13 += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ13.CALLAZA_p_Items["CALLAZA_ER13Z"].CALLAZA_p_ValueConverted);
				CALLAZA_p_Items["CALLAZA_ER3_13"].CALLAZA_p_ValueConverted = callaza_l_dER3_13.ToString();

				// The template currency selects the procedures. If it equals the local currency,
				// DPH_KH (close) and DPH_KH2 (sections) are used; otherwise DPHCM_KH and
				// DPHCM_KH2. The constructor left "callazaProcName" in both texts, so this must
				// run before any section query.
				if(callaza_i_clsFDDPHCZ13.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPH_KH");
					callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPH_KH2");
				}
				else
				{
					callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPHCM_KH");
					callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPHCM_KH2");
				}

				callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if(callaza_i_clsFDDPHCZ13 != null)
				{
					// The XML export button stays enabled only with rounding on. The
					// identifier-check thread restores it from the same flag.
					if(!callaza_i_bZaokruhlovanie)
						CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

					string callaza_a_sSekcia = "";
					string callaza_a_sGrid = "";
					Item callaza_a_oGrid = null;
					string callaza_a_SelectA = "";
					string callaza_a_SelectSablonaA = "";
					string callaza_a_sColUID = "";
					SAPbouiCOM.GridColumn callaza_a_oColumn = null;
					BoFieldsType callaza_a_eFieldsType;

					string callaza_a_sItemUID = "";

					// Caption rows are read once and filtered per column below with
					// DataTable.Select.
					System.Data.DataTable callaza_a_dtPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);

					for(int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
					{
						callaza_a_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
						callaza_a_sGrid = callaza_a_sSekcia.Replace(".", "");
						
						// For section "A.1" (grid "A1") the quoted name ending _KH2" becomes
						// _KH2A1". That call runs with action 2, and its result table is not used.
						// The same name with action 21 is then executed into the form data table
						// "A1".
						callaza_a_SelectSablonaA = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Akcia", "2");
						callaza_a_SelectSablonaA = callaza_a_SelectSablonaA.Replace("callaza_Sekcia", callaza_a_sSekcia);
						callaza_a_SelectSablonaA = callaza_a_SelectSablonaA.Replace("_KH2\"", "_KH2" + callaza_a_sGrid + "\"");

						callaza_a_SelectA = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sekcia", callaza_a_sSekcia);
						callaza_a_SelectA = callaza_a_SelectA.Replace("callaza_Akcia", "21");
						callaza_a_SelectA = callaza_a_SelectA.Replace("_KH2\"", "_KH2" + callaza_a_sGrid + "\"");

						callaza_a_oGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_a_sGrid);

						// Grid name to pane. CALLAZA_m_PrepocetCelkom uses this to find all grids
						// of one pane. A section listed twice would throw here on the duplicate
						// key.
						callaza_i_htGrids.Add(callaza_a_sGrid, callaza_a_oGrid.FromPane);

						SAPbouiCOM.Grid callaza_a_oSboGrid = (Grid)callaza_a_oGrid.Specific;
						// The form data table takes the grid's name, which is the name the focus,
						// validate, recalculation and check code later look up.
						CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_a_sGrid);

						try
						{
							CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_a_SelectSablonaA);
							CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_sGrid).ExecuteQuery(callaza_a_SelectA);

							callaza_a_oSboGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_sGrid);

							// If the last column of row 0 reads as the text "null", that row is
							// removed, so it is neither shown nor summed.
							if(callaza_a_oSboGrid.DataTable.GetValue(callaza_a_oSboGrid.Columns.Count - 1, 0).ToString() == "null")
							{
								callaza_a_oSboGrid.DataTable.Rows.Remove(0);
							}

							int callaza_a_iPaneLevel;
							for(int j = 0; j < callaza_a_oSboGrid.Columns.Count; j++)
							{
								try
								{
									callaza_a_oColumn = callaza_a_oSboGrid.Columns.Item(j);
									callaza_a_sColUID = callaza_a_oColumn.UniqueID;

									// Column "UZ" gets a linked object type in every section
									// except A.5 and B.3, and it never gets a total.
									if(callaza_a_sColUID == "UZ")
									{
										if(callaza_a_sSekcia != "A.5" && callaza_a_sSekcia != "B.3")
											((EditTextColumn)callaza_a_oColumn).LinkedObjectType = "30";
									}
									else
									{
										try
										{
											// A column gets a total only if an item "CALLAZA_E" +
											// grid + column exists on the form. That map also
											// decides which cells trigger recalculation on edit.
											if(CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_a_sGrid + callaza_a_sColUID))
											{
												// A total item found for a second time throws on
												// Add; the empty catch below skips it.
												callaza_a_sItemUID = CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_a_sGrid + callaza_a_sColUID).UniqueID;
												callaza_i_htItemsCelkom.Add(callaza_a_sItemUID, callaza_a_sGrid);
											}
										}
										catch
										{
										}
									}

									//Align
									callaza_a_eFieldsType = callaza_a_oSboGrid.DataTable.Columns.Item(callaza_a_sColUID).Type;
									// Columns of any type other than undefined, alphanumeric, text
									// or date are right aligned.
									if(callaza_a_eFieldsType != BoFieldsType.ft_NotDefined && callaza_a_eFieldsType != BoFieldsType.ft_AlphaNumeric &&
										callaza_a_eFieldsType != BoFieldsType.ft_Text && callaza_a_eFieldsType != BoFieldsType.ft_Date)
									{
										callaza_a_oColumn.RightJustified = true;
									}

									//Datove stlpce
									if(callaza_a_eFieldsType == BoFieldsType.ft_Date)
									{
										callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_a_sGrid + callaza_a_sColUID);
									}

									//Popisy stlpcov
									foreach(DataRow callaza_a_drPopis in callaza_a_dtPopisy.Select("U_CALLAZA_ITM='CALLAZA_G" + callaza_a_sGrid + "' AND U_CALLAZA_COL='" + callaza_a_sColUID + "'"))
									{
										if(callaza_a_sColUID == "UZ" || callaza_a_sColUID == "P")
										{
											callaza_a_oColumn.TitleObject.Caption = callaza_a_drPopis["U_CALLAZA_OBS"].ToString();
										}
										else
										{
											callaza_a_oColumn.TitleObject.Caption = callaza_a_sColUID + " " + callaza_a_drPopis["U_CALLAZA_OBS"].ToString();
										}
									}
								}
								catch
								{
								}
							}

							//Celkom
							callaza_a_iPaneLevel = callaza_a_oGrid.FromPane;
							// Row -1 asks for a full sum of every total column of this grid,
							// followed by the recap formulas, so the fields are correct before any
							// edit.
							CALLAZA_m_PrepocetCelkom(callaza_a_iPaneLevel.ToString(), callaza_a_sGrid, "", -1, 0);
						}
						catch(Exception callaza_a_er)
						{
							// A section that fails to load stops the loop. The finally block below
							// then closes the form.
							callaza_l_bContinue = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_a_er.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
							break;
						}
					}
				}
			}
			catch(Exception callaza_a_er)
			{
				// Other errors are rethrown with the method name. The finally block still runs but
				// closes the form only when a section load failed.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_a_er.Message);
			}
			finally
			{
				if(!callaza_l_bContinue)
				{
					CALLAZA_p_SboForm.Close();
				}
			}
		}

		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				// The export runs on a new thread, so the button handler returns at once. This
				// thread is the one the close handler checks through callaza_i_bThreadSaveToXML.
				Thread callaza_l_thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
				//Potrebujeme Single Thread Apartment
				callaza_l_thread.SetApartmentState(ApartmentState.STA);
				callaza_l_thread.Start();
			}
			catch(Exception callaza_a_er)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_a_er.Message);
			}
		}

		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				// The add-on's US culture is set for this thread; the export thread therefore does
				// not use the culture of the UI thread.
				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();

				callaza_i_bThreadSaveToXML = true;
				DataSet callaza_a_dsSchema = new DataSet();

				CALLAZA_Vykazy callaza_a_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_a_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

				System.Data.DataTable callaza_a_dtKonstanty = null;

				string callaza_a_sSablona = "";
				string callaza_a_sZnacka = "";

				callaza_a_sZnacka = "";
				// Constants from query 5 are handed to the generator together with the schema.
				callaza_a_dtKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);

				callaza_a_sSablona = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

				//**************************
				// Generovanie schéma dataset
				//**************************

				callaza_a_dsSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_a_sSablona + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

				callaza_a_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_a_sSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_a_dsSchema, callaza_a_dtKonstanty, false, callaza_a_sZnacka, true, 0);
			}
			catch(Exception callaza_a_er)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_a_er.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// The flag is cleared even after an error, so the form can be closed again.
				callaza_i_bThreadSaveToXML = false;
			}
		}


		/// <summary>
		/// Recalculates totals and recaps. With an empty grid name, it takes every grid whose
		/// stored pane equals the given pane; otherwise it takes the one grid named. With an empty
		/// column, it takes all total items of each grid; otherwise it takes the one item
		/// "CALLAZA_E" + grid + column. A row of -1 sums the whole column, and a row of 0 or more
		/// applies only the change in that row. Errors are shown and the method returns false.
		/// </summary>
		private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
		{
			bool callaza_l_bContinue = true;

			try
			{
				ArrayList callaza_a_alGrids = new ArrayList();
				ArrayList callaza_a_alItems = new ArrayList();

				if(string.IsNullOrEmpty(callaza_a_sGrid))
				{
					foreach(DictionaryEntry deHash in callaza_i_htGrids)
					{
						if(deHash.Value.ToString() == callaza_a_sPaneLevel)
						{
							callaza_a_alGrids.Add(deHash.Key);
						}
					}
				}
				else
				{
					callaza_a_alGrids.Add(callaza_a_sGrid);
				}

				string callaza_a_sKey = "";
				double callaza_a_dSum = 0;
				double callaza_a_dValue = 0;
				string callaza_a_sItem = "";

				foreach(object callaza_a_dPaneLevel in callaza_a_alGrids)
				{
					callaza_a_sKey = callaza_a_dPaneLevel.ToString();

					if(string.IsNullOrEmpty(callaza_a_sColUID))
					{
						foreach(DictionaryEntry deHash in callaza_i_htItemsCelkom)
						{
							if(deHash.Value.ToString() == callaza_a_sKey)
							{
								callaza_a_alItems.Add(deHash.Key);
							}
						}
					}
					else
					{
						// The item UID follows the load naming: "CALLAZA_E" + grid + column.
						callaza_a_alItems.Add("CALLAZA_E" + callaza_a_sKey + callaza_a_sColUID);
					}

					foreach(object callaza_a_dItem in callaza_a_alItems)
					{
						callaza_a_dSum = 0;
						callaza_a_dValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_dItem.ToString()].CALLAZA_p_ValueConverted);

						callaza_a_sItem = callaza_a_dItem.ToString();
						// The column UID is recovered by removing "CALLAZA_E" + grid from the item
						// UID: "CALLAZA_EA14" without "CALLAZA_EA1" leaves "4".
						callaza_a_sItem = callaza_a_sItem.Replace("CALLAZA_E" + callaza_a_dPaneLevel.ToString(), "");
						if(callaza_a_iRow > -1)
						{
							callaza_a_dSum = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_dPaneLevel.ToString()).GetValue(callaza_a_sItem, callaza_a_iRow).ToString());

							// Incremental update: with a total of 500 and a cell changed from 100
							// to 150, the new total is 500 - 100 + 150 = 550.
							callaza_a_dValue = callaza_a_dValue - callaza_a_dOldValue + callaza_a_dSum;
							CALLAZA_p_Items[callaza_a_dItem.ToString()].CALLAZA_p_ValueConverted = callaza_a_dValue.ToString();

							// With a row given, only the first listed item is updated and the full
							// sum below is skipped.
							break;
						}


						//Vypocet
						callaza_a_dValue = 0;
						// Full sum over every row of the grid's data table. A cell that
						// double.Parse cannot read throws, and the catch below reports it.
						for(int i = 0; i < CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_dPaneLevel.ToString()).Rows.Count; i++)
						{
							callaza_a_dSum = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_dPaneLevel.ToString()).GetValue(callaza_a_sItem, i).ToString());
							callaza_a_dValue += callaza_a_dSum;
						}

						CALLAZA_p_Items[callaza_a_dItem.ToString()].CALLAZA_p_ValueConverted = callaza_a_dValue.ToString();
					}

					//Vypocet rekapitulaciou
					string callaza_a_sValkaKey = "";
					string callaza_a_sValkaKeyPred = "";
					bool callaza_a_bPouzte = false;
					// Length counts all 38 strings, so Length / 2 is the 19 formula rows. Each run
					// of rows with the same target is summed and written when the target changes.
					for(int i = 0; i < callaza_i_aVzorceC.Length / 2; i++)
					{
						callaza_a_sValkaKey = callaza_i_aVzorceC[i, 0];
						if(callaza_a_sValkaKey != callaza_a_sValkaKeyPred)
						{
							// A group is written only if at least one of its sources was
							// recalculated in this call. Otherwise the target keeps its value.
							if(callaza_a_sValkaKeyPred != "" && callaza_a_bPouzte)
							{
								if(callaza_i_bZaokruhlovanie)
								{
									// With rounding on, the recap sum is rounded to 0 decimals
									// through the business helper before it is written.
									callaza_a_dSum = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_a_dSum), 0));
								}

								CALLAZA_p_Items[callaza_a_sValkaKeyPred].CALLAZA_p_ValueConverted = callaza_a_dSum.ToString();
							}

							callaza_a_sValkaKeyPred = callaza_a_sValkaKey;
							callaza_a_bPouzte = false;
							callaza_a_dValue = 0;
							callaza_a_dSum = 0;
						}

						callaza_a_sItem = callaza_i_aVzorceC[i, 1];
						// Editing EA45 marks the EH1Z group (EA45 + EA51) as used, so EH1Z is
						// rewritten, while EH2Z is not, because none of its sources changed.
						callaza_a_bPouzte = callaza_a_bPouzte || callaza_a_alItems.Contains(callaza_a_sItem);
						callaza_a_dValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_a_sItem].CALLAZA_p_ValueConverted);

						callaza_a_dSum += callaza_a_dValue;
					}

					// The last group (CALLAZA_EH3_13) has no following target change, so it is
					// closed here after the loop.
					if(callaza_a_bPouzte)
					{
						if(callaza_i_bZaokruhlovanie)
						{
							callaza_a_dSum = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_a_dSum), 0));
						}

						CALLAZA_p_Items[callaza_a_sValkaKey].CALLAZA_p_ValueConverted = callaza_a_dSum.ToString();
					}
				}
			}
			catch(Exception callaza_a_er)
			{
				callaza_l_bContinue = false;
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + callaza_a_er.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}

			return callaza_l_bContinue;
		}
		
		/// <summary>
		/// Checks the form before export. First it checks the header items CALLAZA_EIC and
		/// CALLAZA_EFU, then required columns per section in each row. Each failing row becomes one
		/// line that names the section, UZ and key columns, followed by the joined messages. With
		/// any failure, the lines are written to a text file that may be opened in Notepad. The
		/// result is false if a required total is missing, and otherwise it is the user's Yes to
		/// continuing. With no failures, it returns true.
		/// </summary>
		private bool CALLAZA_m_KontrolaHodnot()
		{
			bool callaza_l_bContinue = true;

			try
			{
				//Grid
				SAPbouiCOM.DataTable callaza_a_dtSis;

				//Pomocne premenne
				string callaza_a_sSekcia = "";
				string callaza_a_sGrid = "";
				string callaza_a_sRow;
				DateTime callaza_a_dDatumvystavenia;
				ArrayList callaza_a_alChybne = new ArrayList();
				//Chyba
				string callaza_a_sItem = "";
				string callaza_a_sOddelovac = "";
				string callaza_a_sMsg = "";
				string callaza_a_sRiadok = "";
				bool callaza_a_bChyba = false;
				
				int callaza_a_iPocetChyb = 0;
				bool callaza_a_bVyplnitSilenHodnovernym = false;

				string callaza_a_sFileNameChybne = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
				// CALLAZA_m_SetPath builds the final file name with the extension "txt".
				callaza_a_sFileNameChybne = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_a_sFileNameChybne, "txt");

				//Hlavička
				callaza_a_sItem = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
				if(callaza_a_sItem == "")
				{
					callaza_a_bChyba = true;
					callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
					callaza_a_sOddelovac = ", ";
				}

				callaza_a_sItem = CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_ValueConverted;
				if(callaza_a_sItem == "")
				{
					callaza_a_bChyba = true;
					callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
					callaza_a_sOddelovac = ", ";
				}

				// Both header messages are joined with ", " into a single entry that counts as one
				// error.
				if(callaza_a_bChyba)
				{
					callaza_a_iPocetChyb++;
					callaza_a_alChybne.Add(callaza_a_sMsg);
				}

				//Prve kontroly
				for(int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
				{
					callaza_a_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
					callaza_a_sGrid = callaza_a_sSekcia.Replace(".", "");
					CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_a_sGrid);
					callaza_a_dtSis = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_sGrid);

					callaza_a_sItem = "";
					for(int j = 0; j < callaza_a_dtSis.Rows.Count; j++)
					{
						callaza_a_bChyba = false;
						callaza_a_sRiadok = "";
						callaza_a_sMsg = "";
						callaza_a_sOddelovac = "";
						callaza_a_sRow = "";

						// A.1 and A.4 require column "2".
						if(callaza_a_sSekcia == "A.1" || callaza_a_sSekcia == "A.4")
						{
							callaza_a_sItem = callaza_a_dtSis.GetValue("2", j).ToString();

							if(callaza_a_sItem == "")
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
								callaza_a_sOddelovac = ", ";
							}
						}

						//Povinne stlpce
						if(callaza_a_sSekcia == "A.1" || callaza_a_sSekcia == "B.1")
						{
							// A.1 requires column "6" and B.1 column "11"; the column UID is
							// inserted into the message in place of "callaza_Column".
							callaza_a_sRow = callaza_a_sSekcia == "A.1" ? "6" : "11";

							callaza_a_sItem = callaza_a_dtSis.GetValue(callaza_a_sRow, j).ToString();

							if(callaza_a_sItem == "")
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12").Replace("callaza_Column", callaza_a_sRow);
								callaza_a_sOddelovac = ", ";
							}
						}

						//Povinne celkom
						if(callaza_a_sSekcia == "A.1" || callaza_a_sSekcia == "B.1" || callaza_a_sSekcia == "A.2" || callaza_a_sSekcia == "A.3" || callaza_a_sSekcia == "A.4")
						{
							// A.3 requires column "7" and the other sections listed column "4".
							// The cell is checked for null first, and a missing value here sets
							// the flag that forbids continuing.
							callaza_a_sRow = callaza_a_sSekcia == "A.3" ? "7" : "4";

							callaza_a_sItem = "";
							if(callaza_a_dtSis.GetValue(callaza_a_sRow, j) != null)
							{
								callaza_a_sItem = callaza_a_dtSis.GetValue(callaza_a_sRow, j).ToString();
							}

							if(callaza_a_sItem == "")
							{
								callaza_a_bVyplnitSilenHodnovernym = true;
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", callaza_a_sRow);
								callaza_a_sOddelovac = ", ";
							}
						}

						//Povinne ostatne
						if(callaza_a_sSekcia == "A.1" || callaza_a_sSekcia == "A.2" || callaza_a_sSekcia == "A.3" || callaza_a_sSekcia == "A.4" || 
								callaza_a_sSekcia == "B.1" || callaza_a_sSekcia == "B.2")
						{
							// A.3 requires column "6" and the other listed sections column "3".
							// The value must be non-empty and must not contain a space.
							callaza_a_sRow = callaza_a_sSekcia == "A.3" ? "6" : "3";

							callaza_a_sItem = callaza_a_dtSis.GetValue(callaza_a_sRow, j).ToString();

							if(callaza_a_sItem == "")
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08").Replace("callaza_Column", callaza_a_sRow);
								callaza_a_sOddelovac = ", ";
							}
							else if(callaza_a_sItem.IndexOf(" ") > -1)
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09").Replace("callaza_Column", callaza_a_sRow);
								callaza_a_sOddelovac = ", ";
							}
						}

						// A.4 also requires column "11", and A.4 and B.2 require column "12".
						if(callaza_a_sSekcia == "A.4")
						{
							callaza_a_sRow = "11";
							callaza_a_sItem = callaza_a_dtSis.GetValue(callaza_a_sRow, j).ToString();

							if(callaza_a_sItem == "")
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20");
								callaza_a_sOddelovac = ", ";
							}
						}

						if(callaza_a_sSekcia == "A.4" || callaza_a_sSekcia == "B.2")
						{
							callaza_a_sRow = "12";
							callaza_a_sItem = callaza_a_dtSis.GetValue(callaza_a_sRow, j).ToString();

							if(callaza_a_sItem == "")
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21");
								callaza_a_sOddelovac = ", ";
							}
						}

						// B.1 and B.2 require column "2".
						if(callaza_a_sSekcia == "B.1" || callaza_a_sSekcia == "B.2")
						{
							callaza_a_sItem = callaza_a_dtSis.GetValue("2", j).ToString();

							if(callaza_a_sItem == "")
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
								callaza_a_sOddelovac = ", ";
							}
						}

						if(callaza_a_sSekcia == "B.2")
						{
							callaza_a_sItem = callaza_a_dtSis.GetValue("2", j).ToString();

							if(callaza_a_sItem == "")
							{
								callaza_a_bChyba = true;
								callaza_a_sMsg = callaza_a_sMsg + callaza_a_sOddelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
								callaza_a_sOddelovac = ", ";
							}
						}

						if(callaza_a_bChyba)
						{
							// The row text starts with the section and the UZ value. It then adds
							// columns "2", "3" and "4" for most sections, or "2" and "6" for A.3.
							callaza_a_sItem = callaza_a_dtSis.GetValue("UZ", j).ToString();
							callaza_a_sRiadok = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_a_sSekcia + ", UZ=" + callaza_a_sItem;

							switch(callaza_a_sSekcia)
							{
								case "A.1":
								case "A.2":
								case "A.4":
								case "B.1":
								case "B.2":
									callaza_a_sItem = callaza_a_dtSis.GetValue("2", j).ToString();
									callaza_a_sRiadok = callaza_a_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_a_sItem;

									callaza_a_sItem = callaza_a_dtSis.GetValue("3", j).ToString();
									callaza_a_sRiadok = callaza_a_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "3") + callaza_a_sItem;

									callaza_a_sItem = "";
									if(callaza_a_dtSis.GetValue("4", j) != null)
									{
										callaza_a_sItem = callaza_a_dtSis.GetValue("4", j).ToString();
										// Column "4" is shown as dd.MM.yyyy unless it is empty or
										// "0". Convert.ToDateTime parses it with the current
										// culture.
										if(callaza_a_sItem != "" && callaza_a_sItem != "0")
										{
											callaza_a_dDatumvystavenia = Convert.ToDateTime(callaza_a_sItem);
											callaza_a_sItem = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_a_dDatumvystavenia, "dd.MM.yyyy");
										}
									}

									callaza_a_sRiadok = callaza_a_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_a_sItem;
									break;
								case "A.3":
									callaza_a_sItem = callaza_a_dtSis.GetValue("2", j).ToString();
									callaza_a_sRiadok = callaza_a_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_a_sItem;

									callaza_a_sItem = callaza_a_dtSis.GetValue("6", j).ToString();
									callaza_a_sRiadok = callaza_a_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "6") + callaza_a_sItem;
									break;
							}

							callaza_a_iPocetChyb++;
							callaza_a_alChybne.Add(callaza_a_sRiadok + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_a_sMsg);
						}
					}
				}

				//Ak nastala chyba
				if(callaza_a_iPocetChyb > 0)
				{
					// Any error makes the result false unless the user later chooses to continue.
					callaza_l_bContinue = false;

					//Vystup chybneho zaznamu
					if(!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
						callaza_i_sErrMsg += "\r\n";
						callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");

						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
					}
					else
					{
						CALLAZA_m_ZapisDoSuboruChybne(callaza_a_sFileNameChybne, callaza_a_alChybne);

						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_a_sFileNameChybne);

						// 1 is the first button, Yes. Only then is the error file opened in
						// Notepad; a failure to start Notepad is ignored.
						if(CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
						{
							try
							{
								Process.Start("notepad.exe", "\"" + callaza_a_sFileNameChybne + "\"");
							}
							catch
							{
							}
						}
					}

					// Missing required totals only produce a notice, and the result stays false;
					// otherwise the user may choose Yes to export anyway.
					if(callaza_a_bVyplnitSilenHodnovernym)
					{
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
					else
					{
						if(CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
						{
							callaza_l_bContinue = true;
						}
					}
				}
			}
			catch(Exception callaza_a_er)
			{
				callaza_l_bContinue = false;
				// Errors are rethrown with the method name, so the export button handler does not
				// start the export.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_a_er.Message);
			}

			return callaza_l_bContinue;
		}
		
		/// <summary>
		/// Writes one line per entry to the given path. StreamWriter with only a path replaces any
		/// existing file, and the writer is closed in finally even if a write fails.
		/// </summary>
		private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
		{
			StreamWriter callaza_a_sr = null;

			try
			{
				// Create an instance of StreamWriter to write text to a file.
				callaza_a_sr = new StreamWriter(callaza_a_sOutputFile);

				string callaza_a_sText;
				// Write a string to the file.
				for(int i = 0; i < callaza_a_alChybne.Count; i++)
				{
					callaza_a_sText = callaza_a_alChybne[i].ToString();
					callaza_a_sr.WriteLine(callaza_a_sText);
				}
			}
			catch(Exception callaza_a_er)
			{
				throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_a_er.Message);
			}
			finally
			{
				if(callaza_a_sr != null)
				{
					callaza_a_sr.Close();
				}
			}
		}

		/// <summary>
		/// Prints the document list. The template code comes from CALLAZA_ESAB, the template, name
		/// and address come from the form, the state is "CZ", and the currency is always "CZK". It
		/// also passes the parent's period and conversion setting. The status text is cleared in
		/// finally.
		/// </summary>
		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
			
				CALLAZA_TlacDPHZoznamDokladov callaza_a_clsTlacZD = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
				callaza_a_clsTlacZD.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_a_clsTlacZD.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
				callaza_a_clsTlacZD.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_a_clsTlacZD.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				callaza_a_clsTlacZD.CALLAZA_p_StatSablony = "CZ";
				callaza_a_clsTlacZD.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_a_clsTlacZD.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

				//Tlač
				string callaza_a_sMenaKH = "CZK";

				callaza_a_clsTlacZD.CALLAZA_m_TlacDPHZoznamDokladovKH(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, callaza_a_sMenaKH);
			}
			catch(Exception callaza_a_er)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_a_er.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_LoadFromXML()
		{

			//********************
			// Otvorenie XML suboru
			//********************
			try
			{
				// The form is frozen before the thread starts. The import thread unfreezes it in
				// its own finally block.
				CALLAZA_p_SboForm.Freeze(true);

				Thread callaza_l_thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadLoadFromXML));
				callaza_l_thread.SetApartmentState(ApartmentState.STA);
				callaza_l_thread.Start();
			}
			catch(Exception callaza_a_er)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + callaza_a_er.Message);
			}
		}

		private void CALLAZA_m_ThreadLoadFromXML()
		{
			string callaza_a_sPath = string.Empty;
			string callaza_a_sSubor = string.Empty;

			try
			{
				callaza_i_bThreadLoadFromXML = true;
				// The dialog opens in the output directory from the business helper, or in the
				// reports directory when that is empty. A missing directory only gives a message
				// and leaves no file chosen, so nothing is imported.
				callaza_a_sPath = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

				if(callaza_a_sPath.Equals(string.Empty))
				{
					callaza_a_sSubor = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					if(CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_a_sPath))
					{
						callaza_a_sSubor = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_a_sPath + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
					}
					else
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");

						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_a_sPath), 1, "", "", "");
					}
				}

				if(!callaza_a_sSubor.Equals(string.Empty))
				{
					CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
					
					CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					callaza_l_clsVykazy.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_a_sSubor, "kv_dph_2014");

					// A grid name is passed, so the pane value (i + 2) does not select grids. Each
					// section's grid gets a full sum with row -1, followed by the recap.
					for(int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
					{
						CALLAZA_m_PrepocetCelkom((i + 2).ToString(), callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
					}

					// Imported identifiers in section A.2 are set back to black.
					CALLAZA_m_OdznacenieICDPH();
				}
			}
			catch(Exception callaza_a_er)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + callaza_a_er.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// The flag, the freeze and the status text are reset even after an error.
				callaza_i_bThreadLoadFromXML = false;
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Asks before checking. On Yes, it resets the status text and progress bar with
		/// CALLAZA_m_InitItems and starts the check thread; on No, nothing happens.
		/// </summary>
		private void CALLAZA_m_OverenieICDPH()
		{
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

				if(CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
				{
					//--------------------------
					// Inicializácia Item-ov s dynamickým vytváraním
					//--------------------------
					CALLAZA_m_InitItems();

					Thread callaza_l_thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadOverenieICDPH));
					callaza_l_thread.SetApartmentState(ApartmentState.STA);
					callaza_l_thread.Start();
				}
			}
			catch(Exception callaza_a_er)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_a_er.Message);
			}
		}

		/// <summary>
		/// Collects the distinct non-empty values of column "2" in section A.2 that the add-on's
		/// valid list does not already hold. It then checks each one with the VAT service, colours
		/// the cells and reports. Valid values are added to the add-on's list, so later checks skip
		/// them. Every loop tests callaza_i_bThreadOverenieICDPH, so clearing it from the close
		/// handler stops the thread.
		/// </summary>
		private void CALLAZA_m_ThreadOverenieICDPH()
		{
			//Formular sa uz overuje
			callaza_i_bThreadOverenieICDPH = true;

			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				// The check, import and export buttons are disabled during the check and
				// re-enabled only in the finally block.
				CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

				long callaza_a_lCount = 0;
				long callaza_a_lProgress = 0;

				//DIC - zoznam
				ArrayList callaza_a_alDIC = new ArrayList();

				SAPbouiCOM.DataTable callaza_a_dtSis;

				//Pomocne premenne
				string callaza_a_sSekcia = "";
				string callaza_a_sGrid = "";
				Item callaza_a_oGrid;

				//Pomocne premenne
				string callaza_a_sDIC;

				//Chyba
				ArrayList callaza_a_alChybne = new ArrayList();
				string callaza_a_sFileNameChybne = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_DIC_";
				callaza_a_sFileNameChybne = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_a_sFileNameChybne, "txt");

				#region Vytvorenie DIC- zoznamu
				for(int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
				{
					if(!callaza_i_bThreadOverenieICDPH) break;

					callaza_a_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();

					if(callaza_a_sSekcia == "A.2")
					{
						callaza_a_sGrid = callaza_a_sSekcia.Replace(".", "");

						if(callaza_i_bThreadOverenieICDPH)
						{
							callaza_a_dtSis = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_sGrid);

							callaza_a_sDIC = "";
							for(int j = 0; j < callaza_a_dtSis.Rows.Count; j++)
							{
								callaza_a_sDIC = callaza_a_dtSis.GetValue("2", j).ToString();

								if(callaza_a_sDIC != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_a_sDIC) && !callaza_a_alDIC.Contains(callaza_a_sDIC))
								{
									callaza_a_alDIC.Add(callaza_a_sDIC);
								}
							}
						}
					}
				}
				#endregion

				//Overenie DIC
				CALLAZA_VatService callaza_a_clsVatService = new CALLAZA_VatService();
				string callaza_a_sKstat = "";
				string callaza_a_sDIC1 = "";
				callaza_a_lCount = callaza_a_alDIC.Count;
				#region OverenieDIC
				CALLAZA_m_ProgressMessage("Overovanie DIČ ...");
				// The progress handler is attached before the loop and detached in finally.
				// Removing a new delegate for the same method and target removes the earlier one.
				callaza_Inserting += new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);

				foreach(object callaza_a_dDIC in callaza_a_alDIC)
				{
					if(!callaza_i_bThreadOverenieICDPH) break;

					// A value longer than two characters is split into a two-letter prefix and the
					// rest: "CZ12345678" gives "CZ" and "12345678". Shorter values and failed
					// checks go to the error list.
					if(callaza_a_dDIC.ToString().Length > 2)
					{
						callaza_a_sKstat = callaza_a_dDIC.ToString().Substring(0, 2);
						callaza_a_sDIC1 = callaza_a_dDIC.ToString().Substring(2, callaza_a_dDIC.ToString().Length - 2);

						if(callaza_a_clsVatService.m_CheckVatService(callaza_a_sKstat, callaza_a_sDIC1, out callaza_i_sErrMsg))
							CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_a_dDIC);
						else
							callaza_a_alChybne.Add(callaza_a_dDIC);
					}
					else
					{
						callaza_a_alChybne.Add(callaza_a_dDIC);
					}

					callaza_a_lProgress++;
					CALLAZA_InsertingEventArgs callaza_EventArgs = new CALLAZA_InsertingEventArgs(callaza_a_lCount, callaza_a_lProgress);
					// Raises callaza_Inserting with the total count and the number checked so far,
					// which moves the progress bar.
					CALLAZA_m_OnInserting(callaza_EventArgs);
				}
				#endregion

				//Podfarbovanie riadkov
				bool callaza_a_bChyba = false;
				bool callaza_a_bDodatocne = false;
				int callaza_a_iColor = 0;

				#region Podfarbovanie
				// Colouring runs with the form frozen. The finally block unfreezes it only if the
				// check was not cancelled.
				CALLAZA_p_SboForm.Freeze(true);

				for(int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
				{
					if(!callaza_i_bThreadOverenieICDPH) break;

					callaza_a_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();

					if(callaza_a_sSekcia == "A.2")
					{
						callaza_a_sGrid = callaza_a_sSekcia.Replace(".", "");
						callaza_a_oGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_a_sGrid);
						Grid callaza_a_oSboGrid = (Grid)callaza_a_oGrid.Specific;

						callaza_a_dtSis = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_sGrid);

						callaza_a_sDIC = "";

						for(int j = 0; j < callaza_a_dtSis.Rows.Count; j++)
						{
							callaza_a_sDIC = callaza_a_dtSis.GetValue("2", j).ToString();

							if(callaza_a_sDIC != "")
							{
								if(!callaza_i_bThreadOverenieICDPH) break;

								if(CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_a_sDIC))
								{
									callaza_a_bDodatocne = true;

									// The colour is packed as R | G << 8 | B << 16. Black (0, 0,
									// 0) gives 0, and red (255, 0, 0) gives 255.
									callaza_a_iColor = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 0x10;
									callaza_a_oSboGrid.CommonSetting.SetCellFontColor(j + 1, 2, callaza_a_iColor);
								}
								else
								{
									callaza_a_bChyba = true;

									callaza_a_iColor = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 0x10;
									callaza_a_oSboGrid.CommonSetting.SetCellFontColor(j + 1, 2, callaza_a_iColor);
								}
							}
						}
					}
				}

				// Three outcomes. All values valid and at least one present gives the success
				// message. Any invalid value offers to write the error file. No value at all gives
				// message 06. A cancelled check shows none of them.
				if(!callaza_a_bChyba & callaza_a_bDodatocne & callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
				//ICDPH je mozno nespravne
				else if(callaza_a_bChyba && callaza_i_bThreadOverenieICDPH)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_a_sFileNameChybne);

					if(CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
					{
						// The file lists only the identifiers that failed or were too short, not
						// the grid rows.
						CALLAZA_m_ZapisDoSuboruChybne(callaza_a_sFileNameChybne, callaza_a_alChybne);

						try
						{
							Process.Start("notepad.exe", "\"" + callaza_a_sFileNameChybne + "\"");
						}
						catch
						{
						}
					}
				}
				else if(callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
				#endregion
			}
			catch(Exception callaza_a_er)
			{
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_a_er.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				//Ak nepreruseny hlavnym uzivatelom
				if(callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboForm.Freeze(false);

					callaza_i_bThreadOverenieICDPH = false;

					CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
					// The export button is restored to the rounding flag, the same rule
					// CALLAZA_m_LoadForm applies.
					CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
				}

				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
				callaza_Inserting -= new callaza_InsertingEventHandler(this.CALLAZA_m_OnOverenieICDPH);
			}
		}

		/// <summary>
		/// Sets the font colour to black for every row of section A.2 whose column "2" is not
		/// empty, using cell column index 1.
		/// </summary>
		private void CALLAZA_m_OdznacenieICDPH()
		{
			try
			{
				ArrayList callaza_a_alDIC = new ArrayList();

				SAPbouiCOM.DataTable callaza_a_dtSis;

				//Pomocne premenne
				string callaza_a_sSekcia = "";
				string callaza_a_sGrid = "";
				Item callaza_a_oGrid = null;
				Grid callaza_a_oSboGrid;

				for(int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
				{
					callaza_a_sSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();

					if(callaza_a_sSekcia == "A.2")
					{
						callaza_a_sGrid = callaza_a_sSekcia.Replace(".", "");
						callaza_a_oGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_a_sGrid);
						callaza_a_oSboGrid = (Grid)callaza_a_oGrid.Specific;

						callaza_a_dtSis = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_a_sGrid);

						int callaza_a_iColor;
						for(int j = 0; j < callaza_a_dtSis.Rows.Count; j++)
						{
							if(callaza_a_dtSis.GetValue("2", j).ToString() != "")
							{
								callaza_a_iColor = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 0x10;
								callaza_a_oSboGrid.CommonSetting.SetCellFontColor(j + 1, 1, callaza_a_iColor);
							}
						}
					}
				}
			}
			catch(Exception callaza_a_er)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + callaza_a_er.Message);
			}
		}

		/// <summary>
		/// Nastavenie hodnoty v závislosti od inej hodnoty
		/// </summary>
		/// <param name="callaza_a_sNastavit">Item ktorý sa nastaví</param>
		/// <param name="callaza_a_sHodnota">Hodnota uvádzaná do Item-u</param>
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
			catch(Exception callaza_a_er)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty :: " + callaza_a_er.Message);
			}
		}

		/// <summary>
		/// Inicializácia Item-ov s dynamickým vytváraním
		/// </summary>
		private void CALLAZA_m_InitItems()
		{
			// Binds the status text item to callaza_i_sboEPS and clears it, then resets the
			// progress bar and empties CALLAZA_EPB. It must run before CALLAZA_m_ProgressMessage
			// or the progress event is used.
			try
			{
				callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
				callaza_i_sboEPS.String = "";

				callaza_i_clsProgressBar.CALLAZA_m_Restore();

				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
			}
			catch(Exception callaza_a_er)
			{
				throw callaza_a_er;
			}
		}

		// Refreshuje ProgressBar element pocas vykonavania cyklickej akcie v thread.

		private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				// nastavíme hodnoty do progress baru
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch(Exception callaza_a_er)
			{
				throw callaza_a_er;
			}
			finally
			{
				sender = null;
				GC.Collect();
			}
		}

		//*****************
		// ProgressMessage
		//*****************

		private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
		{
			// vypiseme
			callaza_i_sboEPS.String = callaza_a_sMessage;
		}

		// Event spracovania inserting-u
		private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			// Raises the event synchronously on the calling thread. With no handler attached,
			// nothing happens.
			if(callaza_Inserting != null)
			{
				callaza_Inserting(this, callaza_EventArgs);
			}
		}
		#endregion //FORM_METHODS
	}
}
