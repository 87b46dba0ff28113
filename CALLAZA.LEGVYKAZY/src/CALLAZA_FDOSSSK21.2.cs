/*
 * Shows and exports results that a parent CALLAZA_FDPOSS form has already computed. The
 * constructor links the parent and loads a SQL text from the add-on's XML source. On load, the
 * form copies the parent's form number, time stamp, template name, dates and result tables into
 * its own items and four matrices. It also fills the SQL placeholders and sets the CALLAZA_HNUL
 * flag. On close, that SQL runs with action "3" for the company database and, in group mode, again
 * for the group database. Buttons open child forms, print a document list, re-check the flag or
 * start XML generation on its own thread.
 */
using System;
using System.Data;
using System.Threading;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.LEGVYKAZY;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
  public class CALLAZA_FDOSSSK21 : CALLAZA.Base.Form.CALLAZA_Form
  {
    /// <summary>
    /// Add-on typed as the LEGVYKAZY subclass; the business layer and directory paths are all read
    /// through it.
    /// </summary>
    private CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_i_clsAddOn;
    private string callaza_i_sErrMsg;
    private string callaza_i_TemplateOSSDir;
    private string callaza_i_OutputFdfDir;
    /// <summary>
    /// Parent form; set only when the parent object passes the type check in
    /// CALLAZA_m_SettingParentForms, otherwise it stays null.
    /// </summary>
    private CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS callaza_i_clsFDPOSS;
    private string callaza_i_sDatumOd;
    private string callaza_i_sDatumDo;
    private string callaza_i_sCasovaZnacka;
    private string callaza_i_sTemplateOSS;
    private string callaza_i_sMenaSablony;
    private int callaza_i_iFormNumber;
    /// <summary>
    /// Group mode flag, true only when the CALLAZA_HSKOSS value copied from the parent is "Y"; it
    /// decides combo contents and whether close runs a second statement.
    /// </summary>
    private bool callaza_i_bSkupinovaDPH;
    /// <summary>
    /// Second database name taken from the parent; used as a combo entry and as the target of the
    /// extra close statement in group mode.
    /// </summary>
    private string callaza_i_sDatabazaSKUP;
    /// <summary>
    /// SQL text read in the constructor that still holds named placeholders; CALLAZA_m_LoadForm
    /// overwrites it with the substituted text, so later reads see the filled version.
    /// </summary>
    private string callaza_i_sSelectExecOSS;

    /// <summary>
    /// The parent must be linked before the select is read, and both happen here, before any load
    /// event can use them.
    /// </summary>
    public CALLAZA_FDOSSSK21(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
      : base((CALLAZA.Base.AddOn.CALLAZA_AddOn) callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      this.callaza_i_sErrMsg = string.Empty;
      this.callaza_i_TemplateOSSDir = "";
      this.callaza_i_OutputFdfDir = "";
      this.callaza_i_sDatumOd = "";
      this.callaza_i_sDatumDo = "";
      this.callaza_i_sCasovaZnacka = "";
      this.callaza_i_sMenaSablony = "";
      this.callaza_i_sDatabazaSKUP = "";
      this.callaza_i_sSelectExecOSS = "";
      this.callaza_i_clsAddOn = callaza_a_clsAddOn;
      this.CALLAZA_m_SettingParentForms();
      this.CALLAZA_m_SettingFormSelects();
    }

    private void CALLAZA_m_SettingParentForms()
    {
      // Compares the full type name as a string, so only an object whose runtime type is exactly
      // CALLAZA_FDPOSS qualifies; a derived type has a different FullName and leaves the field
      // null.
      if (this.CALLAZA_p_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS")
        this.callaza_i_clsFDPOSS = (CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS) this.CALLAZA_p_ParentObject;
    }

    private void CALLAZA_m_SettingFormSelects()
    {
      // Takes entry 1 of the form's SQL source file; placeholders are filled in later in
      // CALLAZA_m_LoadForm.
      this.callaza_i_sSelectExecOSS = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
    }

    public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get
      {
        return this.callaza_i_clsAddOn;
      }
    }

    public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get
      {
        return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
      }
    }

    public CALLAZA.LEGVYKAZY.CALLAZA_FDPOSS CALLAZA_p_ParentFormFDPOSS
    {
      get
      {
        return this.callaza_i_clsFDPOSS;
      }
    }

    public string CALLAZA_p_DatumOd
    {
      get
      {
        return this.callaza_i_sDatumOd;
      }
    }

    public string CALLAZA_p_DatumDo
    {
      get
      {
        return this.callaza_i_sDatumDo;
      }
    }

    public string CALLAZA_p_Kvartal
    {
      get
      {
        // Read from the converted value of the item, not its raw value, like CALLAZA_p_Rok below.
        return this.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted;
      }
    }

    public string CALLAZA_p_Rok
    {
      get
      {
        return this.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted;
      }
    }

    public string CALLAZA_p_NazovFirmy
    {
      get
      {
        return this.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
      }
    }

    public string CALLAZA_p_CasovaZnacka
    {
      get
      {
        return this.callaza_i_sCasovaZnacka;
      }
    }

    public int CALLAZA_p_FormNumber
    {
      get
      {
        return this.callaza_i_iFormNumber;
      }
    }

    public string CALLAZA_p_MenaSablony
    {
      get
      {
        return this.callaza_i_sMenaSablony;
      }
    }

    public bool CALLAZA_p_SkupinovaDPH
    {
      get
      {
        return this.callaza_i_bSkupinovaDPH;
      }
    }

    public string CALLAZA_p_DatabazaSKUP
    {
      get
      {
        return this.callaza_i_sDatabazaSKUP;
      }
    }

    /// <summary>
    /// Maps the CALLAZA_OZDTV1 option to an output type code: "1" gives an empty string, any other
    /// value, including empty, gives "E".
    /// </summary>
    private string CALLAZA_p_TypVystupu
    {
      get
      {
        return !(this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "1") ? "E" : "";
      }
    }

    protected override void CALLAZA_m_FormLoadEvent()
    {
      // Items and matrices are filled before the base load handler runs.
      this.CALLAZA_m_LoadForm();
      base.CALLAZA_m_FormLoadEvent();
    }

    /// <summary>
    /// Runs the stored statement with action "3" before the base close handling. For the company
    /// pass, callaza_DatabazaSKUP1 becomes the company database. callaza_DatabazaSKUP2 becomes the
    /// company database in group mode and an empty string otherwise. The pass also swaps the
    /// substring OSS_1" for OSS_13".
    /// </summary>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      string str = this.callaza_i_sSelectExecOSS.Replace("callaza_DatabazaSKUP1", this.CALLAZA_p_SboCompany.CompanyDB).Replace("callaza_DatabazaSKUP2", this.callaza_i_bSkupinovaDPH ? this.CALLAZA_p_SboCompany.CompanyDB : "").Replace("OSS_1\"", "OSS_13\"");
      this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(str.Replace("callaza_Akcia", "3"));
      // Group mode adds a second pass where both database placeholders become the group database
      // and the OSS_1" substring is left unchanged.
      if (this.callaza_i_bSkupinovaDPH)
      {
        string selectExecOss = this.callaza_i_sSelectExecOSS;
        string oldValue1 = "callaza_DatabazaSKUP1";
        string callazaIDatabazaSkup = this.callaza_i_sDatabazaSKUP;
        string oldValue2 = selectExecOss.Replace(oldValue1, callazaIDatabazaSkup).Replace("callaza_DatabazaSKUP2", this.callaza_i_sDatabazaSKUP);
        this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(oldValue2.Replace("callaza_Akcia", "3"));
      }
      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    /// <summary>
    /// Dispatches by button UID; unknown UIDs fall through, and the base handler always runs
    /// afterwards.
    /// </summary>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      string itemUid = pVal.ItemUID;
      switch (itemUid)
      {
        case "CALLAZA_BD":
          this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDOSS", this, false);
          break;
        case "CALLAZA_BZD":
          this.CALLAZA_m_PrintZoznamDokladov();
          break;
        // Passing false lets the check show a message when any matrix has rows.
        case "CALLAZA_HNUL":
          this.CALLAZA_m_HandleHNUL(false);
          break;
        case "CALLAZA_BXML":
          this.CALLAZA_m_SaveToXML();
          break;
        case "CALLAZA_BPU":
          this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZOSSPU", this, false);
          break;
      }
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    private void CALLAZA_m_LoadForm()
    {
      try
      {
        // All six toolbar switches are passed false.
        this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
        this.callaza_i_iFormNumber = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_FormNumber;
        this.callaza_i_sCasovaZnacka = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_CasovaZnacka;
        this.callaza_i_sMenaSablony = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_MenaSablony;
        // Placeholders are replaced once per load, and the field keeps the result; callaza_Sablona
        // is filled only further down and only when the parent is present.
        this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Znacka", this.callaza_i_sCasovaZnacka);
        this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_FormNumber", this.callaza_i_iFormNumber.ToString());
        this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value;
        // Group mode is read back from the item just copied, so the item and the flag always agree
        // after this line.
        this.callaza_i_bSkupinovaDPH = this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value == "Y";
        this.callaza_i_sDatabazaSKUP = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatabazaSKUP;
        // Without group mode the group controls are hidden; with it the combo lists the company
        // database first and the group database second.
        if (!this.callaza_i_bSkupinovaDPH)
        {
          this.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_SboItem.Visible = false;
          this.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
          this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
        }
        else
        {
          this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.CALLAZA_p_SboCompany.CompanyDB, this.CALLAZA_p_SboCompany.CompanyDB);
          this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(this.callaza_i_sDatabazaSKUP, this.callaza_i_sDatabazaSKUP);
          // Index 0 selects the first added entry, the company database.
          this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
        }
        this.callaza_i_TemplateOSSDir = this.CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
        this.callaza_i_OutputFdfDir = this.CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
        if (this.CALLAZA_p_ParentFormFDPOSS != null)
        {
          this.callaza_i_sDatumOd = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumOd;
          this.callaza_i_sDatumDo = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_DatumDo;
          this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_TemplateOSS;
          this.callaza_i_sTemplateOSS = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
          this.callaza_i_sSelectExecOSS = this.callaza_i_sSelectExecOSS.Replace("callaza_Sablona", this.callaza_i_sTemplateOSS);
          // Copying happens only when the parent's main result exists and has at least one row;
          // otherwise the matrices and items keep their previous content.
          if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS != null && this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows.Count > 0)
          {
            DataRow row1 = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Rows[0];
            // Takes only row 0 and copies each column whose name matches an item UID on this form;
            // columns without a matching item are skipped.
            foreach (DataColumn column in this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS.Columns)
            {
              if (this.CALLAZA_p_Items.CALLAZA_m_Contains(column.ColumnName))
                this.CALLAZA_p_Items[column.ColumnName].CALLAZA_p_ValueConverted = row1[column.ColumnName].ToString();
            }
            CALLAZA_Matrix callazaMatrix1 = this.CALLAZA_p_Matrixes["CALLAZA_MS21"];
            // The form stays frozen while the four matrices are cleared and refilled, and is
            // unfrozen at the end of this block.
            this.CALLAZA_p_SboForm.Freeze(true);
            callazaMatrix1.CALLAZA_m_Clear();
            callazaMatrix1.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21, true);
            callazaMatrix1.CALLAZA_m_SelectionModeAuto();
            callazaMatrix1.CALLAZA_m_Update();
            // The first row of this table also carries the CALLAZA_ES2AB and CALLAZA_ET2AB
            // columns; a missing column makes the DataRow indexer throw.
            if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21.Rows.Count > 0)
            {
              DataRow row2 = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS21.Rows[0];
              this.CALLAZA_p_Items["CALLAZA_ES2AB"].CALLAZA_p_ValueConverted = row2["CALLAZA_ES2AB"].ToString();
              this.CALLAZA_p_Items["CALLAZA_ET2AB"].CALLAZA_p_ValueConverted = row2["CALLAZA_ET2AB"].ToString();
            }
            CALLAZA_Matrix callazaMatrix2 = this.CALLAZA_p_Matrixes["CALLAZA_MS22"];
            callazaMatrix2.CALLAZA_m_Clear();
            callazaMatrix2.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22, true);
            callazaMatrix2.CALLAZA_m_SelectionModeAuto();
            callazaMatrix2.CALLAZA_m_Update();
            if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22.Rows.Count > 0)
            {
              DataRow row3 = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS22.Rows[0];
              this.CALLAZA_p_Items["CALLAZA_ES2CD"].CALLAZA_p_ValueConverted = row3["CALLAZA_ES2CD"].ToString();
              this.CALLAZA_p_Items["CALLAZA_ET2CD"].CALLAZA_p_ValueConverted = row3["CALLAZA_ET2CD"].ToString();
            }
            // Sums the four item values into CALLAZA_E2E, e.g. 10.5 + 2 + 0 + 3 gives 15.5.
            // ToString uses the current culture's number format.
            double num = 0.0 + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ES2AB"].CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ET2AB"].CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ES2CD"].CALLAZA_p_ValueConverted) + this.CALLAZA_m_ParseDouble(this.CALLAZA_p_Items["CALLAZA_ET2CD"].CALLAZA_p_ValueConverted);
            this.CALLAZA_p_Items["CALLAZA_E2E"].CALLAZA_p_ValueConverted = num.ToString();
            CALLAZA_Matrix callazaMatrix3 = this.CALLAZA_p_Matrixes["CALLAZA_MS23"];
            callazaMatrix3.CALLAZA_m_Clear();
            callazaMatrix3.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS23, true);
            callazaMatrix3.CALLAZA_m_SelectionModeAuto();
            callazaMatrix3.CALLAZA_m_Update();
            CALLAZA_Matrix callazaMatrix4 = this.CALLAZA_p_Matrixes["CALLAZA_MS24"];
            callazaMatrix4.CALLAZA_m_Clear();
            callazaMatrix4.CALLAZA_m_SetMatrixFromDataTable(this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS24, true);
            callazaMatrix4.CALLAZA_m_SelectionModeAuto();
            callazaMatrix4.CALLAZA_m_Update();
            // CALLAZA_EDAN is read from the first row of the fourth table when that table has
            // rows.
            if (this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS24.Rows.Count > 0)
            {
              DataRow row2 = this.CALLAZA_p_ParentFormFDPOSS.CALLAZA_p_ResultOSS24.Rows[0];
              this.CALLAZA_p_Items["CALLAZA_EDAN"].CALLAZA_p_ValueConverted = row2["CALLAZA_EDAN"].ToString();
            }
            this.CALLAZA_p_SboForm.Freeze(false);
          }
        }
        // Passing true sets the empty flag from the freshly filled matrices without showing a
        // message.
        this.CALLAZA_m_HandleHNUL(true);
      }
      catch (Exception ex)
      {
        // Any failure is rethrown with the form name and method name prefixed to the message.
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
      }
    }

    private void CALLAZA_m_SaveToXML()
    {
      try
      {
        // The generation runs on a separate thread so the click handler returns at once; this
        // catch covers only creating and starting the thread.
        Thread thread = new Thread(new ThreadStart(this.CALLAZA_m_ThreadSaveToXML));
        // Apartment state must be set before Start; afterwards the call throws.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
      }
      catch (Exception ex)
      {
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + ex.Message);
      }
    }

    private void CALLAZA_m_ThreadSaveToXML()
    {
      try
      {
        // The flag is true only while generation runs and is reset in finally, even after an
        // error.
        this.callaza_i_bThread = true;
        // The xml1 report type is generated from this form's data using the template in
        // CALLAZA_ESAB, the templates and reports directories, and the final argument 1.
        new CALLAZA_Vykazy(this.CALLAZA_p_Bussiness).CALLAZA_m_GenerujVykazZMatrixu5(CALLAZA_Vykazy.callaza_TypVykazu.xml1, this, this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, this.callaza_i_TemplateOSSDir, this.callaza_i_OutputFdfDir, 1);
      }
      catch (Exception ex)
      {
        // Errors on the worker thread cannot reach the caller's catch, so they are shown in a
        // message box here.
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + ex.Message, 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
      }
      finally
      {
        this.callaza_i_bThread = false;
      }
    }

    private void CALLAZA_m_PrintZoznamDokladov()
    {
      try
      {
        // A warning-type status message is shown while printing; finally clears it whether
        // printing succeeds or fails.
        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
        CALLAZA_TlacOSSZoznamDokladov zoznamDokladov = new CALLAZA_TlacOSSZoznamDokladov(this.CALLAZA_p_Bussiness);
        zoznamDokladov.CALLAZA_p_Template = this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
        zoznamDokladov.CALLAZA_p_NazovFirmy = this.CALLAZA_p_NazovFirmy;
        zoznamDokladov.CALLAZA_p_FormNumber = this.callaza_i_iFormNumber;
        zoznamDokladov.CALLAZA_p_CasovaZnacka = this.callaza_i_sCasovaZnacka;
        zoznamDokladov.CALLAZA_p_MenaSablony = this.callaza_i_sMenaSablony;
        string str = this.CALLAZA_p_Items["CALLAZA_EICD1"].CALLAZA_p_Value;
        // CALLAZA_OZDTV1 value "2" sets the printer's second action to "E"; other values leave it
        // unset.
        if (this.CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
          zoznamDokladov.CALLAZA_p_Akcia2 = "E";
        // Passes the dates from the parent, the CALLAZA_EICD1 value, an empty string, the period
        // items, the template name, the output type code and the database chosen in the
        // CALLAZA_CSKDB combo.
        zoznamDokladov.CALLAZA_m_TlacZoznamDokladov(this.callaza_i_sDatumOd, this.callaza_i_sDatumDo, str, "", this.CALLAZA_p_Kvartal, this.CALLAZA_p_Rok, this.CALLAZA_p_MenaSablony, this.CALLAZA_p_TypVystupu, this.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
      }
      catch (Exception ex)
      {
        throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + ex.Message);
      }
      finally
      {
        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
    }

    /// <summary>
    /// Sets CALLAZA_HNUL to "Y" only when all four matrices have zero rows, and to "N" otherwise.
    /// In the "N" case a message is shown only when not called from load. Errors are shown in a
    /// message box and not rethrown.
    /// </summary>
    private void CALLAZA_m_HandleHNUL(bool callaza_a_bLoad)
    {
      try
      {
        if (this.CALLAZA_p_Matrixes["CALLAZA_MS21"].CALLAZA_m_RowsCount() == 0 && (this.CALLAZA_p_Matrixes["CALLAZA_MS22"].CALLAZA_m_RowsCount() == 0 && this.CALLAZA_p_Matrixes["CALLAZA_MS23"].CALLAZA_m_RowsCount() == 0) && this.CALLAZA_p_Matrixes["CALLAZA_MS24"].CALLAZA_m_RowsCount() == 0)
        {
          this.CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value = "Y";
        }
        else
        {
          this.CALLAZA_p_Items["CALLAZA_HNUL"].CALLAZA_p_Value = "N";
          // During load the flag is set silently; the message is only for the button press.
          if (callaza_a_bLoad)
            return;
          this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_HandleHNUL_01");
          this.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 2, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
        }
      }
      catch (Exception ex)
      {
        this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleHNUL: " + ex.Message, 1, "", "", "");
      }
    }
  }
}
