/*
 * Displays a VAT summary copied from its opener and lets the user switch panes, open a detail form
 * and print. The constructor keeps the opener only when it is a CALLAZA_FDPSVDPH. The load event
 * then copies the date range, the template name, the first result row into matching items and the
 * whole result table into the CALLAZA_MS2 matrix. Button presses and matrix double-clicks store a
 * partner code in callaza_i_sICDPH before creating CALLAZA_FZDSVDPH with this form as parent, so
 * that field must be set before each creation. Printing hands this form to CALLAZA_Vykazy twice,
 * once for the header output and once for the matrix output.
 */
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using System;
using SBO = SAPbouiCOM;
using SBOOb = SAPbobsCOM;
using System.Data;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace CALLAZA.LEGVYKAZY
{
  /// <summary>
  /// Form showing a filled-in VAT summary report. Its values and line matrix are copied from the
  /// parent CALLAZA_FDPSVDPH form when it loads.
  /// </summary>
  public class CALLAZA_FDSVDPH9 : CALLAZA_Form
  {

    private CALLAZA_FDPSVDPH callaza_i_clsFDPSVDPH;
    private CALLAZA_AddOn callaza_i_clsAddOn;
    /// <summary>
    /// Filled in CALLAZA_m_LoadForm from the add-on's template and report paths, and passed to both
    /// print calls.
    /// </summary>
    private string callaza_i_TemplateSVDPHDir = "";
    private string callaza_i_OutputFdfDir = "";
    /// <summary>
    /// Date range copied from the parent at load; it stays empty when no parent was kept.
    /// </summary>
    private string callaza_i_sDatumOd = "";
    private string callaza_i_sDatumDo = "";
    /// <summary>
    /// Set by each action that opens CALLAZA_FZDSVDPH; the CALLAZA_BZD button sets it empty.
    /// </summary>
    private string callaza_i_sICDPH = "";


    public CALLAZA_FDSVDPH9(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
      : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      this.callaza_i_clsAddOn = callaza_a_clsAddOn;
      CALLAZA_m_SettingParentForms();
    }

    /// <summary>
    /// Keeps the parent only when it is exactly a CALLAZA_FDPSVDPH. The check compares the full
    /// type name, so a subclass or any other opener leaves the parent null and the form loads
    /// empty.
    /// </summary>
    private void CALLAZA_m_SettingParentForms()
    {
      if(CALLAZA_p_ParentObject != null)
      {
        var callaza_f_sTypeName = CALLAZA_p_ParentObject.GetType().FullName;
        if(callaza_f_sTypeName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSVDPH")
          this.callaza_i_clsFDPSVDPH = (CALLAZA_FDPSVDPH)CALLAZA_p_ParentObject;

      }
    }

    #region Properties

    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get
      {
        return this.callaza_i_clsAddOn;
      }
    }

    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      get
      {
        return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
      }
    }

    public CALLAZA_FDPSVDPH CALLAZA_p_ParentFormFDPSVDPH
    {
      get
      {
        return this.callaza_i_clsFDPSVDPH;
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
    public string CALLAZA_p_ICDPH
    {
      get
      {
        return this.callaza_i_sICDPH;
      }
    }
    #endregion


    protected override void CALLAZA_m_FormLoadEvent()
    {
      this.CALLAZA_m_LoadForm();
      // The form's own data is loaded before the base handler runs, and an exception from loading
      // skips the base call.
      base.CALLAZA_m_FormLoadEvent();
    }

    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // The switch runs before the prefix check below, so one press can pass through both.
        switch(pVal.ItemUID)
        {
          case "CALLAZA_FDPH1":
            CALLAZA_p_SboForm.PaneLevel = 1;
            break;
          case "CALLAZA_FDPH2":
            CALLAZA_p_SboForm.PaneLevel = 2;
            break;

          case "CALLAZA_BZD":
            callaza_i_sICDPH = "";
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
            break;
        }

        // UIDs shorter than 10 characters leave callaza_i_sICDPH as it was. Every longer UID
        // without the CALLAZA_BK prefix clears it, including CALLAZA_FDPH1, and CALLAZA_BZD after
        // its form has already been created.
        if(pVal.ItemUID.Length >= 10){
          if(pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK"){
            // Takes the two characters after the 10-character prefix, so CALLAZA_BK01 yields 01. A
            // UID with fewer than two characters after the prefix throws here and ends in the
            // message box below.
            callaza_i_sICDPH = pVal.ItemUID.Substring(10, 2);
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
          } else {
            callaza_i_sICDPH = "";
          }
        }


      }
      catch(Exception excp)
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(excp.Message, 1, "", "", "");
      }
      finally{
        // Runs in finally so that the base handler assigns the out parameter BubbleEvent even
        // after an exception.
        base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      switch(pVal.ItemUID)
      {
        case "CALLAZA_BNH":
          CALLAZA_m_PrintSVDPH();
          break;

      }
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref SBO.ItemEvent pVal, out bool BubbleEvent)
    {
      // Row 0 is excluded, so only rows numbered from 1 open the detail form.
      if (pVal.ItemUID == "CALLAZA_MS2"  &&  pVal.Row > 0 ) {
        CALLAZA.Base.Form.CALLAZA_Matrix callaza_l_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MS2"];
        // The partner identification is the concatenation of Col1 and Col2. It must be set before
        // the child form is created, because the child reads it back through CALLAZA_p_ICDPH.
        callaza_i_sICDPH = callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row) + callaza_l_clsMatrix.CALLAZA_m_GetCellValue("Col2", pVal.Row);

        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDSVDPH", this);
      }

      base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    private void CALLAZA_m_LoadForm()
    {
      try
      {
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

		callaza_i_TemplateSVDPHDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
        callaza_i_OutputFdfDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

        // With no kept parent nothing below runs, and the items and matrix keep their defaults.
        if(CALLAZA_p_ParentFormFDPSVDPH != null)
        {
          callaza_i_sDatumOd = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumOd;
          callaza_i_sDatumDo = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_DatumDo;
          CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_TemplateSVDPH;

          // A null table and an empty one both skip the copy.
          if(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH != null && CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows.Count > 0)
          {
            var callaza_l_Row = CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Rows[0];

            // Only row 0 feeds the header items, and only columns whose name equals an item UID
            // are copied; all rows still reach the matrix below.
            foreach(DataColumn col in CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH.Columns)
            {
              if(CALLAZA_p_Items.CALLAZA_m_Contains(col.ColumnName))
                CALLAZA_p_Items[col.ColumnName].CALLAZA_p_ValueConverted = callaza_l_Row[col.ColumnName].ToString();
            }

            var callaza_l_clsSVDPH_2 = CALLAZA_p_Matrixes["CALLAZA_MS2"];

            // Freeze suppresses redraw while the matrix is cleared and refilled, and Freeze(false)
            // lets it repaint once.
            CALLAZA_p_SboForm.Freeze(true);
            callaza_l_clsSVDPH_2.CALLAZA_m_Clear();
            callaza_l_clsSVDPH_2.CALLAZA_m_SetMatrixFromDataTable(CALLAZA_p_ParentFormFDPSVDPH.CALLAZA_p_ResultSVDPH, true);
            callaza_l_clsSVDPH_2.CALLAZA_m_SelectionModeAuto();
            callaza_l_clsSVDPH_2.CALLAZA_m_Update();
            CALLAZA_p_SboForm.Freeze(false);

          }
        }
      }
      catch(Exception ex)
      {
        throw (ex);
      }
    }

    private void CALLAZA_m_PrintSVDPH()
    {
      try
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), SBO.BoMessageTime.bmt_Short,
            SBO.BoStatusBarMessageType.smt_Warning);

      CALLAZA_Vykazy callaza_l_clsTlacVykazyDPH = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);

      // Header output named by the template value plus _1, so template X gives X_1, with this form
      // passed as the data source.
      callaza_l_clsTlacVykazyDPH.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_1",
                                                   callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir);

      // Matrix output named X_2 for the same template. It runs after the first output, so an
      // exception there skips this one.
      callaza_l_clsTlacVykazyDPH.CALLAZA_m_GenerujVykazZMatrixu(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value + "_2",
                                                   callaza_i_TemplateSVDPHDir, callaza_i_OutputFdfDir, 27);

      }
      catch (Exception e)
      {
        throw (e);
      }
      finally
      {
        // Clears the warning set above whether or not generation succeeded.
        CALLAZA_p_SboApplication.StatusBar.SetText("", SBO.BoMessageTime.bmt_Short,
            SBO.BoStatusBarMessageType.smt_None);
      }
    }




  }
}
