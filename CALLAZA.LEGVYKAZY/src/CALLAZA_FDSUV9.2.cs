/*
 * Shows one row of report values taken from the parent CALLAZA_FDPSUV form, lets the user edit
 * value fields, and recalculates the dependent totals after each edit. The constructor finds the
 * parent, and the load event copies the parent's template name, period caption and first result
 * row into the items. The load event also sets which value columns are enabled, shown, moved or
 * resized, according to the parent's currency and rounding flags. Buttons switch tabs, print FDF
 * output on the UI thread, or start worker threads that save or load XML; callaza_i_bThread blocks
 * closing while such a thread runs. CALLAZA_m_PrepocetHodnot uses definition tables that
 * CALLAZA_m_GetValuesPSU loads once and caches in fields, together with callaza_i_bValuesPSU.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;
using CALLAZA.Base;
using CALLAZA.Base.StoredProcs;
using SAPbouiCOM;
using SAPbobsCOM;

namespace CALLAZA.LEGVYKAZY
{
public partial class CALLAZA_FDSUV9 : CALLAZA.Base.Form.CALLAZA_Form
{
  // Konstruktor
  public CALLAZA_FDSUV9(CALLAZA.LEGVYKAZY.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
  {
    // The error text and both directories start empty. The directories are filled only in
    // CALLAZA_m_LoadForm, so print and save use empty paths until the form has loaded.
    callaza_i_sErrMsg = string.Empty;
    callaza_i_TemplateDir = "";
    callaza_i_OutputDir = "";
    // CALLAZA_p_AddOn and CALLAZA_p_Bussiness read this field, so it must be set before any event
    // handler runs.
    callaza_i_clsAddOn = callaza_a_clsAddOn;
    // This runs after the base constructor, so it sees whatever CALLAZA_p_ParentObject the base
    // class holds for callaza_a_ParentObject.
    CALLAZA_m_SettingParentForms();
  }

  /// <summary>
  /// Stores the parent as the FDPSUV form so that CALLAZA_m_LoadForm and CALLAZA_m_PrepocetHodnot
  /// can read its flags, template and result table.
  /// </summary>
  private void CALLAZA_m_SettingParentForms()
  {
    // The parent is recognised by its full type name. With any other parent,
    // CALLAZA_p_ParentFormFDPSUV stays null and LoadForm fills nothing.
    if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV")
    {
      // The cast cannot fail here, because the exact full type name was matched just above.
      callaza_i_clsFDPSUV = (CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV)CALLAZA_p_ParentObject;
    }
  }

  #region Properties
  public CALLAZA.LEGVYKAZY.CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
  /// <summary>
  /// Read through the add-on on every access, not cached in this form.
  /// </summary>
  public CALLAZA.LEGVYKAZY.CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; } }
  /// <summary>
  /// Null unless the form was opened from a CALLAZA_FDPSUV parent.
  /// </summary>
  public CALLAZA.LEGVYKAZY.CALLAZA_FDPSUV CALLAZA_p_ParentFormFDPSUV { get { return callaza_i_clsFDPSUV; } }
  #endregion

  #region Functions
  /// <summary>
  /// The items are filled first and the base load handling runs afterwards. An exception from
  /// CALLAZA_m_LoadForm propagates before the base call is reached.
  /// </summary>
  protected override void CALLAZA_m_FormLoadEvent()
  {
    CALLAZA_m_LoadForm();
    base.CALLAZA_m_FormLoadEvent();
  }

  /// <summary>
  /// Tab buttons switch the visible pane before the press goes on. Pane numbers are not the digits
  /// of the UIDs: tabs 61 and 62 take panes 6 and 7, so tabs 7 and 8 use panes 8 and 9.
  /// </summary>
  protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
  {
    try
    {
      switch (pVal.ItemUID)
      {
        case "CALLAZA_FSUV1":
          CALLAZA_p_SboForm.PaneLevel = 1;
          break;
        case "CALLAZA_FSUV2":
          CALLAZA_p_SboForm.PaneLevel = 2;
          break;
        case "CALLAZA_FSUV3":
          CALLAZA_p_SboForm.PaneLevel = 3;
          break;
        case "CALLAZA_FSUV4":
          CALLAZA_p_SboForm.PaneLevel = 4;
          break;
        case "CALLAZA_FSUV5":
          CALLAZA_p_SboForm.PaneLevel = 5;
          break;
        case "CALLAZA_FSUV61":
          CALLAZA_p_SboForm.PaneLevel = 6;
          break;
        case "CALLAZA_FSUV62":
          CALLAZA_p_SboForm.PaneLevel = 7;
          break;
        case "CALLAZA_FSUV7":
          CALLAZA_p_SboForm.PaneLevel = 8;
          break;
        case "CALLAZA_FSUV8":
          CALLAZA_p_SboForm.PaneLevel = 9;
          break;
      }
    }
    catch (Exception e)
    {
      // A failure while switching panes is only shown in a message box. The finally block still
      // forwards the event.
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
    }
    finally
    {
      // The base handler must assign the out parameter BubbleEvent, so it is called on every path,
      // including after an exception.
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }
  }

  /// <summary>
  /// Print runs synchronously here. Save, load and the _VV save each start a worker thread and
  /// return at once, so this handler ends before their work does.
  /// </summary>
  protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
  {
    switch (pVal.ItemUID)
    {
      case "CALLAZA_BPRNT": 
        // 1 means "go ahead". It stays 1 when rounding is on, so printing then needs no
        // confirmation.
        int iMessageDlg = 1;
        if (!callaza_i_bZaokruhlovanie)
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
          // With rounding off, the user is asked with Yes and No buttons. Only a return of 1, the
          // first button, leads to printing.
          iMessageDlg = CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "");
        }
        if (iMessageDlg == 1)
        {
          CALLAZA_m_PrintSuvahaFDF();
        }
        break;
      case "CALLAZA_BUS": CALLAZA_m_SaveSuvaha(); break;
      case "CALLAZA_BNS": CALLAZA_m_LoadSuvaha(); break;
      case "CALLAZA_BUPO": CALLAZA_m_SaveSuvahaVV(); break;
    }

    base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
  }

  protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   // Recalculation runs only for value fields, which use the same UID pattern that
   // CALLAZA_m_LoadForm uses for editing rules. It runs only when the value really changed, so
   // leaving an untouched field does nothing.
   if (pVal.ItemUID.IndexOf("CALLAZA_E0", 0) > -1 || pVal.ItemUID.IndexOf("CALLAZA_E1", 0) > -1)
    {
      if (pVal.ItemChanged)
      {
        CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
      }
    }

    base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
  }
  
  /// <summary>
  /// Closing is refused while a worker thread has callaza_i_bThread set.
  /// </summary>
  protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent) 
  {
    // Closing is allowed by default, so the out parameter is set on every path before the flag is
    // checked.
    BubbleEvent = true; 
    try
    {
      if (callaza_i_bThread)
      {
        BubbleEvent = false;
      }
    }
    catch
    {
    }
    
    if (BubbleEvent) 
    {
      // Runs only when closing is allowed. The base handler reassigns BubbleEvent, since it is an
      // out parameter.
      base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }
  }

  /// <summary>
  /// Fills the form from the parent FDPSUV form and then sets the layout from the parent's currency
  /// and rounding flags. Without such a parent, only the toolbar and the two directories are set.
  /// Any exception is rethrown with the form and method name in front of its message.
  /// </summary>
  private void CALLAZA_m_LoadForm()
  {
    try
    {
      CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
      
      // Both directories are read once here and used later by print and save. A change to the
      // add-on's paths after load is not seen by this form.
      callaza_i_TemplateDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
      callaza_i_OutputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
      
      if (CALLAZA_p_ParentFormFDPSUV != null)
      {
        CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha;
        
        // The rounding flag is cached because the print button checks it again later.
        callaza_i_bZaokruhlovanie = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie;
        // Without rounding, a notice is written into CALLAZA_EOM2, and CALLAZA_EOM2 and
        // CALLAZA_EUL are both locked.
        if (!callaza_i_bZaokruhlovanie)
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_01");
          CALLAZA_p_Items.Item("CALLAZA_EOM2").CALLAZA_p_Value = callaza_i_sErrMsg;
          CALLAZA_m_SwitchItemEnable("CALLAZA_EOM2", false);
          CALLAZA_m_SwitchItemEnable("CALLAZA_EUL", false);
        }

        // All three period kinds share one prefix text. The suffix is the caption of the parent's
        // option button that matches CALLAZA_p_iTypOdDo. Any value other than 1, 2 or 3 leaves
        // CALLAZA_EODD unchanged.
        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_02");
        switch (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_iTypOdDo)
        {
          case 1: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_OUCT").CALLAZA_p_SboOptionButton.Caption; break;
          case 2: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODOK").CALLAZA_p_SboOptionButton.Caption; break;
          case 3: CALLAZA_p_Items.Item("CALLAZA_EODD").CALLAZA_p_Value = callaza_i_sErrMsg + CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Items.Item("CALLAZA_ODPH").CALLAZA_p_SboOptionButton.Caption; break;
        }
        
        if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
        {  
          // Without rounding, the label CALLAZA_LZAO also gets its own caption from the language
          // table.
          CALLAZA_p_Items.Item("CALLAZA_LZAO").CALLAZA_p_SboStaticText.Caption = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadForm_04");
        }

        // Only the first row of the result table is used. With a null or empty table, no values
        // are filled and no field is enabled, but the button and header rules below still apply.
        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha != null && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows.Count > 0)
        {
          // The definitions are loaded up front only when editing is allowed, because the enable
          // rules below depend on callaza_i_dtDistinctPSU.
          if (!callaza_i_bValuesPSU && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
          {
            CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
          }

          // Only the first result row is copied into the items.
          DataRow row = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_ResultSuvaha.Rows[0];
          // Vyplnenie hodnot položiek formulára
          foreach (DataColumn column in row.Table.Columns)
          {
            // Columns are matched to items by name. A column with no item of the same UID is
            // skipped, and an item with no column keeps its value.
            if (CALLAZA_p_Items.CALLAZA_m_Contains(column.ColumnName))
            {
              CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_ValueConverted = row[column.ColumnName].ToString();
              // Only value fields, whose names contain "CALLAZA_E0" or "CALLAZA_E1", get the
              // editing and visibility rules. Other matching columns are only filled.
              if (column.ColumnName.IndexOf("CALLAZA_E0", 0) > -1 || column.ColumnName.IndexOf("CALLAZA_E1", 0) > -1)
              {
                // Editing is decided only when the parent allows updates. Fields that are not
                // enabled here keep the enabled state the form already gave them.
                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena)
                {
                  // With the flag "Y", every value field is enabled.
                  if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaSumacnyRiadkov == "Y")
                  {
                    CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                  }
                  else
                  {
                    // Otherwise a field is enabled only if three things hold: definitions are
                    // loaded, its first eight characters match no ItemOUT, and its ninth character
                    // is neither 3 nor 7. If the definitions are null or empty, no field is
                    // enabled in this branch.
                    if (callaza_i_dtDistinctPSU != null && callaza_i_dtDistinctPSU.Rows.Count > 0 && callaza_i_dtDistinctPSU.Select("ItemOUT ='" + column.ColumnName.Substring(0, 8) + "'").Length == 0 && column.ColumnName.Substring(8, 1) != "3" && column.ColumnName.Substring(8, 1) != "7")
                    {
                      CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Enabled = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_AktualizaciaPovolena;
                    }
                  }
                }

                // With company currency, fields ending in 3 or 4 are shown at width 170, and
                // fields ending in 5 or 6 at width 251. The width is set only when system currency
                // is off.
                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                {
                  switch (column.ColumnName.Substring(column.ColumnName.Length - 1, 1))
                  {
                    case "3":
                    case "4":
                      {
                        CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                        if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                          CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 170;
                        }
                        break;
                      }
                    case "5":
                    case "6":
                      {
                        CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                        if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                        {
                          CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 251;
                        }
                        break;
                      }
                  }
                }

                // With system currency, fields ending in 7, 8, 9 or a are shown. When company
                // currency is off, they also move left. For example, a field ending in 7 at Left
                // 300 moves to 214 with width 170, and one ending in 9 at Left 300 moves to 174
                // with width 251.
                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
                {
                  switch (column.ColumnName.Substring(column.ColumnName.Length - 1, 1))
                  {
                    case "7":
                    case "8":
                      {
                        CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                        if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                          CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left - 86;
                          CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 170;
                        }
                        break;
                      }
                    case "9":
                    case "a":
                      {
                        CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Visible = true;
                        if (!CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                        {
                          CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Left - 126;
                          CALLAZA_p_Items.Item(column.ColumnName).CALLAZA_p_SboItem.Width = 251;
                        }
                        break;
                      }
                  }
                }
              }
            }
          }
        }

        // The save, load and _VV buttons are disabled in system-currency mode or without rounding.
        // Print is disabled only in system-currency mode; without rounding it asks for
        // confirmation instead.
        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena || !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_Zaokruhlovanie)
        {
          CALLAZA_p_Items.Item("CALLAZA_BUPO").CALLAZA_p_SboItem.Enabled = false;
          CALLAZA_p_Items.Item("CALLAZA_BUS").CALLAZA_p_SboItem.Enabled = false;
          CALLAZA_p_Items.Item("CALLAZA_BNS").CALLAZA_p_SboItem.Enabled = false;
        }

        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
        {
          CALLAZA_p_Items.Item("CALLAZA_BPRNT").CALLAZA_p_SboItem.Enabled = false;
        }

        // The CALLAZA_EM items follow the value-field layout. With both currencies, all eight are
        // shown where the form placed them. With one currency, only its set is shown and resized,
        // and the system-currency set also moves left by 86 or 126.
        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena && CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
        {
          CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
        }
        else
        {
          if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_SystemovaMena)
          {
            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Left - 86;
            CALLAZA_p_Items.Item("CALLAZA_EM32").CALLAZA_p_SboItem.Width = 170;
            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Left - 86;
            CALLAZA_p_Items.Item("CALLAZA_EM42").CALLAZA_p_SboItem.Width = 170;
            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Left - 126;
            CALLAZA_p_Items.Item("CALLAZA_EM52").CALLAZA_p_SboItem.Width = 251;
            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left = CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Left - 126;
            CALLAZA_p_Items.Item("CALLAZA_EM62").CALLAZA_p_SboItem.Width = 251;
          }
          if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
          {
            CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Visible = true;
            CALLAZA_p_Items.Item("CALLAZA_EM31").CALLAZA_p_SboItem.Width = 170;
            CALLAZA_p_Items.Item("CALLAZA_EM41").CALLAZA_p_SboItem.Width = 170;
            CALLAZA_p_Items.Item("CALLAZA_EM51").CALLAZA_p_SboItem.Width = 251;
            CALLAZA_p_Items.Item("CALLAZA_EM61").CALLAZA_p_SboItem.Width = 251;
          }
        }


        // When UdajePO is "3" and the parent names a file, the _VV template is loaded from that
        // file during form load. No dialog is used.
        if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_UdajePO == "3" && !CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File.Equals(string.Empty))
        {
          CALLAZA_m_LoadSuvahaVV();
        }
        // Pane 1 is set last, so the form opens on the first tab whatever the earlier steps
        // changed.
        CALLAZA_p_SboForm.PaneLevel = 1;
      }
    }
    catch (Exception e)
    {
      // Only the message text of the inner exception is carried into the new exception.
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
    }
  }

  /// <summary>
  /// Runs the stored procedure for the given template and splits its result into four cached
  /// tables: all rows, one row per output, and the rows with a non-empty ItemINAkt1, ItemINAkt2 or
  /// ItemINPas5 input. The flag is set only after all four are built.
  /// </summary>
  private void CALLAZA_m_GetValuesPSU(string callaza_a_sTemplateSuvaha)
  {
    try
    {
      ArrayList lst_parameters = new ArrayList();
      lst_parameters.Add(callaza_a_sTemplateSuvaha);
      // The procedure name is built from the add-on's namespace prefix and code. The template name
      // is its only parameter.
      CALLAZA_ResultSP clsResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_Suvaha2003sk_1_Ptab", lst_parameters, false);
      // On a procedure error, only a message box is shown. The tables keep their earlier values
      // (null on the first call), and the flag stays false, so the next recalculation tries again.
      if (!clsResultSP.CALLAZA_p_IsError)
      {
        callaza_i_dtValuesPSU = clsResultSP.CALLAZA_p_ResultTable;

        // callaza_i_dtDistinctPSU keeps one row per ItemOUT, taking the first of each run of equal
        // values in column [2]. This relies on the procedure returning rows grouped by ItemOUT.
        callaza_i_dtDistinctPSU = callaza_i_dtValuesPSU.Clone();
        // Starting from an empty string means a first row whose column [2] is empty is not copied.
        string callaza_l_sLastItemOUT = "";
        DataRow[] arrRows = callaza_i_dtValuesPSU.Select();
        for (int i = 0; i < arrRows.Length; i++)
        {
          if (callaza_l_sLastItemOUT != arrRows[i].ItemArray[2].ToString())
          {
            callaza_i_dtDistinctPSU.ImportRow(arrRows[i]);
            callaza_l_sLastItemOUT = arrRows[i].ItemArray[2].ToString();
          }
        }

        // Each filtered table is built from the full table's schema plus imported copies of rows,
        // so one definition row can appear in several of them.
        callaza_i_dtValuesAkt1 = callaza_i_dtValuesPSU.Clone();
        arrRows = callaza_i_dtValuesPSU.Select("ItemINAkt1 <> ''");
        for (int i = 0; i < arrRows.Length; i++)
        {
          callaza_i_dtValuesAkt1.ImportRow(arrRows[i]);
        }

        callaza_i_dtValuesAkt2 = callaza_i_dtValuesPSU.Clone();
        arrRows = callaza_i_dtValuesPSU.Select("ItemINAkt2 <> ''");
        for (int i = 0; i < arrRows.Length; i++)
        {
          callaza_i_dtValuesAkt2.ImportRow(arrRows[i]);
        }

        callaza_i_dtValuesPas5 = callaza_i_dtValuesPSU.Clone();
        arrRows = callaza_i_dtValuesPSU.Select("ItemINPas5 <> ''");
        for (int i = 0; i < arrRows.Length; i++)
        {
          callaza_i_dtValuesPas5.ImportRow(arrRows[i]);
        }

        // Set last, so a partial failure above leaves the definitions marked as not loaded.
        callaza_i_bValuesPSU = true;
      }
      else
      {
        // The shown text is the procedure's own error description.
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");
      }
    }
    catch (Exception e)
    {
      // Only the message text of the inner exception is kept in the rethrown one.
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValuesPSU :: " + e.Message);
    }
  }

  /// <summary>
  /// Generates FDF output on the UI thread from the current form values, for the template named in
  /// CALLAZA_ESAB. The status text is cleared in finally whether generation succeeds or fails.
  /// </summary>
  private void CALLAZA_m_PrintSuvahaFDF()
  {
    try
    {
      CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
      CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
      // The form itself is passed, so the generator reads the values as they are on screen.
      clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir);
    }
    catch (Exception e)
    {
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintSuvahaFDF :: " + e.Message);
    }
    finally
    {
      CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
    }
  }

  private void CALLAZA_m_SaveSuvaha()
  {
    try
    {
      // The click handler returns right after Start. Nothing waits for the thread, so the XML is
      // written after the button event has finished.
      Thread ThreadRun = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvaha));
      // The apartment state must be set before Start, or the runtime rejects the call.
      ThreadRun.SetApartmentState(ApartmentState.STA);
      ThreadRun.Start();
    }
    catch (Exception e)
    {
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvaha :: " + e.Message);
    }
  }

  /// <summary>
  /// Writes XML output for the CALLAZA_ESAB template. callaza_i_bThread is raised during the run so
  /// the form cannot be closed. Errors go to a message box and are not thrown, because an unhandled
  /// exception on a worker thread would end the process.
  /// </summary>
  private void CALLAZA_m_ThreadSaveSuvaha()
  {
    try
    {
      callaza_i_bThread = true;
      CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_SaveSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

      CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
      clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
    }
    catch (Exception e)
    {
      CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvaha :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
    }
    finally
    {
      // The flag is cleared in finally, so closing is allowed again after both success and
      // failure.
      callaza_i_bThread = false;
      CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
    }
  }

  /// <summary>
  /// Starts the _VV save the same way as CALLAZA_m_SaveSuvaha, on its own STA thread.
  /// </summary>
  private void CALLAZA_m_SaveSuvahaVV()
  {
    try
    {
      Thread ThreadRun = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveSuvahaVV));
      ThreadRun.SetApartmentState(ApartmentState.STA);
      ThreadRun.Start();
    }
    catch (Exception e)
    {
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveSuvahaVV :: " + e.Message);
    }
  }

  /// <summary>
  /// Same as the plain save, but for the template name with "_VV" added, and without status-bar
  /// messages.
  /// </summary>
  private void CALLAZA_m_ThreadSaveSuvahaVV()
  {
    // For example, a template value "X" gives "X_VV".
    string sTemplateSuvahaVV = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

    try
    {
      callaza_i_bThread = true;
      CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
      clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml, this, sTemplateSuvahaVV, callaza_i_TemplateDir, callaza_i_OutputDir, "", true, false);
    }
    catch (Exception e)
    {
      CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveSuvahaVV :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
    }
    finally
    {
      callaza_i_bThread = false;
    }
  }

  /// <summary>
  /// Starts the threaded load the same way as the saves, on its own STA thread.
  /// </summary>
  private void CALLAZA_m_LoadSuvaha()
  {
    try
    {
      Thread ThreadRun = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadSuvaha));
      ThreadRun.SetApartmentState(ApartmentState.STA);
      ThreadRun.Start();
    }
    catch (Exception e)
    {
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvaha :: " + e.Message);
    }
  }

  /// <summary>
  /// Asks for an XML file and loads it into the form for the CALLAZA_ESAB template. The dialog
  /// opens in the business layer's output directory if that is set and exists, and in the add-on's
  /// reports directory if it is not set.
  /// </summary>
  private void CALLAZA_m_ThreadLoadSuvaha()
  {
    string sDefaultDirectory = string.Empty;
    string sFile = string.Empty;

    try
    {
      callaza_i_bThread = true;

      sDefaultDirectory = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
      if (sDefaultDirectory.Equals(string.Empty))
      {
        sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
      }
      else if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDefaultDirectory))
      {
        sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDefaultDirectory + "\\", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
      }
      else
      {
        // If the directory is set but missing, a message names it and no dialog opens. sFile stays
        // empty, so nothing is loaded.
        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
        // The placeholder %par1% in the language text is replaced by the missing directory.
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sDefaultDirectory), 1, "", "", "");
      }

      // An empty name, including from a dialog that was closed without a choice, skips loading.
      // The finally block still runs.
      if (!sFile.Equals(string.Empty))
      {
        // nastavíme sa na prvú záložku
        CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
        // odblokovanie názvu šablóny
        CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = true;
        // The template field is enabled and clicked before loading. The finally block clicks
        // CALLAZA_EICO and disables the field again, so it ends disabled on every path.
        CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_m_Click();

        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_FDSUV", "CALLAZA_m_LoadSuvaha_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
        CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
        // The loader takes the template name from CALLAZA_ESAB as it is at this moment.
        clsVykazy.CALLAZA_m_LoadVykaz(this, CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value, sFile);
      }
    }
    catch (Exception e)
    {
      CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadSuvaha :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
    }
    finally
    {
      // The close guard is cleared before the UI steps that follow.
      callaza_i_bThread = false;
      CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
      CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_SboItem.Enabled = false;
      // Update redraws the form after the loaded values and the focus change.
      CALLAZA_p_SboForm.Update();
      CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
    }
  }

  /// <summary>  
  /// Načítanie súvahy Verejná výpomoc
  /// </summary>
  private void CALLAZA_m_LoadSuvahaVV()
  {
    // This runs synchronously during form load. It takes the file from the parent form rather than
    // from a dialog, and the template name is the CALLAZA_ESAB value plus "_VV".
    string sTemplateSuvahaVV = CALLAZA_p_Items.Item("CALLAZA_ESAB").CALLAZA_p_Value + "_VV";

    try
    {
      string sFile = CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_File;

      // nastavíme sa na prvú záložku
      CALLAZA_p_Items.Item("CALLAZA_FSUV1").CALLAZA_m_Click();
      // The form is frozen while loading so the many field updates are not redrawn one by one. The
      // finally block unfreezes it even on failure.
      CALLAZA_p_SboForm.Freeze(true);

      CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
      clsVykazy.CALLAZA_m_LoadVykaz(this, sTemplateSuvahaVV, sFile);
    }
    catch (Exception e)
    {
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadSuvahaVV :: " + e.Message);
    }
    finally
    {
      CALLAZA_p_SboForm.Freeze(false);
      // Like the threaded load, it ends by clicking CALLAZA_EICO and redrawing the form.
      CALLAZA_p_Items.Item("CALLAZA_EICO").CALLAZA_m_Click();
      CALLAZA_p_SboForm.Update();
    }
  }

  /// <summary>
  /// Prepočet hodnôt
  /// </summary>
  private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
  {
    // Recalculates dependent totals after one value field changes. Each definition row names an
    // output (column 2), a sign (column 3) and input codes (columns 4 to 6). Each round does three
    // things: it finds rows whose input code occurs in a UID of the current list, rebuilds those
    // outputs from all their inputs, and queues the rebuilt UIDs. Rounds repeat until one queues
    // nothing.
    ArrayList arrProcessList = new ArrayList();
    ArrayList arrProcessListNext = new ArrayList();
    // The last character of the item UID selects the column being edited, e.g. "CALLAZA_E0121"
    // gives column "1". Columns 1 and 2 feed the asset totals, 3/4 and 7/8 the net columns, and
    // 5/6 and 9/a the liability columns.
    string callaza_l_sStlpec = callaza_a_sItemUID.Substring(callaza_a_sItemUID.Length - 1, 1);
    int iReference = 0;
    string callaza_l_sItem = "";
    string callaza_l_sItemIN = "";
    // callaza_l_sSearchItemUID holds the input code of a definition row that is tested against the
    // current source.
    string callaza_l_sSearchItemUID = "";
    string callaza_l_sItemUID = "";
    // Holds the liability column that goes with the edited column, for example 5 or 9.
    string callaza_l_sStlpecDo = "";
    // Accumulates the signed sum for the output being rebuilt. It is reset before each output.
    double dMnozstvoSpolu = 0;
    string callaza_l_sLastItem = "";
    string callaza_l_sLastItemDo = "";
    string sColumnSelection = string.Empty;

    // Records whether the form was frozen, so the catch block unfreezes it only in that case.
    bool callaza_l_bFrozen = false;
    try
    {
      // Definitions are loaded here if CALLAZA_m_LoadForm did not load them, for example when
      // updates are not allowed.
      if (!callaza_i_bValuesPSU)
      {
        CALLAZA_m_GetValuesPSU(CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_TemplateSuvaha);
      }

      // Without definitions, nothing is recalculated and the form is not frozen.
      if (callaza_i_dtValuesPSU != null && callaza_i_dtValuesPSU.Rows.Count > 0)
      {
        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
        CALLAZA_p_SboForm.Freeze(true);
        callaza_l_bFrozen = true;

        // The changed UID is the only entry of the first round. The column character above stays
        // the same for every round, even for queued UIDs that end in another column.
        arrProcessList.Add(callaza_a_sItemUID);

        // The first eight characters name the row, so the row and column parts can be recombined
        // as row + column suffix, e.g. "CALLAZA_" plus a row code plus "3".
        callaza_l_sItemUID = callaza_a_sItemUID.Substring(0, 8);

        // An edit in column 1 or 2 of a row that is not an output first rebuilds that row's net
        // value as column 1 minus column 2. For example, 1000 and 150 give 850, written to column
        // 3 with company currency and to column 7 otherwise.
        if ((callaza_a_sItemUID.Substring(8, 1) == "1" || callaza_a_sItemUID.Substring(8, 1) == "2") && callaza_i_dtValuesPSU.Select("ItemOUT='" + callaza_l_sItemUID + "'").Length == 0)
        {
          if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
          {
            dMnozstvoSpolu = CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "1").CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "2").CALLAZA_p_ValueConverted);
            CALLAZA_p_Items.Item(callaza_l_sItemUID + "3").CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();
          }
          else
          {
            dMnozstvoSpolu = CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "1").CALLAZA_p_ValueConverted) - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemUID + "2").CALLAZA_p_ValueConverted);
            CALLAZA_p_Items.Item(callaza_l_sItemUID + "7").CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();
          }
        }

        // The loop is breadth-first: arrProcessListNext collects this round's rebuilt UIDs and
        // becomes the next round's list.
        while (arrProcessList.Count > 0)
        {
          arrProcessListNext.Clear();
          foreach (object objSearch in arrProcessList)
          {
            // The last-item markers only skip an output repeated in consecutive definition rows.
            // They are reset for each searched UID, so the same output can be rebuilt again for
            // another UID or for non-adjacent rows.
            dMnozstvoSpolu = 0;
            callaza_l_sLastItemDo = "";
            callaza_l_sLastItem = "";

            switch (callaza_l_sStlpec)
            {
              case "1":
              case "2":
                {
                  // iReference 1 or 2 makes column 4 or 5 the input code for an edit in column 1
                  // or 2.
                  iReference = Convert.ToInt16(callaza_l_sStlpec);
                  foreach (DataRow row in callaza_i_dtValuesPSU.Rows)
                  {
                    callaza_l_sSearchItemUID = row.ItemArray[3 + iReference].ToString();
                    if (callaza_l_sSearchItemUID != "")
                    {
                      // Matching is by substring, so an input code counts if it occurs anywhere in
                      // the searched UID. A code contained in a longer code matches both.
                      if (objSearch.ToString().IndexOf(callaza_l_sSearchItemUID) > -1)
                      {
                        if (row.ItemArray[2].ToString() != callaza_l_sLastItem)
                        {
                          callaza_l_sLastItem = row.ItemArray[2].ToString();
                          callaza_l_sItem = row.ItemArray[2].ToString();

                          // The output is queued in the edited column, so the next round looks for
                          // outputs that use it as an input.
                          arrProcessListNext.Add(callaza_l_sItem + callaza_l_sStlpec);
                          dMnozstvoSpolu = 0;
                          switch (callaza_l_sStlpec)
                          {
                            case "1":
                              {
                                // The output in the edited column is rebuilt from scratch as the
                                // signed sum of all its inputs. For example, +500, +200 and -100
                                // give 600. A sign other than + or - adds nothing.
                                foreach (DataRow rowAkt in callaza_i_dtValuesAkt1.Rows)
                                {
                                  if (rowAkt.ItemArray[2].ToString() == row.ItemArray[2].ToString())
                                  {
                                    callaza_l_sItemIN = rowAkt.ItemArray[3 + iReference].ToString() + callaza_l_sStlpec;
                                    switch (rowAkt.ItemArray[3].ToString())
                                    {
                                      case "+": dMnozstvoSpolu = dMnozstvoSpolu + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                      case "-": dMnozstvoSpolu = dMnozstvoSpolu - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                    }
                                  }
                                }
                                break;
                              }
                            case "2":
                              {
                                foreach (DataRow rowAkt in callaza_i_dtValuesAkt2.Rows)
                                {
                                  if (rowAkt.ItemArray[2].ToString() == row.ItemArray[2].ToString())
                                  {
                                    callaza_l_sItemIN = rowAkt.ItemArray[3 + iReference].ToString() + callaza_l_sStlpec;
                                    switch (rowAkt.ItemArray[3].ToString())
                                    {
                                      case "+": dMnozstvoSpolu = dMnozstvoSpolu + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                      case "-": dMnozstvoSpolu = dMnozstvoSpolu - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                    }
                                  }
                                }
                                break;
                              }
                          }
                          // Totals are written back as double.ToString(), in the current culture's
                          // format.
                          CALLAZA_p_Items.Item(callaza_l_sItem + callaza_l_sStlpec).CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();

                          // The same output's net column, 3 or 7 by company currency, is also
                          // rebuilt from its ItemINAkt1 inputs. This net UID is not queued.
                          dMnozstvoSpolu = 0;
                          if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                          {
                            sColumnSelection = "3";
                          }
                          else
                          {
                            sColumnSelection = "7";
                          }
                          foreach (DataRow rowAkt1 in callaza_i_dtValuesAkt1.Rows)
                          {
                            if (rowAkt1["ItemOUT"].ToString() == row.ItemArray[2].ToString())
                            {
                              callaza_l_sItemIN = rowAkt1["ItemINAkt1"].ToString() + sColumnSelection;
                              switch (rowAkt1.ItemArray[3].ToString())
                              {
                                case "+": dMnozstvoSpolu = dMnozstvoSpolu + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                case "-": dMnozstvoSpolu = dMnozstvoSpolu - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                              }
                            }
                          }
                          CALLAZA_p_Items.Item(callaza_l_sItem + sColumnSelection).CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();
                        }
                      }
                    }

                    // Column 6 links the row to the liability side. Its output is rebuilt in
                    // column 5 with company currency, or in column 9 otherwise.
                    callaza_l_sSearchItemUID = row.ItemArray[6].ToString();
                    if (callaza_l_sSearchItemUID != "")
                    {
                      if (objSearch.ToString().IndexOf(callaza_l_sSearchItemUID) > -1)
                      {
                        if (row.ItemArray[2].ToString() != callaza_l_sLastItemDo)
                        {
                          callaza_l_sLastItemDo = row.ItemArray[2].ToString();
                          if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                          {
                            callaza_l_sStlpecDo = "5";
                          }
                          else
                          {
                            callaza_l_sStlpecDo = "9";
                          }
                          // The liability UID is queued so outputs that depend on it are rebuilt
                          // in the next round.
                          callaza_l_sItem = row.ItemArray[2].ToString() + callaza_l_sStlpecDo;
                          // prepočet dole kde suvaha do
                          arrProcessListNext.Add(callaza_l_sItem);
                          dMnozstvoSpolu = 0;
                          foreach (DataRow rowPas5 in callaza_i_dtValuesPas5.Rows)
                          {
                            if (rowPas5.ItemArray[2].ToString() == row.ItemArray[2].ToString())
                            {
                              // Characters 6 to 8 of the Pas5 input code are read as a number.
                              // Below 65, or exactly 888, the input comes from net column 3 or 7;
                              // otherwise it comes from column 5 or 9. For example, 064 reads
                              // column 3 and 065 reads column 5. A shorter or non-numeric code
                              // throws and stops the whole recalculation.
                              if (Convert.ToInt16(rowPas5.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(rowPas5.ItemArray[6].ToString().Substring(5, 3)) == 888)
                              {
                                // pasívny výkaz stĺpce FS a FSo
                                if (CALLAZA_p_ParentFormFDPSUV.CALLAZA_p_FiremnaMena)
                                {
                                  callaza_l_sItemIN = rowPas5.ItemArray[6].ToString() + "3";
                                }
                                else
                                {
                                  callaza_l_sItemIN = rowPas5.ItemArray[6].ToString() + "7";
                                }
                              }
                              else
                              {
                                // pasívny výkaz stĺpce UŠ a ŠÚ
                                callaza_l_sItemIN = rowPas5.ItemArray[6].ToString() + callaza_l_sStlpecDo;
                              }
                              switch (rowPas5.ItemArray[3].ToString())
                              {
                                case "+": dMnozstvoSpolu = dMnozstvoSpolu + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                case "-": dMnozstvoSpolu = dMnozstvoSpolu - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                              }
                            }
                          }
                          // The liability output is overwritten with the new sum. Its earlier
                          // value is not used.
                          CALLAZA_p_Items.Item(callaza_l_sItem).CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();

                          dMnozstvoSpolu = 0;
                        }
                      }
                    }
                  }

                  break;
                }
              // Net-column edits pair 3 and 4 with liability columns 5 and 6, and 7 and 8 with 9
              // and a. For all four, the input code comes from column 4.
              case "3":
              case "7":
              case "4":
              case "8":
                {
                  foreach (DataRow row in callaza_i_dtValuesPSU.Rows)
                  {
                    callaza_l_sSearchItemUID = row.ItemArray[4].ToString();
                    if (callaza_l_sSearchItemUID != "")
                    {
                      if (objSearch.ToString().IndexOf(callaza_l_sSearchItemUID) > -1)
                      {
                        if (row.ItemArray[2].ToString() != callaza_l_sLastItem)
                        {
                          callaza_l_sLastItem = row.ItemArray[2].ToString();
                          callaza_l_sItem = row.ItemArray[2].ToString() + callaza_l_sStlpec;
                          arrProcessListNext.Add(callaza_l_sItem);
                          dMnozstvoSpolu = 0;
                          foreach (DataRow rowAkt in callaza_i_dtValuesAkt1.Rows)
                          {
                            if (rowAkt.ItemArray[2].ToString() == row.ItemArray[2].ToString())
                            {
                              // Inputs are summed in the edited net column itself. For example, a
                              // column 8 edit reads each input's column 8.
                              callaza_l_sItemIN = rowAkt.ItemArray[4].ToString() + callaza_l_sStlpec;
                              switch (rowAkt.ItemArray[3].ToString())
                              {
                                case "+": dMnozstvoSpolu = dMnozstvoSpolu + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                case "-": dMnozstvoSpolu = dMnozstvoSpolu - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                              }
                            }
                          }
                          CALLAZA_p_Items.Item(callaza_l_sItem).CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();

                          dMnozstvoSpolu = 0;
                        }
                      }
                    }

                    callaza_l_sSearchItemUID = row.ItemArray[6].ToString();
                    if (callaza_l_sSearchItemUID != "")
                    {
                      if (objSearch.ToString().IndexOf(callaza_l_sSearchItemUID) > -1)
                      {
                        if (row.ItemArray[2].ToString() != callaza_l_sLastItemDo)
                        {
                          callaza_l_sLastItemDo = row.ItemArray[2].ToString();
                          // Any other column leaves callaza_l_sStlpecDo at its previous value.
                          // This switch cannot be reached with another value, because the case is
                          // limited to 3, 4, 7 and 8.
                          switch (callaza_l_sStlpec)
                          {
                            case "3":
                              {
                                callaza_l_sStlpecDo = "5";
                                break;
                              }
                            case "7":
                              {
                                callaza_l_sStlpecDo = "9";
                                break;
                              }
                            case "4":
                              {
                                callaza_l_sStlpecDo = "6";
                                break;
                              }
                            case "8":
                              {
                                callaza_l_sStlpecDo = "a";
                                break;
                              }
                          }
                          callaza_l_sItem = row.ItemArray[2].ToString() + callaza_l_sStlpecDo;
                          // Prepocet dole kde pasíva do
                          arrProcessListNext.Add(callaza_l_sItem);
                          dMnozstvoSpolu = 0;
                          foreach (DataRow rowPas5 in callaza_i_dtValuesPas5.Rows)
                          {
                            if (rowPas5.ItemArray[2].ToString() == row.ItemArray[2].ToString())
                            {
                              // Unlike the gross-column case, low-code inputs here use the edited
                              // column itself, so a column 4 edit reads inputs from column 4.
                              if (Convert.ToInt16(rowPas5.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(rowPas5.ItemArray[6].ToString().Substring(5, 3)) == 888)
                              {
                                // pasívny výkaz stĺpce FS a FSo
                                callaza_l_sItemIN = rowPas5.ItemArray[6].ToString() + callaza_l_sStlpec;
                              }
                              else
                              {
                                // pasívny výkaz stĺpce UŠ a ŠÚ
                                callaza_l_sItemIN = rowPas5.ItemArray[6].ToString() + callaza_l_sStlpecDo;
                              }
                              switch (rowPas5.ItemArray[3].ToString())
                              {
                                case "+": dMnozstvoSpolu = dMnozstvoSpolu + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                case "-": dMnozstvoSpolu = dMnozstvoSpolu - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                              }
                            }
                          }
                          CALLAZA_p_Items.Item(callaza_l_sItem).CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();

                          dMnozstvoSpolu = 0;
                        }
                      }
                    }
                  }

                  break;
                }
              // Liability-column edits rebuild only liability outputs, from the Pas5 rows.
              // Low-code inputs map back to the matching net column: 5 to 3, 6 to 4, 9 to 7 and a
              // to 8.
              case "5":
              case "6":
              case "9":
              case "a":
                {
                  foreach (DataRow rowPas5 in callaza_i_dtValuesPas5.Rows)
                  {
                    callaza_l_sSearchItemUID = rowPas5.ItemArray[6].ToString();
                    if (callaza_l_sSearchItemUID != "")
                    {
                      if (objSearch.ToString().IndexOf(callaza_l_sSearchItemUID) > -1)
                      {
                        if (rowPas5.ItemArray[2].ToString() != callaza_l_sLastItemDo)
                        {
                          callaza_l_sLastItemDo = rowPas5.ItemArray[2].ToString();
                          callaza_l_sItem = rowPas5.ItemArray[2].ToString() + callaza_l_sStlpec;
                          arrProcessListNext.Add(callaza_l_sItem);
                          dMnozstvoSpolu = 0;
                          // All Pas5 rows of the matched output are summed, not only the row that
                          // matched.
                          foreach (DataRow rowPas51 in callaza_i_dtValuesPas5.Rows)
                          {
                            if (rowPas51.ItemArray[2].ToString() == rowPas5.ItemArray[2].ToString())
                            {
                              if (Convert.ToInt16(rowPas51.ItemArray[6].ToString().Substring(5, 3)) < 65 || Convert.ToInt16(rowPas51.ItemArray[6].ToString().Substring(5, 3)) == 888)
                              {
                                // pasívny výkaz stĺpce FS a FSo
                                switch (callaza_l_sStlpec)
                                {
                                  case "5": { callaza_l_sItemIN = rowPas51.ItemArray[6].ToString() + "3"; break; }
                                  case "6": { callaza_l_sItemIN = rowPas51.ItemArray[6].ToString() + "4"; break; }
                                  case "9": { callaza_l_sItemIN = rowPas51.ItemArray[6].ToString() + "7"; break; }
                                  case "a": { callaza_l_sItemIN = rowPas51.ItemArray[6].ToString() + "8"; break; }
                                }
                              }
                              else
                              {
                                // pasívny výkaz stĺpce UŠ a ŠÚ
                                callaza_l_sItemIN = rowPas51.ItemArray[6].ToString() + callaza_l_sStlpec;
                              }
                              switch (rowPas51.ItemArray[3].ToString())
                              {
                                case "+": dMnozstvoSpolu = dMnozstvoSpolu + CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                                case "-": dMnozstvoSpolu = dMnozstvoSpolu - CALLAZA_m_ParseDouble(CALLAZA_p_Items.Item(callaza_l_sItemIN).CALLAZA_p_ValueConverted); break;
                              }
                            }
                          }
                          // The rebuilt UID keeps the edited column, so the next round searches in
                          // that same column.
                          CALLAZA_p_Items.Item(callaza_l_sItem).CALLAZA_p_ValueConverted = dMnozstvoSpolu.ToString();

                          dMnozstvoSpolu = 0;
                        }
                      }
                    }
                  }

                  break;
                }
            }
          }
          arrProcessList.Clear();
          // The clone is a new list, so clearing arrProcessListNext at the start of the next round
          // does not empty the list being iterated.
          arrProcessList = (ArrayList)arrProcessListNext.Clone();
        }

        // On success, the form is unfrozen here. The catch block does the same on failure, guarded
        // by callaza_l_bFrozen so Freeze(false) follows only a Freeze(true).
        CALLAZA_p_SboForm.Freeze(false);
        callaza_l_bFrozen = false;
        CALLAZA_p_SboForm.Update();
        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
    }
    catch (Exception e)
    {
      if (callaza_l_bFrozen)
      {
        CALLAZA_p_SboForm.Freeze(false);
        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
      // The form name and method name are put in front of the message before it propagates to the
      // validate handler.
      throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetHodnot :: " + e.Message);
    }
  }

  #endregion
}
}
