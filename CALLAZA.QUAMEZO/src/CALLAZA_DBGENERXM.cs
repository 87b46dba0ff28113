/*
 * Lets the user switch the modules of one add-on on or off, working inside a CALLAZA_DBGENERX
 * parent form. On load it reads the parent's parameter table, shows the add-on name from its
 * "CLASS" entry and fills the CALLAZA_MMOD matrix from the module select. Presses in the
 * CALLAZA_ENBL column toggle single rows. Pressing item "1" in update mode packs every row into
 * "MODULES" and closes the form. Closing any other way sets "MODULES" to null and marks the parent
 * as cancelled. The parent's CALLAZA_p_ActivatedDBGENERXM flag guards both paths, so only the
 * first of saving or closing writes the outcome.
 */
using System;
using System.Collections;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Matrix;


namespace CALLAZA.QUAMEZO
{
  public partial class CALLAZA_DBGENERXM : CALLAZA_Form
  {
    // Fields of this class (callaza_i_clsAddOn with this add-on's type).
    private CALLAZA_AddOn callaza_i_clsAddOn;
    /// <summary>
    /// Set only when the parent type matches. It supplies the parameter table on load and receives
    /// the activation, selection and cancel flags.
    /// </summary>
    private CALLAZA_DBGENERX callaza_i_clsDBGENERX;
    /// <summary>
    /// Assigned only when the edited add-on has modules. Otherwise it stays unset, and the resize
    /// handler's empty catch absorbs that.
    /// </summary>
    private CALLAZA_Matrix callaza_i_clsMatrix;
    /// <summary>
    /// Taken from the parent on load. "CLASS" is read from it, and "MODULES" is written to it on
    /// save or close.
    /// </summary>
    private Hashtable callaza_i_htParams;
    /// <summary>
    /// The select template. Its placeholder is replaced at load, and the stored template itself is
    /// left unchanged.
    /// </summary>
    private String callaza_i_sSelectModuls;

    /// <summary>
    /// Form for switching modules of one add-on on or off. It opens from a CALLAZA_DBGENERX form
    /// and hands the result back through that form's parameter table.
    /// </summary>
    public CALLAZA_DBGENERXM(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
      : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      callaza_i_sErrMsg = String.Empty;
      callaza_i_sSelectModuls = "";

      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // The parent is only recognised by its full type name under the project namespace. Any other
      // parent leaves callaza_i_clsDBGENERX unset, and the load, close and save steps then depend
      // on it.
      if ((callaza_a_ParentObject != null) && (callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_DBGENERX"))
      { callaza_i_clsDBGENERX = (CALLAZA_DBGENERX)callaza_a_ParentObject; }

      // Reads the first select from the form's SQL source file. It still holds the
      // "callaza_parameter" placeholder, which is filled with the module table name when the form
      // loads.
      callaza_i_sSelectModuls = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
    }


    public CALLAZA_AddOn CALLAZA_p_AddOn
    { get { return callaza_i_clsAddOn; } }


    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }


    /// <summary>
    /// The form content is loaded before the base load handling runs.
    /// </summary>
    protected override void CALLAZA_m_FormLoadEvent()
    {
      CALLAZA_m_LoadForm();

      base.CALLAZA_m_FormLoadEvent();
    }


    protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
    {
      // This can fail when no module matrix was set up, and the failure is ignored so the base
      // resize still runs.
      try
      { callaza_i_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns(); }
      catch { }
      base.CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out Boolean BubbleEvent)
    {
      try
      {
        switch (pVal.ItemUID)
        {
          // Item "1" acts only in update mode. In other modes the press passes straight to the
          // base handler.
          case "1":
            if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
            {
              CALLAZA_m_SetActiveModuls();
            }

            break;
          case "CALLAZA_MMOD":
            // Only presses in the CALLAZA_ENBL column, with a row number no higher than the row
            // count, reach the toggle.
            if ((pVal.Row <= callaza_i_clsMatrix.CALLAZA_m_RowsCount()) && (pVal.ColUID == "CALLAZA_ENBL"))
            { CALLAZA_m_SelectOne(pVal.Row); }

            break;
        }
      }
      catch { }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }


    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
    {
      try
      {
        // When the form was closed by a save, that save has already cleared this flag, and the
        // null below does not overwrite the saved list.
        if (callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM)
        {
          callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM = false;
          callaza_i_clsDBGENERX.CALLAZA_p_CanceledDBGENERXM = true;

          // A null "MODULES" entry together with the cancel flag tells the parent that nothing was
          // chosen.
          callaza_i_htParams["MODULES"] = null;
        }
      }
      catch { }

      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }


    private void CALLAZA_m_LoadForm()
    {
      try
      {
        // All six toolbar icons are turned off for this form.
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        callaza_i_htParams = callaza_i_clsDBGENERX.CALLAZA_p_ParamsDBGENERXM;
        // "CLASS" holds the add-on whose modules are being edited, which is not necessarily the
        // add-on that owns this form.
        CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_l_clsAddOn = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_i_htParams["CLASS"];

        CALLAZA_p_Items.Item("CALLAZA_ES").CALLAZA_p_ValueConverted = callaza_l_clsAddOn.CALLAZA_p_AddOnName;

        // With zero modules the matrix is neither bound nor filled.
        if (callaza_l_clsAddOn.CALLAZA_p_Moduls.Count > 0)
        {
          callaza_i_clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MMOD");

          // Every occurrence of the placeholder becomes the edited add-on's module table name, so
          // one template serves any add-on.
          String callaza_l_sSelect = callaza_i_sSelectModuls.Replace("callaza_parameter", callaza_l_clsAddOn.CALLAZA_p_TableMODUL);

          CALLAZA_p_Bussiness.CALLAZA_m_SetMatrixFromDataSupply(CALLAZA_p_SboForm, "CALLAZA_MMOD", callaza_l_sSelect);
          callaza_i_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
        }
      }
      catch (Exception ex)
      { throw ex; }
    }


    private void CALLAZA_m_SelectOne(Int32 callaza_a_iRow)
    {
      // The form is frozen during the cell update, and the finally block unfreezes it even after
      // the early return.
      CALLAZA_p_SboForm.Freeze(true);

      try
      {
        // A row whose CALLAZA_REG cell is "Y" keeps its current CALLAZA_ENBL value, so the press
        // cannot change it. Other rows flip between "Y" and "N".
        String callaza_l_sRequired = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REG", callaza_a_iRow);
        String callaza_l_sActive = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_ENBL", callaza_a_iRow);
        // The flipped value is worked out first, but it is only written when the row is not
        // required.
        String callaza_l_sNew = (callaza_l_sActive == "Y") ? "N" : "Y";

        if (callaza_l_sRequired == "Y")
        { callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_ENBL", callaza_a_iRow, callaza_l_sActive); return; }

        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_ENBL", callaza_a_iRow, callaza_l_sNew);
      }
      finally
      { CALLAZA_p_SboForm.Freeze(false); }
    }


    private void CALLAZA_m_SetActiveModuls()
    {
      try
      {
        // Each row becomes one string of the form code;subcode;enabled. For example, code "A",
        // subcode "1" and enabled "Y" give "A;1;Y".
        ArrayList callaza_l_alModuls = new ArrayList();
        {
          // Matrix rows are numbered from 1 up to and including the row count.
          for (Int32 callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); callaza_l_iRow++)
          {
            String callaza_l_sCode = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_CODE", callaza_l_iRow);
            String callaza_l_sSubCode = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_SCODE", callaza_l_iRow);
            String callaza_l_sActive = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_ENBL", callaza_l_iRow);

            callaza_l_alModuls.Add(callaza_l_sCode + ";" + callaza_l_sSubCode + ";" + callaza_l_sActive);
          }
        }

        // If the parent is no longer waiting, the list is discarded and the form stays open.
        if (callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM)
        {
          callaza_i_clsDBGENERX.CALLAZA_p_ActivatedDBGENERXM = false;
          callaza_i_clsDBGENERX.CALLAZA_p_SelectedDBGENERXM = true;

          callaza_i_htParams["MODULES"] = callaza_l_alModuls;
          // Closing runs the close handler. Because the flag was cleared just above, it leaves the
          // stored list in place.
          CALLAZA_p_SboForm.Close();
        }
      }
      catch (Exception ex)
      { throw ex; }
    }
  }
}
