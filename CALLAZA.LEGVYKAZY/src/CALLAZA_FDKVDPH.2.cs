/*
 * Drives a SAP Business One form that shows a statement split into sections, with one grid per
 * section, each filled by a procedure query built from SQL templates. The constructor takes the
 * period, form number and settings from the parent form, and form load fills the header and the
 * grids and registers totalled and date columns. Focus and validate events keep the section totals
 * current. Buttons run value checks with XML export, XML import, EU VAT number checks or
 * document-list printing; export, import and VAT checks run on STA worker threads. Flags shared
 * with the close handler block closing during XML work and stop a running VAT check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using CALLAZA.Base.Form;
using CALLAZA.Base.AddOn;
using CALLAZA.LEGVYKAZY;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.VatService;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// Form for one control statement, opened from a CALLAZA_FDDPH12 parent. It loads each section
	/// into its own grid, keeps section totals in the matching edit items, checks mandatory values,
	/// exports to and imports from XML, checks EU VAT numbers and prints the document list.
	/// </summary>
	public class CALLAZA_FDKVDPH : CALLAZA_Form
	{
		/// <summary>
		/// Add-on object passed to the constructor. CALLAZA_p_Bussiness, the SBO application and
		/// the directory paths are all reached through it.
		/// </summary>
		CALLAZA_AddOn callaza_i_clsAddOn; // ref AddOn
		/// <summary>
		/// Set only by CALLAZA_m_SettingParentForms, and only when the parent is a CALLAZA_FDDPH12.
		/// The constructor, CALLAZA_m_LoadForm, export and close read its period, template,
		/// CALLAZA_p_Zaokruhlovanie and CALLAZA_p_DodatocnyKV values and its header items.
		/// </summary>
		CALLAZA_FDDPH12 callaza_i_clsFDDPH12; // ref parent
		/// <summary>
		/// Holds the last message text built for a message box. The VAT service also writes its
		/// error text here through an out argument, so its content changes while a check runs.
		/// </summary>
		string callaza_i_sErrMsg;
		/// <summary>
		/// Copied from the parent, then substituted for callaza_FormNumber in the procedure query
		/// and passed to the document-list printer.
		/// </summary>
		int callaza_i_iFormNumber;
		/// <summary>
		/// Time stamp copied from the parent. It replaces callaza_Znacka in the procedure query and
		/// is also handed to the document-list printer.
		/// </summary>
		string callaza_i_sCasovaZnacka;
		/// <summary>
		/// Templates directory of the add-on, set during load and passed to the XML generator.
		/// </summary>
		string callaza_i_TemplateDphDir;
		/// <summary>
		/// Reports directory of the add-on, set during load and passed to the XML generator as its
		/// output location.
		/// </summary>
		string callaza_i_OutputFdfDir;
		/// <summary>
		/// Encoding name given to CALLAZA_Vykazy before XML export. The constructor fixes it to
		/// "UTF8", and nothing in this class changes it.
		/// </summary>
		string callaza_i_sTypVystupu;

		/// <summary>
		/// callaza_i_htGrids maps a grid name without dots (e.g. "A1") to the pane it sits on.
		/// callaza_i_htItemsCelkom maps a total item UID (e.g. "CALLAZA_EA13") to its grid name.
		/// </summary>
		Hashtable callaza_i_htGrids, callaza_i_htItemsCelkom;
		/// <summary>
		/// Value of the focused cell, captured on got-focus only for totalled columns. The
		/// validate-after handler passes it on so the total can be moved by the difference, and
		/// then resets it to 0.
		/// </summary>
		double callaza_i_dOldValue;
		/// <summary>
		/// Set by validate-before when the edited column has a total item, and read by
		/// validate-after to decide whether to recalculate. It is cleared at the start of every
		/// validate-before.
		/// </summary>
		bool callaza_i_bGridColCelkom;
		/// <summary>
		/// Holds one key per date column, formed as "CALLAZA_G" + grid name + column UID. The same
		/// form is built from pVal in validate-before, so both sides must keep that format.
		/// </summary>
		ArrayList callaza_i_alGridDateColumns;
		/// <summary>
		/// Each flag is true while its worker thread runs. Close is refused while either XML flag
		/// is set. The VAT flag is cleared by close, and the worker tests it between steps to stop
		/// early.
		/// </summary>
		bool callaza_i_bThreadSaveToXML, callaza_i_bThreadLoadFromXML, callaza_i_bThreadOverenieICDPH;
		/// <summary>
		/// True only when header item CALLAZA_HSKDPH holds "Y". It keeps the DB and UZDB columns
		/// visible and makes close run the procedure a second time.
		/// </summary>
		bool callaza_i_bSkupinovaDPH;

		/// <summary>
		/// callaza_i_sDatabazaSKUP is the parent's group database name and is used only on close.
		/// callaza_i_sAkcia2 is a suffix for load action "2".
		/// </summary>
		string callaza_i_sDatabazaSKUP, callaza_i_sAkcia2;
		/// <summary>
		/// Period bounds, the CALLAZA_p_PrepocetCM value and the template, all copied from the
		/// parent. The start date feeds the query, and the rest goes to the document-list print.
		/// </summary>
		string callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, callaza_i_sTemplateDPH;
		/// <summary>
		/// Results of SQL source queries 1 and 2. Each section row's Sekcia value, such as "A.1",
		/// becomes a grid name once its dot is removed.
		/// </summary>
		System.Data.DataTable callaza_i_dtSablonaKV, callaza_i_dtSekcie;
		/// <summary>
		/// Texts of SQL source queries 1 to 4. The procedure query in callaza_i_sSelectExecDPHKV is
		/// kept as a template with its per-call placeholders still in place.
		/// </summary>
		string callaza_i_sSelectSablonaKV, callaza_i_sSelectSekcie, callaza_i_sSelectExecDPHKV, callaza_i_sSelectLVNastavenia;

		/// <summary>
		/// Needs a CALLAZA_FDDPH12 as parent object, because the procedure query reads the parent's
		/// properties right away. With any other parent, callaza_i_clsFDDPH12 stays null, and the
		/// CALLAZA_p_TemplateDPH read below throws.
		/// </summary>
		public CALLAZA_FDKVDPH(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) :
			base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			callaza_i_sErrMsg = string.Empty;
			callaza_i_TemplateDphDir = "";
			callaza_i_OutputFdfDir = "";
			callaza_i_sCasovaZnacka = "";
			callaza_i_sTypVystupu = "UTF8";

			// These collections are filled only in CALLAZA_m_LoadForm. Hashtable.Add there throws
			// on a key that is already present, so each section name must be unique.
			callaza_i_htGrids = new Hashtable();
			callaza_i_htItemsCelkom = new Hashtable();
			callaza_i_alGridDateColumns = new ArrayList();

			callaza_i_sDatabazaSKUP = "";
			callaza_i_sAkcia2 = "";
			callaza_i_sDatumOd = "";
			callaza_i_sDatumDo = "";
			callaza_i_sPrepocetCM = "";
			callaza_i_sTemplateDPH = "";
			callaza_i_sSelectSablonaKV = "";
			callaza_i_sSelectSekcie = "";
			callaza_i_sSelectExecDPHKV = "";
			callaza_i_sSelectLVNastavenia = "";

			callaza_i_clsAddOn = callaza_a_clsAddOn;

			// Must run before the query placeholders below are filled, because they read
			// callaza_i_clsFDDPH12 and the form number and time stamp taken from it.
			this.CALLAZA_m_SettingParentForms();

			// The template query result supplies U_CALLAZA_SAB and U_CALLAZA_KSAB.
			// CALLAZA_m_LoadForm shows them in CALLAZA_EDPH@ and CALLAZA_ESAB, and XML export and
			// printing use the CALLAZA_ESAB value.
			callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);
			// Sections are loaded only when exactly one template row comes back. Otherwise
			// callaza_i_dtSekcie stays null, and every loop over sections would then fail.
			if (callaza_i_dtSablonaKV.Rows.Count == 1)
			{
				callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
				// The template's U_CALLAZA_SAB replaces every "callaza_parameter" in the section
				// query, so only that template's sections are read.
				callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
				callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
			}

			// The procedure query is filled in stages. Placeholders known now are replaced here;
			// callaza_DatumOd and callazaProcName are replaced in CALLAZA_m_LoadForm;
			// callaza_Akcia, callaza_Sekcia and callaza_DatabazaSKUP are replaced per call on a
			// copy, so the stored template keeps them.
			callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
			// The namespace prefix and the add-on code are joined with no separator before
			// replacing PrefixNamespaceAddOnCode.
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", this.callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH);
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
			// The parent's rounding flag reaches the query as the text "Y" or "N".
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", (callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie ? "Y" : "N"));
			callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM);

			// Only the text is stored here. CALLAZA_m_LoadForm runs it to fill header items from a
			// record.
			callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
		} // CALLAZA_FDKVDPH

		/// <summary>
		/// Copies the parent's form number, time stamp, period, CALLAZA_p_PrepocetCM, template and
		/// action suffix into fields. The constructor calls it before building any query text.
		/// </summary>
		private void CALLAZA_m_SettingParentForms()
		{
			// The parent is recognised by its full type name. Any other parent leaves
			// callaza_i_clsFDDPH12 null and the period fields empty.
			if (this.CALLAZA_p_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH12")
			{
				this.callaza_i_clsFDDPH12 = (CALLAZA_FDDPH12)this.CALLAZA_p_ParentObject;
				callaza_i_iFormNumber = this.callaza_i_clsFDDPH12.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka = this.callaza_i_clsFDDPH12.CALLAZA_p_CasovaZnacka;
				callaza_i_sDatumOd = this.callaza_i_clsFDDPH12.CALLAZA_p_DatumOd;
				callaza_i_sDatumDo = this.callaza_i_clsFDDPH12.CALLAZA_p_DatumDo;
				callaza_i_sPrepocetCM = this.callaza_i_clsFDDPH12.CALLAZA_p_PrepocetCM;
				callaza_i_sTemplateDPH = this.callaza_i_clsFDDPH12.CALLAZA_p_TemplateDPH;
				// When the parent's CALLAZA_p_DodatocnyKV is set, the suffix "0" makes the load
				// action "20". Otherwise loading uses action "2", and printing gets an empty
				// suffix.
				callaza_i_sAkcia2 = (this.callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV ? "0" : "");
			}
		} // CALLAZA_m_SettingParentForms

		#region :: Get/Set

		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		} // CALLAZA_p_AddOn

		public CALLAZA_Bussiness CALLAZA_p_Bussiness
		{
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		} // CALLAZA_p_Bussiness

		/// <summary>
		/// Company name from header item CALLAZA_ECN, passed to the document-list printer.
		/// </summary>
		public string CALLAZA_p_NazovFirmy
		{
			get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
		} // CALLAZA_p_NazovFirmy

		public string CALLAZA_p_Adresa
		{
			// Joins four header items as "EUL ECUL, EPSC EMES". Empty items still leave the spaces
			// and comma, so four empty items give " ,  ".
			get { return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + ","
				 + " " + CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value; }
		} // CALLAZA_p_Adresa
		#endregion

		#region :: Events

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Grids and header are filled first, and then the base class completes its own load
			// handling.
			this.CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		} // CALLAZA_m_FormLoadEvent
		/// <summary>
		/// Runs after closing and calls the procedure with action "3". The first call uses the
		/// company database as group database when group VAT is on, and an empty value otherwise. A
		/// second call with the parent's group database follows only for group VAT. The returned
		/// tables are not used.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			string callaza_lsSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", (callaza_i_bSkupinovaDPH ? CALLAZA_p_SboCompany.CompanyDB : ""));
			CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lsSelectExecDPHKV.Replace("callaza_Akcia", "3"));

			if (callaza_i_bSkupinovaDPH)
			{
				callaza_lsSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
				CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_lsSelectExecDPHKV.Replace("callaza_Akcia", "3"));
			}

			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // CALLAZA_m_FORM_CLOSE_BeforeActionFALSE

		/// <summary>
		/// Event po stlaceni specifickeho tlacidla/prveho..
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
		    try
		    {
				// Folder buttons switch panes. CALLAZA_FUVOD shows pane 1, and CALLAZA_FA1, FA2,
				// FB1, FB2, FB3, FC1, FC2 and FD show panes 2 to 9 in that order. The grids are
				// assumed to sit on these panes.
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

					case "CALLAZA_FB1":
						CALLAZA_p_SboForm.PaneLevel = 4;
						break;

					case "CALLAZA_FB2":
						CALLAZA_p_SboForm.PaneLevel = 5;
						break;

					case "CALLAZA_FB3":
						CALLAZA_p_SboForm.PaneLevel = 6;
						break;

					case "CALLAZA_FC1":
						CALLAZA_p_SboForm.PaneLevel = 7;
						break;

					case "CALLAZA_FC2":
						CALLAZA_p_SboForm.PaneLevel = 8;
						break;

					case "CALLAZA_FD":
						CALLAZA_p_SboForm.PaneLevel = 9;
						break;
				}

				// Any item whose UID contains "CALLAZA_BH" opens help for that item.
				if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
				{
					CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(this.CALLAZA_p_FormName, pVal.ItemUID);
				}
		    }
		    catch (Exception ex)
		    {
		        // An error here is only shown. The finally block still hands the event to the base
		        // class, which decides BubbleEvent.
		        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "", "", "");
		    }
			finally
		    {
			    base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out  BubbleEvent);
		    }
		} // CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE

		/// <summary>
		/// Runs the button actions after the press. Export starts only when
		/// CALLAZA_m_KontrolaHodnot returns true, while import, VAT check and print start without a
		/// check.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			switch (pVal.ItemUID)
			{
				case "CALLAZA_BXML":
					if (this.CALLAZA_m_KontrolaHodnot())
					{
						this.CALLAZA_m_SaveToXML();
					}
					break;

				case "CALLAZA_BZD":
					this.CALLAZA_m_PrintZoznamDokladov();
					break;

				case "CALLAZA_BNXML":
					this.CALLAZA_m_LoadFromXML();
					break;

				case "CALLAZA_BOIC":
					this.CALLAZA_m_OverenieICDPH();
					break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE

		/// <summary>
		/// A running XML export or import makes closing fail by returning BubbleEvent false. A
		/// running VAT check does not block closing. Its flag is cleared instead, so the worker
		/// stops at its next test and skips unfreezing and re-enabling buttons.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
		    try
		    {
		        if (callaza_i_bThreadSaveToXML || callaza_i_bThreadLoadFromXML)
				{
					BubbleEvent = false;
				}
				else if (callaza_i_bThreadOverenieICDPH)
				{
					callaza_i_bThreadOverenieICDPH = false;
				}
		    }
		    catch
		    {
		    }

			if (BubbleEvent)
			    base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
		} // CALLAZA_m_FORM_CLOSE_BeforeActionTRUE

		protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			// Menu events from form UID "1300" are consumed here. All other menu events go on to
			// the base class.
			if (pVal.FormUID == "1300")
			{
				BubbleEvent = false;
			}

			if (BubbleEvent)
				base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		} // CALLAZA_m_MENU_CLICK_BeforeActionTRUE
		
		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Grid UIDs are "CALLAZA_G" plus the grid name, and total items are "CALLAZA_E" plus
			// grid name plus column UID. For example, column "3" of grid "CALLAZA_GA1" is totalled
			// in "CALLAZA_EA13". Only totalled columns remember their old value.
			if (pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				// Resetting first means an untotalled column leaves 0, so validate never applies a
				// value captured for another cell.
				callaza_i_dOldValue = 0;
				if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					// The data table has the grid name without the "CALLAZA_G" prefix.
					callaza_i_dOldValue = Double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
				}
			}

			base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // CALLAZA_m_GOT_FOCUS_BeforeActionFALSE

		/// <summary>
		/// Marks a totalled column for the validate-after handler. For a registered date column, a
		/// null value cancels the change and shows a message. Other grid columns and all non-grid
		/// items pass straight to the base class.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;
			callaza_i_bGridColCelkom = false;

			if (pVal.ItemUID.StartsWith("CALLAZA_G"))
			{
				if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()))
				{
					callaza_i_bGridColCelkom = true;
				}
				else if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()))
				{
					if (CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
					{
						BubbleEvent = false;
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
				}
			}

			if (BubbleEvent)
			    base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
		} // CALLAZA_m_VALIDATE_BeforeActionTRUE

		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Only an edit of a totalled column that was changed and succeeded updates a total.
			// The pane argument is not used for the lookup, because the grid name is given.
			if (pVal.ItemUID.StartsWith("CALLAZA_G") && callaza_i_bGridColCelkom && pVal.ItemChanged && pVal.ActionSuccess)
			{
				CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
				callaza_i_dOldValue = 0;
			}

			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		} // CALLAZA_m_VALIDATE_BeforeActionFALSE
		#endregion

		#region :: Base methods

		/// <summary>
		/// Fills the header, picks the procedure and then loads every section into its grid. When a
		/// section query fails, a message is shown, the loop stops and finally closes the form. Any
		/// other error is rethrown with the method name and does not close the form.
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			bool callaza_lbReturnOK = true;

			try
			{
				CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

				CALLAZA_p_SboForm.PaneLevel = 1;

				// Fills items from the record of query 4 first, so the values set below win for
				// any item both touch.
				CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);
				// Reads template row 0, so at least one template row must exist, and the
				// constructor loaded sections only for exactly one.
				CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
				CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();

				// The header items are copied one to one from the parent's items that have the
				// same UID.
				CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_EPTEL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH12.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
				callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y" ? true : false);

				callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH12.CALLAZA_p_DatabazaSKUP;
				// The start date is converted from the SAP format to the SQL form. This
				// placeholder and callazaProcName are replaced once in the stored template, and
				// the per-call placeholders stay in place.
				callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
				// The template currency picks the procedure. Local currency uses DPH_KV, where
				// group VAT disables the print button CALLAZA_BZD and having no group database
				// hides CALLAZA_HSKDPH. Any other currency uses DPHCM_KV and always hides
				// CALLAZA_HSKDPH.
				if (callaza_i_clsFDDPH12.CALLAZA_p_MenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
				{
					callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");
					if (callaza_i_bSkupinovaDPH)
					{
						base.CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
					}
					else if (callaza_i_sDatabazaSKUP == "")
					{
						CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
					}
				}
				else
				{
					callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");
					CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
				}
				callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
				callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (this.callaza_i_clsFDDPH12 != null)
				{
					// Without the parent's rounding flag the XML export button is disabled. The
					// VAT-check cleanup applies the same rule when it re-enables buttons.
					if (!this.callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie)
					{
						CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
					}

					string callaza_lsSekcia = "";
					string callaza_lsGrid = "";
					Item callaza_lobjGrid = null;
					string callaza_lsSelect = "";
					string callaza_lsColName = "";
					string callaza_lsTabUID = "";
					GridColumn callaza_lobjGridColumn;
					BoFieldsType callaza_lobjType;
					string callaza_lsUIDItemPoctyDic = "";

					// For each section row, "A.1" becomes grid name "A1", item "CALLAZA_GA1" and a
					// data table "A1". Its query uses action "2" plus callaza_i_sAkcia2, the
					// section text and an empty group database.
					for (int i = 0; i < callaza_i_dtSekcie.Rows.Count; i++)
					{
						callaza_lsSekcia = callaza_i_dtSekcie.Rows[i]["Sekcia"].ToString();
						callaza_lsGrid = callaza_lsSekcia.Replace(".", "");

						callaza_lsSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
						callaza_lsSelect = callaza_lsSelect.Replace("callaza_Sekcia", callaza_lsSekcia);
						callaza_lsSelect = callaza_lsSelect.Replace("callaza_DatabazaSKUP", "");

						callaza_lobjGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lsGrid);
						// Stores the grid's pane so that CALLAZA_m_PrepocetCelkom can find every
						// grid on a pane.
						callaza_i_htGrids.Add(callaza_lsGrid, callaza_lobjGrid.FromPane);
						Grid callaza_lobjItemGrid = callaza_lobjGrid.Specific;
						// The data table is named after the grid. Later code reaches each
						// section's values through DataTables.Item with this same name.
						CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_lsGrid);
						try
						{
							CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lsGrid).ExecuteQuery(callaza_lsSelect);
							callaza_lobjItemGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lsGrid);

							// Zmazanie prveho nepouzivaneho riadku s nullami v poli UniqueID
							if (callaza_lobjItemGrid.DataTable.GetValue(callaza_lobjItemGrid.Columns.Count - 1, 0).ToString() == "null")
							{
								callaza_lobjItemGrid.DataTable.Rows.Remove(0);
							}

							// For each column: width from a header item, hiding of DB/UZDB, right
							// alignment of numbers and registration of date and totalled columns.
							// An error in one column is ignored, and the next column is still
							// handled.
							for (int c = 0; c < callaza_lobjItemGrid.Columns.Count; c++)
							{
								try
								{
									callaza_lobjGridColumn = callaza_lobjItemGrid.Columns.Item(c);
									callaza_lsTabUID = callaza_lobjGridColumn.UniqueID;
									// Each grid column is sized from a header item. "P" and "UZ"
									// share header items across sections, but D.2 has its own.
									// Every other column uses "CALLAZA_R" plus grid plus column
									// UID.
									switch (callaza_lsTabUID)
									{
										case "P":
											if (callaza_lsSekcia != "D.2")
											{
												callaza_lsColName = "CALLAZA_RP";
											}
											else
											{
												callaza_lsColName = "CALLAZA_RPD2";
											}
											break;

										case "UZ":
											if (callaza_lsSekcia != "D.2")
											{
												callaza_lsColName = "CALLAZA_RUZ";
											}
											else
											{
												callaza_lsColName = "CALLAZA_RUZD2";
											}

											// Sections other than B.3, D.1 and D.2 get linked
											// object type "30" on their UZ column.
											if (callaza_lsSekcia != "B.3" && callaza_lsSekcia != "D.1" && callaza_lsSekcia != "D.2")
											{
												((EditTextColumn)callaza_lobjGridColumn).LinkedObjectType = "30";
											}
											break;

										default:
											callaza_lsColName = "CALLAZA_R" + callaza_lsGrid + callaza_lsTabUID;
											try
											{
												// A column is totalled only when the form has a
												// matching "CALLAZA_E" item. Errors here and per
												// column are swallowed, so one bad column does not
												// stop the section.
												if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_lsGrid + callaza_lsTabUID))
												{
													callaza_lsUIDItemPoctyDic = (CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_lsGrid + callaza_lsTabUID)).UniqueID;
													this.callaza_i_htItemsCelkom.Add(callaza_lsUIDItemPoctyDic, callaza_lsGrid);
												}
											}
											catch
											{
											}
											break;
									}

									// DB and UZDB keep their width and are hidden unless group VAT
									// is on. Every other column takes its header item's width
									// minus 1. A missing header item throws, which skips that
									// column's alignment and date registration.
									if (callaza_lsTabUID != "DB" && callaza_lsTabUID != "UZDB")
									{
										callaza_lobjGridColumn.Width = CALLAZA_p_SboForm.Items.Item(callaza_lsColName).Width - 1;
									}
									else if (!callaza_i_bSkupinovaDPH)
									{
										callaza_lobjGridColumn.Visible = false;
									}

									callaza_lobjType = callaza_lobjItemGrid.DataTable.Columns.Item(callaza_lsTabUID).Type;
									// All types except undefined, alphanumeric, text and date are
									// numeric kinds, and those are right-aligned.
									if (callaza_lobjType != BoFieldsType.ft_NotDefined && callaza_lobjType != BoFieldsType.ft_AlphaNumeric
										&& callaza_lobjType != BoFieldsType.ft_Text && callaza_lobjType != BoFieldsType.ft_Date)
									{
										callaza_lobjGridColumn.RightJustified = true;
									}

									// Vyplnenie navratnych zoznamov
									if (callaza_lobjType == BoFieldsType.ft_Date)
									{
										// The key has the same form that validate-before builds
										// from pVal.ItemUID plus pVal.ColUID, for example
										// "CALLAZA_GA13".
										callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_lsGrid + callaza_lsTabUID);
									}
								}
								catch
								{
								}
							}

							// An empty column and row -1 make CALLAZA_m_PrepocetCelkom sum every
							// row of this grid into its registered total items.
							CALLAZA_m_PrepocetCelkom(callaza_lobjGrid.FromPane.ToString(), callaza_lsGrid, "", -1, 0);
						}
						catch (Exception ex)
						{
							callaza_lbReturnOK = false;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
							break;
						}
					}
				}

				// With the parent's CALLAZA_p_DodatocnyKV set, the CALLAZA_ODPR, CALLAZA_ODPO and
				// CALLAZA_ODPD items are disabled.
				if (callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
				{
					base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
					base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
					base.CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
				}
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
			}
			finally
			{
				if (!callaza_lbReturnOK)
				{
					// Runs only when a section query failed. Its message has already been shown,
					// and the form closes instead of staying half-filled.
					this.CALLAZA_p_SboForm.Close();
				}
			}
		} // CALLAZA_m_LoadForm

		/// <summary>
		/// Starts the export on an STA thread and returns at once. The thread's own flag is what
		/// blocks closing while it runs.
		/// </summary>
		private void CALLAZA_m_SaveToXML()
		{
			try
			{
				Thread callaza_loSaveToXML = new Thread(CALLAZA_m_ThreadSaveToXML);
				callaza_loSaveToXML.SetApartmentState(ApartmentState.STA);
				callaza_loSaveToXML.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
			}
		} // CALLAZA_m_SaveToXML
		/// <summary>
		/// Reads the XML schema into an empty DataSet and hands this form and the DataSet to
		/// CALLAZA_Vykazy, which fills and writes the output. Any error is shown as a message, and
		/// finally always clears the flag.
		/// </summary>
		private void CALLAZA_m_ThreadSaveToXML()
		{
			try
			{
				callaza_i_bThreadSaveToXML = true;

				DataSet callaza_lodsDPH = new DataSet();

				CALLAZA_Vykazy callaza_loClsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
                callaza_loClsVykazy.CALLAZA_p_Encoding = callaza_i_sTypVystupu;

				string callaza_lsSablona = "";
				string callaza_lsPodanie = "";

				// Vytvorenie a vyplnenie DataSetov pre XML
				callaza_lsPodanie = "";
				callaza_lsSablona = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				// The schema path is the schema directory, prefix, CALLAZA_ESAB value and schema
				// extension joined with no separators.
				callaza_lodsDPH.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_lsSablona + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);
				// Unless the parent's CALLAZA_p_DodatocnyKV is set, the KOpr column is removed
				// from every schema table, so the DataSet passed on has no such column.
				if (!callaza_i_clsFDDPH12.CALLAZA_p_DodatocnyKV)
				{
					foreach (System.Data.DataTable callaza_lotDPH1 in callaza_lodsDPH.Tables)
					{
						if (callaza_lotDPH1.Columns.Contains("KOpr"))
						{
							callaza_lotDPH1.Columns.Remove("KOpr");
						}
					}
				}

				callaza_loClsVykazy.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_lsSablona, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_lodsDPH, null, false, callaza_lsPodanie, false, 1);
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				callaza_i_bThreadSaveToXML = false;
			}
		} // CALLAZA_m_ThreadSaveToXML
		
		/// <summary>
		/// Writes column totals into their "CALLAZA_E" items. A given grid is used on its own;
		/// otherwise every grid on pane callaza_a_sPaneLevel is used. A given column selects its
		/// single total item; otherwise the items registered for the grid are used. A given row
		/// moves the total by that row's change; otherwise all rows are summed. After any error it
		/// shows a message and returns false.
		/// </summary>
		private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
		{
			bool callaza_lbReturnOK = true;
			try
			{
				ArrayList callaza_lalGrids = new ArrayList();
				ArrayList callaza_lalPocetDic = new ArrayList();

				string callaza_lsGrid;
				double callaza_ldCount, callaza_ldGet;
				string callaza_lsPocet;

				// Ak nie je zadany parameter grid je to pri otvoreni formulara
				if (!String.IsNullOrEmpty(callaza_a_sGrid))
				{
					callaza_lalGrids.Add(callaza_a_sGrid);
				}
				else
				{
					foreach (DictionaryEntry callaza_loDE in callaza_i_htGrids)
					{
						if (callaza_loDE.Value.ToString() == callaza_a_sPaneLevel)
						{
							callaza_lalGrids.Add(callaza_loDE.Key);
						}
					}
				}

				// Prepocet zadaneho/vsetkych stlpcov v gride/mriezke
				callaza_lsGrid = "";
				callaza_ldCount = 0;
				callaza_ldGet = 0;
				callaza_lsPocet = "";

				foreach (object callaza_loGrid in callaza_lalGrids)
				{
					callaza_lsGrid = callaza_loGrid.ToString();

					// Ak nie je zadany parameter callaza_a_sColUID prepocitavaju sa vsetky stlpce pre zadany grid
					if (String.IsNullOrEmpty(callaza_a_sColUID))
					{
						// A grid's totals are found by scanning callaza_i_htItemsCelkom for
						// entries whose value equals the grid name.
						foreach (DictionaryEntry callaza_loDE in callaza_i_htItemsCelkom)
						{
							if (callaza_loDE.Value.ToString() == callaza_lsGrid)
							{
								callaza_lalPocetDic.Add(callaza_loDE.Key);
							}
						}
					}
					else
					{
						// A given column names its total item directly. Grid "A1" with column "3"
						// gives "CALLAZA_EA13".
						callaza_lalPocetDic.Add("CALLAZA_E" + callaza_lsGrid + callaza_a_sColUID);
					}

					foreach (object callaza_oPocetDic in callaza_lalPocetDic)
					{
						callaza_ldGet = 0;
						// The current item value is the starting point of a single-cell change.
						// Full recalculation starts from zero.
						callaza_ldCount = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_oPocetDic.ToString()].CALLAZA_p_ValueConverted);

						callaza_lsPocet = callaza_oPocetDic.ToString();
						// The column UID is the last character of the total item UID, e.g.
						// "CALLAZA_EA13" gives column "3". This holds only for one-character
						// column UIDs.
						callaza_lsPocet = callaza_lsPocet[callaza_lsPocet.Length - 1].ToString();

						// Prebehne len ak je riadok zadany
						if (callaza_a_iRow > -1)
						{
							callaza_ldGet = Double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_loGrid.ToString()).GetValue(callaza_lsPocet, callaza_a_iRow).ToString());
							// Adds the change to the current total. With the item at 100, an old
							// cell value of 30 and a new one of 45, the total becomes 100 - 30 +
							// 45 = 115. The break then ends the item loop after this one update.
							callaza_ldCount = callaza_ldCount - callaza_a_dOldValue + callaza_ldGet;
							CALLAZA_p_Items[callaza_oPocetDic.ToString()].CALLAZA_p_ValueConverted = callaza_ldCount.ToString();
							break;
						}
						else
						{
							// Sums the column over every row. Rows of 10, 20.5 and 0 give 30.5,
							// and a table with no rows writes 0.
							callaza_ldCount = 0;
							for (int callaza_i = 0; callaza_i < CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_loGrid.ToString()).Rows.Count; callaza_i++)
							{
								callaza_ldGet = Double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_loGrid.ToString()).GetValue(callaza_lsPocet, callaza_i).ToString());
								callaza_ldCount = callaza_ldCount + callaza_ldGet;
							}
							CALLAZA_p_Items[callaza_oPocetDic.ToString()].CALLAZA_p_ValueConverted = callaza_ldCount.ToString();
						}
					}
				}
			}
			catch (Exception ex)
			{
				callaza_lbReturnOK = false;
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}

			return callaza_lbReturnOK;
		} // CALLAZA_m_PrepocetCelkom

		/// <summary>
		/// Checks the required header items and, row by row, the required section columns, adding
		/// one entry per faulty header or row. It returns true when nothing is wrong. Otherwise it
		/// writes the entries to a text file and may open it. It then returns false if column 3 was
		/// empty or null in A.1 to B.2, and otherwise returns true only on Yes to the continue
		/// question.
		/// </summary>
		private bool CALLAZA_m_KontrolaHodnot()
		{
			bool callaza_lbReturnOK = true;
			try
			{
				SAPbouiCOM.DataTable callaza_lobjDT;
				string callaza_lsSekcia = "";
				string callaza_lsGrid = "";
				string callaza_lsTest;
				DateTime callaza_ldDate;

				ArrayList callaza_alChybne = new ArrayList();
				string callaza_polozky = "";
				string callaza_odelovac = "";
				string callaza_sLogMessage = "";

				// callaza_lbZleIC marks the current header or row as faulty. callaza_polozky
				// collects its messages, and callaza_odelovac stays empty until the first message
				// and is ", " after it.
				bool callaza_lbZleIC = false;
				int callaza_liCountChybne = 0;
				bool callaza_lbActionLogInfoNeexistujeIC = false;

				string callaza_lsOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
				callaza_lsOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_lsOutputFile, "txt");

				// Kontrola udajov vyplnenych v zahlavi
				callaza_lsTest = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
				if (callaza_lsTest == "")
				{
					callaza_lbZleIC = true;
					callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
					callaza_odelovac = ", ";
				}
				callaza_lsTest = CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
				if (callaza_lsTest == "")
				{
					callaza_lbZleIC = true;
					callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
					callaza_odelovac = ", ";
				}
				callaza_lsTest = CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
				if (callaza_lsTest == "")
				{
					callaza_lbZleIC = true;
					callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
					callaza_odelovac = ", ";
				}
				callaza_lsTest = CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
				if (callaza_lsTest == "")
				{
					callaza_lbZleIC = true;
					callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
					callaza_odelovac = ", ";
				}

				// All header faults form a single entry. For example, an empty CALLAZA_EIC and an
				// empty CALLAZA_EMES give two messages joined by ", ".
				if (callaza_lbZleIC)
				{
					callaza_liCountChybne++;
					callaza_alChybne.Add(callaza_polozky);
				}

				// Cyklus na kontrolu udajov vyplnenych v sekciach
				for (int callaza_i = 0; callaza_i < callaza_i_dtSekcie.Rows.Count; callaza_i++)
				{
					callaza_lsSekcia = callaza_i_dtSekcie.Rows[callaza_i]["Sekcia"].ToString();
					callaza_lsGrid = callaza_lsSekcia.Replace(".", "");

					CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lsGrid);
					callaza_lobjDT = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lsGrid);

					// Zacyklenie sa v datatabulke
					for (int cntRows = 0; cntRows < callaza_lobjDT.Rows.Count; cntRows++)
					{
						// The state is reset for each row, so each faulty row gets its own entry
						// and messages never carry over.
						callaza_lbZleIC = false;
						callaza_sLogMessage = "";
						callaza_polozky = "";
						callaza_odelovac = "";

						// Rules by section. Column 1 must be filled in A.2 and B.2. Column 2 must
						// be filled and free of spaces in A.1 to C.2. Column 3 must be non-null
						// and filled in A.1 to B.2, and filled and free of spaces in C.1 and C.2.
						// Other sections are not checked.
						if (callaza_lsSekcia == "A.2" || callaza_lsSekcia == "B.2")
						{
							callaza_lsTest = callaza_lobjDT.GetValue("1", cntRows).ToString();
							if (callaza_lsTest == "")
							{
								callaza_lbZleIC = true;
								callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
								callaza_odelovac = ", ";
							}
						}

						if (callaza_lsSekcia == "A.1" || callaza_lsSekcia == "A.2" || callaza_lsSekcia == "B.1" || callaza_lsSekcia == "B.2" || callaza_lsSekcia == "C.1" || callaza_lsSekcia == "C.2")
						{
							callaza_lsTest = callaza_lobjDT.GetValue("2", cntRows).ToString();
							if (callaza_lsTest == "")
							{
								callaza_lbZleIC = true;
								callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
								callaza_odelovac = ", ";
							}
							else if (callaza_lsTest.IndexOf(" ") > -1)
							{
								callaza_lbZleIC = true;
								callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
								callaza_odelovac = ", ";
							}
						}

						if (callaza_lsSekcia == "A.1" || callaza_lsSekcia == "A.2" || callaza_lsSekcia == "B.1" || callaza_lsSekcia == "B.2")
						{
							// A null column 3 counts as an empty one and sets the flag that later
							// forbids continuing.
							if (callaza_lobjDT.GetValue("3", cntRows) != null)
							{
								callaza_lsTest = callaza_lobjDT.GetValue("3", cntRows).ToString();
								if (callaza_lsTest == "")
								{
									callaza_lbActionLogInfoNeexistujeIC = true;
									callaza_lbZleIC = true;
									callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
									callaza_odelovac = ", ";
								}
							}
							else
							{
								callaza_lbActionLogInfoNeexistujeIC = true;
								callaza_lbZleIC = true;
								callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
								callaza_odelovac = ", ";
							}
						}

						if (callaza_lsSekcia == "C.1" || callaza_lsSekcia == "C.2")
						{
							callaza_lsTest = callaza_lobjDT.GetValue("3", cntRows).ToString();
							if (callaza_lsTest == "")
							{
								callaza_lbZleIC = true;
								callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
								callaza_odelovac = ", ";
							}
							else if (callaza_lsTest.IndexOf(" ") > -1)
							{
								callaza_lbZleIC = true;
								callaza_polozky += callaza_odelovac + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
								callaza_odelovac = ", ";
							}
						}

						// A faulty row's entry names the section and its UZ value, then columns 1
						// and 2. For A.1 to B.2 it adds column 3 as dd.MM.yyyy, unless that value
						// is empty or "0". The collected messages come last.
						if (callaza_lbZleIC)
						{
							callaza_lsTest = callaza_lobjDT.GetValue("UZ", cntRows).ToString();
							callaza_sLogMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_lsSekcia + ", UZ=" + callaza_lsTest;

							switch (callaza_lsSekcia)
							{
								case "A.1":
								case "A.2":
								case "B.1":
								case "B.2":
									callaza_lsTest = callaza_lobjDT.GetValue("1", cntRows).ToString();
									callaza_sLogMessage += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_lsTest;
									callaza_lsTest = callaza_lobjDT.GetValue("2", cntRows).ToString();
									callaza_sLogMessage += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_lsTest;
									callaza_lsTest = "";
									if (callaza_lobjDT.GetValue("3", cntRows) != null)
									{
										callaza_lsTest = callaza_lobjDT.GetValue("3", cntRows).ToString();
										if (callaza_lsTest != "" && callaza_lsTest != "0")
										{
											// Convert.ToDateTime uses the current culture. Text
											// that is not a date throws, and the outer catch
											// rethrows it with the method name.
											callaza_ldDate = Convert.ToDateTime(callaza_lsTest);
											callaza_lsTest = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_ldDate, "dd.MM.yyyy");
										}
									}
									callaza_sLogMessage += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_lsTest;
									break;

								case "C.1":
								case "C.2":
									callaza_lsTest = callaza_lobjDT.GetValue("1", cntRows).ToString();
									callaza_sLogMessage += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_lsTest;
									callaza_lsTest = callaza_lobjDT.GetValue("2", cntRows).ToString();
									callaza_sLogMessage += CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_lsTest;
									break;
							}

							// Vytvorenie subora s chybne zadanymi
							callaza_liCountChybne++;
							callaza_alChybne.Add(callaza_sLogMessage + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_polozky);
						}
					}
				}

				if (callaza_liCountChybne > 0)
				{
					callaza_lbReturnOK = false;
					// When the reports directory does not exist, only a message is shown and no
					// file is written, but the continue decision below still follows.
					if (!CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath))
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
						callaza_i_sErrMsg += "\r\n";
						callaza_i_sErrMsg += CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");

					}
					else
					{
						CALLAZA_m_ZapisDoSuboruChybne(callaza_lsOutputFile, callaza_alChybne);
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
						callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_lsOutputFile);

						// MessageBox returns the 1-based index of the pressed button, so 1 means
						// the first button, Yes.
						if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
						{
							try
							{
								// The file name is quoted so paths with spaces reach Notepad as
								// one argument. A failure to start Notepad is ignored.
								Process.Start("notepad.exe", "\"" + callaza_lsOutputFile + "\"");
							}
							catch
							{
							}
						}
					}
					// Ak chyba datum v sekciach A.1 - B.2, pokracovat sa neda
					if (callaza_lbActionLogInfoNeexistujeIC)
					{
						CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
					}
					else if (this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
					{
						callaza_lbReturnOK = true;
					}
				}
			}
			catch (Exception ex)
			{
				callaza_lbReturnOK = false;
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + ex.Message);
			}
			return callaza_lbReturnOK;
		} // CALLAZA_m_KontrolaHodnot

		/// <summary>
		/// Writes one line per entry and overwrites any existing file, because the StreamWriter is
		/// opened without append. Finally closes the writer even when a write fails.
		/// </summary>
		private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
		{
			StreamWriter callaza_loSW = null;
			try
			{
				// Vytvorenie a otvorenie filestreamov
				callaza_loSW = new StreamWriter(callaza_a_sOutputFile);

				// Zapisanie chybne zadanych do suboru
				for (int callaza_i = 0; callaza_i < callaza_a_alChybne.Count; callaza_i++)
				{
					string callaza_lsTest = callaza_a_alChybne[callaza_i].ToString();
					callaza_loSW.WriteLine(callaza_lsTest);
				}
			}
			catch (Exception ex)
			{
				throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + ex.Message);
			}
			finally
			{
				if (callaza_loSW != null)
				{
					callaza_loSW.Close();
				}
			}
		} // CALLAZA_m_ZapisDoSuboruChybne

		/// <summary>
		/// Prints the document list for the parent's period using this form's template, company
		/// name, address, form number, time stamp and action suffix. The country is fixed to "SK"
		/// and the currency to "EUR". The status-bar message stays until finally clears it.
		/// </summary>
		private void CALLAZA_m_PrintZoznamDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				CALLAZA_TlacDPHZoznamDokladov callaza_loTlacDPHZD = new CALLAZA_TlacDPHZoznamDokladov(this.CALLAZA_p_Bussiness);
				callaza_loTlacDPHZD.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
				callaza_loTlacDPHZD.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
				callaza_loTlacDPHZD.CALLAZA_p_Adresa = this.CALLAZA_p_Adresa;
				callaza_loTlacDPHZD.CALLAZA_p_StatSablony = "SK";
				callaza_loTlacDPHZD.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_loTlacDPHZD.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				callaza_loTlacDPHZD.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;

				callaza_loTlacDPHZD.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", "");
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
			}
			finally
			{
				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		} // CALLAZA_m_PrintZoznamDokladov

		/// <summary>
		/// Freezes the form and starts the import on an STA thread. The worker unfreezes the form
		/// in its finally block.
		/// </summary>
		private void CALLAZA_m_LoadFromXML()
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				Thread callaza_loLoadXML = new Thread(CALLAZA_m_ThreadLoadFromXML);
				callaza_loLoadXML.SetApartmentState(ApartmentState.STA);
				callaza_loLoadXML.Start();
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + ex.Message);
			}
		} // CALLAZA_m_LoadFromXML
		/// <summary>
		/// Chooses the file from the reports directory when no output directory is set, or from the
		/// output directory when it exists. Otherwise it shows a message and loads nothing. A
		/// chosen file is loaded into the form by CALLAZA_Vykazy, every section total is
		/// recomputed, and the VAT number colours are reset.
		/// </summary>
		private void CALLAZA_m_ThreadLoadFromXML()
		{
			string callaza_lsOutputDir = string.Empty;
			string callaza_lsSelectedFile = string.Empty;
			try
			{
				callaza_i_bThreadLoadFromXML = true;
				callaza_lsOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

				if (callaza_lsOutputDir.Equals(string.Empty))
				{
					callaza_lsSelectedFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_lsOutputDir))
				{
					callaza_lsSelectedFile = this.CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_lsOutputDir + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
					this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_lsOutputDir), 1, "", "", "");
				}

				if (!callaza_lsSelectedFile.Equals(string.Empty))
				{
					this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

					CALLAZA_Vykazy callaza_loClsVykazy = new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness);
					callaza_loClsVykazy.CALLAZA_m_LoadVykaz2(this, base.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_lsSelectedFile, "kv_dph_2014");

					for (int callaza_i = 0; callaza_i < callaza_i_dtSekcie.Rows.Count; callaza_i++)
					{
						// The grid name is given, so each call recomputes all registered totals of
						// that grid, and the pane text i + 2 does not affect the lookup.
						CALLAZA_m_PrepocetCelkom((callaza_i + 2).ToString(), callaza_i_dtSekcie.Rows[callaza_i]["Sekcia"].ToString().Replace(".", ""), "", -1, 0);
					}

					// Sets filled VAT numbers back to black, so colours from an earlier check do
					// not carry over to imported values.
					this.CALLAZA_m_OdznacenieICDPH();
				}
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				callaza_i_bThreadLoadFromXML = false;
				this.CALLAZA_p_SboForm.Freeze(false);
				this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		} // CALLAZA_m_ThreadLoadFromXML

		/// <summary>
		/// Asks first. Only Yes, button 1, starts the check on an STA thread.
		/// </summary>
		private void CALLAZA_m_OverenieICDPH()
		{
			try
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
				callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
				if (this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
				{
					Thread callaza_loOverenieICDPH = new Thread(CALLAZA_m_ThreadOverenieICDPH);
					callaza_loOverenieICDPH.SetApartmentState(ApartmentState.STA);
					callaza_loOverenieICDPH.Start();
				}
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + ex.Message);
			}
		} // CALLAZA_m_OverenieICDPH
		/// <summary>
		/// Runs on its own STA thread and checks the VAT numbers in column 1 of sections A.1 to
		/// C.2. It leaves its loops as soon as closing clears callaza_i_bThreadOverenieICDPH.
		/// </summary>
		private void CALLAZA_m_ThreadOverenieICDPH()
		{
			callaza_i_bThreadOverenieICDPH = true;

			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				// The three buttons stay disabled until finally re-enables them. That happens only
				// when closing has not stopped the check.
				CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
				CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

				// Collects each VAT number of sections A.1 to C.2 once, leaving out empty ones and
				// those already in the add-on's valid list.
				ArrayList callaza_alICDPH = new ArrayList();

				SAPbouiCOM.DataTable callaza_lobjDT;
				string callaza_lsReadIC = "";
				string callaza_lsSekcia = "";
				string callaza_lsGrid = "";
				Item callaza_lobjGrid = null;

				for (int callaza_i = 0; callaza_i < callaza_i_dtSekcie.Rows.Count; callaza_i++)
				{
					if (!callaza_i_bThreadOverenieICDPH)
					{
						break;
					}

					callaza_lsSekcia = callaza_i_dtSekcie.Rows[callaza_i]["Sekcia"].ToString();
					if (callaza_lsSekcia != "A.1" && callaza_lsSekcia != "A.2" && callaza_lsSekcia != "B.1" && callaza_lsSekcia != "B.2" && callaza_lsSekcia != "C.1" && callaza_lsSekcia != "C.2")
						continue;

					callaza_lsGrid = callaza_lsSekcia.Replace(".", "");
					if (!callaza_i_bThreadOverenieICDPH)
					{
						break;
					}

					callaza_lobjDT = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lsGrid);
					callaza_lsReadIC = "";

					// Zacyklenie sa v datatabulke
					for (int callaza_r = 0; callaza_r < callaza_lobjDT.Rows.Count; callaza_r++)
					{
						callaza_lsReadIC = callaza_lobjDT.GetValue("1", callaza_r).ToString();
						if (callaza_lsReadIC == "")
							continue;

						if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_lsReadIC))
						{
							continue;
						}

						if (!callaza_alICDPH.Contains(callaza_lsReadIC))
						{
							callaza_alICDPH.Add(callaza_lsReadIC);
						}
					}
				}

				// Splits each number into a two-character country prefix and the rest, so "AB123"
				// gives "AB" and "123". Numbers of two characters or fewer go straight to the
				// invalid list without a service call.
				var callaza_loVATService = new CALLAZA_VatService();
				var callaza_lsCountry = "";
				var callaza_lsVATNumber = "";

				foreach (object callaza_loIC in callaza_alICDPH)
				{
					if (!callaza_i_bThreadOverenieICDPH)
					{
						break;
					}

					if (callaza_loIC.ToString().Length > 2)
					{
						callaza_lsCountry = callaza_loIC.ToString().Substring(0, 2);
						callaza_lsVATNumber = callaza_loIC.ToString().Substring(2, callaza_loIC.ToString().Length - 2);
						// Results go into the add-on's lists and outlive this form. Numbers found
						// valid are skipped by later checks, while invalid ones are queried again.
						if (callaza_loVATService.m_CheckVatService(callaza_lsCountry, callaza_lsVATNumber, out callaza_i_sErrMsg))
							CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_loIC);
						else
							CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(callaza_loIC);
					}
					else
					{
						CALLAZA_p_AddOn.CALLAZA_p_NEPlatneICDPH.Add(callaza_loIC);
					}
				}

				bool callaza_lbNEplatnost = false;
				bool callaza_lbPlatnost = false;
				// The form is frozen only while the check is still running, which matches the
				// unfreeze in finally that runs under the same condition.
				if (callaza_i_bThreadOverenieICDPH)
				{
					this.CALLAZA_p_SboForm.Freeze(true);
				}

				// Oznacenie neplatnych ICDPH
				for (int callaza_i = 0; callaza_i < callaza_i_dtSekcie.Rows.Count; callaza_i++)
				{
					if (!callaza_i_bThreadOverenieICDPH)
					{
						break;
					}

					callaza_lsSekcia = callaza_i_dtSekcie.Rows[callaza_i]["Sekcia"].ToString();
					if (callaza_lsSekcia != "A.1" && callaza_lsSekcia != "A.2" && callaza_lsSekcia != "B.1" && callaza_lsSekcia != "B.2" && callaza_lsSekcia != "C.1" && callaza_lsSekcia != "C.2")
						continue;

					callaza_lsGrid = callaza_lsSekcia.Replace(".", "");
					callaza_lobjGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lsGrid);
					Grid callaza_lsItemGrid = callaza_lobjGrid.Specific;
					callaza_lobjDT = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lsGrid);
					callaza_lsReadIC = "";
					int callaza_liColor = 0;

					// CommonSetting rows are 1-based, hence cntRows + 1. Column 1 holds the VAT
					// number being coloured.
					for (int cntRows = 0; cntRows < callaza_lobjDT.Rows.Count; cntRows++)
					{
						callaza_lsReadIC = callaza_lobjDT.GetValue("1", cntRows).ToString();
						if (callaza_lsReadIC != "")
						{
							if (!callaza_i_bThreadOverenieICDPH)
							{
								break;
							}

							if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_lsReadIC))
							{
								callaza_lbPlatnost = true;
								// Black has R, G and B all 0, so the OR gives 0. Red gives 255 | 0
								// | 0 = 255.
								callaza_liColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
								callaza_lsItemGrid.CommonSetting.SetCellFontColor(cntRows + 1, 1, callaza_liColor);
							}
							else
							{
								callaza_lbNEplatnost = true;
								callaza_liColor = System.Drawing.Color.Red.R | System.Drawing.Color.Red.G | System.Drawing.Color.Red.B;
								callaza_lsItemGrid.CommonSetting.SetCellFontColor(cntRows + 1, 1, callaza_liColor);
							}
						}
					}
				}

				// The first message means every filled number was valid and the second that some
				// were invalid. The third appears when no number was filled at all. None of them
				// is shown once closing has stopped the check.
				if (!callaza_lbNEplatnost && callaza_lbPlatnost && callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
				else if (callaza_lbNEplatnost && callaza_i_bThreadOverenieICDPH)
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
					CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
				else if (callaza_i_bThreadOverenieICDPH)
				{
					CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
				}
			}
			catch (Exception ex)
			{
				this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
			}
			finally
			{
				// When closing stopped the check, it skips the unfreeze and the button restore,
				// but the status bar below is cleared either way.
				if (callaza_i_bThreadOverenieICDPH)
				{
					this.CALLAZA_p_SboForm.Freeze(false);
					callaza_i_bThreadOverenieICDPH = false;

					CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
					CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
					// The export button gets back the load rule: enabled without a parent, or when
					// the parent's rounding flag is set.
					CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = (this.callaza_i_clsFDDPH12 == null || this.callaza_i_clsFDDPH12.CALLAZA_p_Zaokruhlovanie);
				}

				CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		} // CALLAZA_m_ThreadOverenieICDPH

		/// <summary>
		/// Sets the font of every filled VAT number in A.1 to C.2 back to black, colour 0. The
		/// import runs it after recomputing totals. Errors are rethrown with the method name.
		/// </summary>
		private void CALLAZA_m_OdznacenieICDPH()
		{
			try
			{
				ArrayList callaza_alICDPH = new ArrayList();

				SAPbouiCOM.DataTable callaza_lobjDT;
				string callaza_lsReadIC = "";
				string callaza_lsSekcia = "";
				string callaza_lsGrid = "";
				Item callaza_lobjGrid = null;

				for (int callaza_i = 0; callaza_i < callaza_i_dtSekcie.Rows.Count; callaza_i++)
				{
					callaza_lsSekcia = callaza_i_dtSekcie.Rows[callaza_i]["Sekcia"].ToString();
					if (callaza_lsSekcia != "A.1" && callaza_lsSekcia != "A.2" && callaza_lsSekcia != "B.1" && callaza_lsSekcia != "B.2" && callaza_lsSekcia != "C.1" && callaza_lsSekcia != "C.2")
						continue;

					callaza_lsGrid = callaza_lsSekcia.Replace(".", "");
					callaza_lobjGrid = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_lsGrid);
					Grid callaza_lsItemGrid = callaza_lobjGrid.Specific;
					callaza_lobjDT = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_lsGrid);

					callaza_lsReadIC = "";
					int callaza_liColor = 0;

					// Zacyklenie sa v datatabulke
					for (int cntRows = 0; cntRows < callaza_lobjDT.Rows.Count; cntRows++)
					{
						callaza_lsReadIC = callaza_lobjDT.GetValue("1", cntRows).ToString();
						if (callaza_lsReadIC != "")
						{
							callaza_liColor = System.Drawing.Color.Black.R | System.Drawing.Color.Black.G | System.Drawing.Color.Black.B;
							callaza_lsItemGrid.CommonSetting.SetCellFontColor(cntRows + 1, 1, callaza_liColor);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + ex.Message);
			}
		} // CALLAZA_m_OdznacenieICDPH
		#endregion
	}
}
