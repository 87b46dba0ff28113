/*
 * Runs an SAP Business One form for editing the rows of a chosen template in the CALLAZA_VPVZS
 * user table. The user picks the template in CALLAZA_CSAB, sees its rows in the CALLAZA_MPVZS
 * matrix, double-clicks a row to copy it into edit fields, then inserts, updates or deletes it.
 * CALLAZA_m_HandleCSAB sets callaza_i_sTemplateVZS and callaza_i_sPRT, which decide item
 * visibility and whether linked account rows in CALLAZA_VPNU are kept in step inside a company
 * transaction (type "6"). Two flags set by edits and reset by double-clicks gate the update
 * button. Output buttons open CALLAZA_FDVZSE1, which reads this form's properties.
 */
using System;
using System.Collections;
using System.Data;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using SAPbobsCOM;
using SAPbouiCOM;

namespace CALLAZA.LEGVYKAZY
{
    public partial class CALLAZA_FDVZSE : CALLAZA_Form
    {
        #region "Constructors"
        /// <summary>
        /// Every string field starts empty and the output code starts at "0" until a button sets
        /// it. CALLAZA_m_SettingFormSelects is called only after callaza_i_clsAddOn is assigned,
        /// because CALLAZA_p_Bussiness reads the business object through that field and would fail
        /// on a null add-on if the order were swapped.
        /// </summary>
        public CALLAZA_FDVZSE(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // CALLAZA_VPVZS receives the template rows written by the insert, update and delete
            // methods. The second table name, CALLAZA_VPNU, receives the linked account rows for
            // type "6" templates.
            callaza_i_sUserTableName = "CALLAZA_VPVZS";
            callaza_i_sTemplateVZS = "";
            // The output code stays "0" until one of the four output buttons sets it to "1"
            // through "4"; the opened form reads it through CALLAZA_p_Vystup.
            callaza_i_sVystup = "0";
            callaza_i_htMapovanie = new Hashtable();
            callaza_i_htMapovanieValue = new Hashtable();
            callaza_i_sUserTableNameUctyA = "CALLAZA_VPNU";
            callaza_i_sPRT = "";
            callaza_i_sSAB6UcetA = "";
            callaza_i_sSAB6ItemA = "";
            // Items in the first array are hidden for CZ templates and shown for all others. Items
            // in the second array follow their own rules in CALLAZA_m_HandleCSAB, where non-CZ
            // templates show all of them except CALLAZA_BZUR.
            callaza_i_aCZVisibleItems = new string[] { "CALLAZA_BPR", "CALLAZA_BAKT", "CALLAZA_BNNU", "CALLAZA_BZM", "CALLAZA_COR" };
            callaza_i_aCZFinPredlVisibleItems = new string[] { "CALLAZA_BZU", "CALLAZA_BNZU", "CALLAZA_BZUR" };
            callaza_i_sCasovaZnacka = "";
            callaza_i_sSablonaOld = "";
            callaza_i_sSelectZoznamSablon = "";
            callaza_i_sSelectPredpisyVZS = "";
            callaza_i_sSelectNastavenaSablona = "";
            callaza_i_sSelectOznacenie = "";
            callaza_i_sSelectSAB6Ucty = "";
            callaza_i_sSelectSAB6UctyTop0 = "";
            callaza_i_sSelectSAB6UctyOverenie = "";
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // After this call each select field holds raw SQL text that still contains
            // placeholders such as callaza_parameter1, which are replaced with concrete values
            // each time the text is run.
            CALLAZA_m_SettingFormSelects();
            // Keys are matrix column ids and values are form item ids.
            // CALLAZA_m_NacitanieHodnotRiadku uses the map to copy a matrix row into the edit
            // fields, and CALLAZA_m_VyprazdneniePoloziek uses it to empty them. Col1 lands in
            // CALLAZA_EPVZS, the record key that the update and account methods read.
            callaza_i_htMapovanie.Add("Col1", "CALLAZA_EPVZS");
            callaza_i_htMapovanie.Add("Col5", "CALLAZA_EDFX");
            callaza_i_htMapovanie.Add("Col2", "CALLAZA_ECR");
            callaza_i_htMapovanie.Add("Col6", "CALLAZA_EOR");
            callaza_i_htMapovanie.Add("Col7", "CALLAZA_CCAST");
            callaza_i_htMapovanie.Add("Col3", "CALLAZA_CPSR");
            callaza_i_htMapovanie.Add("Col4", "CALLAZA_ECU");
            callaza_i_htMapovanie.Add("Col8", "CALLAZA_OTU");
            // Keys of the form "ColN_value" translate one specific cell value, and the bare "ColN"
            // key is the fallback. For Col8 holding "V" the key "Col8_V" gives "2", "N" gives "3",
            // and any other value, including empty, falls back to "1". These are the option values
            // that insert and update turn back into "", "V" and "N".
            callaza_i_htMapovanieValue.Add("Col8", "1");
            callaza_i_htMapovanieValue.Add("Col8_V", "2");
            callaza_i_htMapovanieValue.Add("Col8_N", "3");
        }

        /// <summary>
        /// Metóda načíta SQL selecty formulára
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            // The seven selects are taken by position from CALLAZA_p_SqlSourceFileName. The first
            // lists templates for the combo and the lookup table, the second fills the matrix, the
            // third gives the preset template, the fourth the row designations, and the fifth to
            // seventh serve the account rows of type "6" templates.
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectPredpisyVZS = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectNastavenaSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectOznacenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            callaza_i_sSelectSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectSAB6UctyTop0 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectSAB6UctyOverenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property zabezpečuje vrátenie add-onu
        /// </summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            // Returns the add-on stored by the constructor; the same instance is used to create
            // the child forms opened from this form.
            get { return this.callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Property zabezpečuje vrátenie business objektu
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            // Reads through callaza_i_clsAddOn on every access instead of caching the business
            // object in a field of its own.
            get { return this.callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// Property zabezpečuje vrátenie šablóny VZS
        /// </summary>
        public string CALLAZA_p_TemplateVZS { get { return this.callaza_i_sTemplateVZS; } }
        /// <summary>
        /// Property zabezpečuje vrátenie popisu šablóny VZS
        /// </summary>
        public string CALLAZA_p_TemplateDescription { get { return this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription; } }
        /// <summary>
        /// Property zabezpečuje vrátenie čísla riadku
        /// </summary>
        public string CALLAZA_p_Riadok { get { return this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value; } }
        /// <summary>
        /// Property zabezpečuje vrátenie typu výstupu do Excelu
        /// </summary>
        public string CALLAZA_p_Vystup { get { return this.callaza_i_sVystup; } }

        // >>> B1
        /// <summary>
        /// Property zabezpečuje vrátenie účtu pre analytiku v pozícii A z pohľadu B1
        /// </summary>
        public string CALLAZA_p_SAB6UcetA { get { return this.callaza_i_sSAB6UcetA; } }

        /// <summary>
        /// Property zabezpečuje vrátenie item name účtu pre analytiku v pozícii A z pohľadu B1
        /// </summary>
        public string CALLAZA_p_SAB6ItemA { get { return this.callaza_i_sSAB6ItemA; } }

        /// <summary>
        /// Property zabezpečuje vrátenie datatable účtov pre analytiku v pozícií V
        /// </summary>
        public DataTable CALLAZA_p_SAB6UctyV { get { return this.callaza_i_dtSAB6UctyV; } }

        /// <summary>
        /// Property zabezpečuje vrátenie časovej značky strom.cfg
        /// </summary>
        public string CALLAZA_p_CasovaZnacka { get { return this.callaza_i_sCasovaZnacka; } }
        // <<< B1

        #endregion

        #region Events

        /// <summary>
        /// Predzbehová metóda udalosti FormLoad 
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The form's own items are filled before the base load handler runs, so the base class
            // sees combos and the matrix already populated.
            this.CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Actiontrue
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // The previous template is remembered before the change so that
            // CALLAZA_m_HandleCSABPermitted can restore it; it is cleared after the after-action
            // handler runs.
            if (pVal.ItemUID == "CALLAZA_CSAB")
            {
                this.callaza_i_sSablonaOld = this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
            }
            // Every combo selection passes through here, not only CALLAZA_CSAB, so any combo
            // change calls base CALLAZA_m_ModeOk and marks that item as changed before the base
            // handler runs.
            base.CALLAZA_m_ModeOk();
            this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Actionfalse
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    if (pVal.ItemChanged)
                    {
                        // When the template is not allowed, the permission helper has already put
                        // the previous value back into the combo, so no template switch and no
                        // matrix reload take place.
                        if (!this.CALLAZA_m_HandleCSABPermitted())
                        {
                            BubbleEvent = false;
                        }
                        else
                        {
                            this.CALLAZA_m_HandleCSAB();
                            // Fields are emptied again after the switch, in addition to the
                            // clearing inside CALLAZA_m_HandleCSAB.
                            this.CALLAZA_m_VyprazdneniePoloziek();
                            // The false argument makes the refresh show the loading message in the
                            // status bar and clear it when the matrix is filled.
                            this.CALLAZA_m_RefreshMatrix(false);
                        }
                        // The remembered template is cleared after both outcomes, so a later
                        // refusal cannot restore a template from an earlier selection.
                        this.callaza_i_sSablonaOld = "";
                    }
                    break;
                case "CALLAZA_COR":
                    // The designation is only split when the combo value really changed and the
                    // selection succeeded; otherwise the number and label fields keep their
                    // values.
                    if (pVal.ItemChanged && pVal.ActionSuccess)
                    {
                        this.CALLAZA_m_HandleCOR();
                        // Changing the row designation sets the flag that keeps CALLAZA_BAKT
                        // disabled until the next double-click on the matrix, so that a changed
                        // number or label can only be saved through the insert path.
                        this.callaza_i_bAktualizaciaCRorOR = true;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
                    }
                    break;
            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Metóda slúži na spustenie urobenie potrebných zmien v prípade udalosti <code>DoubleClick</code> pred prevedenu akciou
        /// </summary>
        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Only the matrix is handled; double-clicks on other items go straight to the base
            // handler.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_MPVZS":
                    // Only rows whose Col3 (shown in CALLAZA_CPSR) is "0" are loaded into the edit
                    // fields; double-clicking any other row, or the header (Row 0), loads nothing.
                    if ((pVal.Row > 0) && (this.CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_Matrixes["CALLAZA_MPVZS"].CALLAZA_p_SboMatrix, "Col3", pVal.Row) == "0"))
                    {
                        this.CALLAZA_m_NacitanieHodnotRiadku(pVal.Row);
                    }
                    // Both update flags are reset on every double-click on the matrix, which
                    // enables CALLAZA_BAKT again through CALLAZA_m_HandleBAKT after a fresh row is
                    // loaded.
                    this.callaza_i_bAktualizaciaCALLAZA = false;
                    this.callaza_i_bAktualizaciaCRorOR = false;
                    break;
            }

            // The base handler runs after the row is loaded and the flags are reset.
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Metóda slúži na spustenie urobenie potrebných zmien v prípade udalosti <code>ItemPressed</code> pred prevedenu akciou
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref SAPbouiCOM.ItemEvent pVal, out Boolean BubbleEvent)
        {
            // Each button case routes to one private handler; the base handler runs after every
            // case, including unknown item ids.
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BAKT":
                    // The form is put into update mode through the base class before the write,
                    // both for update and for insert; delete does not change the mode.
                    base.CALLAZA_m_ModeUpdate();
                    this.CALLAZA_m_UpdateRiadku();
                    break;
                case "CALLAZA_BZM":
                    this.CALLAZA_m_VymazRiadku();
                    break;
                case "CALLAZA_BPR":
                    base.CALLAZA_m_ModeUpdate();
                    this.CALLAZA_m_InsertRiadku();
                    break;
                case "CALLAZA_BZU":
                    // Each output button sets its own code (1–4), which the opened CALLAZA_FDVZSE1
                    // form reads through CALLAZA_p_Vystup, and appends the button caption to that
                    // form's title. Nothing opens until a template has been chosen.
                    if (this.callaza_i_sTemplateVZS != "")
                    {
                        this.callaza_i_sVystup = "1";
                        // Each press creates a new child form with this form as its parent; the
                        // field keeps only the most recently opened instance. The button caption
                        // is appended after creation, so the title reads as the child's own title
                        // followed by " - " and the caption.
                        this.callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
                        this.callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title += " - " + this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        // All four output buttons share the same error message key, so the text
                        // does not say which button was pressed.
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BNNU":
                    if (this.callaza_i_sTemplateVZS != "")
                    {
                        this.callaza_i_sVystup = "2";
                        this.callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
                        this.callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title += " - " + this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BNZU":
                    if (this.callaza_i_sTemplateVZS != "")
                    {
                        this.callaza_i_sVystup = "3";
                        this.callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
                        this.callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title += " - " + this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BZUR":
                    if (this.callaza_i_sTemplateVZS != "")
                    {
                        this.callaza_i_sVystup = "4";
                        this.callaza_i_clsFDVZSE1 = (CALLAZA_FDVZSE1)this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDVZSE1", this, false);
                        this.callaza_i_clsFDVZSE1.CALLAZA_p_SboForm.Title += " - " + this.CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01"), 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BCU":
                    // The account field id is derived from the button id (CALLAZA_BCU →
                    // CALLAZA_ECU). The account list form opens only for an account ending in "A"
                    // with a row number filled in.
                    if (!this.CALLAZA_m_SAB6UcetAKontrola(pVal.ItemUID.Replace("CALLAZA_B", "CALLAZA_E"))) break;
                    // The account list form is opened only after the check has stored the account
                    // value and item id, which the new form reads through CALLAZA_p_SAB6UcetA and
                    // CALLAZA_p_SAB6ItemA.
                    this.CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU2", this, true);
                    break;
                // Pressing any of the three option buttons only tries to re-enable the update
                // button; the chosen option is read later when a row is saved.
                case "CALLAZA_OTU":
                case "CALLAZA_OVYN":
                case "CALLAZA_ONAKL":
                    this.CALLAZA_m_HandleBAKT();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Metóda slúži na spustenie urobenie potrebných zmien v prípade udalosti <code>Validate</code> pred prevedenu akciou
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out Boolean BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                // A changed row number or label disables the update button, so such a change can
                // only be saved through insert until a row is double-clicked again.
                case "CALLAZA_ECR":
                case "CALLAZA_EOR":
                    if (pVal.ItemChanged && pVal.ActionSuccess)
                    {
                        this.callaza_i_bAktualizaciaCRorOR = true;
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
                        // For type "6" templates a new row number empties the edited account list,
                        // which CALLAZA_m_SAB6ZapisAnalytik writes on the next save together with
                        // the row number from CALLAZA_ECR.
                        if ((this.callaza_i_sPRT == "6") && (pVal.ItemUID == "CALLAZA_ECR"))
                        {
                            this.CALLAZA_p_SAB6UctyV.Clear();
                        }
                    }
                    break;
                // Unlike the number and label fields, a changed part or account tries to re-enable
                // the update button, which succeeds only while neither block flag is set.
                case "CALLAZA_CCAST":
                case "CALLAZA_ECU":
                    if (pVal.ItemChanged && pVal.ActionSuccess)
                    {
                        this.CALLAZA_m_HandleBAKT();
                        // For type "6" a new account in CALLAZA_ECU likewise empties the edited
                        // account list, so the list built for the old account is not saved with
                        // the new one.
                        if ((this.callaza_i_sPRT == "6") && (pVal.ItemUID == "CALLAZA_ECU"))
                        {
                            this.CALLAZA_p_SAB6UctyV.Clear();
                        }
                    }
                    break;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region "Metódy pre formulár"

        /// <summary>
        /// Metóda slúži na naplnenie prvkov formulára
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // All six toolbar icons are switched off for this form.
            this.CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

            // The matrix wrapper is cached because refresh, row load, delete and reselection all
            // use it.
            this.callaza_i_clsMatrix = this.CALLAZA_p_Matrixes["CALLAZA_MPVZS"];

            // The same select fills the template combo and, on the next step, a DataTable that
            // CALLAZA_m_HandleCSAB searches by the Kod column for Popis, Stat and U_CALLAZA_PRT.
            this.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectZoznamSablon, true);

            this.callaza_i_dtZoznamSablon = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectZoznamSablon);

            // The hidden text item gets its value from its own item description before being
            // hidden; CALLAZA_m_HandleCSAB shows it again for "QUAMEZO" templates.
            this.CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_Value = this.CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Description;
            // The text item is hidden at load; only the CZ template branch in CALLAZA_m_HandleCSAB
            // makes it visible again.
            this.CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;

            // An empty result means no preset template, and the form opens with an empty combo and
            // an empty matrix.
            string callaza_l_sSablona = this.CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(this.callaza_i_sSelectNastavenaSablona);

            if (callaza_l_sSablona != "")
            {
                this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_l_sSablona;
                // The preset template goes through the same permission check as a manual choice;
                // at load the remembered old template is still empty, so a refused preset leaves
                // the combo empty.
                if (!this.CALLAZA_m_HandleCSABPermitted())
                {
                    this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
                }
                else
                {
                    this.CALLAZA_m_HandleCSAB();
                    // The true argument suppresses the status bar messages during form load.
                    this.CALLAZA_m_RefreshMatrix(true);
                }
            }

            // CPSR starts at "0", the value that double-click loading and row deletion require in
            // matrix column Col3.
            this.CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";

            // The field is passed by reference so the business object writes the value straight
            // into it; the form exposes it through CALLAZA_p_CasovaZnacka.
            this.CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref this.callaza_i_sCasovaZnacka);
        }

        /// <summary>
        /// Metóda slúži na vyprázdnenie prvkov formulára
        /// </summary>
        private void CALLAZA_m_VyprazdneniePoloziek()
        {
            try
            {
                // Emptying the fields also disables the update button, because no matrix row is
                // loaded any more.
                this.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);


                // Every mapped edit item is emptied; CALLAZA_ECR and CPSR are set again afterward
                // because ECR is mapped from Col2 and CPSR must return to "0".
                foreach (DictionaryEntry objItem in this.callaza_i_htMapovanie)
                {
                    // The mapped items include CALLAZA_EPVZS, so after emptying,
                    // CALLAZA_m_UpdateRiadku no longer has the key of the previously loaded
                    // record.
                    this.CALLAZA_p_Items[objItem.Value.ToString()].CALLAZA_p_Value = "";
                }

                this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
                this.CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";

                // Both account tables exist only after a type "6" template was selected, hence the
                // null checks; Clear removes the rows but keeps the columns for later use.
                if (this.callaza_i_dtSAB6Ucty != null)
                {
                    this.callaza_i_dtSAB6Ucty.Clear();
                }
                if (this.callaza_i_dtSAB6UctyV != null)
                {
                    this.callaza_i_dtSAB6UctyV.Clear();
                }
            }
            catch (Exception err)
            {
                // Errors are shown in a message box with the form and method name and are not
                // passed to the caller.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_VyprazdneniePoloziek: " + err.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Metóda slúži na naplnenie matice hodnotami v závislosti od zvolenej šablóny
        /// </summary>
        public void CALLAZA_m_RefreshMatrix(bool callaza_a_bLoadForm)
        {
            string callaza_l_sSelect = "";
            string callaza_l_sErrMessage = "";

            try
            {
                // The test only checks that CALLAZA_CSAB is not empty; it does not check that the
                // template exists in the list.
                if (this.CALLAZA_m_TestCSAB(out callaza_l_sErrMessage))
                {
                    if (!callaza_a_bLoadForm)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"), BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    }

                    // The template code is put into the select text as it stands, without the
                    // apostrophe doubling that CALLAZA_m_SqlText applies elsewhere.
                    callaza_l_sSelect = callaza_i_sSelectPredpisyVZS.Replace("callaza_parameter1", this.CALLAZA_p_TemplateVZS);

                    // The form is frozen while the matrix is cleared, filled from the select,
                    // switched to automatic selection mode and updated, so the user sees only the
                    // finished result.
                    this.CALLAZA_p_SboForm.Freeze(true);
                    this.callaza_i_clsMatrix.CALLAZA_m_Clear();
                    this.callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_l_sSelect);
                    this.callaza_i_clsMatrix.CALLAZA_m_SelectionModeAuto();
                    this.callaza_i_clsMatrix.CALLAZA_m_Update();
                    this.CALLAZA_p_SboForm.Freeze(false);
                    if (!callaza_a_bLoadForm)
                    {
                        this.CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
                else
                {
                    // Without a template the matrix keeps its current content and the user gets
                    // the error text from the test.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMessage, 1, "", "", "");
                    return;
                }
            }
            catch (Exception err)
            {
                // Errors are passed on to the caller instead of being shown here.
                throw err;
            }
        }

        /// <summary>
        /// Metóda slúži na načítanie hodnôt do titulkov z vybraného riadku matice
        /// </summary>
        private void CALLAZA_m_NacitanieHodnotRiadku(int callaza_a_iRow)
        {
            string callaza_l_sfunName = "CALLAZA_m_NacitanieHodnotRiadku";

            try
            {
                // The selection count is only a gate; the row that is read comes from the
                // argument, which is the double-clicked row.
                if (this.callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows().Count > 0)
                {
                    // The record holds the cells of a single row, which is why the loop below
                    // always reads Rows[0].
                    DataTable callaza_l_dtMatrix = this.callaza_i_clsMatrix.CALLAZA_m_GetRecord(callaza_a_iRow);
                    string callaza_l_sValue = "";
                    string callaza_l_sColName = "";

                    this.CALLAZA_p_SboForm.Freeze(true);
                    // Col0 is skipped, so only Col1 to Col8 are copied into edit items through
                    // callaza_i_htMapovanie.
                    foreach (DataColumn callaza_l_DataColumn in callaza_l_dtMatrix.Columns) ////Col0 to nechceme, a tak kontrolne sa neber $$$
                    {
                        if (callaza_l_DataColumn.ColumnName != "Col0")
                        {
                            callaza_l_sValue = callaza_l_dtMatrix.Rows[0][callaza_l_DataColumn.ColumnName].ToString();
                            // Every matrix column other than Col0 must have an entry in
                            // callaza_i_htMapovanie, or the lookup returns null and ToString
                            // throws; the catch below turns that into a message box.
                            callaza_l_sColName = this.callaza_i_htMapovanie[callaza_l_DataColumn.ColumnName].ToString();
                            // The lookup order is the value-specific key first, then the column
                            // fallback, then the raw cell value. Only Col8 has entries, so every
                            // other column is copied unchanged through CALLAZA_p_ValueConverted.
                            if (this.callaza_i_htMapovanieValue.ContainsKey(callaza_l_DataColumn.ColumnName + "_" + callaza_l_sValue))
                            {
                                this.CALLAZA_p_Items[callaza_l_sColName].CALLAZA_p_ValueConverted = this.callaza_i_htMapovanieValue[callaza_l_DataColumn.ColumnName + "_" + callaza_l_sValue].ToString();
                            }
                            else if (this.callaza_i_htMapovanieValue.ContainsKey(callaza_l_DataColumn.ColumnName))
                            {
                                this.CALLAZA_p_Items[callaza_l_sColName].CALLAZA_p_ValueConverted = this.callaza_i_htMapovanieValue[callaza_l_DataColumn.ColumnName].ToString();
                            }
                            else
                            {
                                this.CALLAZA_p_Items[callaza_l_sColName].CALLAZA_p_ValueConverted = callaza_l_sValue;
                            }
                        }
                    }
                    this.CALLAZA_p_SboForm.Freeze(false);

                    // For type "6" templates the stored accounts of the loaded row are read, using
                    // the key just copied into CALLAZA_EPVZS and the row number in CALLAZA_ECR.
                    if (this.callaza_i_sPRT == "6")
                    {
                        string callaza_l_sSelect = this.callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", this.CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value));
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", this.callaza_i_sTemplateVZS);
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter21", "");
                        callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter22", this.CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value));
                        // This table keeps the stored account rows with their U_CALLAZA_PNU keys,
                        // which CALLAZA_m_SAB6ZapisAnalytik later reloads and matches against the
                        // edited list.
                        this.callaza_i_dtSAB6Ucty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                        // The edited list is rebuilt to match the stored accounts, copying only
                        // U_CALLAZA_UCET; this is the list the account form and the duplicate
                        // check work with.
                        this.callaza_i_dtSAB6UctyV.Clear();
                        DataRow callaza_l_DataRowV = null;
                        foreach (DataRow callaza_l_DataRow in this.callaza_i_dtSAB6Ucty.Rows)
                        {
                            callaza_l_DataRowV = this.callaza_i_dtSAB6UctyV.NewRow();
                            callaza_l_DataRowV["U_CALLAZA_UCET"] = callaza_l_DataRow["U_CALLAZA_UCET"];
                            this.callaza_i_dtSAB6UctyV.Rows.Add(callaza_l_DataRowV);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + "." + callaza_l_sfunName + ": " + err.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Metóda slúži na vymazanie/zneplatnenie riadku v matici
        /// </summary>
        private void CALLAZA_m_VymazRiadku()
        {
            string callaza_l_sFKey = "";
            string callaza_l_sErrMessage = "";

            try
            {
                // The selected rows come back as row numbers in an ArrayList; the first one is
                // parsed later for reselection.
                ArrayList callaza_l_alRows = this.callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
                if (callaza_l_alRows.Count > 0)
                {
                    DataTable callaza_l_dtMatrix = this.callaza_i_clsMatrix.CALLAZA_m_GetRecords(callaza_l_alRows);

                    // Every selected row must have Col3 equal to "0"; if even one of three
                    // selected rows has another value, nothing is deleted and the message is shown
                    // with the cancel caption.
                    if (callaza_l_dtMatrix.Select("Col3<>'0'").Length == 0)
                    {
                        // The "DFD" value is queued once before the loop for the rows that are
                        // updated instead of deleted. For type "6" it is queued again after each
                        // success, because CALLAZA_m_SAB6VymazAnalytik clears the queue in its
                        // finally block.
                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", this.callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");

                        foreach (DataRow callaza_l_dr in callaza_l_dtMatrix.Rows)
                        {
                            // Col1 holds the record key, the same column that row loading copies
                            // into CALLAZA_EPVZS.
                            callaza_l_sFKey = callaza_l_dr["Col1"].ToString();
                            if (this.callaza_i_sPRT == "6")
                            {
                                // Only type "6" templates get a transaction, one per row; rows of
                                // other templates are written without one.
                                this.CALLAZA_p_SboCompany.StartTransaction();
                                // For template type 6, the unpadded row key is kept in
                                // callaza_l_sErrMessage because CALLAZA_m_SAB6VymazAnalytik
                                // substitutes it into the account select. Each row gets its own
                                // transaction.
                                callaza_l_sErrMessage = callaza_l_sFKey;
                            }
                            // The key is passed through CALLAZA_m_DoplnNaPocetZnakov with length 8
                            // before the record call, as in every other record call of this form.
                            callaza_l_sFKey = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_sFKey, 8);
                            CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_RecordResult = null;
                            // Rows whose Col5 (CALLAZA_EDFX) equals "CALLAZA" are not deleted.
                            // They are updated with U_CALLAZA_CALLAZA = "DFD", the value queued
                            // before the loop; all other rows are physically deleted.
                            if (callaza_l_dr["Col5"].ToString() == "CALLAZA")
                            {
                                callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, callaza_l_sFKey, null, this.CALLAZA_p_AdditiveValues);
                            }
                            else
                            {
                                callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableName, callaza_l_sFKey);
                            }
                            // A failed row shows its error and, for type "6", rolls back that
                            // row's transaction; the loop then continues with the remaining
                            // selected rows.
                            if (callaza_l_RecordResult.CALLAZA_p_IsError)
                            {
                                this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                if (this.callaza_i_sPRT == "6" && this.CALLAZA_p_SboCompany.InTransaction)
                                {
                                    this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                }
                            }
                            else
                            {
                                if (this.callaza_i_sPRT == "6")
                                {
                                    // Linked accounts are deleted only after the main record
                                    // succeeded, and both changes are committed together.
                                    this.CALLAZA_m_SAB6VymazAnalytik(callaza_l_sErrMessage);
                                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", this.callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
                                    if (this.CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                }
                            }
                        }
                        // The queue is emptied after the loop so the "DFD" value does not leak
                        // into the next write on this form.
                        this.CALLAZA_p_AdditiveValues.Clear();

                        // The matrix is reloaded once after all selected rows are processed.
                        this.CALLAZA_m_RefreshMatrix(false);

                        // The first selected row number is selected and deselected again only when
                        // it is greater than 1 and still within the reloaded row count; row 1 and
                        // numbers beyond the new count are skipped.
                        int callaza_l_iSelectItem = Int32.Parse(callaza_l_alRows[0].ToString());
                        if ((callaza_l_iSelectItem > 1) && (callaza_l_iSelectItem <= this.callaza_i_clsMatrix.CALLAZA_m_RowsCount()))
                        {
                            this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iSelectItem, true, false);
                            this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iSelectItem, false, false);
                        }
                    }
                    else
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_VymazRiadku_01"), 1, this.CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (Exception err)
            {
                // Any open transaction is rolled back before the error is shown; the error is not
                // passed to the caller.
                if (this.CALLAZA_p_SboCompany.InTransaction)
                {
                    this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_VymazRiadku: " + err.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Metóda slúži na aktualizáciu existujúceho riadku v databáze
        /// </summary>
        private void CALLAZA_m_UpdateRiadku()
        {
            string callaza_l_sFKey = "";
            CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_RecordResult = null;
            try
            {
                // The selected rows are read before saving so the same row number can be
                // reselected after the matrix reload.
                ArrayList callaza_l_alRows = this.callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
                string callaza_l_sErrText = "";

                // The checks run in order: mandatory items, then the part, then duplicate
                // accounts. The first two show their error text here, while the account check
                // shows its own message and simply stops the save.
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrText))
                {
                        if (this.CALLAZA_m_TestCast(out callaza_l_sErrText))
                        {
                            // The key comes from the last double-clicked row; after the fields are
                            // emptied it is empty.
                            callaza_l_sFKey = this.CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value;
                            // The current record's key is passed to the check, so accounts already
                            // attached to this row are not reported as duplicates.
                            if (this.CALLAZA_m_KontrolaSAB6UctyOverenie(callaza_l_sFKey))
                            {
                                if (this.callaza_i_sPRT == "6")
                                {
                                    // For type "6" the main record and its accounts are written in
                                    // one transaction that is committed or rolled back below.
                                    this.CALLAZA_p_SboCompany.StartTransaction();
                                }

                                // For a row marked "CALLAZA", the existing record is first flagged
                                // "DFD" and a new record is then inserted with the edited values
                                // (see the insert below). The original record is kept, and
                                // callaza_i_bAktualizaciaCALLAZA stays true, which keeps the
                                // update button disabled until the next double-click.
                                if (this.CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
                                {
                                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", this.callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
                                    callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, callaza_l_sFKey, null, this.CALLAZA_p_AdditiveValues);
                                    this.CALLAZA_p_AdditiveValues.Clear();
                                    this.callaza_i_bAktualizaciaCALLAZA = true;
                                }

                                // These values are queued together with CALLAZA_p_ItemsChanged, so
                                // the template and the edit fields are written whether or not the
                                // user changed them.
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableName, "U_CALLAZA_SAB", this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_ECR", this.callaza_i_sUserTableName, "U_CALLAZA_CR", this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_EOR", this.callaza_i_sUserTableName, "U_CALLAZA_OR", this.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CPSR", this.callaza_i_sUserTableName, "U_CALLAZA_PSR", this.CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_ECU", this.callaza_i_sUserTableName, "U_CALLAZA_CU", this.CALLAZA_p_Items["CALLAZA_ECU"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CCAST", this.callaza_i_sUserTableName, "U_CALLAZA_CAST", this.CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_Value);
                                // An option value outside 1–3 adds no U_CALLAZA_TYPU entry, so
                                // that column is not written.
                                switch (this.CALLAZA_p_Items["CALLAZA_OTU"].CALLAZA_p_Value)
                                {
                                    case "1":
                                        // The three option values are the inverse of the Col8
                                        // mapping in callaza_i_htMapovanieValue: "1" writes an
                                        // empty string, "2" writes "V" and "3" writes "N".
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", this.callaza_i_sUserTableName, "U_CALLAZA_TYPU", ""); break;
                                    case "2":
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", this.callaza_i_sUserTableName, "U_CALLAZA_TYPU", "V"); break;
                                    case "3":
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", this.callaza_i_sUserTableName, "U_CALLAZA_TYPU", "N"); break;
                                }

                                if (this.CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
                                {
                                    // The insert returns the new record key through the out
                                    // parameter, replacing the old key for the account write and
                                    // the CALLAZA_EPVZS update that follow.
                                    callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(this.callaza_i_sUserTableName, out callaza_l_sFKey, this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);
                                }
                                else
                                {
                                    callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableName, callaza_l_sFKey, this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);
                                }
                                // The queue is cleared right after the write so that
                                // CALLAZA_m_SAB6ZapisAnalytik starts from an empty set; the
                                // finally block clears it again on every exit.
                                this.CALLAZA_p_AdditiveValues.Clear();

                                // The matrix is reloaded and the update button disabled only after
                                // a successful write; a failed write leaves the form as it was
                                // apart from the rollback.
                                if (!callaza_l_RecordResult.CALLAZA_p_IsError)
                                {
                                    if (this.callaza_i_sPRT == "6")
                                    {
                                        // For type 6, the linked accounts are written under the
                                        // key of the inserted or updated row inside the same
                                        // transaction. The key is then shown in CALLAZA_EPVZS so
                                        // that later edits target the new record.
                                        this.CALLAZA_m_SAB6ZapisAnalytik(callaza_l_sFKey);
                                        this.CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value = callaza_l_sFKey;
                                        if (this.CALLAZA_p_SboCompany.InTransaction)
                                        {
                                            this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                        }
                                    }

                                    // For type "6" the reload happens after the commit, so the
                                    // matrix shows the committed rows.
                                    this.CALLAZA_m_RefreshMatrix(false);

                                    if (callaza_l_alRows.Count > 0)
                                    {
                                        int callaza_l_iSelectItem = Int32.Parse(callaza_l_alRows[0].ToString());
                                        if ((callaza_l_iSelectItem > 1) && (callaza_l_iSelectItem <= this.callaza_i_clsMatrix.CALLAZA_m_RowsCount()))
                                        {
                                            this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iSelectItem, true, false);
                                            this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iSelectItem, false, false);
                                        }
                                    }

                                    // The button is disabled after every successful save and stays
                                    // so until CALLAZA_m_HandleBAKT enables it again.
                                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
                                }
                                else
                                {
                                    // On a failed write any transaction started above is rolled
                                    // back before the error is shown.
                                    if (this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                    }

                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                }
                            }
                        }
                        else
                        {
                            // This error text comes from CALLAZA_m_TestCast.
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrText, 1, "", "", "");
                        }
                }
                else
                {
                    // This error text comes from CALLAZA_m_TestMandatoryItems.
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrText, 1, "", "", "");
                }
            }
            catch (Exception err)
            {
                // Any open transaction is rolled back, and the error is passed on wrapped with the
                // form and method name; the finally block then empties the queue.
                if (this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_UpdateRiadku :: " + err.Message);
            }
            finally
            {
                this.CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Metóda slúži na vloženie nového riadku do databázy
        /// </summary>
        private void CALLAZA_m_InsertRiadku()
        {
            string callaza_l_sFKey = "";

            try
            {
                // The selected rows are read before inserting so the same row number can be
                // reselected after the matrix reload.
                ArrayList callaza_l_alRows = this.callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
                string callaza_l_sErrText = "";

                if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrText))
                {
                        if (this.CALLAZA_m_TestCast(out callaza_l_sErrText))
                        {
                            // A key of "-1" is passed because the new row has no record yet, so no
                            // existing record is excluded from the duplicate account check.
                            if (this.CALLAZA_m_KontrolaSAB6UctyOverenie("-1"))
                            {
                                if (this.callaza_i_sPRT == "6")
                                {
                                    this.CALLAZA_p_SboCompany.StartTransaction();
                                }

                                // The same columns and option mapping as in CALLAZA_m_UpdateRiadku
                                // are queued, so an insert and an update of the same fields
                                // produce the same values.
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableName, "U_CALLAZA_SAB", this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_ECR", this.callaza_i_sUserTableName, "U_CALLAZA_CR", this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_EOR", this.callaza_i_sUserTableName, "U_CALLAZA_OR", this.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CPSR", this.callaza_i_sUserTableName, "U_CALLAZA_PSR", this.CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_ECU", this.callaza_i_sUserTableName, "U_CALLAZA_CU", this.CALLAZA_p_Items["CALLAZA_ECU"].CALLAZA_p_Value);
                                this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CCAST", this.callaza_i_sUserTableName, "U_CALLAZA_CAST", this.CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_Value);
                                switch (this.CALLAZA_p_Items["CALLAZA_OTU"].CALLAZA_p_Value)
                                {
                                    case "1":
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", this.callaza_i_sUserTableName, "U_CALLAZA_TYPU", ""); break;
                                    case "2":
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", this.callaza_i_sUserTableName, "U_CALLAZA_TYPU", "V"); break;
                                    case "3":
                                        this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_TYPU", this.callaza_i_sUserTableName, "U_CALLAZA_TYPU", "N"); break;
                                }

                                // The new key comes back through the out parameter and is used for
                                // the account rows and for CALLAZA_EPVZS.
                                CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(this.callaza_i_sUserTableName, out callaza_l_sFKey, this.CALLAZA_p_ItemsChanged, this.CALLAZA_p_AdditiveValues);
                                this.CALLAZA_p_AdditiveValues.Clear();

                                if (!callaza_l_RecordResult.CALLAZA_p_IsError)
                                {
                                    if (this.callaza_i_sPRT == "6")
                                    {
                                        // The accounts are written under the new key inside the
                                        // open transaction before the commit.
                                        this.CALLAZA_m_SAB6ZapisAnalytik(callaza_l_sFKey);
                                        this.CALLAZA_p_Items["CALLAZA_EPVZS"].CALLAZA_p_Value = callaza_l_sFKey;
                                        if (this.CALLAZA_p_SboCompany.InTransaction)
                                        {
                                            this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                        }
                                    }

                                    this.CALLAZA_m_RefreshMatrix(false);

                                    if (callaza_l_alRows.Count > 0)
                                    {
                                        int callaza_l_iSelectItem = Int32.Parse(callaza_l_alRows[0].ToString());
                                        if ((callaza_l_iSelectItem > 1) && (callaza_l_iSelectItem <= this.callaza_i_clsMatrix.CALLAZA_m_RowsCount()))
                                        {
                                            this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iSelectItem, true, false);
                                            this.callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_l_iSelectItem, false, false);
                                        }
                                    }

                                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
                                    // A row inserted with EDFX = "CALLAZA" sets the flag that
                                    // keeps CALLAZA_BAKT disabled after this insert.
                                    if (this.CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
                                    {
                                        this.callaza_i_bAktualizaciaCALLAZA = true;
                                    }
                                }
                                else
                                {
                                    // A failed insert rolls back any open transaction before the
                                    // error is shown.
                                    if (this.CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                    }
                                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                }
                            }
                        }
                        else
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrText, 1, "", "", "");
                        }
                }
                else
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrText, 1, "", "", "");
                }
            }
            catch (Exception err)
            {
                // Any open transaction is rolled back, and the error is passed on wrapped with the
                // form and method name.
                if (this.CALLAZA_p_SboCompany.InTransaction)
                {
                    this.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_InsertRiadku :: " + err.Message);
            }
        }

        /// <summary>
        /// Metóda testuje, či je vyplnená časť (CCAST) v prípade šablóny s oddielmi
        /// </summary>
        private bool CALLAZA_m_TestCast(out string callaza_a_sErrMessage)
        {
            // The result is true unless a part is required and empty.
            Boolean callaza_l_bPokracuj = true;
            callaza_a_sErrMessage = String.Empty;
            // Saving requires a part only for the "vykazZiStROPO2006sk_1" template, matching the
            // enable rule in CALLAZA_m_HandleCCAST.
            if ((this.CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_Value == "") && (this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription == "vykazZiStROPO2006sk_1"))
            {
                callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestCast_01");
                callaza_l_bPokracuj = false;
            }
            return callaza_l_bPokracuj;
        }

        /// <summary>
        /// Obsluha prvku CCAST - oddieli
        /// </summary>
        private void CALLAZA_m_HandleCCAST()
        {
            // The part combo is enabled for exactly the template that CALLAZA_m_TestCast requires
            // it for; for all others it is disabled and emptied, so no stale part is saved.
            if (this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription == "vykazZiStROPO2006sk_1")
            {
                this.CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_SboItem.Enabled = true;
            }
            else
            {
                this.CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_SboItem.Enabled = false;
                this.CALLAZA_p_Items["CALLAZA_CCAST"].CALLAZA_p_Value = string.Empty;
            }
        }

        /// <summary>
        /// Metóda slúži na prepnutie medzi šablónami
        /// </summary>
        private void CALLAZA_m_HandleCSAB()
        {
            // The combo value is the template code used in every select as callaza_parameter1.
            this.callaza_i_sTemplateVZS = this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;

            // The lookup table is loaded in CALLAZA_m_LoadForm; if it is missing, only the final
            // emptying of the fields runs.
            if (this.callaza_i_dtZoznamSablon != null)
            {
                String callaza_l_sPopis = "";

                // The code is placed between apostrophes in the DataTable filter, and the first
                // matching row is used.
                DataRow[] callaza_l_DataRows = this.callaza_i_dtZoznamSablon.Select("Kod='" + this.callaza_i_sTemplateVZS + "'");

                // When no row matches, callaza_i_sPRT keeps its previous value, item visibility is
                // left unchanged and the description field is set to empty.
                if (callaza_l_DataRows.GetLength(0) > 0)
                {
                    // U_CALLAZA_PRT decides the type-"6" handling in row loading, saving, deletion
                    // and the validate handler.
                    this.callaza_i_sPRT = callaza_l_DataRows[0]["U_CALLAZA_PRT"].ToString();
                    callaza_l_sPopis = callaza_l_DataRows[0]["Popis"].ToString();
                    // For CZ templates, the row number comes from the CALLAZA_COR designation
                    // combo, so CALLAZA_ECR is disabled and the label becomes mandatory. The
                    // designation list is reloaded for the chosen template.
                    if (callaza_l_DataRows[0]["Stat"].ToString() == "CZ")
                    { 
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_COR", true);

                        this.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = true;

                        // The designation list is reloaded with only the designations of the
                        // chosen template.
                        this.CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_SboComboBox, this.callaza_i_sSelectOznacenie.Replace("callaza_parameter1",this.callaza_i_sTemplateVZS), true);

                        // CZ templates enable the three option buttons and disable CALLAZA_BNNU,
                        // whose output is not offered for them.
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_OTU", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_OVYN", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_ONAKL", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", false);

                        foreach (string callaza_l_sItemUID in this.callaza_i_aCZVisibleItems)
                        {
                            this.CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_SboItem.Visible = false;
                        }
                    
                        // Within CZ, only templates whose description starts with "QUAMEZO" show the
                        // extra text item and the three output buttons in
                        // callaza_i_aCZFinPredlVisibleItems.
                        if (this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("QUAMEZO"))
                        {
                            this.CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = true;
                            foreach (string callaza_l_sItemUID in this.callaza_i_aCZFinPredlVisibleItems)
                            {
                                this.CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_SboItem.Visible = true;
                            }
                        }
                        else
                        {
                            this.CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;
                            foreach (string callaza_l_sItemUID in this.callaza_i_aCZFinPredlVisibleItems)
                            {
                                this.CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_SboItem.Visible = false;
                            }
                        }
                    }
                    else  
                    {
                        // Non-CZ templates return to typing the row number, make the label
                        // optional and disable the option buttons.
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", true);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_COR", false);

                        this.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = false;

                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_OTU", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_OVYN", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_ONAKL", false);
                        this.CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", true);

                        foreach (string callaza_l_sItemUID in this.callaza_i_aCZVisibleItems)
                        {
                            this.CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_SboItem.Visible = true;
                        }

                        this.CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;
                        // For non-CZ templates CALLAZA_BZUR is the only output button from the
                        // second array that stays hidden.
                        foreach (string callaza_l_sItemUID in this.callaza_i_aCZFinPredlVisibleItems)
                        {
                            if (callaza_l_sItemUID == "CALLAZA_BZUR")
                            {
                                this.CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_SboItem.Visible = false;
                            }
                            else
                            {
                                this.CALLAZA_p_Items[callaza_l_sItemUID].CALLAZA_p_SboItem.Visible = true;
                            }
                        }
                    }

                    // The account list button is visible only for type "6" templates.
                    if (this.callaza_i_sPRT != "6")
                    {
                        this.CALLAZA_p_Items["CALLAZA_BCU"].CALLAZA_p_SboItem.Visible = false;
                    }
                    else
                    {
                        // Both account tables are created once, on the first type "6" template;
                        // DataTable.Clone copies only the columns, so the edited list starts with
                        // the stored table's structure and no rows.
                        if (this.callaza_i_dtSAB6Ucty == null)
                        {
                            this.callaza_i_dtSAB6Ucty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(this.callaza_i_sSelectSAB6UctyTop0);
                        }
                        if (this.callaza_i_dtSAB6UctyV == null)
                        {
                            this.callaza_i_dtSAB6UctyV = this.callaza_i_dtSAB6Ucty.Clone();
                        }
                        this.CALLAZA_p_Items["CALLAZA_BCU"].CALLAZA_p_SboItem.Visible = true;
                    }
                }
                // CALLAZA_ESAB shows the template's Popis value, or empty when no row matched.
                this.CALLAZA_p_Items["CALLAZA_ESAB"].CALLAZA_p_Value = callaza_l_sPopis;
                // The part combo is updated after the description, using the newly selected
                // template.
                this.CALLAZA_m_HandleCCAST();
            }
            // The fields are emptied on every switch, even when the lookup table is missing.
            this.CALLAZA_m_VyprazdneniePoloziek();
        }

        #endregion

        #region "Testovacie metódy"

        /// <summary>
        /// Metóda testuje či nieje vybraná šablóna
        /// </summary>
        private bool CALLAZA_m_TestCSAB(out string callaza_a_sErrMessage)
        {
            // Only an empty combo value fails; the value itself is not looked up.
            Boolean callaza_l_bPokracuj = true;
            callaza_a_sErrMessage = String.Empty;
            if (this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value == "")
            {
                callaza_a_sErrMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_TestCSAB_01");
                callaza_l_bPokracuj = false;
            }
            return callaza_l_bPokracuj;
        }

        #endregion

        #region "Pomocné metódy"

        /// <summary>
        /// Metóda rozdelí zvolené označenie na číslo a označenie riadku
        /// </summary>
        private void CALLAZA_m_HandleCOR()
        {
            // Both fields are emptied first, so an empty designation leaves the number and label
            // empty.
            this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
            this.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = "";
            string callaza_l_sValue = this.CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_Value;
            if (callaza_l_sValue != "")
            {
                // The value is split at its first space: for "7 Revenue items" the number becomes
                // "7" and the label "Revenue items", with surrounding spaces trimmed from the
                // label.
                int callaza_l_iPos = callaza_l_sValue.IndexOf(" ");
                this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = callaza_l_sValue.Substring(0, callaza_l_iPos);
                this.CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = callaza_l_sValue.Substring(callaza_l_iPos + 1).Trim();
            }
        }

        /// <summary>
        /// Ak je zadaný účet, ktorý končí na A, a je zadané číslo riadku, umožní pokračovať ďalej.
        /// Do premenných uloží aktuálnu hodnotu účtu a id bunky.
        /// </summary>
        private bool CALLAZA_m_SAB6UcetAKontrola(string callaza_a_sItemUID)
        {
            // The result stays false unless the account ends in "A" and a row number is filled in.
            bool callaza_l_bPokracuj = false;
            try
            {
                // The account and item id are stored before validation so that the opened form can
                // read them through CALLAZA_p_SAB6UcetA and CALLAZA_p_SAB6ItemA; they are emptied
                // only on exception.
                this.callaza_i_sSAB6UcetA = this.CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value;
                this.callaza_i_sSAB6ItemA = callaza_a_sItemUID;

                // The comparison is case-sensitive, so "504A" passes and "504a" gets the first
                // error message.
                if (this.callaza_i_sSAB6UcetA.EndsWith("A"))
                {
                    if (this.CALLAZA_p_Riadok == "")
                    {
                        // The message text gets the caption of the CALLAZA_LCR label in place of
                        // %par1%.
                        this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_02").Replace("%par1%", this.CALLAZA_p_Items["CALLAZA_LCR"].CALLAZA_p_SboStaticText.Caption), 1, "", "", "");
                    }
                    else
                    {
                        callaza_l_bPokracuj = true;
                    }
                }
                else
                {
                    this.CALLAZA_p_SboApplication.MessageBox(CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_01"), 1, "", "", "");
                }
            }
            catch (Exception err)
            {
                this.callaza_i_sSAB6UcetA = "";
                this.callaza_i_sSAB6ItemA = "";
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SAB6UcetAKontrola :: " + err.Message);
            }

            return callaza_l_bPokracuj;
        }

        /// <summary>
        /// Zapise analytiky.
        /// </summary>
        private void CALLAZA_m_SAB6ZapisAnalytik(string callaza_a_sFKey)
        {
            // Record errors inside this method show a message box and processing continues; only
            // thrown exceptions reach the caller.
            string callaza_l_sFKey = "";
            CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_RecordResult = null;
            try
            {
                // callaza_parameter21 is replaced with "--" here and in the delete helper, but
                // with an empty string when a row is loaded, so the select text must be valid both
                // ways. callaza_parameterFK is inserted without doubling apostrophes.
                string callaza_l_sSelect = this.callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", this.callaza_i_sTemplateVZS);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter21", "--");
                // The stored accounts for the key are read fresh, replacing the table loaded with
                // the row.
                this.callaza_i_dtSAB6Ucty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                // The edited count is taken first to decide how many stored rows are surplus.
                int callaza_l_iCountUctyV = this.callaza_i_dtSAB6UctyV.Rows.Count;
                int callaza_l_iCountUctyC = 0;

                // The stored account rows are brought to match the edited list
                // (callaza_i_dtSAB6UctyV). Surplus stored rows are deleted from the end, the first
                // N are updated in place, and extra edited accounts are inserted. For example,
                // with 5 stored and 3 edited, stored rows 5 and 4 are deleted and rows 1–3 are
                // updated; with 2 stored and 4 edited, 2 are updated and 2 are inserted.
                if (this.callaza_i_dtSAB6Ucty.Rows.Count > callaza_l_iCountUctyV)
                {
                    for (int callaza_l_i = this.callaza_i_dtSAB6Ucty.Rows.Count; callaza_l_i > callaza_l_iCountUctyV; callaza_l_i--)
                    {
                        // Rows are taken from the end of the stored table, so the first rows,
                        // which are updated below, are kept.
                        callaza_l_sFKey = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(this.callaza_i_dtSAB6Ucty.Rows[callaza_l_i - 1]["U_CALLAZA_PNU"].ToString(), 8);
                        callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableNameUctyA, callaza_l_sFKey);
                        if (callaza_l_RecordResult.CALLAZA_p_IsError)
                        {
                            this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                }

                // Deletes do not remove rows from the in-memory table, so this is still the full
                // stored count. With 5 stored and 3 edited it stays 5, and only the first 3 stored
                // rows are reached by the update branch.
                callaza_l_iCountUctyV = this.callaza_i_dtSAB6Ucty.Rows.Count;
                callaza_l_iCountUctyC = 0;
                // The queue is emptied so the first account write starts without leftovers from
                // the main record write.
                this.CALLAZA_p_AdditiveValues.Clear();

                foreach (DataRow callaza_l_dr in this.callaza_i_dtSAB6UctyV.Rows)
                {
                    // Each account row gets the main record key, the template, the row number from
                    // CALLAZA_ECR, the fixed value "VZS", an empty part and the account itself.
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", this.callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", this.callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", this.callaza_i_sTemplateVZS);
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", this.callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", this.callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "VZS");
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", this.callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "");
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", this.callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", callaza_l_dr["U_CALLAZA_UCET"].ToString());

                    // The first stored rows are updated in order, and every edited account beyond
                    // the stored count is inserted as a new row.
                    if (callaza_l_iCountUctyC < callaza_l_iCountUctyV)
                    {
                        callaza_l_sFKey = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(this.callaza_i_dtSAB6Ucty.Rows[callaza_l_iCountUctyC]["U_CALLAZA_PNU"].ToString(), 8);
                        callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(this.callaza_i_sUserTableNameUctyA, callaza_l_sFKey, null, this.CALLAZA_p_AdditiveValues);
                        callaza_l_iCountUctyC += 1;
                    }
                    else
                    {
                        callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(this.callaza_i_sUserTableNameUctyA, out callaza_l_sFKey, null, this.CALLAZA_p_AdditiveValues);
                    }

                    if (callaza_l_RecordResult.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }

                    // The queue is emptied after each account, so each write carries only its own
                    // six values.
                    this.CALLAZA_p_AdditiveValues.Clear();
                }
            }
            catch (Exception err)
            {
                // The exception is passed on so the caller rolls back the open transaction.
                throw new Exception(this.CALLAZA_p_FormName + ".CALLAZA_m_SAB6ZapisAnalytik :: " + err.Message);
            }
            finally
            {
                this.CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Zmazanie analytik.
        /// </summary>
        private void CALLAZA_m_SAB6VymazAnalytik(string callaza_a_sFKey)
        {
            string callaza_l_sFKey = "";
            CALLAZA.Base.Record.CALLAZA_RecordResult callaza_l_RecordResult = null;
            try
            {
                // Every stored account of the given key is found and deleted; the caller passes
                // the key as read from Col1.
                string callaza_l_sSelect = this.callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", this.callaza_i_sTemplateVZS);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter21", "--");
                this.callaza_i_dtSAB6Ucty = this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect);

                foreach (DataRow callaza_l_dr in this.callaza_i_dtSAB6Ucty.Rows)
                {
                    callaza_l_sFKey = this.CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_l_dr["U_CALLAZA_PNU"].ToString(), 8);
                    callaza_l_RecordResult = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(this.callaza_i_sUserTableNameUctyA, callaza_l_sFKey);
                    if (callaza_l_RecordResult.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_RecordResult.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are shown here and not passed on, so CALLAZA_m_VymazRiadku still commits
                // the row's transaction afterward.
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_SAB6VymazAnalytik: " + err.Message, 1, "", "", "");
            }
            finally
            {
                // The queue is emptied on exit, which removes the "DFD" value queued by
                // CALLAZA_m_VymazRiadku; that caller queues it again.
                this.CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Metóda kontroluje, či zadané účty nie sú už priradené k inému riadku šablóny.
        /// </summary>
        private bool CALLAZA_m_KontrolaSAB6UctyOverenie(string callaza_a_sFKey)
        {
            // The result stays false if an exception occurs; the error is shown and the save
            // stops.
            bool callaza_l_bPokracuj = false;
            try
            {
                // The record key and row number are passed through CALLAZA_m_SqlText, while the
                // template code is inserted as it stands.
                string callaza_l_sSelect = this.callaza_i_sSelectSAB6UctyOverenie.Replace("callaza_parameterFK", this.CALLAZA_m_SqlText(callaza_a_sFKey));
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter1", this.callaza_i_sTemplateVZS);
                callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter22", this.CALLAZA_m_SqlText(this.CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value));

                string callaza_l_sUcty = "";
                string callaza_l_sChyby = "";
                // With no edited account list, or an empty one, no query runs and the check
                // passes; this is the case for templates other than type "6".
                if ((this.callaza_i_dtSAB6UctyV != null) && (this.callaza_i_dtSAB6UctyV.Rows.Count > 0))
                {
                    foreach (DataRow callaza_l_dr in this.callaza_i_dtSAB6UctyV.Rows)
                    {
                        // Accounts are built into a quoted, comma-separated list with apostrophes
                        // doubled, for example 'A1', 'B''2', which replaces callaza_parameter3.
                        callaza_l_sUcty += (callaza_l_sUcty == "" ? "" : ", ") + "'" + this.CALLAZA_m_SqlText(callaza_l_dr["U_CALLAZA_UCET"].ToString()) + "'";
                    }
                    callaza_l_sUcty = callaza_l_sUcty == "" ? "''" : callaza_l_sUcty;

                    callaza_l_sSelect = callaza_l_sSelect.Replace("callaza_parameter3", callaza_l_sUcty);

                    // Each returned conflict is listed as account and row number, for example
                    // "504A(12), 511A(3)", after the message prefix and followed by a period.
                    foreach (DataRow callaza_l_dr in this.CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelect).Rows)
                    {
                        callaza_l_sChyby += (callaza_l_sChyby == "" ? "" : ", ") + callaza_l_dr["U_CALLAZA_UCET"].ToString() + "(" + callaza_l_dr["U_CALLAZA_CR"].ToString() + ")";
                    }

                    if (callaza_l_sChyby != "")
                    {
                        callaza_l_sChyby = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(this.CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, this.CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01") + callaza_l_sChyby + ".";
                    }
                }

                if (callaza_l_sChyby != "")
                {
                    this.CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sChyby, 1, "", "", "");
                }
                else
                {
                    callaza_l_bPokracuj = true;
                }
            }
            catch (Exception err)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_KontrolaSAB6UctyOverenie: " + err.Message, 1, "", "", "");
            }

            return callaza_l_bPokracuj;
        }

        /// <summary>
        /// Metóda zdvojí apostrofy v hodnote vkladanej do SQL textu.
        /// </summary>
        private string CALLAZA_m_SqlText(string callaza_a_sValue)
        {
            // Null becomes an empty string, and "a'b" becomes "a''b", so the value stays one SQL
            // string literal.
            return callaza_a_sValue == null ? "" : callaza_a_sValue.Replace("'", "''");
        }

        /// <summary>
        /// Metóda overí, či je zvolená šablóna povolená; inak vráti predchádzajúcu šablónu.
        /// </summary>
        private bool CALLAZA_m_HandleCSABPermitted()
        {
            // Only templates whose description starts with "uzmuj" (case-sensitive) are checked
            // against the UZMUJ module; every other template is allowed.
            bool callaza_l_bPokracuj = true;
            try
            {
                if ((this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("uzmuj")) && (!this.CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true)))
                {
                    callaza_l_bPokracuj = false;
                    // The combo is set back to the template remembered before the change; at form
                    // load that is empty, which leaves no template selected.
                    this.CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = this.callaza_i_sSablonaOld;
                }
            }
            catch (Exception err)
            {
                // A failed check counts as not allowed, so no template switch happens.
                callaza_l_bPokracuj = false;
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleCSABPermitted: " + err.Message, 1, "", "", "");
            }

            return callaza_l_bPokracuj;
        }

        /// <summary>
        /// Metóda povolí tlačidlo aktualizácie, ak sa nezmenilo číslo ani označenie riadku.
        /// </summary>
        public void CALLAZA_m_HandleBAKT()
        {
            // This method only ever enables the button; it is disabled in the save, delete-field,
            // validate and designation paths.
            try
            {
                // The update button is enabled only while neither the "CALLAZA" copy flag nor the
                // number/label change flag is set.
                if (!this.callaza_i_bAktualizaciaCALLAZA && !this.callaza_i_bAktualizaciaCRorOR)
                {
                    this.CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", true);
                }
            }
            catch (Exception err)
            {
                this.CALLAZA_p_SboApplication.MessageBox(this.CALLAZA_p_FormName + ".CALLAZA_m_HandleBAKT: " + err.Message, 1, "", "", "");
            }
        }

        #endregion
    }
}
