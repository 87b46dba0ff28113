/*
 * Runs a child form that is opened from a CALLAZA_FDDPHCZ19 parent. The constructor copies the
 * parent's settings and builds SQL text from the add-on's stored queries, and the form-load event
 * then copies header items from the parent and fills one grid per section row of the template from
 * a database call. While the user edits, the focus and validate events keep the per-column total
 * items and the cross-section sums of callaza_i_aVzorceC up to date. Buttons validate the grid
 * rows and export to XML, print a document list, load a saved XML back into the grids, or check
 * the section A.2 identifiers through CALLAZA_VatService and colour the cells by result. Export,
 * load and check each run on their own STA thread, and the close handler reads the thread flags to
 * block closing or to stop the check. CALLAZA_m_LoadForm must run before any totals or validation,
 * because it fills the grid and total maps those methods look up.
 */
using System;
using System.IO;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Collections;

using SAPbobsCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.ProgressBar;
using CALLAZA.Base.VatService;

namespace CALLAZA.LEGVYKAZY
{
	// ==================================================================
	// CALLAZA_FDKHDPHCZ19
	// ==================================================================
	public class CALLAZA_FDKHDPHCZ19: CALLAZA.Base.Form.CALLAZA_Form
	{
		/// <summary>
		/// Raised by CALLAZA_m_OnInserting once per identifier checked by the verification thread.
		/// That thread subscribes CALLAZA_m_OnOverenieICDPH for its run and removes it again in its
		/// finally block, so the progress bar follows the check only while it runs.
		/// </summary>
		public event callaza_InsertingEventHandler callaza_Inserting;

		// ------------------------------------------------------------------
		// INTERNAL VARIABLES
		// ------------------------------------------------------------------
		private CALLAZA_AddOn       callaza_i_clsAddOn;
		/// <summary>
		/// Shared scratch text for message boxes, written by several methods and also used as the
		/// out argument of m_CheckVatService on the verification thread. Its value means something
		/// only right after the write that set it.
		/// </summary>
		private string          callaza_i_sErrMsg             = string.Empty;
		/// <summary>
		/// Templates directory of the add-on, set in CALLAZA_m_LoadForm and passed to the XML
		/// generator; it stays empty until the form has loaded.
		/// </summary>
		private string          callaza_i_TemplateDphDir      = "";
		/// <summary>
		/// Reports directory of the add-on, set in CALLAZA_m_LoadForm and passed to the XML
		/// generator as the output location.
		/// </summary>
		private string          callaza_i_OutputFdfDir        = "";
		/// <summary>
		/// Copied from the parent in CALLAZA_m_SettingParentForms, then put into both prepared
		/// procedure queries and passed to the document-list printout.
		/// </summary>
		private string          callaza_i_sCasovaZnacka       = "";
		/// <summary>
		/// Passed as CALLAZA_p_Encoding to CALLAZA_Vykazy when exporting; no code in this class
		/// changes it.
		/// </summary>
		private string          callaza_i_sTypVystupu         = "UTF8";

		/// <summary>
		/// Result of stored query 1 for the parent's template. The form works only when it has
		/// exactly one row, whose U_CALLAZA_SAB and U_CALLAZA_KSAB columns are read later.
		/// </summary>
		private DataTable       callaza_i_dtSablonaKH;
		/// <summary>
		/// One row per section of the template, each with a "Sekcia" value such as "A.1". Grid
		/// loading, validation, XML reload and the identifier check all loop over these rows in
		/// order.
		/// </summary>
		private DataTable       callaza_i_dtSekcie;

		/// <summary>
		/// Maps a grid UID without the dot, such as "A1" for section "A.1", to the pane that grid
		/// sits on. Filled once in CALLAZA_m_LoadForm, and Hashtable.Add throws if a section
		/// repeats.
		/// </summary>
		private Hashtable       callaza_i_htGrids             = new Hashtable();
		/// <summary>
		/// Maps a total edit item, "CALLAZA_E" + grid UID + column UID, to its grid UID. For
		/// example, column "5" of grid "A1" gives "CALLAZA_EA15". Only columns that have a matching
		/// edit item on the form appear here, and only these trigger total recalculation.
		/// </summary>
		private Hashtable       callaza_i_htItemsCelkom       = new Hashtable();
		/// <summary>
		/// Copied from the parent and substituted for callaza_FormNumber in both procedure queries;
		/// it is also passed to the document-list printout.
		/// </summary>
		private int             callaza_i_iFormNumber;
		/// <summary>
		/// Holds "CALLAZA_G" + grid UID + column UID for every date-typed grid column, so that
		/// VALIDATE can reject an empty date.
		/// </summary>
		private ArrayList       callaza_i_alGridDateColumns   = new ArrayList();

		/// <summary>
		/// True while CALLAZA_m_ThreadSaveToXML runs. The thread sets it itself and clears it in
		/// finally, and while it is set FORM_CLOSE_BeforeActionTRUE refuses to close the form.
		/// </summary>
		private bool            callaza_i_bThreadSaveToXML    = false;
		/// <summary>
		/// True while CALLAZA_m_ThreadLoadFromXML runs; it blocks closing in the same way as the
		/// save flag.
		/// </summary>
		private bool            callaza_i_bThreadLoadFromXML  = false;
		/// <summary>
		/// Set at the start of the verification thread and also used to cancel it. Closing the form
		/// clears it, the thread checks it between steps and stops, and its finally block unfreezes
		/// the form and re-enables the buttons only if the flag is still set.
		/// </summary>
		private bool            callaza_i_bThreadOverenieICDPH= false;
		/// <summary>
		/// The value a tracked total cell had when it got focus. The validate after-action
		/// subtracts it from the total and adds the new value, then resets it to 0.
		/// </summary>
		private double          callaza_i_dOldValue           = 0;
		/// <summary>
		/// Set by the validate before-action when the edited cell lies in a column that has a total
		/// item; the after-action recalculates only when it is true.
		/// </summary>
		private bool            callaza_i_bGridColCelkom      = false;

		/// <summary>
		/// Each row is (target total item, source total item), and the target is the sum of its
		/// sources. Rows with the same target must stay next to each other.
		/// CALLAZA_m_PrepocetCelkom closes a sum when the target changes, so a split group would
		/// overwrite its target with a partial sum. For example, EH2Z = EA47 + EA49 + EA53 + EA55.
		/// </summary>
		private string[,]       callaza_i_aVzorceC            = { {"CALLAZA_EH1Z" , "CALLAZA_EA45"},
															  {"CALLAZA_EH1Z" , "CALLAZA_EA51"},
															{"CALLAZA_EH2Z" , "CALLAZA_EA47"},
															{"CALLAZA_EH2Z" , "CALLAZA_EA49"},
															{"CALLAZA_EH2Z" , "CALLAZA_EA53"},
															{"CALLAZA_EH2Z" , "CALLAZA_EA55"},
															{"CALLAZA_EH40Z" , "CALLAZA_EB25"},
															{"CALLAZA_EH40Z" , "CALLAZA_EB31"},
															{"CALLAZA_EH41Z" , "CALLAZA_EB27"},
															{"CALLAZA_EH41Z" , "CALLAZA_EB29"},
															{"CALLAZA_EH41Z" , "CALLAZA_EB33"},
															{"CALLAZA_EH41Z" , "CALLAZA_EB35"},
															{"CALLAZA_EH25Z" , "CALLAZA_EA15"},
															{"CALLAZA_EH10Z" , "CALLAZA_EB15"},
															{"CALLAZA_EH11Z" , "CALLAZA_EB17"},
															{"CALLAZA_EH11Z" , "CALLAZA_EB19"},
															{"CALLAZA_EH3_13", "CALLAZA_EA25"},
															{"CALLAZA_EH3_13", "CALLAZA_EA27"},
															{"CALLAZA_EH3_13", "CALLAZA_EA29"}};

		/// <summary>
		/// Copied from the parent. When true, the cross-section sums are rounded to whole numbers
		/// and the XML export button stays enabled; the first procedure query also gets "Y" for
		/// callaza_ZaokSucty from it.
		/// </summary>
		private bool            callaza_i_bZaokruhlovanie	  = false;

		// Progress bar
		private CALLAZA_ProgressBar callaza_i_clsProgressBar;
		/// <summary>
		/// Status edit "CALLAZA_EPS", cached by CALLAZA_m_InitItems and written by
		/// CALLAZA_m_ProgressMessage.
		/// </summary>
		private SAPbouiCOM.EditText callaza_i_sboEPS;

		/// <summary>
		/// Period start copied from the parent and passed to the document-list printout together
		/// with the end date.
		/// </summary>
		private string callaza_i_sDatumOd         = "";
		private string callaza_i_sDatumDo         = "";
		/// <summary>
		/// Parent's currency-conversion setting, passed to the document-list printout.
		/// </summary>
		private string callaza_i_sPrepocetCM      = "";
		/// <summary>
		/// Parent's template name, passed to the printout as CALLAZA_p_Sablona.
		/// </summary>
		private string callaza_i_sTemplateDPH     = "";
		/// <summary>
		/// Stored query 1 with the template name in place of callaza_parameter; its result is
		/// callaza_i_dtSablonaKH.
		/// </summary>
		private string callaza_i_sSelectSablonaKH = "";
		/// <summary>
		/// Stored query 2 with the template row's U_CALLAZA_SAB; its result is callaza_i_dtSekcie.
		/// </summary>
		private string callaza_i_sSelectSekcie    = "";
		private string callaza_i_sSelectExecDPHKH = "";
		/// <summary>
		/// Stored query 4, used in CALLAZA_m_LoadForm to fill form items from one record.
		/// </summary>
		private string callaza_i_sSelectLVNastavenia = "";
		/// <summary>
		/// Stored query 5, read on the export thread and passed as the constants table to the XML
		/// generator.
		/// </summary>
		private string callaza_i_sSelectKonstanty    = "";
		/// <summary>
		/// Stored query 6 for the current message language; its rows give the grid column captions,
		/// matched on U_CALLAZA_ITM and U_CALLAZA_COL.
		/// </summary>
		private string callaza_i_sSelectPopisy       = "";

		/// <summary>
		/// A second copy of stored query 3. It differs from callaza_i_sSelectExecDPHKH in where its
		/// rounding value comes from and, after CALLAZA_m_LoadForm, in the procedure name, which
		/// ends in "2".
		/// </summary>
		private string callaza_i_sSelectExecDPHKH_H = "";

		/// <summary>
		/// Parent form, set only when the parent object has exactly this type; otherwise it stays
		/// null.
		/// </summary>
		private CALLAZA_FDDPHCZ19 callaza_i_clsFDDPHCZ19;
		// ------------------------------------------------------------------
		// CONSTRUCTORS
		// ------------------------------------------------------------------
		public CALLAZA_FDKHDPHCZ19(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject): base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// CALLAZA_m_SettingParentForms must run before the queries below, because they read
			// the template, rounding and currency-conversion settings from the parent form. With
			// no parent of that type, the parent field stays null and the first Replace that uses
			// it throws.
			callaza_i_clsAddOn                      = callaza_a_clsAddOn;
			CALLAZA_m_SettingParentForms();

			// Every value placed in SQL text has its single quotes doubled so that it stays inside
			// a string literal, for example A'B becomes A''B.
			callaza_i_sSelectSablonaKH              = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectSablonaKH              = callaza_i_sSelectSablonaKH.Replace("callaza_parameter", callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH.Replace("'", "''"));

			// The exact row count is checked next, because later code reads Rows[0] of this table.
			callaza_i_dtSablonaKH                   = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKH);
			// Sections are loaded only when the template query returns exactly one row. Otherwise
			// callaza_i_dtSekcie stays null, and every loop over sections, as well as the Rows[0]
			// reads in CALLAZA_m_LoadForm, depends on this row.
			if (callaza_i_dtSablonaKH.Rows.Count == 1)
			{
				callaza_i_sSelectSekcie             = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
				// The section query is keyed by the template's U_CALLAZA_SAB value, not by the
				// parent's template name.
				callaza_i_sSelectSekcie             = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString().Replace("'", "''"));

				callaza_i_dtSekcie                  = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
			}

			// Query 3 is a template with placeholders. callazaProcName is filled in
			// CALLAZA_m_LoadForm according to the template currency. callaza_Akcia and
			// callaza_Sekcia are filled on each call, so this string must keep those placeholders.
			callaza_i_sSelectExecDPHKH              = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			// The placeholder becomes the add-on namespace prefix followed by the add-on code, so
			// the call goes to that add-on's own objects.
			callaza_i_sSelectExecDPHKH              = callaza_i_sSelectExecDPHKH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectExecDPHKH              = callaza_i_sSelectExecDPHKH.Replace("callaza_Sablona",     callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH.Replace("'", "''"));
			// callaza_i_sCasovaZnacka and callaza_i_iFormNumber were set by
			// CALLAZA_m_SettingParentForms above; without a parent they would still be empty and
			// 0.
			callaza_i_sSelectExecDPHKH              = callaza_i_sSelectExecDPHKH.Replace("callaza_Znacka",      callaza_i_sCasovaZnacka.Replace("'", "''"));
			callaza_i_sSelectExecDPHKH              = callaza_i_sSelectExecDPHKH.Replace("callaza_FormNumber",  callaza_i_iFormNumber.ToString());
			// This copy uses this form's rounding flag, which was copied from the parent in
			// CALLAZA_m_SettingParentForms.
			callaza_i_sSelectExecDPHKH              = callaza_i_sSelectExecDPHKH.Replace("callaza_ZaokSucty",   callaza_i_bZaokruhlovanie ? "Y" : "N");
			// The parent's conversion setting is read straight from the parent here, while the
			// field copy is what goes to the printout.
			callaza_i_sSelectExecDPHKH              = callaza_i_sSelectExecDPHKH.Replace("callaza_PrepocetFC",  callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM.Replace("'", "''"));

			// Built from the same stored query 3 with the same substitutions except
			// callaza_ZaokSucty; callazaProcName is filled in CALLAZA_m_LoadForm.
			callaza_i_sSelectExecDPHKH_H            = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectExecDPHKH_H            = callaza_i_sSelectExecDPHKH_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectExecDPHKH_H            = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Sablona",     callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH.Replace("'", "''"));
			callaza_i_sSelectExecDPHKH_H            = callaza_i_sSelectExecDPHKH_H.Replace("callaza_Znacka",      callaza_i_sCasovaZnacka.Replace("'", "''"));
			callaza_i_sSelectExecDPHKH_H            = callaza_i_sSelectExecDPHKH_H.Replace("callaza_FormNumber",  callaza_i_iFormNumber.ToString());
			// This copy reads the rounding flag from the parent's property at this moment instead
			// of the field copied earlier.
			callaza_i_sSelectExecDPHKH_H            = callaza_i_sSelectExecDPHKH_H.Replace("callaza_ZaokSucty",   callaza_i_clsFDDPHCZ19.CALLAZA_p_Zaokruhlovanie ? "Y" : "N");
			callaza_i_sSelectExecDPHKH_H            = callaza_i_sSelectExecDPHKH_H.Replace("callaza_PrepocetFC",  callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM.Replace("'", "''"));

			// Queries 4 and 5 are used as stored, with no substitution.
			callaza_i_sSelectLVNastavenia           = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectKonstanty              = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectPopisy                 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
			// Descriptions are filtered by the current message language, so captions follow the
			// user's language.
			callaza_i_sSelectPopisy                 = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng.Replace("'", "''"));
		}

		/// <summary>
		/// Copies the parent's form number, time stamp, dates, conversion setting, template name
		/// and rounding flag once. Later changes on the parent are seen only where code reads
		/// callaza_i_clsFDDPHCZ19 directly.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			if (CALLAZA_p_ParentObject != null)
			{
				string callaza_l_sTypObjektu = CALLAZA_p_ParentObject.GetType().FullName;
				// The test compares the full type name text, so only an object of exactly this
				// type matches; an object of a derived type leaves the parent field null.
				if (callaza_l_sTypObjektu == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPHCZ19")
				{
					callaza_i_clsFDDPHCZ19 = (CALLAZA_FDDPHCZ19)CALLAZA_p_ParentObject;
					callaza_i_iFormNumber = callaza_i_clsFDDPHCZ19.CALLAZA_p_FormNumber;
					callaza_i_sCasovaZnacka = callaza_i_clsFDDPHCZ19.CALLAZA_p_CasovaZnacka;
					callaza_i_sDatumOd = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = callaza_i_clsFDDPHCZ19.CALLAZA_p_DatumDo;
					callaza_i_sPrepocetCM = callaza_i_clsFDDPHCZ19.CALLAZA_p_PrepocetCM;
					callaza_i_sTemplateDPH = callaza_i_clsFDDPHCZ19.CALLAZA_p_TemplateDPH;
					callaza_i_bZaokruhlovanie = callaza_i_clsFDDPHCZ19.CALLAZA_p_Zaokruhlovanie;
				}
			}
		}

		// ------------------------------------------------------------------
		// PROPERTIES
		// ------------------------------------------------------------------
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
				// Data access goes through the add-on object passed to the constructor.
				return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
			}
		}

		public string CALLAZA_p_NazovFirmy
		{
			get
			{
				// Company name taken from item CALLAZA_ECN, which CALLAZA_m_LoadForm copies from
				// the parent; it goes to the printout.
				return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
			}
		}

		public string CALLAZA_p_Adresa
		{
			get
			{
				// Joins four items as EUL + " " + ECUL + ", " + EPSC + " " + EMES. For example
				// "X", "1", "100" and "Y" give "X 1, 100 Y"; empty items still leave their
				// separators.
				return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
			}
		}
		// ------------------------------------------------------------------
		// EVENTS
		// ------------------------------------------------------------------
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// If CALLAZA_m_LoadForm throws, the base load event below is not reached.
			CALLAZA_m_LoadForm();

			// Zavolat FormLoadEvent rodica (inicializuje prvky formulara) 
			base.CALLAZA_m_FormLoadEvent();	
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// The prepared query runs with an empty section and action "3" as the form closes;
			// only its execution matters, the returned table is not read.
			string callaza_l_sSelect = callaza_i_sSelectExecDPHKH.Replace("callaza_Sekcia", "");
			DataTable callaza_l_dtVysledok = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect.Replace("callaza_Akcia", "3"));

			// The base handler receives BubbleEvent as an out argument and sets the final value.
			BubbleEvent = true;  
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Each folder button selects its pane. The A.1… order maps to panes 2…, which
				// CALLAZA_m_ThreadLoadFromXML relies on as section index + 2.
				switch (pVal.ItemUID)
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
				// Any item whose UID contains "CALLAZA_BH" opens help for that item.
				if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
				{
					// Help is looked up by form name and the pressed item's UID.
					CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
				}
			}
			catch (Exception exc)
			{
				// Errors are shown here, and the finally block still calls the base handler so
				// BubbleEvent is always assigned.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(exc.Message, 1, "", "", "");
			}
			finally
			{
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BXML":
					// CALLAZA_ODPRR must be derived before validation and export, because the XML
					// export reads that item.
					CALLAZA_m_NastavHodnoty("CALLAZA_ODPRR", "");

					// CALLAZA_m_KontrolaHodnot returns true when no row fails or when the user
					// chooses to go on despite the errors.
					if (CALLAZA_m_KontrolaHodnot())
					{
						// Starts the export thread and returns at once; the result is reported
						// from that thread.
						CALLAZA_m_SaveToXML();
					}
					break;

				case "CALLAZA_BZD":
					// The printout runs on the UI thread, so the form waits until it is finished.
					CALLAZA_m_PrintZoznamDokladov();
					break;

				case "CALLAZA_BNXML":
					// Freezes the form and starts the load thread, which unfreezes it when done.
					CALLAZA_m_LoadFromXML();
					break;

				case "CALLAZA_BOIC":
					// Asks for confirmation first; the check itself runs on a separate thread.
					CALLAZA_m_OverenieICDPH();
					break;
			}

			// These calls have no try block here, so an exception from them leaves this handler
			// before the base handler runs.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Zakazat zatvorenie formulara pokial trva spracovanie vo vlakne
			try
			{
				// Export and XML load block closing until their thread clears its flag.
				if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
				{
					BubbleEvent = false;
				}
				else
					if (callaza_i_bThreadOverenieICDPH)
					{
						// A running identifier check does not block closing; clearing the flag
						// makes the thread stop at its next check and skip its final restore of
						// the buttons.
						callaza_i_bThreadOverenieICDPH = false;
					}
			}
			catch { }

			// Zavolat FORM_CLOSE_BeforeActionTRUE rodica
			if (BubbleEvent)
			{
				base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Zakazat zobrazenie studia menu
			if (pVal.FormUID == "1300")
			{
				// Only a FormUID of "1300" is blocked; other menu clicks go on to the base
				// handler.
				BubbleEvent = false;
			}

			// Zavolat MENU_CLICK_BeforeActionTRUE rodica
			if (BubbleEvent)
			{
				base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			// The grid data table is named by the grid UID minus "CALLAZA_G", for example
			// "CALLAZA_GA1" to "A1". The total item swaps the prefix for "CALLAZA_E" and appends
			// the column.
			if (pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				callaza_i_dOldValue = 0;
				if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					// The cell is read before the edit so that VALIDATE can later apply only the
					// difference to the total. double.Parse throws if the cell text is not a
					// number.
					callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
				}
			}

			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Reset for every validate, so a stale true from an earlier cell cannot trigger a
			// recalculation.
			callaza_i_bGridColCelkom = false;
			if (pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				// A cell in a total column only takes this branch, so such a column is never also
				// checked as a date.
				if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					callaza_i_bGridColCelkom = true;
				}
				else
					if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
					{
						// An empty date in a date column is rejected: BubbleEvent false keeps the
						// edit from being accepted, and the message explains why.
						if (CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
						{
							BubbleEvent = false;
							CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
						}
					}
			}

			if (BubbleEvent)
			{
				base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID.StartsWith("CALLAZA_G")
				&& callaza_i_bGridColCelkom
				&& pVal.ItemChanged
				&& pVal.ActionSuccess)
			{
				// Incremental update for one row. For example, a total of 100 whose cell changes
				// from 30 to 45 becomes 100 - 30 + 45 = 115, and the cross-section sums that use
				// it are recomputed.
				CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
				// Cleared so the next edit starts from a freshly captured value.
				callaza_i_dOldValue = 0;
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		// ------------------------------------------------------------------
		// METHODS
		// ------------------------------------------------------------------
		private void CALLAZA_m_LoadForm()
		{
			// Any failure that sets this to false closes the form in the finally block.
			bool callaza_l_bInit = true;
			try
			{
				// All six toolbar icons are switched off for this form.
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
				CALLAZA_p_SboForm.PaneLevel = 1;

				// The progress bar draws into item CALLAZA_EPB and is used by the identifier
				// check.
				callaza_i_clsProgressBar = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

				// Fills form items from the single record of stored query 4 before the parent's
				// values are copied over.
				CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

				// The section table is only filled when the template query returned exactly one
				// row; otherwise the form is closed without reading the template.
				if (callaza_i_dtSekcie == null)
				{
					callaza_l_bInit = false;
					// The message shows the template row count, for example 0 when no template
					// matched or 2 when it was ambiguous.
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: U_CALLAZA_SAB rows = " + callaza_i_dtSablonaKH.Rows.Count.ToString(), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					return;
				}
				// Both template values come from the single row the constructor checked.
				CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_SAB"].ToString();
				CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKH.Rows[0]["U_CALLAZA_KSAB"].ToString();
				// Each header item takes the parent item's current value. This needs the parent
				// form; with none, the access throws, the outer catch rethrows, and the form is
				// not closed by this method.
				CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EFUP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EPFU"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EPFUP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EODO"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECULP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_CZT"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_CZK"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZN"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZM"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZIC"].CALLAZA_p_Value;
				// This item is copied through its converted value, unlike the items around it that
				// copy the raw value.
				CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZDN"].CALLAZA_p_ValueConverted;
				CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZEC"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOSM"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOSP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EOSV"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value         = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EDP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZSM"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZSP"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_EZST"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER1Z"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value        = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER2Z"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value       = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER10Z"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value       = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER11Z"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value       = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER25Z"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value       = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER40Z"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value       = callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER41Z"].CALLAZA_p_Value;
				// ER3_13 is the sum of parent rows 3, 4, 5, 6, 9, 12 and 13. It is the target of
				// the last group in callaza_i_aVzorceC and is compared against section A.2 totals.
				// For example, 100 + 0 + 50 + 0 + 0 + 25 + 0 gives 175.
				double callaza_l_dSucet = CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER3Z"].CALLAZA_p_ValueConverted);
				callaza_l_dSucet += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER4Z"].CALLAZA_p_ValueConverted);
				callaza_l_dSucet += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER5Z"].CALLAZA_p_ValueConverted);
				callaza_l_dSucet += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER6Z"].CALLAZA_p_ValueConverted);
				callaza_l_dSucet += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER9Z"].CALLAZA_p_ValueConverted);
				callaza_l_dSucet += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER12Z"].CALLAZA_p_ValueConverted);
				callaza_l_dSucet += CALLAZA_m_ParseDouble(callaza_i_clsFDDPHCZ19.CALLAZA_p_Items["CALLAZA_ER13Z"].CALLAZA_p_ValueConverted);
				// The sum is written through ValueConverted, the same way the totals in
				// CALLAZA_m_PrepocetCelkom are written.
				CALLAZA_p_Items["CALLAZA_ER3_13"].CALLAZA_p_ValueConverted = callaza_l_dSucet.ToString();

				// The template currency chooses the procedures. The local currency gives DPH_KH
				// and DPH_KH2, any other currency gives DPHCM_KH and DPHCM_KH2. The placeholder is
				// gone after the first replace, so it cannot be changed later.
				if (callaza_i_clsFDDPHCZ19.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPH_KH");
					callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPH_KH2");
				}
				else
				{
					callaza_i_sSelectExecDPHKH = callaza_i_sSelectExecDPHKH.Replace("callazaProcName", "DPHCM_KH");
					callaza_i_sSelectExecDPHKH_H = callaza_i_sSelectExecDPHKH_H.Replace("callazaProcName", "DPHCM_KH2");
				}

				// Both paths are needed by the export thread.
				callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir   = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				// Grids and total maps are built only when a parent of the expected type exists.
				if (callaza_i_clsFDDPHCZ19 != null)
				{
					// Without rounding, XML export stays disabled, also after the verification
					// thread finishes.
					if (!callaza_i_bZaokruhlovanie)
					{
						CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
					}

					string callaza_l_sSekcia = "";
					string callaza_l_sUID = "";
					SAPbouiCOM.Item callaza_l_oItem = null;
					string callaza_l_sSelect = "";
					string callaza_l_sColNumber = "";
					SAPbouiCOM.GridColumn callaza_l_oColumn;
					SAPbouiCOM.BoFieldsType callaza_l_oType;
					string callaza_l_sItemCelkom = "";

					// Caption rows are read once and filtered per grid and column below.
					DataTable callaza_l_dtePopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy);

					for (int callaza_l_iIndex = 0; callaza_l_iIndex < callaza_i_dtSekcie.Rows.Count; callaza_l_iIndex++)
					{
						callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_iIndex]["Sekcia"].ToString();
						// The section "A.1" becomes UID "A1", which names both the grid
						// "CALLAZA_GA1" and its data table "A1".
						callaza_l_sUID = callaza_l_sSekcia.Replace(".", "");
						// Action "2" with the section fills that section's grid.
						callaza_l_sSelect = callaza_i_sSelectExecDPHKH.Replace("callaza_Akcia", "2");
						callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Sekcia", callaza_l_sSekcia.Replace("'", "''"));

						// The form must contain a grid "CALLAZA_G" + UID for each section; a
						// missing grid throws and the catch below ends loading.
						callaza_l_oItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sUID);
						// The pane is recorded so that CALLAZA_m_PrepocetCelkom can find all grids
						// on a pane.
						callaza_i_htGrids.Add(callaza_l_sUID, callaza_l_oItem.FromPane);

						SAPbouiCOM.Grid callaza_l_sboGrid = (SAPbouiCOM.Grid)callaza_l_oItem.Specific;
						CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_l_sUID);

						try
						{
							// The query fills the form data table named after the section, and the
							// grid is then bound to that table.
							CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sUID).ExecuteQuery(callaza_l_sSelect);
							callaza_l_sboGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sUID);

							// Only the first row is tested: when its last column reads as the text
							// "null", that row is removed so it adds nothing to totals or checks.
							if (callaza_l_sboGrid.DataTable.GetValue(callaza_l_sboGrid.Columns.Count - 1, 0).ToString() == "null")
							{
								callaza_l_sboGrid.DataTable.Rows.Remove(0);
							}

							// Each column is set up in its own try block, so an error in one
							// column skips only that column.
							for (int callaza_l_xx = 0; callaza_l_xx < callaza_l_sboGrid.Columns.Count; callaza_l_xx++)
							{
								try
								{
									callaza_l_oColumn = callaza_l_sboGrid.Columns.Item(callaza_l_xx);
									callaza_l_sColNumber = callaza_l_oColumn.UniqueID;

									// Column UZ gets linked object type "30" in every section
									// except A.5 and B.3.
									if (callaza_l_sColNumber == "UZ")
									{
										if (callaza_l_sSekcia != "A.5"
											&& callaza_l_sSekcia != "B.3")
										{
											((SAPbouiCOM.EditTextColumn)callaza_l_oColumn).LinkedObjectType = "30";
										}
									}
									else
									{
										try
										{
											// A column gets a total only when the form has an edit
											// item named "CALLAZA_E" + UID + column, for example
											// CALLAZA_EA15 for column "5" of A1.
											if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_l_sUID + callaza_l_sColNumber))
											{
												callaza_l_sItemCelkom = CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_l_sUID + callaza_l_sColNumber).UniqueID;
												callaza_i_htItemsCelkom.Add(callaza_l_sItemCelkom, callaza_l_sUID);
											}
										}
										catch { }
									}

									// Columns of any type other than not defined, text or date are
									// right-aligned.
									callaza_l_oType = callaza_l_sboGrid.DataTable.Columns.Item(callaza_l_sColNumber).Type;
									if (callaza_l_oType != SAPbouiCOM.BoFieldsType.ft_NotDefined
									    && callaza_l_oType != SAPbouiCOM.BoFieldsType.ft_AlphaNumeric
									    && callaza_l_oType != SAPbouiCOM.BoFieldsType.ft_Text
									    && callaza_l_oType != SAPbouiCOM.BoFieldsType.ft_Date)
									{
										callaza_l_oColumn.RightJustified = true;
									}

									// Date columns are recorded for the empty-date check in
									// VALIDATE.
									if (callaza_l_oType == SAPbouiCOM.BoFieldsType.ft_Date)
									{
										callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_l_sUID + callaza_l_sColNumber);
									}

									// Captions are matched on the grid UID and the column UID; if
									// several rows match, the last one sets the caption.
									DataRow[] callaza_l_aePopisy = callaza_l_dtePopisy.Select("U_CALLAZA_ITM='CALLAZA_G" + callaza_l_sUID + "' AND U_CALLAZA_COL='" + callaza_l_sColNumber + "'");
									foreach (DataRow callaza_l_aPopis in callaza_l_aePopisy)
									{
										// UZ and P show the description alone; any other column is
										// prefixed with its UID, so column "5" with description
										// "Base" reads "5 Base".
										if (callaza_l_sColNumber == "UZ" || callaza_l_sColNumber == "P")
										{
											callaza_l_oColumn.TitleObject.Caption = callaza_l_aPopis["U_CALLAZA_OBS"].ToString();
										}
										else
										{
											callaza_l_oColumn.TitleObject.Caption = callaza_l_sColNumber + " " + callaza_l_aPopis["U_CALLAZA_OBS"].ToString();
										}
									}
								}
								catch { }
							}

							// Row -1 with an empty column makes CALLAZA_m_PrepocetCelkom sum every
							// row of each tracked column of this grid, then recompute the
							// cross-section sums.
							int callaza_l_iPane = callaza_l_oItem.FromPane;
							CALLAZA_m_PrepocetCelkom(callaza_l_iPane.ToString(), callaza_l_sUID, "", -1, 0);
						}
						catch (Exception exc)
						{
							// One failing section stops the loop, shows the error and closes the
							// form.
							callaza_l_bInit = false;
							CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
							break;
						}
					}
				}
			}
			catch (Exception exc)
			{
				// The error is rethrown with the method name; the finally still runs, but it
				// closes the form only if the flag was cleared.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm" + " :: " + exc.Message);
			}
			finally
			{
				if (!callaza_l_bInit)
				{
					CALLAZA_p_SboForm.Close();
				}
			}
		}

		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				// The export runs on a new STA thread so the UI stays responsive; this method
				// returns as soon as the thread starts.
				Thread callaza_l_oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
				callaza_l_oThread.SetApartmentState(ApartmentState.STA);
				callaza_l_oThread.Start();
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML" + " :: " + exc.Message);
			}
		}

		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				// The status message stays on while the export runs and is cleared in finally.
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
				// From here until finally the form cannot be closed.
				callaza_i_bThreadSaveToXML = true;

				DataSet callaza_l_dsBiznisLogika = new DataSet();

				// The generator object gets the add-on data access and the fixed output encoding.
				CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
				callaza_l_clsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

				DataTable callaza_l_dtKonstanty = null;
				string callaza_l_sSablona = "";
				string callaza_l_sIdHlavicky = "";

				callaza_l_sIdHlavicky = "";
				// The header id stays empty and is passed as such to the generator.
				callaza_l_dtKonstanty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectKonstanty);

				// CALLAZA_ESAB holds the template row's U_CALLAZA_KSAB, which names both the
				// schema and the template for the generator.
				callaza_l_sSablona = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

				// The schema path is the schema directory, the namespace prefix, the template code
				// and the schema extension joined without separators, for example directory + "P"
				// + "X" + extension.
				callaza_l_dsBiznisLogika.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_l_sSablona + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
			
				// The generator receives this form, the template code, both directories, the
				// schema-loaded data set and the constants; the remaining arguments are fixed at
				// false, an empty id, true and 0.
				callaza_l_clsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_l_sSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_l_dsBiznisLogika, callaza_l_dtKonstanty, false, callaza_l_sIdHlavicky, true, 0);
			}
			catch (Exception exc)
			{
				// Errors are shown from the thread because no caller is waiting on it.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// Cleared even after an error so the form can be closed again.
				callaza_i_bThreadSaveToXML = false;
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		/// <summary>
		/// Updates total items for one grid, or for every grid on a pane when the grid is empty. It
		/// uses one column, or all tracked columns when the column is empty. It then recomputes the
		/// cross-section sums from callaza_i_aVzorceC. Returns false and shows a message on any
		/// error.
		/// </summary>
		private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
		{
			bool callaza_l_bReturn = true;
			try
			{
				ArrayList callaza_l_alGrids = new ArrayList();
				ArrayList callaza_l_alItemsCelkom = new ArrayList();

				// With no grid named, every grid whose recorded pane equals the pane level is
				// processed, for example pane "2" picks the grid of section A.1. When a grid is
				// named, the pane argument is not used.
				if (string.IsNullOrEmpty(callaza_a_sGrid))
				{
					foreach (DictionaryEntry callaza_l_oDE in callaza_i_htGrids)
					{
						if (callaza_l_oDE.Value.ToString() == callaza_a_sPaneLevel)
						{
							callaza_l_alGrids.Add(callaza_l_oDE.Key);
						}
					}
				}
				else
				{
					callaza_l_alGrids.Add(callaza_a_sGrid);
				}

				string callaza_l_sGrid = "";
				double callaza_l_dValue = 0;
				double callaza_l_dELValue = 0;
				string callaza_l_sItem = "";
				SAPbouiCOM.DataTable callaza_l_sboDataTable;

				foreach (object callaza_l_oObj in callaza_l_alGrids)
				{
					callaza_l_sGrid = callaza_l_oObj.ToString();
					// Looked up by grid UID, which is also the name of its form data table.
					callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sGrid);

					// With no column named, every total item whose recorded grid matches is
					// recalculated.
					if (string.IsNullOrEmpty(callaza_a_sColUID))
					{
						foreach (DictionaryEntry callaza_l_oDE in callaza_i_htItemsCelkom)
						{
							if (callaza_l_oDE.Value.ToString() == callaza_l_sGrid)
							{
								callaza_l_alItemsCelkom.Add(callaza_l_oDE.Key);
							}
						}
					}
					else
					{
						callaza_l_alItemsCelkom.Add("CALLAZA_E" + callaza_l_sGrid + callaza_a_sColUID);
					}

					foreach (object callaza_l_oObjC in callaza_l_alItemsCelkom)
					{
						callaza_l_dValue = 0;
						// The item's current total is the starting point for the incremental case.
						callaza_l_dELValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_oObjC.ToString()].CALLAZA_p_ValueConverted);
						callaza_l_sItem = callaza_l_oObjC.ToString();
						// Removing "CALLAZA_E" + grid from the item name leaves the column UID,
						// for example "CALLAZA_EA15" minus "CALLAZA_EA1" gives "5".
						callaza_l_sItem = callaza_l_sItem.Replace("CALLAZA_E" + callaza_l_oObj.ToString(), "");

						if (callaza_a_iRow > -1)
						{
							// The new cell value replaces the old one in the total, so only the
							// edited row is read.
							callaza_l_dValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_oObj.ToString()).GetValue(callaza_l_sItem, callaza_a_iRow).ToString());
							callaza_l_dELValue = callaza_l_dELValue - callaza_a_dOldValue + callaza_l_dValue;

							CALLAZA_p_Items[callaza_l_oObjC.ToString()].CALLAZA_p_ValueConverted = callaza_l_dELValue.ToString();
						}
						else
						{
							// The total is the sum of every row of the column.
							callaza_l_dELValue = 0;
							// Every row is parsed; a cell that is not a number throws, the catch
							// shows the error, and false is returned.
							for (int callaza_l_xx = 0; callaza_l_xx < callaza_l_sboDataTable.Rows.Count; callaza_l_xx++)
							{
								callaza_l_dValue = double.Parse(callaza_l_sboDataTable.GetValue(callaza_l_sItem, callaza_l_xx).ToString());
								callaza_l_dELValue += callaza_l_dValue;
							}

							CALLAZA_p_Items[callaza_l_oObjC.ToString()].CALLAZA_p_ValueConverted = callaza_l_dELValue.ToString();
						}
					}

					string callaza_l_sV_C = "";
					string callaza_l_sV_CPredchadzajuceC = "";
					string callaza_l_sV_EL = "";
					bool callaza_l_bZmenaELCelkom = false;
					// Length / 2 is the number of formula rows, since each row has two strings.
					for (int callaza_l_iCielVzorec = 0; callaza_l_iCielVzorec < callaza_i_aVzorceC.Length / 2; callaza_l_iCielVzorec++)
					{
						callaza_l_sV_C = callaza_i_aVzorceC[callaza_l_iCielVzorec, 0];

						// A new target closes the previous group. Its sum is written only if one
						// of its sources was among the totals just recalculated, otherwise the
						// target keeps its value.
						if (callaza_l_sV_C != callaza_l_sV_CPredchadzajuceC)
						{
							if (callaza_l_sV_CPredchadzajuceC != "" & callaza_l_bZmenaELCelkom)
							{
								if (callaza_i_bZaokruhlovanie)
								{
									// Rounding to zero decimals happens only when the rounding
									// flag is on, and only on the group sum.
									callaza_l_dELValue = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_l_dELValue), 0));
								}
								CALLAZA_p_Items[callaza_l_sV_CPredchadzajuceC].CALLAZA_p_ValueConverted = callaza_l_dELValue.ToString();
							}
							callaza_l_sV_CPredchadzajuceC = callaza_l_sV_C;
							callaza_l_bZmenaELCelkom = false;
							callaza_l_dValue = 0;
							callaza_l_dELValue = 0;
						}

						callaza_l_sV_EL = callaza_i_aVzorceC[callaza_l_iCielVzorec, 1];
						// The group is marked changed once any source is among the recalculated
						// totals; the OR keeps it set for the rest of the group.
						callaza_l_bZmenaELCelkom = callaza_l_bZmenaELCelkom | callaza_l_alItemsCelkom.Contains(callaza_l_sV_EL);
						// Every source is summed, changed or not. For example, EH2Z with sources
						// 10, 0, 5 and 0 becomes 15 even if only the first one changed.
						callaza_l_dValue = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_l_sV_EL].CALLAZA_p_ValueConverted);
						callaza_l_dELValue += callaza_l_dValue;
					}

					// The loop closes a group only when the target changes, so the last group,
					// CALLAZA_EH3_13, is written here.
					if (callaza_l_bZmenaELCelkom)
					{
						if (callaza_i_bZaokruhlovanie)
						{
							callaza_l_dELValue = Convert.ToDouble(CALLAZA_p_Bussiness.CALLAZA_m_ZaokruhliMatematicky(Convert.ToDecimal(callaza_l_dELValue), 0));
						}
						CALLAZA_p_Items[callaza_l_sV_C].CALLAZA_p_ValueConverted = callaza_l_dELValue.ToString();
					}
				}
			}
			catch (Exception exc)
			{
				// Any failure, such as a missing item or an unparsable cell, is reported in a
				// message box instead of thrown.
				callaza_l_bReturn = false;
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}

			return callaza_l_bReturn;
		}

		private bool CALLAZA_m_KontrolaHodnot()
		{
			bool callaza_l_bReturn = true;
			try
			{
				// A long-lived status message is shown while the rows are checked.
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_25"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				SAPbouiCOM.DataTable callaza_l_sboDataTable;
				SAPbouiCOM.Item callaza_l_sboItem;
				string callaza_l_sValue = "";
				string callaza_l_sSekcia = "";
				string callaza_l_sUID = "";
				DateTime callaza_l_dDate;

				// Each failing row, plus one entry for missing header values, becomes one line of
				// the error file.
				ArrayList callaza_l_alChybneZaznamy = new ArrayList();
				string callaza_l_sErrMsg2 = "";
				// Messages for one row are joined with ", ": the first has no prefix and every
				// later one does, so two failures read "m1, m2".
				string callaza_l_sIdenNoMsg = "";
				string callaza_l_sIdenNo2Msg = "";

				string callaza_l_sOutputFile = "";

				bool callaza_l_bChybne = false;
				int callaza_l_iChyby = 0;
				bool callaza_l_bDic = false;

				// The error file is named after the form in the reports directory, with the "txt"
				// extension handled by CALLAZA_m_SetPath.
				callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
				callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

				// The two header items are checked first and count as a single error entry
				// together.
				callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
				if (callaza_l_sValue == "")
				{
					callaza_l_bChybne = true;
					callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
					callaza_l_sIdenNo2Msg = ", ";
				}
				callaza_l_sValue = CALLAZA_p_Items["CALLAZA_EFU"].CALLAZA_p_ValueConverted;
				if (callaza_l_sValue == "")
				{
					callaza_l_bChybne = true;
					callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
					callaza_l_sIdenNo2Msg = ", ";
				}

				if (callaza_l_bChybne)
				{
					callaza_l_iChyby++;
					callaza_l_alChybneZaznamy.Add(callaza_l_sIdenNoMsg);
				}

				// Rows are checked section by section in the order of callaza_i_dtSekcie, which is
				// also the order of lines in the error file.
				for (int callaza_l_iIndex = 0; callaza_l_iIndex < callaza_i_dtSekcie.Rows.Count; callaza_l_iIndex++)
				{
					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_iIndex]["Sekcia"].ToString();
					callaza_l_sUID = callaza_l_sSekcia.Replace(".", "");
					callaza_l_sboItem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sUID);
					callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sUID);

					for (int callaza_l_xx = 0; callaza_l_xx < callaza_l_sboDataTable.Rows.Count; callaza_l_xx++)
					{
						// The row flag and message parts are reset for each row; callaza_l_bDic is
						// not reset and stays true once any row sets it.
						callaza_l_bChybne = false;
						callaza_l_sErrMsg2 = "";
						callaza_l_sIdenNoMsg = "";
						callaza_l_sIdenNo2Msg = "";
						string callaza_l_sColumnV;

						// Sekcie A.1 A.4
						if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.4")
						{
							// A.1 and A.4 need a non-empty column "2".
							callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
								callaza_l_sIdenNo2Msg = ", ";
							}
						}
						// Sekcie A.1 B.1
						if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "B.1")
						{
							// The required column depends on the section: "6" for A.1 and "11" for
							// B.1.
							callaza_l_sColumnV = callaza_l_sSekcia == "A.1" ? "6" : "11";
							callaza_l_sValue = callaza_l_sboDataTable.GetValue(callaza_l_sColumnV, callaza_l_xx).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12").Replace("callaza_Column", callaza_l_sColumnV);
								callaza_l_sIdenNo2Msg = ", ";
							}
						}
						// Sekcie A.1 B.1 A.2 A.3 A.4
						if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "A.3" || callaza_l_sSekcia == "A.4")
						{
							// Column "7" in A.3, otherwise "4". Both a null cell and an empty text
							// fail, and either case also sets callaza_l_bDic, which later forbids
							// continuing with the export.
							callaza_l_sColumnV = callaza_l_sSekcia == "A.3" ? "7" : "4";
							if (callaza_l_sboDataTable.GetValue(callaza_l_sColumnV, callaza_l_xx) != null)
							{
								callaza_l_sValue = callaza_l_sboDataTable.GetValue(callaza_l_sColumnV, callaza_l_xx).ToString();
								if (callaza_l_sValue == "")
								{
									callaza_l_bChybne = true;
									callaza_l_bDic = true;
									callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", callaza_l_sColumnV);
									callaza_l_sIdenNo2Msg = ", ";
								}
							}
							else
							{
								callaza_l_bChybne = true;
								callaza_l_bDic = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11").Replace("callaza_Column", callaza_l_sColumnV);
								callaza_l_sIdenNo2Msg = ", ";
							}
						}
						// A.1 A.2 A.3 A.4 B.1 B.2
						if (callaza_l_sSekcia == "A.1" || callaza_l_sSekcia == "A.2" || callaza_l_sSekcia == "A.3" || callaza_l_sSekcia == "A.4" || callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2")
						{
							// Column "6" in A.3, otherwise "3". It must be non-empty and must not
							// contain a space, for example "AB 12" fails.
							callaza_l_sColumnV = callaza_l_sSekcia == "A.3" ? "6" : "3";
							callaza_l_sValue = callaza_l_sboDataTable.GetValue(callaza_l_sColumnV, callaza_l_xx).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08").Replace("callaza_Column", callaza_l_sColumnV);
								callaza_l_sIdenNo2Msg = ", ";
							}
							else if (callaza_l_sValue.IndexOf(" ") > -1)
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09").Replace("callaza_Column", callaza_l_sColumnV);
								callaza_l_sIdenNo2Msg = ", ";
							}
						}
						// A.4
						if (callaza_l_sSekcia == "A.4")
						{
							// A.4 needs a non-empty column "11".
							callaza_l_sColumnV = "11";
							callaza_l_sValue = callaza_l_sboDataTable.GetValue(callaza_l_sColumnV, callaza_l_xx).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20");
								callaza_l_sIdenNo2Msg = ", ";
							}
						}
						// A.4 B.2
						if (callaza_l_sSekcia == "A.4" || callaza_l_sSekcia == "B.2")
						{
							// A.4 and B.2 need a non-empty column "12".
							callaza_l_sColumnV = "12";
							callaza_l_sValue = callaza_l_sboDataTable.GetValue(callaza_l_sColumnV, callaza_l_xx).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21");
								callaza_l_sIdenNo2Msg = ", ";
							}
						}
						// B.1 B.2
						if (callaza_l_sSekcia == "B.1" || callaza_l_sSekcia == "B.2")
						{
							// B.1 and B.2 need a non-empty column "2".
							callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
								callaza_l_sIdenNo2Msg = ", ";
							}
						}
						// B.2
						if (callaza_l_sSekcia == "B.2")
						{
							// B.2 checks column "2" a second time, so an empty value there adds
							// both message _22 and message _23.
							callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString();
							if (callaza_l_sValue == "")
							{
								callaza_l_bChybne = true;
								callaza_l_sIdenNoMsg = callaza_l_sIdenNoMsg + callaza_l_sIdenNo2Msg + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
								callaza_l_sIdenNo2Msg = ", ";
							}
						}

						if (callaza_l_bChybne)
						{
							// Each error line starts with the section and the UZ value of the row,
							// then adds identifying columns that depend on the section.
							callaza_l_sValue = callaza_l_sboDataTable.GetValue("UZ", callaza_l_xx).ToString();
							callaza_l_sErrMsg2 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_l_sSekcia + ", UZ=" + callaza_l_sValue;

							switch (callaza_l_sSekcia)
							{
								case "A.1":
								case "A.2":
								case "A.4":
								case "B.1":
								case "B.2":
									// For these sections the line adds columns "2", "3" and "4".
									callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString();
									callaza_l_sErrMsg2 = callaza_l_sErrMsg2 + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
									callaza_l_sValue = callaza_l_sboDataTable.GetValue("3", callaza_l_xx).ToString();
									callaza_l_sErrMsg2 = callaza_l_sErrMsg2 + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "3") + callaza_l_sValue;
									callaza_l_sValue = "";
									if (callaza_l_sboDataTable.GetValue("4", callaza_l_xx) != null)
									{
										callaza_l_sValue = callaza_l_sboDataTable.GetValue("4", callaza_l_xx).ToString();
										// A non-empty column "4" other than "0" is parsed as a
										// date and shown as dd.MM.yyyy; Convert.ToDateTime parses
										// with the current culture.
										if (callaza_l_sValue != "" && callaza_l_sValue != "0")
										{
											callaza_l_dDate = Convert.ToDateTime(callaza_l_sValue);
											callaza_l_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_l_dDate, "dd.MM.yyyy");
										}
									}
									callaza_l_sErrMsg2 = callaza_l_sErrMsg2 + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_l_sValue;
									break;
								case "A.3":
									// A.3 identifies the row by columns "2" and "6" instead.
									callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString();
									callaza_l_sErrMsg2 = callaza_l_sErrMsg2 + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_l_sValue;
									callaza_l_sValue = callaza_l_sboDataTable.GetValue("6", callaza_l_xx).ToString();
									callaza_l_sErrMsg2 = callaza_l_sErrMsg2 + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04").Replace("callaza_Column", "6") + callaza_l_sValue;
									break;
							}
							// The joined list of failed checks ends the line.
							callaza_l_sErrMsg2 = callaza_l_sErrMsg2 + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_l_sIdenNoMsg;

							callaza_l_iChyby++;
							callaza_l_alChybneZaznamy.Add(callaza_l_sErrMsg2);
						}
					}
				}

				// Zobrazenie hlásení o chybách
				if (callaza_l_iChyby > 0)
				{
					// Any error makes the result false unless the user later chooses to go on.
					callaza_l_bReturn = false;

					// Without a reports directory no file is written; the message names the
					// missing path.
					if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
						callaza_i_sErrMsg += Environment.NewLine;
						callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
					}
					else
					{
						// The file is written before the question, so it exists whether or not the
						// user opens it.
						CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alChybneZaznamy);

						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputFile);
						if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
						{
							// Otvorenie vo väčšine textových editorov
							try
							{
								// A failure to start the editor is ignored, since the file path
								// was already shown.
								Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
							}
							catch
							{
							}
						}
					}

					// A missing value in column "4" or "7" only shows a message and keeps the
					// result false, so the export does not start.
					if (callaza_l_bDic)
					{
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
					else
					{
						// For other errors the user can still choose Yes to export anyway.
						if (CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
						{
							callaza_l_bReturn = true;
						}
					}
				}
			}
			catch (Exception exc)
			{
				callaza_l_bReturn = false;
				// The rethrown error leaves the item-pressed handler, so the export is not
				// started.
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot" + " :: " + exc.Message);
			}

			return callaza_l_bReturn;
		}

		private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
		{
			StreamWriter callaza_l_oSW = null;

			try
			{
				// The StreamWriter(string) constructor creates or overwrites the file and writes
				// UTF-8.
				callaza_l_oSW = new StreamWriter(callaza_a_sOutputFile);

				for (int callaza_l_iChyba = 0; callaza_l_iChyba < callaza_a_alChybne.Count; callaza_l_iChyba++)
				{
					string callaza_l_sChyba = callaza_a_alChybne[callaza_l_iChyba].ToString();
					callaza_l_oSW.WriteLine(callaza_l_sChyba);
				}
			}
			catch (Exception exc)
			{
				throw new Exception("CALLAZA_m_ZapisDoSuboruChybne" + " :: " + exc.Message);
			}
			finally
			{
				if (callaza_l_oSW != null)
				{
					// Closed in finally so the file is released even after a write error.
					callaza_l_oSW.Close();
				}
			}
		}

		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				CALLAZA_TlacDPHZoznamDokladov callaza_l_oTlacDPHZD = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

				// CALLAZA_p_TemplateDPH gets the template code from CALLAZA_ESAB, while
				// CALLAZA_p_Sablona gets the parent's template name.
				callaza_l_oTlacDPHZD.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_l_oTlacDPHZD.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
				callaza_l_oTlacDPHZD.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_l_oTlacDPHZD.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				callaza_l_oTlacDPHZD.CALLAZA_p_StatSablony = "CZ";

				callaza_l_oTlacDPHZD.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_l_oTlacDPHZD.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;

				// Only the option value "2" sets CALLAZA_p_Akcia3 to "E"; any other value leaves
				// the printout's own default.
				if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
				{
					callaza_l_oTlacDPHZD.CALLAZA_p_Akcia3 = "E";
				}

				// The period, conversion setting and the fixed currency text "CZK" are passed to
				// the printout.
				callaza_l_oTlacDPHZD.CALLAZA_m_TlacDPHZoznamDokladovKH(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "CZK");
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov" + " :: " + exc.Message);
			}
			finally
			{
				// Clears the status text even when the printout fails.
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_LoadFromXML()
		{
			try
			{
				// The form is frozen on the UI thread and unfrozen by the thread's finally block.
				CALLAZA_p_SboForm.Freeze(true);

				Thread callaza_l_oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadFromXML));
				callaza_l_oThread.SetApartmentState(ApartmentState.STA);
				callaza_l_oThread.Start();
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML" + " :: " + exc.Message);
			}
		}

		private void CALLAZA_m_ThreadLoadFromXML()
		{
			string callaza_l_sLastDirectory = string.Empty;
			string callaza_l_sFileName = string.Empty;

			try
			{
				// Set first so that closing is blocked while the file dialog and the load are in
				// progress.
				callaza_i_bThreadLoadFromXML = true;

				// An empty last directory opens the dialog in the reports directory, an existing
				// one opens it there, and a missing one only shows a message and leaves the file
				// name empty, so nothing is loaded.
				callaza_l_sLastDirectory = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
				if (callaza_l_sLastDirectory.Equals(string.Empty))
				{
					// The suggested file name is a localized text followed by ".xml".
					callaza_l_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sLastDirectory))
                {
					callaza_l_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sLastDirectory + @"\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sLastDirectory), 1, "", "", "");
				}

				// Cancelling the dialog also gives an empty name and ends here without changes.
				if (!callaza_l_sFileName.Equals(string.Empty))
				{
					CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

					CALLAZA_Vykazy callaza_l_oVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
					// The XML is read into this form's items and grids for the template code, with
					// the fixed name "kv_dph_2014" passed through.
					callaza_l_oVykazy.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_l_sFileName, "kv_dph_2014");

					for (int callaza_l_iIndex = 0; callaza_l_iIndex < callaza_i_dtSekcie.Rows.Count; callaza_l_iIndex++)
					{
						// Full totals are rebuilt for each section after the load. A grid name is
						// passed, so the pane argument is not used to pick grids.
						CALLAZA_m_PrepocetCelkom((callaza_l_iIndex + 2).ToString(), callaza_i_dtSekcie.Rows[callaza_l_iIndex]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
					}

					// Colours left from an earlier identifier check are reset, since the loaded
					// data may differ.
					CALLAZA_m_OdznacenieICDPH();
				} 
			}
			catch (Exception exc)
			{
				// This runs on the worker thread, where no caller could catch an error, so it is shown here.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// Cleared even on error so the form can be closed again.
				callaza_i_bThreadLoadFromXML = false;
				// Undoes the freeze set in CALLAZA_m_LoadFromXML before this thread started.
				CALLAZA_p_SboForm.Freeze(false);
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
			}
		}

		private void CALLAZA_m_OverenieICDPH()
		{
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", Environment.NewLine);
				// Nothing happens unless the user answers Yes.
				if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
				{
					// Must run before the thread starts, because the thread writes to the status
					// edit this caches and to the progress bar it resets.
					CALLAZA_m_InitItems();

					Thread callaza_l_oThread = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
					callaza_l_oThread.SetApartmentState(ApartmentState.STA);
					callaza_l_oThread.Start();
				}
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH" + " :: " + exc.Message);
			}
		}

		private void CALLAZA_m_ThreadOverenieICDPH()
		{
			// Set outside the try so the finally block sees it set even if the first step fails.
			callaza_i_bThreadOverenieICDPH = true;
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

				// These buttons stay disabled until the finally block; XML export is then enabled
				// again only when rounding is on.
				CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

				// The total is the number of distinct identifiers to check, and the current count
				// goes up by one per identifier, for example 3 of 10.
				long callaza_l_lCasCelkom = 0;
				long callaza_l_lCas = 0;

				ArrayList callaza_l_alZoznamICDPH   = new ArrayList();
				SAPbouiCOM.DataTable callaza_l_sboDataTable;
				string callaza_l_sSekcia = "";
				string callaza_l_sUID = "";
				string callaza_l_sValue;
				ArrayList callaza_l_alOverenaNeplatna = new ArrayList();
				ArrayList callaza_l_alOverenaNepotvrdena = new ArrayList();

				// Only section A.2 is collected, and only from column "2".
				for (int callaza_l_iIndex = 0; callaza_l_iIndex < callaza_i_dtSekcie.Rows.Count; callaza_l_iIndex++)
				{
					if (!callaza_i_bThreadOverenieICDPH)
					{
						break;
					}

					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_iIndex]["Sekcia"].ToString();
					if (callaza_l_sSekcia == "A.2")
					{
						callaza_l_sUID = callaza_l_sSekcia.Replace(".", "");

						if (callaza_i_bThreadOverenieICDPH)
						{
							callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sUID);
							callaza_l_sValue = "";
							for (int callaza_l_xx = 0; callaza_l_xx < callaza_l_sboDataTable.Rows.Count; callaza_l_xx++)
							{
								callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString();
								if (callaza_l_sValue != "")
								{
									// Identifiers already on the add-on's valid list are skipped,
									// and that list is kept on the add-on object, not on this
									// form.
									if (!CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sValue))
									{
										if (!callaza_l_alZoznamICDPH.Contains(callaza_l_sValue))
										{
											// Duplicates and values starting with "EU" are not
											// sent for checking.
											if (!callaza_l_sValue.StartsWith("EU"))
											{
												callaza_l_alZoznamICDPH.Add(callaza_l_sValue);
											}
										}
									}
								}
							}
						}
					}
				}

				CALLAZA_VatService callaza_l_oVS = new CALLAZA_VatService();
				string callaza_l_sDruh = "";
				string callaza_l_sIc = "";
				callaza_l_lCasCelkom = callaza_l_alZoznamICDPH.Count;

				CALLAZA_m_ProgressMessage(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));

				// Attached for this run only and removed in finally.
				callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

				foreach (object callaza_l_oObjC in callaza_l_alZoznamICDPH)
				{
					if (!callaza_i_bThreadOverenieICDPH)
					{
						break;
					}

					// A value longer than two characters is split into a two-letter prefix and the
					// rest, for example "AB123" gives "AB" and "123". Shorter values count as
					// invalid without a call.
					if (callaza_l_oObjC.ToString().Length > 2)
					{
						callaza_l_sDruh = callaza_l_oObjC.ToString().Substring(0, 2);
						callaza_l_sIc = callaza_l_oObjC.ToString().Substring(2, callaza_l_oObjC.ToString().Length - 2);

						// True adds the identifier to the add-on's valid list. False with an error
						// text counts as unconfirmed, and false without one counts as invalid.
						if (callaza_l_oVS.m_CheckVatService(callaza_l_sDruh, callaza_l_sIc, out callaza_i_sErrMsg))
						{
							CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_oObjC);
						}
						else if (callaza_i_sErrMsg != "")
						{
							callaza_l_alOverenaNepotvrdena.Add(callaza_l_oObjC);
						}
						else
						{
							callaza_l_alOverenaNeplatna.Add(callaza_l_oObjC);
						}
					}
					else
					{
						callaza_l_alOverenaNeplatna.Add(callaza_l_oObjC);
					}

					callaza_l_lCas++;
					CALLAZA_InsertingEventArgs callaza_l_oIEventArgs = new CALLAZA_InsertingEventArgs(callaza_l_lCasCelkom, callaza_l_lCas);
					// Raises callaza_Inserting, which moves the progress bar through
					// CALLAZA_m_OnOverenieICDPH.
					CALLAZA_m_OnInserting(callaza_l_oIEventArgs);
				}

				bool callaza_l_bChybaICDPH = false;
				bool callaza_l_bUpozorneniaICDPH = false;
				bool callaza_l_bOverDic = false;

				// Frozen while the cells are coloured and unfrozen in finally if the check was not
				// cancelled.
				CALLAZA_p_SboForm.Freeze(true);

				// obarvenie DIC
				for (int callaza_l_iIndex = 0; callaza_l_iIndex < callaza_i_dtSekcie.Rows.Count; callaza_l_iIndex++)
				{
					if (!callaza_i_bThreadOverenieICDPH)
					{
						break;
					}

					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_iIndex]["Sekcia"].ToString();
					if (callaza_l_sSekcia == "A.2")
					{
						callaza_l_sUID = callaza_l_sSekcia.Replace(".", "");
						SAPbouiCOM.Grid callaza_l_sboGrid = (SAPbouiCOM.Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sUID).Specific;
						callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sUID);
						callaza_l_sValue = "";
						int callaza_l_iRGB = 0;
						for (int callaza_l_xx = 0; callaza_l_xx < callaza_l_sboDataTable.Rows.Count; callaza_l_xx++)
						{
							// The same column "2" values are coloured in the grid at row index + 1
							// and column 2.
							callaza_l_sValue = callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString();
							if (callaza_l_sValue != "")
							{
								if (!callaza_i_bThreadOverenieICDPH)
								{
									break;
								}

								// Colours are packed as R | G << 8 | B << 16: valid identifiers
								// are black (0) and mark that at least one passed.
								if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sValue))
								{
									callaza_l_bOverDic = true;
									callaza_l_iRGB = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 0x10;
									callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_l_xx + 1, 2, callaza_l_iRGB);
								}
								else if (callaza_l_sValue.StartsWith("EU"))
								{
									// Values starting with "EU" were not checked and are shown in
									// blue (0xFF0000 in this packing).
									callaza_l_iRGB = Color.Blue.R | Color.Blue.G << 8 | Color.Blue.B << 0x10;
									callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_l_xx + 1, 2, callaza_l_iRGB);
								}
								else if (callaza_l_alOverenaNepotvrdena.Contains(callaza_l_sValue))
								{
									// Unconfirmed identifiers get their own font colour and raise
									// the warning flag.
									callaza_l_bUpozorneniaICDPH = true;
									callaza_l_iRGB = 886527;
									callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_l_xx + 1, 2, callaza_l_iRGB);
								}
								else
								{
									// Everything else, including values shorter than three
									// characters, is red (255 in this packing) and raises the
									// error flag.
									callaza_l_bChybaICDPH = true;
									callaza_l_iRGB = Color.Red.R | Color.Red.G << 8 | Color.Red.B << 0x10;
									callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_l_xx + 1, 2, callaza_l_iRGB);
								}
							}
						}
					}
				}

				// Zobrazenie hlásení o úspešnosti overenia DIC
				if (!callaza_l_bChybaICDPH & callaza_l_bOverDic && callaza_i_bThreadOverenieICDPH && !callaza_l_bUpozorneniaICDPH)
				{
					// Success is reported only when nothing failed, nothing is unconfirmed, at
					// least one identifier passed and the check was not cancelled.
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
				// Zobrazenie hlásení o chybách
				else if ((callaza_l_bChybaICDPH | callaza_l_bUpozorneniaICDPH) && callaza_i_bThreadOverenieICDPH)
				{
					// %par3% and %par4% are filled with the error and warning texts only when
					// those cases occurred, and are replaced with empty text otherwise.
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
					if (callaza_l_bChybaICDPH)
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
					}
					else
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");
					}

					if (callaza_l_bUpozorneniaICDPH)
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
					}
					else
					{
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");
					}
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", Environment.NewLine);
					// %par2% gets the section of the last row the colouring loop visited.
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sSekcia);
					if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
					{
						//"Zapis do súboru DIC"
						string OutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_DIC_";
						// The list file is named after the form with the "_DIC_" suffix in the
						// reports directory.
						OutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(OutputFile, "txt");
						// Invalid identifiers are written first, then unconfirmed ones, each under
						// its own heading.
						CALLAZA_m_ZapisDoSuboruDIC(OutputFile, ref callaza_l_alOverenaNeplatna, ref callaza_l_alOverenaNepotvrdena);

						// Otvorenie vo väčšine textových editorov
						try
						{
							Process.Start("notepad.exe", "\"" + OutputFile + "\"");
						}
						catch
						{
						}
					}
					// Clears the progress text set before the check.
					CALLAZA_m_ProgressMessage("");
				}
				else if (callaza_i_bThreadOverenieICDPH)
				{
					// Reached when nothing failed, nothing is unconfirmed and nothing passed, for
					// example when A.2 holds only empty or "EU" values.
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
			}
			catch (Exception exc)
			{
				// Errors are shown from the thread because no caller is waiting on it.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH" + " :: " + exc.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// After a cancel by closing, the flag is already false and the form items are not
				// touched.
				if (callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboForm.Freeze(false);

					callaza_i_bThreadOverenieICDPH = false;
					CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
				}
				CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_None);
				// Removing a newly created delegate for the same method detaches the handler added
				// at the start.
				callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
			}
		}

		/// <summary>
		/// Sets the font of column 1 to black on each A.2 row whose column "2" is not empty; it is
		/// called after an XML load.
		/// </summary>
		private void CALLAZA_m_OdznacenieICDPH()
		{
			try
			{
				ArrayList callaza_l_alZoznamICDPH = new ArrayList();
				SAPbouiCOM.DataTable callaza_l_sboDataTable;
				string callaza_l_sSekcia = "";
				string callaza_l_sUID = "";

				for (int callaza_l_iIndex = 0; callaza_l_iIndex < callaza_i_dtSekcie.Rows.Count; callaza_l_iIndex++)
				{
					callaza_l_sSekcia = callaza_i_dtSekcie.Rows[callaza_l_iIndex]["Sekcia"].ToString();
					if (callaza_l_sSekcia == "A.2")
					{
						callaza_l_sUID = callaza_l_sSekcia.Replace(".", "");
						SAPbouiCOM.Grid callaza_l_sboGrid = (SAPbouiCOM.Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_l_sUID).Specific;

						callaza_l_sboDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_l_sUID);
						int callaza_l_iRGB = 0;
						for (int callaza_l_xx = 0; callaza_l_xx < callaza_l_sboDataTable.Rows.Count; callaza_l_xx++)
						{
							if (callaza_l_sboDataTable.GetValue("2", callaza_l_xx).ToString() != "")
							{
								callaza_l_iRGB = Color.Black.R | Color.Black.G << 8 | Color.Black.B << 0x10;
								// The grid row is the table row + 1, as in the colouring loop.
								callaza_l_sboGrid.CommonSetting.SetCellFontColor(callaza_l_xx + 1, 1, callaza_l_iRGB);
							}
						}
					}
				}
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH" + " :: " + exc.Message);
			}
		}

		/// <summary>
		/// Only "CALLAZA_ODPRR" is handled, and the value argument is not used. When HDPO is "Y",
		/// ODPR "1" gives "2" and ODPR "2" gives "4". Otherwise ODPR "1" gives "1" and ODPR "2"
		/// gives "3". Any other ODPR value leaves ODPRR unchanged.
		/// </summary>
		private void CALLAZA_m_NastavHodnoty(string callaza_a_sNastavit, string callaza_a_sHodnota)
		{
			try
			{
				if (callaza_a_sNastavit == "CALLAZA_ODPRR")
				{
					if (CALLAZA_p_Items["CALLAZA_HDPO"].CALLAZA_p_Value != "Y")
					{
						if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
						{
							CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "1";
						}
						if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
						{
							CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "3";
						}
					}
					else
					{
						if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "1")
						{
							CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "2";
						}
						if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "2")
						{
							CALLAZA_p_Items["CALLAZA_ODPRR"].CALLAZA_p_Value = "4";
						}
					}
				}
			}
			catch (Exception exc)
			{
				throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_NastavHodnoty" + " :: " + exc.Message);
			}
		}

		private void CALLAZA_m_InitItems()
		{
			try
			{
				// The status edit is cached here, so CALLAZA_m_ProgressMessage works only after
				// this has run.
				callaza_i_sboEPS = (SAPbouiCOM.EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
				callaza_i_sboEPS.String = "";

				// The bar is reset and its item emptied before a new check starts.
				callaza_i_clsProgressBar.CALLAZA_m_Restore();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
			}
			catch (Exception exc)
			{
				throw exc;
			}
		}

		private void CALLAZA_m_OnOverenieICDPH(Object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			try
			{
				// Runs on the verification thread through the event and moves the bar to the
				// current count out of the total.
				callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = (callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue);
				callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = (callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue);
				callaza_i_clsProgressBar.CALLAZA_m_Refresh();
			}
			catch (Exception exc)
			{
				throw exc;
			}
			finally
			{
				sender = null;
				GC.Collect();
			}
		}

		private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
		{
			// Works only after CALLAZA_m_InitItems has cached the status edit.
			callaza_i_sboEPS.String = callaza_a_sMessage;
		}

		private void CALLAZA_m_ZapisDoSuboruDIC(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
		{
			StreamWriter callaza_l_oSW = null;

			try
			{
				// The file is created or overwritten and closed in finally.
				callaza_l_oSW = new StreamWriter(callaza_a_sOutputFile);

				string callaza_l_sChyba;

				// A heading is written only when its list has entries, so an empty list leaves no
				// heading.
				if (callaza_a_alNeplatne.Count > 0)
				{
					callaza_l_sChyba = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
					callaza_l_oSW.WriteLine(callaza_l_sChyba);
				}

				for (int callaza_l_iChyba = 0; callaza_l_iChyba < callaza_a_alNeplatne.Count; callaza_l_iChyba++)
				{
					callaza_l_sChyba = callaza_a_alNeplatne[callaza_l_iChyba].ToString();
					callaza_l_oSW.WriteLine(callaza_l_sChyba);
				}

				if (callaza_a_alNeoverene.Count > 0)
				{
					callaza_l_sChyba = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
					callaza_l_oSW.WriteLine(callaza_l_sChyba);
				}

				for (int callaza_l_iChyba = 0; callaza_l_iChyba < callaza_a_alNeoverene.Count; callaza_l_iChyba++)
				{
					callaza_l_sChyba = callaza_a_alNeoverene[callaza_l_iChyba].ToString();
					callaza_l_oSW.WriteLine(callaza_l_sChyba);
				}
			}
			catch (Exception exc)
			{
				throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH" + " :: " + exc.Message);
			}
			finally
			{
				if (callaza_l_oSW != null)
				{
					callaza_l_oSW.Close();
				}
			}
		}

		private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
		{
			// Without a subscriber the event is not raised.
			if (callaza_Inserting != null)
			{
				callaza_Inserting(this, callaza_EventArgs);
			}
		}
	}
}
