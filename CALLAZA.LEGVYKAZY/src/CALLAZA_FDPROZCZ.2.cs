/*
 * Drives a SAP Business One form that collects report options and runs a report stored procedure.
 * Item events keep fields up to date: the template, the date range from the period combos or typed
 * dates, the CUPO choice, the currency flags and the branch selection. Printing looks up the
 * report form for the chosen template and calls the procedure "sp_" + prefix + add-on code +
 * "_ROZ_CZ", either on the UI thread or on a background STA thread. The result goes into
 * callaza_i_dtResultSUV for the report form that opens next. The CUPO combo gains or loses options
 * 2–4 as update permission and currency flags change. Branches come from a picker form that shares
 * _htFParamsFZPOB with this one.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

using CALLAZA.Base;
using CALLAZA.Base.Data;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Base.UI;

using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
 public partial class CALLAZA_FDPROZCZ : CALLAZA_Form
 {
   public CALLAZA_FDPROZCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
    : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
  {
   callaza_i_sErrMsg = string.Empty;

   callaza_i_sTemplate = "";
   callaza_i_sDatumOd = "";
   callaza_i_sDatumDo = "";
   callaza_i_sUdajePO = "";
   callaza_i_sInputDir = "";
   callaza_i_sFile = "";
   // Company currency starts on and system currency starts off. This matches the HFM checkbox that
   // the load routine sets to "Y".
   callaza_i_bFiremnaMena = true;
   callaza_i_sPopisCUPO2 = "";
   callaza_i_sPopisCUPO3 = "";
   callaza_i_sPopisCUPO4 = "";
   callaza_i_sForm = "";
   // Stays true until CALLAZA_m_GetValues reports a failure. The foreground print path reads it to
   // decide whether to open the report form.
   callaza_i_bReturn = true;

   // _htFParamsFZPOB carries the keys DATA and SELECT to the branch picker. _htPob holds the
   // selected branch keys, which are used only as their keys.
   _htFParamsFZPOB = new Hashtable();
   _htPob = new Hashtable();

   callaza_i_sSablonaOld = "";

   callaza_i_sSelectNastavenia = "";
   callaza_i_sSelectFormular = "";
   callaza_i_sSelectNastavenia2 = "";
   callaza_i_sSelectPrednastavenia = "";
   callaza_i_sSelectOBPL = "";

   callaza_i_clsAddOn = callaza_a_clsAddOn;

   // Must run after callaza_i_clsAddOn is assigned, because CALLAZA_p_Bussiness reads that field.
   CALLAZA_m_SettingFormSelects();
  }

  /// <summary>
  /// Reads SELECT statements 0, 1, 2, 4 and 6 from the form's SQL source file. 0 feeds the form
  /// data supply, 1 finds the report form for a template, 2 gives the saved template name, 4 gives
  /// preset item values, and 6 lists branches.
  /// </summary>
  private void CALLAZA_m_SettingFormSelects()
  {
   callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0);
   callaza_i_sSelectFormular = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
   callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
   callaza_i_sSelectPrednastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
   callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
  }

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
    return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
   }
  }

  public DataTable CALLAZA_p_ResultSUV
  {
   get
   {
    return callaza_i_dtResultSUV;
   }
  }

  public string CALLAZA_p_Template
  {
   get
   {
    return callaza_i_sTemplate;
   }
  }

  public bool CALLAZA_p_Zaokruhlovanie
  {
   get
   {
    return callaza_i_bZaokruhlovanie;
   }
  }

  public string CALLAZA_p_UdajePO
  {
   get
   {
    return callaza_i_sUdajePO;
   }
  }

  public string CALLAZA_p_File
  {
   get
   {
    return callaza_i_sFile;
   }
  }

  public bool CALLAZA_p_SystemovaMena
  {
   get
   {
    return callaza_i_bSystemovaMena;
   }
  }

  public bool CALLAZA_p_FiremnaMena
  {
   get
   {
    return callaza_i_bFiremnaMena;
   }
  }

  /// <summary>
  /// The setter reruns CALLAZA_m_NastavCUPO with event "1", so changing the permission adds or
  /// removes CUPO options 2–4 at once.
  /// </summary>
  public bool CALLAZA_p_AktualizaciaPovolena
  {
   get
   {
    return callaza_i_bAktualizaciaPovolena;
   }
   set
   {
    callaza_i_bAktualizaciaPovolena = value;

    CALLAZA_m_NastavCUPO("1");
   }
  }

  /// <summary>
  /// Reads the HSUMR item directly rather than a field, so it always reflects the item's current
  /// value.
  /// </summary>
  public string CALLAZA_p_AktualizaciaSumacnyRiadkov
  {
   get
   {
    return CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value;
   }
  }

  /// <summary>
  /// Set to 1, 2 or 3 by the OUCT, ODOK and ODPH buttons. The load routine clicks OUCT. The value
  /// becomes the eighth procedure parameter for the ROZ part.
  /// </summary>
  public int CALLAZA_p_iTypOdDo
  {
   get
   {
    return callaza_i_iTypOdDo;
   }
  }

  public Hashtable CALLAZA_p_FParamsFZPOB
  {
   get
   {
    return _htFParamsFZPOB;
   }
  }

  /// <summary>
  /// Write-only. Setting it true makes the next form activation rebuild the branch display from the
  /// picker's data.
  /// </summary>
  public bool CALLAZA_p_ActiveFZPOB
  {
   set
   {
    _bActiveFZPOB = value;
   }
  }

  #region CALLAZA_m_FormLoadEvent
  protected override void CALLAZA_m_FormLoadEvent()
  {
   // The form is filled before the base load handler runs.
   CALLAZA_m_LoadForm();

   base.CALLAZA_m_FormLoadEvent();
  }
  #endregion
  #region CALLAZA_m_COMBO_SELECT_BeforeActionTRUE
  protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   if (pVal.ItemUID == "CALLAZA_CSAB")
   {
    // Keeps the template value as it was before the selection. The after-event clears it once the
    // change is handled.
    callaza_i_sSablonaOld = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
   }

   base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
  }
  #endregion
  #region CALLAZA_m_COMBO_SELECT_BeforeActionFALSE
  protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   switch (pVal.ItemUID)
   {
    // Only a real change of template reloads the template and resets CUPO to "1" through
    // CALLAZA_m_HandleCSAB.
    case "CALLAZA_CSAB":
     if (pVal.ItemChanged)
     {
      if (!CALLAZA_m_HandleCSAB())
      {
       BubbleEvent = false;
      }

      callaza_i_sSablonaOld = "";
     }
     break;
    case "CALLAZA_CUPO":
     CALLAZA_m_HandleCUPO(pVal);
     break;
    // Any month or year combo change recomputes both ends of the date range.
    case "CALLAZA_CMOO":
    case "CALLAZA_CROO":
    case "CALLAZA_CMOD":
    case "CALLAZA_CROD":
     CALLAZA_m_SetObdobie();
     break;
    default:
     break;
   }

   base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
  }
  #endregion
  #region CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
  protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   switch (pVal.ItemUID)
   {
    case "CALLAZA_BPRNT":
     CALLAZA_m_GenerujZostavu();
     break;
    case "CALLAZA_BO":
     CALLAZA_m_OpenForm();
     break;
    case "CALLAZA_HZAO":
     CALLAZA_m_HandleHZAO(pVal.ItemUID);
     break;
    case "CALLAZA_BF":
     CALLAZA_m_SetFile();
     break;
    case "CALLAZA_HSM":
     CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
     break;
    case "CALLAZA_BPASS":
     CALLAZA_m_AktivujHeslo();
     break;
    // The three date-type buttons only record a number. It is read when the procedure parameters
    // are built.
    case "CALLAZA_OUCT":
     callaza_i_iTypOdDo = 1;
     break;
    case "CALLAZA_ODOK":
     callaza_i_iTypOdDo = 2;
     break;
    case "CALLAZA_ODPH":
     callaza_i_iTypOdDo = 3;
     break;
    case "CALLAZA_BPob":
     m_GetFZPOB();
     break;
    // Checking HPob opens the branch picker. Unchecking it empties _htPob, and CALLAZA_m_GetValues
    // then passes an empty branch filter.
    case "CALLAZA_HPob":
     if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked)
     {
      m_GetFZPOB();
     }
     else
     {
      _htPob.Clear();
     }
     break;
    default:
     break;
   }

   base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
  }
  #endregion
  #region CALLAZA_m_VALIDATE_BeforeActionFALSE
  protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   if (pVal.ItemChanged)
   {
    switch (pVal.ItemUID)
    {
     // A path typed into EFPO replaces the file chosen in the dialog.
     case "CALLAZA_EFPO":
      callaza_i_sFile = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
      break;
     case "CALLAZA_EOOD":
     case "CALLAZA_EODD":
      if (pVal.ItemChanged)
      {
       // Once a date is typed by hand, the month and year combos are disabled. This stops a later
       // combo change from overwriting the typed dates through CALLAZA_m_SetObdobie.
       CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_SboItem.Enabled = false;
       CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_SboItem.Enabled = false;

       CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_SboItem.Enabled = false;
       CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_SboItem.Enabled = false;

       // Both edit fields are read again, so the stored range stays consistent even when only one
       // end was edited.
       callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted;
       callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted;
      }
      break;
    }
   }

   base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
  }
  #endregion
  #region CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
  protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   // Closing is blocked while the file-dialog thread has callaza_i_bThread set. The base close
   // handler runs only when closing is allowed.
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
    base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
   }
  }
  #endregion
  #region CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE
  protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   try
   {
    // Runs once per picker round trip, because the flag is cleared straight away. Both branch
    // items are reset before anything is rebuilt.
    if (_bActiveFZPOB)
    {
     _bActiveFZPOB = false;

     CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
     CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";

     Hashtable eTmp = (Hashtable)_htFParamsFZPOB["DATA"];

     if (eTmp.Count > 0)
     {
      string sTmp = "";

      // Keys are sorted and joined with "|". For example, keys B2 and A1 show as "A1|B2". An empty
      // selection leaves HPob "N" and EPob empty.
      ArrayList arrList = new ArrayList(eTmp.Keys);
      arrList.Sort();

      foreach (string Key in arrList)
      {
       sTmp += Key + "|";
      }

      if (sTmp != "")
      {
       sTmp = sTmp.Substring(0, sTmp.Length - 1);
      }

      CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sTmp;
      CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
     }
    }
   }
   catch
   {
   }

   base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
  }
  #endregion

  #region CALLAZA_m_LoadForm
  /// <summary>
  /// The order matters. The form data comes first, then the checkbox defaults and their flags, then
  /// the CUPO options and the saved template. That template call resets CUPO. Presets are applied
  /// after it, then the date type and branch items, and last the dates from the period combos. Any
  /// error is rethrown with the form name and method prefixed.
  /// </summary>
  private void CALLAZA_m_LoadForm()
  {
   CALLAZA_DataSupply callaza_l_DS = null;

   try
   {
    // All six toolbar icons are switched off for this form.
    CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

    base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
    base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

    callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

    // Update mode is set before items are written.
    CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

    CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
    CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
    CALLAZA_m_HandleHZAO("CALLAZA_HZAO");

    CALLAZA_m_NastavCUPO("1");

    // Sablona
    callaza_l_DS = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);

    // The saved template is applied only when exactly one settings row exists. With zero or
    // several rows the template stays empty.
    if (callaza_l_DS.CALLAZA_p_Rows.Count == 1)
    {
     string sSablona = callaza_l_DS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;

     if (sSablona != "")
     {
      try
      {
       ((SAPbouiCOM.ComboBox)CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox).Select(sSablona, BoSearchKey.psk_ByValue);

       if (!CALLAZA_m_HandleCSAB())
       {
        CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
       }
      }
      catch
      {
      }
     }
    }

    // predvolene textove polia
    callaza_l_DS = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectPrednastavenia);

    if (callaza_l_DS.CALLAZA_p_Rows.Count == 1)
    {
     // Each column name of the single preset row is used as an item UID on this form, and its
     // value is written in converted form.
     foreach (CALLAZA_Column callaza_l_Col in callaza_l_DS.CALLAZA_p_Columns)
     {
      CALLAZA_p_Items[callaza_l_Col.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_l_Col.CALLAZA_p_Value;
     }
    }

    // Simulates a press on OUCT, the button that maps to date type 1 in the pressed handler.
    CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();

    if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches())
    {
     CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
     CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
    }
    else
    {
     CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
     CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
    }

    // Fills EOOD and EODD from the period combos' loaded values.
    CALLAZA_m_SetObdobie();
   }
   catch (Exception e)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + e.Message);
   }
   finally
   {
    if (callaza_l_DS != null)
    {
     callaza_l_DS.Dispose();
    }
   }
  }
  #endregion
  #region CALLAZA_m_GetValues
  /// <summary>
  /// Builds a positional parameter list, so the order must match the procedure. Order: from-date,
  /// to-date, template, UdajePO, rounding flag, then for "ROZ" only the company and system currency
  /// flags as "1"/"0", then date type, HBPOR, HIU and the branch filter. Returns null on failure,
  /// with callaza_i_bReturn left false.
  /// </summary>
  private DataTable CALLAZA_m_GetValues(string callaza_a_sDatumOdRRRMMDD, string callaza_a_sDatumDoRRRMMDD, string callaza_a_sUdajePO,
   string callaza_a_sZaukruhleneNa, string callaza_a_sTemplate, int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok,
   string callaza_a_sIgnorovanieUprav, string callaza_a_CAST)
  {
   DataTable callaza_l_Return = null;

   // Reset on every call, so an earlier failure does not block a later successful run.
   callaza_i_bReturn = true;

   try
   {
    ArrayList arrPar = new ArrayList();

    arrPar.Add(callaza_a_sDatumOdRRRMMDD);
    arrPar.Add(callaza_a_sDatumDoRRRMMDD);
    arrPar.Add(callaza_a_sTemplate);
    arrPar.Add(callaza_a_sUdajePO);
    arrPar.Add(callaza_a_sZaukruhleneNa);

    if (callaza_a_CAST == "ROZ")
    {
     if (callaza_i_bFiremnaMena)
     {
      arrPar.Add("1");
     }
     else
     {
      arrPar.Add("0");
     }

     if (callaza_i_bSystemovaMena)
     {
      arrPar.Add("1");
     }
     else
     {
      arrPar.Add("0");
     }
    }

    arrPar.Add(callaza_a_iTypOdDo);
    arrPar.Add(callaza_a_sPredchObdobieRok);
    arrPar.Add(callaza_a_sIgnorovanieUprav);

    // The branch filter is the comma-joined _htPob keys when HPob is checked, otherwise an empty
    // string.
    if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
    {
     arrPar.Add(m_SetValueFZPOB(_htPob));
    }
    else
    {
     arrPar.Add( "" );
    }

    // The module parameter chooses between the SQL client path and the platform stored-procedure
    // runner. Each path reports errors differently, so both set callaza_i_bReturn on failure.
    callaza_i_bSQLClient = CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1" ? true : false;

    if (!callaza_i_bSQLClient)
    {
     CALLAZA_ResultSP callaza_l_ResultSP = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_"
      + callaza_a_CAST + "_CZ", arrPar, false);

     if (!callaza_l_ResultSP.CALLAZA_p_IsError)
     {
      callaza_l_Return = callaza_l_ResultSP.CALLAZA_p_ResultTable;
     }
     else
     {
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_ResultSP.CALLAZA_p_ErrorDescription, 1, "", "", "");

      callaza_i_bReturn = false;
     }
    }
    else
    {
     callaza_l_Return = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_"
      + callaza_a_CAST + "_CZ", arrPar, out callaza_i_sErrMsg, false);

     // On this path a non-empty error text, not an exception, signals failure.
     if (callaza_i_sErrMsg != "")
     {
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");

      callaza_i_bReturn = false;
     }
    }
   }
   catch (Exception e)
   {
    // Cleared before rethrowing, so any state read afterwards shows the failure.
    callaza_i_bReturn = false;

    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GetValues :: " + e.Message);
   }

   return callaza_l_Return;
  }
  #endregion

  #region CALLAZA_m_GenerujZostavu
  /// <summary>
  /// Checks the mandatory items, then finds the report form for the current template. It runs the
  /// procedure in the foreground or the background depending on HG. Each failure is shown as a
  /// message box rather than thrown.
  /// </summary>
  private void CALLAZA_m_GenerujZostavu()
  {
   string callaza_l_SQL = string.Empty;

   try
   {
    string callaza_l_sErrMsg;
    if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrMsg))
    {
     // Quotes in the template are doubled before it is put into the SQL text. A null template is
     // treated as "".
     callaza_l_SQL = callaza_i_sSelectFormular.Replace("callaza_parameter1", (callaza_i_sTemplate ?? "").Replace("'", "''"));

     CALLAZA_DataSupply callaza_l_DS = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_SQL);

     callaza_i_sForm = "";

     // Exactly one matching row is needed. Zero or several rows show the
     // CALLAZA_m_GenerujZostavu_01 message.
     if (callaza_l_DS.CALLAZA_p_Rows.Count == 1)
     {
      callaza_i_sForm = callaza_l_DS.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();

      CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);// CALLAZA_GENERUJE

      callaza_i_bGenerovatVPozadi = CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false;

      if (callaza_i_bGenerovatVPozadi)
      {
       CALLAZA_m_Generuj0();
      }
      else
      {
       // After a foreground run BO stays disabled. Only a successful background run enables it
       // again.
       CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;

       CALLAZA_m_Generuj();

       // The report form opens only when CALLAZA_m_GetValues left callaza_i_bReturn true. A failed
       // procedure has already shown its own message box.
       if (callaza_i_bReturn)
       {
        CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
       }
      }
     }
     else
     {
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1, "", "", ""); // CALLAZA_ZOSTAVA_NEML
     }
    }
    else
    {
     CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg, 1, "", "", "");
    };
   }
   catch (Exception e)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + e.Message);
   }
   finally
   {
    // Clears the status bar on every exit, including thrown errors. In background mode this can
    // happen while the worker thread is still running.
    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
   }
  }
  #endregion
  #region CALLAZA_m_OpenForm
  /// <summary>
  /// Reopens the report form stored by the last print. In the code shown, BO becomes enabled only
  /// after a successful background run.
  /// </summary>
  private void CALLAZA_m_OpenForm()
  {
   try
   {
    CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
   }
   catch (Exception e)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + e.Message);
   }
  }
  #endregion
  #region CALLAZA_m_Generuj0
  private void CALLAZA_m_Generuj0()
  {
   try
   {
    // In background mode the stored-procedure call runs on a separate STA thread so the form stays
    // usable. CALLAZA_m_Generuj then disables the print and open buttons itself, and re-enables
    // them when it ends.
    Thread callaza_l_WT = new Thread(CALLAZA_m_Generuj);
    callaza_l_WT.SetApartmentState(ApartmentState.STA);
    callaza_l_WT.Start();
   }
   catch (Exception e)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_Generuj0 :: " + e.Message);
   }
  }
  #endregion
  #region CALLAZA_m_Generuj
  /// <summary>
  /// Runs either on the UI thread or as the worker thread's entry point. It stores the procedure
  /// result in callaza_i_dtResultSUV, which the report form can read through CALLAZA_p_ResultSUV.
  /// </summary>
  private void CALLAZA_m_Generuj()
  {
   // The flag is copied first because the finally block clears callaza_i_bGenerovatVPozadi. The
   // local copy keeps deciding this run's UI handling even after the field is reset.
   bool callaza_l_Pozadie = callaza_i_bGenerovatVPozadi;

   try
   {
    if (callaza_l_Pozadie)
    {
     CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
     CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
    }

    // Passes the raw HZAO value as the rounding parameter and the converted HBPOR and HIU values.
    // The part name is fixed to "ROZ".
    callaza_i_dtResultSUV = CALLAZA_m_GetValues(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO, CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value,
	    callaza_i_sTemplate, callaza_i_iTypOdDo, CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted, "ROZ");

    // Only a successful background run enables BO and shows the completion message. The foreground
    // caller opens the form itself.
    if (callaza_l_Pozadie && callaza_i_bReturn)
    {
     CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;

     CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_Generuj_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
    }
   }
   catch (Exception e)
   {
    // In background mode an "Invalid Form" error means the form went away during the run. The form
    // reference is then released instead of a message being shown.
    if (e.Message.IndexOf("Invalid Form") >= 0 && callaza_l_Pozadie)
    {
     CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
    }
    else
    {
     CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_Generuj: " + e.Message, 1, "", "", "");
    }
   }
   finally
   {
    callaza_i_bGenerovatVPozadi = false;

    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
    // BPRNT is re-enabled in both modes, including after a failure.
    CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
   }
  }
  #endregion

  /// <summary>
  /// Stores the selected template and forces CUPO back to "1". Returns false only when an item
  /// access throws, after showing the error.
  /// </summary>
  private bool CALLAZA_m_HandleCSAB()
  {
   bool callaza_l_Return = true;

   try
   {
    callaza_i_sTemplate = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

    CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
    callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
   }
   catch (Exception e)
   {
    callaza_l_Return = false;

    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB: " + e.Message, 1, "", "", "");
   }

   return callaza_l_Return;
  }

  /// <summary>
  /// Builds yyyyMMdd strings by concatenating the combo values as they are, so months must already
  /// be two digits. The from-date always ends in "01". The to-date ends in the to-month's day
  /// count: a to-month of "04" gives 30, so the value ends in "0430". The dates are cleared first,
  /// so they stay empty if parsing fails.
  /// </summary>
  private void CALLAZA_m_SetObdobie()
  {
   callaza_i_sDatumOd = "";
   callaza_i_sDatumDo = "";

   try
   {
    int callaza_l_iDni = System.DateTime.DaysInMonth(int.Parse(CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), int.Parse(CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));

    callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + "01";
    callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + callaza_l_iDni.ToString();

    CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted = callaza_i_sDatumOd;
    CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted = callaza_i_sDatumDo;
   }
   catch (Exception e)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + e.Message);
   }
  }

  /// <summary>
  /// Any value other than "Y", including empty, turns the flag off.
  /// </summary>
  private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
  {
   if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
   {
    callaza_i_bZaokruhlovanie = true;
   }
   else
   {
    callaza_i_bZaokruhlovanie = false;
   }
  }

  /// <summary>
  /// CUPO values "3" and "4" need an input file, so they open the file dialog. Any other value
  /// clears the file path. The dialog runs asynchronously, so the path may arrive after this method
  /// returns.
  /// </summary>
  private void CALLAZA_m_HandleCUPO(ItemEvent pVal)
  {
   string callaza_l_sValue = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

   if (callaza_l_sValue == "3" || callaza_l_sValue == "4")
   {
    CALLAZA_m_SetFile();
   }
   else
   {
    callaza_i_sFile = "";
   }

   callaza_i_sUdajePO = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
  }

  private void CALLAZA_m_SetFile()
  {
   try
   {
    // The file dialog is opened from a separate STA thread, and the method returns before the user
    // picks a file. Because of this, callaza_i_sFile may still hold its old value right after the
    // call.
    Thread callaza_l_WT = new Thread(CALLAZA_m_ThreadSetFile);
    callaza_l_WT.SetApartmentState(ApartmentState.STA);
    callaza_l_WT.Start();
   }
   catch (Exception e)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + e.Message);
   }
  }
  #region CALLAZA_m_ThreadSetFile
  /// <summary>
  /// Sets callaza_i_bThread during the dialog, which blocks form closing. With no output directory
  /// configured it starts in the reports directory. An existing directory is used as is. A missing
  /// one shows a message with %par1% replaced and leaves the file unchanged. EFPO is always
  /// rewritten with callaza_i_sFile at the end.
  /// </summary>
  private void CALLAZA_m_ThreadSetFile()
  {
   string sDir = string.Empty;

   try
   {
    callaza_i_bThread = true;

    sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();

    if (sDir.Equals(string.Empty))
    {
     callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,"FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
    }
    else
    {
     if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sDir))
     {
      callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
     }
     else
     {
      callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", sDir), 1, "", "", "");
     }
    }

    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
   }
   catch (Exception e)
   {
    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + e.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
   }
   finally
   {
    callaza_i_bThread = false;
   }
  }
  #endregion

  /// <summary>
  /// HSM and HFM exclude each other. Turning system currency on turns company currency off and
  /// unchecks HFM, and the reverse also holds. CUPO options are then adjusted for the currency
  /// change.
  /// </summary>
  private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
  {
   if (callaza_a_sItemUID == "CALLAZA_HSM")
   {
    if (CALLAZA_p_Items["CALLAZA_HSM"].CALLAZA_p_Value == "Y")
    {
     callaza_i_bSystemovaMena = true;
     callaza_i_bFiremnaMena = false;

     CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "N";
    }
    else
    {
     callaza_i_bSystemovaMena = false;
     callaza_i_bFiremnaMena = true;

     CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";
    }
   }

   CALLAZA_m_NastavCUPO("2");
  }

  private void CALLAZA_m_AktivujHeslo()
  {
   // Opens CALLAZA_FPASSR with this form as its parent.
   CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
  }

  /// <summary>
  /// A non-empty stored description means that option is currently removed from the combo. Event
  /// "1" follows a permission change and event "2" a currency change. Option 2 exists only while
  /// updates are allowed. Options 3 and 4 also need company currency on and system currency off. If
  /// the current choice is about to disappear, CUPO is reset to "1" first. For example, with no
  /// permission and UdajePO "3", CUPO becomes "1", then options 2–4 are removed and their texts
  /// kept.
  /// </summary>
  private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
  {
   switch (callaza_a_sUdalost)
   {
    case "1":
     if (!callaza_i_bAktualizaciaPovolena)
     {
      if (callaza_i_sUdajePO == "2" || callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
      {
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
       callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
      }
     }

     // Options "2" to "4" are removed while updates are not allowed. Their descriptions are kept so
     // the options can be added back later. The empty-description check prevents a second Remove on
     // a value that is already gone.
     if (!callaza_i_bAktualizaciaPovolena && callaza_i_sPopisCUPO2 == "")
     {
      callaza_i_sPopisCUPO2 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
      CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2", BoSearchKey.psk_ByValue);
     }
     if (!callaza_i_bAktualizaciaPovolena)
     {
      if (callaza_i_sPopisCUPO3 == "")
      {
       callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
      }
      if (callaza_i_sPopisCUPO4 == "")
      {
       callaza_i_sPopisCUPO4 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", BoSearchKey.psk_ByValue);
      }
     }

     if (callaza_i_bAktualizaciaPovolena)
     {
      if (callaza_i_sPopisCUPO2 != "")
      {
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", callaza_i_sPopisCUPO2);
       callaza_i_sPopisCUPO2 = "";
      }

      if (callaza_i_sPopisCUPO3 != "" && callaza_i_bFiremnaMena && (!callaza_i_bSystemovaMena))
      {
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
       callaza_i_sPopisCUPO3 = "";
      }

      if (callaza_i_sPopisCUPO4 != "" && callaza_i_bFiremnaMena && (!callaza_i_bSystemovaMena))
      {
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);
       callaza_i_sPopisCUPO4 = "";
      }
     }
     break;
    case "2":
     // System currency removes options 3 and 4, because they are restored only with company
     // currency.
     if (callaza_i_bSystemovaMena)
     {
      if (callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
      {
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
       callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
      }
      if (callaza_i_sPopisCUPO3 == "")
      {
       callaza_i_sPopisCUPO3 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("3").Description;
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("3", BoSearchKey.psk_ByValue);
      }
      if (callaza_i_sPopisCUPO4 == "")
      {
       callaza_i_sPopisCUPO4 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("4").Description;
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("4", BoSearchKey.psk_ByValue);
      }
     }

     // Restores options 3 and 4 only when all three conditions hold. Option 2 is handled by event
     // "1" alone.
     if (callaza_i_bFiremnaMena && !callaza_i_bSystemovaMena && callaza_i_bAktualizaciaPovolena)
     {
      if (callaza_i_sPopisCUPO3 != "")
      {
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
       callaza_i_sPopisCUPO3 = "";
      }

      if (callaza_i_sPopisCUPO4 != "")
      {
       CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);
       callaza_i_sPopisCUPO4 = "";
      }
     }
     break;
   }
  }

  /// <summary>
  /// Creates the DATA and SELECT keys on first use. DATA receives the _htPob table itself. SELECT
  /// receives the branch query with the current user name inserted and its quotes doubled. The
  /// picker then opens with this form as caller.
  /// </summary>
  private void m_GetFZPOB()
  {
   try
   {
    if (_htFParamsFZPOB.Count == 0)
    {
     _htFParamsFZPOB.Add("DATA", "");
     _htFParamsFZPOB.Add("SELECT", "");
    }

    _htFParamsFZPOB["DATA"] = _htPob; // rucne tabulku predat
    _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));

    // This is reset before the picker opens. The picker is expected to set CALLAZA_p_ActiveFZPOB,
    // so the next activation rebuilds the branch display only after it returns.
    _bActiveFZPOB = false;

    base.CALLAZA_p_CallerForm = this;
    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
   }
   catch (Exception e)
   {
    CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
   }
  }

  /// <summary>
  /// Joins the keys with commas in Hashtable enumeration order, which is not sorted, unlike the
  /// EPob display. An empty table gives "".
  /// </summary>
  private string m_SetValueFZPOB(Hashtable a_htTmp)
  {
   string sTypePob = "";

   try
   {
    if (a_htTmp.Count > 0)
    {
     string sHodnota;

     foreach (DictionaryEntry dE in a_htTmp)
     {
      sHodnota = dE.Key.ToString();
      sHodnota += ",";
      sTypePob += sHodnota;
     }

     if (sTypePob != "")
     {
      // Drops the trailing comma. For keys A1 and B2, "A1,B2," becomes "A1,B2" or "B2,A1",
      // depending on enumeration order.
      sTypePob = sTypePob.Substring(0, sTypePob.Length - 1);
     }
    }
   }
   catch (Exception e)
   {
    CALLAZA_p_SboApplication.MessageBox(e.Message, 1, "", "", "");
   }

   return sTypePob;
  }
 }
}
