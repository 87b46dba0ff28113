/*
 * Shows a grouped grid and six summary values produced by one SQL script, whose filter values are
 * copied from the parent form that opened it. The constructor loads five SQL texts from the form's
 * XML source, a caption table and the parent's settings. CALLAZA_m_LoadForm then fills the
 * script's placeholders once and runs copies of it with action 1 to check for errors, 2 for the
 * grid rows and 4 for the totals, and closing the form runs it with 3. Captions from the table
 * serve as grid column names and as keys for the printed output. Buttons expand or collapse the
 * grid, print through CALLAZA_TlacSaldoKonto2007 in two layouts, and export a file through
 * CALLAZA_ExportSaldokontoAGPTT.
 */
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbouiCOM;
using System;
using System.Collections;
using System.Data;
using DataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;

namespace CALLAZA.LEGVYKAZY
{
	/// <summary>
	/// The opener must be a CALLAZA_FVSK2007, because the constructor reads its properties through
	/// CALLAZA_p_ParentFormFVSK2007.
	/// </summary>
	public class CALLAZA_FSK2007 : CALLAZA_Form
	{
		private CALLAZA_AddOn callaza_i_clsAddOn;

		/// <summary>
		/// Set from the base class's parent object with an as-cast, so it is null when the opener
		/// has another type.
		/// </summary>
		private CALLAZA_FVSK2007 callaza_i_clsFVSK2007;

		/// <summary>
		/// Fixed name used as the form key when looking up the export success message; error texts
		/// use the base CALLAZA_p_FormName instead.
		/// </summary>
		private string callaza_i_sFormName;

		/// <summary>
		/// Reused buffer for the localized message shown after a successful export.
		/// </summary>
		private string callaza_i_sErrMsg;

		/// <summary>
		/// Main script from entry 0 of the SQL source. CALLAZA_m_GenerujSaldokonto overwrites it
		/// with the filled version, and each caller then swaps in its action code on a copy.
		/// </summary>
		private string callaza_i_sSelectExecSaldokonto;

		/// <summary>
		/// Entries 1 and 2 of the SQL source are passed unchanged to the exporter.
		/// </summary>
		private string callaza_i_sSelectReportAGPTTHlavicka;

		private string callaza_i_sSelectReportAGPTTSubor;

		/// <summary>
		/// Entry 3 runs once at load, and a result of "1" is one condition for showing the export
		/// controls.
		/// </summary>
		private string callaza_i_sSelectReportAGPTTKonfiguracia;

		/// <summary>
		/// Entry 4, with the message language substituted, yields the caption table
		/// callaza_i_dtPopisy.
		/// </summary>
		private string callaza_i_sSelectPopisy;

		/// <summary>
		/// This and the following filter strings are copied from the parent once, in
		/// CALLAZA_m_SettingFormParams, and later substituted into the script.
		/// </summary>
		private string callaza_i_sDatum;

		private string callaza_i_sICO;

		private string callaza_i_sKodOP;

		private string callaza_i_sNazovOP;

		private string callaza_i_sDodavateliaOdberatelia;

		private string callaza_i_sPoDokladoch;

		private string callaza_i_sZalohy;

		private string callaza_i_sPohladavkyZavazky;

		/// <summary>
		/// Comma-terminated list of the parent's day intervals, with 0 written as an empty entry.
		/// </summary>
		private string callaza_i_sHodInterval;

		/// <summary>
		/// Number of intervals, which is also the number of Int0, Int1, … caption keys.
		/// </summary>
		private int callaza_i_iPocInterval;

		private string callaza_i_sPrehodVarSymbol;

		private string callaza_i_sTriedenie;

		private string callaza_i_sVystup;

		private string callaza_i_sCasovaZnacka;

		/// <summary>
		/// Maps internal column keys to localized captions and is passed by reference to both print
		/// routines.
		/// </summary>
		private Hashtable callaza_i_htNazvyStlpcov;

		/// <summary>
		/// Column layout for the second print layout. It is rebuilt from the visible grid columns
		/// before each print.
		/// </summary>
		private DataTable callaza_i_dtParametreStlpcov;

		/// <summary>
		/// Line length passed to the second print layout and fallback width for column types
		/// without their own rule.
		/// </summary>
		private int callaza_i_iDlzkaRiadka;

        private bool callaza_i_bSettingFormParams;

		/// <summary>
		/// Assigned only in CALLAZA_m_NaplnGrid, so the collapse, combo, link and print handlers
		/// require the grid to have been filled.
		/// </summary>
		private Grid callaza_i_sboGridSK;

		/// <summary>
		/// Caption table whose rows are keyed by U_CALLAZA_ITM for labels or U_CALLAZA_COL for
		/// columns, with the text in U_CALLAZA_OBS.
		/// </summary>
		private DataTable callaza_i_dtPopisy;

		/// <summary>
		/// Caption of the account column. The link handlers compare it with the clicked column's
		/// UID.
		/// </summary>
		private string callaza_i_sPopisUcetHK;

		/// <summary>
		/// Copied from the add-on. The link handlers redirect account links only when it is "2".
		/// </summary>
		private string callaza_i_sVyberCislaUctov;

		private string callaza_i_sFormNumber;

		private string callaza_i_sUcet;

		/// <summary>
		/// "M" or "P", the last letter of the export option pressed most recently.
		/// </summary>
		private string callaza_i_sExportTyp;

        /// <summary>
        /// Scratch column reference shared by both link handlers.
        /// </summary>
        private EditTextColumn callaza_i_sboEditCol;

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

		public CALLAZA_FVSK2007 CALLAZA_p_ParentFormFVSK2007
		{
			get
			{
				return callaza_i_clsFVSK2007;
			}
		}

		/// <summary>
		/// Order matters. The parent must be resolved before parameters are read, and the caption
		/// table must be loaded before the account caption is taken from it. That caption row must
		/// exist, because Select returns an empty array otherwise and the [0] index throws.
		/// </summary>
		public CALLAZA_FSK2007(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
			: base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
			callaza_i_sFormName = "CALLAZA_FSK2007";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_sSelectExecSaldokonto = string.Empty;
            callaza_i_sSelectReportAGPTTHlavicka = string.Empty;
            callaza_i_sSelectReportAGPTTSubor = string.Empty;
            callaza_i_sSelectReportAGPTTKonfiguracia = string.Empty;
            callaza_i_sSelectPopisy = string.Empty;
            callaza_i_sDatum = string.Empty;
			callaza_i_sICO = string.Empty;
            callaza_i_sKodOP = string.Empty;
            callaza_i_sNazovOP = string.Empty;
            callaza_i_sDodavateliaOdberatelia = string.Empty;
            callaza_i_sPoDokladoch = string.Empty;
            callaza_i_sZalohy = string.Empty;
            callaza_i_sPohladavkyZavazky = string.Empty;
            callaza_i_sHodInterval = string.Empty;
            callaza_i_sPrehodVarSymbol = string.Empty;
            callaza_i_sTriedenie = string.Empty;
            callaza_i_sVystup = string.Empty;
            callaza_i_sCasovaZnacka = string.Empty;
            callaza_i_htNazvyStlpcov = new Hashtable();
            callaza_i_dtParametreStlpcov = new DataTable("ParametreStlpcov");
            callaza_i_iDlzkaRiadka = 179;
			callaza_i_bSettingFormParams = true;
            callaza_i_sPopisUcetHK = "";
			callaza_i_sVyberCislaUctov = "";
			callaza_i_sFormNumber = "";
			callaza_i_sUcet = "";
			callaza_i_sExportTyp = string.Empty;
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			// Resolves the parent first, because CALLAZA_m_SettingFormParams reads all its values
			// from it.
			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormSelects();
			// Fills callaza_i_dtPopisy by reference with the caption rows for the message
			// language.
			CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPopisy, ref callaza_i_dtPopisy, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
			callaza_i_sPopisUcetHK = callaza_i_dtPopisy.Select("U_CALLAZA_COL='UcetHK'")[0]["U_CALLAZA_OBS"].ToString();
			callaza_i_sVyberCislaUctov = CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov;
			// Must run after callaza_i_dtPopisy is loaded. The Rows.Count check below depends on
			// it, and a failed check is what makes the load event close the form.
			CALLAZA_m_SettingFormParams();
		}

        private void CALLAZA_m_SettingParentForms()
		{
			callaza_i_clsFVSK2007 = base.CALLAZA_p_ParentObject as CALLAZA_FVSK2007;
		}

		private void CALLAZA_m_SettingFormSelects()
		{
			// Entry 0 gets the namespace prefix, add-on code, language and CLCEx value substituted
			// now. The filter placeholders wait until the form loads.
			callaza_i_sSelectExecSaldokonto = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0);
			callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("PrefixNamespace", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace);
			callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("AddOnCode", CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
			callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Lng", CALLAZA_Lang.CALLAZA_p_MessagesLng);
			callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_CLC", CALLAZA_p_AddOn.CALLAZA_p_CLCEx);
			callaza_i_sSelectReportAGPTTHlavicka = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
			callaza_i_sSelectReportAGPTTSubor = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectReportAGPTTKonfiguracia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectPopisy = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectPopisy = callaza_i_sSelectPopisy.Replace("callaza_parameter1", CALLAZA_Lang.CALLAZA_p_MessagesLng);
		}

		/// <summary>
		/// Must run once per instance. A second call would add duplicate DataTable columns and
		/// Hashtable keys, both of which throw, and would append to callaza_i_sHodInterval again.
		/// </summary>
		private void CALLAZA_m_SettingFormParams()
		{
			try
			{
                // Stays true unless the description table comes back empty. CALLAZA_m_LoadForm
                // reads this flag and closes the form when it is false.
                callaza_i_bSettingFormParams = true;
                callaza_i_sDatum = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Datum;
				callaza_i_sICO = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_ICO;
				callaza_i_sKodOP = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_KodOP;
				callaza_i_sNazovOP = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_NazovOP;
				callaza_i_sDodavateliaOdberatelia = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_DodavateliaOdberatelia;
				callaza_i_sPoDokladoch = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PoDokladoch;
				callaza_i_sZalohy = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Zalohy;
				callaza_i_sPohladavkyZavazky = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PohladavkyZavazky;
				// Example: intervals 30, 60 and 0 give "30,60,," with a count of 3, and the
				// trailing comma is always present.
				for (int i = 0; i < CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni.Count; i++)
                {
					callaza_i_sHodInterval += ((CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni[i].ToString() != "0") ? CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni[i].ToString() : "") + ",";
                }
				callaza_i_iPocInterval = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyDni.Count;
				callaza_i_sPrehodVarSymbol = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PrehodVarSymbol;
				callaza_i_sTriedenie = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Triedenie;
				callaza_i_sVystup = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Vystup;
				callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_CasovaZnacka;
                // Schema for the print column layout. Rows are added later by
                // CALLAZA_m_NastavParametreVystupu.
                callaza_i_dtParametreStlpcov.Columns.Add("Nazov", typeof(string));
                callaza_i_dtParametreStlpcov.Columns.Add("Dlzka", typeof(int));
                callaza_i_dtParametreStlpcov.Columns.Add("Typ", typeof(string));
                callaza_i_dtParametreStlpcov.Columns.Add("Riadok", typeof(int));
                if (callaza_i_dtPopisy.Rows.Count > 0)
				{
					// Labels come from ITM rows and column captions from COL rows. Each key must
					// exist in the caption table, or the [0] index throws and the error is
					// rewrapped below.
					callaza_i_htNazvyStlpcov.Add("ICOOP", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='ICOOP'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("SkupinaOP", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='SkupinaOP'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Sledovanie", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Sledovanie'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("TypDokladov", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='TypDokladov'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("ZalohFakt", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='ZalohFakt'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Vytlacil", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Vytlacil'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Strana", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Strana'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("VytlacDna", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='VytlacDna'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Saldokonto", callaza_i_dtPopisy.Select("U_CALLAZA_ITM='Saldokonto'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("ICO", callaza_i_dtPopisy.Select("U_CALLAZA_COL='ICO'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("KodOP", callaza_i_dtPopisy.Select("U_CALLAZA_COL='KodOP'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("NazovOP", callaza_i_dtPopisy.Select("U_CALLAZA_COL='NazovOP'")[0]["U_CALLAZA_OBS"].ToString());
					// Reuses the caption read in the constructor instead of querying the table
					// again.
					callaza_i_htNazvyStlpcov.Add("UcetHK", callaza_i_sPopisUcetHK);
					callaza_i_htNazvyStlpcov.Add("VarSymbol", callaza_i_dtPopisy.Select("U_CALLAZA_COL='VarSymbol'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Doklad", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Doklad'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("InterCis", callaza_i_dtPopisy.Select("U_CALLAZA_COL='InterCis'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("DatumUct", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DatumUct'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("DatumSplat", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DatumSplat'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("DniPoSplat", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DniPoSplat'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Poznamka", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Poznamka'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Celkom", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Celkom'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Vyrovnane", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Vyrovnane'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("Zostatok", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Zostatok'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("TypDokl", callaza_i_dtPopisy.Select("U_CALLAZA_COL='TypDokl'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("FCCelkom", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCCelkom'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("FCVyrovnane", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCVyrovnane'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("FCZostatok", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCZostatok'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("FCMena", callaza_i_dtPopisy.Select("U_CALLAZA_COL='FCMena'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("TransId", callaza_i_dtPopisy.Select("U_CALLAZA_COL='TransId'")[0]["U_CALLAZA_OBS"].ToString());
					callaza_i_htNazvyStlpcov.Add("CisUctDen", callaza_i_dtPopisy.Select("U_CALLAZA_COL='CisUctDen'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("DatVyrov", callaza_i_dtPopisy.Select("U_CALLAZA_COL='DatVyrov'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("CisVyrov", callaza_i_dtPopisy.Select("U_CALLAZA_COL='CisVyrov'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("Tried", callaza_i_dtPopisy.Select("U_CALLAZA_COL='Tried'")[0]["U_CALLAZA_OBS"].ToString());
                    callaza_i_htNazvyStlpcov.Add("KUcet", callaza_i_dtPopisy.Select("U_CALLAZA_COL='KUcet'")[0]["U_CALLAZA_OBS"].ToString());

                    // Interval captions get keys Int0 up to Int(count-1), taken from the parent's
                    // description list at the same index.
                    for (int j = 0; j < callaza_i_iPocInterval; j++)
					{
						callaza_i_htNazvyStlpcov.Add("Int" + j, CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_IntervalyPopis[j].ToString());
					}
				}
				else
                {
                    callaza_i_bSettingFormParams = false;
                    // Only shows the localized message. The form is closed later, in
                    // CALLAZA_m_LoadForm.
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_SettingFormParams_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
                }
            }
			catch (Exception ex)
			{
				// Rewraps the error with the form and method name, keeping only the inner
				// exception's message.
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SettingFormParams :: " + ex.Message);
			}
		}

		protected override void CALLAZA_m_FormLoadEvent()
		{
			// Builds the form content before the base load handling runs.
			CALLAZA_m_LoadForm();
			base.CALLAZA_m_FormLoadEvent();
		}

		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Each button maps to one action, and the base handler runs afterwards for every item.
			switch (pVal.ItemUID)
			{
			case "CALLAZA_BRB":
				// CALLAZA_BRB expands every group (false means expand), and CALLAZA_BZB collapses
				// them.
				CALLAZA_m_CollapseGrid(false);
				break;
			case "CALLAZA_BZB":
				CALLAZA_m_CollapseGrid(true);
				break;
			case "CALLAZA_BTL":
				CALLAZA_m_TlacSaldoKonto();
                break;
            case "CALLAZA_BTL2":
				// The column layout must be rebuilt from the currently visible columns before the
				// second print layout reads it.
				CALLAZA_m_NastavParametreVystupu();
				CALLAZA_m_TlacSaldoKonto01();
				break;
			case "CALLAZA_BEXP":
				CALLAZA_m_GenerujReportAGPTT();
				break;
			case "CALLAZA_OEXM":
			case "CALLAZA_OEXP":
				// Takes the last character of the UID, so CALLAZA_OEXM gives "M" and CALLAZA_OEXP
				// gives "P".
				callaza_i_sExportTyp = pVal.ItemUID.Substring(pVal.ItemUID.Length - 1, 1);
				break;
			}
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Runs the filled script with action 3 before the form closes. The bare placeholder
			// text is replaced here, so any quotes around it in the script stay in place.
			CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_i_sSelectExecSaldokonto.Replace("callaza_Akcia", "3"));
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			if (pVal.ItemUID == "CALLAZA_CUZ")
			{
				// Reapplies the combo's value as the grid's grouping depth. A non-numeric value
				// throws from int.Parse.
				callaza_i_sboGridSK.CollapseLevel = int.Parse(base.CALLAZA_p_Items["CALLAZA_CUZ"].CALLAZA_p_ValueConverted);
			}
			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// For the account caption column in mode "2", this opens the link of the AcctCode column
		/// on the same row instead. It then clears the caption column's link type while the event
		/// continues, and the after-action handler restores it.
		/// </summary>
		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// Starts true so the finally block unfreezes the form only when this handler froze it.
			bool visible = true;
			try
			{
				if (pVal.ColUID == callaza_i_sPopisUcetHK && callaza_i_sVyberCislaUctov == "2")
				{
					visible = callaza_i_sboGridSK.Columns.Item("AcctCode").Visible;
					// A hidden AcctCode column is shown under a freeze just for the press and
					// hidden again right after, so the change is not redrawn.
					if (!visible)
					{
						CALLAZA_p_SboForm.Freeze(true);
						callaza_i_sboGridSK.Columns.Item("AcctCode").Visible = true;
					}
					callaza_i_sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item("AcctCode");
					callaza_i_sboEditCol.PressLink(pVal.Row);
					if (!visible)
					{
						callaza_i_sboGridSK.Columns.Item("AcctCode").Visible = false;
					}
					callaza_i_sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_sPopisUcetHK);
					callaza_i_sboEditCol.LinkedObjectType = "";
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				if (!visible)
				{
					CALLAZA_p_SboForm.Freeze(false);
				}
			}
			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Runs after the link event and sets the caption column's link type back to "1", the value
		/// CALLAZA_m_NaplnGrid gives it.
		/// </summary>
		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				if (pVal.ColUID == callaza_i_sPopisUcetHK && callaza_i_sVyberCislaUctov == "2")
				{
					CALLAZA_p_SboForm.Freeze(true);
					callaza_i_sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_sPopisUcetHK);
					callaza_i_sboEditCol.LinkedObjectType = "1";
				}
			}
			catch (Exception ex)
			{
				CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
			}
			finally
			{
				// Repeats the try block's condition so the form is unfrozen only when it was
				// frozen there.
				if (pVal.ColUID == callaza_i_sPopisUcetHK && callaza_i_sVyberCislaUctov == "2")
				{
					CALLAZA_p_SboForm.Freeze(false);
				}
			}
			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		private void CALLAZA_m_LoadForm()
		{
			try
			{
                // Set false in CALLAZA_m_SettingFormParams when the caption table was empty, in
                // which case nothing else is built.
                if (!callaza_i_bSettingFormParams)
                {
					CALLAZA_p_SboForm.Close();
				}
				else
				{
					// All six toolbar switches are passed false.
					CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
					if (CALLAZA_p_ParentFormFVSK2007 != null)
					{
						CALLAZA_p_SboForm.Freeze(true);
						base.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_ValueConverted;
						base.CALLAZA_p_Items["CALLAZA_EKOP"].CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items["CALLAZA_EKOP"].CALLAZA_p_ValueConverted;
						base.CALLAZA_p_Items["CALLAZA_ENOP"].CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items["CALLAZA_ENOP"].CALLAZA_p_ValueConverted;
						base.CALLAZA_p_Items["CALLAZA_EDAT"].CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items["CALLAZA_EDAT"].CALLAZA_p_ValueConverted;
						// The combo CALLAZA_CUZ takes the parent's CALLAZA_CSKUR value and
						// CALLAZA_EACC takes CALLAZA_CACC. The other fields copy the parent item
						// with the same UID.
						base.CALLAZA_p_Items["CALLAZA_CUZ"].CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items["CALLAZA_CSKUR"].CALLAZA_p_ValueConverted;
						base.CALLAZA_p_Items["CALLAZA_EACC"].CALLAZA_p_ValueConverted = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Items["CALLAZA_CACC"].CALLAZA_p_ValueConverted;
						// The non-short-circuit & makes the configuration query run even when the
						// parent's mode is not "A". The export controls appear only when the query
						// returns "1" and the mode is "A".
						if (CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectReportAGPTTKonfiguracia) == "1" & CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_PoDokladoch.Equals("A"))
						{
							base.CALLAZA_p_Items["CALLAZA_LEXT"].CALLAZA_p_SboItem.Visible = true;
							base.CALLAZA_p_Items["CALLAZA_OEXM"].CALLAZA_p_SboItem.Visible = true;
							// Clicking the "M" option at load sets callaza_i_sExportTyp through
							// the item-pressed handler before any export is requested.
							base.CALLAZA_p_Items["CALLAZA_OEXM"].CALLAZA_m_Click();
							base.CALLAZA_p_Items["CALLAZA_OEXP"].CALLAZA_p_SboItem.Visible = true;
							base.CALLAZA_p_Items["CALLAZA_BEXP"].CALLAZA_p_SboItem.Visible = true;
						}
						// In background mode the parent's form number identifies the generated
						// data instead of this form's UID. That value replaces callaza_FormUID in
						// the script.
						if (callaza_i_clsFVSK2007.CALLAZA_p_GenerovatVPozadi)
						{
							callaza_i_sFormNumber = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_FormNumber.ToString();
						}
						else
						{
							callaza_i_sFormNumber = CALLAZA_p_SboForm.UniqueID;
						}
						callaza_i_sUcet = CALLAZA_p_ParentFormFVSK2007.CALLAZA_p_Ucet;
						// Unfreezes before generation, and a second freeze covers only the grid
						// and totals.
						CALLAZA_p_SboForm.Freeze(false);
						CALLAZA_p_SboForm.Settings.Enabled = true;
						// When generation fails or the script reports an error, the grid and
						// totals stay empty.
						if (CALLAZA_m_GenerujSaldokonto())
						{
							CALLAZA_p_SboForm.Freeze(true);
							CALLAZA_m_NaplnGrid();
							CALLAZA_m_NaplnSumare();
							// Expands every group after CALLAZA_m_NaplnGrid has collapsed them, so
							// the form opens fully expanded.
							CALLAZA_m_CollapseGrid(false);
							CALLAZA_p_SboForm.Freeze(false);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
			}
		}

		/// <summary>
		/// Doubles single quotes for use inside SQL string literals, and null passes through.
		/// Example: a'b becomes a''b.
		/// </summary>
		private static string CALLAZA_m_EscapeSql(string callaza_a_sValue)
		{
			return callaza_a_sValue == null ? null : callaza_a_sValue.Replace("'", "''");
		}

		/// <summary>
		/// Substitutes all filter placeholders into callaza_i_sSelectExecSaldokonto and stores the
		/// result back in the field. Every later action reuses this filled script and changes only
		/// the callaza_Akcia placeholder per call, without storing it. The method returns true when
		/// the data is ready for the grid.
		/// </summary>
		private bool CALLAZA_m_GenerujSaldokonto()
		{
			bool dataReady = false;
			DataTable outputTable = null;
			try
			{
				// callaza_i_sDatum must be a yyyyMMdd string. Characters 0–3 are the year, 4–5 the
				// month and 6–7 the day. Anything shorter than 8 characters throws
				// ArgumentOutOfRangeException.
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Day", callaza_i_sDatum.Substring(6, 2));
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Month", callaza_i_sDatum.Substring(4, 2));
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Year", callaza_i_sDatum.Substring(0, 4));
				// A null value comes back null from CALLAZA_m_EscapeSql, and String.Replace then
				// removes the placeholder.
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_ICO", CALLAZA_m_EscapeSql(callaza_i_sICO));
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_KodOp", CALLAZA_m_EscapeSql(callaza_i_sKodOP));
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_CardName", CALLAZA_m_EscapeSql(callaza_i_sNazovOP));
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_DodOdb", callaza_i_sDodavateliaOdberatelia);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Detail", callaza_i_sPoDokladoch);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Zalohy", callaza_i_sZalohy);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_PohZav", callaza_i_sPohladavkyZavazky);
				// Inserts the comma list built in CALLAZA_m_SettingFormParams, for example 30,60,,
				// alongside a count of 3.
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_HodInterval", callaza_i_sHodInterval);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_PocInterval", callaza_i_iPocInterval.ToString());
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_PrehodVS", callaza_i_sPrehodVarSymbol);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Tried", callaza_i_sTriedenie);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Vystup", callaza_i_sVystup);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_FormUID", callaza_i_sFormNumber);
				callaza_i_sSelectExecSaldokonto = callaza_i_sSelectExecSaldokonto.Replace("callaza_Ucet", CALLAZA_m_EscapeSql(callaza_i_sUcet));
				// In background mode action 1 is not run here. The method reports the data as
				// ready, and the grid reads it with action 2 under the parent's form number.
				if (callaza_i_clsFVSK2007.CALLAZA_p_GenerovatVPozadi)
				{
					dataReady = true;
				}
				else
				{
					// Action 1 runs on a copy, so the stored script keeps its callaza_Akcia
					// placeholder for later actions.
					CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecSaldokonto.Replace("callaza_Akcia", "1"), ref outputTable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
					// The script reports failure through a CALLAZA_ErrCode column instead of an
					// exception. Its first row's CALLAZA_ErrMsg is shown, and the method returns
					// false.
					if (outputTable.Columns.Contains("CALLAZA_ErrCode"))
					{
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(outputTable.Rows[0]["CALLAZA_ErrMsg"].ToString());
					}
					else
					{
						dataReady = true;
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				// The ADO.NET table is disposed whether or not generation succeeded.
				if (outputTable != null)
				{
					outputTable.Dispose();
				}
			}
			return dataReady;
		}

		/// <summary>
		/// The grid columns are looked up by the localized captions taken from callaza_i_dtPopisy.
		/// Those captions must match the column names returned by action 2.
		/// </summary>
		private void CALLAZA_m_NaplnGrid()
		{
			try
			{
				// Adds a form-level DataTable named Saldokonto as the grid's source. This runs
				// only once per form, from the load sequence.
				callaza_i_sboGridSK = (Grid)CALLAZA_p_SboForm.Items.Item("CALLAZA_GSK").Specific;
				CALLAZA_p_SboForm.DataSources.DataTables.Add("Saldokonto");
				// The quoted placeholder, quotes included, is replaced by a bare 2, so the script
				// text must contain 'callaza_Akcia' in quotes for this to match.
				CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").ExecuteQuery(callaza_i_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "2"));
				callaza_i_sboGridSK.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto");
				// Sort mode "1" sets the PodlaNazvuOP caption column to width 100, and any other
				// value sets the PodlaICO caption column instead.
				if (callaza_i_sTriedenie.Equals("1"))
				{
					callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='PodlaNazvuOP'")[0]["U_CALLAZA_OBS"].ToString()).Width = 100;
				}
				else
				{
					callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='PodlaICO'")[0]["U_CALLAZA_OBS"].ToString()).Width = 100;
				}
				// The initial grouping depth comes from the combo, which was copied from the
				// parent's CALLAZA_CSKUR. It must parse as an integer.
				callaza_i_sboGridSK.CollapseLevel = int.Parse(base.CALLAZA_p_Items["CALLAZA_CUZ"].CALLAZA_p_ValueConverted);
				// Collapses right after the depth is set, and CALLAZA_m_LoadForm expands again
				// afterwards.
				callaza_i_sboGridSK.Rows.CollapseAll();
                // Every column is made read-only.
                for (int i = 0; i < callaza_i_sboGridSK.Columns.Count; i++)
				{
					callaza_i_sboGridSK.Columns.Item(i).Editable = false;
				}
				// Link types are set by caption on the partner code, TransId and account columns,
				// and on the hidden AcctCode column that the link handlers press.
				EditTextColumn sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='KodOP'")[0]["U_CALLAZA_OBS"].ToString());
				sboEditCol.LinkedObjectType = "2";
				sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_dtPopisy.Select("U_CALLAZA_COL='TransId'")[0]["U_CALLAZA_OBS"].ToString());
				sboEditCol.LinkedObjectType = "30";
				sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item(callaza_i_sPopisUcetHK);
				sboEditCol.LinkedObjectType = "1";
				// AcctCode stays in the grid but hidden, and the link handlers show it briefly to
				// press its link.
				callaza_i_sboGridSK.Columns.Item("AcctCode").Visible = false;
				sboEditCol = (EditTextColumn)callaza_i_sboGridSK.Columns.Item("AcctCode");
				sboEditCol.LinkedObjectType = "1";
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		private void CALLAZA_m_NaplnSumare()
		{
			DataTable outputTable = null;
			try
			{
                // Action 4 returns the totals, using the same quoted-placeholder replacement as
                // the grid query.
                CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectExecSaldokonto.Replace("'callaza_Akcia'", "4"), ref outputTable, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
				// Only a result of exactly one row is used, so zero or several rows leave the six
				// fields unchanged.
				if (outputTable.Rows.Count.Equals(1))
				{
					// Each field takes the result column whose name matches its item UID.
					base.CALLAZA_p_Items["CALLAZA_ESP"].CALLAZA_p_ValueConverted = outputTable.Rows[0]["CALLAZA_ESP"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ESZ"].CALLAZA_p_ValueConverted = outputTable.Rows[0]["CALLAZA_ESZ"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ESC"].CALLAZA_p_ValueConverted = outputTable.Rows[0]["CALLAZA_ESC"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ESPP"].CALLAZA_p_ValueConverted = outputTable.Rows[0]["CALLAZA_ESPP"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ESPZ"].CALLAZA_p_ValueConverted = outputTable.Rows[0]["CALLAZA_ESPZ"].ToString();
					base.CALLAZA_p_Items["CALLAZA_ESPC"].CALLAZA_p_ValueConverted = outputTable.Rows[0]["CALLAZA_ESPC"].ToString();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				if (outputTable != null)
				{
					outputTable.Dispose();
				}
			}
		}

		private void CALLAZA_m_TlacSaldoKonto()
		{
			try
			{
				// Creates a new printer object for each press, built on the shared business layer.
				CALLAZA_TlacSaldoKonto2007 tlacSaldoKonto = new CALLAZA_TlacSaldoKonto2007(CALLAZA_p_Bussiness);
                // The status bar text set here is cleared by the finally block, even when printing
                // throws.
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), (BoMessageTime)20, BoStatusBarMessageType.smt_Warning);
                // Passes the filled script, so the printout uses the same filters as the grid, and
                // the captions go by reference.
                tlacSaldoKonto.CALLAZA_m_TlacSaldoKonto(callaza_i_sDatum, callaza_i_sICO, callaza_i_sKodOP, callaza_i_sNazovOP, callaza_i_sDodavateliaOdberatelia, callaza_i_sPohladavkyZavazky, callaza_i_sZalohy, ref callaza_i_htNazvyStlpcov, callaza_i_sSelectExecSaldokonto, callaza_i_sUcet);
            }
			catch (Exception ex)
			{
                  throw ex;
            }
			finally
			{
                CALLAZA_p_SboApplication.StatusBar.SetText("", (BoMessageTime)5, BoStatusBarMessageType.smt_None);
            }
		}

		private void CALLAZA_m_TlacSaldoKonto01()
		{
			try
			{
				CALLAZA_TlacSaldoKonto2007 tlacSaldoKonto = new CALLAZA_TlacSaldoKonto2007(CALLAZA_p_Bussiness);
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), (BoMessageTime)20, BoStatusBarMessageType.smt_Warning);
                // Same arguments as the first layout, plus the column layout and the 179-character
                // line length.
                tlacSaldoKonto.CALLAZA_m_TlacSaldoKonto01(callaza_i_sDatum, callaza_i_sICO, callaza_i_sKodOP, callaza_i_sNazovOP, callaza_i_sDodavateliaOdberatelia, callaza_i_sPohladavkyZavazky, callaza_i_sZalohy, callaza_i_dtParametreStlpcov, callaza_i_iDlzkaRiadka, ref callaza_i_htNazvyStlpcov, callaza_i_sSelectExecSaldokonto, callaza_i_sUcet);
            }
			catch (Exception ex)
			{
                  throw ex;
            }
			finally
			{
                CALLAZA_p_SboApplication.StatusBar.SetText("", (BoMessageTime)5, BoStatusBarMessageType.smt_None);
            }
		}

		private void CALLAZA_m_NastavParametreVystupu()
		{
			// Rebuilt from scratch each time, so only the currently visible columns appear.
			callaza_i_dtParametreStlpcov.Rows.Clear();
			// Starts at index 1, so the first grid column never appears in the layout. It assumes
			// grid column i matches data table column i.
			for (int i = 1; i < callaza_i_sboGridSK.Columns.Count; i++)
			{
				if (callaza_i_sboGridSK.Columns.Item(i).Visible)
				{
					DataRow dr = callaza_i_dtParametreStlpcov.NewRow();
					dr["Nazov"] = callaza_i_sboGridSK.Columns.Item(i).UniqueID;
					dr["Typ"] = CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(i).Type.ToString();
					switch (CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(i).Type)
					{
					case BoFieldsType.ft_AlphaNumeric:
						// Width is the larger of the caption length and the field's maximum
						// length. For example, a 6-character caption over a 20-character field
						// gives 20.
						dr["Dlzka"] = ((callaza_i_sboGridSK.Columns.Item(i).UniqueID.Length > CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(i).MaxLength) ? callaza_i_sboGridSK.Columns.Item(i).UniqueID.Length : CALLAZA_p_SboForm.DataSources.DataTables.Item("Saldokonto").Columns.Item(i).MaxLength);
						break;
					case BoFieldsType.ft_Integer:
					case BoFieldsType.ft_ShortNumber:
						// Numbers get at least 20, and a 25-character caption gives 25.
						dr["Dlzka"] = ((callaza_i_sboGridSK.Columns.Item(i).UniqueID.Length > 20) ? callaza_i_sboGridSK.Columns.Item(i).UniqueID.Length : 20);
						break;
					case BoFieldsType.ft_Date:
						// Dates get at least 11, so a 10-character caption such as DatumSplat
						// gives 11.
						dr["Dlzka"] = ((callaza_i_sboGridSK.Columns.Item(i).UniqueID.Length > 11) ? callaza_i_sboGridSK.Columns.Item(i).UniqueID.Length : 11);
						break;
					default:
						// Other types use the full line length of 179.
						dr["Dlzka"] = callaza_i_iDlzkaRiadka;
						break;
					}
					callaza_i_dtParametreStlpcov.Rows.Add(dr);
				}
			}
		}

		/// <summary>
		/// Runs behind a freeze so the redraw happens once. The unfreeze always runs.
		/// </summary>
		private void CALLAZA_m_CollapseGrid(bool callaza_a_bCollapse)
		{
			try
			{
				CALLAZA_p_SboForm.Freeze(true);
				if (callaza_a_bCollapse)
				{
					callaza_i_sboGridSK.Rows.CollapseAll();
				}
				else
				{
					callaza_i_sboGridSK.Rows.ExpandAll();
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
				CALLAZA_p_SboForm.Freeze(false);
			}
		}

		/// <summary>
		/// Exports a file through CALLAZA_ExportSaldokontoAGPTT and, on success, shows the file
		/// name it reports back.
		/// </summary>
		private void CALLAZA_m_GenerujReportAGPTT()
		{
			string FileName = string.Empty;
			try
			{
				CALLAZA_ExportSaldokontoAGPTT callazaExportSaldokontoAgptt = new CALLAZA_ExportSaldokontoAGPTT(CALLAZA_p_Bussiness);
                CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_04"), (BoMessageTime)20, BoStatusBarMessageType.smt_Warning);
                // callaza_i_sExportTyp is "M" after load unless the P option was pressed, and
                // FileName comes back by reference. A false result shows no message here.
                if (callazaExportSaldokontoAgptt.CALLAZA_m_ExportSaldokontoAGPTT(callaza_i_sSelectReportAGPTTHlavicka, callaza_i_sDatum, callaza_i_sExportTyp, callaza_i_sSelectExecSaldokonto, callaza_i_sSelectReportAGPTTSubor, ref FileName))
				{
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_GenerujReportAGPTT_01");
					// The %par1% token in the localized text is replaced with the returned file
					// name.
					callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", FileName);
					CALLAZA_p_Bussiness.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
			finally
			{
                // Clears the status bar text set above, even when the export throws.
                CALLAZA_p_SboApplication.StatusBar.SetText("", (BoMessageTime)5, BoStatusBarMessageType.smt_None);
            }
		}
    }
}
