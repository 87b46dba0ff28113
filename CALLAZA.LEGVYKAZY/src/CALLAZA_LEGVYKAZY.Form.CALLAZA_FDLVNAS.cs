/*
 * Drives an SAP Business One settings form whose values live in one main row of the user table
 * CALLAZA_VNAS and in one row per country (CZ, SK, PL) of the user table CALLAZA_VNIC. The
 * constructor reads twelve SQL statements. The form load event then fills the items, establishes
 * any missing row and hides the tabs of countries the licence does not permit. While the user
 * works, the combo, validate and click handlers flag items as changed, and template combos are
 * checked against the licence. Field combos are filled only on their first click. Pressing OK
 * writes the changed items to the main row and splits them by pane into the country rows. Closing
 * deletes any row that was established at load but never saved. The class keeps the country keys,
 * the established flags, the template table, the previous template value and the folder thread
 * flag across these calls.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using SAPbouiCOM;
using CrystalDecisions.CrystalReports.Engine;
using SAPbobsCOM;

using CALLAZA.Base.Configuration;
using CALLAZA.Base.Data;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Other;
using CALLAZA.Base.Record;
using CALLAZA.Base.UserReports;

namespace CALLAZA.LEGVYKAZY
{
    #region CALLAZA_FDLVNAS
    public partial class CALLAZA_FDLVNAS : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region Variable

        /// <summary>
        /// Add-on instance passed to the constructor. The business helper, the licence checks, the
        /// localisation code in CALLAZA_p_CLCEx and the application message boxes are all reached
        /// through it.
        /// </summary>
        protected CALLAZA_AddOn callaza_i_clsAddOn;

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Reads through the add-on field, so it works only after the constructor has assigned that
        /// field. The statement reads in the constructor rely on this.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }

        /// <summary>
        /// Set to true by the constructor and exposed read-only through the property below.
        /// </summary>
        private bool callaza_i_bNoveHeslo;
        public bool callaza_p_bNoveHeslo { get { return callaza_i_bNoveHeslo; } }

        #endregion
      
        /// <summary>
        /// Builds the form on the user table CALLAZA_VNAS and loads twelve statements by index, 0
        /// to 11, from the form's SQL source file. Each index must match the order of the
        /// statements in that file, or every field list and settings query below reads the wrong
        /// data.
        /// </summary>
        public CALLAZA_FDLVNAS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The key of the main settings row is held in the form's primary key item. The three
            // country rows keep their keys in the string fields below instead.
            callaza_i_sUserTableName = "CALLAZA_VNAS";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_bNoveHeslo = true;
            // Filled by the folder dialog thread with the chosen path before it is written into
            // CALLAZA_EOUT.
            callaza_i_sOutFolder = "";
            // Empty means no previous template value is stored. The combo handlers restore this
            // value when a template is refused, so a refusal at load leaves the combo empty.
            callaza_i_sSablonaOld = "";
            // One table holds the CZ, SK and PL rows. Each row is addressed by its own key field
            // below, and a save tags it with U_CALLAZA_KRAJ.
            callaza_i_sUserTableNameNIC = "CALLAZA_VNIC";
            // The country keys start empty. LoadForm fills each one either from the existing row
            // or from the key returned when a new row is established.
            callaza_i_sUserTablePrimaryKeyCZ = "";
            callaza_i_sUserTablePrimaryKeyPL = "";
            callaza_i_sUserTablePrimaryKeySK = "";
            // Maps a combo item UID to a boxed bool that records whether its valid values have
            // already been fetched.
            callaza_i_htItemComboLoad = new Hashtable();

            // This assignment must come before the statement reads below, because
            // CALLAZA_p_Bussiness reaches the helper through this field.
            callaza_i_clsAddOn = callaza_a_clsAddOn;

            // Statement 0 backs the form's data supply in LoadForm. It is read again to fill the
            // items once a new main row has been established.
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 0);
            // Statement 1 is the existence check. LoadForm reads its first column of the first row
            // as a count, where 0 means no settings row.
            callaza_i_sSelectOverenieZaznamu = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 1);
            // Statements 2, 3 and 9 return one row per country. Their key column (CALLAZA_ECNIC@,
            // CALLAZA_EPNIC@, CALLAZA_ESNIC@) holds -1 when that country has no row yet.
            callaza_i_sSelectNastaveniaDPHCZ = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectNastaveniaDPHPL = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 3);
            // Statement 4 is read into a DataTable in LoadForm. The combo handlers filter it on
            // the Kod, Tlacovka and Stat columns.
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 4);
            // Statements 5 to 8 supply the field lists for the lazy combos. The DT pair serves the
            // date combos and the C pair the other field combos, split between document fields and
            // journal entry fields.
            callaza_i_sSelectDocFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectOJDTFieldNameC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectDocFieldNameDT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 7);
            callaza_i_sSelectOJDTFieldNameDT = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 8);
            callaza_i_sSelectNastaveniaDPHSK = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 9);
            // Statement 10 fills the EC combo CALLAZA_CCHEC, but only in a CZ company.
            callaza_i_sSelectVCZEC = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 10);
            // Statement 11 is read only when CALLAZA_CKHDDD is first clicked in a CZ company, to
            // decide whether DateReport stays in its list.
            callaza_i_sSelectFieldExist = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(base.CALLAZA_p_SqlSourceFileName, 11);

            // Each field combo starts as not loaded. Its valid values are fetched from the
            // database on its first click, not at form load. Any combo added to the lazy loading
            // switch must also be added here, or it never loads.
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVDDD", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVDOD", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVDUZ", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVCF", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVOF", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVCFO", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVOFO", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVCUZ", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVOUZ", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVPUZ", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKVIPU", false);
            // The CKH group uses the same four field queries as the CKV group. Only CALLAZA_CKHDDD
            // filters its list after loading.
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHDDD", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHDOD", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHDUZ", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHCF", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHOF", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHCUZ", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHPUZ", false);
            callaza_i_htItemComboLoad.Add("CALLAZA_CKHIPU", false);
        }    
        
        #region CALLAZA_m_FormLoadEvent

        protected override void CALLAZA_m_FormLoadEvent()
        {
            // Settings are loaded and the form mode is chosen before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }   
        #endregion

        #region jakekolivek eventy

        #region eventy provedeny jako prvni - before action = false | form - po ulozeni do databaze + udalosti na formulari

        #region CALLAZA_m_COMBO_SELECT_BeforeActionTRUE        

        /// <summary>
        /// Runs before the combo changes. It remembers the current template value so the After
        /// handler can restore it if the new choice is not licensed.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            #region combo sablony

            // Only the four template combos store their current value. The other combos have
            // nothing to restore, because they are never refused.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB1":
                    callaza_i_sSablonaOld = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    break;
                case "CALLAZA_CSAB4":
                    callaza_i_sSablonaOld = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    break;
                case "CALLAZA_CSAB6":
                    callaza_i_sSablonaOld = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    break;
                case "CALLAZA_CSAB8":
                    callaza_i_sSablonaOld = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                    break;
            }

            #endregion

            // Every combo selection is flagged as changed, so the save passes it to the record
            // update.
            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

            // The base handler assigns BubbleEvent, so it decides whether the selection goes
            // ahead.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region CALLAZA_m_COMBO_SELECT_BeforeActionFALSE

        /// <summary>
        /// After the combo change, a template choice is checked against the licence. If the licence
        /// refuses it, the value stored in the Before handler is restored and ValueChanged is not
        /// set, so the refused template is never saved.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Starts as allowed. A refused template sets it to false inside the switch.
            BubbleEvent = true;

            try
            {
                // Reselecting the value already shown leaves ItemChanged false, so none of the
                // licence checks or description copies run.
                if (pVal.ItemChanged)
                {
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_CSAB1":
                            #region pre status button 1
                            // Finds the template row whose code matches the selected value and
                            // whose Tlacovka equals this button's number, which is 1 here. The
                            // Stat column of that row names the country the template belongs to.
                            if (callaza_i_dtZoznamSablon.Rows.Count > 0 && callaza_i_dtZoznamSablon.Select("Kod='" + base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=1").Length > 0)
                            {
                                // The filter runs a second time to read the row. If several rows
                                // share the code and button number, only the first row's Stat is
                                // checked.
                                string stat = callaza_i_dtZoznamSablon.Select("Kod='" + base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=1")[0]["Stat"].ToString();
                                // A template is allowed if its country is the company's own
                                // localisation, or if module "DPH" plus that country is licensed.
                                // For example, Stat "PL" in a CZ company checks "DPHPL".
                                if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx != stat && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + stat, false, true))
                                {
                                    BubbleEvent = false;
                                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = callaza_i_sSablonaOld;
                                    // This break leaves the switch before ValueChanged is set, so
                                    // the restored value is not treated as an edit.
                                    break;
                                }
                            }

                            // Reached when the list is empty, when the code has no row for button
                            // 1, or when the licence permits the country. A code missing from the
                            // list is therefore accepted without a check.
                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                            #endregion 
                            break;
                        case "CALLAZA_CCFU":
                            #region pre financny urad DPH CZ                             
                            // The tax office description from the combo is copied into its own
                            // edit field, which is saved with it.
                            base.CALLAZA_p_Items["CALLAZA_ECFUP"].CALLAZA_p_Value = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox.Selected.Description;
                            // Both the description field and the combo are flagged, so the save
                            // writes the code and its text together.
                            base.CALLAZA_p_Items["CALLAZA_ECFUP"].CALLAZA_p_ValueChanged = true;
                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;                            
                            #endregion 
                            break;
                        case "CALLAZA_CCPFU":
                            #region pre financny urad prakticke CZ
                            // Same copying as the DPH tax office above, into the description field
                            // of the practical tax office.
                            base.CALLAZA_p_Items["CALLAZA_ECPFUP"].CALLAZA_p_Value = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox.Selected.Description;
                            base.CALLAZA_p_Items["CALLAZA_ECPFUP"].CALLAZA_p_ValueChanged = true;
                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                            #endregion
                            break;
                        case "CALLAZA_CSAB4":
                            #region pre mesiac CZ
                            // Same licence rule as button 1, filtered on Tlacovka=4.
                            if (callaza_i_dtZoznamSablon.Rows.Count > 0 && callaza_i_dtZoznamSablon.Select("Kod='" + base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=4").Length > 0)
                            {
                                string stat = callaza_i_dtZoznamSablon.Select("Kod='" + base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=4")[0]["Stat"].ToString();
                                if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx != stat && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPH" + stat, false, true))
                                {
                                    BubbleEvent = false;
                                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = callaza_i_sSablonaOld;
                                    break;
                                }
                            }

                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                            #endregion
                            break;
                        case "CALLAZA_CCHEC":
                            #region pre EC sekciu CZ
                            // In a CZ company the EC combo drives the hidden edit field, which
                            // holds both the code and its description.
                            base.CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_Value = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
                            // Selected is read after the change, so it holds the new entry's
                            // description.
                            base.CALLAZA_p_Items["CALLAZA_ECHECP"].CALLAZA_p_Value = base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox.Selected.Description;    
                            base.CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_ValueChanged = true;
                            base.CALLAZA_p_Items["CALLAZA_ECHECP"].CALLAZA_p_ValueChanged = true;
                            #endregion 
                            break;
                        case "CALLAZA_CSAB6":
                            #region pre uzavierku spolocne

                            // The CSAB6 licence check restores the old value itself. Only the
                            // bubbling needs to be stopped here.
                            if (!CALLAZA_m_HandleCSAB6())
                            {
                                BubbleEvent = false;  
                                break;
                            }

                            // Reached only when CALLAZA_m_HandleCSAB6 accepted the value: either
                            // the code does not start with "uzmuj", or UZMUJ is licensed.
                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                            
                            #endregion
                            break;
                        case "CALLAZA_CSAB8":
                            #region pre obrat OSS button 8

                            // Filtered on Tlacovka=8. As with the other buttons, a code with no
                            // row in the list passes unchecked.
                            if (callaza_i_dtZoznamSablon.Rows.Count > 0 && callaza_i_dtZoznamSablon.Select("Kod='" + base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=8").Length > 0)
                            {
                                string stat = callaza_i_dtZoznamSablon.Select("Kod='" + base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value + "' AND Tlacovka=8")[0]["Stat"].ToString();

                                // OSS templates are checked against module "OSS" plus the country
                                // even when that country is the company's localisation. The DPH
                                // templates skip the check in that case.
                                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSS" + stat, false, true))
                                {
                                    BubbleEvent = false;
                                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value = callaza_i_sSablonaOld;
                                    break;
                                }
                            }

                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;

                            #endregion
                            break;
                        // Any other combo that changed is flagged without a licence check.
                        default:
                            base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                            break;
                    }
                }
            }
            catch
            {

            }
            finally
            {
                // The stored old value serves one combo change only. Clearing it here keeps it
                // from leaking into the next change.
                callaza_i_sSablonaOld = "";
            }
          
            // The base handler runs after the finally block, so the stored old value is already
            // empty when it runs.
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region CALLAZA_m_VALIDATE_BeforeActionFALSE

        /// <summary>
        /// Marks an item that was edited and then validated as changed. Only flagged items reach
        /// the record updates in the save.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {            
            try
            {               
                if (pVal.ItemChanged)
                {
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                }
            }
            catch
            {

            }
           
            // The base handler is always called, even when flagging threw.
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {                
                #region prepnutie panelov

                // The folder tabs map to pane levels. 1 is reports, 2 is SK, 3 is CZ, 4 is PL, 5
                // is SK quarterly, 6 is the CZ control statement, 7 is CZ OSS and 8 is SK OSS. The
                // save and the licence hiding depend on these same numbers.
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_FVYK":
                        // Switching PaneLevel shows only the items whose pane range covers that
                        // level. This is how each tab's fields appear.
                        base.CALLAZA_p_SboForm.PaneLevel = 1;
                        break;
                    case "CALLAZA_FSK":
                        base.CALLAZA_p_SboForm.PaneLevel = 2;
                        break;
                    case "CALLAZA_FCZ":
                        // The EC visibility is set again each time the CZ tab is opened, not once
                        // at load.
                        base.CALLAZA_p_SboForm.PaneLevel = 3;
                        // In a CZ company the EC value is picked from the combo and the edit field
                        // is hidden. In other localisations it is typed into the edit field and
                        // the combo is hidden.
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
                            base.CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_SboItem.Visible = false;
                        else                        
                            base.CALLAZA_p_Items["CALLAZA_CCHEC"].CALLAZA_p_SboItem.Visible = false;
                        break;
                    case "CALLAZA_FPL":
                        base.CALLAZA_p_SboForm.PaneLevel = 4;
                        break;
                    case "CALLAZA_FSKKV":
                        base.CALLAZA_p_SboForm.PaneLevel = 5;
                        break;
                    case "CALLAZA_FCZKH":
                        base.CALLAZA_p_SboForm.PaneLevel = 6;
                        break;
                    case "CALLAZA_FCZOSS":
                        base.CALLAZA_p_SboForm.PaneLevel = 7;
                        break;
                    case "CALLAZA_FSKOSS":
                        base.CALLAZA_p_SboForm.PaneLevel = 8;
                        break;
                    // The OK button in add or update mode saves through the form's own routine. It
                    // then stops the event, so the standard form save never runs for this form.
                    case "1":
                        // In find or OK mode the OK button falls through to the base handler with
                        // BubbleEvent still true.
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE ||
                            pVal.FormMode == (int)BoFormMode.fm_ADD_MODE)
                        {
                            // Mandatory items are checked first inside this call. If they fail, a
                            // message is shown and nothing is written, but the event is still
                            // stopped.
                            CALLAZA_m_AktualizujNastavenie();
                            BubbleEvent = false;
                        }
                        
                        break;
                    case "CALLAZA_BPASS":
                        // Opens the password form with this form as its parent.
                        CALLAZA_m_AktivujHeslo();
                        break;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception anywhere above is shown to the user, and BubbleEvent keeps the
                // value it had when the exception was thrown.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message);
            }

            // The base handler runs only if this handler did not stop the event.
            if (BubbleEvent)
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                #region specificke udalosti na formulary

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BOUT":
                        // Starts the folder dialog thread and returns at once. The path reaches
                        // CALLAZA_EOUT later, from that thread.
                        CALLAZA_m_SetFolder();
                        break;
                    case "CALLAZA_HSKDPH":
                        // Runs after the press, so the checkbox already holds its new value when
                        // its Y test is made.
                        CALLAZA_m_HandleHSKDPH(pVal.ItemUID);
                        break;      
                }
                #endregion
            }
            catch
            {
            }

            // Runs whether or not the folder or checkbox step threw.
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region CALLAZA_m_FORM_CLOSE_BeforeActionFALSE

        /// <summary>
        /// Records inserted at load to back an empty form are deleted on close if they were never
        /// saved. Closing without saving therefore leaves no blank settings rows. Each flag is
        /// cleared by a successful save.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // The main row is deleted by the key in the primary key item, which LoadForm set
                // from the established record.
                if (callaza_i_bRecordOnlyEstablished)
                    base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);

                if (callaza_i_bRecordOnlyEstablishedCZ)
                    base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyCZ);

                if (callaza_i_bRecordOnlyEstablishedPL)
                    base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyPL);

                if (callaza_i_bRecordOnlyEstablishedSK)
                    base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeySK);
            }
            catch
            {

            }

            // The base close handler runs even if a delete threw.
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region jednoduche eventy

        #region CALLAZA_m_CLICK_BeforeActionFALSE

        /// <summary>
        /// The listed check items are flagged on every click, even a click that leaves the value as
        /// it was. The save then writes their current value.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_HKUP":
                case "CALLAZA_HSKOSS":
                case "CALLAZA_HVSTD":
                case "CALLAZA_HPUNS":
                case "CALLAZA_HKHZR":
                case "CALLAZA_HBPOR":
                case "CALLAZA_HZPKS":
                case "CALLAZA_HKVZR":
                case "CALLAZA_HSKDPH":
                case "CALLAZA_HCSHK":
                case "CALLAZA_HPCM":
                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
                break;
            }

            base.CALLAZA_m_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        
        #endregion

        #endregion

        #endregion

        #region eventy provedeny jako prvni - before action = true | form - pred databazi + procesne udalosti na formulary a nezavisle na tom, ci je form v napevno nastavenych levelneutral, moznost stopnut dalsie spracovanie cez BubbleEvent

        #region CALLAZA_m_FORM_CLOSE_BeforeActionTRUE

        /// <summary>
        /// Closing is blocked while the folder dialog thread is open. That thread writes into this
        /// form's items when the dialog returns.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Close is allowed by default and blocked only while the folder thread runs.
            BubbleEvent = true;
            try
            {                
                if (callaza_i_bThread) 
                    BubbleEvent = false;
            }
            catch
            {

            }

            // The base close handler is skipped while the thread flag holds the close back.
            if (BubbleEvent)
                base.CALLAZA_m_FORM_CLOSE_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        #endregion
       
        #region CALLAZA_m_CLICK_BeforeActionTRUE

        /// <summary>
        /// Fills a field combo from the database on its first click. The flag is then set, so later
        /// clicks do not query again or add duplicate values.
        /// </summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Holds the field check result for CALLAZA_CKHDDD only. It is disposed in the finally
            // block.
            CALLAZA_DataSupply data = null;

            try
            {
                // The table stores boxed bools. Parsing their string form gives the loaded flag.
                if (callaza_i_htItemComboLoad.ContainsKey(pVal.ItemUID) && !Boolean.Parse(callaza_i_htItemComboLoad[pVal.ItemUID].ToString()))
                {
                    // UIDs not in the hashtable, or already marked loaded, skip the switch, so
                    // each combo queries the database at most once per form.
                    switch (pVal.ItemUID)
                    {
                        case "CALLAZA_CKVDDD":
                        case "CALLAZA_CKVDOD":
                            // The valid values come from the combo's query before the flag is set.
                            // If filling throws, the flag stays false and the next click tries
                            // again.
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameDT, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                            break;
                        case "CALLAZA_CKVDUZ":
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameDT, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                            break;
                        case "CALLAZA_CKVCF":
                        case "CALLAZA_CKVOF":
                        case "CALLAZA_CKVCFO":
                        case "CALLAZA_CKVOFO":
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameC, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                            break;
                        case "CALLAZA_CKVCUZ":
                        case "CALLAZA_CKVOUZ":
                        case "CALLAZA_CKVPUZ":
                        case "CALLAZA_CKVIPU":
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameC, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                            break;
                        case "CALLAZA_CKHDDD":
                        case "CALLAZA_CKHDOD":
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameDT, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;

                            // The DateReport choice is kept only in a CZ company where the field
                            // check query returns a countDateReport of 1 or more. Everywhere else
                            // it is removed from the list.
                            if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
                            {
                                // The check query is run only in a CZ company, right after the
                                // list has been filled, so DateReport can be removed at once.
                                data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectFieldExist);
                                // Only the first row is read. For example, a countDateReport of 0
                                // removes DateReport, while 1 or 2 keeps it.
                                if (base.CALLAZA_m_ParseInt(data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["countDateReport"].CALLAZA_p_Value) < 1)
                                {
                                    base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox.ValidValues.Remove("DateReport", BoSearchKey.psk_ByValue);                                   
                                }
                            }
                            else
                            {
                                // Outside CZ, DateReport is removed without querying, so the list
                                // never offers it there.
                                base.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboComboBox.ValidValues.Remove("DateReport", BoSearchKey.psk_ByValue);
                            }

                            break;
                        case "CALLAZA_CKHDUZ":
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameDT, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                            break;
                        case "CALLAZA_CKHCF":
                        case "CALLAZA_CKHOF":
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectDocFieldNameC, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                            break;
                        case "CALLAZA_CKHCUZ":
                        case "CALLAZA_CKHPUZ":
                        case "CALLAZA_CKHIPU":
                            base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item(pVal.ItemUID).Specific, callaza_i_sSelectOJDTFieldNameC, false);
                            callaza_i_htItemComboLoad[pVal.ItemUID] = true;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The field check result is disposed on success and after a rethrow.
                if (data != null)
                    data.Dispose();
            }

            // The base click handler runs after the combo has been filled, so it sees the loaded
            // list.
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #endregion

        #endregion

        #region metody

        #region CALLAZA_m_LoadForm

        /// <summary>
        /// Loads the main settings row and the per-country rows for SK, CZ and PL. If a row is
        /// missing, it is created so the form opens in add mode. Sections the licence does not
        /// permit are hidden. Each later step may switch the form mode again, so the mode left by
        /// the last country step is the one that stands.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // One variable is reused for the queries below. The finally block disposes the result
            // it holds at the end.
            CALLAZA_DataSupply data = null;

            try
            {
                // All six toolbar icons are switched off for this form.
                base.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // Statement 0 becomes the form's data supply. The existing-row branch below
                // refreshes the items from its row 0.
                base.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);              

                #region pokus o dohladanie nastavenia
                
                // Statement 1 decides whether the main settings row exists. With no result rows at
                // all, neither branch runs and the form mode stays unchanged.
                data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectOverenieZaznamu);
                // A first column of 0 from the check query means no settings row exists yet. A
                // blank row is then established and the form opens in add mode.
                if (data.CALLAZA_p_Rows.Count > 0)
                {
                    if (base.CALLAZA_m_ParseInt(data.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value) == 0)
                    {                            
                        #region neexistuje -> pridanie do tabulky nastavenia CALLAZA + zobrazenie formulara v add mode                                                                                    
                       
                        string sPrimaryKeyValue = "";                                                        

                        // Creates the main row and returns its key through sPrimaryKeyValue.
                        CALLAZA_RecordResult recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out sPrimaryKeyValue);

                        if (!recordResult.CALLAZA_p_IsError)
                        {
                            // Marks the row as unsaved, so closing the form without a successful
                            // OK deletes it.
                            callaza_i_bRecordOnlyEstablished = true;                                
                            // The new key is placed in the primary key item before the items are
                            // filled from statement 0.
                            base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = sPrimaryKeyValue;
                            base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastavenia);
                            base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
                           
                        }
                        else
                        {
                            // On failure, only the error text is shown. The flag stays false, so
                            // close deletes nothing, and the form mode is left as it was.
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                        }                            

                        #endregion
                    }
                    else
                    {
                        #region existuje zaznam -> set

                        // An existing row fills the items from row 0 of the data supply, and the
                        // form opens in OK mode.
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                        base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;                            
                        #endregion
                    }
                }

                #endregion

                #region nastavenie pre SK kvartalne zaznamy
                // Only in an SK company are CALLAZA_EDU and CALLAZA_EIC locked, and the SK
                // database combo filled with company names.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK")
                {
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_EDU", false);
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_EIC", false);

                    try
                    {
                        // Only companies on the same database version as the current company are
                        // offered as SK targets. Field 2 is compared to the version, field 0
                        // becomes the value and field 1 becomes the description.
                        SAPbobsCOM.Recordset lrstSBOPomCompanies = base.CALLAZA_p_SboCompany.GetCompanyList();
                
                        // Guarding on RecordCount keeps the do-while from reading fields of an
                        // empty list.
                        if (lrstSBOPomCompanies.RecordCount > 0)
                        {
                            do
                            {
                                if (base.CALLAZA_p_SboCompany.Version.ToString() == lrstSBOPomCompanies.Fields.Item(2).Value.ToString())
                                { 
                                    base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboComboBox.ValidValues.Add(lrstSBOPomCompanies.Fields.Item(0).Value.ToString(), lrstSBOPomCompanies.Fields.Item(1).Value.ToString());
                                }
                                // Moves to the next company until EoF ends the loop.
                                lrstSBOPomCompanies.MoveNext();
                            } while(!lrstSBOPomCompanies.EoF);
                        }

                    }
                    catch
                    {
                        // If reading the company list fails, the SK DPH checkbox and its database
                        // combo are cleared and disabled, and SK OSS is switched off and disabled.
                        base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_Value = false.ToString();
                        base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Value = "";

                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_CSKDB", false);

                        base.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = false.ToString();
                        base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
                    }
                    

                    // A stored CSAB6 template the licence no longer permits is cleared on load.
                    if (!CALLAZA_m_HandleCSAB6())
                    {
                        // CALLAZA_m_HandleCSAB6 has already restored the stored value, which is
                        // empty at load. This line sets the combo to empty as well.
                        base.CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_Value = "";
                    }
                }
                else
                {          
                    // In a CZ or PL company these two fields stay editable, while the SK-only
                    // fields and their labels are disabled and hidden.
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_EDU", true);
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_EIC", true);

                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_ESKN", false);
                    base.CALLAZA_p_Items["CALLAZA_ESKN"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_LSKN"].CALLAZA_p_SboItem.Visible = false;

                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_CSAB6", false);
                    base.CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_LSAB6"].CALLAZA_p_SboItem.Visible = false;

                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_EOR", false);
                    base.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_LOR"].CALLAZA_p_SboItem.Visible = false;

                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_CUJ", false);
                    base.CALLAZA_p_Items["CALLAZA_CUJ"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_LUJ"].CALLAZA_p_SboItem.Visible = false;

                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKDPH", false);
                    base.CALLAZA_p_Items["CALLAZA_HSKDPH"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboItem.Visible = false;

                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_CSKDB", false);
                    base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_SboItem.Visible = false;                      
                }

                #endregion
                
                #region nastavenie pre SK kvartalne zaznamy
                // When SK is neither the localisation nor licensed, the SK tabs are hidden. Their
                // fields on panes 2 and 5 are made optional so hidden fields cannot block the
                // mandatory check on save.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "SK" && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHSK", false, false))
                {
                    // Hiding both SK tabs keeps their panes from being opened through the folder
                    // switch.
                    base.CALLAZA_p_Items["CALLAZA_FSK"].CALLAZA_p_SboItem.Visible = false;                       
                    base.CALLAZA_p_Items["CALLAZA_FSKKV"].CALLAZA_p_SboItem.Visible = false;

                    foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                    {
                        if (item.CALLAZA_p_SboItem.FromPane == 2 ||
                            item.CALLAZA_p_SboItem.FromPane == 5)
                        {
                            item.CALLAZA_p_Mandatory = false;
                        }
                    }
                }
                else
                {
                    // This branch also runs in an SK company without the DPHSK licence. Only the
                    // first row of statement 9 is read.
                    data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastaveniaDPHSK);
                    // A key value of -1 from the SK query means no SK row exists, so one is
                    // established below.
                    if (base.CALLAZA_m_ParseInt(data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["CALLAZA_ESNIC@"].CALLAZA_p_Value) != -1)
                    {
                        // An existing SK row fills the items, and its key is taken from the hidden
                        // key item CALLAZA_ESNIC@ just filled.
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHSK);
                        callaza_i_sUserTablePrimaryKeySK = base.CALLAZA_p_Items["CALLAZA_ESNIC@"].CALLAZA_p_Value;
                        base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                    }
                    else
                    {
                        // Creates the SK row and writes its key straight into the SK key field.
                        CALLAZA_RecordResult recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameNIC, out callaza_i_sUserTablePrimaryKeySK);

                        if (!recordResult.CALLAZA_p_IsError)
                        {
                            // Marks the SK row as unsaved, so close deletes it unless a save
                            // succeeds.
                            callaza_i_bRecordOnlyEstablishedSK = true;                                
                            base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHSK);
                            // Each country step sets the mode again. One new country row therefore
                            // leaves add mode only if no later step sets OK mode.
                            base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                        } 
                    }
                }
                #endregion                    

                #region nastavenie pre CZ
                // CZ follows the same rule as SK: it is shown for the CZ localisation or with the
                // DPHCZ licence.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx != "CZ" && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHCZ", false, false))
                {
                    base.CALLAZA_p_Items["CALLAZA_FCZ"].CALLAZA_p_SboItem.Visible = false;
                    base.CALLAZA_p_Items["CALLAZA_FCZKH"].CALLAZA_p_SboItem.Visible = false;

                    foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                    {
                        if (item.CALLAZA_p_SboItem.FromPane == 3 ||
                            item.CALLAZA_p_SboItem.FromPane == 6)
                        {
                            item.CALLAZA_p_Mandatory = false;
                        }
                    }
                }
                else
                {
                    //test prav na KH CZ
                    if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("KHDPHCZ", false, false))
                    {                            
                        // The CZ tab stays visible. Only the control statement tab (pane 6) is
                        // hidden, and its fields are made optional.
                        base.CALLAZA_p_Items["CALLAZA_FCZKH"].CALLAZA_p_SboItem.Visible = false;

                        foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                        {
                            if (item.CALLAZA_p_SboItem.FromPane == 6)
                            {
                                item.CALLAZA_p_Mandatory = false;
                            }
                        }
                    }

                    data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastaveniaDPHCZ);                        
                    // A key of -1 from statement 2 means no CZ row exists yet.
                    if(base.CALLAZA_m_ParseInt(data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["CALLAZA_ECNIC@"].CALLAZA_p_Value) != -1)
                    {
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHCZ);
                        callaza_i_sUserTablePrimaryKeyCZ = base.CALLAZA_p_Items["CALLAZA_ECNIC@"].CALLAZA_p_Value;
                        base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                    }
                    else
                    {
                        // A new CZ row gets default date fields: TaxDate for incoming, DocDate for
                        // outgoing and RefDate for closing.
                        base.CALLAZA_p_AdditiveValues.Clear();
                        
                        base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_DDIN", callaza_i_sUserTableNameNIC, "U_CALLAZA_DDIN", "TaxDate");
                        base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_DDOUT", callaza_i_sUserTableNameNIC, "U_CALLAZA_DDOUT", "DocDate");
                        base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_DDUZ", callaza_i_sUserTableNameNIC, "U_CALLAZA_DDUZ", "RefDate");
                        
                        // The additive values are passed to the new record, so the three date
                        // defaults are written with it.
                        CALLAZA_RecordResult recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameNIC, out callaza_i_sUserTablePrimaryKeyCZ, null, base.CALLAZA_p_AdditiveValues);

                        if (!recordResult.CALLAZA_p_IsError)
                        {
                            // Marks the CZ row as unsaved, so close deletes it unless a save
                            // succeeds.
                            callaza_i_bRecordOnlyEstablishedCZ = true;
                            base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHCZ);
                            base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                        }
                    }
                }
                #endregion

                #region nastavenie pre EC sekciu

                // In a CZ company the EC combo is filled now and set to the stored EC code,
                // because it is not one of the lazily loaded combos.
                if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ")
                {
                    
                    // CALLAZA_ECIC is locked in a CZ company and editable elsewhere.
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_ECIC", false);

                    base.CALLAZA_m_SetItemValidValuesDB((ComboBox)base.CALLAZA_p_SboForm.Items.Item("CALLAZA_CCHEC").Specific, callaza_i_sSelectVCZEC, false);                        
                    // The combo is set to the code stored in the hidden edit field, matched by
                    // value.
                    base.CALLAZA_p_Items["CALLAZA_CCHEC"].CALLAZA_p_SboComboBox.Select(base.CALLAZA_p_Items["CALLAZA_ECHEC"].CALLAZA_p_Value, BoSearchKey.psk_ByValue);
                }
                else
                {
                    base.CALLAZA_m_SwitchItemEnable("CALLAZA_ECIC", true);
                }

                #endregion

                #region nastavenie pre PL
                // Unlike SK and CZ, PL has no localisation exception. Its tab depends on the DPHPL
                // licence alone.
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHPL", false, false))
                {
                    base.CALLAZA_p_Items["CALLAZA_FPL"].CALLAZA_p_SboItem.Visible = false;

                    foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                    {
                        if (item.CALLAZA_p_SboItem.FromPane == 4)
                        {
                            item.CALLAZA_p_Mandatory = false;
                        }
                    }
                }
                else
                {
                    data = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastaveniaDPHPL);
                    // A key of -1 from statement 3 means no PL row exists yet, so one is
                    // established in the else branch.
                    if (base.CALLAZA_m_ParseInt(data.CALLAZA_p_Rows[0].CALLAZA_p_Columns["CALLAZA_EPNIC@"].CALLAZA_p_Value) != -1)
                    {
                        base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHPL);
                        callaza_i_sUserTablePrimaryKeyPL = base.CALLAZA_p_Items["CALLAZA_EPNIC@"].CALLAZA_p_Value;
                        base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;
                    }
                    else
                    {
                        CALLAZA_RecordResult recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableNameNIC, out callaza_i_sUserTablePrimaryKeyPL);

                        if (!recordResult.CALLAZA_p_IsError)
                        {
                            // Marks the PL row as unsaved, so close deletes it unless a save
                            // succeeds.
                            callaza_i_bRecordOnlyEstablishedPL = true;
                            base.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(callaza_i_sSelectNastaveniaDPHPL);
                            base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_ADD_MODE;
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                        }
                    }
                }
                #endregion

                #region nastavenie pre OSS CZ
                // Without OSSCZ, the CZ OSS tab on pane 7 is hidden and its fields are made
                // optional.
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSCZ", false, false))
                {
                    base.CALLAZA_p_Items["CALLAZA_FCZOSS"].CALLAZA_p_SboItem.Visible = false;

                    foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                    {
                        if (
                            item.CALLAZA_p_SboItem.FromPane == 7
                        )
                        {
                            item.CALLAZA_p_Mandatory = false;
                        }
                    }
                }
                else
                {
                    // With OSS CZ licensed, its three fields are always flagged as changed, so
                    // every save writes them to the CZ row.
                    base.CALLAZA_p_Items["CALLAZA_ECOSSN"].CALLAZA_p_ValueChanged = true;
                    // Because these are flagged at load, they reach the CZ pane filter on every
                    // save even when they were not edited.
                    base.CALLAZA_p_Items["CALLAZA_ECOSSD"].CALLAZA_p_ValueChanged = true;
                    base.CALLAZA_p_Items["CALLAZA_ECOSSS"].CALLAZA_p_ValueChanged = true;
                }
                #endregion

                #region nastavenie pre OSS SK
                // Without OSSSK, the SK OSS tab on pane 8 is hidden and its fields are made
                // optional.
                if (!CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("OSSSK", false, false))
                {
                    base.CALLAZA_p_Items["CALLAZA_FSKOSS"].CALLAZA_p_SboItem.Visible = false;

                    foreach (CALLAZA_Item item in base.CALLAZA_p_Items)
                    {
                        if (
                            item.CALLAZA_p_SboItem.FromPane == 8
                        )
                        {
                            item.CALLAZA_p_Mandatory = false;
                        }
                    }
                }
                else
                {
                    // The same applies to SK OSS. The checkbox handler then sets whether the SK
                    // database combo is mandatory and whether OSS is enabled, based on the loaded
                    // value.
                    base.CALLAZA_p_Items["CALLAZA_ESOSSN"].CALLAZA_p_ValueChanged = true;
                    base.CALLAZA_p_Items["CALLAZA_ESOSSD"].CALLAZA_p_ValueChanged = true;
                    base.CALLAZA_p_Items["CALLAZA_ESOSSS"].CALLAZA_p_ValueChanged = true;
                    // Passes the checkbox UID, so the stored Y value decides whether the SK
                    // database combo is mandatory.
                    CALLAZA_m_HandleHSKDPH("CALLAZA_HSKDPH");
                }
                #endregion

                #region nastavenie combo pre vzorky tlaciva
                // The template list is loaded last. The combo handlers read it to find each
                // template's country.
                callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);
                #endregion

                #region nastavenie pre use multiDimension

                // The value comes from the company administration setting. Only "N" shows the
                // CALLAZA_HPUNS checkbox.
                if (CALLAZA_p_Bussiness.CALLAZA_m_GetOADM("UseMltDims") == "N")
                {
                    base.CALLAZA_p_Items["CALLAZA_HPUNS"].CALLAZA_p_SboItem.Visible = true;
                }

                #endregion

                #region nastavenie pre verziu 9.0

                // The field is shown only for company versions of 900000 and above.
                if (base.CALLAZA_p_SboCompany.Version >= 900000)
                {
                    // For example, a version of 900000 or above shows CALLAZA_HVSTD, while 882000
                    // leaves it as it is.
                    base.CALLAZA_p_Items["CALLAZA_HVSTD"].CALLAZA_p_SboItem.Visible = true;
                }

                #endregion

                // The form always opens on the reports pane, whichever tab was made visible above.
                base.CALLAZA_p_SboForm.PaneLevel = 1;
            }
            catch (Exception ex)
            {

                // Any failure is rethrown with the form name and method prefixed to the message.
                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_LoadForm :: " + ex.Message);
            }
            finally
            {
                if (data != null)
                    data.Dispose();
            }
        }
        #endregion

        #region CALLAZA_m_AktualizujNastavenie

        /// <summary>
        /// Saves the main row first. On success it saves each permitted country's NIC row,
        /// containing only the changed items of that country's panes and tagged with
        /// U_CALLAZA_KRAJ. The form returns to OK mode only if every country update succeeded.
        /// </summary>
        private void CALLAZA_m_AktualizujNastavenie()
        {
            // Receives the text of the first mandatory check failure, which is shown in the else
            // branch.
            string message = "";

            // Items made optional at load, because their tab was hidden, do not block this check.
            if (base.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out message))
            {               
                if (CALLAZA_m_ValidateNastavenie())
                {
                    // The main row receives every changed item. The country rows below receive
                    // only the items on their own panes.
                    CALLAZA_RecordResult recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, base.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value, base.CALLAZA_p_ItemsChanged);

                    // If the main row fails, no country row is written and the form mode is not
                    // changed.
                    if (recordResult.CALLAZA_p_IsError)
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                    else
                    {
                        // After a successful main update, closing no longer deletes the main row.
                        callaza_i_bRecordOnlyEstablished = false;

                        CALLAZA_Items items;

                        // Stays true only if every country update below succeeds.
                        bool bFlag = true;                               
                        #region update pre krajinu CZ
                        // Uses the same condition as the CZ tab's visibility at load, so a row is
                        // written only for a country whose row LoadForm set up.
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "CZ" || CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHCZ", false, false))
                        {                           
                            base.CALLAZA_p_AdditiveValues.Clear();
                            // Tags the row with "CZ" in U_CALLAZA_KRAJ alongside the changed
                            // items.
                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KRAJ", callaza_i_sUserTableNameNIC, "U_CALLAZA_KRAJ", "CZ");

                            // A new collection for each country keeps CZ items out of the SK and
                            // PL updates.
                            items = new CALLAZA_Items(this);

                            foreach (CALLAZA_Item item in base.CALLAZA_p_ItemsChanged)
                            {
                                // An item counts for a country only if it lies on exactly one of
                                // that country's panes. Items that span panes are never written to
                                // a NIC row.
                                if ((item.CALLAZA_p_SboItem.FromPane == 3 && item.CALLAZA_p_SboItem.ToPane == 3) ||
                                    (item.CALLAZA_p_SboItem.FromPane == 6 && item.CALLAZA_p_SboItem.ToPane == 6) ||
                                    (item.CALLAZA_p_SboItem.FromPane == 7 && item.CALLAZA_p_SboItem.ToPane == 7)
                                )
                                {
                                    items.CALLAZA_m_Add(item);
                                }
                            }

                            // Writes to the CZ row by the key LoadForm stored.
                            recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyCZ, items, base.CALLAZA_p_AdditiveValues);
                            
                            if (recordResult.CALLAZA_p_IsError)
                            {
                                // One failed country clears the flag, and the later countries are
                                // still written.
                                bFlag = false;                                
                                
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                            }
                            else
                            {
                                // Closing no longer deletes the CZ row, even if a later country
                                // fails.
                                callaza_i_bRecordOnlyEstablishedCZ = false;

                                // bFlag keeps its value, so an earlier failure still holds back OK
                                // mode.
                                bFlag = 1 == 1 && bFlag;
                            }

                            // Cleared so the "CZ" tag is not passed on to the next country.
                            base.CALLAZA_p_AdditiveValues.Clear();
                        }
                        #endregion

                        #region update pre krajinu SK
                        if (CALLAZA_p_AddOn.CALLAZA_p_CLCEx == "SK" || CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHSK", false, false))
                        {
                            base.CALLAZA_p_AdditiveValues.Clear();
                            // Tags the row with "SK" in U_CALLAZA_KRAJ.
                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KRAJ", callaza_i_sUserTableNameNIC, "U_CALLAZA_KRAJ", "SK");

                            items = new CALLAZA_Items(this);

                            foreach (CALLAZA_Item item in base.CALLAZA_p_ItemsChanged)
                            {
                                // Panes 2, 5 and 8 are the SK, SK quarterly and SK OSS tabs.
                                if ((item.CALLAZA_p_SboItem.FromPane == 2 && item.CALLAZA_p_SboItem.ToPane == 2) ||
                                    (item.CALLAZA_p_SboItem.FromPane == 5 && item.CALLAZA_p_SboItem.ToPane == 5)  ||
                                    (item.CALLAZA_p_SboItem.FromPane == 8 && item.CALLAZA_p_SboItem.ToPane == 8)
                                )
                                {
                                    items.CALLAZA_m_Add(item);
                                }
                            }

                            // Writes to the SK row by the key LoadForm stored.
                            recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeySK, items, base.CALLAZA_p_AdditiveValues);

                            if (recordResult.CALLAZA_p_IsError)
                            {
                                bFlag = false;

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                            }
                            else
                            {
                                // Closing no longer deletes the SK row.
                                callaza_i_bRecordOnlyEstablishedSK = false;

                                bFlag = 1 == 1 && bFlag;
                            }

                            base.CALLAZA_p_AdditiveValues.Clear();
                        }
                        #endregion

                        #region update pre krajinu PL
                        // Uses the same licence-only rule as at load, with no localisation
                        // exception.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("DPHPL", false, false))
                        {
                            base.CALLAZA_p_AdditiveValues.Clear();
                            base.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("U_CALLAZA_KRAJ", callaza_i_sUserTableNameNIC, "U_CALLAZA_KRAJ", "PL");

                            items = new CALLAZA_Items(this);
                          
                            foreach (CALLAZA_Item item in base.CALLAZA_p_ItemsChanged)
                            {
                                // Only pane 4, the PL tab, is copied to the PL row.
                                if ((item.CALLAZA_p_SboItem.FromPane == 4 && item.CALLAZA_p_SboItem.ToPane == 4)
                                )
                                {
                                    items.CALLAZA_m_Add(item);
                                }
                            }

                            recordResult = base.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameNIC, callaza_i_sUserTablePrimaryKeyPL, items, base.CALLAZA_p_AdditiveValues);

                            if (recordResult.CALLAZA_p_IsError)
                            {
                                bFlag = false;

                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(recordResult.CALLAZA_p_ErrorDescription);
                            }
                            else
                            {
                                // Closing no longer deletes the PL row.
                                callaza_i_bRecordOnlyEstablishedPL = false;

                                bFlag = 1 == 1 && bFlag;
                            }

                            base.CALLAZA_p_AdditiveValues.Clear();
                        }
                        #endregion

                        // For example, if CZ saves but SK returns an error, bFlag is false and the
                        // form stays in its add or update mode.
                        if (bFlag)
                            base.CALLAZA_p_SboForm.Mode = BoFormMode.fm_OK_MODE;                        

                        // A changed output folder makes the add-on reload its user reports.
                        if (base.CALLAZA_p_Items["CALLAZA_EOUT"].CALLAZA_p_ValueChanged)
                        {
                            // The add-on's user report handling runs again, because the output
                            // folder has changed.
                            CALLAZA_p_AddOn.CALLAZA_m_HandleUserReports();
                        }
                    }
                    // The data and item values are reloaded after the save attempt whether or not
                    // a country update failed.
                    base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                    // The items are refreshed from row 0 of the reloaded data supply, so they show
                    // what the database now holds.
                    base.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);

                    // set vyberu cisel uctov
                    CALLAZA_p_AddOn.CALLAZA_p_VyberCislaUctov = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("VyberCislaUctov");
                    // Both add-on settings are re-read right after the save, so the add-on uses
                    // the new values without the form being reopened.
                    CALLAZA_p_AddOn.CALLAZA_p_KontrolaOpravneni = CALLAZA_p_Bussiness.CALLAZA_m_GetNastaveniaAddonu("KontrolaOpravneni");
                }                
            }
            else
            {
                // Shows the mandatory check's message. Nothing is written in that case.
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(message);
            }  
        }

        #endregion

        #region CALLAZA_m_AktivujHeslo

        private void CALLAZA_m_AktivujHeslo()
        {
            // Creates the CALLAZA_FPASS form with this form as its parent object.
            CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FPASS", this);
        } 
        #endregion

        #region CALLAZA_m_SetFolder()

        /// <summary>
        /// The folder dialog runs on its own thread, because the dialog needs a single threaded
        /// apartment. Close is blocked until the thread resets its flag.
        /// </summary>
        private void CALLAZA_m_SetFolder()
        {
            try
            {
                Thread thrSetFolder = new Thread(CALLAZA_m_ThreadSetFolder);
                // The apartment must be set before Start. It cannot be changed once the thread has
                // started.
                thrSetFolder.SetApartmentState(ApartmentState.STA);
                // The handler returns at once. The thread flag is set only when the thread body
                // starts running.
                thrSetFolder.Start();
            }
            catch (Exception ex)
            {

                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_SetFolder :: " + ex.Message);
            }
        }

        private void CALLAZA_m_ThreadSetFolder()
        {
            try
            {
                // This flag is read by the close handler. The finally block clears it on every
                // path, including failure.
                callaza_i_bThread = true;

                // Opens the folder dialog at the desktop, with the caption of the CALLAZA_LOUT
                // label passed along. The chosen path is returned as a string.
                callaza_i_sOutFolder = CALLAZA_p_AddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Desktop, base.CALLAZA_p_Items["CALLAZA_LOUT"].CALLAZA_p_SboStaticText.Caption);

                // The path is written into CALLAZA_EOUT by the business helper, which reaches the
                // form object.
                CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(base.CALLAZA_p_SboForm, "CALLAZA_EOUT", callaza_i_sOutFolder);
            }
            catch (Exception ex)
            {

                // The error is shown from the worker thread together with the helper's cancel
                // text.
                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_ThreadSetFolder :: " + ex.Message, 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel);
            }
            finally
            {
                callaza_i_bThread = false;
            }
        }
        #endregion

        #region CALLAZA_m_ValidateNastavenie()

        private bool CALLAZA_m_ValidateNastavenie()
        {
            bool bValidate = false;

            try
            {
                
                bValidate = true;
            }
            catch (Exception ex)
            {

                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_ValidateNastavenie :: " + ex.Message);
            }

            return bValidate;
        }
        #endregion

        #region CALLAZA_m_IsValidField

        private bool CALLAZA_m_IsValidField(ComboBox callaza_a_sboComboBox, ref string callaza_a_sSelectDocField)
        {
            bool callaza_a_bIsValid = false;

            try
            {
                base.CALLAZA_m_SetItemValidValuesDB(callaza_a_sboComboBox, callaza_a_sSelectDocField, true);            
            }
            catch (Exception ex)
            {

                throw new Exception(base.CALLAZA_p_FormName + ".CALLAZA_m_IsValidField :: " + ex.Message);
            }        

            return callaza_a_bIsValid;
        }

        #endregion

        #region CALLAZA_m_HandleHSKDPH()

        /// <summary>
        /// A checked box ("Y") makes the SK database combo mandatory and uses its label as the
        /// error text. It also enables SK OSS. An unchecked box makes the combo optional and turns
        /// SK OSS off and disables it.
        /// </summary>
        private void CALLAZA_m_HandleHSKDPH(string callaza_a_sItemUID)
        {
            // Only the exact value "Y" counts as checked. Any other value takes the else branch.
            if (base.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value == "Y")
            {
                // The label caption becomes the message shown when the mandatory check fails on an
                // empty SK database combo.
                base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_MandatoryErrMsg = base.CALLAZA_p_Items["CALLAZA_LSKDB"].CALLAZA_p_SboStaticText.Caption;
                base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Mandatory = true;

                base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", true);
            }
            else
            {
                base.CALLAZA_p_Items["CALLAZA_CSKDB"].CALLAZA_p_Mandatory = false;

                // SK OSS is switched off before being disabled, so a disabled OSS checkbox never
                // stays on.
                base.CALLAZA_p_Items["CALLAZA_HSKOSS"].CALLAZA_p_Value = false.ToString();
                base.CALLAZA_m_SwitchItemEnable("CALLAZA_HSKOSS", false);
            }
        }

        #endregion

        #region CALLAZA_m_HandleCSAB6

        /// <summary>
        /// Templates whose code starts with "uzmuj" need the UZMUJ licence. A refused one is
        /// replaced by the value stored before the change, which is empty at load. Any error also
        /// counts as refused.
        /// </summary>
        private bool CALLAZA_m_HandleCSAB6()
        {
            // Starts as accepted. Codes that do not start with "uzmuj" are never checked.
            bool bFlag = true;

            try
            {
                // The prefix test is case-sensitive, so a code that starts with "UZMUJ" passes
                // without a licence check.
                if (base.CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_Value.StartsWith("uzmuj") &&  !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true))
                {
                    bFlag = false;

                    // Restores the value stored by the combo Before handler. At load that value is
                    // empty, which clears the combo.
                    base.CALLAZA_p_Items["CALLAZA_CSAB6"].CALLAZA_p_Value = callaza_i_sSablonaOld;
                }
            }
            catch (Exception ex)
            {

                // An exception counts as a refusal, so the caller stops the event or clears the
                // combo.
                bFlag = false;

                base.CALLAZA_p_SboApplication.MessageBox(base.CALLAZA_p_FormName + ".CALLAZA_m_HandleCSABPermitted: " + ex.Message);
            }

            return bFlag;
        }

        #endregion

        #endregion
    }

    #endregion
}
