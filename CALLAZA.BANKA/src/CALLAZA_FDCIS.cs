using CALLAZA.Base;
using System;
using System.Collections;
using System.Linq;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using SAPbouiCOM;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CALLAZA.BANKA
{
    #region CLASS
    /// <summary>
    /// Třída přebírá data z třídy CALLAZA_FZCIS.
    /// </summary>
    public class CALLAZA_FDCIS : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private bool callaza_i_bPriznakCALLAZA;
        private string callaza_i_sKodUID, callaza_i_sKodUID2, callaza_i_sKodUID3, callaza_i_sKodUID4, callaza_i_sNameSpace, callaza_i_sSelectCurrType,
           callaza_i_sSelectExistPolozka, callaza_i_sSelectPocet, callaza_i_sSelectPocetDFD, callaza_i_sSelectPolozky, callaza_i_sSelectVV_ODSC;

        #region PRIVATE
        /// <summary>
        /// Evidované formuláře u addonu.
        /// </summary>
        private CALLAZA_AddOn callaza_i_clsAddOn = null;
        /// <summary>
        /// Evidovaný formulář.
        /// </summary>
        private CALLAZA_FZCIS callaza_i_clsFZCIS = null;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Konstructor
        /// </summary>
        public CALLAZA_FDCIS(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            this.callaza_i_sFormName = "CALLAZA_FDCIS";
            this.callaza_i_sErrMsg = String.Empty;
            this.callaza_i_sUserTableName = "";
            this.callaza_i_sNameSpace = "WELRILIO_";
            this.callaza_i_sKodUID = "";
            this.callaza_i_sKodUID2 = "";
            this.callaza_i_sKodUID3 = "";
            this.callaza_i_sKodUID4 = "";
            this.callaza_i_sSelectPocet = "";
            this.callaza_i_sSelectPolozky = "";
            this.callaza_i_sSelectExistPolozka = "";
            this.callaza_i_sSelectPocetDFD = "";
            this.callaza_i_sSelectCurrType = "";
            this.callaza_i_sSelectVV_ODSC = "";
            this.callaza_i_clsAddOn = callaza_a_clsAddOn;
            this.CALLAZA_m_SettingParentObjects();
            this.CALLAZA_m_SettingFormSelects();
        }
        /// <summary>
        /// Naplní objekty vztahy k rodičům.
        /// </summary>
        private void CALLAZA_m_SettingParentObjects()
        {
            // The parent is matched by its full type name, so only a CALLAZA_FZCIS parent is
            // captured. For any other parent, callaza_i_clsFZCIS stays null and most of the logic
            // is skipped.
            if (this.CALLAZA_p_ParentObject != null && this.CALLAZA_p_ParentObject.GetType().FullName == "CALLAZA.BANKA.CALLAZA_FZCIS")
            {
                this.callaza_i_clsFZCIS = (CALLAZA_FZCIS)this.CALLAZA_p_ParentObject;
            }
        }
        /// <summary>
        /// Naplní odpovídající select.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            if (this.callaza_i_clsFZCIS != null)
            {
                // Queries are loaded only for register code PYM. For other codes they stay empty
                // strings, so the Replace calls later produce empty queries.
                if (this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "PYM")
                {
                    this.callaza_i_sSelectPocet = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 1);
                    this.callaza_i_sSelectPolozky = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 2);
                    this.callaza_i_sSelectExistPolozka = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 3);
                    this.callaza_i_sSelectPocetDFD = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 4);
                    this.callaza_i_sSelectCurrType = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 5);
                    // Query 91 supplies the valid values for the bank code combo CALLAZA_CBC1.
                    this.callaza_i_sSelectVV_ODSC = this.CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(this.CALLAZA_p_SqlSourceFileName, 91);
                }
            }
        }
        #endregion

        #region PROPERTY
        /// <summary>
        /// AddOn - evidovaný příslušný AddOn.
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }
        /// <summary>
        /// CALLAZA_Bussiness - evidovaná Business třída
        /// příslušného AddOnu.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                return callaza_i_clsAddOn.CALLAZA_p_Bussiness;
            }
        }
        #endregion

        #region EVENTS
        /// <summary>
        /// Happens when before load CALLAZA_Form.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form is set up before the base load runs.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }
        /// <summary>
        /// Happens when doing a user event COMBO_SELECT before native event.
        /// </summary>
        /// <param name="pVal">The information about the event.</param>
        /// <param name="BubbleEvent">Parameter determines whether an event
        /// be passed to SBO when return from the handler.
        /// If BubbleEvent = True, an event is passed to SBO
        /// If BubbleEvent = False, an event is not passed to SBO</param>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items are flagged as changed so that the add path, which saves only
                // CALLAZA_p_ItemsChanged, includes them.
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items.CALLAZA_m_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }
                string sSelect = "";
                switch (pVal.ItemUID)
                {                    
                    case "CALLAZA_CFC1":
                        if (pVal.ItemChanged)
                        {
                            CALLAZA_p_Items.CALLAZA_m_Item("CALLAZA_EFD1").CALLAZA_p_ValueConverted = CALLAZA_p_Items.CALLAZA_m_Item(pVal.ItemUID).CALLAZA_p_SboComboBox.Selected.Description;
                            // The currency type depends on both the direction combo
                            // (callaza_i_sKodUID) and the newly chosen currency. It is looked up
                            // again on every change, and the currency description is copied to
                            // CALLAZA_EFD1.
                            sSelect = this.callaza_i_sSelectCurrType.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID).CALLAZA_p_ValueConverted));
                            sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_m_SqlValue(this.CALLAZA_p_Items.CALLAZA_m_Item(pVal.ItemUID).CALLAZA_p_ValueConverted));
                            this.CALLAZA_p_Items.CALLAZA_m_Item("CALLAZA_CCT1").CALLAZA_p_ValueConverted = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                        }
                        break;
                    case "CALLAZA_CDIR1":
                        if (pVal.ItemChanged)
                        {
                            sSelect = this.callaza_i_sSelectCurrType.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID).CALLAZA_p_ValueConverted));
                            sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_m_SqlValue(this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID2).CALLAZA_p_ValueConverted));
                            this.CALLAZA_p_Items.CALLAZA_m_Item("CALLAZA_CCT1").CALLAZA_p_ValueConverted = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                        }
                        break;
                    case "CALLAZA_CBC1":
                        if (pVal.ItemChanged)
                        {
                            CALLAZA_p_Items.CALLAZA_m_Item("CALLAZA_EBN1").CALLAZA_p_ValueConverted = CALLAZA_p_Items.CALLAZA_m_Item(pVal.ItemUID).CALLAZA_p_SboComboBox.Selected.Description;
                        }
                        break;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Happens when doing a user event GOT_FOCUS before native event.
        /// </summary>
        /// <param name="pVal">The information about the event.</param>
        /// <param name="BubbleEvent">Parameter determines whether an event
        /// be passed to SBO when return from the handler.
        /// If BubbleEvent = True, an event is passed to SBO
        /// If BubbleEvent = False, an event is not passed to SBO</param>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Items whose UID contains "CALLAZA_M" are never recorded as the focused item. The
                // check is skipped until the item collection is filled.
                if (this.CALLAZA_p_Items.CALLAZA_m_Count > 0 && pVal.ItemUID.IndexOf("CALLAZA_M") == -1)
                {
                    this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items.CALLAZA_m_Item(pVal.ItemUID);
                }
            }
            catch
            {
            }
            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Happens when doing a user event VALIDATE before native event.
        /// </summary>
        /// <param name="pVal">The information about the event.</param>
        /// <param name="BubbleEvent">Parameter determines whether an event
        /// be passed to SBO when return from the handler.
        /// If BubbleEvent = True, an event is passed to SBO
        /// If BubbleEvent = False, an event is not passed to SBO</param>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemChanged)
                {
                    CALLAZA_p_Items.CALLAZA_m_Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }
            }
            catch
            {
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Happens when doing a user event ITEM_PRESSED before native event.
        /// </summary>
        /// <param name="pVal">The information about the event.</param>
        /// <param name="BubbleEvent">Parameter determines whether an event
        /// be passed to SBO when return from the handler.
        /// If BubbleEvent = True, an event is passed to SBO
        /// If BubbleEvent = False, an event is not passed to SBO</param>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Item "1" is the standard OK/Add button. The save runs in the before-action
                // phase, and only when the parent's pressed flag agrees with the form's current
                // mode.
                if (pVal.ItemUID == "1" && this.callaza_i_clsFZCIS != null)
                {
                    if (this.callaza_i_clsFZCIS.CALLAZA_p_PressedADD && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_ADD_MODE)
                    {
                        this.CALLAZA_m_ADDCiselnik();
                    }
                    else if (this.callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY && pVal.FormMode == (int)SAPbouiCOM.BoFormMode.fm_UPDATE_MODE)
                    {
                        this.CALLAZA_m_MODIFYCiselnik();
                    }
                }
            }
            catch { }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }
        /// <summary>
        /// Happens when doing a user event FORM_CLOSE before native event.
        /// </summary>
        /// <param name="pVal">The information about the event.</param>
        /// <param name="BubbleEvent">Parameter determines whether an event
        /// be passed to SBO when return from the handler.
        /// If BubbleEvent = True, an event is passed to SBO
        /// If BubbleEvent = False, an event is not passed to SBO</param>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The caller reference is cleared before the base handles the close.
            this.CALLAZA_p_CallerForm = null;
            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Načte FDCIS.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
                // The flag is cleared first and set only for PYM. It decides which duplicate rules
                // apply in the add and modify methods.
                this.callaza_i_bPriznakCALLAZA = false;
                if (this.callaza_i_clsFZCIS != null)
                {
                    if (this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "PYM")
                    {
                        this.callaza_i_sKodUID = "CALLAZA_CDIR1";
                        this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID).CALLAZA_p_MandatoryErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_101");
                        this.callaza_i_sKodUID2 = "CALLAZA_CFC1";
                        this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID2).CALLAZA_p_MandatoryErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_102");
                        this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID2).CALLAZA_p_Mandatory = true;
                        this.callaza_i_sKodUID3 = "CALLAZA_CBC1";
                        this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID3).CALLAZA_p_MandatoryErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_LoadForm_103");
                        this.CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID3).CALLAZA_p_Mandatory = true;
                        this.CALLAZA_p_SboForm.PaneLevel = 1;

                        this.callaza_i_bPriznakCALLAZA = true;
                        this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.CALLAZA_m_Item("CALLAZA_CDIR1").CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CDIR1", false);
                        this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.CALLAZA_m_Item("CALLAZA_CCT1").CALLAZA_p_SboComboBox, this.callaza_i_sFormName, "CALLAZA_CCT1", false);
                        this.CALLAZA_m_SetItemValidValuesDB(this.CALLAZA_p_Items.CALLAZA_m_Item("CALLAZA_CBC1").CALLAZA_p_SboComboBox, this.callaza_i_sSelectVV_ODSC, false);
                    }
                    
                    // The table name is built from the namespace, the add-on prefix and the
                    // register code. This must happen before the mode branches, because the save
                    // methods write to this table.
                    this.callaza_i_sUserTableName = this.callaza_i_sNameSpace + CALLAZA_p_AddOn.CALLAZA_p_AddOnPrefix + this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika;
                    // This depends on callaza_i_sKodUID having been set above. For codes other
                    // than PYM it is still "", so the item lookup uses an empty UID.
                    this.CALLAZA_p_Items.CALLAZA_m_Item(this.callaza_i_sKodUID).CALLAZA_p_Mandatory = true;
                    ArrayList clsArrayListUIDs = new ArrayList();
                    if (this.callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY)
                    {
                        string sSelect = "";
                        if (this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "PYM")
                        {
                            clsArrayListUIDs.Add(callaza_i_sKodUID2);
                            clsArrayListUIDs.Add(callaza_i_sKodUID3);
                            // When editing, currency and bank code are locked, which makes
                            // direction the only part of the combination the user can change.
                            this.CALLAZA_m_SwitchItemsEnable(clsArrayListUIDs, false);
                        }
                        sSelect = this.callaza_i_sSelectPolozky.Replace("callaza_parameter", this.CALLAZA_m_SqlValue(this.callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik));
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_SetItemsValuesFromRecord(sSelect);
                        this.CALLAZA_m_ModeUpdate();
                    }
                    else if (this.callaza_i_clsFZCIS.CALLAZA_p_PressedADD)
                    {
                        if (this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "PYM")
                        {
                            // A new entry starts with direction "O".
                            this.CALLAZA_p_Items.CALLAZA_m_Item(this.callaza_i_sKodUID).CALLAZA_p_ValueConverted = "O";
                            this.CALLAZA_p_Items.CALLAZA_m_Item(this.callaza_i_sKodUID2).CALLAZA_p_SboItem.Enabled = true;
                            this.CALLAZA_p_Items.CALLAZA_m_Item(this.callaza_i_sKodUID3).CALLAZA_p_SboItem.Enabled = true;
                        }
                        this.CALLAZA_m_ModeAdd();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Přidá ciselnik.
        /// </summary>
        private void CALLAZA_m_ADDCiselnik()
        {
            string sMessage = "";
            if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMessage))
            {
                try
                {
                    string sKodItem = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID).CALLAZA_p_ValueConverted;
                    string sIDItem = "";
                    string sKodItem2 = "";
                    string sKodItem3 = "";
                    if (this.callaza_i_sKodUID2 != "")
                    {
                        sIDItem = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID2).CALLAZA_p_ValueConverted;
                    }
                    if (this.callaza_i_sKodUID3 != "")
                    {
                        sKodItem2 = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID3).CALLAZA_p_ValueConverted;
                    }
                    if (this.callaza_i_sKodUID4 != "")
                    {
                        sKodItem3 = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID4).CALLAZA_p_ValueConverted;
                    }
                    if (sKodItem != "")
                    {
                        bool bSave = false;
                        string sSelect;
                        string sValue;
                        int iPocet = 0;
                        sSelect = this.callaza_i_sSelectPocet.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(sKodItem));
                        // The four placeholders are replaced in order 1 to 4. Each name is a
                        // prefix of none of the others here, but adding a callaza_parameter10
                        // would be partly rewritten by the replacement for callaza_parameter1.
                        sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_m_SqlValue(sIDItem));
                        sSelect = sSelect.Replace("callaza_parameter3", this.CALLAZA_m_SqlValue(sKodItem2));
                        sSelect = sSelect.Replace("callaza_parameter4", this.CALLAZA_m_SqlValue(sKodItem3));
                        sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                        int iNumber = this.CALLAZA_m_ParseInt(sValue);
                        // bSave can become true only inside this block, so with no parent form
                        // nothing is ever saved. The user then gets the duplicate error message.
                        if (this.callaza_i_clsFZCIS != null)
                        {
                            if (this.callaza_i_bPriznakCALLAZA)
                            {
                                // With callaza_i_bPriznakCALLAZA set, an existing combination
                                // (iNumber > 0) may still be saved, but only if the second count
                                // finds related rows. Without the flag, any existing combination
                                // blocks the save.
                                if (iNumber > 0)
                                {
                                    sSelect = this.callaza_i_sSelectPocetDFD.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(sKodItem));
                                    sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_m_SqlValue(sIDItem));
                                    sSelect = sSelect.Replace("callaza_parameter3", this.CALLAZA_m_SqlValue(sKodItem2));
                                    sSelect = sSelect.Replace("callaza_parameter4", this.CALLAZA_m_SqlValue(sKodItem3));
                                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                                    iPocet = this.CALLAZA_m_ParseInt(sValue);
                                    if (iPocet > 0)
                                    {
                                        bSave = true;
                                    }
                                }
                                else
                                {
                                    bSave = true;
                                }
                            }
                            else
                            {
                                if (iNumber == 0)
                                {
                                    bSave = true;
                                }
                            }
                        }
                        if (bSave)
                        {
                            if (this.callaza_i_clsFZCIS != null && this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika == "PYM")
                            {
                                // The permission check for module PLPR runs only after the
                                // duplicate test passes. It can still turn bSave back to false,
                                // and in that case no message is shown here.
                                bSave = this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("PLPR", sIDItem, CALLAZA_DEMO.CALLAZA_p_UseDemo, true);
                            }
                            if (bSave)
                            {
                                CALLAZA_RecordResult clsCALLAZA_RecordResult;
                                // iPocet is still 0 when no existing row was found, when the
                                // second count returned 0, or when callaza_i_bPriznakCALLAZA is
                                // false. In those cases a new row is inserted. A positive count
                                // reuses the existing row and updates it instead.
                                if (iPocet == 0)
                                {
                                    string sBEID = "";
                                    // Only the changed items are written. The new key comes back
                                    // through sBEID and is copied to the primary key item when the
                                    // insert succeeds.
                                    clsCALLAZA_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(this.callaza_i_sUserTableName, out sBEID, this.CALLAZA_p_ItemsChanged, null);
                                    if (clsCALLAZA_RecordResult.CALLAZA_p_IsError)
                                    {
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsCALLAZA_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                    }
                                    else
                                    {
                                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sBEID;

                                        if (this.callaza_i_clsFZCIS != null)
                                        {
                                            this.callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                            this.callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                                        }
                                    }
                                    // The parent's ADD flag and selected ID are cleared and the
                                    // form closes even when the insert failed. Only the refresh is
                                    // skipped in that case.
                                    if (this.callaza_i_clsFZCIS != null)
                                    {
                                        this.callaza_i_clsFZCIS.CALLAZA_p_PressedADD = false;
                                        this.callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
                                    }
                                    this.CALLAZA_p_SboForm.Close();
                                }
                                else
                                {
                                    sSelect = this.callaza_i_sSelectExistPolozka.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(sKodItem));
                                    sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_m_SqlValue(sIDItem));
                                    sSelect = sSelect.Replace("callaza_parameter3", this.CALLAZA_m_SqlValue(sKodItem2));
                                    sSelect = sSelect.Replace("callaza_parameter4", this.CALLAZA_m_SqlValue(sKodItem3));
                                    sValue = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(sSelect);
                                    // The key comes from a lookup of the existing combination. If
                                    // the lookup returns nothing, the update below runs with
                                    // whatever key value is returned.
                                    this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = sValue;

                                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Clear();
                                    // The add path stores the fixed column suffix CALLAZA with the
                                    // literal value "CALLAZA". The modify path instead uses the
                                    // register code for both the column and the key value.
                                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", this.callaza_i_sUserTableName, "U_" + this.callaza_i_sNameSpace + "CALLAZA", "CALLAZA");
                                    clsCALLAZA_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);
                                    if (clsCALLAZA_RecordResult.CALLAZA_p_IsError)
                                    {
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsCALLAZA_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                    }
                                    else
                                    {
                                        if (this.callaza_i_clsFZCIS != null)
                                        {
                                            this.callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                            this.callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                                        }
                                    }

                                    if (this.callaza_i_clsFZCIS != null)
                                    {
                                        this.callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY = false;
                                        this.callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
                                    }
                                    this.CALLAZA_p_SboForm.Close();
                                }
                            }
                        }
                        else
                        {
                            this.callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_ADDCiselnik_01");
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", "");
            }
        }
        /// <summary>
        /// Modify ciselnik.
        /// </summary>
        private void CALLAZA_m_MODIFYCiselnik()
        {
            string sMessage = "";
            // The primary key is taken from the parent before the mandatory check. This way both
            // the duplicate query and the update use the record that was opened for editing.
            this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = this.callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik;
            if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out sMessage))
            {
                try
                {
                    bool bSave = true;
                    string sKodItem = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID).CALLAZA_p_ValueConverted;
                    string sIDItem = "";
                    string sKodItem2 = "";
                    string sKodItem3 = "";
                    if (this.callaza_i_sKodUID2 != "")
                    {
                        sIDItem = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID2).CALLAZA_p_ValueConverted;
                    }
                    if (this.callaza_i_sKodUID3 != "")
                    {
                        sKodItem2 = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID3).CALLAZA_p_ValueConverted;
                    }
                    if (this.callaza_i_sKodUID4 != "")
                    {
                        sKodItem3 = CALLAZA_p_Items.CALLAZA_m_Item(callaza_i_sKodUID4).CALLAZA_p_ValueConverted;
                    }

                    if (sKodItem != "")
                    {

                        string sSelect;
                        // Only this query fills callaza_parameter0. It is the record's own key, so
                        // the same template text can serve both this edit check and the add path,
                        // which replaces placeholders 1 to 4 only.
                        sSelect = this.callaza_i_sSelectExistPolozka.Replace("callaza_parameter0", this.CALLAZA_m_SqlValue(this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted));
                        sSelect = sSelect.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(sKodItem));
                        sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_m_SqlValue(sIDItem));
                        sSelect = sSelect.Replace("callaza_parameter3", this.CALLAZA_m_SqlValue(sKodItem2));
                        sSelect = sSelect.Replace("callaza_parameter4", this.CALLAZA_m_SqlValue(sKodItem3));
                        CALLAZA_DataSupply clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSelect);
                        // The matching row is a conflict only when its first column holds a key
                        // other than the record being edited. A match on the record itself means
                        // the combination has not changed, so bSave stays true.
                        if (clsDataSupply.CALLAZA_p_Rows.CALLAZA_m_Count > 0 && clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted)
                        {
                            bSave = false;
                            bool bPriznakDel = false;
                            if (this.callaza_i_bPriznakCALLAZA)
                            {
                                sSelect = this.callaza_i_sSelectPocetDFD.Replace("callaza_parameter1", this.CALLAZA_m_SqlValue(sKodItem));
                                sSelect = sSelect.Replace("callaza_parameter2", this.CALLAZA_m_SqlValue(sIDItem));
                                sSelect = sSelect.Replace("callaza_parameter3", this.CALLAZA_m_SqlValue(sKodItem2));
                                sSelect = sSelect.Replace("callaza_parameter4", this.CALLAZA_m_SqlValue(sKodItem3));
                                clsDataSupply = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(sSelect);
                                // Rows[0] is read without a count check, so this query must always
                                // return at least one row, for example a count. A result of "0"
                                // selects the first message; any other value selects the second.
                                if (clsDataSupply.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "0")
                                {
                                    bPriznakDel = true;
                                }
                            }
                            if (!bPriznakDel)
                            {
                                //Zadaná kombinace položek existuje jen v číselníku.
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_01");
                            }
                            else
                            {
                                //Nemůžete zadanou hodnotu bank. kódu změnit na novou. Existuje platná FDCIS.
                                this.callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.callaza_i_clsAddOn.CALLAZA_p_AddOnCode, this.callaza_i_sFormName, "CALLAZA_m_MODIFYCiselnik_02");
                            }
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(this.callaza_i_sErrMsg, 1, "", "", "");
                        }

                        if (bSave)
                        {
                            this.CALLAZA_p_AdditiveValues.CALLAZA_m_Clear();
                            this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_" + this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, this.callaza_i_sUserTableName, "U_" + this.callaza_i_sNameSpace + this.callaza_i_clsFZCIS.CALLAZA_p_KodCiselnika, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted);
                            // Unlike the add path, which passes only CALLAZA_p_ItemsChanged, this
                            // passes every item of the form.
                            CALLAZA_RecordResult clsCALLAZA_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted, CALLAZA_p_Items, this.CALLAZA_p_AdditiveValues);
                            if (clsCALLAZA_RecordResult.CALLAZA_p_IsError)
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(clsCALLAZA_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                            else
                            {
                                this.callaza_i_clsFZCIS.CALLAZA_m_Refresh();
                                this.callaza_i_clsFZCIS.CALLAZA_m_ModeOk();
                            }
                            // The parent flags are reset and the form closes whether the update
                            // failed or succeeded. On a conflict bSave is false, so the form stays
                            // open for correction.
                            this.callaza_i_clsFZCIS.CALLAZA_p_PressedMODIFY = false;
                            this.callaza_i_clsFZCIS.CALLAZA_p_IDCiselnik = "";
                            this.CALLAZA_p_SboForm.Close();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            else
            {
                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(sMessage, 1, "", "", "");
            }
        }
        /// <summary>
        /// Zdvojí apostrofy v hodnotě vkládané do SQL dotazu.
        /// </summary>
        private string CALLAZA_m_SqlValue(string sValue)
        {
            // Doubles each apostrophe so a value can sit inside a quoted SQL literal: O'Neil
            // becomes O''Neil. Null is returned as null rather than an empty string, so a later
            // Replace that receives it keeps its own behaviour for a null replacement.
            return sValue == null ? null : sValue.Replace("'", "''");
        }
        #endregion
    }
    #endregion
}
