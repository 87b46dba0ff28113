/*
 * Drives a VAT return form that is opened from a CALLAZA_FDPDPH parent. It copies the parent's
 * settings and computed result rows into its own edit items, then lets the user edit column
 * values. Each edit is pushed through formula rows loaded by a stored procedure, so dependent
 * columns are recomputed. The constructor pulls SQL templates from the add-on's SQL source file.
 * The load handler then fills their placeholders, and the close handler and the KV routine run
 * them with an action code. Buttons print FDF reports, export XML on a worker thread, and run a KV
 * stored procedure that opens the KV form version matching the period start. A snapshot table of
 * column values and a thread flag are shared state that the recompute logic and the close handler
 * depend on.
 */
using System;
using System.Collections;
using System.Data;
using SAPbouiCOM;

using CALLAZA.Base;
using CALLAZA.Base.Form;
using DataTable = System.Data.DataTable;
using DataColumn = System.Data.DataColumn;

namespace CALLAZA.LEGVYKAZY
{
  /// <summary>
  /// Form class built on CALLAZA_Form. The base class routes SBO item and form events to the
  /// overridden handlers below. Apart from the close-cancel case, each handler does its own work
  /// and then passes the event on to the base implementation.
  /// </summary>
  public class CALLAZA_FDDPH21 : CALLAZA_Form
  {
    /// <summary>
    /// Backing field for CALLAZA_p_AddOn. CALLAZA_p_Bussiness also reads through it, so it has to
    /// be assigned before anything in the constructor touches either getter.
    /// </summary>
    private CALLAZA_AddOn            callaza_i_clsAddOn;
    /// <summary>
    /// Template name copied from CALLAZA_ESAB during load. It is substituted for callaza_Sablona,
    /// passed to the _DPH_Ptab procedure, and used as the base name of the confirmation template.
    /// </summary>
    private string               callaza_i_sTemplateDPHNazovProc                        = "";
    /// <summary>
    /// Holds the most recent localized error text; several handlers overwrite it. In the SQLClient
    /// path of the KV routine it also receives the procedure's error output, and empty there means
    /// success.
    /// </summary>
    private string               callaza_i_sErrMsg                                      = String.Empty;
    /// <summary>
    /// Number of decimal digits kept when values are split for printing. It is 2 when the parent
    /// rounds totals, otherwise the company's TotalsAccuracy admin setting.
    /// </summary>
    private int                  callaza_i_iTotalsAccuracy                              = 0;
    private int                  callaza_i_iFormNumber                                  = 0;
    /// <summary>
    /// True while the XML export or file-pick worker thread runs; the before-close handler cancels
    /// closing while it is set. The background KV computation does not set it.
    /// </summary>
    private bool                 callaza_i_bThread                                      = false;
    private String               callaza_i_TemplateDphDir                               = "";
    private String               callaza_i_OutputFdfDir                                 = "";
    private string               callaza_i_sTypVystupu                                  = "";
    private bool                 callaza_i_bZaokruhlovanie                              = false;
    /// <summary>
    /// Copied from the parent during load. It replaces callaza_Znacka in the SQL templates and is
    /// passed as a stored-procedure parameter together with the form number.
    /// </summary>
    private string               callaza_i_sCasovaZnacka                                = "";
    /// <summary>
    /// Currency of the template, taken from the parent. When it equals the local currency the DPH_1
    /// / DPH_KV procedures and insert statement 3 are used; otherwise DPHCM_1 / DPHCM_KV and insert
    /// statement 4 are used.
    /// </summary>
    private string               callaza_i_sMenaSablony                                 = "";
    private string               callaza_i_sStatSablony                                 = "";
    /// <summary>
    /// Mirrors the CALLAZA_HSKDPH check box ("Y" means set). When set, statements are also run
    /// against the database in callaza_i_sDatabazaSKUP.
    /// </summary>
    private bool                 callaza_i_bSkupinovaDPH                                = false;
    private string               callaza_i_sDatabazaSKUP                                = "";
    /// <summary>
    /// Set only by the KV routine, when option CALLAZA_ODPR is "3" and a file path is present. It
    /// makes the procedure run with action "10" and imports the chosen XML file afterwards.
    /// </summary>
    private bool                 callaza_i_bDodatocnyKV                                 = false;
    private string               callaza_i_sInputDir                                    = "";
    /// <summary>
    /// Path of the XML file chosen for the option-3 KV run. It is set either by the file dialog
    /// thread or by typing into CALLAZA_EFRKV.
    /// </summary>
    private string               callaza_i_sFile                                        = "";
    private string               callaza_i_sDatumOd                                     = "";
    /// <summary>
    /// Period start converted to SQL date text and parsed as an integer. The KV form version is
    /// chosen by comparing it against two thresholds.
    /// </summary>
    private int                  callaza_i_iDatumOd                                     = 0;
    private string               callaza_i_sDatumDo                                     = "";
    /// <summary>
    /// The two characters after the CALLAZA_BK prefix of the last pressed button, exposed through
    /// CALLAZA_p_Riadok. Pressing any other item whose ID is at least 10 characters long clears it.
    /// </summary>
    private string               callaza_i_sRiadok                                      = "";
    private string               callaza_i_sPrepocetCM                                  = "";
    private string               callaza_i_sZdanObdob                                   = "";
    /// <summary>
    /// Snapshot of every CALLAZA_EK item as (ItemUID, Value), with sign items stored as -1 or 1.
    /// The recompute formulas read old values from it, and it is used to restore a sign item after
    /// invalid input.
    /// </summary>
    private DataTable            callaza_i_dtValuesItemsOld                             = null;
    /// <summary>
    /// Outcome of the last KV computation. False means the procedure failed or reported a blocked
    /// calculation, and the KV form is then not opened.
    /// </summary>
    private bool                 callaza_i_bReturn                                      = true;
    private bool                 callaza_i_bValuesPtab                                  = false;
    /// <summary>
    /// Formula rows returned by the _DPH_Ptab procedure. The code reads the columns ItemIN,
    /// ItemOUT, Vzorec, IDRiadku, Message-free Subst1 to Subst9 from each row. The table is loaded
    /// once, and callaza_i_bValuesPtab records that the load succeeded.
    /// </summary>
    private DataTable            callaza_i_dtValuesPtab                                 = null;
    /// <summary>
    /// Set by the BFKV button just before the KV routine runs. The routine copies it at entry and
    /// clears it in its finally block.
    /// </summary>
    private bool                 callaza_i_bGenerovatVPozadi                            = false;
    /// <summary>
    /// Statement 1 from the SQL source. Its placeholders are filled partly in SettingFormSelects
    /// and partly in LoadForm, and the database names and callaza_Akcia are substituted at each
    /// use.
    /// </summary>
    private string               callaza_i_sSelectExecDPHCM                             = "";
    /// <summary>
    /// Statement 2 from the SQL source, kept with its placeholders. It is filled per call in the
    /// group-VAT pre-check of the KV routine.
    /// </summary>
    private string               callaza_i_sSelectExecSPDPHKV                           = "";
    /// <summary>
    /// Insert statement 3 or 4, chosen by currency during load. The XML file content replaces
    /// callaza_FileXMLContent in it when a supplementary KV is imported.
    /// </summary>
    private string               callaza_i_sInsertIntoXMLTable                          = "";
    private bool                 callaza_i_bSQLClient                                   = false;
    private CALLAZA_FDPDPH           callaza_i_clsFDPDPH                                    = null;
    /// <summary>
    /// The base constructor runs first. After that the parent reference and the SQL templates are
    /// set up, before the load event fires.
    /// </summary>
    public  CALLAZA_FDDPH21(CALLAZA_AddOn callaza_a_clsAddOn,
                          String  callaza_a_sFormName,
                          object  callaza_a_ParentObject
		                    ):base(callaza_a_clsAddOn,
                             callaza_a_sFormName,
                             callaza_a_ParentObject)
    {
      // Must come before SettingFormSelects, because that method reaches CALLAZA_p_Bussiness and
      // CALLAZA_p_AddOn, and both read this field.
      callaza_i_clsAddOn    = callaza_a_clsAddOn;
      CALLAZA_m_SettingParentForms();
      CALLAZA_m_SettingFormSelects();
    }       
		//****************************************************************
		private void CALLAZA_m_SettingParentForms()
		{
      // The parent is recognized by its full type name. Any other parent type, or a null parent,
      // leaves callaza_i_clsFDPDPH null.
      if (CALLAZA_p_ParentObject != null)
      {
        string sParentTypeName = CALLAZA_p_ParentObject.GetType().FullName;
        #region CALLAZA_FDPDPH
        if (sParentTypeName == "CALLAZA.LEGVYKAZY.CALLAZA_FDPDPH")
          callaza_i_clsFDPDPH = (CALLAZA_FDPDPH)CALLAZA_p_ParentObject;
        #endregion 
      }
    } // CALLAZA_m_SettingParentForms
    //****************************************************
	  private void CALLAZA_m_SettingFormSelects()
	  {
      // Only the add-on prefix placeholder is replaced here. callaza_Znacka, callaza_FormNumber,
      // callazaProcName and callaza_Sablona are filled in LoadForm; the two database placeholders
      // and callaza_Akcia are filled when the statement runs.
      callaza_i_sSelectExecDPHCM    = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
      callaza_i_sSelectExecDPHCM    = callaza_i_sSelectExecDPHCM.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
      // Kept raw because its database, template, action and date placeholders change with every KV
      // run.
      callaza_i_sSelectExecSPDPHKV  = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
    } // CALLAZA_m_SettingFormSelects
    //****************************************************
    #region CALLAZA_m_Getters
    public CALLAZA_AddOn CALLAZA_p_AddOn												
		{
			get {return (callaza_i_clsAddOn);}
		}
    /// <summary>
    /// Available only once the add-on field is set, because it goes through CALLAZA_p_AddOn.
    /// </summary>
    public CALLAZA_Bussiness CALLAZA_p_Bussiness												
		{
			get {return (CALLAZA_p_AddOn.CALLAZA_p_Bussiness);}
		}
    public CALLAZA_FDPDPH CALLAZA_p_ParentFormFDPDPH												
		{
			get {return (callaza_i_clsFDPDPH);}
		}
    public  string CALLAZA_p_DatumOd
		{
			get {return (callaza_i_sDatumOd);}
		}
    public  string CALLAZA_p_DatumDo
		{
			get {return (callaza_i_sDatumDo);}
		}
    public  string CALLAZA_p_Riadok
		{
			get {return (callaza_i_sRiadok);}
		}
    public string CALLAZA_p_PrepocetCM
		{
			get {return (callaza_i_sPrepocetCM);}
		}
    public string CALLAZA_p_ZdanObdobie
		{
			get {return (callaza_i_sZdanObdob);}
		}
    /// <summary>
    /// Returns the converted value of the month item. It is passed to the document-list reports
    /// together with the quarter and year items below.
    /// </summary>
    public string CALLAZA_p_Mesiac
		{
			get {return (CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_ValueConverted);}
		}
    public string CALLAZA_p_Kvartal
		{
			get {return (CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_ValueConverted);}
		}
    public string CALLAZA_p_Rok
		{
			get {return (CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_ValueConverted);}
		}
    public string CALLAZA_p_NazovFirmy
		{
			get {return (CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value);}
		}
    /// <summary>
    /// Built as street, space, number, comma and space, postal code, space, town. Separators stay
    /// in place even when parts are empty, so an all-empty address gives a string of only spaces
    /// and a comma.
    /// </summary>
    public string CALLAZA_p_Adresa
		{
			get {return (CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value+" "+
                   CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value+","+" "+
                   CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value+" "+
                   CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value);}
		}
    public string CALLAZA_p_CasovaZnacka
		{
			get {return (callaza_i_sCasovaZnacka);}
		}
    public int CALLAZA_p_FormNumber
    {												
			get {return (callaza_i_iFormNumber);}
		}
    public string CALLAZA_p_MenaSablony
		{
			get {return (callaza_i_sMenaSablony);}
		}
    /// <summary>
    /// Reads the CALLAZA_ESAB item on every call, not the field copied during load. A user edit of
    /// that item therefore changes which template the reports use.
    /// </summary>
    public string CALLAZA_p_TemplateDPH
		{
			get {return (CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value);}
		}		
    public string CALLAZA_p_StatSablony
		{
			get {return (callaza_i_sStatSablony);}
		}
    public bool CALLAZA_p_Zaokruhlovanie
		{
      get { return (callaza_i_bZaokruhlovanie); }
		}
    public bool CALLAZA_p_SkupinovaDPH
		{
      get { return (callaza_i_bSkupinovaDPH); }
		}
    public string CALLAZA_p_DatabazaSKUP
		{
      get { return (callaza_i_sDatabazaSKUP); }
		}
    public bool CALLAZA_p_DodatocnyKV
    {
      get { return (callaza_i_bDodatocnyKV); }
    }
    #endregion
    //****************************************************
 	  protected override void CALLAZA_m_FormLoadEvent()
		{
			// The form is filled before the base load handler runs, so the base class sees
			// populated items.
			CALLAZA_m_LoadForm();
      base.CALLAZA_m_FormLoadEvent();
		} //CALLAZA_m_FormLoadEvent
    #region CALLAZA_m_SBO_Application_Events
		//****************************************************************
		protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal,
                                                               out bool BubbleEvent)
		{
      // On close, statement 1 runs with action "3" for the company database. For the second
      // database placeholder it passes the company database only in group VAT mode, and an empty
      // string otherwise.
      string     sSelect          = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1",CALLAZA_p_SboCompany.CompanyDB);
      
      sSelect                     = sSelect.Replace("callaza_DatabazaSKUP2",((callaza_i_bSkupinovaDPH)?CALLAZA_p_SboCompany.CompanyDB:""));
      // The returned table is not read; only executing the statement matters here.
      CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia","3"));
      // In group VAT mode the same action-3 statement runs a second time, this time with both
      // database placeholders set to the group database.
      if (callaza_i_bSkupinovaDPH)
      {
        sSelect                   = callaza_i_sSelectExecDPHCM.Replace("callaza_DatabazaSKUP1",callaza_i_sDatabazaSKUP);
        sSelect                   = sSelect.Replace("callaza_DatabazaSKUP2",callaza_i_sDatabazaSKUP);
        CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect.Replace("callaza_Akcia","3"));
      }
      
      base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal,
                                              out BubbleEvent);
		} // CALLAZA_m_FORM_CLOSE_BeforeActionFALSE
    //****************************************************
    protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal,
                                                                out bool BubbleEvent)
		{
			try
			{
        // The two tab buttons switch the form's pane level, which decides which items are shown.
        switch (pVal.ItemUID)
        {
          case "CALLAZA_FDPH1":         CALLAZA_p_SboForm.PaneLevel = 1;       break;
          case "CALLAZA_FDPH2":         CALLAZA_p_SboForm.PaneLevel = 2;       break;
        }
        
        // The length guard keeps Substring(0, 10) from throwing on short IDs; "CALLAZA_BK" is
        // exactly 10 characters.
        if (pVal.ItemUID.Length >= 10)
        {
          if (pVal.ItemUID.Substring(0, 10) == "CALLAZA_BK")
          {
            // Takes the two characters following the prefix; for example, CALLAZA_BK07 yields
            // "07". The CALLAZA_FZDDPH form is then created with this form passed as its parent.
            callaza_i_sRiadok   = pVal.ItemUID.Substring(10, 2);
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FZDDPH", this, true);
          }
          else
            callaza_i_sRiadok   = ""; 
        }// if (pVal.ItemUID.Length >= 10)        
      }
      catch (Exception Exc)
      {
        // Any failure, including a Substring error on an ID shorter than 12 characters, is only
        // shown in a message box. The event itself still continues.
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(Exc.Message);
      }
			finally 
			{
				// Placed in finally so the base handler always runs and sets BubbleEvent, even
				// after an exception.
				base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal,
                                                 out BubbleEvent);
			}
		} // CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE
		//****************************************************************
		protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal,
                                                                 out bool BubbleEvent)
		{
      String       sItemUID    = pVal.ItemUID;
      switch (sItemUID)
      {
        #region CALLAZA_FDDPH_CALLAZA_BNH
        // Printing requires CALLAZA_OPD to be filled. The column values are first split into
        // integer and decimal items, and then the FDF is generated from those items.
        case "CALLAZA_BNH":
          if(!CALLAZA_m_KontrolaHodnot())
            break;
          CALLAZA_m_NaplnItemsLevel3();
          CALLAZA_m_PrintDPH();
          break;
        #endregion
        #region CALLAZA_FDDPH_CALLAZA_BZD
        case "CALLAZA_BZD":
          CALLAZA_m_PrintZoznamDokladov();
          break; 
        #endregion
        #region CALLAZA_FDDPH_CALLAZA_BZPD
        case "CALLAZA_BZPD":
          CALLAZA_m_PrintZoznamPrepocDokladov();
          break;
        #endregion
        #region CALLAZA_FDDPH_CALLAZA_BNHP
        // The confirmation needs the combined street and ID fields and the split values of columns
        // 32 to 35. All three steps have to run in this order before printing.
        case "CALLAZA_BNHP":
          CALLAZA_m_NastaveniePrePotvrdenie();
          CALLAZA_m_NaplnItemsLevel3Potvrdenie();
          CALLAZA_m_PrintPotvrdenie();
          break;
        #endregion
        #region CALLAZA_FDDPH_CALLAZA_BXML
        // Uses the same CALLAZA_OPD check as printing; the export itself then runs on a worker
        // thread.
        case "CALLAZA_BXML":
          if(!CALLAZA_m_KontrolaHodnot())
            break;
          CALLAZA_m_SaveToXML();
          break;
        #endregion
        #region CALLAZA_FDDPH_CALLAZA_BFKV
        case "CALLAZA_BFKV":
          {
            // Acts as a go/no-go flag. It drops to 0 only when option 3 (supplementary) is chosen
            // without a file, which shows a message and skips the computation.
            int  iZeliFormularKV = 1;
            if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && 
                callaza_i_sFile == "")
            {
              iZeliFormularKV    = 0;
              callaza_i_sErrMsg      = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                CALLAZA_p_FormName,
                                                                "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"); 

              CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 
                                              1, 
                                              CALLAZA_p_Bussiness.CALLAZA_p_MessageOK);
            }
            if (iZeliFormularKV == 1)
            {
              // When CALLAZA_HGKV is "Y", the computation starts on a worker thread and this
              // handler returns at once. That path never opens the KV form.
              callaza_i_bGenerovatVPozadi    = (CALLAZA_p_Items["CALLAZA_HGKV"].CALLAZA_p_Value=="Y");
              if (callaza_i_bGenerovatVPozadi)
                CALLAZA_m_GetValuesDphKV0();
              else
              {
                CALLAZA_m_GetValuesDphKV();
                if (callaza_i_bReturn)
                {
                  // The thresholds are tested from the newest down, so a start date past both of
                  // them opens the 25 form. This is the same choice that CALLAZA_m_OpenForm makes.
                  if (callaza_i_iDatumOd >= 20250101)
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH25", this, false);
                  else if (callaza_i_iDatumOd >= 20230701)
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH23", this, false);
                  else
                    CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH21", this, false);
                } //if (callaza_i_bReturn)
              } // else if (callaza_i_bGenerovatVPozadi)
            } // if (iZeliFormularKV == 1)
          }
          break;
        #endregion 
        #region CALLAZA_FDDPH_CALLAZA_BOKV
        // Opens the KV form for the current period without recomputing, reusing whatever the last
        // run stored.
        case "CALLAZA_BOKV":
          CALLAZA_m_OpenForm();
          break;
        #endregion 
        #region CALLAZA_FDDPH_CALLAZA_ODPR
        // All three option buttons re-evaluate whether the file field and the browse button are
        // enabled.
        case "CALLAZA_ODPR":
        case "CALLAZA_ODPO":
        case "CALLAZA_ODPD":
          CALLAZA_m_HandleODPR();
          break;
        #endregion
        #region CALLAZA_FDDPH_CALLAZA_BFRKV
        case "CALLAZA_BFRKV":
          CALLAZA_m_SetFile();
          break;
        #endregion
      } // switch
      
      base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal,
                                                out BubbleEvent);
		} // CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE
    //****************************************************
		protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal,
                                                             out bool BubbleEvent)
		{
      // The item is marked as changed before any check. A sign restore below sets the flag back to
      // false.
      CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
      // Only CALLAZA_EK items with an actual change go into the recompute logic. Other items are
      // checked just for the file-path field.
      if (pVal.ItemUID.IndexOf("CALLAZA_EK",0) > -1 && pVal.ItemChanged == true)
      {
        // Items ending in "Z" hold a sign. Any value other than "+" or "-" is replaced from the
        // snapshot: a stored -1 becomes "-", and anything else becomes "+". A valid sign change,
        // like any value change, goes to the recompute.
        if (pVal.ItemUID.IndexOf("Z",pVal.ItemUID.Length-1,1) > -1 &&
            !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("+") &&
            !CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted.Equals("-"))
        {
          // Select(...)[0] requires the item to be in the snapshot, which NacitanieHodnot builds
          // from all CALLAZA_EK items.
          CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueConverted = callaza_i_dtValuesItemsOld.Select("ItemUID='"+
                                                                pVal.ItemUID+"'")[0]["Value"].ToString()=="-1"?"-":"+";
          CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = false;
        }
        else
          CALLAZA_m_PrepocetHodnot(pVal.ItemUID);
      }
      else if (pVal.ItemChanged == true)
      {
        String sItemUID = pVal.ItemUID;
        switch (sItemUID)
        {
          // A typed path counts the same as one picked in the dialog for the option-3 KV run.
          case "CALLAZA_EFRKV":       callaza_i_sFile = CALLAZA_p_Items["CALLAZA_EFRKV"].CALLAZA_p_Value;      break;
        }
      }

      base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal,
                                            out BubbleEvent);
		} // CALLAZA_m_VALIDATE_BeforeActionFALSE
		//****************************************************
    protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal,
                                                              out bool BubbleEvent)
		{
      // Defaults to allowing the close. It is refused only while a worker thread has
      // callaza_i_bThread set, and in that case the base close handler is not called.
      BubbleEvent = true;
      try
      {
        if (callaza_i_bThread)
          BubbleEvent = false;
      }
      catch{}
		
      if (BubbleEvent)
      {
        base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal,
                                               out BubbleEvent);
      }
		} // CALLAZA_m_FORM_CLOSE_BeforeActionTRUE
		#endregion 
    //****************************************************
		private void CALLAZA_m_LoadForm()
		{
			try
			{
        // Passes false for all six toolbar switches of the base class.
        CALLAZA_m_SwitchToolBarIcons(false,false,false,false,false,false);
        // The parent's values are read here without a null check, so the form expects to be opened
        // from a CALLAZA_FDPDPH.
        callaza_i_iFormNumber                     = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_FormNumber;
        callaza_i_sCasovaZnacka                   = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_CasovaZnacka;
        callaza_i_sMenaSablony                    = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_MenaSablony;
        callaza_i_sStatSablony                    = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_StatSablony;
        callaza_i_bZaokruhlovanie                 = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie;
        // Time stamp and form number are fixed for the form's lifetime, so these placeholders are
        // filled once.
        callaza_i_sSelectExecDPHCM                = callaza_i_sSelectExecDPHCM.Replace("callaza_Znacka",callaza_i_sCasovaZnacka);
        callaza_i_sSelectExecDPHCM                = callaza_i_sSelectExecDPHCM.Replace("callaza_FormNumber",callaza_i_iFormNumber.ToString());
        if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony) 
          callaza_i_sInsertIntoXMLTable           = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
        else 
          callaza_i_sInsertIntoXMLTable           = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
        callaza_i_sInsertIntoXMLTable             = callaza_i_sInsertIntoXMLTable.Replace("callaza_Znacka",callaza_i_sCasovaZnacka);
        callaza_i_sInsertIntoXMLTable             = callaza_i_sInsertIntoXMLTable.Replace("callaza_FormNumber",callaza_i_iFormNumber.ToString());
        // Copies the parent's group-VAT check box first, so the flag below is derived from this
        // form's item.
        CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
        callaza_i_bSkupinovaDPH                   = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value=="Y");
        callaza_i_sDatabazaSKUP                   = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatabazaSKUP;
        // In local currency, statement 1 uses DPH_1. With group VAT, the database combo lists the
        // company database and then the group database, and index 0 (the company) is preselected.
        if (callaza_i_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
        {
          callaza_i_sSelectExecDPHCM              = callaza_i_sSelectExecDPHCM.Replace("callazaProcName","DPH_1");
          if (callaza_i_bSkupinovaDPH)
          {
            CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB,CALLAZA_p_SboCompany.CompanyDB);
            CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP,callaza_i_sDatabazaSKUP);
            CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);//vyberiem 1 polozku z combo CALLAZA_CSKDB
          }// if (callaza_i_bSkupinovaDPH)
          else
          {
            // The group check box is hidden only when no group database is configured. The
            // database label and combo are hidden whenever group VAT is off.
            if (callaza_i_sDatabazaSKUP == "")
              CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
            CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
            CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
          }
        }
        else
        {
          // For another currency, statement 1 uses DPHCM_1. The recalculated-documents button and
          // all group-VAT controls are hidden, and that button is also disabled.
          callaza_i_sSelectExecDPHCM              = callaza_i_sSelectExecDPHCM.Replace("callazaProcName","DPHCM_1");
          CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Visible = false;
          CALLAZA_m_SwitchItemEnable("CALLAZA_BZPD", false);
          CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
          CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
          CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
        }
              
      	// parameters
        DataRow   dtrResult         = null;            
        callaza_i_TemplateDphDir        = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
    		callaza_i_OutputFdfDir          = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
        if (CALLAZA_p_ParentFormFDPDPH != null)
        {
          // Without rounding, the admin TotalsAccuracy setting decides the decimal count and the
          // XML button is disabled. With rounding, two decimals are used. Int32.Parse throws on an
          // empty or non-numeric setting, and that surfaces through the catch below.
          if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_Zaokruhlovanie)
          {
            string sAccuracy     = "";
            CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("TotalsAccuracy", ref sAccuracy);
            callaza_i_iTotalsAccuracy            = Int32.Parse(sAccuracy);
            CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
          }
          else
            callaza_i_iTotalsAccuracy            = 2;
          
          // Without currency recalculation in the parent, the recalculated-documents button is
          // disabled and "N" is passed to the procedures and reports.
          if (!CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_PrepocetCM)
          {
            CALLAZA_p_Items["CALLAZA_BZPD"].CALLAZA_p_SboItem.Enabled           = false;
            callaza_i_sPrepocetCM                 = "N";
          }
          else
            callaza_i_sPrepocetCM                 = "Y";
          callaza_i_sDatumOd                      = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumOd;
          callaza_i_sDatumDo                      = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_DatumDo;
          // The SAP date is converted to SQL date text and parsed as an integer. Parsing fails
          // unless the converted text is all digits.
          callaza_i_iDatumOd                      = Int32.Parse(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
          
          CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_TemplateDPH;
          callaza_i_sTemplateDPHNazovProc                   = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
          callaza_i_sZdanObdob                    = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ZdanObdobie;
          callaza_i_sSelectExecDPHCM              = callaza_i_sSelectExecDPHCM.Replace("callaza_Sablona",callaza_i_sTemplateDPHNazovProc);
          // Values from the first row of the parent's result are copied into items whose IDs equal
          // the column names. Columns without a matching item are ignored.
          if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count > 0)
          {
            dtrResult = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows[0];
            foreach (DataColumn    dtcColumn in dtrResult.Table.Columns)
            {
              if (CALLAZA_p_Items.CALLAZA_m_Contains(dtcColumn.ColumnName))
                CALLAZA_p_Items[dtcColumn.ColumnName].CALLAZA_p_ValueConverted = dtrResult[dtcColumn.ColumnName].ToString();
            }
          }// if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH.Rows.Count>0)
        }// if (CALLAZA_p_ParentFormFDPDPH != null)
        // The snapshot table must exist before NacitanieHodnot fills it. It is rebuilt from the
        // items, never edited row by row.
        callaza_i_dtValuesItemsOld                = new DataTable("ValuesItemsOld");
        callaza_i_dtValuesItemsOld.Columns.Add("ItemUID", typeof(string));
        callaza_i_dtValuesItemsOld.Columns.Add("Value", typeof(string));
        // The snapshot is taken before the ResultDPH2 values below are written, so those values
        // enter it only when the next recompute refreshes it.
        CALLAZA_m_NacitanieHodnot();
        // The formula rows are loaded once. After a failed load the flag stays false, and
        // PrepocetHodnot tries again.
        if (!callaza_i_bValuesPtab)
          CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);

        // Although dtrResult is one row, the loop walks all rows of its table. Each row's Kolonka
        // selects the item CALLAZA_EK plus that code (for example, Kolonka "12" targets
        // CALLAZA_EK12), and Hodnota becomes its value. Codes with no matching item are skipped.
        if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count > 0)
        {
          dtrResult = CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows[0];
          foreach (DataRow    dtrRow in dtrResult.Table.Rows)
          {
            if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK"+dtrRow["Kolonka"].ToString()))
              CALLAZA_p_Items["CALLAZA_EK"+dtrRow["Kolonka"].ToString()].CALLAZA_p_ValueConverted = dtrRow["Hodnota"].ToString();
          }
          
       }// if (CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2 != null && CALLAZA_p_ParentFormFDPDPH.CALLAZA_p_ResultDPH2.Rows.Count>0)
        callaza_i_sInputDir                       = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;
        // Sets the initial enabled state of the file controls from the option loaded into
        // CALLAZA_ODPR.
        CALLAZA_m_HandleODPR();
      }
      catch (Exception Exc)
			{
				// Every load failure is rethrown with the form and method name prefixed, so the
				// original exception type is lost.
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_LoadForm :: "+Exc.Message);
			}
    } // CALLAZA_m_LoadForm
		//****************************************************************
    private void CALLAZA_m_GetValuesPtab(string callaza_a_sTemplateDPH)
    {
      try
      {
        ArrayList  arlParameters = new ArrayList();
        arlParameters.Add(callaza_a_sTemplateDPH);
        // The procedure name is sp_, then prefix and add-on code, then _DPH_Ptab, with the
        // template name as its only parameter. A returned error is shown but not thrown, and the
        // table stays unloaded.
        CALLAZA.Base.StoredProcs.CALLAZA_ResultSP  clsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_DPH_Ptab", arlParameters, false);    
        if (clsResult.CALLAZA_p_IsError == false)
        {
          callaza_i_dtValuesPtab = clsResult.CALLAZA_p_ResultTable;
          callaza_i_bValuesPtab = true;
        }// if (clsResult.CALLAZA_p_IsError == false)
        else
        {
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResult.CALLAZA_p_ErrorDescription);
        }// else if (clsResult.CALLAZA_p_IsError == false)
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_GetValuesPtab :: "+Exc.Message);
			}
    }// CALLAZA_m_GetValuesPtab
    //****************************************************************
    private void CALLAZA_m_GetValuesDphKV0()
    {
      try
      {
        // The KV routine runs on its own STA thread and the button handler does not wait for it.
        // The form can therefore be closed meanwhile, which is why the routine treats "Invalid
        // Form" errors specially.
        System.Threading.Thread   thrValues    = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_GetValuesDphKV));
        thrValues.SetApartmentState(System.Threading.ApartmentState.STA);
        thrValues.Start();
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_GetValuesDphKV0 :: "+Exc.Message);
			}
    }// CALLAZA_m_GetValuesDphKV0
    
    //****************************************************************
      private void CALLAZA_m_GetValuesDphKV()
      {
        // A local copy is kept because the finally block clears the field, while the re-enable
        // step near the end still needs to know this was a background run.
        bool         bGenerovatVPozadi = callaza_i_bGenerovatVPozadi;
        DataTable    dtUDaje           = null;
        callaza_i_bDodatocnyKV             = false;
        try
        {
          String       sTemplateDPH      = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
          string       sAkcia            = "1";
          
          // Action "1" is a normal run. Option 3 with a file set switches to action "10" and marks
          // the run as supplementary, which triggers the XML import further down.
          if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3" && 
          callaza_i_sFile != "")
          {
            callaza_i_bDodatocnyKV          = true;
            sAkcia                      = "10"; 
          }
          callaza_i_bReturn                 = true;
          
          // The action buttons stay disabled while the background run works. They are re-enabled
          // only inside the success branch further down.
          if (bGenerovatVPozadi)
          {
            CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = false;
            CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = false;
            CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled  = false;
            CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;
          }
          // In group VAT mode, statement 2 is first run for the group database with the same
          // parameters as the main procedure; an empty section code is passed.
          if (callaza_i_bSkupinovaDPH)
          {
            String sSelect                      = callaza_i_sSelectExecSPDPHKV.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
            sSelect                             = sSelect.Replace("callaza_Sablona",sTemplateDPH);
            sSelect                             = sSelect.Replace("callaza_Znacka",callaza_i_sCasovaZnacka);
            sSelect                             = sSelect.Replace("callaza_FormNumber",callaza_i_iFormNumber.ToString());
            sSelect                             = sSelect.Replace("callaza_Akcia",sAkcia);
            sSelect                             = sSelect.Replace("callaza_Sekcia","");
            sSelect                             = sSelect.Replace("callaza_ZaokSucty",callaza_i_bZaokruhlovanie?"Y":"N");
            sSelect                             = sSelect.Replace("callaza_PrepocetFC",callaza_i_sPrepocetCM);
            sSelect                             = sSelect.Replace("callaza_DatumOd", callaza_i_iDatumOd.ToString());

            DataTable dtSKUP = null;
            CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sSelect, ref dtSKUP, false, CALLAZA_p_Bussiness.CALLAZA_p_GetDataTableAsXML);
            
            // An empty result lets the run continue. A first column of "0" continues unless a row
            // has VYPOCET_BLOKOVANY=1. Any other first-column value stops the run and shows the
            // text from the second column.
            if (dtSKUP.Rows.Count > 0)
            {          
              if (dtSKUP.Rows[0][0].ToString() == "0")
              {
                if (dtSKUP.Columns.Contains("VYPOCET_BLOKOVANY") && dtSKUP.Rows.Count > 0 && dtSKUP.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                {
                  callaza_i_bReturn             = false;
                  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 
                                                              1, 
                                                              CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                }
              }
              else
              {                    
                callaza_i_bReturn               = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtSKUP.Rows[0][1].ToString());
              }
            }
          }// if (callaza_i_bSkupinovaDPH)
          if (callaza_i_bReturn)
          {
            ArrayList arlParameters             = new ArrayList();
            arlParameters.Add(sTemplateDPH);
            ArrayList  arlParametersOut       = new ArrayList();
            // The parameter list is positional: template, time stamp, form number, action, empty
            // section, rounding Y/N, recalculation Y/N, company database only for group VAT, and
            // start date as text.
            arlParametersOut                    = (ArrayList)arlParameters.Clone();
            arlParametersOut.Add(callaza_i_sCasovaZnacka);
            arlParametersOut.Add(callaza_i_iFormNumber);
            arlParametersOut.Add(sAkcia);
            arlParametersOut.Add("");
            arlParametersOut.Add(callaza_i_bZaokruhlovanie?"Y":"N");
            arlParametersOut.Add(callaza_i_sPrepocetCM);
            arlParametersOut.Add(callaza_i_bSkupinovaDPH?CALLAZA_p_SboCompany.CompanyDB:"");
            arlParametersOut.Add(callaza_i_iDatumOd.ToString());
            
            // The template variable is reused here as the procedure suffix, DPH_KV or DPHCM_KV,
            // depending on whether the template currency is local.
            if (CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency == callaza_i_sMenaSablony)
              sTemplateDPH                      = "DPH_KV";
            else 
              sTemplateDPH                      = "DPHCM_KV";

            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_02"),
                                                               BoMessageTime.bmt_Long,
                                                               BoStatusBarMessageType.smt_Warning);
            // The SQLClient module parameter decides which execution path is used. Both paths
            // treat an error, or any row with VYPOCET_BLOKOVANY=1, as a failed run.
            callaza_i_bSQLClient                    = (CALLAZA_p_Bussiness.CALLAZA_m_ModulParameter("SQLClient","Active"))=="1"?true:false;  
            if (!callaza_i_bSQLClient)
            {
              CALLAZA.Base.StoredProcs.CALLAZA_ResultSP  clsResult = CALLAZA_p_Bussiness.CALLAZA_m_RunStoredProcedure("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_"+sTemplateDPH, 
                                                                                                      arlParametersOut, 
                                                                                                      false);    
              if (clsResult.CALLAZA_p_IsError == false)
              {
                if (clsResult.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY") && clsResult.CALLAZA_p_ResultTable.Rows.Count > 0 && 
                    clsResult.CALLAZA_p_ResultTable.Select("VYPOCET_BLOKOVANY=1").Length > 0)
                {                    
                  callaza_i_bReturn                   = false;
                  CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 
                                                              1, 
                                                              CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
                }//if (clsResult.CALLAZA_p_ResultTable.Columns.Contains("VYPOCET_BLOKOVANY")...
              }// if (clsResult.CALLAZA_p_IsError == false)
              else
              {
                callaza_i_bReturn                   = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsResult.CALLAZA_p_ErrorDescription);
              }// else if (clsResult.CALLAZA_p_IsError == false)
            }
            else
            {
              // On this path an empty callaza_i_sErrMsg means success. Only when it is empty is
              // the returned table checked for the blocking flag.
              dtUDaje  = CALLAZA_p_Bussiness.CALLAZA_m_SQL_RunSP("sp_"+CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace+CALLAZA_p_AddOn.CALLAZA_p_AddOnCode+"_"+sTemplateDPH, arlParametersOut, out callaza_i_sErrMsg, false);
              if (callaza_i_sErrMsg!="")
              {
                callaza_i_bReturn                   = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
              }
              else if (dtUDaje.Columns.Contains("VYPOCET_BLOKOVANY") && dtUDaje.Rows.Count > 0 && 
                  dtUDaje.Select("VYPOCET_BLOKOVANY=1").Length > 0)
              {                   
                callaza_i_bReturn                   = false;
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_01"), 
                                                            1, 
                                                            CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
              }
            }//else
            // The supplementary file is imported only after the procedure succeeded. It is read as
            // text and stripped of the three schema namespace attributes and the XML declaration
            // before it is embedded in the insert statement.
            if (callaza_i_bDodatocnyKV && callaza_i_bReturn)
            {
              string sValues = new System.IO.StreamReader(callaza_i_sFile).ReadToEnd();
              sValues = sValues.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2021.xsd\"","");
              sValues = sValues.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2023.xsd\"","");
              sValues = sValues.Replace(" xmlns=\"https://ekr.financnasprava.sk/Formulare/XSD/kv_dph_2025.xsd\"","");
              sValues = sValues.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>","");
              sValues = sValues.Replace("\"","\"");
              // Single quotes are doubled so the XML can sit inside an SQL string literal; for
              // example, a value O'Hara becomes O''Hara.
              sValues = sValues.Replace("'","''");
              string sInsertIntoXMLTable = callaza_i_sInsertIntoXMLTable.Replace("callaza_FileXMLContent", sValues);
              CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(sInsertIntoXMLTable);
            }//if (callaza_i_bDodatocnyKV && callaza_i_bReturn)
            // After a successful background run the buttons are re-enabled. The XML button follows
            // the rounding flag, matching how it was set during load, and a completion message is
            // shown.
            if (bGenerovatVPozadi)
            {
              CALLAZA_p_Items["CALLAZA_BOKV"].CALLAZA_p_SboItem.Enabled = true;
              CALLAZA_p_Items["CALLAZA_BFKV"].CALLAZA_p_SboItem.Enabled = true;
              CALLAZA_p_Items["CALLAZA_BNH"].CALLAZA_p_SboItem.Enabled  = true;
              CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = callaza_i_bZaokruhlovanie;
              CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_GetValuesDphKV_03"), 
                                                          1, 
                                                          CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
          }//if (callaza_i_bReturn)
        }
        catch (Exception Exc)
        {
          // With the form closed during a background run, the error text contains "Invalid Form".
          // Instead of a message box, FormNull is then called on the form object.
          callaza_i_bReturn = false;
          if (Exc.Message.IndexOf("Invalid Form") < 0 || !bGenerovatVPozadi)
            CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName+".CALLAZA_m_GetValuesDphKV: "+Exc.Message);
          else
            CALLAZA_p_Bussiness.CALLAZA_m_FormNull(CALLAZA_p_SboForm);
        }
        finally
        {
          // Always clears the background flag and the status bar, whether the run succeeded or
          // not.
          callaza_i_bGenerovatVPozadi = false;
          CALLAZA_p_SboApplication.StatusBar.SetText("",
                                                 BoMessageTime.bmt_Short,
                                                 BoStatusBarMessageType.smt_None);
        }
      } // CALLAZA_m_GetValuesDphKV
    //****************************************************************
    private void CALLAZA_m_OpenForm()
    {
      try
      {
        // Uses the same thresholds and newest-first order as the BFKV button, so both buttons open
        // the same form version for a given period.
        if (callaza_i_iDatumOd >= 20250101)
          CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH25", this, false);
        else if (callaza_i_iDatumOd >= 20230701)
          CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH23", this, false);
        else
          CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDKVDPH21", this, false);
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_OpenForm :: "+Exc.Message);
			}
    } // CALLAZA_m_OpenForm
		//****************************************************************
    private void CALLAZA_m_PrintDPH()
    {
      try
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                                                           BoMessageTime.bmt_Long,
                                                           BoStatusBarMessageType.smt_Warning);
        // The FDF is generated from this form's item values with the ESAB template, and the report
        // is written to the reports directory.
        CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
        clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
        clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
      }
      catch (Exception Exc)
			{
				// The rethrown message names the method CALLAZA_m_ThreadPrintDPH although this
				// code runs on the event thread.
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_ThreadPrintDPH :: "+Exc.Message);
			}
      finally
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("",
                                                           BoMessageTime.bmt_Short,
                                                           BoStatusBarMessageType.smt_None);
      }
    } // CALLAZA_m_PrintDPH
		//****************************************************************
    private void CALLAZA_m_PrintZoznamDokladov()
    {
      try
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                                                           BoMessageTime.bmt_Long,
                                                           BoStatusBarMessageType.smt_Warning);
        // The document list always uses SK as the template country and EUR as currency, whatever
        // the template currency is.
        CALLAZA_TlacDPHZoznamDokladov clsTlacZoznamDokladov  = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);
        clsTlacZoznamDokladov.CALLAZA_p_TemplateDPH          = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
        clsTlacZoznamDokladov.CALLAZA_p_NazovFirmy           = CALLAZA_p_NazovFirmy;
        clsTlacZoznamDokladov.CALLAZA_p_Adresa               = CALLAZA_p_Adresa;
        clsTlacZoznamDokladov.CALLAZA_p_StatSablony          = "SK";
        clsTlacZoznamDokladov.CALLAZA_p_FormNumber           = callaza_i_iFormNumber;
        clsTlacZoznamDokladov.CALLAZA_p_CasovaZnacka         = callaza_i_sCasovaZnacka;
       
        int iPaneLevel                                   = CALLAZA_p_SboForm.PaneLevel;
        // Only on pane 1 or 2 does option 2 in CALLAZA_OZDTV1 set the report's Akcia2 to a space
        // and Akcia3 to "E". Otherwise the report class keeps its own defaults.
        if (iPaneLevel == 1 || iPaneLevel == 2)
        {
          if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
          {
            clsTlacZoznamDokladov.CALLAZA_p_Akcia2  = " ";
            clsTlacZoznamDokladov.CALLAZA_p_Akcia3  = "E";
          }        
        }
        // Takes the period, template, recalculation flag, month, quarter, year and the database
        // chosen in the group combo.
        clsTlacZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, 
                                                          callaza_i_sPrepocetCM, CALLAZA_p_ZdanObdobie,
                                                          CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR",CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_PrintZoznamDokladov :: "+Exc.Message);
			}
      finally
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("",
                                                           BoMessageTime.bmt_Short,
                                                           BoStatusBarMessageType.smt_None);
      }
    } // CALLAZA_m_PrintZoznamDokladov
		//****************************************************************
    private void CALLAZA_m_PrintZoznamPrepocDokladov()
    {
      try
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                                                           BoMessageTime.bmt_Long,
                                                           BoStatusBarMessageType.smt_Warning);
        // Mirrors the document-list report, except that no recalculation flag is passed to the
        // print call.
        CALLAZA_TlacDPHZoznamPrepocDokladov clsTlacZoznamPrepocDokladov  = new CALLAZA_TlacDPHZoznamPrepocDokladov(CALLAZA_p_Bussiness);
        clsTlacZoznamPrepocDokladov.CALLAZA_p_TemplateDPH          = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
        clsTlacZoznamPrepocDokladov.CALLAZA_p_NazovFirmy           = CALLAZA_p_NazovFirmy;
        clsTlacZoznamPrepocDokladov.CALLAZA_p_Adresa               = CALLAZA_p_Adresa;
        clsTlacZoznamPrepocDokladov.CALLAZA_p_StatSablony          = "SK";
        clsTlacZoznamPrepocDokladov.CALLAZA_p_FormNumber           = callaza_i_iFormNumber;
        clsTlacZoznamPrepocDokladov.CALLAZA_p_CasovaZnacka         = callaza_i_sCasovaZnacka;
       
        int iPaneLevel                                   = CALLAZA_p_SboForm.PaneLevel;
        if (iPaneLevel == 1 || iPaneLevel == 2)
        {
          if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2")
          {
            clsTlacZoznamPrepocDokladov.CALLAZA_p_Akcia2  = " ";
            clsTlacZoznamPrepocDokladov.CALLAZA_p_Akcia3  = "E";
          }        
        }
        clsTlacZoznamPrepocDokladov.CALLAZA_m_TlacDPHZoznamPrepocDokladov(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sTemplateDPHNazovProc, 
                                                          CALLAZA_p_ZdanObdobie,
                                                          CALLAZA_p_Mesiac, CALLAZA_p_Kvartal, CALLAZA_p_Rok, "EUR",CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_PrintZoznamPrepocDokladov :: "+Exc.Message);
			}
      finally
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("",
                                                           BoMessageTime.bmt_Short,
                                                           BoStatusBarMessageType.smt_None);
      }
    } // CALLAZA_m_PrintZoznamPrepocDokladov
		//****************************************************************
    private void CALLAZA_m_PrintPotvrdenie()
    {
      try
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"),
                                                           BoMessageTime.bmt_Long,
                                                           BoStatusBarMessageType.smt_Warning);
        CALLAZA_Vykazy clsVykazy = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
        clsVykazy.CALLAZA_p_TypVykazu2 = CALLAZA_Vykazy.callaza_TypVykazu2.save1;
        // The confirmation uses a separate template, named after the template name with
        // _Potvrdenie appended.
        clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.fdf, this, callaza_i_sTemplateDPHNazovProc+"_Potvrdenie", callaza_i_TemplateDphDir, callaza_i_OutputFdfDir);
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_PrintPotvrdenie :: "+Exc.Message);
			}
      finally
      {
        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("",
                                                           BoMessageTime.bmt_Short,
                                                           BoStatusBarMessageType.smt_None);
      }
    } // CALLAZA_m_PrintPotvrdenie
		//****************************************************************
    private void CALLAZA_m_NastaveniePrePotvrdenie()
    {
      try
      {
				// Clears both fields and rebuilds them. EULC becomes street plus space plus
				// number. EICO takes CALLAZA_EIC when it is non-empty and CALLAZA_ERC otherwise.
				CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = string.Empty;
				CALLAZA_p_Items["CALLAZA_EULC"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value+" "+CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
				CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = string.Empty;
        if (!CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value.Equals(string.Empty))
					CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;
				else
          CALLAZA_p_Items["CALLAZA_EICO"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_ERC"].CALLAZA_p_Value;
      }
      catch (Exception Exc)
			{
				throw new Exception (CALLAZA_p_FormName+".CALLAZA_m_NastaveniePrePotvrdenie :: "+Exc.Message);
			}
    } // CALLAZA_m_NastaveniePrePotvrdenie
		//****************************************************************
    private void CALLAZA_m_NacitanieHodnot()
    {
      try
      {
        // The snapshot is cleared and rebuilt from scratch on every call, so it always mirrors the
        // items at the moment of the call.
        callaza_i_dtValuesItemsOld.Clear();
        CALLAZA_p_AddOn.CALLAZA_m_SetCultureInfoUS();
        foreach (CALLAZA_Item    callaza_Item in CALLAZA_p_Items)
        {
          // Every item whose ID contains CALLAZA_EK is captured, sign items included.
          if (callaza_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
          {
            DataRow     dtrDataRow = callaza_i_dtValuesItemsOld.NewRow();
                        dtrDataRow["ItemUID"] = callaza_Item.CALLAZA_p_SboItem.UniqueID;
            // A sign item stores -1 for "-" and 1 for anything else, so an empty or "+" sign
            // counts as positive.
            if (callaza_Item.CALLAZA_p_SboItem.UniqueID.EndsWith("Z"))
              dtrDataRow["Value"] = ((callaza_Item.CALLAZA_p_ValueConverted == "-")?-1:1);
            else
              dtrDataRow["Value"] = callaza_Item.CALLAZA_p_ValueConverted;
            
            callaza_i_dtValuesItemsOld.Rows.Add(dtrDataRow);
          }// if (callaza_Item.CALLAZA_p_SboItem.UniqueID.IndexOf("CALLAZA_EK") > -1)
        }// foreach (CALLAZA_Item    callaza_Item in CALLAZA_p_Items)
      }
      catch (Exception Exc)
			{
				throw new Exception (CALLAZA_p_FormName+".CALLAZA_m_NacitanieHodnot :: "+Exc.Message);
			}
    } // CALLAZA_m_NacitanieHodnot
		//****************************************************************
    private void CALLAZA_m_PrepocetHodnot(string callaza_a_sItemUID)
    {
      // Propagates one edit through the formula rows level by level. Items whose results changed
      // in one round become the inputs of the next round.
      ArrayList arlListForFor   = new ArrayList();
      ArrayList arlListVetvi    = new ArrayList();
      string    sItemOut        = "";
      string    sItemOld        = String.Empty;
      string    sItemOldAZ      = String.Empty;
      string    sItemOldZ       = String.Empty;
      string    sItemNewAZ      = String.Empty;
      double    dblVysledok;
      bool      bChangeSign     = false;
      bool      bZmrazeny       = false;
      
      try
      {
        // Reloads the formula rows if the load at form start did not succeed. Without rows, only
        // the snapshot refresh at the end runs.
        if (!callaza_i_bValuesPtab)
          CALLAZA_m_GetValuesPtab(callaza_i_sTemplateDPHNazovProc);
        if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count > 0)
        {
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_03"),
                                                             BoMessageTime.bmt_Long,
                                                             BoStatusBarMessageType.smt_Warning);
          // The form stays frozen during the cascade so the many item writes do not redraw one by
          // one. The catch unfreezes it if an error interrupts.
          CALLAZA_p_SboForm.Freeze(true);
          bZmrazeny = true;
          arlListForFor.Add(callaza_a_sItemUID);
          // Stops when a round changes nothing, or once the final pass over rows with empty ItemIN
          // has run.
          while (arlListForFor.Count > 0 && !bChangeSign)
          {
            arlListVetvi.Clear();
            foreach (object    objItemUID in arlListForFor)
            {
              // An empty input marks the final pass over formulas that have no input item. That
              // round is the last one.
              if (objItemUID.ToString().Equals(string.Empty))
                bChangeSign = true;
              // Rows for the current input are taken in IDRiadku order, so formulas on the same
              // input run in a fixed sequence and later ones see earlier results.
              foreach (DataRow    dtrRow in callaza_i_dtValuesPtab.Select("ItemIN='"+objItemUID.ToString()+"'", "IDRiadku"))
              {
                sItemOut = dtrRow["ItemOUT"].ToString();
                if (!dtrRow["Vzorec"].ToString().Equals(string.Empty))
                {
                  sItemOldAZ   = string.Empty;
                  sItemOldZ    = string.Empty;
                  sItemNewAZ   = string.Empty;
                  // The snapshot still holds the values from before this edit, so the ...old
                  // placeholders give the formula the previous state.
                  if (!objItemUID.ToString().Equals(string.Empty))
                    sItemOldAZ = callaza_i_dtValuesItemsOld.Select("ItemUID='"+objItemUID.ToString()+"'")[0]["Value"].ToString();
                  sItemOldZ    = callaza_i_dtValuesItemsOld.Select("ItemUID='"+sItemOut+"'")[0]["Value"].ToString();
                  sItemOld     = dtrRow["Vzorec"].ToString();
                  if (!objItemUID.ToString().Equals(string.Empty))
                  {
                    // The longer placeholders are replaced before the shorter ones, because ItemIN
                    // is a prefix of ItemINold, ItemINZ and ItemINZold. Reversing the order would
                    // corrupt them.
                    if (sItemOld.IndexOf("ItemINZold") > -1)
                    {
                      // Uses the input's sign item: the input ID plus Z, unless the input already
                      // ends in Z.
                      sItemNewAZ = callaza_i_dtValuesItemsOld.Select("ItemUID='"+objItemUID.ToString()+(objItemUID.ToString().EndsWith("Z")==false?"Z":"")+"'")[0]["Value"].ToString();
                      sItemOld   = sItemOld.Replace("ItemINZold", sItemNewAZ);
                    }
                    sItemOld     = sItemOld.Replace("ItemINold", sItemOldAZ);
                    if (sItemOld.IndexOf("ItemINZ") > -1)
                    {
                      sItemOld   = sItemOld.Replace("ItemINZ", CALLAZA_p_Items[objItemUID.ToString()+(objItemUID.ToString().EndsWith("Z")==false?"Z":"")].CALLAZA_p_ValueConverted);
                    }
                    sItemOld     = sItemOld.Replace("ItemIN", CALLAZA_p_Items[objItemUID.ToString()].CALLAZA_p_ValueConverted);
                  }
                  // ItemOUTold is replaced before ItemOUT for the same prefix reason, using the
                  // output's snapshot value.
                  sItemOld       = sItemOld.Replace("ItemOUTold", sItemOldZ);
                  sItemOld       = sItemOld.Replace("ItemOUT", CALLAZA_p_Items[sItemOut].CALLAZA_p_ValueConverted);
                  for (int    i = 1; i <= 9; i++)
                  {
                    if (!dtrRow["Subst"+i.ToString()].ToString().Equals(string.Empty))
                    {
                      // The sign form Subst+Z is replaced first, with the sign followed by 1, so a
                      // "-" sign becomes -1 and can multiply. Replacing the bare ID first would
                      // leave a value with a stray Z.
                      if (sItemOld.IndexOf(dtrRow["Subst"+i.ToString()].ToString()+"Z") > -1)
                      {
                        sItemOld = sItemOld.Replace(dtrRow["Subst"+i.ToString()].ToString()+"Z", CALLAZA_p_Items[dtrRow["Subst"+i.ToString()].ToString()+"Z"].CALLAZA_p_ValueConverted+"1");
                      }// if (sItemOld.IndexOf(dtrRow["Subst"+i.ToString()].ToString()+"Z") > -1)
                      sItemOld   = sItemOld.Replace(dtrRow["Subst"+i.ToString()].ToString(), CALLAZA_p_Items[dtrRow["Subst"+i.ToString()].ToString()].CALLAZA_p_ValueConverted);
                    }// if (!dtrRow["Subst"+i.ToString()].ToString().Equals(string.Empty))
                  }// for (I...)
                  // The filled-in formula runs as an SQL statement. Its first row supplies
                  // OutValue, plus an optional Message and Znamienko.
                  DataTable dtUDaje    = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(sItemOld);
                  double dblStaraHodnota = Double.Parse(CALLAZA_p_Items[sItemOut].CALLAZA_p_ValueConverted);
                  // With no rows the old value is kept, which counts as no change and ends
                  // propagation along that branch.
                  dblVysledok    = dtUDaje.Rows.Count > 0 ? Double.Parse(dtUDaje.Rows[0]["OutValue"].ToString()) : dblStaraHodnota;
                  string sZnamienko = String.Empty;
                  if (dtUDaje.Rows.Count > 0)
                  {
                    if (!dtUDaje.Rows[0]["Message"].ToString().Equals(string.Empty))
                    {
                      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(dtUDaje.Rows[0]["Message"].ToString());
                    }// if (!dtUDaje.Rows[0]["Message"].ToString().Equals(string.Empty))
                    // The output item takes OutValue. When Znamienko is non-empty, the previous
                    // sign is saved and the output's sign item is overwritten.
                    CALLAZA_p_Items[sItemOut].CALLAZA_p_ValueConverted = dtUDaje.Rows[0]["OutValue"].ToString();
                    if (!dtUDaje.Rows[0]["Znamienko"].ToString().Equals(string.Empty))
                    {
                      sZnamienko  = CALLAZA_p_Items[sItemOut+"Z"].CALLAZA_p_ValueConverted;
                      CALLAZA_p_Items[sItemOut+"Z"].CALLAZA_p_ValueConverted = dtUDaje.Rows[0]["Znamienko"].ToString();
                    }
                  }// if (dtUDaje.Rows.Count > 0)
                  // A changed number, say from 100 to 120, sends the output item on to the next
                  // round. An unchanged number whose sign went from "+" to "-" sends its sign item
                  // on instead.
                  if (dblStaraHodnota != dblVysledok)
                    arlListVetvi.Add(sItemOut);
                    else if (dtUDaje.Rows.Count > 0 && !dtUDaje.Rows[0]["Znamienko"].ToString().Equals(string.Empty) && sZnamienko != CALLAZA_p_Items[sItemOut+"Z"].CALLAZA_p_ValueConverted)
                    arlListVetvi.Add(sItemOut+"Z");
                }// if (!dtrRow["Vzorec"].ToString().Equals(string.Empty))
              }// foreach (datarow    in dtvValues)
            }// foreach (object    objItemUID in arlListForFor)
            arlListForFor.Clear();
            // The outputs changed in this round become the inputs of the next round.
            arlListForFor = (ArrayList)arlListVetvi.Clone();
            // Once propagation settles, a single empty input is queued if any rows have an empty
            // ItemIN, so those formulas run exactly once at the end.
            if (arlListForFor.Count == 0 && !bChangeSign && callaza_i_dtValuesPtab.Select("ItemIN=''", "IDRiadku").GetLength(0) > 0)
              arlListForFor.Add("");
          }// while (aArlListForFor.Count >0 && !bChangeSign)
          CALLAZA_p_SboForm.Freeze(false);
          bZmrazeny = false;
          CALLAZA_p_SboForm.Update();
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.StatusBar.SetText("",
                                                             BoMessageTime.bmt_Short,
                                                             BoStatusBarMessageType.smt_None);
        }// if (callaza_i_dtValuesPtab != null && callaza_i_dtValuesPtab.Rows.Count >0)
        // The snapshot is refreshed after the cascade, so the next edit compares against the
        // recomputed values.
        CALLAZA_m_NacitanieHodnot();
      }
      catch (Exception Exc)
			{
				if (bZmrazeny) CALLAZA_p_SboForm.Freeze(false);
				throw new Exception (CALLAZA_p_FormName+".CALLAZA_m_PrepocetHodnot :: "+Exc.Message);
			}
    } // CALLAZA_m_PrepocetHodnot
		//****************************************************************
    private void CALLAZA_m_NaplnItemsLevel3()
    {
      string    sCislo                    = "";
      string    sDesatinneMiesta          = "";
      try
      {
        string           sOthColumn    = "";
        string           sZnamienko    = "";
        // Splits columns 1 to 37 into the integer and decimal items used by the printed form. The
        // helper turns the index into the two-character column code.
        for (int    iI=1; iI<=37; iI++)
        {
         sOthColumn = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(iI,2);
         CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK"+sOthColumn].CALLAZA_p_ValueConverted, out sCislo, out sDesatinneMiesta);
          sZnamienko                     = "";
          // Only columns that have a sign item get their sign split out. Elsewhere a minus sign
          // stays inside the integer part.
          if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_EK"+sOthColumn+"Z"))
          {
            // The sign is "-" when the integer part contains a minus. It is "+" unless both parts
            // are "0", and empty for zero. The sign is then removed from the integer part.
            if (sCislo.IndexOf("-") > -1) 
              sZnamienko                 = "-";
            else if (!(sCislo == "0" && sDesatinneMiesta == "0"))
                                         sZnamienko = "+";
            CALLAZA_p_Items["CALLAZA_EK"+sOthColumn+"Z"].CALLAZA_p_ValueConverted = sZnamienko;
            if (sZnamienko != "")
              sCislo                    = sCislo.Replace(sZnamienko,"");
          }
          // An empty integer part becomes "0", and a lone "-" becomes "-0".
          sCislo                         = (sCislo=="" || sCislo =="-")?sCislo+"0":sCislo;
          // maly podvod a to ze sposobuje warningy len v opacnom pripade teda ked hodnota nie je 0
          if (!(sCislo == "0" && sDesatinneMiesta == "0"))
          {
            // Decimals are truncated, not rounded, to the accuracy. For example, with accuracy 2,
            // decimals "567" become "56" and "5" stays "5".
            CALLAZA_p_Items["CALLAZA_E"+sOthColumn+"1"].CALLAZA_p_ValueConverted = sCislo;
            CALLAZA_p_Items["CALLAZA_E"+sOthColumn+"2"].CALLAZA_p_ValueConverted = sDesatinneMiesta.Substring(0,(sDesatinneMiesta.Length<callaza_i_iTotalsAccuracy)?sDesatinneMiesta.Length:callaza_i_iTotalsAccuracy);
          }
          else
          {
            // Zero columns are left blank on the printed form instead of showing 0.
            CALLAZA_p_Items["CALLAZA_E"+sOthColumn+"1"].CALLAZA_p_ValueConverted = "";
            CALLAZA_p_Items["CALLAZA_E"+sOthColumn+"2"].CALLAZA_p_ValueConverted = "";
          }
        }// for (I....)
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_NaplnItemsLevel3 :: "+Exc.Message);
			}
    } // CALLAZA_m_NaplnItemsLevel3
 		//****************************************************************
    private void CALLAZA_m_NaplnItemsLevel3Potvrdenie()
    {
      string    sCislo                    = "";
      string    sDesatinneMiesta          = "";
      try
      {
        string           sOthColumn    = "";
        for (int    iI=32; iI<=35; iI++)
        {
         // The indices 32 to 35 are already two digits, so they are used directly as column codes.
         sOthColumn = iI.ToString();
         CALLAZA_p_Bussiness.CALLAZA_m_RozdelCisloDecimal(CALLAZA_p_Items["CALLAZA_EK"+sOthColumn].CALLAZA_p_ValueConverted, out sCislo, out sDesatinneMiesta);
         // With no sign split here, a negative value keeps its minus inside the integer part.
         sCislo                         = (sCislo=="" || sCislo =="-")?sCislo+"0":sCislo;
          // maly podvod a to ze sposobuje warningy len v opacnom pripade teda ked hodnota nie je 0
          if (!(sCislo == "0" && sDesatinneMiesta == "0"))
            CALLAZA_p_Items["CALLAZA_E"+sOthColumn+"1"].CALLAZA_p_ValueConverted = sCislo+","+sDesatinneMiesta.Substring(0,(sDesatinneMiesta.Length<callaza_i_iTotalsAccuracy)?sDesatinneMiesta.Length:callaza_i_iTotalsAccuracy);
          else
            CALLAZA_p_Items["CALLAZA_E"+sOthColumn+"1"].CALLAZA_p_ValueConverted = "";
        }// for (I....)
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_NaplnItemsLevel3Potvrdenie :: "+Exc.Message);
			}
    } // CALLAZA_m_NaplnItemsLevel3Potvrdenie
		//****************************************************************
    private void CALLAZA_m_SaveToXML()
    {
      try
      {
        // Runs the export on an STA worker thread. The thread sets callaza_i_bThread, so the form
        // cannot be closed until it finishes.
        System.Threading.Thread   thrSave    = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSaveToXML));
        thrSave.SetApartmentState(System.Threading.ApartmentState.STA);
        thrSave.Start();
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_SaveToXML :: "+Exc.Message);
			}
    } // CALLAZA_m_SaveToXML
 		//****************************************************************
    private void CALLAZA_m_ThreadSaveToXML()
    {
      try
      {
        // Set first, so the close handler refuses to close for as long as this thread runs.
        callaza_i_bThread = true;
        // Builds day.month.year from three items. A result starting or ending with a dot, meaning
        // day or year is empty, is cleared. An empty month alone still leaves text like d..y.
        string    sDatumSpracovaniaKOprava = CALLAZA_p_Items["CALLAZA_EDD"].CALLAZA_p_Value+"."+
                                             CALLAZA_p_Items["CALLAZA_EMD"].CALLAZA_p_Value+"."+
                                             CALLAZA_p_Items["CALLAZA_ERD"].CALLAZA_p_Value;
        if (sDatumSpracovaniaKOprava.IndexOf(".") == 0 || sDatumSpracovaniaKOprava.LastIndexOf(".") == sDatumSpracovaniaKOprava.Length-1)
          sDatumSpracovaniaKOprava  = sDatumSpracovaniaKOprava ="";
        CALLAZA_p_Items["CALLAZA_EDDDP"].CALLAZA_p_Value  = sDatumSpracovaniaKOprava;
                                             sDatumSpracovaniaKOprava = CALLAZA_p_Items["CALLAZA_ED"].CALLAZA_p_Value+"."+
                                             CALLAZA_p_Items["CALLAZA_EM"].CALLAZA_p_Value+"."+
                                             CALLAZA_p_Items["CALLAZA_ER"].CALLAZA_p_Value;
        if (sDatumSpracovaniaKOprava.IndexOf(".") == 0 || sDatumSpracovaniaKOprava.LastIndexOf(".") == sDatumSpracovaniaKOprava.Length-1)
          sDatumSpracovaniaKOprava  = sDatumSpracovaniaKOprava ="";
        CALLAZA_p_Items["CALLAZA_EDV"].CALLAZA_p_Value    = sDatumSpracovaniaKOprava;
        // The variable is reused here to hold the quarter number.
        sDatumSpracovaniaKOprava                        = CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
        switch (sDatumSpracovaniaKOprava)
        {
          case "1":
          case "2":  
          case "3":
            // Quarters 1 to 3 become that many letters I, so "2" becomes II, and quarter 4 becomes
            // IV. Any other value leaves CALLAZA_EZOSR unchanged.
            CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value  = "".PadLeft(Int32.Parse(sDatumSpracovaniaKOprava), 'I');
            break;
          case "4":
            CALLAZA_p_Items["CALLAZA_EZOSR"].CALLAZA_p_Value  = "IV";
            break;
        }// switch (sDAtumSpracovaniaKOprava)
        CALLAZA_Vykazy    clsVykazy   = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
        clsVykazy.CALLAZA_p_Encoding  = callaza_i_sTypVystupu;
        clsVykazy.CALLAZA_m_GenerujVykaz(CALLAZA_Vykazy.callaza_TypVykazu.xml1, 
                                     this, 
                                     CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value+(callaza_i_sTypVystupu!=""?"_":"")+callaza_i_sTypVystupu, 
                                     callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, "", true, false);
      }
      catch (Exception Exc)
			{
				// On this worker thread, errors are shown in a message box rather than rethrown,
				// because an unhandled exception on a thread would end the process.
				CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName+".CALLAZA_m_ThreadSaveToXML :: "+Exc.Message,
                                                    1,
                                                    CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
      }
      finally
      {
        // Cleared in finally so an error does not leave the form unable to close.
        callaza_i_bThread = false;
      }
    } // CALLAZA_m_ThreadSaveToXML
		//****************************************************************
    private bool CALLAZA_m_KontrolaHodnot()
    {
      bool   bIsKontrola                      = true;
      
      try
      {
        // Only CALLAZA_OPD is checked. An empty value shows the localized text followed by the
        // item's mandatory-field message, and returns false.
        if (CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_Value == "")
        {
          bIsKontrola                         = false;
          callaza_i_sErrMsg                       = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode,
                                                                             CALLAZA_p_FormName,
                                                                             "CALLAZA_m_KontrolaHodnot_01");
          callaza_i_sErrMsg                       = callaza_i_sErrMsg+CALLAZA_p_Items["CALLAZA_OPD"].CALLAZA_p_MandatoryErrMsg;
          CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
        }
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_KontrolaHodnot :: "+Exc.Message);
			}
      
      return(bIsKontrola);
    } // CALLAZA_m_KontrolaHodnot
		//****************************************************************
    private void CALLAZA_m_HandleODPR()
    {
      bool bNewOtherPaperRecord                = false;
      // The file field and the browse button are enabled only for option "3", the supplementary KV
      // that needs an XML file.
      if (CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value == "3")
        bNewOtherPaperRecord                   = true;
      else
        bNewOtherPaperRecord                   = false;
      CALLAZA_m_SwitchItemEnable("CALLAZA_EFRKV",bNewOtherPaperRecord);
      CALLAZA_m_SwitchItemEnable("CALLAZA_BFRKV",bNewOtherPaperRecord);
    }// CALLAZA_m_HandleODPR
		//****************************************************************
    private void CALLAZA_m_SetFile()
    {
      try
      {
        // The file dialog runs on an STA thread, as Windows file dialogs require a single-threaded
        // apartment.
        System.Threading.Thread   thrSetFile    = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_ThreadSetFile));
        thrSetFile.SetApartmentState(System.Threading.ApartmentState.STA);
        thrSetFile.Start();
      }
      catch (Exception Exc)
			{
				throw new Exception(CALLAZA_p_FormName+".CALLAZA_m_SetFile :: "+Exc.Message);
			}
    } // CALLAZA_m_SetFile
    //****************************************************************
    private void CALLAZA_m_ThreadSetFile()
    {
      string    sOutputDir   = String.Empty;
      try
			{
        callaza_i_bThread = true;
        // An empty output directory falls back to the reports path stored during load. A
        // configured directory that does not exist shows a message with %par1% replaced by the
        // path, and no dialog opens.
        sOutputDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
        if (sOutputDir.Equals(String.Empty))
          callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_i_sInputDir,CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")+".xml","xml");
        else
        {
          if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
            callaza_i_sFile = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(sOutputDir,CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01")+".xml","xml");
          else
          {
            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%",sOutputDir));
          }// if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(sOutputDir))
        }// if (sOutputDir.Equals(String.Empty))
        // Always writes callaza_i_sFile into CALLAZA_EFRKV. When the directory was missing, that
        // is the previously chosen path.
        CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm,"CALLAZA_EFRKV", callaza_i_sFile);
      }
      catch (Exception Exc)
	  	{
  			CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName+".CALLAZA_m_ThreadSetFile :: "+Exc.Message,
                                                1,
                                                CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
	  	}
      finally
      {	
        // Cleared in finally so the form can be closed again after the dialog ends or fails.
        callaza_i_bThread = false;
      }
    } // CALLAZA_m_ThreadSetFile
  }
}
