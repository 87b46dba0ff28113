/*
 * Lets the user pick which modules of one segment to request a licence for, inside a
 * CALLAZA_FDLICRX parent. On load it takes the "SGWORK" Hashtable from the parent. Its "CLASS"
 * entry is the segment add-on, and its "MODULS" entry may hold a DataTable from an earlier visit.
 * When there is no such table, rows come from the database, and the FREE and REQ columns are set
 * from the segment's submodule data. When there is one, the stored table is shown again. Row
 * presses and the select-all and select-none buttons change CALLAZA_REQ under the free and
 * registered rules. CALLAZA_BREG writes the matrix records back into "MODULS" and closes, so the
 * next opening shows the edited rows.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Bussiness;
using CALLAZA.Base.Form;
using CALLAZA.Base.Matrix;
using CALLAZA.Base.MainAddOn;


namespace CALLAZA.QUAMEZO
{
  public partial class CALLAZA_FDLICMX : CALLAZA_Form
  {
    // Fields of this class (callaza_i_clsAddOn with this add-on's type).
    private CALLAZA_AddOn callaza_i_clsAddOn;
    /// <summary>
    /// Set only from a CALLAZA_FDLICRX parent. It is taken from that parent's add-on rather than
    /// from this form's own add-on.
    /// </summary>
    private CALLAZA_MainAddOn callaza_i_clsMainAddOn;
    private CALLAZA_FDLICRX callaza_i_clsFDLICRX;
    /// <summary>
    /// The segment add-on taken from the work table's "CLASS" entry. Its module count, module table
    /// name and submodule map drive the load.
    /// </summary>
    private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsSegment;
    private CALLAZA_Matrix callaza_i_clsMatrix;
    /// <summary>
    /// The per-segment work table held in the parent's parameters. "MODULS" is read from it on load
    /// and written to it when registering.
    /// </summary>
    private Hashtable callaza_i_htWork;
    /// <summary>
    /// The select template with a "callaza_parameter" placeholder, filled with the segment's module
    /// table name.
    /// </summary>
    private String callaza_i_sSelectModuls;

    /// <summary>
    /// Form for picking which modules of one segment to request a licence for. It opens from a
    /// CALLAZA_FDLICRX form, and the main add-on is taken from that parent.
    /// </summary>
    public CALLAZA_FDLICMX(CALLAZA_AddOn callaza_a_clsAddOn, String callaza_a_sFormName, Object callaza_a_ParentObject)
      : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      callaza_i_sErrMsg = String.Empty;
      callaza_i_sSelectModuls = "";

      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // The main add-on is only set when the parent is a CALLAZA_FDLICRX. Loading reads the
      // parent's parameters, so it needs that parent as well.
      if ((callaza_a_ParentObject != null) && (callaza_a_ParentObject.GetType().FullName == callaza_i_clsAddOn.CALLAZA_p_ProjectNamespace + "CALLAZA_FDLICRX"))
      {
        callaza_i_clsFDLICRX = (CALLAZA_FDLICRX)callaza_a_ParentObject;
        callaza_i_clsMainAddOn = (CALLAZA_MainAddOn)callaza_i_clsFDLICRX.CALLAZA_p_AddOn.CALLAZA_p_MainAddOn;
      }

      callaza_i_sSelectModuls = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
    }


    public CALLAZA_MainAddOn CALLAZA_p_MainAddOn
    { get { return callaza_i_clsMainAddOn; } }


    public CALLAZA_AddOn CALLAZA_p_AddOn
    { get { return callaza_i_clsAddOn; } }


    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }


    protected override void CALLAZA_m_FormLoadEvent()
    {
      // The matrix is filled before the base load handling runs.
      CALLAZA_m_LoadForm();

      base.CALLAZA_m_FormLoadEvent();
    }


    protected override void CALLAZA_m_FORM_RESIZE_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
    {
      // Any failure here is ignored, so the base resize handling still runs.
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
          case "CALLAZA_MMOD":
            // Only presses in the CALLAZA_REQ column within the row count toggle a row.
            if ((pVal.Row <= callaza_i_clsMatrix.CALLAZA_m_RowsCount()) && (pVal.ColUID == "CALLAZA_REQ"))
            { CALLAZA_m_SelectOne(pVal.Row); }

            break;
          case "CALLAZA_BT":
            // Select all and select none both go through CALLAZA_m_SelectAll, which leaves free
            // modules untouched.
            CALLAZA_m_SelectAll("Y");
            break;
          case "CALLAZA_BF":
            // "N" clears CALLAZA_REQ on every non-free row, registered or not, while free rows
            // keep their value.
            CALLAZA_m_SelectAll("N");
            break;

          case "CALLAZA_BREG":
            // The next load casts this stored value to DataTable. It is then treated as an earlier
            // visit only if it holds at least one row.
            callaza_i_htWork["MODULS"] = callaza_i_clsMatrix.CALLAZA_m_GetRecords();
            CALLAZA_p_SboForm.Close();
            break;
        }
      }
      catch { }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }


    private void CALLAZA_m_LoadForm()
    {
      try
      {
        CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        // "SGWORK" must hold a Hashtable for the cast to succeed.
        callaza_i_htWork = (Hashtable)callaza_i_clsFDLICRX.CALLAZA_p_ParamsForFDLICMX["SGWORK"];
        callaza_i_clsSegment = (CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_i_htWork["CLASS"];

        // The matrix is fetched before either fill path, so the resize below has it even when
        // nothing is loaded.
        callaza_i_clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MMOD");

        // The null test comes first, so the cast is skipped when there is no entry. An empty
        // stored table also triggers a fresh read.
        if ((callaza_i_htWork["MODULS"] == null) || ((DataTable)callaza_i_htWork["MODULS"]).Rows.Count == 0)
        {
          CALLAZA_m_GetModulsFromDB();
        }
        else
        {
          CALLAZA_m_ReviewModuls();
        }

        callaza_i_clsMatrix.CALLAZA_p_SboMatrix.AutoResizeColumns();
      }
      catch (Exception ex)
      { throw ex; }
    }


    private void CALLAZA_m_GetModulsFromDB()
    {
      try
      {
        // With no modules, nothing is read and the matrix stays as it is.
        if (callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0)
        {
          String callaza_l_sSelect = callaza_i_sSelectModuls.Replace("callaza_parameter", callaza_i_clsSegment.CALLAZA_p_TableMODUL);
          DataTable callaza_l_dtTable = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

          // Only rows whose code;subcode key is in the submodule map are changed. Other rows keep
          // the values read from the database.
          foreach (DataRow dah in callaza_l_dtTable.Rows)
          {
            String callaza_l_sCode = dah["S_CALLAZA_CODE"].ToString();
            String callaza_l_sSubCode = dah["S_CALLAZA_SCOD"].ToString();

            if (callaza_i_clsSegment.CALLAZA_p_SubModuls.ContainsKey(callaza_l_sCode + ";" + callaza_l_sSubCode))
            {
              // The first ';' field of the map value is the free flag. For example, "Y;…" gives
              // S_CALLAZA_FREE "Y".
              String[] callaza_l_sLicProps = callaza_i_clsSegment.CALLAZA_p_SubModuls[callaza_l_sCode + ";" + callaza_l_sSubCode].ToString().Split(';');

              dah["S_CALLAZA_FREE"] = callaza_l_sLicProps[0];

              // Both branches give the same result: REQ is "Y" when REG is "N", otherwise "N",
              // whatever the free flag. So every unregistered module starts out requested.
              if (callaza_l_sLicProps[0] == "Y")
              {
                if (dah["S_CALLAZA_REG"].ToString() == "N")
                { dah["S_CALLAZA_REQ"] = "Y"; }
                else
                { dah["S_CALLAZA_REQ"] = "N"; }
              }
              else
              {
                if (dah["S_CALLAZA_REG"].ToString() == "N")
                { dah["S_CALLAZA_REQ"] = "Y"; }
                else
                { dah["S_CALLAZA_REQ"] = "N"; }
              }
            }
          }

          callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_l_dtTable, true);
        }
      }
      catch (Exception ex)
      { throw ex; }
    }


    private void CALLAZA_m_ReviewModuls()
    {
      try
      {
        if (callaza_i_clsSegment.CALLAZA_p_Moduls.Count > 0)
        {
          // The table from an earlier CALLAZA_BREG press is shown as stored, without recomputing
          // the FREE or REQ columns.
          DataTable callaza_l_dtTable = (DataTable)callaza_i_htWork["MODULS"];

          // This fetches the same matrix already assigned during load.
          callaza_i_clsMatrix = CALLAZA_p_Matrixes.Item("CALLAZA_MMOD");
          callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataTable(callaza_l_dtTable, true);
        }
      }
      catch (Exception ex)
      { throw ex; }
    }


    private void CALLAZA_m_SelectOne(Int32 callaza_a_iRow)
    {
      // The form is frozen while the cell changes, and the finally block unfreezes it after any of
      // the returns.
      CALLAZA_p_SboForm.Freeze(true);

      try
      {
        String callaza_l_sFree = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_FREE", callaza_a_iRow);
        String callaza_l_sOldReg = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REG", callaza_a_iRow);
        String callaza_l_sOldSel = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REQ", callaza_a_iRow);
        // The flipped value is worked out first, and each rule below decides whether it is
        // written.
        String callaza_l_sNewSel = (callaza_l_sOldSel == "Y") ? "N" : "Y";

        // Free modules toggle with no further condition.
        if (callaza_l_sFree == "Y")
        { callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", callaza_a_iRow, callaza_l_sNewSel); return; }

        // A non-free row toggles only while both REG and REQ are "Y". Trace: REG "Y" and REQ "Y"
        // becomes "N". A second press sees REQ "N", which differs from REG, so the row stays "N".
        if ((callaza_l_sOldSel == callaza_l_sOldReg) && (callaza_l_sOldReg == "Y"))
        { callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", callaza_a_iRow, callaza_l_sNewSel); return; }

        // Every other non-free case writes back the old value. An unregistered row therefore stays
        // at the "Y" set on load.
        callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", callaza_a_iRow, callaza_l_sOldSel);
      }
      finally
      { CALLAZA_p_SboForm.Freeze(false); }
    }


    /// <summary>
    /// Only rows whose FREE is "N" are touched. With "Y", registered rows are skipped, and with
    /// "N", every non-free row is set to "N". For example, a non-free row with REG "Y" keeps its
    /// value under "Y" and becomes "N" under "N".
    /// </summary>
    private void CALLAZA_m_SelectAll(String callaza_a_sSelect)
    {
      CALLAZA_p_SboForm.Freeze(true);

      try
      {
        for (Int32 callaza_l_iRow = 1; callaza_l_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount(); callaza_l_iRow++)
        {
          String callaza_l_sFree = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_FREE", callaza_l_iRow);
          Boolean callaza_l_bReg = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_REG", callaza_l_iRow) == "Y";

          if (callaza_l_sFree == "N")
          {
            if (!(callaza_l_bReg && (callaza_a_sSelect == "Y")))
            { callaza_i_clsMatrix.CALLAZA_m_SetCellValue("CALLAZA_REQ", callaza_l_iRow, callaza_a_sSelect); }
          }
        }
      }
      finally
      { CALLAZA_p_SboForm.Freeze(false); }
    }
  }
}
