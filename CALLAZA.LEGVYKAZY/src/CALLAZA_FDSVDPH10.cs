  /*
   * Shows a VAT summary that its parent form has already computed. The user can switch panes,
   * print FDF reports and document lists, export XML, and check VAT identification numbers with an
   * external VAT service. On load it copies the parent's form number, timestamp, template
   * currency, group flag, database name, dates and result tables into its fields, items and
   * matrix. On load it also fills most placeholders of a SQL template read in the constructor. The
   * XML export and the number check run on their own STA threads, and each sets a flag that the
   * close handlers read. After the form closes, the template runs with action 3 against the
   * company database, and also against the group database when group VAT is on.
   */
  using System;
  using System.IO;
  using System.Data;
  using System.Threading;
  using SAPbouiCOM;
  using CALLAZA.Base;
  using System.Collections;
  using DataColumn = System.Data.DataColumn;
  using DataTable = System.Data.DataTable;

  namespace CALLAZA.LEGVYKAZY
  {
    /// <summary>
    /// Form class whose UI events arrive as overrides of the base form, split by event type and by
    /// the before-action true/false phase.
    /// </summary>
    public class CALLAZA_FDSVDPH10 : CALLAZA.Base.Form.CALLAZA_Form
    {
      #region "global variables"
      /// <summary>
      /// Add-on passed to the constructor; gives this form its business object, application, local
      /// currency, directory paths and the shared list of confirmed VAT numbers.
      /// </summary>
      private CALLAZA_AddOn callaza_i_clsAddOn;
      /// <summary>
      /// Template name copied from item CALLAZA_ESAB on load; passed to both document-list prints
      /// and substituted for callaza_Sablona in the SQL template.
      /// </summary>
      private string callaza_i_sTemplateDPHNazovProc; 
      /// <summary>
      /// Message buffer shared by the check methods; the VAT service also writes its error text
      /// into it through its out parameter.
      /// </summary>
      private string callaza_i_sErrMsg = string.Empty;
      /// <summary>
      /// Template directory read from the add-on on load and passed to every report generator;
      /// empty until the form loads.
      /// </summary>
      private string callaza_i_TemplateSVDPHDir = ""; 
      /// <summary>
      /// Output directory for generated FDF and XML files, read from the add-on's reports path on
      /// load.
      /// </summary>
      private string callaza_i_OutputFdfDir = "";

      /// <summary>
      /// True only while the XML export thread runs; the close handler refuses to close the form
      /// while it is set.
      /// </summary>
      private bool callaza_i_bThread = false;

      /// <summary>
      /// Start and end of the reported period, copied from the parent on load and passed to both
      /// document-list prints.
      /// </summary>
      private string callaza_i_sDatumOd = "";
      private string callaza_i_sDatumDo = "";

      /// <summary>
      /// VAT number handed to the CALLAZA_FZDSVDPH form: cleared by button CALLAZA_BD, or set from
      /// the double-clicked matrix row, just before that form is created with this instance as its
      /// parent.
      /// </summary>
      private string callaza_i_sICDPH = "";

      /// <summary>
      /// Form number and timestamp copied from the parent on load; both are substituted into the
      /// SQL template and passed to the document-list prints.
      /// </summary>
      private int callaza_i_iFormNumber;
      private string callaza_i_sCasovaZnacka = "";

      /// <summary>
      /// Currency of the template; compared with the local currency on load to pick which stored
      /// procedure the SQL template calls.
      /// </summary>
      private string callaza_i_sMenaSablony = "";

      /// <summary>
      /// True when item CALLAZA_HSKDPH holds "Y"; makes the close handler clear work tables in the
      /// group database as well.
      /// </summary>
      private bool callaza_i_bSkupinovaDPH = false;
      private string callaza_i_sDatabazaSKUP = "";

      /// <summary>
      /// SQL template whose placeholders are filled in stages: the prefix in the constructor, then
      /// timestamp, form number, procedure name and template name on load. The database and action
      /// placeholders are replaced only in local copies on close, so this field keeps them.
      /// </summary>
      private string callaza_i_sSelectExecSVDPH = "";

      /// <summary>
      /// True while the VAT number check thread runs. It also works as a cancel signal: the
      /// thread's loops stop once the close handler clears it.
      /// </summary>
      private bool callaza_i_bThreadOverenieICDPH = false;

      /// <summary>
      /// Progress bar bound to item CALLAZA_EPB; created on load, reset before each check and
      /// updated from the inserting event.
      /// </summary>
      private CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar callaza_i_clsProgressBar = null;
      /// <summary>
      /// Status text box CALLAZA_EPS; assigned only in CALLAZA_m_InitItems, which has to run before
      /// CALLAZA_m_ProgressMessage.
      /// </summary>
      private SAPbouiCOM.EditText callaza_i_sboEPS;

      /// <summary>
      /// Parent summary form. It is set only when the parent object's runtime type is exactly
      /// CALLAZA_FDPSVDPH, and stays null otherwise.
      /// </summary>
      private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;

      /// <summary>
      /// Raised by CALLAZA_m_OnInserting after each number is checked; it has a handler only while
      /// a check thread is running.
      /// </summary>
      public event callaza_InsertingEventHandler callaza_Inserting;
      #endregion

      #region "konstruktor formu"
      /// <summary>
      /// The add-on field has to be set before CALLAZA_m_SettingFormSelects, because that method
      /// reaches the business object through CALLAZA_p_AddOn.
      /// </summary>
      public CALLAZA_FDSVDPH10(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
      : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
      {
        callaza_i_clsAddOn = callaza_a_clsAddOn;
        CALLAZA_m_SettingParentForms();
        CALLAZA_m_SettingFormSelects();
      }
      #endregion

      #region "CALLAZA_m_SettingParentForms"
      /// <summary>
      /// Compares the full type name of the parent object, so a parent of any other type, including
      /// a derived type, leaves the parent field null.
      /// </summary>
      private void CALLAZA_m_SettingParentForms()
      {
        if (CALLAZA_p_ParentObject != null)
        {
          string callaza_l_sInstanceObjectType = CALLAZA_p_ParentObject.GetType().FullName;
          switch (callaza_l_sInstanceObjectType)
          {
            case "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH":
              callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;
              break;
          }
        }
      }
      #endregion

      #region "CALLAZA_m_SettingFormSelects"
      /// <summary>
      /// Loads SQL number 1 from the form's SQL source file and replaces the add-on prefix
      /// placeholder; all other placeholders are left for later stages.
      /// </summary>
      private void CALLAZA_m_SettingFormSelects()
      {
        //param.callaza_DatabazaSKUP1 = SELECT * FROM [callaza_DatabazaSKUP1].dbo.[callazaProcName] (@Zaznam, @Akcia)
        //param.callaza_DatabazaSKUP2 = SELECT * FROM [callaza_DatabazaSKUP2].dbo.[callazaProcName] (@Zaznam, @Akcia)
        //param.callaza_Akcia = 3
        callaza_i_sSelectExecSVDPH = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
        // The SQL text is a template; its placeholders are filled in CALLAZA_m_LoadForm and again,
        // for database and action, on close.
        callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
      }
      #endregion

      #region "properties"

      public CALLAZA_AddOn CALLAZA_p_AddOn
      {
        get { return callaza_i_clsAddOn; }
      }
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

      /// <summary>
      /// Month, quarter and year come from the converted values of items filled from the parent's
      /// result row on load.
      /// </summary>
      public string CALLAZA_p_Mesiac
      {
        get { return CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted; }
      }
      public string CALLAZA_p_Kvartal
      {
        get { return CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted; }
      }
      public string CALLAZA_p_Rok
      {
        get { return CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted; }
      }

      public string CALLAZA_p_ICDPH
      {
        get { return callaza_i_sICDPH; }
      }

      public string CALLAZA_p_NazovFirmy
      {
        get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
      }
      /// <summary>
      /// Joins street, number, postcode and town as "street number, postcode town"; for example
      /// "A", "1", "100", "B" gives "A 1, 100 B".
      /// </summary>
      public string CALLAZA_p_Adresa
      {
        get
        {
          return CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " + 
                 CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + CALLAZA_p_Items["CALLAZA_EOBEC"].CALLAZA_p_Value;
        }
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

      /// <summary>
      /// Output type for the document-list prints: an empty string when option CALLAZA_OZDTV1 holds
      /// "1", otherwise "E".
      /// </summary>
      private string CALLAZA_p_TypVystupu
      {
        get
        {
          if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1")
          {
            return "";
          }
          else
          {
            return "E";
          }
        }
      }

      #endregion "properties"

      #region "form events"

      /// <summary>
      /// The form data is loaded before the base load handler runs.
      /// </summary>
      protected override void CALLAZA_m_FormLoadEvent()
      {
        CALLAZA_m_LoadForm();

        base.CALLAZA_m_FormLoadEvent();
      }

      /// <summary>
      /// While the XML export thread runs, closing is cancelled. Otherwise a running number check
      /// is told to stop by clearing its flag. Any exception here is ignored and leaves BubbleEvent
      /// true, and the base handler runs only when the close goes ahead.
      /// </summary>
      protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal,
                                                                out bool BubbleEvent)
      {
        BubbleEvent = true;

        try
        {
          if (callaza_i_bThread)
          {
            BubbleEvent = false;
          }
          else
          {
            if (callaza_i_bThreadOverenieICDPH)
            {
              callaza_i_bThreadOverenieICDPH = false;
            }
          }
        }
        catch { }

        if (BubbleEvent)
        {
          base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
      }

      /// <summary>
      /// Runs after the form has closed, using local copies so the stored template keeps its
      /// placeholders. Without group VAT, database 1 becomes the company database, database 2
      /// becomes empty and the action becomes 3. With group VAT, both placeholders are set to the
      /// company database, then a second run puts the group database name in both.
      /// </summary>
      protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal,
                                                                 out bool BubbleEvent)
      {
        BubbleEvent = true;

        string callaza_l_sSelect = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", CALLAZA_p_SboCompany.CompanyDB);
        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatabazaSKUP2", (CALLAZA_p_SkupinovaDPH == true) ? CALLAZA_p_SboCompany.CompanyDB : "");
        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "3");
        // odstránení pracovných tabuliek
        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

        if (CALLAZA_p_SkupinovaDPH == true)
        {
          callaza_l_sSelect = callaza_i_sSelectExecSVDPH.Replace("callaza_DatabazaSKUP1", callaza_i_sDatabazaSKUP);
          callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_DatabazaSKUP2", callaza_i_sDatabazaSKUP);
          callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_Akcia", "3");
          // odstránení pracovných tabuliek
          CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);
        }

        base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }

      /// <summary>
      /// Buttons CALLAZA_FDPH1 and CALLAZA_FDPH2 switch the form pane; an error is shown in a
      /// message box, and the base handler runs in finally either way.
      /// </summary>
      protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SAPbouiCOM.ItemEvent pVal,
                                                                  out bool BubbleEvent)
      {
        BubbleEvent = true;

        try
        {
          switch (pVal.ItemUID)
          {
            case "CALLAZA_FDPH1":
              CALLAZA_p_SboForm.PaneLevel = 1;
              break;
            case "CALLAZA_FDPH2":
              CALLAZA_p_SboForm.PaneLevel = 2;
              break;
          }
        }
        catch (Exception callaza_l_Exception)
        {
          this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Exception.Message, 1, "", "", "");
        }
        finally
        {
          base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
      }

      /// <summary>
      /// Dispatches button presses after the click has been processed; exceptions from the print
      /// methods reach the caller wrapped with the form name.
      /// </summary>
      protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal,
                                                                   out bool BubbleEvent)
      {
        BubbleEvent = true;

        switch (pVal.ItemUID)
        {
          case "CALLAZA_BNH":
            CALLAZA_m_PrintSVDPH();
            break;
          case "CALLAZA_BD":
            // The number is cleared so the new form starts without a preselected VAT number;
            // unlike the double-click path, this call passes true as the third argument.
            callaza_i_sICDPH = "";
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

      /// <summary>
      /// Row 0 is the matrix header, so only data rows open the detail form; the number is columns
      /// Col1 and Col2 joined.
      /// </summary>
      protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal,
                                                                   out bool BubbleEvent)
      {
        BubbleEvent = true;

        if ((pVal.ItemUID == "CALLAZA_MS2") && (pVal.Row > 0))
        {
          CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MS2"];
          callaza_i_sICDPH = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);

          CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
        }

        base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
      }
      #endregion

      #region "methods and functions"

      /// <summary>
      /// Copies the parent's state into this form and finishes the SQL template. The replacements
      /// have to run here, before any close, because the close handler only fills the database and
      /// action placeholders. Any error is rethrown with the form name prefixed.
      /// </summary>
      private void CALLAZA_m_LoadForm()
      {
        try
        {
          CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
          
          callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

          // The parent is dereferenced here, so this form is expected to be opened from a
          // CALLAZA_FDPSVDPH form.
          callaza_i_iFormNumber = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_FormNumber;
          callaza_i_sCasovaZnacka = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_CasovaZnacka;

          callaza_i_sMenaSablony = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_MenaSablony;

          callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
          callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());

          CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
          // The group flag is read back from the item after copying, so only the exact value "Y"
          // enables group mode.
          callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y") ? true : false;

          callaza_i_sDatabazaSKUP = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatabazaSKUP;

          // When the template currency equals the local currency, procedure SVDPH_1 is used and
          // the list buttons depend on group mode. For any other currency SVDPHCM_1 is used and
          // the group and recalculated-list controls are hidden.
          if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
          {
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPH_1");
            if (callaza_i_bSkupinovaDPH == true)
            {
              CALLAZA_m_SwitchItemEnable("CALLAZA_BZD", false);
              CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
            }
            else
            {
              // Without group mode, the group checkbox is hidden and the recalculated-list button
              // is shown only when no group database name was passed.
              if (callaza_i_sDatabazaSKUP == "")
              {
                CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;

                CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", true);
                CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = true;
              }
            }

          }
          else
          {
            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callazaProcName", "SVDPHCM_1");
            CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
            CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;

            CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
          }

          callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
          callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

          if (CALLAZA_p_ParentFormFDPSVDPH != null)
          {
            callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
            callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;

            // The template name is used both as a report prefix and as the callaza_Sablona
            // placeholder of the SQL text.
            CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH; 
            callaza_i_sTemplateDPHNazovProc = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;

            callaza_i_sSelectExecSVDPH = callaza_i_sSelectExecSVDPH.Replace("callaza_Sablona", callaza_i_sTemplateDPHNazovProc);

            // Each column of the parent's first result row fills the item with the same name;
            // columns without a matching item are skipped. The matrix is then rebuilt from the
            // second result table while the form is frozen.
            if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null)
            {
              if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
              {
                DataRow callaza_l_Row;

                callaza_l_Row = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

                foreach (DataColumn callaza_l_Column in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
                {
                  if (CALLAZA_p_Items.CALLAZA_m_Contains(callaza_l_Column.ColumnName))
                  {
                    CALLAZA_p_Items[callaza_l_Column.ColumnName].CALLAZA_p_ValueConverted = callaza_l_Row[callaza_l_Column.ColumnName].ToString();
                  }
                }

                CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_matrixSAP = CALLAZA_p_Matrixes["CALLAZA_MS2"];

                CALLAZA_p_SboForm.Freeze(true);
                callaza_l_matrixSAP.CALLAZA_m_Clear();
                callaza_l_matrixSAP.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH2, true);
                callaza_l_matrixSAP.CALLAZA_m_SelectionModeAuto();
                callaza_l_matrixSAP.CALLAZA_m_Update();
                CALLAZA_p_SboForm.Freeze(false);
              }

              // When the parent did no currency recalculation, the recalculated-list button is
              // disabled even if it was enabled above.
              if (CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_PrepocetCM == false)
              {
                CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled = false;
              }
            }
          }
        }
        catch (Exception callaza_l_Exception)
        {
          throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_l_Exception.Message);
        }
      }

      /// <summary>
      /// Produces two FDF outputs from the template name: "_1" from the form's own data and "_2"
      /// from the matrix with 27 as the last argument. The status bar message is cleared in finally
      /// even on failure.
      /// </summary>
      private void CALLAZA_m_PrintSVDPH()
      {
        try
        {
          CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
          CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness); 
          callaza_l_clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save; 
          callaza_l_clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_1", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);
          callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_2", callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 27);
        }
        catch (Exception callaza_l_Exception)
        {
          throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSVDPH :: " + callaza_l_Exception.Message);
        }
        finally
        {
          CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
        }
      }

      /// <summary>
      /// Starts the export on a separate STA thread and returns at once; errors inside the thread
      /// are shown there instead of being thrown back to the click handler.
      /// </summary>
      private void CALLAZA_m_SaveToXML()
      {
        try
        {
          Thread callaza_l_ThreadSVDPH = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
          callaza_l_ThreadSVDPH.SetApartmentState(ApartmentState.STA);

          callaza_l_ThreadSVDPH.Start();
        }
        catch (Exception callaza_l_Exception)
        {
          throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_l_Exception.Message);
        }
      }

      private void CALLAZA_m_ThreadSaveToXML()
      {
        try
        {
          callaza_i_bThread = true;

          switch (CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value)
          {
            case "1":
              CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "I";
              break;
            case "2":
              CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "II";
              break;
            case "3":
              CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "III";
              break;
            case "4":
              CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value = "IV";
              break;
          }
          CALLAZA_p_Items["CALLAZA_EZOR4"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EZOR0"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;
          if (CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value != "")
          {
            // The last two characters of the label caption are put in front of the CALLAZA_ER
            // value; a caption under two characters makes Substring throw.
            string callaza_l_sAno = CALLAZA_p_Items["CALLAZA_LR"].CALLAZA_p_SboStaticText.Caption.Trim();
            callaza_l_sAno = callaza_l_sAno.Substring(callaza_l_sAno.Length - 2, 2);
            CALLAZA_p_Items["CALLAZA_ER4"].CALLAZA_p_Value = callaza_l_sAno + CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
          }

          CALLAZA_Vykazy callaza_l_clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
          callaza_l_clsVykazy.CALLAZA_m_GenerujVykazZMatrixu2(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir,27);
        }
        catch (Exception callaza_l_Exception)
        {
          CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_l_Exception.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
        }
        finally
        {
          callaza_i_bThread = false;
        }
      }

      /// <summary>
      /// Passes the template, company name, address, parent template state, form number, timestamp
      /// and currency to the document-list printer, then prints for the stored period and output
      /// type.
      /// </summary>
      private void CALLAZA_m_PrintZoznamDokladov()
      {
        try
        {
          CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

          CALLAZA_TlacSVDPHZoznamDokladov callaza_l_clsTlacSVDPHChybne = new CALLAZA_TlacSVDPHZoznamDokladov(CALLAZA_p_Bussiness);
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_m_TlacZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
        }
        catch (Exception callaza_l_Exception)
        {
          throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_l_Exception.Message);
        }
        finally
        {
          CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
        }
      }

      /// <summary>
      /// Same setup as the document list, but prints through the recalculated-documents printer;
      /// the button is shown only for local-currency templates.
      /// </summary>
      private void CALLAZA_m_PrintZoznamPrepocDokladov()
      {
        try
        {
          CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

          CALLAZA_TlacSVDPHZoznamPrepocDokladov callaza_l_clsTlacSVDPHChybne = new CALLAZA_TlacSVDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_Template = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_StatSablony = callaza_i_clsFDPSVDPH.CALLAZA_p_StatSablony;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_p_MenaSablony = callaza_i_sMenaSablony;
          callaza_l_clsTlacSVDPHChybne.CALLAZA_m_TlacZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, CALLAZA_p_TypVystupu, "");
        }
        catch (Exception callaza_l_Exception)
        {
          throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamPrepocDokladov :: " + callaza_l_Exception.Message);
        }
        finally
        {
          CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);
        }
      }

      /// <summary>
      /// Asks for confirmation first; only answer 1 (Yes) resets the status text and progress bar
      /// and starts the check thread.
      /// </summary>
      private void CALLAZA_m_OverenieICDPH()
      {
        try
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
          callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");

          if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
          {
            CALLAZA_m_InitItems();

            Thread callaza_l_ThreadOverenieICDPH = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
            callaza_l_ThreadOverenieICDPH.SetApartmentState(ApartmentState.STA);

            callaza_l_ThreadOverenieICDPH.Start();
          }
        }
        catch (Exception callaza_l_Exception)
        {
          throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_l_Exception.Message);
        }
      }

      /// <summary>
      /// Gathers the distinct non-empty numbers from the matrix that are not already in the
      /// add-on's list of confirmed numbers, and checks each with the VAT service. It then colours
      /// every matrix row by the result and reports. Because confirmed numbers are kept on the
      /// add-on, a number confirmed once is not sent to the service again while that list lasts.
      /// </summary>
      private void CALLAZA_m_ThreadOverenieICDPH()
      {
        // Set before anything else, so the close handler can stop this thread by clearing it.
        callaza_i_bThreadOverenieICDPH = true;

        try
        {
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);

          CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
          CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

          long callaza_l_iNumOEDPH = 0;
          long callaza_l_iIndexPol = 0;
          ArrayList callaza_l_alZoznamICDPH = new ArrayList();

          DataTable callaza_l_SQLDataTable;
          string callaza_l_sMatrix = "CALLAZA_MS2";
          string callaza_l_sOEDPH = "";
          bool callaza_l_bChybne = false;
          bool callaza_l_bPravdepodobneSpravne = false;

          ArrayList callaza_l_alNespravneOEDPH = new ArrayList();

          // Invalid numbers are saved to a txt file built from this name by CALLAZA_m_SetPath; its
          // path also goes into the prompt.
          string callaza_l_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
          // The output name is built from the reports path, form name and "_ICDPH_", and finished
          // by CALLAZA_m_SetPath with the txt extension.
          callaza_l_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_l_sOutputFile, "txt");

          callaza_l_SQLDataTable = CALLAZA_p_Matrixes[callaza_l_sMatrix].CALLAZA_m_GetRecords();

          if (callaza_l_SQLDataTable != null)
          {
            if (callaza_i_bThreadOverenieICDPH == true)
            {
              foreach (DataRow callaza_l_Row in callaza_l_SQLDataTable.Rows)
              {
                callaza_l_sOEDPH = callaza_l_Row["Col1"].ToString() + callaza_l_Row["Col2"].ToString();
                if ((callaza_l_sOEDPH != "") && (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sOEDPH) == false) && (callaza_l_alZoznamICDPH.Contains(callaza_l_sOEDPH) == false))
                {
                  callaza_l_alZoznamICDPH.Add(callaza_l_sOEDPH);
                }
              }
            }

            CALLAZA.Base.VatService.CALLAZA_VatService callaza_l_VatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
            string callaza_l_sKrajinaVatService = "";
            string callaza_l_sIcVatService = "";
            // The total count feeds the progress bar as its maximum; it counts only numbers not
            // confirmed before.
            callaza_l_iNumOEDPH = callaza_l_alZoznamICDPH.Count;

            CALLAZA_m_ProgressMessage("Overovanie IČ DPH ...");
            callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);

            // A number longer than two characters is split into a two-letter country code and the
            // rest, for example "SK123" gives "SK" and "123". Shorter numbers are marked invalid
            // without a service call.
            foreach (object callaza_l_oICDPH in callaza_l_alZoznamICDPH)
            {
              if (this.callaza_i_bThreadOverenieICDPH == false)
              {
                break;
              }

              if (callaza_l_oICDPH.ToString().Length > 2)
              {
                callaza_l_sKrajinaVatService = callaza_l_oICDPH.ToString().Substring(0, 2);
                callaza_l_sIcVatService = callaza_l_oICDPH.ToString().Substring(2, callaza_l_oICDPH.ToString().Length - 2);

                if (callaza_l_VatService.m_CheckVatService(callaza_l_sKrajinaVatService, callaza_l_sIcVatService, out callaza_i_sErrMsg))
                {
                  CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_l_oICDPH);
                }
                else
                {
                  callaza_l_alNespravneOEDPH.Add(callaza_l_oICDPH);
                }
              }
              else
              {
                callaza_l_alNespravneOEDPH.Add(callaza_l_oICDPH);
              }

              callaza_l_iIndexPol++;
              // After every number, the event carries the total and the number of items done so
              // far, so the progress bar ends at total out of total.
              CALLAZA_InsertingEventArgs callaza_l_NotifikaciaNaVlakno = new CALLAZA_InsertingEventArgs(callaza_l_iNumOEDPH, callaza_l_iIndexPol);
              CALLAZA_m_OnInserting(callaza_l_NotifikaciaNaVlakno);
            }

            // When the flag was cleared by closing, the method returns without colouring; the
            // finally block below still runs.
            if (this.callaza_i_bThreadOverenieICDPH == false)
            {
              return;
            }

            CALLAZA_p_SboForm.Freeze(true);

            // SetCellFontColor uses 1-based row numbers, hence hI + 1, and colours columns 3 and 4
            // of each row that has a number.
            Matrix callaza_l_Matrix = (Matrix)CALLAZA_p_SboForm.Items.Item(callaza_l_sMatrix).Specific;
            callaza_l_sOEDPH = "";
            int callaza_l_iBarva = 0;

            for (int hI = 0; hI < callaza_l_SQLDataTable.Rows.Count; hI++)
            {
              callaza_l_sOEDPH = callaza_l_SQLDataTable.Rows[hI]["Col1"].ToString() + callaza_l_SQLDataTable.Rows[hI]["Col2"].ToString();

              if (callaza_l_sOEDPH != "")
              {
                if (this.callaza_i_bThreadOverenieICDPH == false)
                {
                  break;
                }

                if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_l_sOEDPH))
                {
                  callaza_l_bPravdepodobneSpravne = true;

                  // The colour packs red, green and blue into one integer as R | G<<8 | B<<16, so
                  // black gives 0 and pure red gives 255.
                  callaza_l_iBarva = System.Drawing.Color.Black.R | (System.Drawing.Color.Black.G << 8) | (System.Drawing.Color.Black.B << 16);
                  callaza_l_Matrix.CommonSetting.SetCellFontColor(hI + 1, 3, callaza_l_iBarva);
                  callaza_l_Matrix.CommonSetting.SetCellFontColor(hI + 1, 4, callaza_l_iBarva);
                }
                else
                {
                  callaza_l_bChybne = true;

                  callaza_l_iBarva = System.Drawing.Color.Red.R | (System.Drawing.Color.Red.G << 8) | (System.Drawing.Color.Red.B << 16);
                  callaza_l_Matrix.CommonSetting.SetCellFontColor(hI + 1, 3, callaza_l_iBarva);
                  callaza_l_Matrix.CommonSetting.SetCellFontColor(hI + 1, 4, callaza_l_iBarva);
                }
              }
            }
          }


          // Three outcomes: no invalid rows and at least one valid row gives message 02. Any
          // invalid row offers to save the invalid numbers and open them in Notepad. Otherwise,
          // for example when the matrix has no numbers at all, message 06 is shown.
          if ((callaza_l_bChybne == false) && (callaza_l_bPravdepodobneSpravne == true) && (callaza_i_bThreadOverenieICDPH == true))
          {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
          }
          else if ((callaza_l_bChybne == true) && (callaza_i_bThreadOverenieICDPH == true))
          {
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
            callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_l_sOutputFile);

            if (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
            {
              CALLAZA_m_ZapisDoSuboruChybne(callaza_l_sOutputFile, callaza_l_alNespravneOEDPH);

              try
              {
                // A failure to start Notepad is ignored; the file has already been written at that
                // point.
                System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_l_sOutputFile + "\"");
              }
              catch { }
            }
          }
          else if (this.callaza_i_bThreadOverenieICDPH == true)
          {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
          }
        }
        catch (Exception callaza_l_Exception)
        {
          CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_l_Exception.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
        }
        finally
        {
          // Unfreezing, clearing the flag and re-enabling the buttons happen only when the flag is
          // still true. The handler is removed with a new delegate of the same method, which C#
          // treats as equal to the one added.
          if (callaza_i_bThreadOverenieICDPH == true)
          {
            CALLAZA_p_SboForm.Freeze(false);
            callaza_i_bThreadOverenieICDPH = false;

            CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
            CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = true;
          }

          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("", SAPbouiCOM.BoMessageTime.bmt_Medium, SAPbouiCOM.BoStatusBarMessageType.smt_None);

          callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
        }
      }

      /// <summary>
      /// Clears the status text and progress bar before a new check; it also assigns the EditText
      /// field that CALLAZA_m_ProgressMessage writes to.
      /// </summary>
      private void CALLAZA_m_InitItems()
      {
        try
        {
          callaza_i_sboEPS = (SAPbouiCOM.EditText)CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific;
          callaza_i_sboEPS.String = "";
          callaza_i_clsProgressBar.CALLAZA_m_Restore();
          CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(this.CALLAZA_p_SboForm, "CALLAZA_EPB", "");
        }
        catch (Exception callaza_l_Exception)
        {
          throw callaza_l_Exception;
        }
      }

      /// <summary>
      /// Copies the maximum and current counts from the event into the progress bar and redraws it;
      /// a full garbage collection runs after every update.
      /// </summary>
      private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
      {
        try
        {
          callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
          callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
          callaza_i_clsProgressBar.CALLAZA_m_Refresh();
        }
        catch (Exception callaza_l_Exception)
        {
          throw callaza_l_Exception;
        }
        finally
        {
          sender = null;
          GC.Collect();
        }
      }

      /// <summary>
      /// Writes straight into the status EditText, so it fails if CALLAZA_m_InitItems has not yet
      /// assigned the field.
      /// </summary>
      private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
      {
        callaza_i_sboEPS.String = callaza_a_sMessage;
      }

      /// <summary>
      /// Writes one invalid number per line. A StreamWriter opened on a path replaces any existing
      /// file, and the writer is closed in finally even when a write fails.
      /// </summary>
      private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ArrayList callaza_a_alChybne)
      {
        StreamWriter callaza_l_SW = null;

        try
        {
          callaza_l_SW = new StreamWriter(callaza_a_sOutputFile);

          string callaza_l_sRiadok;
          for (int hI = 0; hI < callaza_a_alChybne.Count; hI++)
          {
            callaza_l_sRiadok = callaza_a_alChybne[hI].ToString();
            callaza_l_SW.WriteLine(callaza_l_sRiadok);
          }
        }
        catch (Exception callaza_l_Exception)
        {
          throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_l_Exception.Message);
        }
        finally
        {
          if (callaza_l_SW != null)
          {
            callaza_l_SW.Close();
          }
        }
      }

      /// <summary>
      /// Raises the event only when a handler is attached, so calls made outside a check do
      /// nothing.
      /// </summary>
      private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
      {
        if (callaza_Inserting != null)
        {
          callaza_Inserting(this, callaza_EventArgs);
        }
      }
      #endregion
    }
  }
