/*
 * Shows a finished result from a parent CALLAZA_FDPSVDPH form and offers outputs from it. On load
 * it copies the period, template, time stamp, form number and template currency from the parent.
 * It also fills its items from the first row of the parent's result table and the matrix
 * CALLAZA_MS2 from a second table. One SQL command text is built in stages: the constructor reads
 * it and sets the prefix, load fills in time stamp, form number, procedure name and template, and
 * closing fills in database names and the action "3" before running it. Buttons produce FDF files,
 * an XML export and document list prints, and check the matrix's ICDPH values with
 * CALLAZA_VatService. The export and the check run on background threads and set flags that the
 * close handler reads.
 */
#region Using

using System;
using System.IO;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Threading;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Base.VatService;
using CALLAZA.Base.ProgressBar;

using SAPbouiCOM;

#endregion

namespace CALLAZA.LEGVYKAZY
{
	public class CALLAZA_FDSVDPH10 : CALLAZA_Form
	{
	  #region Variables
		/// <summary>
		/// Add-on passed to the constructor. CALLAZA_p_AddOn and CALLAZA_p_Bussiness read through
		/// it, so it must be assigned before anything uses those properties.
		/// </summary>
		private CALLAZA_AddOn		callaza_i_clsAddOn;

    /// <summary>
    /// Shared message buffer. It holds the confirmation text, receives the out message of each VAT
    /// service call, and holds the error prompt at the end of a check.
    /// </summary>
    private string      callaza_i_sErrMsg;

		/// <summary>
		/// Progress bar bound to item "CALLAZA_EPB". It is created in CALLAZA_m_LoadForm and
		/// updated from the check thread through CALLAZA_m_OnOverenieICDPH.
		/// </summary>
		private	CALLAZA_ProgressBar callaza_i_clsProgressBar;

    /// <summary>
    /// Templates directory, copied from the add-on at load and passed to every FDF and XML
    /// generator call.
    /// </summary>
    private string      callaza_i_TemplateSVDPHDir;

		/// <summary>
		/// Reports directory, copied from the add-on at load and used as the output directory for
		/// the generators.
		/// </summary>
		private	string      callaza_i_OutputFdfDir;

    #region SkupinovaDPH

    /// <summary>
    /// Parent form. It is set only when the parent object's full type name matches exactly;
    /// otherwise it stays null.
    /// </summary>
    private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;

		/// <summary>
		/// SQL command text with placeholders. LoadForm fills in the fixed parts once, and the
		/// close handler fills in the rest on local copies.
		/// </summary>
		private string      callaza_i_sSelectExecSVDPH;

    #endregion SkupinovaDPH

    /// <summary>
    /// Start of the period, copied from the parent at load and passed to both document list prints.
    /// </summary>
    private string      callaza_i_sDatumOd;

		/// <summary>
		/// End of the period, copied from the parent at load and passed to both document list
		/// prints.
		/// </summary>
		private string      callaza_i_sDatumDo;

    /// <summary>
    /// ICDPH of the matrix row that was double-clicked. It is cleared before CALLAZA_BD opens the
    /// same form, so CALLAZA_p_ICDPH is empty while that form is created.
    /// </summary>
    private string      callaza_i_sICDPH;

    /// <summary>
    /// Time stamp from the parent. It replaces "callaza_Znacka" in the SQL text and is passed to
    /// the list prints.
    /// </summary>
    private string      callaza_i_sCasovaZnacka;

		/// <summary>
		/// Form number from the parent. It replaces "callaza_FormNumber" in the SQL text and is
		/// passed to the list prints.
		/// </summary>
		private int         callaza_i_iFormNumber;

		/// <summary>
		/// Template currency from the parent. Comparing it with the add-on's local currency chooses
		/// between procedure SVDPH_1 and SVDPHCM_1.
		/// </summary>
		private string      callaza_i_sMenaSablony;

		/// <summary>
		/// True only when the hidden item CALLAZA_HSKDPH holds "Y". It adds a second SQL run on
		/// close and disables both list buttons.
		/// </summary>
		private bool				callaza_i_bSkupinovaDPH;

		/// <summary>
		/// Database name from the parent. In the second close-time SQL run it replaces both
		/// DatabazaSKUP placeholders.
		/// </summary>
		private string			callaza_i_sDatabazaSKUP;

    /// <summary>
    /// Template value read from CALLAZA_ESAB. It replaces "callaza_Sablona" in the SQL text and is
    /// passed to the list prints.
    /// </summary>
    private string      callaza_i_sTemplateDPHNazovProc;

    /// <summary>
    /// True while the XML export thread runs. While it is true, the close handler refuses to close
    /// the form.
    /// </summary>
    private bool        callaza_i_bThread;

    /// <summary>
    /// True while the ICDPH check runs. Clearing it, which the close handler does, makes the check
    /// loops stop before their next item.
    /// </summary>
    private bool        callaza_i_bThreadOverenieICDPH;

    /// <summary>
    /// Status edit text "CALLAZA_EPS", cached by CALLAZA_m_InitItems and written by
    /// CALLAZA_m_ProgressMessage.
    /// </summary>
    private EditText callaza_i_sboEPS;
		#endregion
		
		#region Events
    /// <summary>
    /// Progress event. The check thread attaches CALLAZA_m_OnOverenieICDPH only for the length of
    /// its own run.
    /// </summary>
    public event callaza_InsertingEventHandler callaza_Inserting;
    #endregion

    #region Init & Dispose
    /// <summary>
    /// Order matters here. The add-on field must be set before CALLAZA_m_SettingFormSelects,
    /// because that method reaches the business object through it. The select method then replaces
    /// the empty SQL text set above.
    /// </summary>
    public CALLAZA_FDSVDPH10(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
		{
      this.callaza_i_sErrMsg                = String.Empty;

      this.callaza_i_TemplateSVDPHDir       = "";
      this.callaza_i_OutputFdfDir           = "";

			this.callaza_i_sDatumOd               = "";
			this.callaza_i_sDatumDo               = "";
      this.callaza_i_sICDPH                 = "";
			this.callaza_i_sCasovaZnacka					= "";

			this.callaza_i_sMenaSablony						= "";

			this.callaza_i_sDatabazaSKUP					= "";

			this.callaza_i_sSelectExecSVDPH				= "";

			this.callaza_i_clsAddOn = callaza_a_clsAddOn;

			CALLAZA_m_SettingParentForms();
			CALLAZA_m_SettingFormSelects();
    }

    #endregion

    #region Events

    #region DataEvents

    /// <summary>
    /// Raises the event on the calling thread, which here is the check thread. With no subscriber
    /// nothing happens.
    /// </summary>
    private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
    {
      if(callaza_Inserting != null) callaza_Inserting(this, callaza_EventArgs);
    }
    #endregion

    #endregion

    #region Properties
		public CALLAZA_AddOn CALLAZA_p_AddOn
		{
			get { return callaza_i_clsAddOn; }
		}

    /// <summary>
    /// Business object of the add-on. It runs the SQL text, reads selects and builds output paths.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
    }

    public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
    {
      get { return callaza_i_clsFDPSVDPH; }
    }

		public string CALLAZA_p_DatumOd
		{
			get { return callaza_i_sDatumOd; }
		}

		public string CALLAZA_p_DatumDo
		{
			get { return callaza_i_sDatumDo; }
		}

		public string CALLAZA_p_Mesiac
		{
      // Converted value of item CALLAZA_EZOM, read fresh on each call.
      get { return CALLAZA_p_Items.Item("CALLAZA_EZOM").CALLAZA_p_ValueConverted; }
    }

		public string CALLAZA_p_Kvartal
		{
      // Converted value of CALLAZA_EZOS. The XML export reads the raw value of the same item to
      // fill in its Roman form.
      get { return CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_ValueConverted; }
    }

		public string CALLAZA_p_Rok
		{
      // Converted value of CALLAZA_EZOR. The XML export concatenates the raw value after
      // CALLAZA_EZOR0.
      get { return CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_ValueConverted; }
    }

    public string CALLAZA_p_ICDPH
    {
      get { return callaza_i_sICDPH; }
    }

		public string CALLAZA_p_NazovFirmy
		{
			get { return CALLAZA_p_Items.Item("CALLAZA_ECN").CALLAZA_p_Value; }
    }

		public string CALLAZA_p_Adresa
		{
			// Joins four items as "EUL ECUL, EPSC EOBEC". For example, items A, B, C and D give "A
			// B, C D". Empty items still leave their separators in place.
			get { return CALLAZA_p_Items.Item("CALLAZA_EUL").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_ECUL").CALLAZA_p_Value + "," + " " + CALLAZA_p_Items.Item("CALLAZA_EPSC").CALLAZA_p_Value + " " + CALLAZA_p_Items.Item("CALLAZA_EOBEC").CALLAZA_p_Value; }
		}

		public string CALLAZA_p_CasovaZnacka
		{
			get { return callaza_i_sCasovaZnacka; }
    }

		public int CALLAZA_p_FormNumber
		{
			get { return callaza_i_iFormNumber; }
    }

		public string CALLAZA_p_MenaSablony
		{
			get { return callaza_i_sMenaSablony; }
    }

		public bool CALLAZA_p_SkupinovaDPH
		{
			get { return callaza_i_bSkupinovaDPH; }
		}

		public string CALLAZA_p_DatabazaSKUP
		{
			get { return callaza_i_sDatabazaSKUP; }
    }

    private string CALLAZA_p_TypVystupu
    {
      // Output type passed to both list prints: an empty string when option CALLAZA_OZDTV1 has
      // value "1", otherwise "E".
      get { return CALLAZA_p_Items.Item("CALLAZA_OZDTV1").CALLAZA_p_Value == "1" ? "" : "E"; }
    }
    #endregion

    #region Methods & Functions
    #region Events

    /// <summary>
    /// Vlastny load formulara
    /// </summary>
    protected override void CALLAZA_m_FormLoadEvent()
		{
			// Nacitanie formulara
			CALLAZA_m_LoadForm();

			// The custom load runs before the base load, so any wrapped exception from it stops
			// the base load as well.
			base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// While the XML export runs, BubbleEvent becomes false and the close is refused. If only the
    /// check runs, its flag is cleared so the thread stops, and the form still closes. The base
    /// handler runs only when closing goes on.
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      BubbleEvent = true;

      try
      {
        // prijata operacia zatvorit okno formulara
        if (callaza_i_bThread == true)
        {
          // Tlac je spustena
          BubbleEvent = false;
        }
        else if (callaza_i_bThreadOverenieICDPH == true)
        {
          // Prerusenie overenia ICDPH
          callaza_i_bThreadOverenieICDPH = false;
        }
      }
      catch
      {
      }

      if (BubbleEvent == true)
      {
        base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    /// <summary>
    /// Runs the prepared SQL text for the logged-in company with the action placeholder set to "3".
    /// The second database placeholder gets the company name only in group mode; otherwise it gets
    /// an empty string. The two procedure names that end with a quote gain a "3", for example
    /// SVDPH_1" becomes SVDPH_13".
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Vymazanie pomocnych datovych tabuliek
      string callaza_l_sSelectExec = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
      callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_DatabazaSKUP2", callaza_i_bSkupinovaDPH == true ? CALLAZA_p_SboCompany.CompanyDB : "");
      callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("SVDPH_1\"", "SVDPH_13\"");
      callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("SVDPHCM_1\"", "SVDPHCM_13\"");
      callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_Akcia", "3");
      CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExec);

      // Skupinova DPH
      if (callaza_i_bSkupinovaDPH == true)
      {
        // The group run uses the group database for both placeholders and keeps the procedure name
        // exactly as it was set at load.
        callaza_l_sSelectExec = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
        callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
        callaza_l_sSelectExec = callaza_l_sSelectExec.Replace("callaza_Akcia", "3");
        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectExec);
      }

      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Folder buttons switch the pane: CALLAZA_FDPH1 selects pane 1 and CALLAZA_FDPH2 selects
        // pane 2.
        switch(pVal.ItemUID)
        {
          case "CALLAZA_FDPH1":
            CALLAZA_p_SboForm.PaneLevel = 1;
            break;
          case "CALLAZA_FDPH2":
            CALLAZA_p_SboForm.PaneLevel = 2;
            break;
        }
      }
      catch(Exception callaza_ex)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_ex.Message, 1, "", "", "");
      }
      finally
      {
        // Called in finally, so BubbleEvent is always assigned, even after a pane error was shown.
        base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Actions run after the press has been handled. Exceptions from the print and load helpers
      // are not caught here.
      switch (pVal.ItemUID)
      {
        case "CALLAZA_BNH":
          CALLAZA_m_PrintSVDPH();
          break;
        case "CALLAZA_BD":
					callaza_i_sICDPH = "";
					// Opens the detail form with an empty ICDPH and passes true as the third
					// argument, which the double-click path leaves out.
					CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this, true);
          break;
        case "CALLAZA_BZD":
					CALLAZA_m_PrintZoznamDokladov();
          break;
        case "CALLAZA_BXML":
          CALLAZA_m_SaveToXML();
          break;
				case "CALLAZA_BZPD":
					CALLAZA_m_PrintZoznamPrepocDokladov();
          break;
        case "CALLAZA_BOIC":
          CALLAZA_m_OverenieICDPH();
          break;
      }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Row > 0 skips clicks on the header. The key is Col1 followed by Col2, for example "SK" and
      // "123" give "SK123".
      if(pVal.ItemUID == "CALLAZA_MS2" && pVal.Row > 0)
      {
        CALLAZA_Matrix callaza_l_Matrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");

        callaza_i_sICDPH = callaza_l_Matrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + callaza_l_Matrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);
        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
      }

      base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    private void CALLAZA_m_LoadForm()
    {
      try
      {
        // All six toolbar flags are passed as false.
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        // The progress bar is created here, before any check thread can refresh it.
        callaza_i_clsProgressBar  = new CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

        // These three values come from the parent, and the two after them go straight into the SQL
        // text.
        callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
				callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;
				callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

				callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
				callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

				// SkupinovaDPH
				CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_Value;

				// The group flag is read back from the value just copied from the parent's item.
				callaza_i_bSkupinovaDPH = CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_Value == "Y" ? true : false;
				callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatabazaSKUP;

        // Nastavenie sktipt pre volane databazove procedury s SAPB1
        if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
        {
					// Local-currency templates use procedure SVDPH_1. In group mode both list
					// buttons are disabled. Outside group mode, with no group database, the group
					// item is hidden and CALLAZA_BZPD is shown and enabled. Outside group mode
					// with a group database set, nothing here changes.
					callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");

					if (callaza_i_bSkupinovaDPH == true)
					{
            CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
            CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
					}
					else if (callaza_i_sDatabazaSKUP == "")
					{
						CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_SboItem.Visible = false;
						CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
						CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = true;
					}
				}
        else if (callaza_i_sMenaSablony != CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
        {
          callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
					CALLAZA_p_Items.Item("CALLAZA_HSKDPH").CALLAZA_p_SboItem.Visible = false;
					CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Visible = false;
					CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
				}

        callaza_i_TemplateSVDPHDir  = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
        callaza_i_OutputFdfDir      = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

				if (CALLAZA_p_ParentFormFDPSVDPH != null)
				{
					callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
					callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
					// The parent's template is written into CALLAZA_ESAB and then read back, so
					// the SQL text and the list prints use the item's value.
					CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;
					callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
					callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

          if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null)
					{
						// Only the first row of the parent's result is used. A column fills an
						// item only when an item with the same name exists; other columns are
						// ignored.
						if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
						{
							System.Data.DataRow callaza_l_Row = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

							foreach (System.Data.DataColumn callaza_l_Column in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
							{
								if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_Column.ColumnName) == true)
								{
									CALLAZA_p_Items.Item(callaza_l_Column.ColumnName).CALLAZA_p_ValueConverted = callaza_l_Row[callaza_l_Column.ColumnName].ToString();
								}
							}

							CALLAZA_Matrix callaza_l_sboMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MS2");

							// The form is frozen while the matrix is cleared and rebuilt from the
							// parent's second table, and unfrozen after the update.
							CALLAZA_p_SboForm.Freeze(true);

							callaza_l_sboMatrix.CALLAZA_m_Clear();
							callaza_l_sboMatrix.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
							callaza_l_sboMatrix.CALLAZA_m_SelectionModeAuto();
							callaza_l_sboMatrix.CALLAZA_m_Update();

							CALLAZA_p_SboForm.Freeze(false);
						}

            // When the parent reports no conversion, CALLAZA_BZPD is disabled, which overrides the
            // enable set earlier in the currency branch.
            if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM == false)
            {
              CALLAZA_p_Items.Item("CALLAZA_BZPD").CALLAZA_p_SboItem.Enabled = false;
            }
					}
				}
      }
      catch(Exception callaza_ex)
      {
        // The exception is wrapped with the form name and method name; only the inner message text
        // is kept.
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_ex.Message);
      }
    }

    /// <summary>
    /// Produces two FDF files from the template in CALLAZA_ESAB. For template "X", "X_1" is filled
    /// from the form's items and "X_2" from the matrix. The status bar is cleared in finally,
    /// whether or not generation succeeded.
    /// </summary>
    private void CALLAZA_m_PrintSVDPH()
    {
      try
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

        CALLAZA_Vykazy callaza_l_clsVykazy  = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

        callaza_l_clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save;
        callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_1", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);

        callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_2", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 27);
      }
      catch(Exception callaza_ex)
      {
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + callaza_ex.Message);
      }
      finally
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
    }

    private void CALLAZA_m_SaveToXML()
		{
			try
			{
        // The export runs on its own STA thread, and this method returns at once. Errors inside
        // the thread are shown by that thread and are not thrown back here.
        Thread callaza_l_Thread = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
				callaza_l_Thread.SetApartmentState(ApartmentState.STA);
        callaza_l_Thread.Start();
			}
			catch (Exception callaza_ex)
			{
				throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_ex.Message);
			}
		}

    private void CALLAZA_m_ThreadSaveToXML()
    {
      CALLAZA_Vykazy callaza_l_clsVykazy;

      try
      {
        // Setting this flag makes the close handler refuse to close until the finally block clears
        // it.
        callaza_i_bThread = true;

        string callaza_l_sId = CALLAZA_p_Items.Item("CALLAZA_EZOS").CALLAZA_p_Value;

        // Fills CALLAZA_EZOSR from the raw CALLAZA_EZOS value: "1", "2" and "3" become "I", "II"
        // and "III" through PadLeft, and "4" becomes "IV". Any other value leaves EZOSR as it was.
        switch (callaza_l_sId)
        {
          case "1":
          case "2":
          case "3":
            CALLAZA_p_Items.Item("CALLAZA_EZOSR").CALLAZA_p_Value = "".PadLeft(int.Parse(callaza_l_sId), 'I');
            break;
          case "4":
            CALLAZA_p_Items.Item("CALLAZA_EZOSR").CALLAZA_p_Value = "IV";
            break;
        }

        // CALLAZA_EZOR4 is CALLAZA_EZOR0 followed by CALLAZA_EZOR.
        CALLAZA_p_Items.Item("CALLAZA_EZOR4").CALLAZA_p_Value = CALLAZA_p_Items.Item("CALLAZA_EZOR0").CALLAZA_p_Value + CALLAZA_p_Items.Item("CALLAZA_EZOR").CALLAZA_p_Value;

        if (CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value != "")
        {
          // Takes the last two characters of label CALLAZA_LR's trimmed caption and puts them
          // before CALLAZA_ER. For example, a caption ending in "12" and ER "345" give "12345".
          callaza_l_sId = CALLAZA_p_Items.Item("CALLAZA_LR").CALLAZA_p_SboStaticText.Caption.Trim();
          callaza_l_sId = callaza_l_sId.Substring(callaza_l_sId.Length - 2, 2);

          CALLAZA_p_Items.Item("CALLAZA_ER4").CALLAZA_p_Value = callaza_l_sId + CALLAZA_p_Items.Item("CALLAZA_ER").CALLAZA_p_Value;
        }

        callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
        // The generator reads this form's items and matrix and uses the template name without a
        // suffix.
        callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu2(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 27);
      }
      catch (Exception callaza_ex)
      {
        CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
      }
      finally
      {
        // Cleared in finally, so the form can be closed again even after a failed export.
        callaza_i_bThread = false;
      }
    }

    /// <summary>
    /// Copies the header values into the print class, with the template state taken from the
    /// parent, and prints for the copied period and template.
    /// </summary>
    private void CALLAZA_m_PrintZoznamDokladov()
    {
      try
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				CALLAZA_TlacSVDPHZoznamDokladov callaza_l_clsTlacSVDPHZoznamDokladov = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);

				callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_Template = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
				callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
				callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;

        callaza_l_clsTlacSVDPHZoznamDokladov.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
			}
			catch(Exception callaza_ex)
      {
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_ex.Message);
      }
      finally
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(String.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
    }

		/// <summary>
		/// Same steps as the plain document list, but for the converted-documents print class.
		/// </summary>
		private void CALLAZA_m_PrintZoznamPrepocDokladov()
		{
			try
			{
				CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

				CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_l_clsTlacSVDPHZoznamPrepocDokladov = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Template = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value;
				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;

				callaza_l_clsTlacSVDPHZoznamPrepocDokladov.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
			}
			catch (Exception ex)
			{
        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + ex.Message);
			}
			finally
			{
        CALLAZA_p_SboApplication.StatusBar.SetText(String.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
			}
		}

    private void CALLAZA_m_OverenieICDPH()
    {
      try
      {
        // Builds the confirmation text with %par1% turned into a line break. Only the first button
        // (1) starts the check.
        callaza_i_sErrMsg = Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
        {
          // Caches the status edit text and resets the progress bar before the thread starts; the
          // thread needs both.
          CALLAZA_m_InitItems();

          Thread callaza_l_Thread = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
          callaza_l_Thread.SetApartmentState(ApartmentState.STA);
          callaza_l_Thread.Start();
        }
      }
      catch (Exception callaza_ex)
      {
        throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_ex.Message);
      }
    }

    private void CALLAZA_m_ThreadOverenieICDPH()
    {
      // Set at the start of the thread. The close handler clears it to ask the loops below to
      // stop.
      callaza_i_bThreadOverenieICDPH = true;

      try
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
        CALLAZA_p_Items.Item("CALLAZA_BOIC").CALLAZA_p_SboItem.Enabled = false;
        CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = false;

        // Total and done counts of distinct IDs, sent to the progress bar after each one.
        Int64 lCountIces = 0;
        Int64 lCurrent = 0;

        // Chyby v IC DPH
        ArrayList alChyby = new ArrayList();

        // Zoznam vsetkych ICDPH
        ArrayList alZoznamICDPH = new ArrayList();

        string callaza_l_sMatrix = "CALLAZA_MS2";
        SAPbouiCOM.Item callaza_l_sboFormItem;
        string callaza_l_sICDPH = "";
        // The base path is the reports directory plus "<form>_ICDPH_". CALLAZA_m_SetPath completes
        // it with the "txt" extension.
        string callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
        callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

        System.Data.DataTable callaza_l_dtz;
        // Matrix rows as a DataTable. When it is null, no check runs and the final message is
        // CALLAZA_m_OverenieICDPH_06.
        callaza_l_dtz = CALLAZA_p_Matrixes.Item(callaza_l_sMatrix).CALLAZA_m_GetRecords();

        bool callaza_l_bChyba = false;
        bool callaza_l_bOK = false;

        if (callaza_l_dtz != null)
        {
          // Builds the list to check. Empty keys, keys already in the add-on's PlatneICDPH, and
          // duplicates are skipped, so IDs confirmed in an earlier run are not sent again.
          if (callaza_i_bThreadOverenieICDPH == true)
          {
            // Vytvorenie zoznamu ICDPH
            foreach (System.Data.DataRow l_Row in callaza_l_dtz.Rows)
            {
              callaza_l_sICDPH = l_Row["Col1"].ToString() + l_Row["Col2"].ToString();

              if (callaza_l_sICDPH != "" && !CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
              {
                if (!alZoznamICDPH.Contains(callaza_l_sICDPH))
                {
                  // Neexistuje, zaradim
                  alZoznamICDPH.Add(callaza_l_sICDPH);
                }
              }
            }
          }

          CALLAZA_VatService callaza_l_clsVatService = new CALLAZA_VatService();

          string callaza_l_sCountry = "";
          string callaza_l_sICDPH2 = "";
          lCountIces = alZoznamICDPH.Count;

          CALLAZA_m_ProgressMessage("Overovanie IČ DPH ...");
          // The progress handler is attached here and removed in finally.
          callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

          foreach (object callaza_l_oObject in alZoznamICDPH)
          {
            // Checked before each ID so that a close stops the service calls early.
            if (callaza_i_bThreadOverenieICDPH == false)
            {
              break;
            }

            // Longer values are split after two characters, for example "SK123" into "SK" and
            // "123". Values of two characters or fewer count as invalid without a service call.
            if (callaza_l_oObject.ToString().Length > 2)
            {
              // Vytvorenie ICDPH bez kodu krajiny
              callaza_l_sCountry = callaza_l_oObject.ToString().Substring(0, 2);
              callaza_l_sICDPH2 = callaza_l_oObject.ToString().Substring(2, callaza_l_oObject.ToString().Length - 2);

              // Valid IDs are added to the add-on's shared list, which the colouring pass below
              // reads; the rest go to alChyby.
              if (callaza_l_clsVatService.m_CheckVatService(callaza_l_sCountry, callaza_l_sICDPH2, out callaza_i_sErrMsg))
              {
                // Overitelne
                CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_oObject);
              }
              else
              {
                // Neoveritelne
                alChyby.Add(callaza_l_oObject);
              }
            }
            else
            {
              // Neoveritelne
              alChyby.Add(callaza_l_oObject);
            }

            // Reports progress after each ID. With 4 IDs the events carry (4,1), (4,2), (4,3) and
            // (4,4).
            lCurrent += 1;
            CALLAZA_InsertingEventArgs callaza_l_clsCALLAZA_InsertingEventArgs = new CALLAZA_InsertingEventArgs(lCountIces, lCurrent);
            CALLAZA_m_OnInserting(callaza_l_clsCALLAZA_InsertingEventArgs);
          }

          if (callaza_i_bThreadOverenieICDPH == false)
          {
            // On cancel the method returns before the form is frozen. The finally block then skips
            // its flag-guarded part because the flag is already false.
            return;
          }

          // Prebarvenie ICDPH v Matrixe
          CALLAZA_p_SboForm.Freeze(true);
          callaza_l_sboFormItem = CALLAZA_p_SboForm.Items.Item(callaza_l_sMatrix);

					SAPbouiCOM.Matrix callaza_l_sboMatrix = (SAPbouiCOM.Matrix)callaza_l_sboFormItem.Specific;
          long callaza_l_lColorRGB;
          callaza_l_sICDPH = "";

					// DataTable rows start at 0 and matrix rows at 1, so each row is coloured at
					// l_iRow + 1 in columns 3 and 4.
					for (int l_iRow = 0; l_iRow < callaza_l_dtz.Rows.Count; l_iRow++)
					{
						if (callaza_i_bThreadOverenieICDPH == false)
							break;

						callaza_l_sICDPH = callaza_l_dtz.Rows[l_iRow]["Col1"].ToString() + callaza_l_dtz.Rows[l_iRow]["Col2"].ToString();

            // Rows with an empty key are left uncoloured and do not change either outcome flag.
            if(callaza_l_sICDPH != "")
            {
              if(CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sICDPH))
              {
                // Overitelne
                callaza_l_bOK = true;
                // Packs the colour as R | G<<8 | B<<16, which gives 0 for black.
                callaza_l_lColorRGB = Color.Black.R | (Color.Black.G << 8) | (Color.Black.B << 16);
                callaza_l_sboMatrix.CommonSetting.SetCellFontColor(l_iRow + 1, 3, (int)callaza_l_lColorRGB);
                callaza_l_sboMatrix.CommonSetting.SetCellFontColor(l_iRow + 1, 4, (int)callaza_l_lColorRGB);
              }
              else
              {
                // Neoveritelne
                callaza_l_bChyba = true;
                // The same packing gives 255 for red (R 255, G 0, B 0).
                callaza_l_lColorRGB = Color.Red.R | (Color.Red.G << 8) | (Color.Red.B << 16);
                callaza_l_sboMatrix.CommonSetting.SetCellFontColor(l_iRow + 1, 3, (int)callaza_l_lColorRGB);
                callaza_l_sboMatrix.CommonSetting.SetCellFontColor(l_iRow + 1, 4, (int)callaza_l_lColorRGB);
              }
            }
					}
				}

        // Hlaska a zapis do subory pri chybach
        if (callaza_l_bChyba == false && callaza_l_bOK == true && callaza_i_bThreadOverenieICDPH == true)
        {
          // Success message only when at least one ID was valid, none were invalid, and the check
          // was not cancelled.
          CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "");
        }
        else if (callaza_l_bChyba == true && callaza_i_bThreadOverenieICDPH == true)
        {
          // Any invalid ID leads to a prompt showing the output path. On Yes, the IDs from alChyby
          // are written to the file and it is opened in Notepad; a failure to start Notepad is
          // ignored.
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
          callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
          callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sOutputFile);

          if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo) == 1)
          {
            CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, alChyby);

            try
            {
              System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
            }
            catch
            {
            }
          }
        }
        else if (callaza_i_bThreadOverenieICDPH == true)
        {
          // No non-empty ID was found, or no records were returned.
          CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "");
        }
      }
      catch(Exception callaza_ex)
      {
        // Errors are shown on a message box because a background thread has no caller to throw to.
        CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
      }
      finally
      {
        // Runs only while the flag is still set: it unfreezes the form, clears the flag and
        // re-enables both buttons.
        if (callaza_i_bThreadOverenieICDPH == true)
        {
          CALLAZA_p_SboForm.Freeze(false);
          callaza_i_bThreadOverenieICDPH = false;
          CALLAZA_p_Items.Item("CALLAZA_BOIC").CALLAZA_p_SboItem.Enabled = true;
          CALLAZA_p_Items.Item("CALLAZA_BXML").CALLAZA_p_SboItem.Enabled = true;
        }

        CALLAZA_p_SboApplication.StatusBar.SetText(string.Empty, BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
        // A new delegate with the same target and method compares equal, so this removes the
        // handler attached earlier.
        callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
      }
    }

    /// <summary>
    /// Must run on the form's thread before the check starts: it caches and clears CALLAZA_EPS,
    /// then resets the progress bar and its item value.
    /// </summary>
    private void CALLAZA_m_InitItems()
		{
			try
			{
        // The status edit text is cached here, and CALLAZA_m_ProgressMessage writes to it. This
        // must run before the check thread starts.
        callaza_i_sboEPS = (EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
        callaza_i_sboEPS.String = "";

        callaza_i_clsProgressBar.CALLAZA_m_Restore();
				CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", string.Empty);
			}
			catch (Exception Err)
			{
				throw (Err);
			}
		}

    /// <summary>
    /// Copies the event's maximum and current values to the progress bar and redraws it, for
    /// example max 4 and current 2. A full garbage collection is forced after every update.
    /// </summary>
    private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
    {
      try
      {
        callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
        callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
        callaza_i_clsProgressBar.CALLAZA_m_Refresh();
      }
      catch (Exception Err)
      {
        throw (Err);
      }
      finally
      {
        sender = null;
        GC.Collect();
      }
    }

    private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
    {
      // Writes through the cached edit text, so CALLAZA_m_InitItems must have run first.
      callaza_i_sboEPS.String = callaza_a_sMessage;
    }

    /// <summary>
    /// Writes one ID per line; the StreamWriter replaces any existing file at that path. The writer
    /// is closed in finally, and errors are rethrown with the method name.
    /// </summary>
    private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
    {
      StreamWriter callaza_l_sStreamWriter = null;

      try
      {
        callaza_l_sStreamWriter = new StreamWriter(callaza_a_sOutputFile);

        string callaza_l_sItem;
        for (int callaza_l_i = 0; callaza_l_i < callaza_a_alChybne.Count; callaza_l_i++)
        {
          callaza_l_sItem = callaza_a_alChybne[callaza_l_i].ToString();
          callaza_l_sStreamWriter.WriteLine(callaza_l_sItem);
        }
      }
      catch(Exception callaza_ex)
      {
        throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_ex.Message);
      }
      finally
      {
        if(callaza_l_sStreamWriter != null)
        {
          callaza_l_sStreamWriter.Close();
        }
      }
    }

    private void CALLAZA_m_SettingParentForms()
		{
			// The parent is matched by its exact full type name. Any other parent leaves the field
			// null, which the rest of the form depends on.
			if (CALLAZA_p_ParentObject != null &&
					CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
			{
				callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
			}
		}

		private void CALLAZA_m_SettingFormSelects()
    {
			// Priradenie selektov
      callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
      callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
    }
    #endregion

    #endregion
  }
}
