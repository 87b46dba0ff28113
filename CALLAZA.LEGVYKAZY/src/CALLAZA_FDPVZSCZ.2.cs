/*
 * Collects the parameters for the CZ profit-and-loss report on a SAP Business One form, runs a
 * stored procedure that returns the report rows, and opens the report form that shows them. The
 * constructor reads the SQL selects from the add-on's XML source, and form load fills the items,
 * presets and date range from those selects. Item event handlers then write shared fields:
 * template, period dates, company-data option, rounding, currency flags, row kind, cost centre and
 * branch codes. The print button reads those fields in CALLAZA_m_GenerujZostavu and
 * CALLAZA_m_Generuj, in the foreground or on an STA thread, and stores the result table in
 * callaza_i_dtResultVZS for the report form. Branch selection goes through a separate form that
 * shares _htFParamsFZPOB, whose "DATA" entry is _htPob and whose "SELECT" entry is the branch
 * query; when this form is activated again, the chosen codes are copied into the EPob field.
 */
using System;
using System.Collections;
using System.Data;

using CALLAZA.Base;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.StoredProcs;

using SAPbobsCOM;
using SAPbouiCOM;

//Formular s parametrami pre vykaz zisku a straty CZ
namespace CALLAZA.LEGVYKAZY
{
  public partial class CALLAZA_FDPVZSCZ : CALLAZA_Form
  {
    //Konstruktor
    public CALLAZA_FDPVZSCZ(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
    {
      // Fields start empty so that checks such as callaza_i_sPopisCUPO2 == "" in
      // CALLAZA_m_NastavCUPO can tell from the start whether a combo option has been removed.
      callaza_i_sErrMsg = string.Empty;
      callaza_i_sTemplate = "";
      callaza_i_sDatumOd = "";
      callaza_i_sDatumDo = "";
      callaza_i_sUdajePO = "";
      callaza_i_sInputDir = "";
      callaza_i_sFile = "";
      // Starts true to match the HFM check box, which CALLAZA_m_LoadForm ticks with "Y".
      callaza_i_bFiremnaMena = true;
      callaza_i_sPopisCUPO2 = "";
      callaza_i_sPopisCUPO3 = "";
      callaza_i_sPopisCUPO4 = "";
      callaza_i_sForm = "";
      // Reset to true at the start of every CALLAZA_m_GetValues call, so it always reports the
      // outcome of the latest procedure run.
      callaza_i_bReturn = true;
      callaza_i_sStredisko = "";
      // _htPob holds the selected branch codes as keys, which m_SetValueFZPOB joins with commas.
      // _htFParamsFZPOB is the parameter table handed to the branch selection form.
      _htFParamsFZPOB = new Hashtable();
      _htPob = new Hashtable();

      // callaza_i_sSablonaOld only holds a value between the before-action and after-action events
      // of the template combo.
      callaza_i_sSablonaOld = "";
      callaza_i_sSelectNastavenia = "";
      callaza_i_sSelectFormular = "";
      callaza_i_sSelectNastavenia2 = "";
      callaza_i_sSelectPrednastavenia = "";
      callaza_i_sSelectOPRC = "";
      callaza_i_sSelectOBPL = "";
      //Addon
      callaza_i_clsAddOn = callaza_a_clsAddOn;

      // Must run after callaza_i_clsAddOn is assigned, because CALLAZA_p_Bussiness reads through
      // that field.
      CALLAZA_m_SettingFormSelects();
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_SettingFormSelects
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Nastavim formulare selects</summary>
    ///</devdoc>
    private void CALLAZA_m_SettingFormSelects()
    {
      //Nastavenia
      callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 0);
      //Zoznam formularov
      callaza_i_sSelectFormular = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
      //Nastavenia 2
      callaza_i_sSelectNastavenia2 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
      //Prednastavenia formulara
      callaza_i_sSelectPrednastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
      //OPRC
      callaza_i_sSelectOPRC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
      //OBPL
      callaza_i_sSelectOBPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
    }
    //------------------------------------------------------------------------
    //Trieda CALLAZA_AddOn
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati trieda CALLAZA_AddOn</summary>
    ///</devdoc>
    public CALLAZA_AddOn CALLAZA_p_AddOn
    {
      get { return callaza_i_clsAddOn; }
    }
    //------------------------------------------------------------------------
    //Trieda CALLAZA_Bussiness
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati trieda CALLAZA_Bussiness</summary>
    ///</devdoc>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness
    {
      // Delegates to the add-on object, so it only works once the constructor has stored
      // callaza_i_clsAddOn.
      get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_ResultVZS
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati DataTable s nastavenimi VZS</summary>
    ///</devdoc>
    public DataTable CALLAZA_p_ResultVZS
    {
      // Replaced by each CALLAZA_m_Generuj run that returns normally. It is null before the first
      // run and after a stored-procedure run through DI that reported an error.
      get { return callaza_i_dtResultVZS; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_Template
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati CALLAZA_p_Template string</summary>
    ///</devdoc>
    public string CALLAZA_p_Template
    {
      // Written by CALLAZA_m_HandleCSAB from the CSAB combo and passed as the third procedure
      // parameter.
      get { return callaza_i_sTemplate; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_Zaokruhlovanie
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati  callaza_i_bZaokruhlovanie bool</summary>
    ///</devdoc>
    public bool CALLAZA_p_Zaokruhlovanie
    {
      // Mirrors the HZAO check box through CALLAZA_m_HandleHZAO; CALLAZA_m_LoadForm ticks HZAO and
      // syncs this value.
      get { return callaza_i_bZaokruhlovanie; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_UdajePO
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati  callaza_i_sUdajePO string</summary>
    ///</devdoc>
    public string CALLAZA_p_UdajePO
    {
      // Holds the CUPO combo value; CALLAZA_m_NastavCUPO falls back to "1" whenever options 2, 3
      // or 4 are withdrawn.
      get { return callaza_i_sUdajePO; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_File
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati callaza_i_sFile string</summary>
    ///</devdoc>
    public string CALLAZA_p_File
    {
      // Filled either by the file dialog thread or by typing into EFPO, and cleared when CUPO is
      // set to anything other than "3" or "4".
      get { return callaza_i_sFile; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_SystemovaMena
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati CALLAZA_p_SystemovaMena bool</summary>
    ///</devdoc>
    public bool CALLAZA_p_SystemovaMena
    {
      // Changed only by CALLAZA_m_HandleHSMaHSFM; until then it keeps the default value false.
      get { return callaza_i_bSystemovaMena; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_FiremnaMena
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati CALLAZA_p_FiremnaMena bool</summary>
    ///</devdoc>
    public bool CALLAZA_p_FiremnaMena
    {
      get { return callaza_i_bFiremnaMena; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_AktualizaciaPovolena
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati CALLAZA_p_AktualizaciaPovolena bool</summary>
    ///</devdoc>
    public bool CALLAZA_p_AktualizaciaPovolena
    {
      // The setter re-applies CUPO rule "1", so the combo options 2 to 4 are removed or restored
      // as soon as the flag changes.
      get { return callaza_i_bAktualizaciaPovolena; }
      set
      {
        callaza_i_bAktualizaciaPovolena = value;
        CALLAZA_m_NastavCUPO("1");
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_p_AktualizaciaSumacnyRiadkov
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati hodnotu CALLAZA_HSUMR</summary>
    ///</devdoc>
    public string CALLAZA_p_AktualizaciaSumacnyRiadkov
    {
      // Reads the HSUMR item directly, so the value reflects the form as it is at the time of
      // reading.
      get { return CALLAZA_p_Items["CALLAZA_HSUMR"].CALLAZA_p_Value; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_iTypOdDo
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati CALLAZA_p_iTypOdDo Integer</summary>
    ///</devdoc>
    public int CALLAZA_p_iTypOdDo
    {
      // Set to 1, 2 or 3 by the OUCT, ODOK and ODPH option buttons, and passed to the procedure as
      // the row kind.
      get { return callaza_i_iTypOdDo; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_Stredisko
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati CALLAZA_p_Stredisko string</summary>
    ///</devdoc>
    public string CALLAZA_p_Stredisko
    {
      // Copied from the CSTR combo at the start of each CALLAZA_m_Generuj run.
      get { return callaza_i_sStredisko; }
    }

    //--------------------------------------------------------------
    //CALLAZA_p_StrediskoPopis
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati kod strediska a popis string</summary>
    ///</devdoc>
    public string CALLAZA_p_StrediskoPopis
    {
      // Joins the stored code with the description of the entry currently selected in CSTR; for
      // example, code "100" with description "Sales" gives "100 Sales".
      get { return callaza_i_sStredisko + " " + CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.Selected.Description; }
    }
    /// <summary>
    /// Read by the branch selection form: "DATA" refers to _htPob and "SELECT" holds the branch
    /// query that m_GetFZPOB prepares.
    /// </summary>
    public Hashtable CALLAZA_p_FParamsFZPOB
    {
      get { return _htFParamsFZPOB; }
    }
    /// <summary>
    /// Write-only flag. When it is true, the next FORM_ACTIVATE event rebuilds the branch fields
    /// from the "DATA" table and then clears the flag.
    /// </summary>
    public bool CALLAZA_p_ActiveFZPOB
    {
      set { _bActiveFZPOB = value; }
    }
    //------------------------------------------------------------------------
    // CALLAZA_m_FormLoadEvent
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Starty po loade formulara</summary>
    ///</devdoc>
    protected override void CALLAZA_m_FormLoadEvent()
    {
      //Loadujem obsah do formulara 
      CALLAZA_m_LoadForm();
      // The form content is loaded before the base load handler runs.
      base.CALLAZA_m_FormLoadEvent();
    }
    //------------------------------------------------------------------------
    // CALLAZA_m_COMBO_SELECT_BeforeActionTRUE
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Po vybere combo boxu</summary>
    ///</devdoc>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Stores the template value from before the change while the combo selection is still
      // pending.
      if (pVal.ItemUID == "CALLAZA_CSAB")
      {
        callaza_i_sSablonaOld = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
      }

      base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }
    //------------------------------------------------------------------------
    // CALLAZA_m_COMBO_SELECT_BeforeActionFALSE
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Po vybere combo boxu</summary>
    ///</devdoc>
    protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      switch (pVal.ItemUID)
      {
        //Sablona *******************************************************
        case "CALLAZA_CSAB":
          // Re-selecting the same template skips the handler, so CUPO is reset only by a real
          // change.
          if (pVal.ItemChanged == true)
          {
            // CALLAZA_m_HandleCSAB returns false only when it caught an exception and has already
            // shown a message.
            if (CALLAZA_m_HandleCSAB() == false)
            {
              BubbleEvent = false;
            }

            // Cleared once the change has been handled, so the old template value is never carried
            // into the next selection.
            callaza_i_sSablonaOld = "";
          }
          break;

        //Udaje o podnikoch *******************************************************
        case "CALLAZA_CUPO":
          // CUPO is handled even when ItemChanged is false, so picking the same entry can reopen
          // the file dialog for options 3 and 4.
          CALLAZA_m_HandleCUPO(pVal);
          break;

        //Obdobie *******************************************************
        case "CALLAZA_CMOO":
        case "CALLAZA_CROO":
        case "CALLAZA_CMOD":
        case "CALLAZA_CROD":
          // A change to any of the four month or year combos recomputes both the from date and the
          // to date.
          CALLAZA_m_SetObdobie();
          break;
      }

      base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    //------------------------------------------------------------------------
    // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Po kliknuti na item</summary>
    ///</devdoc>
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      switch (pVal.ItemUID)
      {
        //Button vytlacenia
        case "CALLAZA_BPRNT":
          CALLAZA_m_GenerujZostavu();
          break;
        // Otvorenie formulara
        case "CALLAZA_BO":
          // Opens the report form named by the last CALLAZA_m_GenerujZostavu call; callaza_i_sForm
          // is empty until that method has found a form name.
          CALLAZA_m_OpenForm();
          break;

        //Zaokruhlovanie *******************************************************
        case "CALLAZA_HZAO":
          // Reads the check box state as it is after the click.
          CALLAZA_m_HandleHZAO(pVal.ItemUID);
          break;

        //Subor pre podniky
        case "CALLAZA_BF":
          CALLAZA_m_SetFile();
          break;

        //Pri vypocte suvosiacich prepoctov pouzit ako zaklad SUMU *******************************************************
        case "CALLAZA_HSM":
          // Keeps the system-currency and company-currency check boxes mutually exclusive and then
          // re-applies the CUPO rules.
          CALLAZA_m_HandleHSMaHSFM(pVal.ItemUID);
          break;

        //Heslo *******************************************************
        case "CALLAZA_BPASS":
          // Opens the CALLAZA_FPASSR form with this form as its parent.
          CALLAZA_m_AktivujHeslo();
          break;

        case "CALLAZA_OUCT":
          // The option buttons only store the row kind; CALLAZA_m_Generuj later passes it to
          // CALLAZA_m_GetValues.
          callaza_i_iTypOdDo = 1;
          break;

        case "CALLAZA_ODOK":
          callaza_i_iTypOdDo = 2;
          break;

        case "CALLAZA_ODPH":
          callaza_i_iTypOdDo = 3;
          break;
        case "CALLAZA_BPob":
          // The button reopens the branch selection with the current contents of _htPob.
          m_GetFZPOB();
          break;
        case "CALLAZA_HPob":
          // Ticking HPob opens the branch selection, and unticking it discards the chosen codes.
          // CALLAZA_m_GetValues sends an empty branch list whenever HPob is not "Y".
          if (CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboCheckBox.Checked == true)
          {
            m_GetFZPOB();
          }
          else
          {
            _htPob.Clear();
          }
          break;
      }

      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    //------------------------------------------------------------------------
    // CALLAZA_m_VALIDATE_BeforeActionFALSE
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>spusti pri validate udalosť</summary>
    ///</devdoc>
    protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      //Ak bol Item zmeneny tak 
      if (pVal.ItemChanged == true)
      {
        // Only edits that actually changed an item value are handled.
        switch (pVal.ItemUID)
        {
          //Vyber suboru
          case "CALLAZA_EFPO":
            // A typed path replaces whatever the file dialog stored earlier.
            callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFPO"].CALLAZA_p_Value;
            break;

          //Kopcia od dat
          case "CALLAZA_EOOD":
          case "CALLAZA_EODD":
            // Typing a date disables all four month and year combos, so CALLAZA_m_SetObdobie can
            // no longer overwrite the typed dates from combo events. Nothing in this class enables
            // them again.
            CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_SboItem.Enabled = false;
            CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_SboItem.Enabled = false;
            CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_SboItem.Enabled = false;
            CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_SboItem.Enabled = false;

            // Reads the dates through ValueConverted, the same accessor that CALLAZA_m_SetObdobie
            // uses to write them.
            callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted;
            callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted;
            break;
        }
      }

      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Closovanie formulara FormClose event</summary>
    ///</devdoc>
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // Closing is allowed unless a file dialog thread is running.
      BubbleEvent = true;

      //-----------------------------------------------------
      // Ak je spusteny thread percka, nezatvaram okno
      //-----------------------------------------------------
      try
      {
        // CALLAZA_m_ThreadSetFile writes EFPO after its dialog closes, so closing the form is
        // refused while it runs. The background report thread does not set this flag; it handles a
        // closed form in its own catch block.
        if (callaza_i_bThread == true)
        {
          BubbleEvent = false;
        }
      }
      catch { }

      // zatvara formular
      if (BubbleEvent == true)
      {
        // The base close handler is called only when closing is allowed; otherwise BubbleEvent
        // stays false and the close is cancelled.
        base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_CLICK_BeforeActionTRUE
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Po kliku</summary>
    ///</devdoc>
    protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      // CALLAZA_m_LoadingEnd in the finally block runs on every click, including clicks that never
      // started loading.
      try
      {
        //Loadujem zoznam stredisk
        if (pVal.ItemUID == "CALLAZA_CSTR" && callaza_i_bCSTRLoad == false)
        {
          callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_CLICK_BeforeActionTRUE_01");
          base.CALLAZA_m_LoadingBegin(callaza_i_sErrMsg);

          // Fills the CSTR combo from the OPRC select read in the constructor.
          base.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOPRC, false);
          callaza_i_bCSTRLoad = true;
        }
      }
      catch (Exception E)
      {
        // Rethrows the exception; the finally block still ends the loading indicator first.
        throw (E);
      }
      finally
      {
        //Loading END
        base.CALLAZA_m_LoadingEnd();
      }

      base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>formular je aktivovany</summary>
    ///</devdoc>
    protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
    {
      try
      {
        // Runs only once after the branch form has set the flag, because the flag is cleared
        // immediately.
        if (_bActiveFZPOB == true)
        {
          _bActiveFZPOB = false;

          // Both fields are reset first, so an empty selection leaves HPob as "N" and EPob blank.
          CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "N";
          CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = "";

          // If m_GetFZPOB has never filled "DATA", this lookup fails and the empty catch leaves
          // both fields in their reset state.
          Hashtable htTmp = (Hashtable)_htFParamsFZPOB["DATA"];
          if (htTmp.Count > 0)
          {
            // Keys are sorted as strings before display. For example, keys "2", "10" and "1" are
            // shown as "1|10|2".
            ArrayList arr = new ArrayList(htTmp.Keys);
            arr.Sort();

            int iRow = 0;
            string sTemp = "";
            foreach (string sItemKey in arr)
            {
              iRow++;
              sTemp += sItemKey + "|";
            }
            if (sTemp != "")
            {
              // Removes the trailing separator, so "1|10|2|" becomes "1|10|2".
              sTemp = sTemp.Substring(0, (sTemp.Length - 1));
            }

            CALLAZA_p_Items["CALLAZA_EPob"].CALLAZA_p_ValueConverted = sTemp;
            // Setting HPob to "Y" makes CALLAZA_m_GetValues send the codes held in _htPob, which
            // is the same table as "DATA" as long as that entry still refers to it.
            CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted = "Y";
          }
        }
      }
      catch { }

      base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
    }
    //------------------------------------------------------------------------
    // CALLAZA_m_LoadForm
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Loadujem obsah do formulara </summary>
    ///</devdoc>
    private void CALLAZA_m_LoadForm()
    {
      // Declared outside the try block so that the finally block can dispose the last data supply
      // assigned.
      CALLAZA_DataSupply callaza_l_dsSupply = null;

      try
      {
        //Nastavujem Toolbar
        base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

        //4.Naplnim zoznam podla sql selectu
        base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);
        // Copies row 0 of the settings select into the form items.
        base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

        //Cesta pre vystupne subory
        callaza_i_sInputDir = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;

        //Prepnem do update mode
        base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_UPDATE_MODE;

        //HFM Firemna mena zaskrtnuta
        CALLAZA_p_Items["CALLAZA_HFM"].CALLAZA_p_Value = "Y";

        // Zaokruhlovat  HZAO
        CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value = "Y";
        // Syncs callaza_i_bZaokruhlovanie with the "Y" just set, because setting the value in code
        // does not go through the ITEM_PRESSED handler.
        CALLAZA_m_HandleHZAO("CALLAZA_HZAO");

        //Podniky 1
        CALLAZA_m_NastavCUPO("1");

        //4.1.Autonastavenie sablony
        callaza_l_dsSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia2);

        // A template is picked automatically only when the settings select returns exactly one
        // row; zero rows or several rows leave CSAB untouched.
        if (callaza_l_dsSupply.CALLAZA_p_Rows.Count == 1)
        {
          string callaza_l_sAkt = callaza_l_dsSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns["NazovSablony"].CALLAZA_p_Value;

          if (callaza_l_sAkt != "")
          {
            // If Select fails, for example because the stored name is not in the combo list, the
            // empty catch leaves the template unset.
            try
            {
              ((ComboBox)CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox).Select(callaza_l_sAkt, BoSearchKey.psk_ByValue);

              //Handlujem combo box Sablona
              if (CALLAZA_m_HandleCSAB() == false)
              {
                // Clears the combo when handling the template threw an exception inside
                // CALLAZA_m_HandleCSAB.
                CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";

              }
            }
            catch { }
          }
        }


        //4.2.Prednastavenie udajov
        callaza_l_dsSupply = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectPrednastavenia);
        // Presets apply only when exactly one row is returned. Each column name is used as an item
        // UID, so a column named CALLAZA_HG with "Y" would tick that box.
        if (callaza_l_dsSupply.CALLAZA_p_Rows.Count == 1)
        {
          foreach (CALLAZA_Column callaza_l_clColumn in callaza_l_dsSupply.CALLAZA_p_Columns)
          {
            CALLAZA_p_Items[callaza_l_clColumn.CALLAZA_p_Name].CALLAZA_p_ValueConverted = callaza_l_clColumn.CALLAZA_p_Value;
          }
        }
        //Nastavim datumove rozmedzie
        CALLAZA_p_Items["CALLAZA_OUCT"].CALLAZA_m_Click();

        // Adds an empty entry to CSTR so that no cost centre can be chosen; this happens before
        // the lazy OPRC load on the first click.
        CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_SboComboBox.ValidValues.Add("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "ComboBox", "ValidValues_01"));
        //Zobrazenie pobociek
        if (CALLAZA_p_Bussiness.CALLAZA_m_EnableBranches() == true)
        {
          CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = true;
          CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = true;
        }
        else
        {
          CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_SboItem.Visible = false;
          CALLAZA_p_Items["CALLAZA_BPob"].CALLAZA_p_SboItem.Visible = false;
        }
        // Runs last so that EOOD and EODD reflect the month and year values left by the presets.
        CALLAZA_m_SetObdobie();
      }
      catch (Exception E)
      {
        // Replaces the exception with one whose message is prefixed with the form and method name.
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + E.Message);
      }
      finally
      {
        if (callaza_l_dsSupply != null)
        {
          callaza_l_dsSupply.Dispose();
        }
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_GetValues
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Spustenim ulozenej procedury ziskam rady vykazu</summary>
    ///<param name="callaza_a_sDatumOdRRRMMDD">Monitorovacie obdobie od datumu.</param>
    ///<param name="callaza_a_sDatumDoRRRMMDD">Monitorovacie obdobie do datumu.</param>
    ///<param name="callaza_a_sUdajePO">Udaje o podnikoch.</param>
    ///<param name="callaza_a_sZaukruhleneNa">Zaokruhlit na tisicky Y/N.</param>
    ///<param name="callaza_a_sTemplate">Sablona.</param>
    ///<param name="callaza_a_iTypOdDo">Todp Rady.</param>
    ///<param name="callaza_a_sPredchObdobieRok">Predchadzajuce obdobie Y/N</param>
    ///<param name="callaza_a_sIgnorovanieUprav">Y/N.</param>
    ///<param name="callaza_a_CAST">Cast nazvu procedury</param>
    //------------------------------------------------------------------------
    private DataTable CALLAZA_m_GetValues(string callaza_a_sDatumOdRRRMMDD, string callaza_a_sDatumDoRRRMMDD, string callaza_a_sUdajePO, string callaza_a_sZaukruhleneNa, string callaza_a_sTemplate, int callaza_a_iTypOdDo, string callaza_a_sPredchObdobieRok, string callaza_a_sIgnorovanieUprav, string callaza_a_CAST)
    {
      // Stays null when the procedure run through DI reports an error.
      DataTable callaza_l_dtResult = null;

      callaza_i_bReturn = true;

      try
      {
        // The procedure parameters are positional: from date, to date, template, CUPO value,
        // rounding, row kind, previous period, ignore adjustments, then cost centre for part "VZS"
        // only, then branches. Template comes before the CUPO value, unlike the order of the
        // method arguments.
        ArrayList callaza_l_AParams = new ArrayList();
        callaza_l_AParams.Add(callaza_a_sDatumOdRRRMMDD);
        callaza_l_AParams.Add(callaza_a_sDatumDoRRRMMDD);
        callaza_l_AParams.Add(callaza_a_sTemplate);
        callaza_l_AParams.Add(callaza_a_sUdajePO);
        callaza_l_AParams.Add(callaza_a_sZaukruhleneNa);
        callaza_l_AParams.Add(callaza_a_iTypOdDo);
        callaza_l_AParams.Add(callaza_a_sPredchObdobieRok);
        callaza_l_AParams.Add(callaza_a_sIgnorovanieUprav);

        // Only part "VZS" receives the cost centre, so any other part would get one parameter
        // fewer.
        if (callaza_a_CAST == "VZS")
        {
          callaza_l_AParams.Add(callaza_i_sStredisko);
        }
        // Branch codes are sent as a comma-separated list, or as an empty string when HPob is not
        // "Y".
        if (CALLAZA_p_Items["CALLAZA_HPob"].CALLAZA_p_ValueConverted == "Y")
        {
          callaza_l_AParams.Add(m_SetValueFZPOB(_htPob));
        }
        else
        {
          callaza_l_AParams.Add("");
        }
        // Read on every call, so a change to the SQLClient module parameter takes effect on the
        // next run; "1" selects the SQL client path.
        callaza_i_bSQLClient = ((CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient", "Active") == "1") ? true : false);

        if (callaza_i_bSQLClient == false)
        {
          // Procedure name is "sp_" + namespace prefix + add-on code + "_" + part + "_CZ"; with
          // callaza_a_CAST "VZS" the part becomes VZS.
          CALLAZA_ResultSP callaza_l_rsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_CAST + "_CZ", callaza_l_AParams, false);

          // On a DI error the message is shown in a box, callaza_i_bReturn becomes false and null
          // is returned.
          if (callaza_l_rsResult.CALLAZA_p_IsError == false)
          {
            callaza_l_dtResult = callaza_l_rsResult.CALLAZA_p_ResultTable;
          }
          else
          {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
            callaza_i_bReturn = false;
          }
        }
        else
        {
          // This branch calls the same procedure as the DI branch (…_VZS_CZ).
          callaza_l_dtResult = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "_" + callaza_a_CAST + "_CZ", callaza_l_AParams, out callaza_i_sErrMsg, false);
          // On the SQL client path a failure shows up only as a non-empty message; the table
          // returned by CALLAZA_m_SQL_RunSP is passed back unchanged.
          if (callaza_i_sErrMsg != "")
          {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            callaza_i_bReturn = false;
          }
        }
      }
      catch (Exception E)
      {
        // Marks the run as failed before rethrowing, so callers that catch the exception still see
        // false.
        callaza_i_bReturn = false;
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GetValues :: " + E.Message);
      }

      return callaza_l_dtResult;
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_GenerujZostavu
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vytvorenie zostavy</summary>
    ///</devdoc>
    private void CALLAZA_m_GenerujZostavu()
    {
      string callaza_l_sSelect = string.Empty;

      try
      {
        //Naplnim selecty na zaklade podmienok
        string callaza_l_sTestMenda = "";

        // When mandatory items are missing, the out text is shown in a message box and nothing
        // runs.
        if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sTestMenda) )
        {
          // Puts the template into the placeholder as an SQL literal, doubling single quotes:
          // O'Brien becomes O''Brien, and a null template becomes an empty string.
          callaza_l_sSelect = callaza_i_sSelectFormular.Replace("callaza_parameter1", (callaza_i_sTemplate ?? "").Replace("'", "''"));
          CALLAZA_DataSupply callaza_l_dsResult = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelect);

          callaza_i_sForm = "";
          // Exactly one row is needed to name the report form in U_CALLAZA_FORM; otherwise message
          // _01 is shown.
          if (callaza_l_dsResult.CALLAZA_p_Rows.Count == 1)
          {
            callaza_i_sForm = callaza_l_dsResult.CALLAZA_p_Rows[0].CALLAZA_p_Columns["U_CALLAZA_FORM"].CALLAZA_p_Value.ToString();
            //Oznamenie na stupe o prebiehaneji akcii
            base.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
            //Povolene vypocty v pozadi
            callaza_i_bGenerovatVPozadi = (CALLAZA_p_Items["CALLAZA_HG"].CALLAZA_p_Value == "Y" ? true : false);
            // The background run starts a thread and returns at once, so this method's finally
            // block clears the status bar while the thread may still be working.
            if (callaza_i_bGenerovatVPozadi == true)
            {
              // Background run: the report form is not opened here; the user opens it with
              // CALLAZA_BO once the thread reports success.
              CALLAZA_m_Generuj0();
            }
            else
            {
              // In the foreground, BO stays disabled because the report form is opened directly
              // after a successful run.
              CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
              CALLAZA_m_Generuj();

              // callaza_i_bReturn comes from CALLAZA_m_GetValues and is also false when that
              // method threw.
              if (callaza_i_bReturn == true)
              {
                CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
              }
            }
          }
          else
          {
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_GenerujZostavu_01"), 1, "", "", "");
          }
        }
        else
        {
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sTestMenda, 1, "", "", "");
        }


      }
      catch (Exception E)
      {
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_GenerujZostavu :: " + E.Message);
      }
      finally
      {
        //Oprava status baru
        ((SAPbouiCOM.Application)base.CALLAZA_p_SboApplication).StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_OpenForm
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>otvorenie nab.formu</summary>
    ///</devdoc>
    private void CALLAZA_m_OpenForm()
    {
      // Before any report run, callaza_i_sForm is still the empty string from the constructor.
      try
      {
        CALLAZA_p_AddOn.CALLAZA_m_CreateForm(callaza_i_sForm, this);
      }
      catch (Exception callaza_f_err)
      {
        throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_OpenForm :: " + callaza_f_err.Message);
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_Generuj0
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vytvorenie zostavy nasledne spustenie thread</summary>
    ///</devdoc>
    private void CALLAZA_m_Generuj0()
    {
      // The thread is a foreground thread by default, so the process waits for it to finish.
      try
      {
        //Vytvorenie threadu
        System.Threading.Thread callaza_l_Thread = new System.Threading.Thread(CALLAZA_m_Generuj);
        //Nastavenie ApartmentState pre Thread musi byt STA - single threaded apartment
        callaza_l_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
        callaza_l_Thread.Start();
      }
      catch (Exception E)
      {
        throw new System.Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_Generuj0 :: " + E.Message);
      }
    }


    //------------------------------------------------------------------------
    // CALLAZA_m_Generuj
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vytvorenie zostavy</summary>
    ///</devdoc>
    private void CALLAZA_m_Generuj()
    {
      // The flag is captured first because the finally block resets the field, and the run must
      // keep one mode from start to end.
      bool callaza_l_bGenerate = callaza_i_bGenerovatVPozadi;
      try
      {
        // In a background run both buttons are disabled while the procedure runs; the foreground
        // path disabled BO before calling this method.
        if (callaza_l_bGenerate)
        {
          CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = false;
          CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = false;
        }
        // The cost centre is read here, at run time, so the latest combo selection is used and
        // CALLAZA_p_StrediskoPopis matches the run.
        callaza_i_sStredisko = CALLAZA_p_Items["CALLAZA_CSTR"].CALLAZA_p_Value;
        // Passes HZAO as its raw value but HBPOR and HIU through ValueConverted. Part "VZS"
        // selects the procedure and adds the cost centre.
        callaza_i_dtResultVZS = CALLAZA_m_GetValues(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sUdajePO, CALLAZA_p_Items["CALLAZA_HZAO"].CALLAZA_p_Value, callaza_i_sTemplate, callaza_i_iTypOdDo, CALLAZA_p_Items["CALLAZA_HBPOR"].CALLAZA_p_ValueConverted, CALLAZA_p_Items["CALLAZA_HIU"].CALLAZA_p_ValueConverted,"VZS");

        // Only background runs enable BO and show the finished message; foreground runs leave
        // opening the form to CALLAZA_m_GenerujZostavu.
        if (callaza_l_bGenerate)
        {
          if (callaza_i_bReturn == true)
          {
            CALLAZA_p_Items["CALLAZA_BO"].CALLAZA_p_SboItem.Enabled = true;
            CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, base.CALLAZA_p_FormName, "CALLAZA_m_Generuj_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
          }
        }
      }
      catch (Exception E)
      {
        // In a background run, an "Invalid Form" error means the form is gone, so it is released
        // instead of being reported.
        if (E.Message.IndexOf("Invalid Form") >= 0 && callaza_l_bGenerate == true)
        {
          //Uvolnenie formulara z pamati pokial nastala chyba
          CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
        }
        else
        {
          CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_Generuj: " + E.Message, 1, "", "", "");
        }
      }
      finally
      {
        //Vypnem generovany v pozadi
        callaza_i_bGenerovatVPozadi = false;

        //Oprava status baru
        ((SAPbouiCOM.Application)base.CALLAZA_p_SboApplication).StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);

        // The print button is enabled again in every case, while BO stays disabled after a failed
        // background run.
        CALLAZA_p_Items["CALLAZA_BPRNT"].CALLAZA_p_SboItem.Enabled = true;
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_HandleCSAB
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Udalost handle callaza_i_sTemplate</summary>
    ///</devdoc>
    private bool CALLAZA_m_HandleCSAB()
    {
      bool callaza_l_sReturn = true;
      try
      {
        // The template is stored, and CUPO is forced back to "1" on every template change, with
        // the field updated to match.
        callaza_i_sTemplate = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

        CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_ValueConverted = "1";
        callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
      }
      catch (Exception E)
      {
        callaza_l_sReturn = false;
        CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_HandleCSAB: " + E.Message, 1, "", "", "");
      }
      return callaza_l_sReturn;
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_SetObdobie
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>udalost nastavenia  callaza_i_sDatumOd a callaza_i_sDatumDo</summary>
    ///</devdoc>
    private void CALLAZA_m_SetObdobie()
    {
      // Both dates are cleared first, so a parse failure leaves them empty before the wrapped
      // exception is thrown.
      callaza_i_sDatumOd = "";
      callaza_i_sDatumDo = "";
      try
      {
        // Finds the last day of the "to" month; for month 2 this is 29 in a leap year and 28
        // otherwise. Both combos must hold numeric text, or Int32.Parse throws.
        int callaza_l_iPocetDniVMesiaci = DateTime.DaysInMonth(Int32.Parse(CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value), Int32.Parse(CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value));
        // Combo values are concatenated as they are, so an eight-digit year-month-day string needs
        // month values that already carry a leading zero; the from day is always 01.
        callaza_i_sDatumOd = CALLAZA_p_Items["CALLAZA_CROO"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOO"].CALLAZA_p_Value + @"01";
        callaza_i_sDatumDo = CALLAZA_p_Items["CALLAZA_CROD"].CALLAZA_p_Value + CALLAZA_p_Items["CALLAZA_CMOD"].CALLAZA_p_Value + callaza_l_iPocetDniVMesiaci;
        // The computed dates are written back into the date edit fields.
        CALLAZA_p_Items["CALLAZA_EOOD"].CALLAZA_p_ValueConverted = callaza_i_sDatumOd;
        CALLAZA_p_Items["CALLAZA_EODD"].CALLAZA_p_ValueConverted = callaza_i_sDatumDo;
      }
      catch (Exception E)
      {
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetObdobie :: " + E.Message);
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_HandleHZAO
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>udalost nastavenia zaokruhlenia na Jednotky / tisice</summary>
    ///</devdoc>
    private void CALLAZA_m_HandleHZAO(string callaza_a_sItemUID)
    {
      // Any value other than "Y", including an empty one, turns rounding off.
      if (CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
      {
        callaza_i_bZaokruhlovanie = true;
      }
      else
      {
        callaza_i_bZaokruhlovanie = false;
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_HandleCUPO
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>udalost nastavenia combo buxu CUPO</summary>
    ///</devdoc>
    private void CALLAZA_m_HandleCUPO(ItemEvent pVal)
    {
      string callaza_l_sLocalValue = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;

      //Vyber suboru pre podniky *******************************************************
      if (callaza_l_sLocalValue == "3" || callaza_l_sLocalValue == "4")
      {
        CALLAZA_m_SetFile();
      }
      else
      {
        callaza_i_sFile = "";
      }
      //Udaje o podnikoch v rade 4 ***********************************************
      callaza_i_sUdajePO = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_SetFile
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Nastavenie suboru pre podniky</summary>
    ///</devdoc>
    private void CALLAZA_m_SetFile()
    {
      try
      {
        //Vytvorenie threadu
        System.Threading.Thread callaza_l_Thread = new System.Threading.Thread(CALLAZA_m_ThreadSetFile);
        //Nastavenie ApartmentState pre Thread musi byt STA - single threaded apartment
        callaza_l_Thread.SetApartmentState(System.Threading.ApartmentState.STA);
        // The dialog runs on its own STA thread, so this method returns before a file is chosen,
        // and EFPO is filled later by that thread.
        callaza_l_Thread.Start();
      }
      catch (Exception E)
      {
        throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetFile :: " + E.Message);
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_ThreadSetFile
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Nastavenie suboru pre podniky</summary>
    ///</devdoc>
    private void CALLAZA_m_ThreadSetFile()
    {
      string callaza_l_sOutputDir = string.Empty;
      try
      {
        //Nastavim premennu, ktora urcuje, ze sa ma dany thread odignorovat pri uzatvarani formulara zo strany uzivatela
        callaza_i_bThread = true;

        // An empty result falls back to the add-on reports directory as the dialog's starting
        // folder.
        callaza_l_sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
        // nastavenie defaultnej cesty - data-folder
        if (callaza_l_sOutputDir.Equals(string.Empty))
        {
          callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + @".xml", "xml");
        }
        else
        {
          // nastavenie cesty podla adresy zo systemoveho nastavenia
          if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_l_sOutputDir))
          {
            callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_l_sOutputDir, CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + @".xml", "xml");
          }
          else
          {
            // A configured but missing directory opens no dialog; the message replaces %par1% with
            // the path and the file field is then set to whatever callaza_i_sFile already held.
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_l_sOutputDir), 1, "", "", "");
          }
        }

        // Writes EFPO with whatever callaza_i_sFile holds after the dialog, or with the earlier
        // value if no dialog was opened.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EFPO", callaza_i_sFile);
      }
      catch (Exception E)
      {
        // Errors on this thread are shown in a message box and not rethrown.
        CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFile :: " + E.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
      }
      finally
      {
        // Cleared in finally, so the form can be closed again even after an error.
        callaza_i_bThread = false;
      }
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_HandleHSMaHSFM
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Udalost Pri vypocte suvosiacich prepoctov pouzit ako zaklad SUMU/FCURRENCY</summary>
    ///</devdoc>
    private void CALLAZA_m_HandleHSMaHSFM(string callaza_a_sItemUID)
    {
      // Only the HSM item changes the currency flags: HSM "Y" sets HFM to "N", and any other HSM
      // value sets HFM to "Y".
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
      // CUPO rule "2" is applied on every call, whatever the item UID.
      CALLAZA_m_NastavCUPO("2");
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_AktivujHeslo
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Aktivacia hesla</summary>
    ///</devdoc>
    private void CALLAZA_m_AktivujHeslo()
    {
      CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASSR", this);
    }

    //------------------------------------------------------------------------
    // CALLAZA_m_NastavCUPO
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Nastavenia combo boxu Udaje o podnikoch</summary>
    ///</devdoc>
    private void CALLAZA_m_NastavCUPO(string callaza_a_sUdalost)
    {
      // Rule "1" reacts to the update permission flag, and rule "2" reacts to the currency flags;
      // both add or remove CUPO options 2 to 4.
      switch (callaza_a_sUdalost)
      {
        case "1":

          // Without permission, a current value of 2, 3 or 4 falls back to "1" before those
          // options are removed.
          if (callaza_i_bAktualizaciaPovolena == false)
          {
            if (callaza_i_sUdajePO == "2" || callaza_i_sUdajePO == "3" || callaza_i_sUdajePO == "4")
            {
              CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value = "1";
              callaza_i_sUdajePO = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_Value;
            }
          }

          if (callaza_i_bAktualizaciaPovolena == false)
          {
            // Each description is kept before its option is removed; a non-empty description means
            // the option is currently missing, so no option is removed twice.
            if (callaza_i_sPopisCUPO2 == "")
            {
              callaza_i_sPopisCUPO2 = CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Item("2").Description;
              CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Remove("2", BoSearchKey.psk_ByValue);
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
          // With permission, option 2 always comes back, while 3 and 4 come back only when company
          // currency is on and system currency is off.
          if (callaza_i_bAktualizaciaPovolena == true)
          {
            if (callaza_i_sPopisCUPO2 != "")
            {
              CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("2", callaza_i_sPopisCUPO2);
              callaza_i_sPopisCUPO2 = "";
            }
            if (callaza_i_sPopisCUPO3 != "" && callaza_i_bFiremnaMena == true && callaza_i_bSystemovaMena == false)
            {
              CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("3", callaza_i_sPopisCUPO3);
              callaza_i_sPopisCUPO3 = "";
            }
            if (callaza_i_sPopisCUPO4 != "" && callaza_i_bFiremnaMena == true && callaza_i_bSystemovaMena == false)
            {
              CALLAZA_p_Items["CALLAZA_CUPO"].CALLAZA_p_SboComboBox.ValidValues.Add("4", callaza_i_sPopisCUPO4);
              callaza_i_sPopisCUPO4 = "";
            }
          }

          break;

        case "2":

          // System currency removes options 3 and 4 and moves a value of 3 or 4 back to "1".
          if (callaza_i_bSystemovaMena == true)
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

          // Options 3 and 4 are restored only with company currency, without system currency, and
          // with update permission.
          if (callaza_i_bFiremnaMena == true && callaza_i_bSystemovaMena == false && callaza_i_bAktualizaciaPovolena == true)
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

    //------------------------------------------------------------------------
    // m_GetFZPOB
    //------------------------------------------------------------------------
    ///<devdoc>
    ///<summary>Otvorenie formulara pre vyber pobociek</summary>
    ///</devdoc>
    private void m_GetFZPOB()
    {
      try
      {
        // The first call creates both keys; later calls only overwrite their values.
        if (_htFParamsFZPOB.Count == 0)
        {
          _htFParamsFZPOB.Add("DATA", "");
          _htFParamsFZPOB.Add("SELECT", "");
        }
        // Passes _htPob itself, not a copy, so changes made through the "DATA" entry are what
        // m_SetValueFZPOB later reads.
        _htFParamsFZPOB["DATA"] = _htPob;
        // Inserts the current user name into the branch query, with single quotes doubled for the
        // SQL literal.
        _htFParamsFZPOB["SELECT"] = callaza_i_sSelectOBPL.Replace("callaza_parameter", (CALLAZA_p_SboCompany.UserName ?? "").Replace("'", "''"));

        // Cleared before opening, so an activation before the branch form sets the flag does not
        // rebuild EPob.
        _bActiveFZPOB = false;

        CALLAZA_p_CallerForm = this;

        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZPOB", this);
      }
      catch (Exception E)
      {
        // Errors are shown in a message box and the branch form is not opened.
        CALLAZA_p_SboApplication.MessageBox(E.Message);
      }
    }

    //--------------------------------------------------------------
    //m_SetValueFZPOB
    //--------------------------------------------------------------
    ///<devdoc>
    ///<summary>Vrati kody pobociek z Hashtable oddelene ciarkou</summary>
    ///</devdoc>
    private string m_SetValueFZPOB(Hashtable a_htTmp)
    {
      string callaza_l_sKod = "";
      string callaza_l_sValue = "";
      try
      {
        // An empty table returns "", which the procedure receives the same way as no branch
        // filter.
        if (a_htTmp.Count > 0)
        {
          // Hashtable enumeration order is not defined, so keys 1 and 3 may be sent as "1,3" or
          // "3,1", unlike the sorted EPob display.
          foreach (DictionaryEntry de in a_htTmp)
          {
            callaza_l_sKod = de.Key.ToString();
            callaza_l_sKod += ",";
            callaza_l_sValue += callaza_l_sKod;
          }
          if (callaza_l_sValue != "")
          {
            // Removes the trailing comma.
            callaza_l_sValue = callaza_l_sValue.Substring(0, (callaza_l_sValue.Length - 1));
          }
        }
      }
      catch (Exception E)
      {
        // After the message box, the partly built string is still returned.
        CALLAZA_p_SboApplication.MessageBox(E.Message);
      }

      return callaza_l_sValue;

    }


  }//END Class

}//End Namespace
