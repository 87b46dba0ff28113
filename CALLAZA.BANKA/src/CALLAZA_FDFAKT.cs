/*
 * Runs an SAP Business One form for the WELRILIO_BFAKT document, with the header in
 * @WELRILIO_BFAKT and the lines in matrix CALLAZA_M over @WELRILIO_BFAKT1. In add mode the user
 * picks a business partner and presses CALLAZA_BADD, which opens CALLAZA_FVFAKT; the document list
 * it returns fills the lines, with posting accounts taken from the settings. Pressing OK then
 * posts one four-line journal entry per line inside a company transaction and stores each TransId
 * on its line. In OK mode the form starts reconciliation, journal-entry cancellation, report, F184
 * and FINDR flows on other forms, which report back through Activated, Selected and Canceled
 * flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Globalization;
using System.Runtime.InteropServices;
using SAPbouiCOM;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using DataTable = System.Data.DataTable;

namespace CALLAZA.BANKA
{
	/// <summary>
	/// Form_CALLAZA_FDFAKT - faktoringove spolocnosti
	/// </summary>
	public partial class CALLAZA_FDFAKT : CALLAZA_Form
	{
		// Fields of the form (the state its constructor and event handlers keep).
		private SAPbouiCOM.ChooseFromList callaza_i_sboCFL_CC, callaza_i_sboCFL_CN, callaza_i_sboCFL_FOPAcct, callaza_i_sboCFL_FPPAcct;
		/// <summary>
		/// Series and status combo boxes of the header, bound in CALLAZA_m_LoadForm. The series box
		/// gets the UDO series plus the manual entry "-1"; the status box gets the values "O" and
		/// "C".
		/// </summary>
		private ComboBox callaza_i_sboComboBoxSeries, callaza_i_sboComboBoxStatus;
		/// <summary>
		/// Header (FAKT) and line (FAKT1) data sources. A line is addressed by record index, which
		/// is the matrix row minus 1. Most line edits set Offset and wrap the change in GetLineData
		/// and SetLineData so that the matrix and the data source stay in step.
		/// </summary>
		private DBDataSource callaza_i_sboDBDataSourceFAKT, callaza_i_sboDBDataSourceFAKT1;
		/// <summary>
		/// Row of callaza_i_dtF184F picked by the CALLAZA_BTL handler for the current document
		/// type. It is published through CALLAZA_p_F184F, together with the detail table
		/// callaza_i_dtF184D, for the form opened by menu 2058.
		/// </summary>
		private System.Data.DataRow callaza_i_drF184F;
		/// <summary>
		/// Document list handed back by CALLAZA_FVFAKT through CALLAZA_p_DocList. It is set to null
		/// when that form is opened, and it must hold a table again before
		/// CALLAZA_m_FillMatrixFromFVFAKT reads its Rows.
		/// </summary>
		private DataTable callaza_i_dtDocList;
		private Item callaza_i_sboItemMatrix, callaza_i_sboItemSeries, callaza_i_sboItemSeriesName;
		private Matrix callaza_i_sboMatrix;
		/// <summary>
		/// Handshake flags with the other forms. An Activated flag marks a form opened from here.
		/// FORM_ACTIVATE runs a continuation when the matching Selected or Canceled flag is set
		/// and, for most forms, Activated has been cleared again. callaza_i_bDataAddStart and
		/// callaza_i_bDataAdded track unsaved edits for the navigation prompts. callaza_i_bFHIV
		/// mirrors the U_WELRILIO_FHIV setting.
		/// </summary>
		private bool callaza_i_bActivatedGET, callaza_i_bCanceledGET, callaza_i_bDataAddStart, callaza_i_bDataAdded, callaza_i_bEndCFL, callaza_i_bF10000006Activated,
		   callaza_i_bF10000006Selected, callaza_i_bF120060803Activated, callaza_i_bF120060803Selected, callaza_i_bF120060805Activated, callaza_i_bF120060805Selected,
		   callaza_i_bF184Activated13, callaza_i_bF184Activated14, callaza_i_bF184Activated165, callaza_i_bF184Selected13, callaza_i_bF184Selected14,
		   callaza_i_bF184Selected165, callaza_i_bFHIV, callaza_i_bFINDRActivated, callaza_i_bFINDRCanceled, callaza_i_bFINDRInit, callaza_i_bFINDRSelected,
		   callaza_i_bFVFAKTActivated, callaza_i_bFVFAKTSelected, callaza_i_bFindActivated, callaza_i_bFindCanceled, callaza_i_bFindSelected, callaza_i_bSelectedGET,
		   callaza_i_bUpdated;
		/// <summary>
		/// callaza_i_iMatrixMaxId holds the highest line id: a query result when a document is
		/// loaded, or the row count after filling from FVFAKT. callaza_i_iMatrixRow is the 1-based
		/// row last clicked in Col0. Every reconciliation and cancellation step works on that row,
		/// and each return step resets it to 0.
		/// </summary>
		private int callaza_i_iMatrixMaxId, callaza_i_iMatrixRow;
		/// <summary>
		/// UID of the line matrix. Handlers compare ItemUID and Settings.MatrixUID with it. The
		/// GOT_FOCUS, COMBO_SELECT and VALIDATE handlers skip any item whose UID contains
		/// "CALLAZA_M".
		/// </summary>
		private string callaza_i_sMatrix = "CALLAZA_M";
		/// <summary>
		/// UDO code used to load the series combo, to fill the default-series and any-series
		/// queries, and to ask the business object for the next serial number.
		/// </summary>
		private string callaza_i_sUDO = "WELRILIO_BFAKT";

		#region internal variables

		// Variables

		protected CALLAZA_AddOn					        callaza_i_clsAddOn;			// reference AddOn

		protected CALLAZA_SAPMENU				        callaza_i_clsSAPMENU;		// reference SAP menu

		/// <summary>
		/// Description shown for the manual series value "-1". It is also substituted as
		/// callaza_parameter2 into the header query in CALLAZA_m_SetUserItems.
		/// </summary>
		protected string					        callaza_i_sManualSeriesName = "";			// manual series name in SAP
		/// <summary>
		/// Series codes that CALLAZA_m_LoadForm found in the combo. CALLAZA_m_ManageSeries accepts
		/// a series only if it appears here, so an empty list makes every add setup fail with the
		/// series message.
		/// </summary>
		protected ArrayList					        callaza_i_alSeries = new ArrayList();		// list of allowed series
		/// <summary>
		/// Status values present in the status combo. CALLAZA_m_FindReset adds "" to this list and
		/// to the combo only while it blanks the status, and then removes it again.
		/// </summary>
		protected ArrayList					        callaza_i_alStatus = new ArrayList();		// list of allowed status
		/// <summary>
		/// DocEntry to reload after a save or a status close; "" means nothing is pending.
		/// CALLAZA_m_SetMatrixOK uses it to fill the lines from the line data source and then
		/// empties it.
		/// </summary>
		protected string					        callaza_i_sLastDocEntry = "";				// last internalKey of added document

		// context menu

		protected string					        callaza_i_sMenuCALLAZA_1294 = "";				// context menu CALLAZA_1294
		/// <summary>
		/// Captions of the two matrix context menus, read from the language table in
		/// CALLAZA_m_LoadForm. CALLAZA_1294 gets a caption only when FHIV is off, which is the only
		/// case in which that menu is created.
		/// </summary>
		protected string					        callaza_i_sMenuCALLAZA_1293 = "";				// context menu CALLAZA_1293

		// report variables

		protected string					        callaza_i_sRptName = "";					// report name
		/// <summary>
		/// Report data filled by the CALLAZA_BZOZ handler and read by CALLAZA_m_ThreadTlac on its
		/// own thread. A second press before that thread reads the fields can replace what it sees.
		/// </summary>
		protected string					        callaza_i_sRptLocation = "";				// report location
		protected Hashtable					        callaza_i_htRptParams = new Hashtable();	// params for report

		// journal entries variables

		protected string					        callaza_i_sFPPAC = "";						// FPPAC from Nastavenia
		/// <summary>
		/// Posting accounts from the settings table. They are read when CALLAZA_BADD is pressed and
		/// copied into U_FPPAcct and U_FOPAcct of every new line. Both must be non-empty, or the
		/// document list form is not opened.
		/// </summary>
		protected string					        callaza_i_sFOPAC = "";						// FOPAC from Nastavenia
		/// <summary>
		/// Parameters shared with the reconciliation and cancellation flows.
		/// CALLAZA_m_LinkToInternalReconciliations fills it and reads ReconNum back.
		/// CALLAZA_m_CancelInternalReconciliations puts ResetOK = false, and the return step acts
		/// only if ResetOK has become true. Outside code can swap the table through
		/// CALLAZA_p_Params.
		/// </summary>
		protected Hashtable					        callaza_i_htParams = new Hashtable();
		/// <summary>
		/// F184 header rows for the current DocEntry. They are loaded on the first CALLAZA_BTL
		/// press of a cycle and reused for the "14" and "165" steps, while the details table is
		/// queried again at each step.
		/// </summary>
		protected DataTable					        callaza_i_dtF184F = new DataTable();
		protected DataTable					        callaza_i_dtF184D = new DataTable();

		// GET variables

		protected string					        callaza_i_sParamGET = "";

		// FINDR variables

		protected Hashtable					        callaza_i_htParamsFINDR = new Hashtable();
		/// <summary>
		/// UID of an open CALLAZA_FINDR form, set from outside through CALLAZA_p_FINDRFormUID. The
		/// form-close handler closes that form if it is still open.
		/// </summary>
		protected string					        callaza_i_sFINDRFormUID = "";

		// select statements

		protected string					        callaza_i_sSelectHeadOK = "";				// select for CALLAZA_m_SetUserItems method
		/// <summary>
		/// The query texts in this region are loaded in the constructor by their number. They
		/// contain placeholders callaza_parameter1, callaza_parameter2 or callaza_parameter5, which
		/// callers fill with string.Replace before running the query.
		/// </summary>
		protected string					        callaza_i_sSelectLinesOK = "";			 	// select for CALLAZA_m_SetMatrixOK method
		protected string					        callaza_i_sSelectLinesOKID = "";			// select for CALLAZA_m_SetMatrixOK method
		protected string					        callaza_i_sSelectHeadAdd = "";
		protected string					        callaza_i_sSelectLinesAdd = "";
		protected string					        callaza_i_sSelectDefaultSeries = "";		// select for CALLAZA_m_ManageSeries method
		protected string					        callaza_i_sSelectAnySeries = "";			// select for CALLAZA_m_ManageSeries method
		protected string					        callaza_i_sSelectObjectName = "";			// select for CALLAZA_m_ManageSeries method
		protected string					        callaza_i_sSelectLastDoc = "";				// select for CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE method
		protected string					        callaza_i_sSelectLastDocEntry = "";		 	// select for CALLAZA_m_LoadForm method
		protected string					        callaza_i_sSelectDuplDocNum = "";			// select for CALLAZA_m_DuplDocNum method
		protected string					        callaza_i_sSelectFaktorAccount = "";		// select for CALLAZA_m_ProcessJournalEntry method
		protected string					        callaza_i_sSelectOPAccount = "";			// select for CALLAZA_m_ProcessJournalEntry method
		protected string					        callaza_i_sSelectFSO = "";					// select for CALLAZA_m_LoadForm method
		protected string					        callaza_i_sSelectInfoF184F = "";			// select for CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE method
		protected string					        callaza_i_sSelectInfoF184D = "";			// select for CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE method
		protected string					        callaza_i_sSelectDocDates = "";			 	// select for CALLAZA_m_ProcessJournalEntry method
		protected string					        callaza_i_sSelectFindRows = "";			 	// select for CALLAZA_FINDR form
		protected string					        callaza_i_sSelectFaktorLayout = "";			// select for CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE method

		#endregion

		#region public properties

		public  CALLAZA_AddOn   CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

		/// <summary>
		/// Resolved through the add-on reference on every access, so it works only once
		/// callaza_i_clsAddOn has been assigned in the constructor.
		/// </summary>
		public  CALLAZA_Bussiness   CALLAZA_p_Bussiness
		{
			get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
		}

		#endregion

		/// <summary>
		/// Constructor CALLAZA_FDFAKT
		/// </summary>
		/// <param name="callaza_a_clsAddOn"></param>
		/// <param name="callaza_a_sFormName"></param>
		/// <param name="callaza_a_ParentObject"></param>
		public CALLAZA_FDFAKT(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
			// form properties
			callaza_i_sFormName = "CALLAZA_FDFAKT";
			// The form name is fixed here, whatever name the caller passed to the base
			// constructor.
			callaza_i_sErrMsg = string.Empty;

			// reference variables
			callaza_i_clsAddOn = callaza_a_clsAddOn;
			// The parent is kept as CALLAZA_SAPMENU only when its runtime type has exactly that
			// full name. For any other parent, or for null, callaza_i_clsSAPMENU stays null.
			if (base.CALLAZA_p_ParentObject != null && (base.CALLAZA_p_ParentObject).GetType().FullName == "CALLAZA.BANKA.CALLAZA_SAPMENU")
				callaza_i_clsSAPMENU = (CALLAZA_SAPMENU)CALLAZA_p_ParentObject;

			// select statements
			callaza_i_sSelectHeadOK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
			// Each query is looked up by its number in the file named by
			// CALLAZA_p_SqlSourceFileName. The number, not the field name, decides which text a
			// field receives.
			callaza_i_sSelectLinesOK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
			callaza_i_sSelectLinesOKID = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
			callaza_i_sSelectHeadAdd = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
			callaza_i_sSelectLinesAdd = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
			callaza_i_sSelectDefaultSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
			callaza_i_sSelectAnySeries = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 8);
			callaza_i_sSelectObjectName = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 9);
			callaza_i_sSelectLastDoc = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 10);
			callaza_i_sSelectLastDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 11);
			callaza_i_sSelectDuplDocNum = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 12);
			callaza_i_sSelectFaktorAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 21);
			callaza_i_sSelectOPAccount = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 22);
			callaza_i_sSelectFSO = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 23);
			callaza_i_sSelectInfoF184F = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 24);
			callaza_i_sSelectInfoF184D = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 25);
			callaza_i_sSelectDocDates = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 26);
			callaza_i_sSelectFindRows = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 27);
			callaza_i_sSelectFaktorLayout = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 28);
		}

		#region public properties

		/// <summary>
		/// Properties - access form FINDA
		/// </summary>
		public bool CALLAZA_p_FindActivated
		{
			set {callaza_i_bFindActivated = value;}
			get {return callaza_i_bFindActivated;}
		}
		/// <summary>
		/// Write-only flags. Code outside this class sets them, and only the FORM_ACTIVATE handler
		/// here reads them.
		/// </summary>
		public bool CALLAZA_p_FindSelected
		{
			set {callaza_i_bFindSelected = value;}
		}
		public bool CALLAZA_p_FindCanceled
		{
			set {callaza_i_bFindCanceled = value;}
		}

		/// <summary>
		/// Properties - access form CALLAZA_FCFL_FPACC
		/// </summary>
		public bool CALLAZA_p_EndCFL
		{
			set {callaza_i_bEndCFL = value;}
		}

		/// <summary>
		/// Properties - access form CALLAZA_F120060803
		/// </summary>
		public bool CALLAZA_p_F120060803Activated
		{
			set {callaza_i_bF120060803Activated = value;}
			get {return callaza_i_bF120060803Activated;}
		}
		public bool CALLAZA_p_F120060803Selected
		{
			set {callaza_i_bF120060803Selected = value;}
			get {return callaza_i_bF120060803Selected;}
		}

		/// <summary>
		/// Properties - access form CALLAZA_F120060805
		/// </summary>
		public bool CALLAZA_p_F120060805Activated
		{
			set {callaza_i_bF120060805Activated = value;}
			get {return callaza_i_bF120060805Activated;}
		}
		public bool CALLAZA_p_F120060805Selected
		{
			set {callaza_i_bF120060805Selected = value;}
		}

		/// <summary>
		/// Properties - access form CALLAZA_F10000006
		/// </summary>
		public bool CALLAZA_p_F10000006Activated
		{
			set {callaza_i_bF10000006Activated = value;}
			get {return callaza_i_bF10000006Activated;}
		}
		public bool CALLAZA_p_F10000006Selected
		{
			set {callaza_i_bF10000006Selected = value;}
			get {return callaza_i_bF10000006Selected;}
		}

		/// <summary>
		/// Properties - access form params
		/// </summary>
		public Hashtable CALLAZA_p_Params
		{
			set {callaza_i_htParams = value;}
			get {return callaza_i_htParams;}
		}

		/// <summary>
		/// Properties - access form F184 variables
		/// </summary>
		public bool CALLAZA_p_F184Activated13
		{
			// Read-only. Only the CALLAZA_BTL handler advances these flags, in the order 13, 14,
			// 165, and it clears all three after the 165 step.
			get {return callaza_i_bF184Activated13;}
		}
		public bool CALLAZA_p_F184Activated14
		{
			get {return callaza_i_bF184Activated14;}
		}
		public bool CALLAZA_p_F184Activated165
		{
			get {return callaza_i_bF184Activated165;}
		}

		public bool CALLAZA_p_F184Selected13
		{
			set {callaza_i_bF184Selected13 = value;}
			get {return callaza_i_bF184Selected13;}
		}
		public bool CALLAZA_p_F184Selected14
		{
			set {callaza_i_bF184Selected14 = value;}
			get {return callaza_i_bF184Selected14;}
		}
		public bool CALLAZA_p_F184Selected165
		{
			set {callaza_i_bF184Selected165 = value;}
			get {return callaza_i_bF184Selected165;}
		}

		public DataRow CALLAZA_p_F184F
		{
			get {return callaza_i_drF184F;}
		}
		public DataTable CALLAZA_p_F184D
		{
			get {return callaza_i_dtF184D;}
		}

		/// <summary>
		/// Properties - access form CALLAZA_FVFAKT
		/// </summary>
		public bool CALLAZA_p_FVFAKTActivated
		{
			set {callaza_i_bFVFAKTActivated = value;}
		}
		public bool CALLAZA_p_FVFAKTSelected
		{
			set {callaza_i_bFVFAKTSelected = value;}
			get {return callaza_i_bFVFAKTSelected;}
		}
		/// <summary>
		/// Write-only. The value must be a table, possibly empty, before FVFAKTSelected is set,
		/// because CALLAZA_m_FillMatrixFromFVFAKT reads Rows directly and a null ends in its
		/// exception message box.
		/// </summary>
		public DataTable CALLAZA_p_DocList
		{
			set {callaza_i_dtDocList = value;}
		}

		/// <summary>
		/// Properties - access form CALLAZA_FDGET
		/// </summary>
		public string CALLAZA_p_ParamGET
		{
			set {callaza_i_sParamGET = value;}
			get {return callaza_i_sParamGET;}
		}
		public bool CALLAZA_p_ActivatedGET
		{
			set {callaza_i_bActivatedGET = value;}
			get {return callaza_i_bActivatedGET;}
		}
		public bool CALLAZA_p_SelectedGET
		{
			set {callaza_i_bSelectedGET = value;}
		}
		public bool CALLAZA_p_CanceledGET
		{
			set {callaza_i_bCanceledGET = value;}
		}

		/// <summary>
		/// Properties - access form CALLAZA_FINDR
		/// </summary>
		public Hashtable CALLAZA_p_ParamsFINDR
		{
			set {callaza_i_htParamsFINDR = value;}
			get {return callaza_i_htParamsFINDR;}
		}
		public bool CALLAZA_p_FINDRInit
		{
			set {callaza_i_bFINDRInit = value;}
		}
		public bool CALLAZA_p_FINDRActivated
		{
			set {callaza_i_bFINDRActivated = value;}
			get {return callaza_i_bFINDRActivated;}
		}
		public bool CALLAZA_p_FINDRSelected
		{
			set {callaza_i_bFINDRSelected = value;}
		}
		public bool CALLAZA_p_FINDRCanceled
		{
			set {callaza_i_bFINDRCanceled = value;}
		}
		public string CALLAZA_p_FINDRFormUID
		{
			set {callaza_i_sFINDRFormUID = value;}
		}

		#endregion

		#region public overridden event methods

		/// <summary>
		/// Overriden event method FORM_LOAD.
		/// </summary>
		protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form is prepared before the base handler runs, so the base already sees the
			// bound data sources, combos and choose-from-lists.
			CALLAZA_m_LoadForm();														// load form

			// call base
			base.CALLAZA_m_FormLoadEvent();
		}

		/// <summary>
		/// Overriden event method RIGHT_CLICK_BeforeActionTRUE.
		/// </summary>
		protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
		{
			// Context menus are offered only in OK mode, and only on a right-click in the
			// row-number column Col0 of the line matrix.
			if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE && ContextMenuInfo.ColUID == "Col0" && ContextMenuInfo.ItemUID == callaza_i_sMatrix)
			{
                // CALLAZA_1294 is offered when all of these hold: FHIV is off, the row lies within
                // 1..RowCount, the line has no U_ReconNum, and its Col7 amount, converted from SAP
                // to SQL number text, parses to a non-zero value. A zero-amount line or an already
                // reconciled line gets no menu.
                if (!callaza_i_bFHIV && (callaza_i_sboMatrix.RowCount > 0) && (ContextMenuInfo.Row <= callaza_i_sboMatrix.RowCount) && (ContextMenuInfo.Row > 0) && (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix,"U_ReconNum",ContextMenuInfo.Row) == "") && (CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix,"Col7",ContextMenuInfo.Row))) != 0m))
					CALLAZA_m_CreateContextMenu("CALLAZA_1294", callaza_i_sMenuCALLAZA_1294, true);

                // CALLAZA_1293 is offered for a line that already has U_ReconNum but no
                // U_CTransId. U_CTransId is filled only when
                // CALLAZA_m_ReturnFromCancelInternalReconciliations has cancelled the line's
                // journal entry.
                if ( (callaza_i_sboMatrix.RowCount > 0) && (ContextMenuInfo.Row <= callaza_i_sboMatrix.RowCount) && (ContextMenuInfo.Row > 0) && (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_ReconNum", ContextMenuInfo.Row) != "") && (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_CTransId", ContextMenuInfo.Row) == ""))
					CALLAZA_m_CreateContextMenu("CALLAZA_1293", callaza_i_sMenuCALLAZA_1293, true);
			}

			base.CALLAZA_m_RIGHT_CLICK_BeforeActionTRUE(ref ContextMenuInfo, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method RIGHT_CLICK_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
		{
			// Both menus are removed after every right-click on the matrix, whether or not they
			// were added. CALLAZA_1294 is touched only when FHIV is off, the only case in which it
			// can exist.
			if (ContextMenuInfo.ItemUID == callaza_i_sMatrix)
			{
				if (!callaza_i_bFHIV)
					CALLAZA_m_RemoveContextMenu("CALLAZA_1294");

				CALLAZA_m_RemoveContextMenu("CALLAZA_1293");
			}

			base.CALLAZA_m_RIGHT_CLICK_BeforeActionFALSE(ref ContextMenuInfo, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event RowDuplicate_BeforeActionTRUE
		/// </summary>
		protected override void CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
		{
			// For the line matrix, this menu event starts the reconciliation flow for the row in
			// callaza_i_iMatrixRow, the last Col0 click. The base handler still runs afterwards.
			if (callaza_a_sboForm.Settings.MatrixUID == callaza_i_sMatrix)
			{
				CALLAZA_m_LinkToInternalReconciliations();
			}

			base.CALLAZA_m_RowDuplicate_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event RowDelete_BeforeActionTRUE
		/// </summary>
		protected override void CALLAZA_m_RowDelete_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
		{
			// For the line matrix, this menu event opens CALLAZA_FDGET to ask for a date and
			// comment for the stored row. That leads on to cancelling the row's journal entry. The
			// base handler still runs afterwards.
			if (callaza_a_sboForm.Settings.MatrixUID == callaza_i_sMatrix)
			{
				CALLAZA_m_GetRemovalDate();
			}

			base.CALLAZA_m_RowDelete_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method Close_BeforeActionTRUE.
		/// </summary>
		protected override void CALLAZA_m_Close_BeforeActionTRUE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
		{
			// default
			BubbleEvent = false;

			// Hodnoty UserDataSources
			if (callaza_a_sboForm.Mode == BoFormMode.fm_OK_MODE && callaza_i_sboDBDataSourceFAKT.GetValue("Status", 0).Trim() == "O")
			{
				// Only an open document ("O") in OK mode gets here. Its DocEntry is kept so that
				// Close_BeforeActionFALSE can query the same record again once the action is done.
				callaza_i_sLastDocEntry = callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim();
				BubbleEvent = true;
			}

			// call base
			base.CALLAZA_m_Close_BeforeActionTRUE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method Close_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_Close_BeforeActionFALSE(ref Form callaza_a_sboForm, ref MenuEvent pVal, out bool BubbleEvent)
		{
			// Hodnoty UserDataSources
			Conditions oCons;
			Condition oCon;

			// Reloads the header for the DocEntry saved in the before-action step, then refreshes
			// the items and lines through CALLAZA_m_SetUserItems.
			oCons = new Conditions();
			oCons.Add();
			oCon = oCons.Item(0);
			oCon.Alias = "DocEntry";
			oCon.Operation = BoConditionOperation.co_EQUAL;
			oCon.CondVal = callaza_i_sLastDocEntry;
			callaza_i_sboDBDataSourceFAKT.Query(oCons);

			// Set ItemUserDataSources
			CALLAZA_m_SetUserItems();

			// call base
			base.CALLAZA_m_Close_BeforeActionFALSE(ref callaza_a_sboForm, ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method FORM_ACTIVATE_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// The base runs first, then the flags left by other forms are handled. Any exception
			// is swallowed; in most branches the flag was already cleared, so a failing
			// continuation is simply dropped.
			base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);

			try
			{
				// Find
				if (callaza_i_bFindSelected && !callaza_i_bFindActivated)
				{
					// The find has ended with a selection. The flag is cleared first, and
					// FindReset(2) loads the found record into the items and lines.
					callaza_i_bFindSelected = false;
					CALLAZA_m_FindReset(2);
				}
				else if (callaza_i_bFindCanceled && !callaza_i_bFindActivated)
				{
					// The find was cancelled. FindReset(3) clears the find flags and activates
					// menu 1281 again.
					callaza_i_bFindCanceled = false;
					CALLAZA_m_FindReset(3);
				}

				// CFL
				if (callaza_i_bEndCFL)
				{
					// This only clears the flag; nothing else waits for the end of that
					// choose-from-list.
					callaza_i_bEndCFL = false;
				}

				// FVFAKT
				if (callaza_i_bFVFAKTSelected && !callaza_i_bFVFAKTActivated)
				{
					// CALLAZA_FVFAKT has returned a selection and is no longer active, so its
					// document list is copied into the matrix.
					callaza_i_bFVFAKTSelected = false;
					CALLAZA_m_FillMatrixFromFVFAKT();
				}

				// F120060805
				if (callaza_i_bF120060805Selected)
				{
					// All four reconciliation flags are reset before the continuation, so a later
					// activation of this form cannot run it a second time.
					callaza_i_bF120060805Selected = false;
					callaza_i_bF120060805Activated = false;
					callaza_i_bF120060803Selected = false;
					callaza_i_bF120060803Activated = false;
					CALLAZA_m_ReturnFromInternalReconciliations();
				}

				// F184
				if (callaza_i_bF184Activated13 || callaza_i_bF184Activated14 || callaza_i_bF184Activated165)
				{
					// While an F184 step is active, each activation presses CALLAZA_BTL again to
					// show the next document type. Trace: a first press shows type 13; on return a
					// click shows 14; on the next return a click shows 165. The BTL handler then
					// clears all three flags, and the chain stops.
					CALLAZA_p_Items.get_Item("CALLAZA_BTL").CALLAZA_m_Click();
				}

				// GET
				if (callaza_i_bSelectedGET && !callaza_i_bActivatedGET)
				{
					// The date form ended with a selection, so cancelling the reconciliation of
					// callaza_i_iMatrixRow starts, using callaza_i_sParamGET.
					callaza_i_bSelectedGET = false;
					CALLAZA_m_CancelInternalReconciliations();
				}
				else if (callaza_i_bCanceledGET && !callaza_i_bActivatedGET)
				{
					// The date form was cancelled. The date and comment text is dropped so that a
					// later run cannot reuse it.
					callaza_i_bCanceledGET = false;
					callaza_i_sParamGET = "";
				}

				// F10000006
				if (callaza_i_bF10000006Selected)
				{
					// The F10000006 step has ended. The journal entry of the stored row is
					// cancelled only if ResetOK was set to true meanwhile.
					callaza_i_bF10000006Selected = false;
					callaza_i_bF10000006Activated = false;
					CALLAZA_m_ReturnFromCancelInternalReconciliations();
				}

				// FINDR
				if (callaza_i_bFINDRSelected && !callaza_i_bFINDRActivated)
				{
					// FINDR ended with a selection, handled by FindReset(2) to reload, or was
					// cancelled, handled by FindReset(6), which clears the FINDR flags and
					// re-enables the OK-mode buttons.
					callaza_i_bFINDRSelected = false;
					CALLAZA_m_FindReset(2);
				}
				else if (callaza_i_bFINDRCanceled && !callaza_i_bFINDRActivated)
				{
					callaza_i_bFINDRCanceled = false;
					CALLAZA_m_FindReset(6);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Overriden event method GOT_FOCUS_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
            try
			{
				// Remembers the item that received focus, except items whose UID contains
				// "CALLAZA_M".
				if ((CALLAZA_p_Items.Count > 0) && pVal.ItemUID.IndexOf("CALLAZA_M") < 0)
				{
					CALLAZA_p_FocusedItem = CALLAZA_p_Items.get_Item(pVal.ItemUID);
				}
            }
            catch
            {
            }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

		/// <summary>
		/// Overriden event method COMBO_SELECT_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// zistenie, ci udalost pridania hodnoty
				if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
				{
					// Marks the item as changed or unchanged according to this event; matrix items
					// are skipped.
					CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = pVal.ItemChanged;
				}

				// callaza_i_bDataAdded latches. Once a change arrives while
				// callaza_i_bDataAddStart is true, it stays true until a save, find or add reset
				// clears it. The navigation handlers use it to ask before discarding edits.
				if (!callaza_i_bDataAdded)
				{
					callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;
				}

				// check SeriesControl
				if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
				{
					// Series changes matter only while adding, where they recompute DocNum.
					CALLAZA_m_HandleCombo(pVal);
				}
			}
			catch
			{
			}

			base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method CHOOSE_FROM_LIST_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			// default 
			BubbleEvent = true;

			IChooseFromListEvent oCFLEvento = (IChooseFromListEvent)pVal;
			string sCFL_ID = oCFLEvento.ChooseFromListUID;

			ChooseFromList oCFL = CALLAZA_p_SboForm.ChooseFromLists.Item(sCFL_ID);
			SAPbouiCOM.DataTable oDataTable = oCFLEvento.SelectedObjects;
			string sCode = "";
			string sDesc = "";
			bool bChangedCFR = false;

			// SelectedObjects is null when the list closed without a choice. Nothing is written
			// then, and bChangedCFR stays false.
			if (oDataTable != null)
			{
				try
				{
					switch (sCFL_ID)
					{
						// The code list and the name list both choose a business partner and set
						// the same two fields. Outside add mode a choice is ignored.
						case "CALLAZA_CFL_CC":
						case "CALLAZA_CFL_CN":
							if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
							{
								sCode = oDataTable.GetValue("CardCode", 0).ToString();
								sDesc = oDataTable.GetValue("CardName", 0).ToString();
								if (sCode != "")
								{
									try
									{
										// The card code goes to the header data source, and the
										// name only to the user data source S_CALLAZA_CN.
										callaza_i_sboDBDataSourceFAKT.SetValue("U_CardCode", 0, sCode);
										CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CALLAZA_CN").ValueEx = sDesc;
										bChangedCFR = true;
									}
									finally
									{
										// Update runs even if writing a value throws, so the form
										// shows whatever was written.
										CALLAZA_p_SboForm.Update();
									}
								}
							}
							break;
						case "CALLAZA_CFL_FPPAC":
						case "CALLAZA_CFL_FOPAC":
							// The account lists in the matrix apply only to a real row (Row > 0)
							// and only while adding.
							if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE && pVal.Row > 0)
							{
								sCode = oDataTable.GetValue("AcctCode", 0).ToString();
								if (sCode != "")
								{
									try
									{
										// The current Offset is saved, and the row's cell values
										// are copied into the line data source with GetLineData.
										// The code is then written into the field named like the
										// column (U_FPPAcct or U_FOPAcct), the row is written back
										// with SetLineData, and Offset is restored, so the row's
										// other values travel back together with the new code.
										int iCurSet = callaza_i_sboDBDataSourceFAKT1.Offset;
										callaza_i_sboMatrix.GetLineData(pVal.Row);
										callaza_i_sboDBDataSourceFAKT1.Offset = pVal.Row - 1;
										callaza_i_sboDBDataSourceFAKT1.SetValue(pVal.ColUID, pVal.Row - 1, sCode);
										callaza_i_sboMatrix.SetLineData(pVal.Row);
										callaza_i_sboDBDataSourceFAKT1.Offset = iCurSet;
										bChangedCFR = true;
									}
									finally
									{
										CALLAZA_p_SboForm.Update();
									}
								}
							}
							break;
					}
				}
				catch (Exception oEx)
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.Message, 1, "", "", "");
				}
			}

			// call base
			if (BubbleEvent)
			{
				base.CALLAZA_m_CHOOSE_FROM_LIST_BeforeActionFALSE(ref pVal, out BubbleEvent);
			}

			// change DataAdded
			if (!callaza_i_bDataAdded)
			{
				// Same latch as in COMBO_SELECT, driven by whether a choice was actually written
				// to the form.
				callaza_i_bDataAdded = callaza_i_bDataAddStart && bChangedCFR;
			}
		}

		/// <summary>
		/// Overriden event method VALIDATE_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// zistenie, ci udalost pridania hodnoty
				if (pVal.ItemUID.IndexOf("CALLAZA_M", 0) < 0)
				{
					CALLAZA_p_Items.get_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = pVal.ItemChanged;
				}

				if (!callaza_i_bDataAdded)
				{
					callaza_i_bDataAdded = callaza_i_bDataAddStart && pVal.ItemChanged;
				}
			}
			catch
			{
			}


			// call base
			base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE
		/// </summary>
		protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// Only the U_BaseRef link on a real row is handled here; other links go straight
				// to the base handler.
				if (pVal.ItemUID == callaza_i_sMatrix && pVal.Row > 0 && pVal.ColUID == "U_BaseRef")
				{
					// get link
					string sDocType = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix,"U_BaseType",pVal.Row);
					string sDocEntr = CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(this.callaza_i_sboMatrix,"U_BaseEntr",pVal.Row);

					BoLinkedObject oBoLinkedObject;
					// Base type "14" opens a credit memo, "165" a correction invoice, and any
					// other value, empty included, an invoice.
					switch(sDocType)
					{
						case "14":	oBoLinkedObject = BoLinkedObject.lf_InvoiceCreditMemo;break;
						case "165":	oBoLinkedObject = BoLinkedObject.lf_CorrectionInvoice;break;
						default:	oBoLinkedObject = BoLinkedObject.lf_Invoice;break;
					}

					// The target DocEntry is put into CALLAZA_EDEB, CALLAZA_NDEB is set up for the
					// object type, and clicking it as a linked cell opens the document. Example:
					// U_BaseType "14" with U_BaseEntr "57" opens the credit memo with DocEntry 57.
					CALLAZA_p_Items.get_Item("CALLAZA_EDEB").CALLAZA_p_ValueConverted = sDocEntr;
					CALLAZA_p_Bussiness.CALLAZA_m_LinkToBObject(CALLAZA_p_SboForm, "CALLAZA_NDEB", oBoLinkedObject, sDocType);
					CALLAZA_p_Items.get_Item("CALLAZA_NDEB").CALLAZA_p_SboItem.Click(BoCellClickType.ct_Linked);
				}
			}
			catch
			{
			}

			base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method CLICK_BeforeActionTRUE.
		/// </summary>
		protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			try
			{
				if (pVal.ItemUID == callaza_i_sMatrix)
				{
					// A click on the row number stores the row for the context-menu and menu-event
					// flows.
					if (pVal.Row > 0 && pVal.ColUID == "Col0")							// capture row number
					{
						callaza_i_iMatrixRow = pVal.Row;
					}
					else if (pVal.ColUID == "Col9")										// only the FHIV
					{
						Cells b_oMatrix_Col9 = callaza_i_sboMatrix.Columns.Item("Col9").Cells;
						Cells b_oMatrix_ReconNum = callaza_i_sboMatrix.Columns.Item("U_ReconNum").Cells;
						Cells b_oMatrix_Col7 = callaza_i_sboMatrix.Columns.Item("Col7").Cells;
						Cells b_oMatrix_Message = callaza_i_sboMatrix.Columns.Item("U_Message").Cells;
						
						EditText txtTOTAL;
						EditText txtRECON;
						EditText txtMSG;
						CheckBox b_ckBOX;

						b_ckBOX = (CheckBox)b_oMatrix_Col9.Item(pVal.Row).Specific;
						
						txtRECON = (EditText)b_oMatrix_ReconNum.Item(pVal.Row).Specific;
						txtTOTAL = (EditText)b_oMatrix_Col7.Item(pVal.Row).Specific;
						txtMSG = (EditText)b_oMatrix_Message.Item(pVal.Row).Specific;

						// Checking a Col9 box is refused, and the click is not passed on, when the
						// line is already reconciled, its Col7 amount is zero, or it has a
						// U_Message. Unchecking is not blocked, because the test applies only
						// while the box is unchecked.
						if (!b_ckBOX.Checked && (txtRECON.Value != "" || CALLAZA_m_ParseDecimal(txtTOTAL.Value) == 0m || txtMSG.Value != ""))
						{
							BubbleEvent = false;
						}
					}
				}
			}
			catch
			{
			}

			// The base runs only if the click was not refused above.
			if (BubbleEvent)
				base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method ITEM_PRESSED_BeforeActionTRUE.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					// Only in add mode, and only when both posting accounts are set in the
					// settings. The matrix and the sum are then cleared, the FVFAKT flags are
					// armed, the old document list is dropped, and CALLAZA_FVFAKT is opened with
					// this form as caller.
					case "CALLAZA_BADD":												// button ADD
						if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
						{
							// CALLAZA_Bussiness.p_Nastavenia[]
							callaza_i_sFPPAC = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FPPAC"].ToString();
							callaza_i_sFOPAC = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FOPAC"].ToString();

							if (callaza_i_sFPPAC != "" && callaza_i_sFOPAC != "")
							{
								callaza_i_sboMatrix.Clear();
								CALLAZA_p_Items.get_Item("CALLAZA_ESUM").CALLAZA_p_ValueConverted = "0";
								callaza_i_bFVFAKTActivated = true;
								callaza_i_bFVFAKTSelected = false;
								callaza_i_dtDocList = null;
								CALLAZA_p_CallerForm = this;
								CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVFAKT", this, true);
							}
							else
							{
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							}
						}
						break;
					case "1":														// button OK
						if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
						{
							// test mandatory Items & Columns
							bool b_Test = (callaza_i_sboMatrix.RowCount == 0) || (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_BaseRef", callaza_i_sboMatrix.RowCount) == "");
							// b_Test is true when there are no rows or the last row has no
							// U_BaseRef, i.e. an empty trailing row. At least one filled line is
							// required. Example: a single blank row is refused; rows (filled,
							// blank) pass; zero rows are refused.
							if ((b_Test && (callaza_i_sboMatrix.RowCount < 2)) || (!b_Test && (callaza_i_sboMatrix.RowCount < 1)))
							{
								BubbleEvent = false;
								callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
								return;
							}
				
							string sColumnUID = "";

							// The assignment stores the mandatory-items result in BubbleEvent. A
							// false result skips everything below and falls through to the
							// rollback block.
							if (BubbleEvent = CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItemsU(out sColumnUID))
							{
								// The blank trailing row is removed from the matrix and then from
								// the data source. RemoveRecord gets the new RowCount, which is
								// the zero-based index of the removed row: with 3 rows,
								// DeleteRow(3) leaves RowCount 2, so RemoveRecord(2) is called.
								if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(callaza_i_sboMatrix, "U_BaseRef", callaza_i_sboMatrix.RowCount) == "")
								{
									callaza_i_sboMatrix.DeleteRow(callaza_i_sboMatrix.RowCount);
									callaza_i_sboDBDataSourceFAKT1.RemoveRecord(callaza_i_sboMatrix.RowCount);
								}

								if (BubbleEvent = CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryColumnsU(out sColumnUID, callaza_i_sMatrix, false))
								{
									// check Handwrtten
									if (callaza_i_sboDBDataSourceFAKT.GetValue("Series", 0).Trim() == "-1")
									{
										// Manual series "-1": the document is flagged handwritten,
										// and its typed DocNum must not exist yet.
										// CALLAZA_m_DuplDocNum also reports an empty number or "0"
										// as a failure.
										callaza_i_sboDBDataSourceFAKT.SetValue("Handwrtten",0,"Y");
										BubbleEvent = !CALLAZA_m_DuplDocNum(callaza_i_sboDBDataSourceFAKT.GetValue("DocNum", 0).Trim());
									}
									else
									{
										// A numbered series takes DocNum from the series, so no
										// duplicate check is made.
										callaza_i_sboDBDataSourceFAKT.SetValue("Handwrtten",0,"N");
									}

									if (BubbleEvent)
									{
										try
										{
											// All journal entries of this document are created
											// inside one company transaction. It is committed only
											// when every line posted; otherwise the rollback below
											// undoes the entries already added.
											CALLAZA_p_SboCompany.StartTransaction();

											// journal entry
											if (BubbleEvent = CALLAZA_m_ProcessJournalEntry(out sColumnUID))
											{
												// pVal.FormMode is ADD here, so callaza_i_bUpdated
												// is always false in this branch.
												callaza_i_bUpdated = (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) ? true : false;
												if (CALLAZA_p_SboCompany.InTransaction)
													CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_Commit);
											}
										}
										catch (Exception oEx)
										{
											BubbleEvent = false;
											// The exception text is passed on through sColumnUID
											// so that the rollback block can show it.
											sColumnUID = oEx.Message;
										}
									}
								}
							}

							// rollback
							if (!BubbleEvent)
							{
								// This rollback also covers the case where StartTransaction ran
								// but CALLAZA_m_ProcessJournalEntry failed or threw.
								if (CALLAZA_p_SboCompany.InTransaction)
									CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);

								// sColumnUID carries either what the mandatory tests returned or a
								// journal-entry error text. It is shown only when it is non-empty.
								if (sColumnUID != "")
								{
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sColumnUID, 1, "", "", "");
								}
								// Returning here skips the base handler and leaves BubbleEvent
								// false for this press.
								return;
							}
						}
						else if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
						{
							// In this branch the mode test holds, so callaza_i_bUpdated becomes
							// true and the form is frozen. On success, the after-action handler
							// reaches FindReset(2), which unfreezes it.
							callaza_i_bUpdated = (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE) ? true : false;
							if (!callaza_i_bUpdated)
								break;

							// Freeze form
							CALLAZA_p_SboForm.Freeze(true);
						}
						else if ((pVal.FormMode == (int)BoFormMode.fm_FIND_MODE) && (callaza_i_bFindActivated || callaza_i_bFINDRActivated))
						{
							// Freeze form
							CALLAZA_p_SboForm.Freeze(true);
						}
						break;
					case "2":														// button CANCEL
						// Cancel rolls back any transaction still open from an earlier OK press.
						if (CALLAZA_p_SboCompany.InTransaction)
							CALLAZA_p_SboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
						break;
				}
			}
			catch
			{
			}
			
			// Reached for every item except after the two early returns in the OK branch above.
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event method ITEM_PRESSED_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				switch (pVal.ItemUID)
				{
					case "1":														// button OK
						if (pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
						{
							// set LastDocEntry variable value
							if (pVal.ActionSuccess)
							{
                                // After a successful add, the last document of the current user is
                                // looked up. "0" or "" means none was found, and the form is reset
                                // for a new add. Otherwise the block after the base call reloads
                                // that DocEntry.
                                callaza_i_sLastDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectLastDoc.Replace("callaza_parameter1",CALLAZA_p_SboCompany.UserSignature.ToString()));

								if (callaza_i_sLastDocEntry == "0")
									callaza_i_sLastDocEntry = "";

								if (callaza_i_sLastDocEntry == "")
								{
									CALLAZA_m_AddFormInit();
								}
							}
						}
						else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && callaza_i_bUpdated)
						{
							if (pVal.ActionSuccess)
							{
								// A successful update restarts change tracking and reloads the
								// record through FindReset(2), which also releases the freeze from
								// the before-action step.
								callaza_i_bDataAdded = false;
								callaza_i_bDataAddStart = true;
								CALLAZA_m_FindReset(2);
							}
						}
						else if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && !callaza_i_bUpdated)
						{
							// OK mode without a pending update still refreshes the record view and
							// button states.
							CALLAZA_m_FindReset(2);
						}
						else if (pVal.FormMode == (int)BoFormMode.fm_FIND_MODE)
						{
							if (callaza_i_bFindActivated || callaza_i_bFINDRActivated)
							{
								// A failed search leaves the form frozen by the before-action
								// handler, so it is unfrozen here.
								if (!pVal.Action_Success)
								{
									CALLAZA_p_SboForm.Freeze(false);
									CALLAZA_p_SboForm.Update();
								}
							}
						}

						// update control variables
						callaza_i_bUpdated = false;
						break;
					case "CALLAZA_BFINDR":
						// FINDR opens once per cycle. callaza_i_bFINDRInit stays true until an add
						// reset clears it, and while it is set, FindReset(0) marks FINDR as active
						// instead of the plain find.
						if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && !callaza_i_bFINDRInit)
						{
							callaza_i_bFINDRInit = true;
							CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");

							CALLAZA_p_CallerForm = this;
							callaza_i_htParamsFINDR.Clear();
							// Parameters for CALLAZA_FINDR: this form; the key item CALLAZA_EDN;
							// "CLICK" = "1"; the row query with the local currency in
							// callaza_parameter5; and the titles of columns Col1, Col2, U_BaseRef
							// and U_Comment as labels F1L to F4L.
							callaza_i_htParamsFINDR.Add("FORM",CALLAZA_p_SboForm);
							callaza_i_htParamsFINDR.Add("KEY","CALLAZA_EDN");
							callaza_i_htParamsFINDR.Add("CLICK","1");
							callaza_i_htParamsFINDR.Add("SELECT",callaza_i_sSelectFindRows.Replace("callaza_parameter5",CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency));
							callaza_i_htParamsFINDR.Add("F1L",callaza_i_sboMatrix.Columns.Item("Col1").TitleObject.Caption);
							callaza_i_htParamsFINDR.Add("F2L",callaza_i_sboMatrix.Columns.Item("Col2").TitleObject.Caption);
							callaza_i_htParamsFINDR.Add("F3L",callaza_i_sboMatrix.Columns.Item("U_BaseRef").TitleObject.Caption);
							callaza_i_htParamsFINDR.Add("F4L",callaza_i_sboMatrix.Columns.Item("U_Comment").TitleObject.Caption);
							CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FINDR", this, false);
						}
						break;
					case "CALLAZA_BZOZ":										// button CALLAZA_BZOZ
						if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
						{
							try
							{
								// The report name is chosen per business partner. The card code,
								// with single quotes doubled, selects a layout name. "" falls back
								// to "Faktor", and a trailing ".rpt" in any letter case is cut
								// off, e.g. "Layout.RPT" becomes "Layout".
								callaza_i_sRptName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectFaktorLayout.Replace("callaza_parameter1",callaza_i_sboDBDataSourceFAKT.GetValue("U_CardCode", 0).Trim().Replace("'", "''")));
								if (callaza_i_sRptName == "")
								{
									callaza_i_sRptName = "Faktor";
								}
								else
								{
									if (callaza_i_sRptName.ToLower().EndsWith(".rpt"))
										callaza_i_sRptName = callaza_i_sRptName.Substring(0, callaza_i_sRptName.Length - 4);
								}
								callaza_i_sRptLocation = "";
						
								callaza_i_htRptParams = new Hashtable();
								// The report receives two parameters: "Schema@" with the company
								// database name, and "DocNum" with this document's number.
								callaza_i_htRptParams.Add("Schema@",CALLAZA_p_AddOn.CALLAZA_p_SboCompany.CompanyDB);
								callaza_i_htRptParams.Add("DocNum",callaza_i_sboDBDataSourceFAKT.GetValue("DocNum", 0).Trim());

								// The report is shown on a new single-threaded-apartment thread.
								// CALLAZA_m_ThreadTlac catches that thread's own exceptions; the
								// catch here covers only building and starting it.
								Thread oThreadTlac = new Thread(new ThreadStart(CALLAZA_m_ThreadTlac));
								oThreadTlac.SetApartmentState(ApartmentState.STA);
								oThreadTlac.Start();
							}
							catch (Exception oEx)
							{
								CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + oEx.Message, 1, "", "", "");
							}
						}
						break;
					case "CALLAZA_BTL":											// button CALLAZA_BTL
						if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
						{
							try
							{
								// A new cycle, with no step active, loads the F184 rows for this
								// DocEntry. The 14 and 165 steps reuse that table.
								if (!callaza_i_bF184Activated13 && !callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
								{
									string sSelectInfoF184F = callaza_i_sSelectInfoF184F.Replace("callaza_parameter1", callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim());	

									callaza_i_dtF184F = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectInfoF184F);
								}

								// With no rows, no flag is set and nothing opens.
								if (callaza_i_dtF184F.Rows.Count > 0)
								{
									// doctype
									string sDocType = "";
									// Step order: nothing active gives "13"; only 13 active gives
									// "14"; 13 and 14 active give "165".
									if (!callaza_i_bF184Activated13 && !callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
									{
										sDocType = "13";

										callaza_i_bF184Activated13 = true;
									}
									else if (callaza_i_bF184Activated13 && !callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
									{
										sDocType = "14";
										callaza_i_bF184Activated14 = true;
									}
									else if (callaza_i_bF184Activated13 && callaza_i_bF184Activated14 && !callaza_i_bF184Activated165)
									{
										sDocType = "165";
										callaza_i_bF184Activated165 = true;
									}

									// The first row of the current base type whose detail query
									// returns rows is published through callaza_i_drF184F and
									// callaza_i_dtF184D, and menu 2058 is activated with this form
									// as caller. If no row qualifies, nothing opens, but the step
									// flag stays set, so the next activation of this form moves on
									// to the following type.
									foreach (DataRow drTmp in callaza_i_dtF184F.Rows)
									{
										if (drTmp["BaseType"].ToString() == sDocType)
										{
											string sSelectInfoF184D = callaza_i_sSelectInfoF184D.Replace("callaza_parameter1", callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim());

											sSelectInfoF184D = sSelectInfoF184D.Replace("callaza_parameter2", sDocType);

											callaza_i_dtF184D = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectInfoF184D);

											if (callaza_i_dtF184D.Rows.Count > 0)
											{
												callaza_i_drF184F = drTmp;

												CALLAZA_p_CallerForm = this;
												CALLAZA_p_SboApplication.ActivateMenuItem("2058");
												break;
											}
										}
									}

									// After the 165 step all three flags are cleared, so the
									// FORM_ACTIVATE chain stops at the next return.
									if (callaza_i_bF184Activated165)
									{
										callaza_i_bF184Activated13 = callaza_i_bF184Activated14 = callaza_i_bF184Activated165 = false;
									}
								}
							}
							catch (Exception oEx)
							{
								CALLAZA_p_SboApplication.MessageBox(oEx.Message, 1, "", "", "");
							}
						}
						break;
					case "CALLAZA_BALL":	
					case "CALLAZA_BNON": 
						// Runs only when there are rows; the form is frozen while the checkboxes
						// change.
						if (callaza_i_sboMatrix.RowCount > 0)
						{
							CALLAZA_p_SboForm.Freeze(true);

							Cells b_oMatrix_Col9 = callaza_i_sboMatrix.Columns.Item("Col9").Cells;
							Cells b_oMatrix_ReconNum = callaza_i_sboMatrix.Columns.Item("U_ReconNum").Cells;
							Cells b_oMatrix_Col7 = callaza_i_sboMatrix.Columns.Item("Col7").Cells;
							Cells b_oMatrix_Message = callaza_i_sboMatrix.Columns.Item("U_Message").Cells;
						
							EditText txtTOTAL;
							EditText txtRECON;
							EditText txtMSG;
							CheckBox ckBOX = null;
							
							int iPos = 0;
							// iPos is the 1-based row of the current Col9 cell. It is used to read
							// the same row of Col7, U_ReconNum and U_Message.
							foreach (Cell oCell in b_oMatrix_Col9)
							{
								// position
								iPos++;

								ckBOX = (CheckBox)oCell.Specific;
								if (pVal.ItemUID == "CALLAZA_BALL")
								{
									txtTOTAL = (EditText)b_oMatrix_Col7.Item(iPos).Specific;
									txtRECON = (EditText)b_oMatrix_ReconNum.Item(iPos).Specific;
									txtMSG = (EditText)b_oMatrix_Message.Item(iPos).Specific;

									// CALLAZA_BALL checks only unchecked lines that are
									// unreconciled, have a non-zero Col7 amount and carry no
									// message, the same rule the Col9 click handler enforces.
									// CALLAZA_BNON clears every box.
									if (!ckBOX.Checked && txtRECON.Value == "" && CALLAZA_m_ParseDecimal(txtTOTAL.Value) != 0m && txtMSG.Value == "")
									{
										ckBOX.Checked = true;
									}
								}
								else
								{
									if (ckBOX.Checked)
										ckBOX.Checked = false;
								}
							}

							CALLAZA_p_SboForm.Freeze(false);
							CALLAZA_p_SboForm.Update();
						}
						break;
					case "CALLAZA_BHIV":	
						if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE && (callaza_i_sboMatrix.RowCount > 0))
						{
							try
							{
								// Bulk reconciliation is refused with a message when
								// CALLAZA_m_IsBlokovanyFaktor returns true.
								if (!CALLAZA_p_Bussiness.CALLAZA_m_IsBlokovanyFaktor())
								{
									int iCounter = 0;
									// Checked lines are keyed by LineId. A repeated LineId makes
									// Dictionary.Add throw, and the catch below shows that as a
									// message.
									Dictionary<string, CALLAZA_s_FHIV> dOznacene = new Dictionary<string, CALLAZA_s_FHIV>();

									Cells b_oMatrix_Col9 = callaza_i_sboMatrix.Columns.Item("Col9").Cells;
									CALLAZA_s_FHIV oFHIVtmp;
									// The header date U_Date is the same for every selected line.
									string sDATUM = callaza_i_sboDBDataSourceFAKT.GetValue("U_Date", 0).Trim();
									
									int iPos = 0;
									foreach (Cell oCell in b_oMatrix_Col9)
									{
										iPos++;
										if (((CheckBox)oCell.Specific).Checked)
										{
											// Offset and GetLineData are set to this row before
											// any of its values are read, so the U_ fields and the
											// S_ user data sources belong to this row.
											callaza_i_sboDBDataSourceFAKT1.Offset = iPos - 1;
											callaza_i_sboMatrix.GetLineData(iPos);

											oFHIVtmp = new CALLAZA_s_FHIV();
											oFHIVtmp.OdberCC = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CC").ValueEx;
											oFHIVtmp.BaseType = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseType", iPos - 1).Trim();
											oFHIVtmp.Typ = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Typ").ValueEx;
											oFHIVtmp.BaseRef = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseRef", iPos - 1).Trim();
											oFHIVtmp.BaseEntr = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseEntr", iPos - 1).Trim();
											oFHIVtmp.Celkom = CALLAZA_m_ParseDecimal(CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Celkom").ValueEx);
											oFHIVtmp.Mena = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Mena").ValueEx;
											oFHIVtmp.TransId = callaza_i_sboDBDataSourceFAKT1.GetValue("U_TransId", iPos - 1).Trim();
											oFHIVtmp.Date = sDATUM;

											dOznacene.Add(callaza_i_sboDBDataSourceFAKT1.GetValue("LineId", iPos - 1).Trim(), oFHIVtmp);

											iCounter++;
										}
									}

									// CALLAZA_m_BulkInternalReconciliations is called, with
									// DocEntry, DocNum, the selected lines and the form, only when
									// at least one box was checked.
									if (iCounter > 0)
									{
										CALLAZA_p_Bussiness.CALLAZA_m_BulkInternalReconciliations(callaza_i_sboDBDataSourceFAKT.GetValue("DocEntry", 0).Trim(), callaza_i_sboDBDataSourceFAKT.GetValue("DocNum", 0).Trim(), dOznacene, CALLAZA_p_SboForm);
									}
								}
								else
								{
									callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
									CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");;
								}
							}
							catch (Exception oEx)
							{
								CALLAZA_p_SboApplication.MessageBox(oEx.Message, 1, "", "", "");
							}
						}
						break;
				}
			}
			catch
			{
			}

			// call base
			base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);

			// set LastDocEntry fields
			try
			{
				// Runs after the base handler. A non-empty callaza_i_sLastDocEntry, left by a
				// successful add, reloads that header. FindReset(2) then refreshes the items and
				// lines, and CALLAZA_m_SetMatrixOK uses the value and clears it.
				if (callaza_i_sLastDocEntry != "")
				{
					callaza_i_bDataAdded = false;
					callaza_i_bDataAddStart = true;

					Conditions oCons;
					Condition oCon;

					oCons = new Conditions();
					oCon = oCons.Add();
					oCon.Alias = "DocEntry";
					oCon.Operation = BoConditionOperation.co_EQUAL;
					oCon.CondVal = callaza_i_sLastDocEntry;
					callaza_i_sboDBDataSourceFAKT.Query(oCons);

					CALLAZA_m_FindReset(2);
				}
			}
			catch (Exception oEx)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.Message,1,"OK","","");
			}
		}

		/// <summary>
		/// Override method CALLAZA_m_FORM_CLOSE_BeforeActionFALSE.
		/// </summary>
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
		{
			try
			{
				// setting variable
				CALLAZA_p_CallerForm = null;

				// close FINDR form
				if (callaza_i_sFINDRFormUID != "" && !CALLAZA_m_IsClosedForm(callaza_i_sFINDRFormUID))
				{
					// A FINDR form that is still open when this form closes is closed with it.
					CALLAZA_p_SboApplication.Forms.Item(callaza_i_sFINDRFormUID).Close();
				}

				// Release DataTables
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_i_dtDocList);
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_i_dtF184F);
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(callaza_i_dtF184D);
			}
			catch
			{
			}

			// call base
			base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion

		#region public overridden menu methods

		/// <summary>
		/// Overriden event RecordAdd_BeforeActionTRUE
		/// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
			{
				// With unsaved changes in update mode the user must confirm. Answer 1 switches to
				// OK mode so the add can go ahead; any other answer cancels the menu action.
				if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox( CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,1,CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"") == 1) 
				{
					CALLAZA_m_ModeOk();
				}
				else
				{
					BubbleEvent = false;
				}
			}

			if (BubbleEvent)
				base.CALLAZA_m_RecordAdd_BeforeActionTRUE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event RecordAdd_BeforeActionFALSE
		/// </summary>
        protected override void CALLAZA_m_RecordAdd_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			// Every add action of the menu ends in a freshly prepared add form.
			CALLAZA_m_AddFormInit();

			base.CALLAZA_m_RecordAdd_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event RecordFind_BeforeActionTRUE
		/// </summary>
        protected override void CALLAZA_m_RecordFind_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			// Leaving unsaved edits, shown by the latched callaza_i_bDataAdded or by update mode,
			// needs confirmation. A confirmed find switches to find mode through FindReset(0).
			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
			{
				BubbleEvent =  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox( CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,1,CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"") == 1 ;
			}

			if (BubbleEvent)
			{
				CALLAZA_m_FindReset(0);
				base.CALLAZA_m_RecordFind_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Overriden event RecordFirst_BeforeActionTRUE
		/// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
			{
				BubbleEvent =  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox( CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,1,CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"") == 1 ;
			}

			if (BubbleEvent)
			{
				// Record navigation works in pairs. Before the move, FindReset(1) freezes the form
				// and sets OK mode; after the move, FindReset(2) loads the items and lines and
				// unfreezes it.
				CALLAZA_m_FindReset(1);
				base.CALLAZA_m_RecordFirst_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Overriden event RecordFirst_BeforeActionFALSE
		/// </summary>
        protected override void CALLAZA_m_RecordFirst_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			CALLAZA_m_FindReset(2);

			// call base
			base.CALLAZA_m_RecordFirst_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event RecordPrevious_BeforeActionTRUE
		/// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
			{
				BubbleEvent =  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox( CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,1,CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"") == 1 ;
			}
			
			if (BubbleEvent)
			{
				CALLAZA_m_FindReset(1);
				base.CALLAZA_m_RecordPrevious_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Overriden event RecordPrevious_BeforeActionFALSE
		/// </summary>
        protected override void CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			// Completes the freeze that FindReset(1) started in the before-action handler.
			CALLAZA_m_FindReset(2);

			// call base
			base.CALLAZA_m_RecordPrevious_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event RecordNext_BeforeActionTRUE
		/// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
			{
				BubbleEvent =  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox( CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,1,CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"") == 1 ;
			}

			if (BubbleEvent)
			{
				CALLAZA_m_FindReset(1);
				base.CALLAZA_m_RecordNext_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Overriden event RecordNext_BeforeActionFALSE
		/// </summary>
        protected override void CALLAZA_m_RecordNext_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			CALLAZA_m_FindReset(2);

			// call base
			base.CALLAZA_m_RecordNext_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		/// <summary>
		/// Overriden event RecordLast_BeforeActionTRUE
		/// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionTRUE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			BubbleEvent = true;

			if (callaza_i_bDataAdded || CALLAZA_p_SboForm.Mode == BoFormMode.fm_UPDATE_MODE)
			{
				BubbleEvent =  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox( CALLAZA_p_Bussiness.CALLAZA_p_MessageContinue,1,CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel,"") == 1 ;
			}

			if (BubbleEvent)
			{
				CALLAZA_m_FindReset(1);
				base.CALLAZA_m_RecordLast_BeforeActionTRUE(ref pVal, out BubbleEvent);
			}
		}

		/// <summary>
		/// Overriden event RecordLast_BeforeActionFALSE
		/// </summary>
        protected override void CALLAZA_m_RecordLast_BeforeActionFALSE(ref MenuEvent pVal, out bool BubbleEvent)
		{
			CALLAZA_m_FindReset(2);

			// call base
			base.CALLAZA_m_RecordLast_BeforeActionFALSE(ref pVal, out BubbleEvent);
		}

		#endregion

		#region internal methods

		/// <summary>
		/// Internal Method - initial form loading
		/// </summary>
		private void CALLAZA_m_LoadForm()
		{
			try
			{
				// set focus on proper item
				CALLAZA_p_AddOn.CALLAZA_m_SetFormFocus(callaza_i_sFormName, CALLAZA_p_Items.get_Item("CALLAZA_EFOCUS"));

				// DBDataSource
				CALLAZA_p_SboForm.DataBrowser.BrowseBy = "CALLAZA_EDN";

				// Items
				callaza_i_sboItemMatrix = CALLAZA_p_SboForm.Items.Item(this.callaza_i_sMatrix);
				callaza_i_sboMatrix = (Matrix)callaza_i_sboItemMatrix.Specific;
			
				// DBDataSource
				callaza_i_sboDBDataSourceFAKT = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@WELRILIO_BFAKT");
				// Header and line data sources; every header and line read or write in this class
				// goes through these two objects.
				callaza_i_sboDBDataSourceFAKT1 = CALLAZA_p_SboForm.DataSources.DBDataSources.Item("@WELRILIO_BFAKT1");

				// series in ComboBox
				callaza_i_sManualSeriesName = CALLAZA_p_Bussiness.CALLAZA_m_ManualSeriesName();
				callaza_i_sboItemSeries = CALLAZA_p_SboForm.Items.Item("CALLAZA_CSER");
			
				// SeriesName
				callaza_i_sboItemSeriesName = CALLAZA_p_SboForm.Items.Item("CALLAZA_ESERN");

				// ComboBox - doctype
				callaza_i_sboComboBoxSeries = (ComboBox)callaza_i_sboItemSeries.Specific;
				// The series of the UDO that are valid for adding are loaded into the combo.
				callaza_i_sboComboBoxSeries.ValidValues.LoadSeries(callaza_i_sUDO,BoSeriesMode.sf_Add);

				ValidValues oValidValuesSeries = callaza_i_sboComboBoxSeries.ValidValues;
				// The manual series "-1" is added only when the UDO has at least one series. Every
				// series value is then recorded as allowed for CALLAZA_m_ManageSeries.
				if (oValidValuesSeries.Count > 0)
				{
					callaza_i_sboComboBoxSeries.ValidValues.Add("-1", callaza_i_sManualSeriesName);

					foreach (ValidValue oValidValue in oValidValuesSeries)
					{
						callaza_i_alSeries.Add(oValidValue.Value);
					}
				}

				// Status in ComboBox
				callaza_i_sboComboBoxStatus = (ComboBox)(CALLAZA_p_SboForm.Items.Item("CALLAZA_CSTAT")).Specific;
				// The variable is reused for the status combo. It gets "O" and "C" with captions
				// from the language table, and both values are recorded in callaza_i_alStatus.
				oValidValuesSeries = callaza_i_sboComboBoxStatus.ValidValues;
				oValidValuesSeries.Add("O", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01"));
				oValidValuesSeries.Add("C", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_02"));
				foreach (ValidValue oValidValue in oValidValuesSeries)
				{
					callaza_i_alStatus.Add(oValidValue.Value);
				}

				// CFL CC
				string sFSO = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FSO"].ToString();
				// When U_WELRILIO_FSO is set, a group code is looked up for it. iGC stays 0 when
				// the setting is empty, and 0 adds no group condition.
				int iGC = 0;
				if (sFSO != "")
				{
					iGC = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectFSO.Replace("callaza_parameter1",sFSO)));
				}

				// Conditions are passed as a flat list of four entries each: alias, operation,
				// value, relationship. Here the list holds CardType = "C", plus GroupCode = iGC
				// joined by AND when a group code was found.
				ArrayList oCFL_Items = new ArrayList();
				oCFL_Items.Add("CardType");
				oCFL_Items.Add(BoConditionOperation.co_EQUAL);
				oCFL_Items.Add("C");
				oCFL_Items.Add(BoConditionRelationship.cr_NONE);

				if (iGC != 0)
				{
					oCFL_Items.Add("GroupCode");
					oCFL_Items.Add(BoConditionOperation.co_EQUAL);
					oCFL_Items.Add(iGC.ToString());
					oCFL_Items.Add(BoConditionRelationship.cr_AND);
				}

				// CFL CardCode
				callaza_i_sboCFL_CC = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_ECC", "CALLAZA_CFL_CC", "2", "CardCode", oCFL_Items);
				// The code edit and the name edit get separate choose-from-lists that share the
				// same conditions.
				callaza_i_sboCFL_CN = CALLAZA_m_SetCFL_Item(CALLAZA_p_SboForm, "CALLAZA_ECN", "CALLAZA_CFL_CN", "2", "CardName", oCFL_Items);

				// CFL in matrix - FPPAcct
				callaza_i_sboCFL_FPPAcct = CALLAZA_m_SetCFL_Column(CALLAZA_p_SboForm, callaza_i_sMatrix, "U_FPPAcct", "CALLAZA_CFL_FPPAC", "1",
					"AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");

				// CFL in matrix - FOPAcct
				callaza_i_sboCFL_FOPAcct = CALLAZA_m_SetCFL_Column(CALLAZA_p_SboForm, callaza_i_sMatrix, "U_FOPAcct", "CALLAZA_CFL_FOPAC", "1",
					"AcctCode", BoConditionOperation.co_EQUAL, "Postable", "Y");

				// FHIV
				callaza_i_bFHIV = (CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FHIV"].ToString() == "Y") ? true : false;
				// The FHIV setting shows or hides the checkbox column, the message column and the
				// three bulk buttons. The same flag later decides whether they can be enabled.
				if (callaza_i_bFHIV)
				{
					callaza_i_sboMatrix.Columns.Item("Col9").Visible = true;
					callaza_i_sboMatrix.Columns.Item("U_Message").Visible = true;

					CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Visible = true;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Visible = true;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_BHIV").Visible = true;
				}
				else
				{
					callaza_i_sboMatrix.Columns.Item("Col9").Visible = false;
					callaza_i_sboMatrix.Columns.Item("U_Message").Visible = false;

					CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Visible = false;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Visible = false;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_BHIV").Visible = false;
				}

				if (!callaza_i_bFHIV) callaza_i_sMenuCALLAZA_1294 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_03");
				callaza_i_sMenuCALLAZA_1293 = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_04");
					
				// Demo version
				if (CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out callaza_i_sErrMsg))
				{
					// When CALLAZA_DEMO.CALLAZA_m_CheckDemo returns true, the form opens in add
					// mode. Otherwise its message is shown and the last document is opened.
					CALLAZA_m_AddFormInit();
				}
				// Registered version
				else
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"OK","","");

					string sSelectLastDocEntry = callaza_i_sSelectLastDocEntry;
					// The last document's DocEntry comes from a query without parameters. "" or
					// "0" means none exists, and the form opens in find mode through menu 1281
					// instead.
					string sDocEntry = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelectLastDocEntry);

					if (sDocEntry != "" && sDocEntry != "0")
					{
						// Header and lines are queried by the same DocEntry, and the matrix is
						// loaded straight from the line data source before FindReset(2) fills the
						// rest.
						Conditions oCons = new Conditions();
						Condition oCon = oCons.Add();
						oCon.Alias = "DocEntry";
						oCon.Operation = BoConditionOperation.co_EQUAL;
						oCon.CondVal = sDocEntry;
						callaza_i_sboDBDataSourceFAKT.Query(oCons);

						oCons = new Conditions();
						oCon = oCons.Add();
						oCon.Alias = "DocEntry";
						oCon.Operation = BoConditionOperation.co_EQUAL;
						oCon.CondVal = sDocEntry;
						callaza_i_sboDBDataSourceFAKT1.Query(oCons);

						callaza_i_sboMatrix.LoadFromDataSource();

						if (!CALLAZA_p_SboForm.Selected)
							CALLAZA_p_SboForm.Select();

						CALLAZA_m_FindReset(2);
					}
					else
					{
						if (!CALLAZA_p_SboForm.Selected)
							CALLAZA_p_SboForm.Select();

						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
					}
				}
			}
			catch (Exception oEx)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.Message,1,"OK","","");
			}
		}

		/// <summary>
		/// Internal Method - managing specified series from code, form default, users
		/// series and objectcode
		/// </summary>
		private bool CALLAZA_m_ManageSeries(out string callaza_a_sErrorMessage)
		{
			bool bIsSpecified = false;
			callaza_a_sErrorMessage = "";
            DataTable dtSeries = null;

			try
			{
				// Resolution order: first the current user's default series for the UDO, accepted
				// only if it is among the combo's series; then the first row of the any-series
				// query that is; otherwise an error. Example: default "12" is not in the list, the
				// query returns "7" and "15", and the list contains "15", so the result is series
				// 15.
				string sSelectDefaultSeries = callaza_i_sSelectDefaultSeries.Replace("callaza_parameter1", callaza_i_sUDO);
				sSelectDefaultSeries = sSelectDefaultSeries.Replace("callaza_parameter2", CALLAZA_p_SboCompany.UserSignature.ToString());

				// default
				string sDefaultSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelectDefaultSeries);
				if (sDefaultSeries != "")
				{
					bIsSpecified = callaza_i_alSeries.Contains(sDefaultSeries);
				}

				if (!bIsSpecified)
				{
					string sSelectAnySeries = callaza_i_sSelectAnySeries.Replace("callaza_parameter1", callaza_i_sUDO);

                    dtSeries = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectAnySeries);

                    if (dtSeries != null && dtSeries.Rows.Count > 0)
					{
                        foreach (DataRow drSeriesRow in dtSeries.Rows)
						{
                            if (callaza_i_alSeries.Contains(drSeriesRow[0].ToString()))
							{
                                sDefaultSeries = drSeriesRow[0].ToString();
								bIsSpecified = true;
								break;
							}
						}
					}

					if (!bIsSpecified)
					{
						string sSelectObjectName = callaza_i_sSelectObjectName.Replace("callaza_parameter1", callaza_i_sUDO);

                        string sObjName = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelectObjectName);

						callaza_a_sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ManageSeries_01");
                        // The object name from the third query is added in parentheses on a new
                        // line of the message.
                        callaza_a_sErrorMessage += "\n (" + sObjName + ")";
					}
				}
				
				if (bIsSpecified)
				{
					// The chosen series is written to the header, and CALLAZA_m_HandleSeries
					// computes DocNum for it.
					callaza_i_sboDBDataSourceFAKT.SetValue("Series", 0, sDefaultSeries);
					CALLAZA_m_HandleSeries();
				}
			}
			catch (Exception oEx)
			{
				// An exception returns its message; the return value is whatever bIsSpecified held
				// at that point.
				callaza_a_sErrorMessage = oEx.Message;
			}
            finally
            {
                // dtSeries is released on every path, including when it was never loaded and is
                // still null.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtSeries);
            }

			return bIsSpecified;
		}
			
		/// <summary>
		/// Internal Method - case when SeriesControl.
		/// </summary>
		private void CALLAZA_m_HandleSeries()
		{
			try
			{
				// Works from the value currently selected in the series combo.
				string sSeriesUID = callaza_i_sboComboBoxSeries.Selected.Value;
				int iDocNum;

				// Manual series: the number field is opened for typing, and DocNum starts at 0.
				// CALLAZA_m_DuplDocNum refuses 0 if the user leaves it unchanged.
				if (sSeriesUID == "-1")
				{
					CALLAZA_p_SboForm.Items.Item("CALLAZA_EDN").Enabled = true;
					iDocNum = 0;
					CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDN";
				}
				else
				{
					CALLAZA_p_SboForm.Items.Item("CALLAZA_EDN").Enabled = false;
					// Numbered series: the field is locked, and DocNum is the next number the
					// business object reports for this series and UDO.
					iDocNum = CALLAZA_p_SboForm.BusinessObject.GetNextSerialNumber(sSeriesUID, callaza_i_sUDO);
				}
				callaza_i_sboDBDataSourceFAKT.SetValue("DocNum", 0, iDocNum.ToString());
			}
			catch (Exception oEx)
			{
				callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_HandleSeries_01");
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + oEx.Message,1,"","","");
			}
		}

		/// <summary>
		/// Internal Method - case of ComboBox selected value change event.
		/// </summary>
		private void CALLAZA_m_HandleCombo(ItemEvent pVal)
		{
			try
			{
				//set Series based on UDO
				if (pVal.ItemUID == "CALLAZA_CSER" && pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
				{
					// Only the series combo in add mode triggers a DocNum recompute; other combos
					// are ignored here.
					CALLAZA_m_HandleSeries();
				} 
			}
			catch (Exception oEx)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.Message, 1, "", "", "");
			}
		}

		/// <summary>
		/// Internal Method - initial settings for Adding action.
		/// </summary>
		private void CALLAZA_m_AddFormInit()
		{
			try
			{
				// test version
				string sErrMsg = "";
				// When CheckDemo returns false, no add form is prepared. The message is shown, OK
				// mode is set, change tracking restarts and the line data source is cleared.
				if (!CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness, out sErrMsg))
				{
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sErrMsg, 1, "", "", "");
					CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
					CALLAZA_m_ModeOk();

					callaza_i_bDataAdded = false;
					callaza_i_bDataAddStart = true;
					callaza_i_sboDBDataSourceFAKT1.Clear();
					return;
				}

				// Freeze form
				CALLAZA_p_SboForm.Freeze(true);

				// set Mode Add
				CALLAZA_m_ModeAdd();

				// control variables
				callaza_i_bUpdated = false;
			
				// Clear Items and remove modified property
				foreach (CALLAZA_Item oItem in CALLAZA_p_Items)
				{
					// Every item's value is blanked and its changed flag reset, together with
					// CALLAZA_p_AdditiveValues.
					oItem.CALLAZA_p_Value = "";
				}
				CALLAZA_p_Items.CALLAZA_m_ResetItemsChangedProperty();
				CALLAZA_p_AdditiveValues.Clear();

				// Items & Disabled
				ArrayList alDisabledItems = new ArrayList();
				// Result fields and OK-mode buttons are disabled while adding. With FHIV, the
				// checkbox column and the three bulk buttons are disabled too.
				alDisabledItems.Add("CALLAZA_ESERN");
				alDisabledItems.Add("CALLAZA_CSTAT");
				alDisabledItems.Add("CALLAZA_BTL");
				alDisabledItems.Add("CALLAZA_BZOZ");
				alDisabledItems.Add("CALLAZA_BFINDR");

				if (callaza_i_bFHIV)
				{
					callaza_i_sboMatrix.Columns.Item("Col9").Editable = false;

					alDisabledItems.Add("CALLAZA_BALL");
					alDisabledItems.Add("CALLAZA_BNON");
					alDisabledItems.Add("CALLAZA_BHIV");
				}

				// Items & Enabled
				ArrayList alEnabledItems = new ArrayList();
				// While adding, only the series, date, customer code, customer name and
				// CALLAZA_BADD are enabled. Date, code and name are mandatory; no matrix column
				// is.
				alEnabledItems.Add("CALLAZA_CSER");
				alEnabledItems.Add("CALLAZA_EDATE");
				alEnabledItems.Add("CALLAZA_ECC");
				alEnabledItems.Add("CALLAZA_ECN");
				alEnabledItems.Add("CALLAZA_BADD");

				// Items - mandatory
				ArrayList alMandatoryItems = new ArrayList();
				alMandatoryItems.Add("CALLAZA_EDATE");
				alMandatoryItems.Add("CALLAZA_ECC");
				alMandatoryItems.Add("CALLAZA_ECN");

				// Matrix - mandatory
				ArrayList alMandatoryMatrixColumns = new ArrayList();

				// Series control
				if (CALLAZA_m_ManageSeries(out callaza_i_sErrMsg))
				{
					// The rest of the setup runs only if a series could be chosen; otherwise only
					// the series message is shown.
					CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryItems(CALLAZA_p_SboForm, alMandatoryItems);
					CALLAZA_p_Bussiness.CALLAZA_m_SetMandatoryColumns(CALLAZA_p_SboForm, callaza_i_sMatrix, alMandatoryMatrixColumns);
					CALLAZA_m_SwitchItemsEnable(alDisabledItems, false);
					CALLAZA_m_SwitchItemsEnable(alEnabledItems, true);
					callaza_i_sboItemSeries.Visible = true;
					callaza_i_sboItemSeriesName.Visible = false;

					// Clear Matrix
					callaza_i_sboMatrix.Clear();
					// A new document starts with no lines and a line id counter of 0.
					callaza_i_iMatrixMaxId = 0;

					// Setting SelectionModeNone in Matrix
					CALLAZA_p_Bussiness.CALLAZA_m_MatrixSelectionModeNone(CALLAZA_p_SboForm,callaza_i_sMatrix);

					// Activating form
					if (!CALLAZA_p_SboForm.Selected)
					{
						CALLAZA_p_SboForm.Select();
					}

					// Fill Item values
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAT", "O");
					// Defaults: status "O", today's date in SAP format, and the local currency in
					// CALLAZA_ELC.
					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDATE", CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSAP());

					CALLAZA_p_Items.get_Item("CALLAZA_ELC").CALLAZA_p_ValueConverted = CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;

					CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ECC";
					// Focus goes to the card code, and CALLAZA_BADD becomes the default button, so
					// the next step is picking documents.
					CALLAZA_p_SboForm.DefButton	= "CALLAZA_BADD";
					callaza_i_bUpdated = false;

					// Settings control variables for Fnd operations
					CALLAZA_p_CallerForm = null;
					// All find and FINDR state from a previous document is cleared, including the
					// pending DocEntry.
					callaza_i_bFindActivated = false;
					callaza_i_bFindSelected = false;
					callaza_i_bFindCanceled = false;
					callaza_i_bEndCFL = false;
					callaza_i_sLastDocEntry = "";

					callaza_i_bFINDRInit = false;
					callaza_i_bFINDRActivated = false;
					callaza_i_bFINDRSelected = false;
					callaza_i_bFINDRCanceled = false;
					callaza_i_sFINDRFormUID = "";

					// Freeze form
					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();

					// Switching Toolbar icons
					CALLAZA_m_SwitchToolBarIcons(true, false, true, true, true, true);
				}
				else
				{
					// message
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg,1,"","","");
				}

				// Runs whether or not a series was found: change tracking restarts and the line
				// data source is emptied.
				callaza_i_bDataAdded = false;
				callaza_i_bDataAddStart = true;
				callaza_i_sboDBDataSourceFAKT1.Clear();
			}
			catch (Exception oEx)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.ToString(), 1, "", "", "");
			}
		}

		/// <summary>
		/// Internal Method - Select, FindOne and FIndReset event.
		/// </summary>
		private void CALLAZA_m_FindReset(int callaza_a_iCode)
		{
			// Codes: 0 enters find mode, 1 comes before record navigation, 2 follows a found or
			// saved record, 3 follows a cancelled find, 6 follows a cancelled FINDR. Common to
			// all: focus moves to CALLAZA_EFOCUS, OK becomes the default button, and CALLAZA_BADD
			// and the name field are locked.
			CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EFOCUS";
			CALLAZA_p_SboForm.DefButton	= "1";
			CALLAZA_p_Items.get_Item("CALLAZA_BADD").CALLAZA_p_SboItem.Enabled = false;
			CALLAZA_p_Items.get_Item("CALLAZA_ECN").CALLAZA_p_SboItem.Enabled = false;

			// Items & Disabled and Enabled
			ArrayList alItems = new ArrayList();
			alItems.Add("CALLAZA_EDN");
			alItems.Add("CALLAZA_ESERN");
			alItems.Add("CALLAZA_CSTAT");
			alItems.Add("CALLAZA_EDATE");
			alItems.Add("CALLAZA_ECC");

			// Header key fields are editable only for code 0, where they serve as find criteria.
			CALLAZA_m_SwitchItemsEnable(alItems, (callaza_a_iCode == 0) ? true : false);

			alItems.Clear();
			alItems.Add("CALLAZA_BTL");
			alItems.Add("CALLAZA_BZOZ");
			alItems.Add("CALLAZA_BFINDR");

			if (callaza_i_bFHIV)
			{
				callaza_i_sboMatrix.Columns.Item("Col9").Editable = (callaza_a_iCode == 2) ? true : false;

				alItems.Add("CALLAZA_BALL");
				alItems.Add("CALLAZA_BNON");
				alItems.Add("CALLAZA_BHIV");
			}

			// Result buttons, and with FHIV the checkbox column, are enabled only for code 2;
			// every other code leaves them disabled.
			CALLAZA_m_SwitchItemsEnable(alItems, (callaza_a_iCode == 2) ? true : false);
			// The series combo is hidden behind the series-name field; only code 0 shows the combo
			// again.
			callaza_i_sboItemSeries.Enabled = false;
			callaza_i_sboItemSeries.Visible = false;
			callaza_i_sboItemSeriesName.Visible = true;

			switch (callaza_a_iCode)
			{
				case 0:	// all undefined - set Find Mode
					CALLAZA_p_SboForm.Freeze(true);
					CALLAZA_m_ModeFind();

					CALLAZA_p_CallerForm = this;
					// Code 0 marks the plain find as active, unless a FINDR cycle is open, in
					// which case FINDR is marked instead. This lets the return handler pick the
					// right continuation.
					callaza_i_bFindActivated = true;
					if (callaza_i_bFINDRInit)
					{
						callaza_i_bFINDRActivated = true;
						callaza_i_bFindActivated = false;
					}

					callaza_i_bDataAdded = false;
					callaza_i_bDataAddStart = false;

					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ECN", "");

					// Setting the status to blank needs "" among the valid values, so "" is added
					// for this step and removed right after.
					if (!callaza_i_alStatus.Contains(""))
					{
						callaza_i_sboComboBoxStatus.ValidValues.Add("","");
						callaza_i_alStatus.Add("");
					}

					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_CSTAT", "");
					callaza_i_sboComboBoxStatus.ValidValues.Remove("", BoSearchKey.psk_ByValue);
					callaza_i_alStatus.Remove("");

					CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_ESERN", "");
					CALLAZA_p_Items.get_Item("CALLAZA_ESUM").CALLAZA_p_ValueConverted = "0";
					callaza_i_sboItemSeries.Enabled = true;
					callaza_i_sboItemSeries.Visible = true;
					CALLAZA_p_SboForm.ActiveItem = "CALLAZA_EDN";
					callaza_i_sboItemSeriesName.Visible = false;

					// Unfreeze
					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();
					break;
				case 1: // FIND click - start finding query
					// Freezes before the navigation; the after-action handler's FindReset(2)
					// unfreezes the form.
					CALLAZA_p_SboForm.Freeze(true);
					callaza_i_bDataAdded = false;
					callaza_i_bDataAddStart = false;
					CALLAZA_m_ModeOk();
					break;
				case 2:	// FIND for Key
					// Find flags are cleared. A FINDR cycle stays marked active, with this form as
					// caller, so later FINDR results still reach it.
					CALLAZA_p_CallerForm = null;
					callaza_i_bFindActivated = false;
					callaza_i_bFindSelected = false;
					callaza_i_bFindCanceled = false;
					if (callaza_i_bFINDRInit)
					{
						CALLAZA_p_CallerForm = this;
						CALLAZA_p_FINDRActivated = true;
					}
					else
					{
						callaza_i_bFINDRActivated = false;
					}
					callaza_i_bFINDRSelected = false;
					callaza_i_bFINDRCanceled = false;

					// Set standard field values
					CALLAZA_m_SetUserItems();

					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();
					break;
				// Find cancelled: the flags are cleared and menu 1281 is activated again.
				case 3:

					// Settings control variables for Fnd operations
					CALLAZA_p_CallerForm = null;
					callaza_i_bFindActivated = false;
					callaza_i_bFindSelected = false;
					callaza_i_bFindCanceled = false;

					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.ActivateMenuItem("1281");
					break;
				// FINDR cancelled: the flags are cleared, and in OK mode the buttons that the
				// common part disabled are enabled again.
				case 6:
					// Settings control variables for Fnd operations
					CALLAZA_p_CallerForm = null;
					callaza_i_bFINDRActivated = false;
					callaza_i_bFINDRSelected = false;
					callaza_i_bFINDRCanceled = false;

					CALLAZA_p_SboForm.Freeze(false);
					CALLAZA_p_SboForm.Update();

					if (CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE)
					{
						CALLAZA_p_Items.get_Item("CALLAZA_BTL").CALLAZA_p_SboItem.Enabled = true;
						CALLAZA_p_Items.get_Item("CALLAZA_BZOZ").CALLAZA_p_SboItem.Enabled = true;
						CALLAZA_p_Items.get_Item("CALLAZA_BFINDR").CALLAZA_p_SboItem.Enabled = true;
						if (callaza_i_bFHIV)
						{
							callaza_i_sboMatrix.Columns.Item("Col9").Editable = true;

							CALLAZA_p_Items.get_Item("CALLAZA_BALL").CALLAZA_p_SboItem.Enabled = true;
							CALLAZA_p_Items.get_Item("CALLAZA_BNON").CALLAZA_p_SboItem.Enabled = true;
							CALLAZA_p_Items.get_Item("CALLAZA_BHIV").CALLAZA_p_SboItem.Enabled = true;
						}
					}
					break;
			}

			// Switching Toolbar icons
			CALLAZA_m_SwitchToolBarIcons(true, CALLAZA_DEMO.CALLAZA_m_CheckDemo(this, CALLAZA_p_Bussiness), true, true, true, true);
		}

		/// <summary>
		/// Internal Method - test count of records for Key, set standard Item values.
		/// </summary>
		private void CALLAZA_m_SetUserItems()
		{
			DataTable dtHead = null;

			try
			{
				// CALLAZA_EDE must parse as an invariant integer and is rewritten from the parsed
				// value, e.g. " 0042 " becomes "42", so only the integer's own text reaches the
				// query.
				string sField = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(CALLAZA_p_SboForm, "CALLAZA_EDE").ToString();
				int iDocEntry;

				if (sField != "" && int.TryParse(sField.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out iDocEntry))
				{
					sField = iDocEntry.ToString(CultureInfo.InvariantCulture);
					string sSelectHeadOK = callaza_i_sSelectHeadOK.Replace("callaza_parameter1",sField);
					sSelectHeadOK = sSelectHeadOK.Replace("callaza_parameter2",callaza_i_sManualSeriesName);
					
					dtHead = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectHeadOK);

					// Header values and lines are filled only when the header query finds a row.
					// The U_Blk value is passed to CALLAZA_m_BlokovanyFaktor in either case.
					if (dtHead.Rows.Count > 0)
					{
						// Set ItemUserDataSources
						CALLAZA_p_Bussiness.CALLAZA_m_SetItemsUserDataSources(CALLAZA_p_SboForm, dtHead);

						// Set Matrix
						CALLAZA_m_SetMatrixOK(sField);
					}
					CALLAZA_p_Bussiness.CALLAZA_m_BlokovanyFaktor(callaza_i_sboDBDataSourceFAKT.GetValue("U_Blk", 0).Trim());
				}
				// OK mode is set even when the key was empty or not a number.
				CALLAZA_m_ModeOk();
			}
			catch (Exception oEx)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.ToString(), 1, "", "", "");
			}
			finally
			{
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtHead);
			}
		}

		/// <summary>
		/// Internal Method - test count of records for DocEntry, set Matrix.
		/// </summary>
		private void CALLAZA_m_SetMatrixOK(string callaza_a_sKey)
		{
			DataTable dtDetails = null;

			try
			{
				string sSelectLinesOKID = callaza_i_sSelectLinesOKID.Replace("callaza_parameter1",callaza_a_sKey);
				// The highest line id for the key is read first and kept in
				// callaza_i_iMatrixMaxId.
				callaza_i_iMatrixMaxId = CALLAZA_m_ParseInt(CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelectLinesOKID));

				// Matrix
				string sSelectLinesOK = callaza_i_sSelectLinesOK.Replace("callaza_parameter1",callaza_a_sKey);
				sSelectLinesOK = sSelectLinesOK.Replace("callaza_parameter2",CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency);

				dtDetails = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelectLinesOK);

				// After a save, the lines come from the line data source queried by
				// callaza_i_sLastDocEntry, which is then cleared. Otherwise they go into user data
				// sources from the details table.
				if (callaza_i_sLastDocEntry != "")
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSources(CALLAZA_p_SboForm,callaza_i_sboMatrix,callaza_i_sboDBDataSourceFAKT1,"DocEntry",BoConditionOperation.co_EQUAL,callaza_i_sLastDocEntry,"#",dtDetails);
					callaza_i_sLastDocEntry = "";
				}
				else
				{
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixUserDataSources(CALLAZA_p_SboForm,callaza_i_sboMatrix,"#",dtDetails);
				}

				// The sum box shows the total of column Col6U over all rows.
				decimal dSUM = CALLAZA_m_GetSelectedDocTotals();
				CALLAZA_p_Items.get_Item("CALLAZA_ESUM").CALLAZA_p_ValueConverted = dSUM.ToString();

				// Set ItemUserDataSources
				callaza_i_sboMatrix.Columns.Item("U_FPPAcct").Editable = false;
				// Saved lines keep their posting accounts fixed. Only the checkbox column and the
				// two selection buttons follow FHIV here; CALLAZA_BHIV is set by
				// CALLAZA_m_FindReset.
				callaza_i_sboMatrix.Columns.Item("U_FOPAcct").Editable = false;

				if (callaza_i_bFHIV)
				{
					callaza_i_sboMatrix.Columns.Item("Col9").Editable = true;

					CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Enabled = true;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Enabled = true;
				}
				else
				{
					callaza_i_sboMatrix.Columns.Item("Col9").Editable = false;

					CALLAZA_p_SboForm.Items.Item("CALLAZA_BALL").Enabled = false;
					CALLAZA_p_SboForm.Items.Item("CALLAZA_BNON").Enabled = false;
				}
			}
			catch (Exception oEx)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.Message,1,"","","");
			}
			finally
			{
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtDetails);
			}
		}

		/// <summary>
		/// Internal Method - test duplcate DocNum in table CALLAZA_BFAKT.
		/// </summary>
		private bool CALLAZA_m_DuplDocNum(string callaza_a_sKey)
		{
			// true means refuse. Because the value starts true, an exception before the query
			// leaves the document blocked.
			bool b_Test = true;
		
			try
			{
				// An empty number or "0" is refused with its own status-bar message.
				if (callaza_a_sKey == "0" || callaza_a_sKey == "")
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DuplDocNum_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Long, true);
				}
				else
				{
					string sSelectDuplDocNum = callaza_i_sSelectDuplDocNum.Replace("callaza_parameter1", callaza_a_sKey.Replace("'", "''"));
					// A query result of "0" means no other document has this number; any other
					// text, "" included, counts as a duplicate. Example: "0" gives false and the
					// save goes on; "1" gives true and the save is refused.
					b_Test = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelectDuplDocNum) != "0";

                    if (b_Test)
					{
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DuplDocNum_02");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.SetStatusBarMessage(callaza_i_sErrMsg, BoMessageTime.bmt_Long, true);
					}
				}
			}
			catch
			{
			}

			return b_Test;
		}

		#region F120060803 & F120060805 methods

		/// <summary>
		/// Internal Method - fill matrix from form CALLAZA_FVFAKT.
		/// </summary>
		private void CALLAZA_m_FillMatrixFromFVFAKT()
		{
			bool bFreeze = false;

			try
			{
				// An empty list shows a message and leaves the matrix as it is.
				if (callaza_i_dtDocList.Rows.Count > 0)
				{
					CALLAZA_p_SboForm.Freeze(true);
					bFreeze = true;

					// Matrix
					CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixDataSources(CALLAZA_p_SboForm, callaza_i_sboMatrix, callaza_i_sboDBDataSourceFAKT1, "#", callaza_i_dtDocList);

					// some fields into matrix
					for (int iRPos = 0; iRPos < callaza_i_sboDBDataSourceFAKT1.Size; iRPos++)
					{
						// Each record gets LineId = position + 1 (1, 2, 3, …) and both posting
						// accounts from the settings read at CALLAZA_BADD. The account columns
						// stay editable until the save.
						callaza_i_sboDBDataSourceFAKT1.Offset = iRPos;
						callaza_i_sboMatrix.GetLineData(iRPos + 1);
						
						// Internal key
						callaza_i_sboDBDataSourceFAKT1.SetValue("LineId", iRPos, (iRPos + 1).ToString());

						// FPPAC from Nastavenia
						callaza_i_sboDBDataSourceFAKT1.SetValue("U_FPPAcct", iRPos, callaza_i_sFPPAC);

						// FOPAC from Nastavenia
						callaza_i_sboDBDataSourceFAKT1.SetValue("U_FOPAcct", iRPos, callaza_i_sFOPAC);

						callaza_i_sboMatrix.SetLineData(iRPos + 1);
					}

					callaza_i_iMatrixMaxId = callaza_i_sboMatrix.RowCount;

					decimal dSUM = CALLAZA_m_GetSelectedDocTotals();
					CALLAZA_p_Items.get_Item("CALLAZA_ESUM").CALLAZA_p_ValueConverted = dSUM.ToString();

					// Set ItemUserDataSources
					callaza_i_sboMatrix.Columns.Item("U_FPPAcct").Editable = true;
					callaza_i_sboMatrix.Columns.Item("U_FOPAcct").Editable = true;

					CALLAZA_p_SboForm.DefButton = "1";
					// The filled matrix counts as an unsaved change, and OK becomes the default
					// button.
					callaza_i_bDataAdded = true;
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_FillMatrixFromFVFAKT_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
				
			}
			catch (Exception oEx)
			{
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(oEx.Message, 1, "", "", "");
			}
			finally
			{
				// Unfreezes only if this method froze the form, so an empty list leaves the freeze
				// state alone.
				if (bFreeze)
					CALLAZA_p_SboForm.Freeze(false);
			}
		}

		/// <summary>
		/// Internal Method - get total (sum of the selected documents).
		/// </summary>
		private decimal CALLAZA_m_GetSelectedDocTotals()
		{
			decimal d_TOTALS = 0m;

			try
			{
				// Sums every Col6U cell parsed by CALLAZA_m_ParseDecimal, e.g. 100.50 and 20 give
				// 120.50. No rows give 0, and an exception part way returns the sum so far.
				Cells b_oMatrix_Col6U = callaza_i_sboMatrix.Columns.Item("Col6U").Cells;
				
				EditText txtTOTAL;
				foreach (Cell oCell in b_oMatrix_Col6U)
				{
					txtTOTAL = (EditText)(oCell.Specific);
					d_TOTALS += CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(txtTOTAL.Value);
				}
			}
			catch
			{
			}
			return d_TOTALS;
		}

		/// <summary>
		/// Internal Method - call form F184
		/// </summary>
		private void CALLAZA_m_LinkToInternalReconciliations()
		{
			// Works on the row last clicked in Col0; with no stored row nothing happens.
			int iMatrixRow = callaza_i_iMatrixRow;

			if (iMatrixRow > 0)
			{
				try
				{
					callaza_i_sboDBDataSourceFAKT1.Offset = iMatrixRow - 1;
					callaza_i_sboMatrix.GetLineData(iMatrixRow);

					callaza_i_htParams.Clear();

					// Parameters for the reconciliation form. ReconNum is left empty for that form
					// to fill, and CALLAZA_m_ReturnFromInternalReconciliations reads it back.
					callaza_i_htParams.Add("OdberCC", CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CC").ValueEx);
					callaza_i_htParams.Add("BaseType", callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseType", iMatrixRow - 1).Trim());
					callaza_i_htParams.Add("Typ", CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Typ").ValueEx);
					callaza_i_htParams.Add("BaseRef", callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseRef", iMatrixRow - 1).Trim());
					callaza_i_htParams.Add("BaseEntr", callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseEntr", iMatrixRow - 1).Trim());
					callaza_i_htParams.Add("Celkom", CALLAZA_m_ParseDecimal(CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Celkom").ValueEx));
					callaza_i_htParams.Add("Mena", CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Mena").ValueEx);
					callaza_i_htParams.Add("TransId", callaza_i_sboDBDataSourceFAKT1.GetValue("U_TransId", iMatrixRow - 1).Trim());
					callaza_i_htParams.Add("Date", callaza_i_sboDBDataSourceFAKT.GetValue("U_Date", 0).Trim());
					callaza_i_htParams.Add("ReconNum", "");

					// Marks F120060803 as opened and F120060805 as not yet done. FORM_ACTIVATE
					// continues once F120060805Selected is set.
					callaza_i_bF120060803Activated = true;
					callaza_i_bF120060803Selected = false;
					callaza_i_bF120060805Activated = false;
					callaza_i_bF120060805Selected = false;
						
					CALLAZA_p_CallerForm = this;
					// Menu 9459 is activated with this form registered as caller.
					CALLAZA_p_SboApplication.ActivateMenuItem("9459");
				}
				catch (Exception oEx)
				{
					throw oEx;
				}
			}
		}

		/// <summary>
		/// Internal Method - return from form F120060805
		/// </summary>
		private void CALLAZA_m_ReturnFromInternalReconciliations()
		{
			int iMatrixRow = callaza_i_iMatrixRow;

			if (iMatrixRow > 0)
			{
				callaza_i_sboMatrix.GetLineData(iMatrixRow);
				callaza_i_sboDBDataSourceFAKT1.Offset = iMatrixRow - 1;
				// The returned reconciliation number is written to U_ReconNum of the stored row.
				// The form is then put in update mode and OK is clicked, which saves the line.
				callaza_i_sboDBDataSourceFAKT1.SetValue("U_ReconNum", iMatrixRow - 1, callaza_i_htParams["ReconNum"].ToString());
				callaza_i_sboMatrix.SetLineData(iMatrixRow);

				CALLAZA_m_ModeUpdate();
				CALLAZA_p_SboForm.Items.Item("1").Click();
			}
			// The stored row is cleared on every return, even when none was set.
			callaza_i_iMatrixRow = 0;
		}

		/// <summary>
		/// Internal Method - call form CALLAZA_FDGET
		/// </summary>
		private void CALLAZA_m_GetRemovalDate()
		{
			int iMatrixRow = callaza_i_iMatrixRow;

			if (iMatrixRow > 0)
			{
				try
				{
					callaza_i_sboMatrix.GetLineData(iMatrixRow);
					callaza_i_sboDBDataSourceFAKT1.Offset = iMatrixRow - 1;

					callaza_i_bActivatedGET = true;
					callaza_i_bSelectedGET = false;
					callaza_i_bCanceledGET = false;
					// The row's current date and comment are passed as "date;comment". The
					// cancellation steps later split callaza_i_sParamGET on ';' and use the first
					// two parts.
					callaza_i_sParamGET = callaza_i_sboDBDataSourceFAKT1.GetValue("U_CDate", iMatrixRow - 1).Trim() + ";" + callaza_i_sboDBDataSourceFAKT1.GetValue("U_Comment", iMatrixRow - 1).Trim();

					CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDGET", this, true);
				}
				catch (Exception oEx)
				{
					throw oEx;
				}
			}
		}

		/// <summary>
		/// Internal Method - cancel journal entry and clean matrix
		/// </summary>
		private void CALLAZA_m_CancelInternalReconciliations()
		{
			int iMatrixRow = callaza_i_iMatrixRow;

			if (iMatrixRow > 0)
			{
				try
				{
					// The date part before the first ';' must be non-empty; otherwise the row is
					// released and an error is shown.
					if (callaza_i_sParamGET != "" && callaza_i_sParamGET.Split(";".ToCharArray())[0] != "")
					{
						callaza_i_htParams.Clear();
						// ResetOK starts false. It must become true for
						// CALLAZA_m_ReturnFromCancelInternalReconciliations to cancel the entry.
						callaza_i_htParams.Add("ResetOK", false);

						callaza_i_bF10000006Activated = true;
						callaza_i_bF10000006Selected = false;

						CALLAZA_p_CallerForm = this;
						
						// Clicking the U_ReconNum cell as a link opens the row's reconciliation,
						// with this form as caller.
						callaza_i_sboMatrix.Columns.Item("U_ReconNum").Cells.Item(iMatrixRow).Click(BoCellClickType.ct_Linked);
					}
					else
					{
						callaza_i_iMatrixRow = 0;
						callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_CancelInternalReconciliations_01");
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				}
				catch (Exception oEx)
				{
					throw oEx;
				}
			}
		}

		/// <summary>
		/// Internal Method - return from form F10000006
		/// </summary>
		private void CALLAZA_m_ReturnFromCancelInternalReconciliations()
		{
			int iMatrixRow = callaza_i_iMatrixRow;

			// Continues only with a stored row and ResetOK true. The cast expects the key, which
			// CALLAZA_m_CancelInternalReconciliations always adds.
			if (iMatrixRow > 0 && (bool)callaza_i_htParams["ResetOK"])
			{
				callaza_i_sboMatrix.GetLineData(iMatrixRow);
				callaza_i_sboDBDataSourceFAKT1.Offset = iMatrixRow - 1;

				string sTransId = callaza_i_sboDBDataSourceFAKT1.GetValue("U_TransId", iMatrixRow - 1).Trim();

				SAPbobsCOM.JournalEntries oJournalEntry = (SAPbobsCOM.JournalEntries)(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalEntries));

				// The line's journal entry is fetched by U_TransId; if it is not found, an error
				// message is shown.
				if (oJournalEntry.GetByKey(CALLAZA_m_ParseInt(sTransId)))
				{
					string[] sParams = callaza_i_sParamGET.Split(";".ToCharArray());

					// Unless U_WELRILIO_FDAT is "Y", the cancellation is posted on the date from
					// callaza_i_sParamGET, the text before ';'.
					string sDATUM = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FDAT"].ToString();
					if (sDATUM != "Y")
						oJournalEntry.ReferenceDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(sParams[0]);

					string sNTransId = "";
					// Cancel returns 0 on success. The new entry's key from GetNewObjectCode is
					// stored as U_CTransId, together with the date and comment, and OK is clicked
					// to save the line.
					int iRET = oJournalEntry.Cancel();

					if (iRET == 0)
					{
						CALLAZA_p_SboCompany.GetNewObjectCode(out sNTransId);

						callaza_i_sboDBDataSourceFAKT1.SetValue("U_CDate", iMatrixRow - 1, sParams[0]);
						callaza_i_sboDBDataSourceFAKT1.SetValue("U_Comment", iMatrixRow - 1, sParams[1]);
						callaza_i_sboDBDataSourceFAKT1.SetValue("U_CTransId", iMatrixRow - 1, sNTransId);
						callaza_i_sboMatrix.SetLineData(iMatrixRow);

						CALLAZA_m_ModeUpdate();
						CALLAZA_p_SboForm.Items.Item("1").Click();

						// StornoDate
						if (sDATUM != "Y" && oJournalEntry.GetByKey(CALLAZA_m_ParseInt(sNTransId)))
						{
							// The same date is then written as the due date and VAT date of the
							// cancelling entry. A failed update only shows the error; the saved
							// line is not changed back.
							oJournalEntry.DueDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(sParams[0]);
							oJournalEntry.VatDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(sParams[0]);
							int iRETU = oJournalEntry.Update();
							if (iRETU != 0)
							{
								CALLAZA_p_SboCompany.GetLastError(out iRETU, out callaza_i_sErrMsg);
								CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
							}
						}
					}
					else
					{
						CALLAZA_p_SboCompany.GetLastError(out iRET, out callaza_i_sErrMsg);
						CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
					}
				}
				else
				{
					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ReturnFromCancelInternalReconciliations_01");
					CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
				}
			}
			callaza_i_iMatrixRow = 0;
		}

		#endregion

		#region CALLAZA_BZOZClick method

		/// <summary>
		/// Internal Method - report Faktor.
		/// </summary>
		private void CALLAZA_m_ThreadTlac()
		{
			try
			{
				// Runs on the thread started by the CALLAZA_BZOZ handler and reads the report
				// name, location and parameters as they stand when it starts.
				CALLAZA_ReportView oCALLAZA_ReportView = new CALLAZA_ReportView(CALLAZA_p_AddOn);
				oCALLAZA_ReportView.CALLAZA_m_ShowReport(callaza_i_sRptName, callaza_i_sRptLocation, callaza_i_htRptParams);
			}
			catch (Exception oEx)
			{
				// Shown here: an exception left on this thread would end the add-on.
				CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadTlac: " + oEx.Message, 1, "", "", "");
			}
		}

		#endregion

		/// <summary>
		/// Internal Method - test of form existing in SAP Business One Application.
		/// </summary>
		private bool CALLAZA_m_IsClosedForm(string callaza_a_sFormUID)
		{
			// Returns true unless an open form with this UniqueID is found in the application's
			// form list.
			bool b_Test = true;

			try
			{
				foreach (Form oForm in CALLAZA_p_SboApplication.Forms)
				{
					if (oForm.UniqueID == callaza_a_sFormUID)
					{
						b_Test = false;
						break;
					}
				}
			}
			catch (Exception oEx)
			{
				throw oEx;
			}

			return b_Test;
		}

		#region CALLAZA_m_ProcessJournalEntry method

		/// <summary>
		/// Internal Method - create journal entry & get ortherside amount
		/// </summary>
		private bool CALLAZA_m_ProcessJournalEntry(out string callaza_a_sErrMessage)
		{
			// Creates one four-line journal entry per record of the line data source. Returns true
			// only if the partner account, every counter account and, with FDAT "Y", every source
			// date were found, and every entry was added; otherwise the error text goes to the out
			// parameter.
			bool b_Test = false;
			callaza_a_sErrMessage = "";
			DataTable dtJournal = null;

			try
			{
				bool b_Test1 = true;
				bool b_Test2 = true;
				string sSelect = "";
				string sCardCode = "";
				string sAcctCode = "";
				string sCC = "";
				string sOPAcct = "";
				string sOPCardCode = "";
				string sOPAcctCode = "";
				decimal dCelkom = 0;
				string sMena = "";
				string sBaseType = "";
				string sBaseEntr = "";
				string sBaseRef = "";
				string sTransId = "";

				// Header values shared by all lines; the per-line keys are overwritten in the
				// loop. "Minus" is set to 1 for every base type, so the amounts keep their sign.
				Hashtable p_JEHead = new Hashtable();
				p_JEHead.Add("RefDate", "");
				p_JEHead.Add("TaxDate", "");
				p_JEHead.Add("DueDate", "");
				p_JEHead.Add("VatDate", "");
				p_JEHead.Add("FaktorCC", "");
				p_JEHead.Add("OdberCC", "");
				p_JEHead.Add("PostupAcctMD", "");
				p_JEHead.Add("PostupAcctDAL", "");
				p_JEHead.Add("OdpisAcctMD", "");
				p_JEHead.Add("OdpisAcctDAL", "");
				p_JEHead.Add("Celkom", 0m);
				p_JEHead.Add("Mena", "");
				p_JEHead.Add("RefDocNum", "");
				p_JEHead.Add("RefPostup", "");
				p_JEHead.Add("RefOdpis", "");
				p_JEHead.Add("Memo", "");
				p_JEHead.Add("Minus", 1);

				// faktor account & faktor control account
				sCardCode = callaza_i_sboDBDataSourceFAKT.GetValue("U_CardCode", 0).Trim();
				// The business partner's account is looked up once; without it, no entry is made
				// and an error is returned.
				sSelect = callaza_i_sSelectFaktorAccount.Replace("callaza_parameter1", sCardCode.Replace("'", "''"));
				sAcctCode = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);

				if (sAcctCode == "")
				{
					b_Test1 = false;
					callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_01");
				}

				if (b_Test1)
				{
					// Datumy
					string sDATUM = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FDAT"].ToString();

					// other parameters
					p_JEHead["FaktorCC"] = sCardCode;
					// The partner code and its account make up the first line of every entry. The
					// two Reference2 texts come from the settings.
					p_JEHead["PostupAcctMD"] = sAcctCode;
					p_JEHead["RefPostup"] = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FPPR"].ToString();
					p_JEHead["RefOdpis"] = CALLAZA_p_Bussiness.p_Nastavenia["U_WELRILIO_FOPR"].ToString();

					callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_03");
					// The language text holds three memo prefixes separated by ';': index 0 for
					// the default base type, 1 for "14", and 2 for "165".
					string[] sOPR = callaza_i_sErrMsg.Split(";".ToCharArray());

					// journal entry in cycle
					for (int iRPos = 0; iRPos < callaza_i_sboDBDataSourceFAKT1.Size; iRPos++)
					{
						// Each line is loaded from the matrix before its values are read. S_CC,
						// S_Celkom and S_Mena are read from the user data sources at that moment.
						callaza_i_sboDBDataSourceFAKT1.Offset = iRPos;
						callaza_i_sboMatrix.GetLineData(iRPos + 1);

						sAcctCode = callaza_i_sboDBDataSourceFAKT1.GetValue("U_FPPAcct", iRPos).Trim();
						sOPAcct = callaza_i_sboDBDataSourceFAKT1.GetValue("U_FOPAcct", iRPos).Trim();
						sBaseType = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseType", iRPos).Trim();
						sBaseEntr = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseEntr", iRPos).Trim();
						sBaseRef = callaza_i_sboDBDataSourceFAKT1.GetValue("U_BaseRef", iRPos).Trim();
						sCC = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_CC").ValueEx;
						dCelkom = CALLAZA_m_ParseDecimal(CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Celkom").ValueEx);
						
						// The base type chooses the table code passed to the queries, using the
						// same mapping as the link handler: "14", "165" and anything else.
						switch (sBaseType)
						{
							case "14":	sOPCardCode = "ORIN";
										p_JEHead["Memo"] = sOPR[1];
										p_JEHead["Minus"] = 1;
										break;
							case "165":	sOPCardCode = "OCSI";
										p_JEHead["Memo"] = sOPR[2];
										p_JEHead["Minus"] = 1;
										break;
							default:	sOPCardCode = "OINV";
										p_JEHead["Memo"] = sOPR[0];
										p_JEHead["Minus"] = 1;
										break;
						}

						sSelect = callaza_i_sSelectOPAccount.Replace("callaza_parameter1",sOPCardCode);
						sSelect = sSelect.Replace("callaza_parameter2",sBaseEntr);
						dtJournal = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

						sOPAcctCode = "";
						// The counter account is CtlAccount of the source document or, if that is
						// empty, DebPayAcct. If neither is found, the loop stops with an error.
						if (dtJournal.Rows.Count > 0)
						{
							sOPAcctCode = dtJournal.Rows[0]["CtlAccount"].ToString();

							if (sOPAcctCode == "")
							{
								sOPAcctCode = dtJournal.Rows[0]["DebPayAcct"].ToString();
							}
						}

						// test sOPAcctCode
						if (sOPAcctCode == "")
						{
							b_Test1 = false;
							callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_02");
							break;
						}

						// Datumy
						if (sDATUM == "Y")
						{
							// With FDAT "Y", all four dates come from the source document, and a
							// missing document stops the loop. Otherwise every date is the header
							// U_Date.
							sSelect = callaza_i_sSelectDocDates.Replace("callaza_parameter1",sOPCardCode);
							sSelect = sSelect.Replace("callaza_parameter2",sBaseEntr);
							dtJournal = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect);

							if (dtJournal.Rows.Count > 0)
							{
								p_JEHead["RefDate"] = dtJournal.Rows[0]["RefDate"];
								p_JEHead["TaxDate"] = dtJournal.Rows[0]["TaxDate"];
								p_JEHead["DueDate"] = dtJournal.Rows[0]["DueDate"];
								p_JEHead["VatDate"] = dtJournal.Rows[0]["VatDate"];
							}
							else
							{
								b_Test1 = false;
								callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ProcessJournalEntry_04");
								break;
							}
						}
						else
						{
							p_JEHead["RefDate"] = callaza_i_sboDBDataSourceFAKT.GetValue("U_Date", 0).Trim();
							p_JEHead["TaxDate"] = p_JEHead["RefDate"];
							p_JEHead["DueDate"] = p_JEHead["RefDate"];
							p_JEHead["VatDate"] = p_JEHead["RefDate"];
						}

						sMena = CALLAZA_p_SboForm.DataSources.UserDataSources.Item("S_Mena").ValueEx;

						// Per-line values: PostupAcctDAL from U_FPPAcct, OdpisAcctMD from
						// U_FOPAcct, and OdpisAcctDAL from the counter account. The amount comes
						// from S_Celkom, the currency from S_Mena and the reference from
						// U_BaseRef.
						p_JEHead["OdberCC"] = sCC;
						p_JEHead["PostupAcctDAL"] = sAcctCode;
						p_JEHead["OdpisAcctMD"] = sOPAcct;
						p_JEHead["OdpisAcctDAL"] = sOPAcctCode;
						p_JEHead["Celkom"] = dCelkom;
						p_JEHead["Mena"] = sMena;
						p_JEHead["RefDocNum"] = sBaseRef;

						// A failed entry stops the loop. Entries already added for earlier lines
						// are left to the caller's transaction rollback.
						b_Test2 = CALLAZA_m_CompleteJournalEntry(p_JEHead, out sTransId, out callaza_a_sErrMessage);
						
						// if error ROLLBACK
						if (!b_Test2)	break;

						// update TransId
						callaza_i_sboDBDataSourceFAKT1.SetValue("U_TransId", iRPos, sTransId);
						callaza_i_sboMatrix.SetLineData(iRPos + 1);
					}
				}

				// Both checks must hold. b_Test2 stays true when no entry was attempted, so an
				// empty line source with a valid account returns true.
				b_Test = b_Test1 && b_Test2;

                // remove journal entries
                if (!b_Test)
                {
                    // On failure, every line's U_TransId is blanked, so no line keeps the key of
                    // an entry that the rollback removes.
                    for (int iRPos = 0; iRPos < callaza_i_sboDBDataSourceFAKT1.Size; iRPos++)
                    {
                        callaza_i_sboDBDataSourceFAKT1.Offset = iRPos;
                        callaza_i_sboMatrix.GetLineData(iRPos + 1);
                        callaza_i_sboDBDataSourceFAKT1.SetValue("U_TransId", iRPos, "");
                        callaza_i_sboMatrix.SetLineData(iRPos + 1);
                    }
                }
			}
			catch (Exception oEx)
			{
				callaza_a_sErrMessage = oEx.Message;
			}
			finally
			{
				CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtJournal);
			}
			
			return b_Test;
		}

		/// <summary>
		/// Internal Method - complete journal entry
		/// </summary>
		private bool CALLAZA_m_CompleteJournalEntry(Hashtable callaza_a_htParams, out string callaza_a_sTransId, out string callaza_a_sErrMessage)
		{
			bool b_Test = false;
			callaza_a_sTransId = "";
			callaza_a_sErrMessage = "";

			try
			{
				// The entry uses local amounts when the line currency equals the local currency.
				// Otherwise it uses foreign amounts, with FCCurrency set on each line.
				bool b_LocalCurrency = callaza_a_htParams["Mena"].ToString() == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency;
				int iMinus = CALLAZA_m_ParseInt(callaza_a_htParams["Minus"].ToString());

				SAPbobsCOM.JournalEntries oJournalEntry = (SAPbobsCOM.JournalEntries)(CALLAZA_p_AddOn.CALLAZA_p_SboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oJournalEntries));
				
				// All four dates are converted from the SQL-format text held in the parameters.
				oJournalEntry.ReferenceDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["RefDate"].ToString());								// Posting DATE
				oJournalEntry.TaxDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["TaxDate"].ToString());				
				oJournalEntry.DueDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["DueDate"].ToString());				
				oJournalEntry.VatDate = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(callaza_a_htParams["VatDate"].ToString());				
				oJournalEntry.Reference = callaza_a_htParams["RefDocNum"].ToString();
				oJournalEntry.Reference2 = "";
				// The header and every line share the memo "<prefix> - <customer code>" and the
				// source document's reference.
				oJournalEntry.Memo = callaza_a_htParams["Memo"].ToString() + " - " + callaza_a_htParams["OdberCC"].ToString();
				int iLine = 0;

				// line 1
				oJournalEntry.Lines.SetCurrentLine(iLine);
				oJournalEntry.Lines.AccountCode = callaza_a_htParams["PostupAcctMD"].ToString();
				oJournalEntry.Lines.ShortName = callaza_a_htParams["FaktorCC"].ToString();

				if (b_LocalCurrency)
				{
					oJournalEntry.Lines.Debit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
					oJournalEntry.Lines.Credit = 0.0;
				}
				else
				{
					oJournalEntry.Lines.FCDebit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
					oJournalEntry.Lines.FCCredit = 0.0;
					oJournalEntry.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
				}

				oJournalEntry.Lines.Reference1 = oJournalEntry.Reference;
				oJournalEntry.Lines.Reference2 = callaza_a_htParams["RefPostup"].ToString();
				oJournalEntry.Lines.LineMemo = oJournalEntry.Memo;

				// line 2
				iLine++;
				oJournalEntry.Lines.Add();
				oJournalEntry.Lines.SetCurrentLine(iLine);
				oJournalEntry.Lines.ShortName = callaza_a_htParams["PostupAcctDAL"].ToString();

				if (b_LocalCurrency)
				{
					oJournalEntry.Lines.Debit = 0.0;
					oJournalEntry.Lines.Credit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
				}
				else
				{
					oJournalEntry.Lines.FCDebit = 0.0;
					oJournalEntry.Lines.FCCredit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
					oJournalEntry.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
				}

				oJournalEntry.Lines.Reference1 = oJournalEntry.Reference;
				oJournalEntry.Lines.Reference2 = callaza_a_htParams["RefPostup"].ToString();
				oJournalEntry.Lines.LineMemo = oJournalEntry.Memo;

				// line 3
				iLine++;
				oJournalEntry.Lines.Add();
				oJournalEntry.Lines.SetCurrentLine(iLine);
				oJournalEntry.Lines.ShortName = callaza_a_htParams["OdpisAcctMD"].ToString();

				if (b_LocalCurrency)
				{
					oJournalEntry.Lines.Debit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
					oJournalEntry.Lines.Credit = 0.0;
				}
				else
				{
					oJournalEntry.Lines.FCDebit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
					oJournalEntry.Lines.FCCredit = 0.0;
					oJournalEntry.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
				}
					
				oJournalEntry.Lines.Reference1 = oJournalEntry.Reference;
				oJournalEntry.Lines.Reference2 = callaza_a_htParams["RefOdpis"].ToString();
				oJournalEntry.Lines.LineMemo = oJournalEntry.Memo;

				// line 4
				iLine++;
				oJournalEntry.Lines.Add();
				oJournalEntry.Lines.SetCurrentLine(iLine);
				oJournalEntry.Lines.AccountCode = callaza_a_htParams["OdpisAcctDAL"].ToString();
				oJournalEntry.Lines.ShortName = callaza_a_htParams["OdberCC"].ToString();

				if (b_LocalCurrency)
				{
					oJournalEntry.Lines.Debit = 0.0;
					oJournalEntry.Lines.Credit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
				}
				else
				{
					oJournalEntry.Lines.FCDebit = 0.0;
					oJournalEntry.Lines.FCCredit = CALLAZA_m_ParseDouble(callaza_a_htParams["Celkom"].ToString()) * iMinus;
					oJournalEntry.Lines.FCCurrency = callaza_a_htParams["Mena"].ToString();
				}

				oJournalEntry.Lines.Reference1 = oJournalEntry.Reference;
				oJournalEntry.Lines.Reference2 = callaza_a_htParams["RefOdpis"].ToString();
				oJournalEntry.Lines.LineMemo = oJournalEntry.Memo;

				// add Journal entry
				int iRET = oJournalEntry.Add();
				// Add returns 0 on success, and the new TransId is read with GetNewObjectCode.
				// Otherwise the company's last error text is returned.
				if (iRET == 0)
				{
					CALLAZA_p_SboCompany.GetNewObjectCode(out callaza_a_sTransId);
					b_Test = true;
				}
				else
				{
					CALLAZA_p_SboCompany.GetLastError(out iRET, out callaza_a_sErrMessage);
				}
			}
			catch (Exception oEx)
			{
				callaza_a_sErrMessage = oEx.Message;
			}

			return b_Test;
		}

		#endregion

		#region StaticCFL methods

		/// <summary>
		/// Internal Method - set ChooseFromList of Item.
		/// </summary>
		public ChooseFromList CALLAZA_m_SetCFL_Item(Form callaza_a_sboForm, string callaza_a_sItemUID, string callaza_a_sCFLUID,
			string callaza_a_sObjectType, string callaza_a_sAlias, ArrayList callaza_a_alConditions)
		{
			ChooseFromList oCFL = null;
			// MultiSelection is false, so a choice returns a single row, which the
			// CHOOSE_FROM_LIST handler reads at index 0.
			ChooseFromListCreationParams oCFLCrParams = (ChooseFromListCreationParams)CALLAZA_p_SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
			oCFLCrParams.MultiSelection = false;

			ChooseFromListCollection oCFLCollection = callaza_a_sboForm.ChooseFromLists;
			
			// existing CFL
			if (oCFLCollection.Count > 0)
			{
				// A list with this UID already on the form is returned as it is. Its conditions
				// are not applied again, and the edit item is not bound again.
				foreach (ChooseFromList oTmpCFL in oCFLCollection)
				{
					if (oTmpCFL.UniqueID == callaza_a_sCFLUID)
					{
						return oTmpCFL;
					}
				}
			}

			// create CFL
			oCFLCrParams.ObjectType = callaza_a_sObjectType;
			oCFLCrParams.UniqueID = callaza_a_sCFLUID;
			oCFL = oCFLCollection.Add(oCFLCrParams);

			Conditions oCons = oCFL.GetConditions();

			// conditions
			if (callaza_a_alConditions.Count > 0)
			{
				// Conditions come in groups of four (alias, operation, value, relationship), so
				// the list length must be a multiple of 4. A relationship other than cr_NONE is
				// put on the previous condition, joining it to this one. Example: [CardType, =, C,
				// NONE, GroupCode, =, 5, AND] gives CardType = C AND GroupCode = 5.
				int iDelitel = 4;
				string sAlias;
				BoConditionOperation oBoConditionOperation;
				string sCondVal;
				BoConditionRelationship oBoConditionRelationship;

				for (int i = 0; i < callaza_a_alConditions.Count; i+=iDelitel)
				{
					sAlias = callaza_a_alConditions[i].ToString();
					oBoConditionOperation = (BoConditionOperation)callaza_a_alConditions[i+1];
					sCondVal = callaza_a_alConditions[i+2].ToString();
					oBoConditionRelationship = (BoConditionRelationship)callaza_a_alConditions[i+3];

					if (oCons.Count > 0 && oBoConditionRelationship != BoConditionRelationship.cr_NONE) oCons.Item(oCons.Count - 1).Relationship = oBoConditionRelationship;
					Condition oCon = oCons.Add();
					oCon.Alias = sAlias;
					
					// co_NOT_NULL takes no value; every other operation also sets the value text.
					if (oBoConditionOperation != BoConditionOperation.co_NOT_NULL)
					{
						oCon.Operation = oBoConditionOperation;
						oCon.CondVal = sCondVal;
					}
					else
					{
						oCon.Operation = BoConditionOperation.co_NOT_NULL;
					}
				}
			}

			oCFL.SetConditions(oCons);

			// modify Item in Form
			try
			{
				// The item must be an EditText. The list is bound to it using the given alias.
				EditText oEdit = (EditText)callaza_a_sboForm.Items.Item(callaza_a_sItemUID).Specific;
				oEdit.ChooseFromListUID = callaza_a_sCFLUID;
				oEdit.ChooseFromListAlias = callaza_a_sAlias;
			}
			catch (Exception oEx)
			{
				throw oEx;
			}

			return oCFL;
		}

		#endregion

		#endregion

	}
}
