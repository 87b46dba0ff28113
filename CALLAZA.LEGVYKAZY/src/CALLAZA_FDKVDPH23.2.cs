/*
 * Shows a report split into sections, one grid per section, for a parent CALLAZA_FDDPH21 form, and
 * lets the user edit, check and export it. The constructor copies parent values and builds SQL
 * text from queries read by ID, filling placeholders in stages that CALLAZA_m_LoadForm finishes
 * before it runs one query pair per section, binds each result to its grid and sums total items.
 * Item events keep those totals current while cells are edited, and buttons start value checks
 * with XML export, XML import, a document list print and a VAT number check against
 * CALLAZA_VatService. Export, import and the VAT check run on STA threads whose flags decide
 * whether the form may close. On close, the query is run with action "3" to clear the data.
 */
using System;
using System.IO;
using System.Threading;
using System.Collections;
using System.Data;

using SAPbouiCOM;
using SAPbobsCOM;

using CALLAZA.Base;

namespace CALLAZA.LEGVYKAZY
{
public partial class CALLAZA_FDKVDPH23 : CALLAZA.Base.Form.CALLAZA_Form
{
/**********************************
* Construktor.
**********************************/
public CALLAZA_FDKVDPH23(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : 
       base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
{

 // Every field is given a fresh default before the parent is read, so the Replace calls below get
 // empty strings and not null when there is no CALLAZA_FDDPH21 parent.
 callaza_i_sErrMsg     = string.Empty;

 callaza_i_TemplateDphDir = "";
 callaza_i_OutputFdfDir   = "";

 callaza_i_sCasovaZnacka = "";

 // Passed to CALLAZA_Vykazy as CALLAZA_p_Encoding when the XML is exported.
 callaza_i_sTypVystupu = "UTF8";

 // callaza_i_htGrids maps a grid number such as "A1" to the pane its grid lies on;
 // callaza_i_htItemsCelkom maps a total item ID such as "CALLAZA_EA14" to its grid number;
 // callaza_i_alGridDateColumns holds grid item ID plus column ID for each date column.
 callaza_i_htGrids = new Hashtable();
 callaza_i_htItemsCelkom = new Hashtable();
 callaza_i_alGridDateColumns = new ArrayList();

 // Database of the second company in the group, copied from the parent in CALLAZA_m_LoadForm and
 // used for the combo and the close-time query read with ID 30.
 callaza_i_sDatabazaSKUP = "";
 

 // Suffix appended to the per-section action code and passed to the document list print; set from
 // the parent.
 callaza_i_sAkcia2 = "";

 callaza_i_alPovoleneMerneJednotky = new ArrayList();

 callaza_i_sDatumOd = "";
 callaza_i_sDatumDo = "";

 callaza_i_sPrepocetCM = "";

 callaza_i_sTemplateDPH = "";

 callaza_i_sSelectSablonaKV   = "";
 callaza_i_sSelectSekcie = "";
 callaza_i_sSelectExecDPHKV = "";
 callaza_i_sSelectLVNastavenia = "";
 callaza_i_sSelectExecDPHKV_H = "";
 callaza_i_sSelectExecDPHKV_H30 = "";

 // Stored before any query is read, because CALLAZA_p_Bussiness goes through CALLAZA_p_AddOn,
 // which returns this field.
 callaza_i_clsAddOn = callaza_a_clsAddOn;

 // Runs before the query text is built, so the form number, time mark and dates used as
 // placeholder values are already copied from the parent.
 CALLAZA_m_SettingParentForms();

 // Query ID 1 selects the statement template; the dates come from the parent form, set just above
 // by CALLAZA_m_SettingParentForms.
 callaza_i_sSelectSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
 // The template code and start date are put into the template query only when a parent form is
 // present.
 if (callaza_i_clsFDDPH21 != null)
 {
  // callaza_parameter gets the template code, and callaza_DatumOd gets the start date converted
  // from the SAP format to the SQL format by the business layer.
  callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_parameter", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
  callaza_i_sSelectSablonaKV = callaza_i_sSelectSablonaKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
 }
 // Rows of this table feed the section query here and the CALLAZA_EDPH@ and CALLAZA_ESAB items in
 // CALLAZA_m_LoadForm.
 callaza_i_dtSablonaKV = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSablonaKV);
 if (callaza_i_dtSablonaKV.Rows.Count == 1)
 {
  callaza_i_sSelectSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
  // The section query is keyed by the U_CALLAZA_SAB value of the single template row; its "Sekcia"
  // column, e.g. "A.1", drives every per-section loop in the form.
  callaza_i_sSelectSekcie = callaza_i_sSelectSekcie.Replace("callaza_parameter", callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString());
  callaza_i_dtSekcie = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSekcie);
 }

 // Query ID 3 is filled in stages: the namespace, time mark, form number, template, rounding and
 // currency flag here; the start date and procedure name in CALLAZA_m_LoadForm; and
 // callaza_DatabazaSKUP, callaza_Sekcia and callaza_Akcia only just before each run.
 callaza_i_sSelectExecDPHKV = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
 // The namespace prefix and add-on code are joined with nothing between them and replace the one
 // placeholder.
 callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);

 callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
 callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
 if (callaza_i_clsFDDPH21 != null)
 {
  callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
  // The boolean rounding setting becomes "Y" or "N" in the SQL text.
  callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_ZaokSucty", (callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie) ? "Y" : "N");
  callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
 }

 // Query ID 4 is run by CALLAZA_m_SetItemsValuesFromRecord in CALLAZA_m_LoadForm to fill form
 // items from one record.
 callaza_i_sSelectLVNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

 // Query ID 3 is read again so this copy keeps its own placeholders for the per-section and
 // close-time queries.
 callaza_i_sSelectExecDPHKV_H = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
 // The same placeholders as in the main copy are filled here; this copy later gets the per-section
 // procedure name and is run once per section.
 callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
 callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
 callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
 if (callaza_i_clsFDDPH21 != null)
 {
  callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
  callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_ZaokSucty", (callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie) ? "Y" : "N");
  callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
 }

 // Query ID 30 is filled with the same values; it is only run on close for group VAT, against the
 // second company's database.
 callaza_i_sSelectExecDPHKV_H30 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 30);
 callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("PrefixNamespaceAddOnCode", CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode);
 callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Znacka", callaza_i_sCasovaZnacka);
 callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_FormNumber", callaza_i_iFormNumber.ToString());
 if (callaza_i_clsFDDPH21 != null)
 {
  callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_Sablona", callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH);
  callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_ZaokSucty", (callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie) ? "Y" : "N");
  callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_PrepocetFC", callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM);
 }

 // Allowed units for the unit columns of A.2 and C.1 are checked exactly as written, with case and
 // without trimming.
 callaza_i_alPovoleneMerneJednotky.Add("t");
 // The unit list is built once per form instance and only read by CALLAZA_m_KontrolaHodnot.
 callaza_i_alPovoleneMerneJednotky.Add("kg");
 callaza_i_alPovoleneMerneJednotky.Add("m");
 callaza_i_alPovoleneMerneJednotky.Add("ks");
}


/***********************************
* Nastaví prepojenia na rodičovské formuláre.
***********************************/
private void CALLAZA_m_SettingParentForms()
{
 //*** CALLAZA_FDDPH21 ***
 if (CALLAZA_p_ParentObject != null && CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.LEGVYKAZY.CALLAZA_FDDPH21")
 {
  // The parent is recognised by its full type name; for a null parent or any other type,
  // callaza_i_clsFDDPH21 stays unset and these fields keep their constructor defaults, so the
  // constructor and CALLAZA_m_LoadForm test it for null before reading the parent.
  callaza_i_clsFDDPH21 = (CALLAZA_FDDPH21)CALLAZA_p_ParentObject;

  // Form number, time mark, dates, currency flag and template code are copied once here and then
  // used both as query placeholder values and as print parameters.
  callaza_i_iFormNumber = callaza_i_clsFDDPH21.CALLAZA_p_FormNumber;
  callaza_i_sCasovaZnacka = callaza_i_clsFDDPH21.CALLAZA_p_CasovaZnacka;
  callaza_i_sDatumOd = callaza_i_clsFDDPH21.CALLAZA_p_DatumOd;
  callaza_i_sDatumDo = callaza_i_clsFDDPH21.CALLAZA_p_DatumDo;
  callaza_i_sPrepocetCM = callaza_i_clsFDDPH21.CALLAZA_p_PrepocetCM;
  callaza_i_sTemplateDPH = callaza_i_clsFDDPH21.CALLAZA_p_TemplateDPH;
  // "0" is added to the action code when the statement is supplementary; otherwise the action code
  // stays unchanged.
  callaza_i_sAkcia2 = (callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV) ? "0" : "";
 }
}




#region Properties
/// <summary>
/// Returns the add-on stored by the constructor with its CALLAZA_AddOn type, while the base class
/// receives it cast to CALLAZA.Base.AddOn.CALLAZA_AddOn.
/// </summary>
public CALLAZA_AddOn CALLAZA_p_AddOn
{
 get { return callaza_i_clsAddOn; }
}


/**********************************
* Vráti instanciu Bussiness.
**********************************/
public CALLAZA_Bussiness CALLAZA_p_Bussiness
{
 // Every query, conversion and message call of this form goes through this property.
 get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; }
}


/**********************************
* Vráti názov firmy.
**********************************/
public string CALLAZA_p_NazovFirmy
{
 // Reads the CALLAZA_ECN item, which CALLAZA_m_LoadForm copies from the parent; it is passed to
 // the document list print.
 get { return CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value; }
}
/**********************************
* Vráti adresu firmy.
**********************************/
public string CALLAZA_p_Adresa
{
 // Street S, house number N, postcode P and town T give "S N, P T": spaces between parts, and a
 // comma plus space before the postcode.
 get { return (CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value + " " +
               CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value + "," + " " +
               CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value + " " + 
               CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value); }
}
#endregion



/************************************
* FormLoad metóda formulára.
************************************/
 protected override void CALLAZA_m_FormLoadEvent()
 {   
  // The form is filled before the base load event runs; if CALLAZA_m_LoadForm throws, the base
  // handler is not reached.
  CALLAZA_m_LoadForm();                                                                        
  base.CALLAZA_m_FormLoadEvent();
 }


/************************************
* FormClose metóda - before action false.
************************************/
 protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
 {
  // The main query already has its procedure name and start date from CALLAZA_m_LoadForm; here
  // callaza_DatabazaSKUP gets this company's database for group VAT and is emptied otherwise.
  string callaza_aSelect = callaza_i_sSelectExecDPHKV.Replace("callaza_DatabazaSKUP", (callaza_i_bSkupinovaDPH) ? CALLAZA_p_SboCompany.CompanyDB : "");
  callaza_aSelect = callaza_aSelect.Replace("callaza_Sekcia", "");
  // On close the queries run with action "3" against the _KV3 table name; the section is left
  // empty so that, unlike the per-section load, all data is covered.
  callaza_aSelect = callaza_aSelect.Replace("_KV\"", "_KV3\"");
  // The returned table is not used; the query is run only for its effect on the database.
  CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_aSelect.Replace("callaza_Akcia", "3"));

  if (callaza_i_bSkupinovaDPH == true)
  {
   // For group VAT the second company database's data is cleared too, through the query read with
   // ID 30.
   callaza_aSelect = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatabazaSKUP", callaza_i_sDatabazaSKUP);
   // The same table rename and empty section as in the main close query are applied to the ID 30
   // query, which gets the group database in place of callaza_DatabazaSKUP.
   callaza_aSelect = callaza_aSelect.Replace("_KV\"", "_KV3\"");
   callaza_aSelect = callaza_aSelect.Replace("callaza_Sekcia", "");
   CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_aSelect.Replace("callaza_Akcia", "3"));
  }

  // The base close handler runs only after the clearing queries have been sent.
  base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
 }




/************************************
* ItemPressed metóda - before action true.
************************************/
 protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
 {
  // The finally block makes sure the base handler runs even when the help lookup throws; errors
  // are shown in a message box and not passed on.
  try
  {
   // The tab buttons set panes 1 to 9 in order; each grid lies on one of these panes, which is how
   // CALLAZA_m_PrepocetCelkom finds the grids of a pane.
   switch (pVal.ItemUID)
   {
	case "CALLAZA_FUVOD":
	 CALLAZA_p_SboForm.PaneLevel = 1;
	 break;
	case "CALLAZA_FA1":
	 CALLAZA_p_SboForm.PaneLevel = 2;
	 break;
	case "CALLAZA_FA2":
	 CALLAZA_p_SboForm.PaneLevel = 3;
	 break;
	case "CALLAZA_FB1":
	 CALLAZA_p_SboForm.PaneLevel = 4;
	 break;
	case "CALLAZA_FB2":
	 CALLAZA_p_SboForm.PaneLevel = 5;
	 break;
	case "CALLAZA_FB3":
	 CALLAZA_p_SboForm.PaneLevel = 6;
	 break;
	case "CALLAZA_FC1":
	 CALLAZA_p_SboForm.PaneLevel = 7;
	 break;
	case "CALLAZA_FC2":
	 CALLAZA_p_SboForm.PaneLevel = 8;
	 break;
	case "CALLAZA_FD":
	 CALLAZA_p_SboForm.PaneLevel = 9;
	 break;
   }


   // Any item whose ID contains CALLAZA_BH opens help for that item.
   if (pVal.ItemUID.IndexOf("CALLAZA_BH") != -1)
   {
    CALLAZA_p_AddOn.CALLAZA_p_Bussiness.CALLAZA_m_GetHelp(CALLAZA_p_FormName, pVal.ItemUID);
   }
  }
  catch (Exception callaza_err)
  {
   CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_err.Message, 1, "", "", "");
  }
  finally
  {
   base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
  }
 }


/************************************
* ItemPressed metóda - before action false.
************************************/
 protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   // Runs after the press is handled; the XML export starts only when CALLAZA_m_KontrolaHodnot
   // returns true, and an exception rethrown by any of these methods leaves the handler before the
   // base call.
   switch (pVal.ItemUID)
   {                                                                
    case "CALLAZA_BXML":                                                
     if (CALLAZA_m_KontrolaHodnot() == false) break;                    
     CALLAZA_m_SaveToXML();                                             
	 break;                                                         
    case "CALLAZA_BZD":                                                 
     CALLAZA_m_PrintZoznamDokladov();                                   
	 break;                                                         
    case "CALLAZA_BNXML":                                               
     CALLAZA_m_LoadFromXML();                                           
	 break;                                                         
    case "CALLAZA_BOIC":                                                
     CALLAZA_m_OverenieICDPH();                                         
     break;                                                         
   }                                                                
                                                                    
   base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
  }


/************************************
* FormClose metóda - before action true.
************************************/
 protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   // Closing is allowed by default; setting BubbleEvent to false cancels it.
   BubbleEvent = true;

   try
   {
    // Closing is blocked while an XML export or import thread is running. A running VAT check is
    // only asked to stop through the flag, which its loops read.
    if (callaza_i_bThreadSaveToXML == true || callaza_i_bThreadLoadFromXML == true) BubbleEvent = false;
    else if (callaza_i_bThreadOverenieICDPH == true)
    {
     callaza_i_bThreadOverenieICDPH = false;
    }
   }
   catch {}

   // The base close handler is called only when closing was not blocked; the empty catch leaves
   // BubbleEvent at its last value.
   if (BubbleEvent == true) base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
  }


/************************************
* MenuClick metóda - before action true.
************************************/
 protected override void CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
  {
   BubbleEvent = true;
   // Menu clicks are ignored while form 1300 is current.
   if (pVal.FormUID == "1300") BubbleEvent = false;
   if (BubbleEvent == true) base.CALLAZA_m_MENU_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
  }


/************************************
* GotFocus metóda - before action false.
************************************/
 protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
 {
  // Grid items start with CALLAZA_G; the total item ID swaps that for CALLAZA_E and adds the
  // column ID, e.g. grid CALLAZA_GA1, column "4" gives CALLAZA_EA14, and the form DataTable ID is
  // the grid ID without the prefix, "A1".
  if (pVal.ItemUID.StartsWith("CALLAZA_G") == true)
  {
   // The value before editing is kept here so the VALIDATE handler can adjust the total by the
   // difference instead of summing the whole grid again.
   callaza_i_dOldValue = 0;
   if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()) == true)
   {
    // The cell value is turned into a string and parsed with double.Parse under the current
    // culture.
    callaza_i_dOldValue = double.Parse(CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row).ToString());
   }
  }

  base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
 }


/************************************
* Validate metóda - before action true.
************************************/
 protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
 {
  BubbleEvent = true;

  // Reset on each validate so that the after-action handler recalculates only for columns that
  // have a total item.
  callaza_i_bGridColCelkom = false;

  // The date check applies only to grid columns that have no total item.
  if (pVal.ItemUID.StartsWith("CALLAZA_G") == true)
  {
   if (callaza_i_htItemsCelkom.ContainsKey(pVal.ItemUID.Replace("CALLAZA_G", "CALLAZA_E") + pVal.ColUID.ToString()) == true)
   {
    callaza_i_bGridColCelkom = true;
   }
   else
   {
    if (callaza_i_alGridDateColumns.Contains(pVal.ItemUID + pVal.ColUID.ToString()) == true)
    {
     // An empty date cell comes back as null; BubbleEvent is set to false so the change is
     // refused, and a message explains why.
     if (CALLAZA_p_SboForm.DataSources.DataTables.Item(pVal.ItemUID.Replace("CALLAZA_G", "")).GetValue(pVal.ColUID, pVal.Row) == null)
     {
      BubbleEvent = false;
      CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
     }
    }
   }
  }


  // The base validate handler runs only when the value was accepted.
  if (BubbleEvent == true) base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
 }


/************************************
* Validate metóda - before action false.
************************************/
 protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
 {
  if (pVal.ItemUID.StartsWith("CALLAZA_G") == true)
  {
   if (callaza_i_bGridColCelkom == true)
   {
    // Totals change only when the cell was edited and its validation succeeded; otherwise the
    // stored old value stays until the next GOT_FOCUS replaces it.
    if (pVal.ItemChanged && pVal.ActionSuccess)
    {
     // The current pane, grid number, column and row make CALLAZA_m_PrepocetCelkom take its
     // single-cell path, which adjusts one total by the difference.
     CALLAZA_m_PrepocetCelkom(CALLAZA_p_SboForm.PaneLevel.ToString(), pVal.ItemUID.Replace("CALLAZA_G", ""), pVal.ColUID, pVal.Row, callaza_i_dOldValue);
     callaza_i_dOldValue = 0;
    }
   }
  }


  base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
 }



#region Private methods
/***********************************
* Načítanie formulára.
***********************************/
 private void CALLAZA_m_LoadForm()
  {
   // Set to false only when a section fails inside the loop; the finally block then closes the
   // form.
   bool callaza_bInit = true;

   try
   {
    // All six toolbar icons are switched off for this form.
    CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
    // The form opens on the first pane, the one the CALLAZA_FUVOD button shows.
    CALLAZA_p_SboForm.PaneLevel = 1;

    // The progress bar is bound to item CALLAZA_EPB; CALLAZA_m_InitItems resets it and
    // CALLAZA_m_OnOverenieICDPH moves it during the VAT check.
    callaza_i_clsProgressBar = new CALLAZA.Base.ProgressBar.CALLAZA_ProgressBar(CALLAZA_p_SboForm, "CALLAZA_EPB");

    // Items are filled from one record of the settings query read with ID 4.
    CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectLVNastavenia);

    // This takes a row from the template query; the constructor reads the sections only when
    // exactly one template row was found.
    CALLAZA_p_Items["CALLAZA_EDPH@"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_SAB"].ToString();
    // CALLAZA_ESAB holds the template code; it names the XML schema on export, the template on
    // import and the print template.
    CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_i_dtSablonaKV.Rows[0]["U_CALLAZA_KSAB"].ToString();

    string callaza_sMenaSablony = "";
    // Rounding defaults to true, so without a parent the XML export button stays enabled.
    bool callaza_bZaokruhlenie = true;
    if (callaza_i_clsFDDPH21 != null)
    {
     // Parent values are copied item by item; CALLAZA_EIC, CALLAZA_ECN and CALLAZA_EMES are later
     // required by CALLAZA_m_KontrolaHodnot, and the address items feed CALLAZA_p_Adresa.
     CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_Value;

     CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;

     CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOM"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOS"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EZOR"].CALLAZA_p_Value;

     CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN1"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECN2"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EUL"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ECUL"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EPSC"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_Value;
     CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_ETEL"].CALLAZA_p_Value;

     CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value;
     // Kept as a field because the close handler and the group combo both need the group database.
     callaza_i_sDatabazaSKUP = callaza_i_clsFDDPH21.CALLAZA_p_DatabazaSKUP;

     CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value = callaza_i_clsFDDPH21.CALLAZA_p_Items["CALLAZA_EMAIL"].CALLAZA_p_Value;

     // The template currency is compared with the local currency below to choose the procedures.
     callaza_sMenaSablony = callaza_i_clsFDDPH21.CALLAZA_p_MenaSablony;
     callaza_bZaokruhlenie = callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie;
    }


    // Only the exact value "Y" turns group VAT on.
    callaza_i_bSkupinovaDPH = (CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value == "Y") ? true : false;

    // The start date is filled in only here, after the parent form's values are known; the other
    // placeholders were filled in the constructor.
    callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
    callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));
    callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callaza_DatumOd", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSapToSql(callaza_i_sDatumOd, "", CALLAZA_p_AddOn.CALLAZA_p_SboCompany));

    // Statements in the local currency use the DPH_KV procedures; others use the DPHCM_ ones.
    // Group VAT selection is only offered in the local currency.
    if (callaza_sMenaSablony == CALLAZA_p_AddOn.CALLAZA_p_LocalCurrency)
    {
     // The placeholder callazaProcName becomes DPH_KV in the main and ID 30 queries and DPH_KV2 in
     // the per-section query; the other branch uses the DPHCM_ names in the same way.
     callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPH_KV");

     callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPH_KV2");
     callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPH_KV");

     if (callaza_i_bSkupinovaDPH == true)
     {
      // The combo lists this company's database and the group's second database; index 0, this
      // company, is selected first.
      CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(CALLAZA_p_SboCompany.CompanyDB, CALLAZA_p_SboCompany.CompanyDB);
      CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(callaza_i_sDatabazaSKUP, callaza_i_sDatabazaSKUP);
      // Selecting by index 0 picks this company's database, which was added first; the value is
      // later passed to the document list print.
      CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.Select(0, BoSearchKey.psk_Index);
     }
     else
     {
      // The group checkbox is hidden only when no group database is known; the database label and
      // combo are hidden in every case without group VAT.
      if (callaza_i_sDatabazaSKUP == "") CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
      CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
      CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
     }
    }
    else
    {
     callaza_i_sSelectExecDPHKV = callaza_i_sSelectExecDPHKV.Replace("callazaProcName", "DPHCM_KV");

     callaza_i_sSelectExecDPHKV_H = callaza_i_sSelectExecDPHKV_H.Replace("callazaProcName", "DPHCM_KV2");
     callaza_i_sSelectExecDPHKV_H30 = callaza_i_sSelectExecDPHKV_H30.Replace("callazaProcName", "DPHCM_KV");

     // In a foreign currency all three group VAT items are hidden, whatever the parent's setting.
     CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
     CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;
     CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;
    }


    // Template and output folders are read from the add-on and later passed to the XML generator.
    callaza_i_TemplateDphDir = CALLAZA_p_AddOn.CALLAZA_p_TemplatesDirectoryPath;
    callaza_i_OutputFdfDir   = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath;


    // Without rounding the XML export button is disabled, so the statement is only exported from
    // rounded totals.
    if (callaza_bZaokruhlenie == false) CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;


    string callaza_sCislo = "";
    string callaza_sSekcia = "";
    SAPbouiCOM.Item callaza_sboitem = null;
    string callaza_sSelect = "";
    string callaza_sSelect2 = "";
    string callaza_sUniqueID = "";
    string callaza_sColCaption = "";
    string callaza_sPol = "";

    SAPbouiCOM.GridColumn callaza_GridColumn = null;

    SAPbouiCOM.BoFieldsType callaza_boColumnType;

    // For each section, e.g. "B.3.1", the grid number is "B31", the grid item CALLAZA_GB31 and the
    // form DataTable "B31"; the steps run in order: fill the work table, read it into the
    // DataTable, bind the grid, drop the empty row, set up columns, and sum totals.
    for (int callaza_iCyklus = 0; callaza_iCyklus < callaza_i_dtSekcie.Rows.Count; callaza_iCyklus++)
    {
     callaza_sSekcia = callaza_i_dtSekcie.Rows[callaza_iCyklus]["Sekcia"].ToString();
     callaza_sCislo = callaza_sSekcia.Replace(".", "");

     callaza_sSelect = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", callaza_sSekcia);
     // The group database placeholder is emptied for the per-section queries.
     callaza_sSelect = callaza_sSelect.Replace("callaza_DatabazaSKUP", "");
     // Action "2" plus the suffix fills the section's work table; the appended "0" marks a
     // supplementary statement. Action "21" in the second query then reads the rows back into the
     // grid.
     callaza_sSelect = callaza_sSelect.Replace("callaza_Akcia", "2" + callaza_i_sAkcia2);
     // Every section has its own work table: the quoted name ending in _KV2 gets the section
     // number, e.g. "B.3.1" gives _KV2B31.
     callaza_sSelect = callaza_sSelect.Replace("_KV2\"", "_KV2" + callaza_sCislo + "\"");

     // The second query differs from the first only in action "21", so it reads the work table the
     // first query just filled.
     callaza_sSelect2 = callaza_i_sSelectExecDPHKV_H.Replace("callaza_Sekcia", callaza_sSekcia);
     callaza_sSelect2 = callaza_sSelect2.Replace("callaza_DatabazaSKUP", "");
     callaza_sSelect2 = callaza_sSelect2.Replace("callaza_Akcia", "21");
     callaza_sSelect2 = callaza_sSelect2.Replace("_KV2\"", "_KV2" + callaza_sCislo + "\"");

     // The grid item has to exist with this ID; a lookup failure here is outside the inner try and
     // reaches the outer catch, which rethrows without closing the form.
     callaza_sboitem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_sCislo);
     // Hashtable.Add throws on a duplicate key, so each section number may appear only once in the
     // section table.
     callaza_i_htGrids.Add(callaza_sCislo, callaza_sboitem.FromPane);
     SAPbouiCOM.Grid callaza_sboGrid = ((SAPbouiCOM.Grid)(callaza_sboitem.Specific));
     // The DataTable gets the grid number as its ID; every later lookup of section data uses this
     // ID.
     CALLAZA_p_SboForm.DataSources.DataTables.Add(callaza_sCislo);

     try
     {
      // The returned table is not used; this run only fills the section's work table.
      CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_sSelect);
      // ExecuteQuery replaces the DataTable's columns and rows with the query result before the
      // grid is bound to it.
      CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sCislo).ExecuteQuery(callaza_sSelect2);
      callaza_sboGrid.DataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sCislo);

      // A grid with no data comes back with one placeholder row whose last column reads "null"; it
      // is removed so it is not counted in totals or checked.
      if (callaza_sboGrid.DataTable.GetValue(callaza_sboGrid.Columns.Count - 1, 0).ToString() == "null")
      {
       callaza_sboGrid.DataTable.Rows.Remove(0);
      }


      // Each column is set up inside its own try, so one failing column skips its remaining setup
      // without stopping the other columns.
      for (int callaza_i = 0; callaza_i < callaza_sboGrid.Columns.Count; callaza_i++)
      {
       try
       {
        callaza_GridColumn = callaza_sboGrid.Columns.Item(callaza_i);

        callaza_sUniqueID = callaza_GridColumn.UniqueID;
        switch (callaza_sUniqueID)
        {
         // Columns "P" and "UZ" share header items across sections, with separate header items for
         // section D.2.
         case "P":
          if (callaza_sSekcia != "D.2") callaza_sColCaption = "CALLAZA_RP";
          else callaza_sColCaption = "CALLAZA_RPD2";
          break;
         case "UZ":
          if (callaza_sSekcia != "D.2") callaza_sColCaption = "CALLAZA_RUZ";
          else callaza_sColCaption = "CALLAZA_RUZD2";

          if (callaza_sSekcia != "B.3.1" && callaza_sSekcia != "D.1" && callaza_sSekcia != "D.2")
          {
           // The grid column is cast through object to EditTextColumn so that its linked object
           // type can be set.
           SAPbouiCOM.EditTextColumn callaza_gEditText = (SAPbouiCOM.EditTextColumn)(object)callaza_GridColumn;
           callaza_gEditText.LinkedObjectType = "30";
          }

          break;
         default:
          // Other columns have their own header item, e.g. section A1, column "4" gives
          // CALLAZA_RA14.
          callaza_sColCaption = "CALLAZA_R" + callaza_sCislo + callaza_sUniqueID;

          try
          {
           // The total item has to be known both to CALLAZA_p_Items and to the SAP form; any
           // failure is swallowed, so the column simply has no total.
           if (CALLAZA_p_Items.CALLAZA_m_Contains("CALLAZA_E" + callaza_sCislo + callaza_sUniqueID) == true)
           {
            callaza_sPol = CALLAZA_p_SboForm.Items.Item("CALLAZA_E" + callaza_sCislo + callaza_sUniqueID).UniqueID;
            // A column takes part in totals only when a total item CALLAZA_E + grid number +
            // column ID exists; this table links that item to its grid.
            callaza_i_htItemsCelkom.Add(callaza_sPol, callaza_sCislo);
           }
          }
          catch
          {
          }
          break;
        }

        // Group database columns DB and UZDB have no header item for their width; they are shown
        // only for group VAT.
        if (callaza_sUniqueID != "DB" && callaza_sUniqueID != "UZDB")
        {
         try
         {
          // The column is one unit narrower than its header item, so the grid lines up with the
          // header items above it.
          callaza_GridColumn.Width = CALLAZA_p_SboForm.Items.Item(callaza_sColCaption).Width - 1;
         }
         catch
         {
          // A column with no matching header item is hidden, so header items decide which columns
          // are visible.
          callaza_GridColumn.Visible = false;
         }
        }
        else
        {
         if (callaza_i_bSkupinovaDPH == false)
         {
          callaza_GridColumn.Visible = false;
         }
        }

        // Alignment and date handling depend on the DataTable column type, not on the grid column.
        callaza_boColumnType = callaza_sboGrid.DataTable.Columns.Item(callaza_sUniqueID).Type;
        // Any type other than undefined, alphanumeric, text or date, such as a number or amount,
        // is right-aligned.
        if (callaza_boColumnType != BoFieldsType.ft_NotDefined && callaza_boColumnType != BoFieldsType.ft_AlphaNumeric && callaza_boColumnType != BoFieldsType.ft_Text && callaza_boColumnType != BoFieldsType.ft_Date)
        {
         callaza_GridColumn.RightJustified = true;
        }

		if (callaza_boColumnType == BoFieldsType.ft_Date)
        {
         // Date columns are listed so that VALIDATE can reject an empty date.
         callaza_i_alGridDateColumns.Add("CALLAZA_G" + callaza_sCislo + callaza_sUniqueID);
        }
       }
       catch
       {
       }
      }

      // Sums every total item of this grid over all its rows: the empty column ID selects all
      // items linked to the grid, and row -1 selects the full sum.
      CALLAZA_m_PrepocetCelkom(callaza_sboitem.FromPane.ToString(), callaza_sCislo, "", -1, 0);
     }
     catch (Exception callaza_errinner)
     {
      // Any section that fails stops the load, and the finally block closes the form.
      callaza_bInit = false;
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_errinner.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
      // Remaining sections are not loaded once one section fails.
      break;
     }

    }

    // Without a parent, the supplementary flag keeps the value it had before.
    if (callaza_i_clsFDDPH21 != null) callaza_i_bDodatocnyKV = callaza_i_clsFDDPH21.CALLAZA_p_DodatocnyKV;
    if (callaza_i_bDodatocnyKV == true)
    {
     // For a supplementary report these three options are locked, so the report type copied from
     // the parent stays as it is.
     CALLAZA_m_SwitchItemEnable("CALLAZA_ODPR", false);
     CALLAZA_m_SwitchItemEnable("CALLAZA_ODPO", false);
     CALLAZA_m_SwitchItemEnable("CALLAZA_ODPD", false);
    }


   }
   catch (Exception callaza_err)
   {
    // The form and method names are put in front of the message, so nested failures read as a
    // chain of method names.
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + callaza_err.Message);
   }
   finally
   {
    // The form is closed on a section error even though the exception itself is caught in the
    // loop.
    if (callaza_bInit == false) CALLAZA_p_SboForm.Close();
   }
  }


/***********************************
* Uloženie súboru vo formáte XML.
***********************************/
 private void CALLAZA_m_SaveToXML()
 {
  // Only thread creation errors land here; errors inside the export are shown by the thread
  // itself.
  try
  {
   // The export runs on a separate STA thread, because a file dialog or COM objects used on it
   // need a single-threaded apartment.
   Thread callaza_thrSaveToXML = new Thread(new ThreadStart(CALLAZA_m_ThreadSaveToXML));
   // The thread is started in the single-threaded apartment state and the method returns at once.
   callaza_thrSaveToXML.SetApartmentState(ApartmentState.STA);
   callaza_thrSaveToXML.Start();
  }
  catch (Exception callaza_err)
  {
   throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SaveToXML :: " + callaza_err.Message);
  }
 }


/***********************************
* Thread pre uloženie súboru vo formáte XML.
***********************************/
 private void CALLAZA_m_ThreadSaveToXML()
  {
   try
   {
    // The status bar message stays up while the export runs and is cleared in the finally block.
    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadSaveToXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
    // While this flag is true the form cannot be closed.
    callaza_i_bThreadSaveToXML = true;


    // The schema is read from the schema folder, with the namespace prefix, the template code and
    // the schema extension making up the file name.
    DataSet callaza_dsSchema = new DataSet();
    CALLAZA_Vykazy callaza_a_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
    callaza_a_clsVykaz.CALLAZA_p_Encoding = callaza_i_sTypVystupu;


    string callaza_sTemplateName = "";
    string callaza_sSlot="";
    callaza_sSlot = "";
    // The template code comes from CALLAZA_ESAB, filled from U_CALLAZA_KSAB of the template row.
    callaza_sTemplateName = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
    callaza_dsSchema.ReadXmlSchema(CALLAZA_p_AddOn.CALLAZA_p_SchemaDirectoryPath + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + callaza_sTemplateName + CALLAZA_p_AddOn.CALLAZA_p_SchemaExtension);

    if (callaza_i_bDodatocnyKV == false)
    {
     foreach(System.Data.DataTable callaza_dataTable in callaza_dsSchema.Tables)
     {
      // The KOpr column is only for supplementary statements, so for a normal one it is taken out
      // of the schema before the XML is built.
      if (callaza_dataTable.Columns.Contains("KOpr") == true)  callaza_dataTable.Columns.Remove("KOpr");
     }
    }

    // The generator gets this form, the template code, the template and output folders and the
    // schema, with KOpr already removed for a normal report.
    callaza_a_clsVykaz.CALLAZA_m_GenerujXMLFromDataSet3(this, callaza_sTemplateName, callaza_i_TemplateDphDir, callaza_i_OutputFdfDir, callaza_dsSchema, null, false, callaza_sSlot, false, 1);
   }
   catch (Exception callaza_err)
   {
    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadSaveToXML :: " + callaza_err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
   }
   finally
   {
    // Cleared in the finally block, so the form can be closed again after a failed export too.
    callaza_i_bThreadSaveToXML = false;
    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
   }
  }


/***********************************
* Prepočítanie.
* 
* callaza_a_sPaneLevel = pane level (charakterizuje grid).
* callaza_a_sGrid = názov gridu.
* callaza_a_sColUID = UniqueID stĺpca.
* callaza_a_iRow = index riadka.
***********************************/
 private bool CALLAZA_m_PrepocetCelkom(string callaza_a_sPaneLevel, string callaza_a_sGrid, string callaza_a_sColUID, int callaza_a_iRow, double callaza_a_dOldValue)
 {
  // Returns false after showing the error and true otherwise. An empty grid selects all grids on
  // the given pane; an empty column selects all total items of each grid; row -1 sums all rows
  // from 0, while a row of 0 or more adjusts one total by that cell's change.
  bool callaza_bOK = true;
  try
  {
   ArrayList callaza_alGrids = new ArrayList();
   ArrayList callaza_alItems = new ArrayList();

   // Pane values are compared as strings, e.g. pane "2" selects every grid whose FromPane is 2.
   if (string.IsNullOrEmpty(callaza_a_sGrid) == true)
   {
    foreach (DictionaryEntry callaza_dictGrids in callaza_i_htGrids)
    {
     if (callaza_dictGrids.Value.ToString() == callaza_a_sPaneLevel) callaza_alGrids.Add(callaza_dictGrids.Key);
    }
   }
   else
   {
    callaza_alGrids.Add(callaza_a_sGrid);
   }


   string callaza_sGrid = "";
   double callaza_dNovaHodnota = 0;
   double callaza_dValue = 0;
   string callaza_sDecimals = "";
   SAPbouiCOM.DataTable callaza_a_boDataTable;

   foreach (object callaza_objKey in callaza_alGrids)
   {
    callaza_sGrid = callaza_objKey.ToString();
    // The DataTable ID is the grid number used as the key in callaza_i_htGrids.
    callaza_a_boDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sGrid);


    if (string.IsNullOrEmpty(callaza_a_sColUID) == true)
    {
     // Totals are found through callaza_i_htItemsCelkom, which only lists items linked while the
     // grid columns were set up in CALLAZA_m_LoadForm.
     foreach (DictionaryEntry callaza_dictItems in callaza_i_htItemsCelkom)
     {
      if (callaza_dictItems.Value.ToString() == callaza_sGrid) callaza_alItems.Add(callaza_dictItems.Key);
     }
    }
    else
    {
     callaza_alItems.Add("CALLAZA_E" + callaza_sGrid + callaza_a_sColUID);
    }

    foreach (object callaza_objItem in callaza_alItems)
    {
     callaza_dNovaHodnota = 0;
     // With a column given, the calculation starts from the item's current value; without one it
     // starts at 0 and the whole column is summed.
     if (string.IsNullOrEmpty(callaza_a_sColUID) == false)
     {
      callaza_dNovaHodnota = CALLAZA_m_ParseDouble(CALLAZA_p_Items[callaza_objItem.ToString()].CALLAZA_p_ValueConverted);
     }

     callaza_sDecimals = callaza_objItem.ToString();
     // The grid column read is the last character of the total item's ID, so a total item must end
     // with its one-character column ID, e.g. CALLAZA_EA14 sums column "4" of grid A1.
     callaza_sDecimals = callaza_sDecimals[callaza_sDecimals.Length - 1].ToString();


     if (callaza_a_iRow > -1)
     {
      // The cell is parsed with double.Parse; the column ID is the last character of the item ID.
      callaza_dValue = double.Parse(callaza_a_boDataTable.GetValue(callaza_sDecimals, callaza_a_iRow).ToString());
      // Only the edited cell changes the total: the old value is taken out and the new one added,
      // e.g. total 100, old 20, new 35 gives 115. No other grid rows are read.
      callaza_dNovaHodnota = callaza_dNovaHodnota - callaza_a_dOldValue + callaza_dValue;
      CALLAZA_p_Items[callaza_objItem.ToString()].CALLAZA_p_ValueConverted = callaza_dNovaHodnota.ToString();
      // With one row given, only the first item in the list is updated; the single-cell path
      // always passes exactly one item.
      break;
     }

     // Full sum, e.g. rows of 10, 20 and 30 give 60; an empty DataTable gives 0.
     for (int callaza_i = 0; callaza_i < callaza_a_boDataTable.Rows.Count; callaza_i++)
     {
      callaza_dValue = double.Parse(callaza_a_boDataTable.GetValue(callaza_sDecimals, callaza_i).ToString());
      callaza_dNovaHodnota = callaza_dNovaHodnota + callaza_dValue;
     }

     // The result is written back as a string through CALLAZA_p_ValueConverted.
     CALLAZA_p_Items[callaza_objItem.ToString()].CALLAZA_p_ValueConverted = callaza_dNovaHodnota.ToString();
    }
   }
  }
  catch (Exception callaza_err)
  {
   callaza_bOK = false;
   CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_PrepocetCelkom :: " + callaza_err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
  }

  return callaza_bOK;
 }


/***********************************
* Kontrola hodnôt
***********************************/
 private bool CALLAZA_m_KontrolaHodnot()
  {
   // Returns true when nothing is wrong, or when the user chooses to go on despite errors that do
   // not involve column 3; returns false otherwise.
   bool callaza_b = true;

   try
   {
    // This status bar message stays until something else replaces it.
    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_21"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

    SAPbouiCOM.DataTable callaza_boDataTable = null;

    string callaza_sSekcia = "";
    string callaza_sCislo = "";
    int callaza_iRow = 0;
    string callaza_sValue = "";
    string callaza_sPopis = "";
    // The separator is empty before the first message and ", " after it, so two errors give
    // "first, second".
    string callaza_sOddelovac = "";

    ArrayList callaza_alChybne = new ArrayList();

    string callaza_sOutputFile = "";

    string callaza_sErrMsg = "";

    DateTime callaza_dtDatum;

    bool callaza_bChyba = false;
    bool callaza_bChybaStlpec3 = false;


    // The error list goes to a text file named after the form in the reports folder, with
    // CALLAZA_m_SetPath building the final name.
    callaza_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName;
    callaza_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");


    // The four header fields CALLAZA_EIC, CALLAZA_ECN, CALLAZA_ESTAT and CALLAZA_EMES must not be
    // empty; all their messages go into one entry.
    callaza_sValue = CALLAZA_p_Items["CALLAZA_EIC"].CALLAZA_p_ValueConverted;
    if (callaza_sValue == "")
    {
     callaza_bChyba = true;
     callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_14");
     callaza_sOddelovac = ", ";
    }


    callaza_sValue = CALLAZA_p_Items["CALLAZA_ECN"].CALLAZA_p_ValueConverted;
    if (callaza_sValue == "")
    {
     callaza_bChyba = true;
     callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_15");
     callaza_sOddelovac = ", ";
    }


    callaza_sValue = CALLAZA_p_Items["CALLAZA_ESTAT"].CALLAZA_p_ValueConverted;
    if (callaza_sValue == "")
    {
     callaza_bChyba = true;
     callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_16");
     callaza_sOddelovac = ", ";
    }


    callaza_sValue = CALLAZA_p_Items["CALLAZA_EMES"].CALLAZA_p_ValueConverted;
    if (callaza_sValue == "")
    {
     callaza_bChyba = true;
     callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_17");
     callaza_sOddelovac = ", ";
    }

    if (callaza_bChyba == true)
    {
     // callaza_iRow counts entries in the error list; the header fields add at most one.
     callaza_iRow++;
     callaza_alChybne.Add(callaza_sErrMsg);
    }


    // Every section row is checked, but only the sections named in the tests below have rules.
    for (int callaza_iValue = 0; callaza_iValue < callaza_i_dtSekcie.Rows.Count; callaza_iValue++)
    {
     callaza_sSekcia = callaza_i_dtSekcie.Rows[callaza_iValue]["Sekcia"].ToString();
     callaza_sCislo = callaza_sSekcia.Replace(".", "");

     SAPbouiCOM.Item callaza_sboitem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_sCislo);
     callaza_boDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sCislo);

     callaza_sValue = "";

     for (int callaza_iRows = 0; callaza_iRows < callaza_boDataTable.Rows.Count; callaza_iRows++)
     {
      // Error flag, description, message and separator are reset for each row, so every faulty row
      // gives its own entry.
      callaza_bChyba = false;
      callaza_sPopis = "";
      callaza_sErrMsg = "";
      callaza_sOddelovac = "";


      // Column "1" holds the partner VAT number, required in A.2, B.2 and B.3.2.
      if (callaza_sSekcia == "A.2" || callaza_sSekcia == "B.2" || callaza_sSekcia == "B.3.2")
      {
       // An empty VAT number in column "1" is reported for A.2, B.2 and B.3.2.
       callaza_sValue = callaza_boDataTable.GetValue("1", callaza_iRows).ToString();
       if (callaza_sValue == "")
       {
        callaza_bChyba = true;
        callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_07");
        callaza_sOddelovac = ", ";
       }
      }


      if (callaza_sSekcia == "A.1" || callaza_sSekcia == "A.2" || callaza_sSekcia == "B.1" || callaza_sSekcia == "B.2" || callaza_sSekcia == "C.1" || callaza_sSekcia == "C.2")
      {
       // Column "2" must not be empty and must not contain a space character.
       callaza_sValue = callaza_boDataTable.GetValue("2", callaza_iRows).ToString();
       if (callaza_sValue == "")
       {
        callaza_bChyba = true;
        callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_08");
        callaza_sOddelovac = ", ";
       }
       else
       {
        if (callaza_sValue.IndexOf(" ") > -1)
        {
         callaza_bChyba = true;
         callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_09");
         callaza_sOddelovac = ", ";
        }
       }
      }

      if (callaza_sSekcia == "A.1" || callaza_sSekcia == "A.2" || callaza_sSekcia == "B.1" || callaza_sSekcia == "B.2")
      {
       // A missing date in column 3 is also flagged and leads to the hard-stop message instead of
       // the question to continue.
       if (callaza_boDataTable.GetValue("3", callaza_iRows) != null)
       {
        // A date that reads as an empty string is treated like a missing one.
        callaza_sValue = callaza_boDataTable.GetValue("3", callaza_iRows).ToString();
        if (callaza_sValue == "")
        {
         callaza_bChybaStlpec3 = true;
         callaza_bChyba = true;
         callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
         callaza_sOddelovac = ", ";
        }
       }
       else
       {
        callaza_bChybaStlpec3 = true;
        callaza_bChyba = true;
        callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_11");
        callaza_sOddelovac = ", ";
       }
      }

      if (callaza_sSekcia == "C.1" || callaza_sSekcia == "C.2")
      {
       // In C.1 and C.2 column "3" follows the same empty and space rules as column "2".
       callaza_sValue = callaza_boDataTable.GetValue("3", callaza_iRows).ToString();
       if (callaza_sValue == "")
       {
        callaza_bChyba = true;
        callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_12");
        callaza_sOddelovac = ", ";
       }
       else
       {
        if (callaza_sValue.IndexOf(" ") > -1)
        {
         callaza_bChyba = true;
         callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_13");
         callaza_sOddelovac = ", ";
        }
       }
      }


      if (callaza_sSekcia == "A.2" || callaza_sSekcia == "C.1")
      {
       // The unit column is "8" in A.2 and "10" in C.1; its number replaces %par1% in the message.
       string callaza_sStplec = (callaza_sSekcia == "A.2") ? "8" : "10";
       callaza_sValue = callaza_boDataTable.GetValue(callaza_sStplec, callaza_iRows).ToString();
       // An empty unit is accepted; only a filled unit must be one of the allowed values.
       if (string.IsNullOrEmpty(callaza_sValue) == false)
       {
        if (callaza_i_alPovoleneMerneJednotky.Contains(callaza_sValue) == false)
        {
         callaza_bChyba = true;
         callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_20").Replace("%par1%", callaza_sStplec);
         callaza_sOddelovac = ", ";
        }
       }
      }

      if (callaza_sSekcia == "A.1" || callaza_sSekcia == "B.1" || callaza_sSekcia == "B.2")
      {
       // Each amount is converted from the SAP number format to the SQL format before it is parsed
       // and compared with zero.
       callaza_sValue = callaza_boDataTable.GetValue("4", callaza_iRows).ToString();
        if (callaza_sValue != "")
        {
         // Amounts in columns 4, 5 and 7 must not be negative in A.1, B.1 and B.2; empty cells are
         // skipped.
         if (CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_sValue)) < 0)
         {
          callaza_bChyba = true;
          callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_22");
          callaza_sOddelovac = ", ";
         }
        }

       callaza_sValue = callaza_boDataTable.GetValue("5", callaza_iRows).ToString();
        if (callaza_sValue != "")
        {
         if (CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_sValue)) < 0)
         {
          callaza_bChyba = true;
          callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_23");
          callaza_sOddelovac = ", ";
         }
        }

       callaza_sValue = callaza_boDataTable.GetValue("7", callaza_iRows).ToString();
        if (callaza_sValue != "")
        {
         if (CALLAZA_p_Bussiness.CALLAZA_m_ParseDecimal(CALLAZA_p_Bussiness.CALLAZA_m_ConvertNumberSapToSql(callaza_sValue)) < 0)
         {
          callaza_bChyba = true;
          callaza_sErrMsg += callaza_sOddelovac + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_24");
          callaza_sOddelovac = ", ";
         }
        }
      }

      if (callaza_bChyba == true)
      {
       // The row description starts with the section and the UZ column value, then adds the
       // columns that identify the row in that section.
       callaza_sValue = callaza_boDataTable.GetValue("UZ", callaza_iRows).ToString();
       callaza_sPopis = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_02") + callaza_sSekcia + ", UZ=" + callaza_sValue;


       switch (callaza_sSekcia)
       {
        case "A.1":
        case "A.2":
        case "B.1":
        case "B.2":
         callaza_sValue = callaza_boDataTable.GetValue("1", callaza_iRows).ToString();
         callaza_sPopis += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sValue;

         callaza_sValue = callaza_boDataTable.GetValue("2", callaza_iRows).ToString();
         callaza_sPopis += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_sValue;

         callaza_sValue = "";
         // A null date in column 3 stays empty in the description.
         if (callaza_boDataTable.GetValue("3", callaza_iRows) != null)
         {
          callaza_sValue = callaza_boDataTable.GetValue("3", callaza_iRows).ToString();
          // "0" and empty are left as they are; other values are turned into dd.MM.yyyy for the
          // error list.
          if (callaza_sValue != "" && callaza_sValue != "0")
          {
           // Convert.ToDateTime parses the text under the current culture before it is formatted
           // again.
           callaza_dtDatum = Convert.ToDateTime(callaza_sValue);
           callaza_sValue = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToFormat(callaza_dtDatum, "dd.MM.yyyy");
          }
         }

         callaza_sPopis += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_05") + callaza_sValue;

         break;
        case "C.1":
        case "C.2":
         callaza_sValue = callaza_boDataTable.GetValue("1", callaza_iRows).ToString();
         callaza_sPopis += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sValue;

         callaza_sValue = callaza_boDataTable.GetValue("2", callaza_iRows).ToString();
         callaza_sPopis += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_04") + callaza_sValue;
         break;
        case "B.3.2":
         callaza_sValue = callaza_boDataTable.GetValue("1", callaza_iRows).ToString();
         callaza_sPopis += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_03") + callaza_sValue;
         break;
       }

       // Each faulty row adds one entry: description, message 06, then the list of its errors.
       callaza_iRow++;
       callaza_alChybne.Add(callaza_sPopis + CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_06") + callaza_sErrMsg);
      }
     }
    }



    // Any error writes the list to a text file and blocks the export; only when column 3 is fine
    // can the user still choose to continue.
    if (callaza_iRow > 0)
    {
     // Any error makes the result false unless the user chooses to go on below.
     callaza_b = false;

     // Without the reports folder the list is not written and only the missing path is shown.
     if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath) == false)
     {
      callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_19");
      callaza_i_sErrMsg += "\r\n";
      callaza_i_sErrMsg += CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath), 1, "", "", "");
     }
     else
     {
      // The file is written first, then the user is asked whether to open it; answer 1, the first
      // button, opens it in Notepad.
      CALLAZA_m_ZapisDoSuboruChybne(callaza_sOutputFile, ref callaza_alChybne);
      callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_01");
      callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", callaza_sOutputFile);

      if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
      {
       try
       {
        // A failure to start Notepad is ignored, so the check still ends normally.
        System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_sOutputFile + "\"");
       }
       catch
       {
       }
      }
     }

     // A column 3 error ends with a message and no choice; any other error lets the user go on.
     if (callaza_bChybaStlpec3 == true)
     {
      CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_18"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
     }
     else
     {
      // Only the first button sets the result back to true, which lets the export start.
      if (CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaHodnot_10"), 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1) callaza_b = true;
     }
    }
   }
   catch (Exception callaza_err)
   {
    callaza_b = false;
    // Setting the flag has no effect once the exception is thrown; the caller gets the wrapped
    // message.
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_KontrolaHodnot :: " + callaza_err.Message);
   }

   return callaza_b;
  }


/***********************************
* Zápis hodnôt do súboru.
***********************************/
 private void CALLAZA_m_ZapisDoSuboruChybne(string callaza_a_sOutputFile, ref ArrayList callaza_a_alChybne)
  {
   // Entries are written one per line in list order: the header field entry first if present, then
   // rows in section order.
   StreamWriter callaza_writer = null;

   try
   {
    // The file is overwritten on each run.
    callaza_writer = new StreamWriter(callaza_a_sOutputFile);

    string callaza_sRow;
    for (int callaza_i = 0; callaza_i < callaza_a_alChybne.Count; callaza_i++)
    {
     callaza_sRow = callaza_a_alChybne[callaza_i].ToString();
     callaza_writer.WriteLine(callaza_sRow);
    }

   }
   catch (Exception callaza_err)
   {
    throw new Exception("CALLAZA_m_ZapisDoSuboruChybne :: " + callaza_err.Message);
   }
   finally
   {
    // The writer is closed even when a write fails, so the file is not left open.
    if (callaza_writer != null) callaza_writer.Close();
   }
  }


/***********************************
* Zobrazenie zoznamu dokladov.
***********************************/
 private void CALLAZA_m_PrintZoznamDokladov()
  {
   try
   {
    // The status bar message is cleared in the finally block, whether the print succeeds or fails.
    CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_02"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

	CALLAZA_TlacDPHZoznamDokladov callaza_TlacDPHZoznamDokladov = new CALLAZA_TlacDPHZoznamDokladov(CALLAZA_p_Bussiness);

    // CALLAZA_p_TemplateDPH gets the template code from CALLAZA_ESAB, and CALLAZA_p_Sablona gets
    // the template copied from the parent.
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_TemplateDPH = CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value;
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_Sablona = callaza_i_sTemplateDPH;
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_NazovFirmy = CALLAZA_p_NazovFirmy;
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_Adresa = CALLAZA_p_Adresa;
    // The template country is fixed to "SK" for this print.
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_StatSablony = "SK";
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_FormNumber = callaza_i_iFormNumber;
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_CasovaZnacka = callaza_i_sCasovaZnacka;
    // The same suffix as in the per-section action code is passed, so the print reads the same
    // kind of data the grids show.
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia2 = callaza_i_sAkcia2;

    // The report type comes from the CALLAZA_ODPR item copied from the parent.
    callaza_TlacDPHZoznamDokladov.CALLAZA_p_DruhVykazu = CALLAZA_p_Items["CALLAZA_ODPR"].CALLAZA_p_Value;
    // Option "2" of CALLAZA_OZDTV1 sends action "E" to the document list print.
    if (CALLAZA_p_Items["CALLAZA_OZDTV1"].CALLAZA_p_Value == "2") callaza_TlacDPHZoznamDokladov.CALLAZA_p_Akcia3 = "E";
    // Amounts are printed in EUR, with the database chosen in the group combo.
    callaza_TlacDPHZoznamDokladov.CALLAZA_m_TlacDPHZoznamDokladovKV(callaza_i_sDatumOd, callaza_i_sDatumDo, callaza_i_sPrepocetCM, "EUR", CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value);
   }
   catch (Exception callaza_err)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_PrintZoznamDokladov :: " + callaza_err.Message);
   }
   finally
   {
    // Runs even when the print throws, so no stale message stays in the status bar.
    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
   }
  }


/***********************************
* Načítanie z XML.
***********************************/
 private void CALLAZA_m_LoadFromXML()
  {
   // Only errors from freezing or starting the thread land here; import errors are shown by the
   // thread.
   try
   {
    // The form stays frozen until the import thread ends and unfreezes it in its finally block.
    CALLAZA_p_SboForm.Freeze(true);
    Thread callaza_thrLoadFromXML = new Thread(new ThreadStart(CALLAZA_m_ThreadLoadFromXML));
    callaza_thrLoadFromXML.SetApartmentState(ApartmentState.STA);
    callaza_thrLoadFromXML.Start();
   }
   catch (Exception callaza_err)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_LoadFromXML :: " + callaza_err.Message);
   }
  }


/***********************************
* Thread pre načítanie z XML.
***********************************/
 private void CALLAZA_m_ThreadLoadFromXML()
  {
   // Both variables are reused later for the section name and the grid number.
   string callaza_sDir = string.Empty;
   string callaza_sFileName = string.Empty;

   try
   {
    // While this flag is true the form cannot be closed.
    callaza_i_bThreadLoadFromXML = true;
    // The output folder from the business layer decides where the file dialog opens.
    callaza_sDir = CALLAZA_p_Bussiness.CALLAZA_m_GetOutputDir();
    // With no output folder set, the dialog opens in the reports folder; a folder that is set but
    // does not exist gives a message and no import.
    if (callaza_sDir.Equals(string.Empty) == true) callaza_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath, CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
    else
    {
     if (CALLAZA_p_Bussiness.CALLAZA_m_DirectoryExists(callaza_sDir) == true) callaza_sFileName = CALLAZA_p_AddOn.CALLAZA_m_OpenFileDialog(callaza_sDir + "\\", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_01") + ".xml", "xml");
     else
     {
      callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "FileDialog", "CALLAZA_m_ThreadSetFile_02");
      CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg.Replace("%par1%", callaza_sDir), 1, "", "", "");
     }
    }


    // An empty file name, from a cancelled dialog or a missing folder, means nothing is imported.
    if (callaza_sFileName.Equals(string.Empty) == false)
    {
     CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ThreadLoadFromXML_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

		CALLAZA_Vykazy callaza_clsVykaz = new CALLAZA_Vykazy(CALLAZA_p_Bussiness);
		// The loader gets this form, the template code, the chosen file and the fixed name
		// "kv_dph_2023".
		callaza_clsVykaz.CALLAZA_m_LoadVykaz2(this, CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value, callaza_sFileName, "kv_dph_2023");


     // Totals are summed again for every section after the import, since the loaded rows replace
     // what the grids held.
     for (int callaza_iCyklus = 0; callaza_iCyklus < callaza_i_dtSekcie.Rows.Count; callaza_iCyklus++)
     {
      callaza_sDir = callaza_i_dtSekcie.Rows[callaza_iCyklus]["Sekcia"].ToString();
      // The path variables are reused here for the section and its grid number.
      callaza_sFileName = callaza_sDir.Replace(".", "");

      // The pane is taken as the section index + 2, so this assumes the sections come in the same
      // order as the panes, starting with A.1 on pane 2.
      CALLAZA_m_PrepocetCelkom((callaza_iCyklus + 2).ToString(), callaza_sFileName, "", -1, 0);
     }

     // Imported rows get black VAT numbers, so colors left from an earlier check do not stay on
     // rows that were replaced.
     CALLAZA_m_OdznacenieICDPH();
    }
   }

   catch (Exception callaza_err)
   {
    CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadLoadFromXML :: " + callaza_err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
   }
   finally
   {
    // Flag, freeze and status bar are reset in the finally block, so a failed import leaves the
    // form usable.
    callaza_i_bThreadLoadFromXML = false;
    CALLAZA_p_SboForm.Freeze(false);
    CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
   }
  }


/***********************************
* Overenie IČ DPH.
***********************************/
 private void CALLAZA_m_OverenieICDPH()
  {
   try
   {
    // %par1% becomes a line break in the question shown before the check.
    callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_03");
    callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
    // The check runs only when the user picks the first button.
    if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
    {
     // Progress items are reset on the calling thread before the check thread starts.
     CALLAZA_m_InitItems();
     Thread callaza_thrOverenieICDPH = new Thread(new ThreadStart(CALLAZA_m_ThreadOverenieICDPH));
     callaza_thrOverenieICDPH.SetApartmentState(ApartmentState.STA);
     callaza_thrOverenieICDPH.Start();
    }
   }
   catch (Exception callaza_err)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OverenieICDPH :: " + callaza_err.Message);
   }
  }


/***********************************
* Thread pre overenie IČ DPH.
***********************************/
 private void CALLAZA_m_ThreadOverenieICDPH()
  {
    // The flag is set before the try block, so the finally block sees it true unless a form close
    // cleared it.
    callaza_i_bThreadOverenieICDPH = true;
    try
    {
     CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);

	 // Check, import and export buttons stay disabled during the check and are enabled again in
	 // the finally block.
	 CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = false;
     CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = false;
     CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = false;

     // Total and done counters for the progress bar.
     long callaza_lInserting = 0;
     long callaza_lInsert = 0;

     ArrayList callaza_alICDPH = new ArrayList();
     SAPbouiCOM.DataTable callaza_boDataTable;
     string callaza_sSekcia = "";
     string callaza_sCislo = "";
     SAPbouiCOM.Item callaza_sboitem = null;
     string callaza_sICDPH;
     ArrayList callaza_alNeplatne = new ArrayList();
     ArrayList callaza_alNeoverene = new ArrayList();

     // The report file name is built from the form name and "_ICDPH_", finished by
     // CALLAZA_m_SetPath.
     string callaza_sOutputFile = CALLAZA_p_AddOn.CALLAZA_p_ReportsDirectoryPath + CALLAZA_p_FormName + "_ICDPH_";
     callaza_sOutputFile = CALLAZA_p_Bussiness.CALLAZA_m_SetPath(callaza_sOutputFile, "txt");


     // First pass: collect the numbers to be checked from every section that has a VAT number in
     // column "1".
     for (int callaza_iCyklus = 0; callaza_iCyklus < callaza_i_dtSekcie.Rows.Count; callaza_iCyklus++)
     {
      // The flag also works as a cancel request: closing the form clears it and every loop stops
      // early.
      if (callaza_i_bThreadOverenieICDPH == false) break;

      callaza_sSekcia = callaza_i_dtSekcie.Rows[callaza_iCyklus]["Sekcia"].ToString();

      switch (callaza_sSekcia)
      {
       case "A.1":
       case "A.2":
       case "B.1":
       case "B.2":
       case "C.1":
       case "C.2":
       case "B.3.2":
        {
         callaza_sCislo = callaza_sSekcia.Replace(".", "");

         if (callaza_i_bThreadOverenieICDPH == true)
         {
          callaza_boDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sCislo);

          callaza_sICDPH = "";

          for (int callaza_iRows = 0; callaza_iRows < callaza_boDataTable.Rows.Count; callaza_iRows++)
          {
           // Empty cells are skipped.
           callaza_sICDPH = callaza_boDataTable.GetValue("1", callaza_iRows).ToString();
           if (callaza_sICDPH != "")
           {
            // Numbers already found valid, by this form or another one, are not checked again.
            if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sICDPH))
            {
             //do nothing
            }
            else
            {
             // Numbers starting with "EU" are not sent to the service and are shown in blue.
             if (callaza_sICDPH.StartsWith("EU"))
             {
              //do nothing
             }
             else
             {
              // Each number is checked once even when it appears in many rows or sections.
              if (callaza_alICDPH.Contains(callaza_sICDPH) == false) callaza_alICDPH.Add(callaza_sICDPH);
             }
            }
           }
          }
         }

         break;
        }
      }
     }


	 // One service instance is used for all numbers.
	 CALLAZA.Base.VatService.CALLAZA_VatService callaza_VatService = new CALLAZA.Base.VatService.CALLAZA_VatService();
     string callaza_sStat = "";
     string callaza_sICDPH2 = "";
     // The maximum is the number of distinct numbers, e.g. five numbers move the bar from 1/5 to
     // 5/5.
     callaza_lInserting = callaza_alICDPH.Count;
     // The message goes to item CALLAZA_EPS, bound in CALLAZA_m_InitItems.
     CALLAZA_m_ProgressMessage(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_04"));
     // The progress handler is attached only for this run and detached in the finally block.
     callaza_Inserting += new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
     foreach (object callaza_objICDPH in callaza_alICDPH)
     {
      // Checked before each service call, so closing the form stops further calls.
      if (callaza_i_bThreadOverenieICDPH == false) break;

      // The first two characters are the country code and the rest goes to the service; a value of
      // two characters or fewer counts as invalid without any call.
      if (callaza_objICDPH.ToString().Length > 2)
      {
       // e.g. "XX123" is split into country "XX" and number "123".
       callaza_sStat = callaza_objICDPH.ToString().Substring(0, 2);
       callaza_sICDPH2 = callaza_objICDPH.ToString().Substring(2, callaza_objICDPH.ToString().Length - 2);

       // The out parameter overwrites callaza_i_sErrMsg on every call, and that value decides
       // between unchecked and invalid.
       if (callaza_VatService.m_CheckVatService(callaza_sStat, callaza_sICDPH2, out callaza_i_sErrMsg) == true)
       {
        // Valid numbers are stored on the add-on, so later checks and other forms skip them.
        CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Add(callaza_objICDPH);
       }
       else
       {
        // A failure that returns an error message means the number could not be checked; no
        // message means the service rejected it.
        if (callaza_i_sErrMsg != "") callaza_alNeoverene.Add(callaza_objICDPH);
        else callaza_alNeplatne.Add(callaza_objICDPH);
       }
      }
      else
      {
       // A value of two characters or fewer goes straight to the invalid list.
       callaza_alNeplatne.Add(callaza_objICDPH);
      }

      // The progress event is raised after every number, whatever its result.
      callaza_lInsert++;
      CALLAZA_InsertingEventArgs callaza_RecordInserted = new CALLAZA_InsertingEventArgs(callaza_lInserting, callaza_lInsert);
      CALLAZA_m_OnInserting(callaza_RecordInserted);
     }


     // These flags record which kinds of numbers the grids contain and decide the final message.
     bool callaza_bNeplatne = false;
     bool callaza_bNeoverene = false;
     bool callaza_bPlatne = false;
     // The form is frozen during recoloring only when the check was not cancelled.
     if (callaza_i_bThreadOverenieICDPH == true)
     {
      CALLAZA_p_SboForm.Freeze(true);
     }

     // Second pass: color every VAT number cell by its result, in the same sections as the first
     // pass.
     for (int callaza_iCyklus = 0; callaza_iCyklus < callaza_i_dtSekcie.Rows.Count; callaza_iCyklus++)
     {
      if (callaza_i_bThreadOverenieICDPH == false) break;

      callaza_sSekcia = callaza_i_dtSekcie.Rows[callaza_iCyklus]["Sekcia"].ToString();


      switch (callaza_sSekcia)
      {
       case "A.1":
       case "A.2":
       case "B.1":
       case "B.2":
       case "C.1":
       case "C.2":
       case "B.3.2":
        {
         callaza_sCislo = callaza_sSekcia.Replace(".", "");
         callaza_sboitem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_sCislo);
         SAPbouiCOM.Grid callaza_sboGrid = ((SAPbouiCOM.Grid)(callaza_sboitem.Specific));
         callaza_boDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sCislo);

         callaza_sICDPH = "";

         // Colors are packed as R | G << 8 | B << 16; black gives 0, red (255, 0, 0) gives 255 and
         // blue (0, 0, 255) gives 16711680.
         int callaza_iColor = (int)System.Drawing.Color.Black.R | (int)System.Drawing.Color.Black.G << 8 | (int)System.Drawing.Color.Black.B << 16;

         for (int callaza_iRows = 0; callaza_iRows < callaza_boDataTable.Rows.Count; callaza_iRows++)
         {
          callaza_sICDPH = callaza_boDataTable.GetValue("1", callaza_iRows).ToString();

          if (callaza_sICDPH != "")
          {
           // A cancel stops the current grid at once, and the section loop stops on its next test.
           if (callaza_i_bThreadOverenieICDPH == false) break;

           if (CALLAZA_p_AddOn.CALLAZA_p_PlatneICDPH.Contains(callaza_sICDPH))
           {
            // Valid numbers are reset to black, clearing any color left from an earlier check.
            callaza_bPlatne = true;
            callaza_iColor = (int)System.Drawing.Color.Black.R | (int)System.Drawing.Color.Black.G << 8 | (int)System.Drawing.Color.Black.B << 16;
            // Cell rows are addressed from 1 while DataTable rows start at 0, hence the +1; column
            // 1 is the VAT number column read as "1".
            callaza_sboGrid.CommonSetting.SetCellFontColor(callaza_iRows + 1, 1, callaza_iColor);
           }
           else
           {
            if (callaza_sICDPH.StartsWith("EU"))
            {
             callaza_iColor = (int)System.Drawing.Color.Blue.R | (int)System.Drawing.Color.Blue.G << 8 | (int)System.Drawing.Color.Blue.B << 16;
             callaza_sboGrid.CommonSetting.SetCellFontColor(callaza_iRows + 1, 1, callaza_iColor);
            }
            else
            {
             if (callaza_alNeoverene.Contains(callaza_sICDPH))
             {
              callaza_bNeoverene = true;
              // Orange font, packed as R | G << 8 | B << 16 like the system colors, marks VAT
              // numbers the service could not check; red marks ones it rejected, so the two groups
              // stay apart in the grid.
              callaza_iColor = 255 | 134 << 8 | 13 << 16;
              callaza_sboGrid.CommonSetting.SetCellFontColor(callaza_iRows + 1, 1, callaza_iColor);
             }
             else
             {
              callaza_bNeplatne = true;
              callaza_iColor = (int)System.Drawing.Color.Red.R | (int)System.Drawing.Color.Red.G << 8 | (int)System.Drawing.Color.Red.B << 16;
              callaza_sboGrid.CommonSetting.SetCellFontColor(callaza_iRows + 1, 1, callaza_iColor);
             }
            }
           }
          }
         }
        }
        break;
      }


     }


     // Success is reported only when at least one number is valid, none are invalid or unchecked,
     // and no cancel came.
     if (callaza_bNeplatne == false & callaza_bPlatne == true && callaza_i_bThreadOverenieICDPH == true && callaza_bNeoverene == false)
     {
      // Message 02 reports that every number was found valid.
      CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_02"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
     }
     else
     {
      // Any invalid or unchecked number leads to the question about the report file.
      if (callaza_bNeplatne || callaza_bNeoverene)
      {

       if (callaza_i_bThreadOverenieICDPH == true)
       {
        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_01");
        // %par3% and %par4% become the invalid and unchecked texts or are emptied; %par1% becomes
        // a line break and %par2% the file path.
        if (callaza_bNeplatne == true) callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_07"));
        else callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par3%", "");

        if (callaza_bNeoverene == true) callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_08"));
        else callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par4%", "");

        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par1%", "\r\n");
        callaza_i_sErrMsg = callaza_i_sErrMsg.Replace("%par2%", callaza_sOutputFile);

        // The file is written only when the user picks the first button, then opened in Notepad.
        if (CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1)
        {
         CALLAZA_m_ZapisDoSuboruICDPH(callaza_sOutputFile, ref callaza_alNeplatne, ref callaza_alNeoverene);

         try
         {
          System.Diagnostics.Process.Start("notepad.exe", "\"" + callaza_sOutputFile + "\"");
         }
         catch
         {
         }
        }
       }
      }
      else
      {
       // Reached when no cell was valid, invalid or unchecked, e.g. all cells empty or all numbers
       // starting with "EU".
       if (callaza_i_bThreadOverenieICDPH == true) CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_06"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageOK, "", "");
      }
     }
    }
    catch (Exception callaza_err)
    {
     CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_ThreadOverenieICDPH :: " + callaza_err.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
    }
    finally
    {
     // When the flag is already cleared the form is closing, so the form is not unfrozen and the
     // buttons are not enabled again.
     if (callaza_i_bThreadOverenieICDPH == true)
     {
      // The export button follows the same rule as in CALLAZA_m_LoadForm: enabled without a
      // parent, otherwise only with rounding on.
      CALLAZA_p_SboForm.Freeze(false);

      callaza_i_bThreadOverenieICDPH = false;

      CALLAZA_p_Items["CALLAZA_BOIC"].CALLAZA_p_SboItem.Enabled = true;
      CALLAZA_p_Items["CALLAZA_BNXML"].CALLAZA_p_SboItem.Enabled = true;
      CALLAZA_p_Items["CALLAZA_BXML"].CALLAZA_p_SboItem.Enabled = (callaza_i_clsFDDPH21 == null || callaza_i_clsFDDPH21.CALLAZA_p_Zaokruhlovanie);
     }
     // The status bar is cleared even when the check was cancelled.
     CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
     // The handler is removed in every case, so a later check does not attach a second one and
     // refresh the progress bar twice.
     callaza_Inserting -= new callaza_InsertingEventHandler(CALLAZA_m_OnOverenieICDPH);
    }
  }


/***********************************
* Odznačenie neplatných IČ DPH.
***********************************/
 private void CALLAZA_m_OdznacenieICDPH()
  {
   try
   {
    ArrayList callaza_alNeplatne = new ArrayList();
    SAPbouiCOM.DataTable callaza_boDataTable;
    string callaza_sSekcia = "";
    string callaza_sCislo = "";
    SAPbouiCOM.Item callaza_sboitem = null;

    // Every section with a VAT number column is visited, the same set the VAT check colors.
    for (int callaza_iCyklus = 0; callaza_iCyklus < callaza_i_dtSekcie.Rows.Count; callaza_iCyklus++)
    {
     callaza_sSekcia = callaza_i_dtSekcie.Rows[callaza_iCyklus]["Sekcia"].ToString();


     switch (callaza_sSekcia)
     {
      case "A.1":
      case "A.2":
      case "B.1":
      case "B.2":
      case "C.1":
      case "C.2":
      case "B.3.2":
       {
        callaza_sCislo = callaza_sSekcia.Replace(".", "");
        callaza_sboitem = CALLAZA_p_SboForm.Items.Item("CALLAZA_G" + callaza_sCislo);
        SAPbouiCOM.Grid callaza_sboGrid = ((SAPbouiCOM.Grid)(callaza_sboitem.Specific));

        callaza_boDataTable = CALLAZA_p_SboForm.DataSources.DataTables.Item(callaza_sCislo);

        // Black packs to 0 in the R | G << 8 | B << 16 form used by the VAT check.
        int callaza_iColor = (int)System.Drawing.Color.Black.R | (int)System.Drawing.Color.Black.G << 8 | (int)System.Drawing.Color.Black.B << 16;
        for (int callaza_iRows = 0; callaza_iRows < callaza_boDataTable.Rows.Count; callaza_iRows++)
        {
         if (callaza_boDataTable.GetValue("1", callaza_iRows).ToString() != "")
         {
          // Only filled cells are reset; grid cell rows start at 1 while DataTable rows start at
          // 0.
          callaza_sboGrid.CommonSetting.SetCellFontColor(callaza_iRows + 1, 1, callaza_iColor);
         }
        }
       }
       break;
     }
    }


   }
   catch (Exception callaza_err)
   {
    throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_OdznacenieICDPH :: " + callaza_err.Message);
   }
  }


/***********************************
* Inicializácia items-ov.
***********************************/
 private void CALLAZA_m_InitItems()
  {
   try
   {
    // The progress message field is bound here, so a VAT check has to start through this method
    // before CALLAZA_m_ProgressMessage is used.
    callaza_i_sboEPS = ((SAPbouiCOM.EditText)(CALLAZA_p_SboForm.Items.Item("CALLAZA_EPS").Specific));
    // Any message left by an earlier check is cleared.
    callaza_i_sboEPS.String = "";

    // The progress bar created in CALLAZA_m_LoadForm is restored and its item emptied before a new
    // check.
    callaza_i_clsProgressBar.CALLAZA_m_Restore();
    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(CALLAZA_p_SboForm, "CALLAZA_EPB", "");
   }
   catch (Exception callaza_err)
   {
    throw callaza_err;
   }
  }


/************************************
* Event formulára.
************************************/
 private void CALLAZA_m_OnOverenieICDPH(object sender, CALLAZA_InsertingEventArgs callaza_EventArgs)
 {
  try
  {
   // Max and current values come from the event, which counts distinct numbers and numbers done so
   // far.
   callaza_i_clsProgressBar.CALLAZA_p_ProgressMaxValue = callaza_EventArgs.CALLAZA_p_InsertingProgressMaxValue;
   callaza_i_clsProgressBar.CALLAZA_p_ProgressCurrentValue = callaza_EventArgs.CALLAZA_p_InsertingProgressCurrentValue;
   callaza_i_clsProgressBar.CALLAZA_m_Refresh();
  }
  catch (Exception callaza_err)
  {
   throw callaza_err;
  }
  finally
  {
   // Setting sender to null only clears the local parameter.
   sender = null;
   // Garbage is collected after each progress step.
   System.GC.Collect();
  }
 }


/***********************************
* Zobrazenie progresného hlásenia.
***********************************/
 private void CALLAZA_m_ProgressMessage(string callaza_a_sMessage)
  {
   // Called from the check thread to show the progress message in CALLAZA_EPS.
   callaza_i_sboEPS.String = callaza_a_sMessage;
  }

/***********************************
* Zápis do súboru.
***********************************/
 private void CALLAZA_m_ZapisDoSuboruICDPH(string callaza_a_sOutputFile, ref ArrayList callaza_a_alNeplatne, ref ArrayList callaza_a_alNeoverene)
  {
   StreamWriter callaza_writer = null;

   try
   {
    // The file is overwritten on each run; the invalid group is written before the unchecked one,
    // each number on its own line.
    callaza_writer = new StreamWriter(callaza_a_sOutputFile);

    string callaza_sRow;
    // The invalid group header is written only when that list has entries; the same holds for the
    // unchecked group.
    if (callaza_a_alNeplatne.Count > 0)
    {
     callaza_sRow = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_09");
     callaza_writer.WriteLine(callaza_sRow);
    }

    for (int callaza_i = 0; callaza_i < callaza_a_alNeplatne.Count; callaza_i++)
    {
     callaza_sRow = callaza_a_alNeplatne[callaza_i].ToString();
     callaza_writer.WriteLine(callaza_sRow);
    }

    if (callaza_a_alNeoverene.Count > 0)
    {
     callaza_sRow = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_OverenieICDPH_10");
     callaza_writer.WriteLine(callaza_sRow);
    }

    for (int callaza_i = 0; callaza_i < callaza_a_alNeoverene.Count; callaza_i++)
    {
     callaza_sRow = callaza_a_alNeoverene[callaza_i].ToString();
     callaza_writer.WriteLine(callaza_sRow);
    }
   }
   catch (Exception callaza_err)
   {
    throw new Exception("CALLAZA_m_ZapisDoSuboruICDPH :: " + callaza_err.Message);
   }
   finally
   {
    // The writer is closed even when a write fails.
    if (callaza_writer != null) callaza_writer.Close();
   }
  }


#region overenie ICO DPH

/************************************
* CALLAZA_m_OnInserting metóda.
************************************/
 private void CALLAZA_m_OnInserting(CALLAZA_InsertingEventArgs callaza_EventArgs)
 {
  // The event is raised only when a handler is attached.
  if (callaza_Inserting != null) callaza_Inserting(this, callaza_EventArgs);
 }

/// <summary>
/// Raised by CALLAZA_m_OnInserting after each number in the VAT check; CALLAZA_m_OnOverenieICDPH is
/// attached only while a check runs.
/// </summary>
public event callaza_InsertingEventHandler callaza_Inserting;
#endregion
#endregion
}
}
