/*
 * Handles a form where the user picks a template in CALLAZA_CSAB, sees that template's stored rows
 * in the CALLAZA_MPSUV matrix, loads one row into the edit fields by double-click, and then
 * inserts, updates or deletes rows of the CALLAZA_VPSU user table. Form load and every template
 * change run CALLAZA_m_HandleCSABPermitted, then CALLAZA_m_HandleCSAB, then
 * CALLAZA_m_RefreshMatrix. These set callaza_i_sTemplateSuvaha and callaza_i_sPRT and decide which
 * template-specific items are shown. Matrix columns and form items are paired through
 * callaza_i_htMapovanie and callaza_i_htMapovanieValue, and both loading and saving use these
 * tables. When callaza_i_sPRT is "6", each row also keeps per-part U_CALLAZA_UCET lists (AKT1,
 * AKT2, PAS5) in CALLAZA_VPNU; they are held in three DataTables and written in the same
 * transaction as the row. Two flags, callaza_i_bAktualizaciaCALLAZA and
 * callaza_i_bAktualizaciaCRorOR, decide through CALLAZA_m_HandleBAKT whether the update button may
 * be enabled.
 */
using System;
using System.Data;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.LEGVYKAZY;
using CALLAZA.Base;
using System.Collections;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.LEGVYKAZY
{
    /// <summary>
    /// Súvaha - Predpisy
    /// </summary>
    public partial class CALLAZA_FDSUVE : CALLAZA.Base.Form.CALLAZA_Form
    {
        #region INIT
        /// <summary>
        /// Gives every string field a known starting value before any event can run, so later code
        /// compares with "" instead of checking for null. The per-part DataTables stay null here.
        /// They are created only in CALLAZA_m_HandleCSAB, when a template whose callaza_i_sPRT is
        /// "6" is chosen.
        /// </summary>
        public CALLAZA_FDSUVE(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, Object callaza_a_ParentObject)
            : base((CALLAZA.Base.AddOn.CALLAZA_AddOn)callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            callaza_i_sErrMsg = string.Empty;
            // Main user table. Its records are addressed by the key shown in Col1 and
            // CALLAZA_EPSU, and every insert, update, delete and "DFD" flagging of a matrix row
            // targets this table.
            callaza_i_sUserTableName = "CALLAZA_VPSU";
            callaza_i_sTemplateSuvaha = "";
            callaza_i_sVystup = "0";
            // Column-to-item pairs filled below. The same table drives clearing in
            // CALLAZA_m_VyprazdneniePoloziek and loading in CALLAZA_m_NacitanieHodnotRiadku, so a
            // new matrix column needs an entry here before it can be loaded.
            callaza_i_htMapovanie = new Hashtable();
            // A mapped column that also has a key here is treated as a Y/N flag of the option
            // group. Every other mapped column is copied as plain text.
            callaza_i_htMapovanieValue = new Hashtable();

            //suvaha analytics
            callaza_i_sUserTableNameUctyA = "CALLAZA_VPNU";
            // Value of U_CALLAZA_PRT for the selected template. It stays empty until
            // CALLAZA_m_HandleCSAB finds the template row. Every analytics branch in this file
            // runs only when it equals "6".
            callaza_i_sPRT = "";
            // Value and UID of the edit field whose button last opened CALLAZA_FVU2. Both are set
            // by CALLAZA_m_SAB6UcetAKontrola and exposed through CALLAZA_p_SAB6UcetA and
            // CALLAZA_p_SAB6ItemA.
            callaza_i_sSAB6UcetA = "";
            callaza_i_sSAB6ItemA = "";
            // Items hidden for Czech templates and shown again for all other templates by
            // CALLAZA_m_HandleCSAB.
            callaza_i_aCZVisibleItems = new string[] 
            {
                "CALLAZA_BPR",
	            "CALLAZA_BAKT",
	            "CALLAZA_BNNU",
	            "CALLAZA_BZM",
                "CALLAZA_COR"
            };
            // Output buttons shown for Czech "QUAMEZO" templates. Other templates show all of them
            // except CALLAZA_BZUR.
            callaza_i_aCZFinPredlVisibleItems = new string[] 
            {
	            "CALLAZA_BZU", 
	            "CALLAZA_BNZU",
                "CALLAZA_BZUR"
            };
            // Filled once by CALLAZA_m_ZistiCasovuZnacku at the end of CALLAZA_m_LoadForm and read
            // back through CALLAZA_p_CasovaZnacka.
            callaza_i_sCasovaZnacka = "";
            // Template value held from just before the combo changed.
            // CALLAZA_m_HandleCSABPermitted restores it when the new template is refused, and the
            // after-action handler resets it to an empty string, so it only has a value during one
            // combo change.
            callaza_i_sSablonaOld = "";

            //selects
            callaza_i_sSelectZoznamSablon = "";
            callaza_i_sSelectPredpisySuvaha = "";
            callaza_i_sSelectNastavenaSablona = "";
            callaza_i_sSelectOznacenie = "";
            callaza_i_sSelectSAB6Ucty = "";
            callaza_i_sSelectSAB6UctyTop0 = "";
            callaza_i_sSelectSAB6UctyOverenie = "";

            callaza_i_clsAddOn = callaza_a_clsAddOn;
            // Must run after callaza_i_clsAddOn is set, because the SQL is read through
            // CALLAZA_p_Bussiness, which depends on it.
            CALLAZA_m_SettingFormSelects();

            #region mapovanie
            // Maps each matrix column to the form item it fills. Col8, Col9 and Col11 all feed the
            // one option group CALLAZA_OPZ, so a row's three Y/N flags collapse into a single
            // choice on the form.
            callaza_i_htMapovanie.Add("Col1", "CALLAZA_EPSU");
            callaza_i_htMapovanie.Add("Col7", "CALLAZA_EDFX");
            callaza_i_htMapovanie.Add("Col2", "CALLAZA_ECR");
            callaza_i_htMapovanie.Add("Col10", "CALLAZA_EOR");
            callaza_i_htMapovanie.Add("Col3", "CALLAZA_CPSR");
            callaza_i_htMapovanie.Add("Col4", "CALLAZA_EAKT1");
            callaza_i_htMapovanie.Add("Col5", "CALLAZA_EAKT2");
            callaza_i_htMapovanie.Add("Col6", "CALLAZA_EPAS5");
            callaza_i_htMapovanie.Add("Col8", "CALLAZA_OPZ");
            callaza_i_htMapovanie.Add("Col9", "CALLAZA_OPZ");
            callaza_i_htMapovanie.Add("Col11", "CALLAZA_OPZ");
            // Option value each flag column stands for. Loading a row sets CALLAZA_OPZ to this
            // value when the column holds "Y". Saving writes "Y" only to the column whose value
            // matches CALLAZA_OPZ. For example, CALLAZA_OPZ = "3" gives PZ = N, PZR = Y and PZS =
            // N, while "1" matches none of them and gives N for all three.
            callaza_i_htMapovanieValue.Add("Col11", "4");
            callaza_i_htMapovanieValue.Add("Col9", "3");
            callaza_i_htMapovanieValue.Add("Col8", "2");
            #endregion 
        }

        /// <summary>
        /// Reads the form's seven SQL texts by position from CALLAZA_p_SqlSourceFileName. Positions
        /// 1 to 4 serve the template list, the matrix rows, the preset template and the CALLAZA_COR
        /// labels. Positions 5 to 7 serve the analytics lists: reading them, the empty-layout query
        /// used to build the part tables, and the verification check. The texts hold placeholders
        /// such as callaza_parameter1 (template code), callaza_parameterFK (record key),
        /// callaza_parameter21, callaza_parameter22 (row number), callaza_parameter3 (quoted list)
        /// and callaza_parameter4 (part code). Callers fill them with String.Replace after doubling
        /// single quotes.
        /// </summary>
        private void CALLAZA_m_SettingFormSelects()
        {
            callaza_i_sSelectZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            callaza_i_sSelectPredpisySuvaha = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectNastavenaSablona = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectOznacenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);

            //suvaha analytics
            callaza_i_sSelectSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectSAB6UctyTop0 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
            callaza_i_sSelectSAB6UctyOverenie = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 7);
        }
        #endregion

        #region PROPERTIES
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        /// <summary>
        /// Read through callaza_i_clsAddOn on every access rather than stored, so it follows
        /// whatever add-on object that field holds.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        public String CALLAZA_p_TemplateSuvaha
        {
            get { return callaza_i_sTemplateSuvaha; }
        }

        /// <summary>
        /// Text shown for the selected combo entry, not its stored code. The "QUAMEZO" and "uzmuj"
        /// prefix tests work on this text.
        /// </summary>
        public String CALLAZA_p_TemplateDescription
        {
            get { return CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription; }
        }

        /// <summary>
        /// Current row number from CALLAZA_ECR. When it is empty, CALLAZA_m_SAB6UcetAKontrola
        /// refuses to open the analytics form.
        /// </summary>
        public String CALLAZA_p_Riadok
        {
            get { return CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value; }
        }

        public String CALLAZA_p_Vystup
        {
            get { return callaza_i_sVystup; }
        }

        //suvaha analytics
        public String CALLAZA_p_SAB6UcetA
        {
            get { return callaza_i_sSAB6UcetA; }
        }

        public String CALLAZA_p_SAB6ItemA
        {
            get { return callaza_i_sSAB6ItemA; }
        }

        /// <summary>
        /// The three per-part lists stay null until a "6" template is chosen. After that they are
        /// never replaced, only emptied and refilled: CALLAZA_m_NacitanieHodnotRiadku fills them,
        /// edits of the row number or the part field clear them, and CALLAZA_m_SAB6ZapisAnalytik
        /// writes them back. A reference taken through these properties therefore keeps pointing at
        /// the live list.
        /// </summary>
        public DataTable CALLAZA_p_SAB6UctyAKT1
        {
            get { return callaza_i_dtSAB6UctyAKT1; }
        }

        public DataTable CALLAZA_p_SAB6UctyAKT2
        {
            get { return callaza_i_dtSAB6UctyAKT2; }
        }

        public DataTable CALLAZA_p_SAB6UctyPAS5
        {
            get { return callaza_i_dtSAB6UctyPAS5; }
        }

        public String CALLAZA_p_CasovaZnacka
        {
            get { return callaza_i_sCasovaZnacka; }
        }
        #endregion

        #region SBO_EVENTS
        /// <summary>
        /// Runs this form's own setup first, then the base load handling.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>
        /// Before a combo changes, this remembers the current template so that a refused change can
        /// be undone. It then calls CALLAZA_m_ModeOk and marks the item as changed before the base
        /// handler runs.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            if (pVal.ItemUID == "CALLAZA_CSAB")
            {
                callaza_i_sSablonaOld = CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_Value;
            }
            CALLAZA_m_ModeOk();
            CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_ValueChanged = true;
            base.CALLAZA_m_COMBO_SELECT_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_CSAB":
                    // Reacts only when the selection really changed. A refused template has
                    // already been put back inside CALLAZA_m_HandleCSABPermitted, so nothing more
                    // is loaded. In both cases the remembered old value is reset afterwards.
                    if (pVal.ItemChanged)
                    {
                        if (!CALLAZA_m_HandleCSABPermitted())
                        {
                            BubbleEvent = false;
                        }
                        else
                        {
                            // Template setup must come first, because CALLAZA_m_RefreshMatrix
                            // substitutes callaza_i_sTemplateSuvaha, and CALLAZA_m_HandleCSAB is
                            // what sets it.
                            CALLAZA_m_HandleCSAB();
                            CALLAZA_m_RefreshMatrix(false);
                        }
                        callaza_i_sSablonaOld = "";
                    }
                    break;
                case "CALLAZA_COR":
                    // Reacts only to a successful change. A chosen label rewrites CALLAZA_ECR and
                    // CALLAZA_EOR, and the update button is then locked. It stays locked until
                    // another row is loaded by double-click, because CALLAZA_m_HandleBAKT checks
                    // callaza_i_bAktualizaciaCRorOR.
                    if (pVal.ItemChanged & pVal.ActionSuccess)
                    {
                        CALLAZA_m_HandleCOR();
                        callaza_i_bAktualizaciaCRorOR = true;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
                    }
                    break;

            }
            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Matrix rows are numbered from 1, so Row 0 never loads anything. A row is loaded only
            // when its Col3 is "0", the same test that CALLAZA_m_VymazRiadku applies before
            // deleting.
            if (pVal.ItemUID == "CALLAZA_MPSUV")
            {
                if (pVal.Row > 0)
                {
                    if (CALLAZA_p_Bussiness.CALLAZA_m_GetMatrixCellValue(CALLAZA_p_Matrixes["CALLAZA_MPSUV"].CALLAZA_p_SboMatrix, "Col3", pVal.Row) == "0")
                    {
                        // The fields are emptied before loading so that values of the previously
                        // loaded row cannot remain in fields the new record does not set. This
                        // also returns the flag option to "1" when none of the row's flag columns
                        // is "Y".
                        CALLAZA_m_VyprazdneniePoloziek();
                        CALLAZA_m_NacitanieHodnotRiadku(pVal.Row);
                        // Both locks are released for the newly loaded row, so the next edit may
                        // enable the update button through CALLAZA_m_HandleBAKT.
                        callaza_i_bAktualizaciaCALLAZA = false;
                        callaza_i_bAktualizaciaCRorOR = false;
                    }
                }
            }
            base.CALLAZA_m_DOUBLE_CLICK_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_BZM":
                    CALLAZA_m_VymazRiadku();
                    break;
                case "CALLAZA_BAKT":
                    CALLAZA_m_ModeUpdate();
                    CALLAZA_m_UpdateRiadku();
                    break;
                case "CALLAZA_BPR":
                    CALLAZA_m_ModeUpdate();
                    CALLAZA_m_InsertRiadku();
                    break;
                case "CALLAZA_BZU":
                    // The child output form reads CALLAZA_p_Vystup to know which output was
                    // requested. The four buttons set "1" to "4" in this order.
                    if (callaza_i_sTemplateSuvaha != "")
                    {
                        callaza_i_sVystup = "1";
                        // Each press creates a new CALLAZA_FDSUVE1 with this form as its parent
                        // and stores it in callaza_i_clsFDSUVE1, replacing any earlier reference.
                        // The child's title is extended with " - " and the caption of the pressed
                        // button.
                        callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
                        callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        // Vyplňte šablonu.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        // With no template chosen nothing opens. The same message is used for all
                        // four output buttons.
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BNNU":
                    if (callaza_i_sTemplateSuvaha != "")
                    {
                        callaza_i_sVystup = "2";
                        callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
                        callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        // Vyplňte šablonu.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BNZU":
                    if (callaza_i_sTemplateSuvaha != "")
                    {
                        callaza_i_sVystup = "3";
                        callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
                        callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        // Vyplňte šablonu.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;
                case "CALLAZA_BZUR":
                    if (callaza_i_sTemplateSuvaha != "")
                    {
                        callaza_i_sVystup = "4";
                        callaza_i_clsFDSUVE1 = (CALLAZA_FDSUVE1)CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FDSUVE1", this, false);
                        callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title = callaza_i_clsFDSUVE1.CALLAZA_p_SboForm.Title + " - " + CALLAZA_p_Items[pVal.ItemUID].CALLAZA_p_SboButton.Caption;
                    }
                    else
                    {
                        // Vyplňte šablonu.
                        callaza_i_sErrMsg = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE_01");
                        CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                    }
                    break;

                #region SUVAHA ANALYTICS
                case "CALLAZA_BAKT1":
                case "CALLAZA_BAKT2":
                case "CALLAZA_BPAS5":
                    // The button UID is turned into its edit field UID. For example, CALLAZA_BAKT1
                    // becomes CALLAZA_EAKT1.
                    if (CALLAZA_m_SAB6UcetAKontrola(pVal.ItemUID.Replace("CALLAZA_B", "CALLAZA_E")))
                    {
                        // The analytics form opens only after the check has passed. By then
                        // callaza_i_sSAB6UcetA and callaza_i_sSAB6ItemA already describe the field
                        // whose button was pressed.
                        CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_FVU2", this, true);
                    }
                    break;
                #endregion

                // Any click on the flag options counts as an edit of the loaded row. It may
                // therefore enable the update button, subject to the two lock flags.
                case "CALLAZA_OPZ":
                case "CALLAZA_OPZU":
                case "CALLAZA_OPZR":
                case "CALLAZA_OPZS":
                    CALLAZA_m_HandleBAKT();
                    break;
            }
            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            switch (pVal.ItemUID)
            {
                case "CALLAZA_ECR":
                case "CALLAZA_EOR":
                    // Only changes that passed validation count. A new row number or label locks
                    // the update button in the same way as a CALLAZA_COR choice does.
                    if (pVal.ItemChanged & pVal.ActionSuccess)
                    {
                        callaza_i_bAktualizaciaCRorOR = true;
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);

                        //suvaha analytics
                        if (callaza_i_sPRT == "6" && pVal.ItemUID == "CALLAZA_ECR")
                        {
                            CALLAZA_p_SAB6UctyAKT1.Clear();
                            CALLAZA_p_SAB6UctyAKT2.Clear();
                            CALLAZA_p_SAB6UctyPAS5.Clear();
                        }
                    }
                    break;
                case "CALLAZA_EAKT1":
                case "CALLAZA_EAKT2":
                case "CALLAZA_EPAS5":
                    // Editing one part field may enable the update button. For "6" templates it
                    // also empties only the list tied to that field, and the other two lists are
                    // kept.
                    if (pVal.ItemChanged & pVal.ActionSuccess)
                    {
                        CALLAZA_m_HandleBAKT();

                        //suvaha analytics
                        if (callaza_i_sPRT == "6")
                        {
                            switch (pVal.ItemUID)
                            {
                                case "CALLAZA_EAKT1":
                                    CALLAZA_p_SAB6UctyAKT1.Clear();
                                    break;
                                case "CALLAZA_EAKT2":
                                    CALLAZA_p_SAB6UctyAKT2.Clear();
                                    break;
                                case "CALLAZA_EPAS5":
                                    CALLAZA_p_SAB6UctyPAS5.Clear();
                                    break;
                            }
                        }
                    }
                    break;
            }
            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #region METHOD
        /// <summary>
        /// Runs once at form load: it fills the template combo, applies a preset template if one
        /// exists, and fetches the timestamp. The order matters, because CALLAZA_m_HandleCSAB
        /// relies on callaza_i_dtZoznamSablon and on CALLAZA_TCZP1 having been prepared just before
        /// it.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            // All six toolbar switches are turned off for this form.
            CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);
            callaza_i_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MPSUV"];
            // The same template query fills the combo and a separate DataTable.
            // CALLAZA_m_HandleCSAB later looks templates up in that table by Kod and reads its
            // Stat and U_CALLAZA_PRT columns.
            CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox, callaza_i_sSelectZoznamSablon, true);
            callaza_i_dtZoznamSablon = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectZoznamSablon);
            // Copies the item's description into its value and hides the item.
            // CALLAZA_m_HandleCSAB shows it again for QUAMEZO templates.
            CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_Value = CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Description;
            CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;
            // A preset template, if the query returns one, is applied as if the user had picked
            // it, including the permission check. CALLAZA_m_RefreshMatrix gets true so that no
            // status bar text appears during load. A refused preset leaves the combo empty.
            String callaza_p_sValue = CALLAZA_p_Bussiness.CALLAZA_m_GetFirstValueFromRecord(callaza_i_sSelectNastavenaSablona);
            if (callaza_p_sValue != "")
            {
                CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_p_sValue;
                if (CALLAZA_m_HandleCSABPermitted())
                {
                    CALLAZA_m_HandleCSAB();
                    CALLAZA_m_RefreshMatrix(true);
                }
                else
                {
                    CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = "";
                }
            }

            //suvaha analytics
            CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";
            // The timestamp is fetched once per form load, by ref, into callaza_i_sCasovaZnacka.
            CALLAZA_p_Bussiness.CALLAZA_m_ZistiCasovuZnacku(ref callaza_i_sCasovaZnacka);
        }

        /// <summary>
        /// Returns the edit fields to an empty row and decides from the template description
        /// whether two of the flag options may be used. It also empties every analytics table that
        /// exists. Errors are shown as a message box rather than thrown.
        /// </summary>
        private void CALLAZA_m_VyprazdneniePoloziek()
        {
            try
            {
                CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);

                // Each mapped item is cleared. The option group is visited three times, through
                // Col8, Col9 and Col11, and each visit writes that column's option value.
                foreach (DictionaryEntry callaza_p_DictionaryEntry in callaza_i_htMapovanie)
                {
                    if (callaza_i_htMapovanieValue.ContainsKey(callaza_p_DictionaryEntry.Key))
                    {
                        CALLAZA_p_Items[callaza_p_DictionaryEntry.Value.ToString()].CALLAZA_p_Value = callaza_i_htMapovanieValue[callaza_p_DictionaryEntry.Key].ToString();
                    }
                    else
                    {
                        CALLAZA_p_Items[callaza_p_DictionaryEntry.Value.ToString()].CALLAZA_p_Value = "";
                    }
                    CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
                }

                // Hashtable enumeration order is not defined, so the loop above may leave
                // CALLAZA_OPZ at "2", "3" or "4". This line forces the neutral option "1", under
                // which all three flags are saved as "N".
                CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value = "1";

                String callaza_p_sSablona = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_SboComboBox.Selected.Description;
                // For these template descriptions the options CALLAZA_OPZR and CALLAZA_OPZS are
                // disabled. Every other template enables them.
                if (callaza_p_sSablona == "suvaha2003sk_1" ||
                    callaza_p_sSablona == "suvaha2007sk_1" ||
                    callaza_p_sSablona == "suvahaROPO2006sk_1" ||
                    callaza_p_sSablona == "suvahaNUJ2006sk_1" ||
                    callaza_p_sSablona == "suvahaNUJ2008sk_1" ||
                    callaza_p_sSablona == "suvahaROPO2007sk_1" ||
                    callaza_p_sSablona == "suvahaNUJ2009sk_1"
                    )
                {
                    CALLAZA_m_SwitchItemEnable("CALLAZA_OPZR", false);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_OPZS", false);
                }
                else
                {
                    CALLAZA_m_SwitchItemEnable("CALLAZA_OPZR", true);
                    CALLAZA_m_SwitchItemEnable("CALLAZA_OPZS", true);
                }

                //suvaha analytics
                CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value = "0";
                // The analytics tables are still null when no "6" template has been chosen yet,
                // which is why they are checked first. Once created, they are emptied rather than
                // replaced, so references handed out through the public properties stay attached
                // to the same objects.
                if (callaza_i_dtSAB6Ucty != null)
                {
                    callaza_i_dtSAB6Ucty.Clear();
                }
                if (callaza_i_dtSAB6UctyAKT1 != null)
                {
                    callaza_i_dtSAB6UctyAKT1.Clear();
                }
                if (callaza_i_dtSAB6UctyAKT2 != null)
                {
                    callaza_i_dtSAB6UctyAKT2.Clear();
                }
                if (callaza_i_dtSAB6UctyPAS5 != null)
                {
                    callaza_i_dtSAB6UctyPAS5.Clear();
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox (CALLAZA_p_FormName + ".CALLAZA_m_VyprazdneniePoloziek: " + e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Rebuilds the matrix from the row query of the current template. Callers pass true only
        /// during form load, and that suppresses the status bar text. An empty CALLAZA_CSAB shows
        /// the message from CALLAZA_m_TestCSAB instead of reloading.
        /// </summary>
        public void CALLAZA_m_RefreshMatrix(bool callaza_a_bLoadForm)
        {
            String callaza_p_sSelect = "";
            string callaza_p_sErrorMsg = "";
            try
            {
                if (CALLAZA_m_TestCSAB(out callaza_p_sErrorMsg))
                {
                    if (!callaza_a_bLoadForm)
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, "CALLAZA_LOAD", "CALLAZA_m_LoadingBegin_01"),
                           BoMessageTime.bmt_Medium, BoStatusBarMessageType.smt_Warning);
                    }
                    // Single quotes in the template code are doubled before the code replaces
                    // callaza_parameter1. For example, a code A'B becomes A''B inside the query
                    // text.
                    callaza_p_sSelect = callaza_i_sSelectPredpisySuvaha.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha.Replace("'", "''"));
                    // The form is frozen while the matrix is cleared, filled and updated, so the
                    // new rows are drawn together when it is unfrozen.
                    CALLAZA_p_SboForm.Freeze(true);
                    callaza_i_clsMatrix.CALLAZA_m_Clear();
                    callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_p_sSelect);
                    callaza_i_clsMatrix.CALLAZA_m_SelectionModeAuto();
                    callaza_i_clsMatrix.CALLAZA_m_Update();
                    CALLAZA_p_SboForm.Freeze(false);
                    if (!callaza_a_bLoadForm)
                    {
                        CALLAZA_p_SboApplication.StatusBar.SetText("", BoMessageTime.bmt_Short, BoStatusBarMessageType.smt_None);
                    }
                }
                else
                {
                    callaza_i_clsAddOn.CALLAZA_p_SboApplication.MessageBox(callaza_p_sErrorMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox (CALLAZA_p_FormName + ".CALLAZA_m_RefreshMatrix: " + e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Copies one matrix row into the edit fields through the mapping tables. For "6" templates
        /// it then rebuilds the three part lists from the database for that row's key and row
        /// number. Errors are reported with the method name in a message box.
        /// </summary>
        private void CALLAZA_m_NacitanieHodnotRiadku(Int32 callaza_a_iRow)
        {
            String callaza_p_sFuncName = "CALLAZA_m_NacitanieHodnotRiadku";
            try
            {
                // Nothing is loaded unless the matrix has a selected row. The record itself is
                // read for the row number passed in, and only its first data row is used.
                if (callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows().Count > 0)
                {
                    DataTable callaza_p_dtZaznam = callaza_i_clsMatrix.CALLAZA_m_GetRecord(callaza_a_iRow);
                    CALLAZA_p_SboForm.Freeze(true);
                    // Each column other than Col0 is written to the item named for it in
                    // callaza_i_htMapovanie. Plain columns go through CALLAZA_p_ValueConverted
                    // unchanged.
                    foreach (DataColumn callaza_p_DataColumn in callaza_p_dtZaznam.Columns)
                    {
                        // Col0 has no mapped item. Every other column returned for the row must
                        // have an entry in callaza_i_htMapovanie.
                        if (callaza_p_DataColumn.ColumnName != "Col0")
                        {
                            String callaza_p_sDBvalue = callaza_p_dtZaznam.Rows[0][callaza_p_DataColumn.ColumnName].ToString();
                            String callaza_p_sItemName = callaza_i_htMapovanie[callaza_p_DataColumn.ColumnName].ToString();

                            // A flag column acts only when it holds "Y", and it then sets
                            // CALLAZA_OPZ to its option value; a row with PZR = "Y" therefore
                            // shows option "3". If more than one flag is "Y", the one processed
                            // last wins. If none is, CALLAZA_OPZ keeps the "1" set by
                            // CALLAZA_m_VyprazdneniePoloziek.
                            if (callaza_i_htMapovanieValue.ContainsKey(callaza_p_DataColumn.ColumnName))
                            {
                                if (callaza_p_dtZaznam.Rows[0][callaza_p_DataColumn.ColumnName].ToString() == "Y")
                                {
                                    CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_ValueConverted = callaza_i_htMapovanieValue[callaza_p_DataColumn.ColumnName].ToString();
                                }
                            }
                            else
                            {
                                CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_ValueConverted = callaza_p_sDBvalue;
                            }
                        }
                    }
                    CALLAZA_p_SboForm.Freeze(false);

                    //suvaha analytics
                    if (callaza_i_sPRT == "6")
                    {
                        // The stored part entries are read with the loaded key from CALLAZA_EPSU,
                        // the template and the loaded row number. Here callaza_parameter21 is
                        // replaced by an empty string, whereas the save and delete paths replace
                        // it with "--".
                        string callaza_p_sSelect = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value.Replace("'", "''"));
                        callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha.Replace("'", "''"));
                        callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter21", "");
                        callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter22", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value.Replace("'", "''"));
                        callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_p_sSelect);

                        // The three lists are refilled from scratch, so after loading they hold
                        // exactly the stored entries. Each result row goes to the list named by
                        // its U_CALLAZA_CAST, and rows with any other value are skipped.
                        callaza_i_dtSAB6UctyAKT1.Clear();
                        callaza_i_dtSAB6UctyAKT2.Clear();
                        callaza_i_dtSAB6UctyPAS5.Clear();
                        DataRow callaza_p_drSAB6Ucty = null;

                        foreach (DataRow callaza_p_drRow in callaza_i_dtSAB6Ucty.Rows)
                        {
                            switch (callaza_p_drRow["U_CALLAZA_CAST"].ToString())
                            {
                                case "AKT1":
                                    callaza_p_drSAB6Ucty = callaza_i_dtSAB6UctyAKT1.NewRow();
                                    callaza_p_drSAB6Ucty["U_CALLAZA_UCET"] = callaza_p_drRow["U_CALLAZA_UCET"];
                                    callaza_i_dtSAB6UctyAKT1.Rows.Add(callaza_p_drSAB6Ucty);
                                    break;
                                case "AKT2":
                                    callaza_p_drSAB6Ucty = callaza_i_dtSAB6UctyAKT2.NewRow();
                                    callaza_p_drSAB6Ucty["U_CALLAZA_UCET"] = callaza_p_drRow["U_CALLAZA_UCET"];
                                    callaza_i_dtSAB6UctyAKT2.Rows.Add(callaza_p_drSAB6Ucty);
                                    break;
                                case "PAS5":
                                    callaza_p_drSAB6Ucty = callaza_i_dtSAB6UctyPAS5.NewRow();
                                    callaza_p_drSAB6Ucty["U_CALLAZA_UCET"] = callaza_p_drRow["U_CALLAZA_UCET"];
                                    callaza_i_dtSAB6UctyPAS5.Rows.Add(callaza_p_drSAB6Ucty);
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox (CALLAZA_p_FormName + "." + callaza_p_sFuncName + ": " + e.Message, 1, "", "", "");
            }
        }

        /// <summary>
        /// Deletes the selected matrix rows, or flags them with "DFD" when their Col7 is "CALLAZA".
        /// For "6" templates it also removes each row's part entries in the same transaction. The
        /// matrix is reloaded afterwards.
        /// </summary>
        private void CALLAZA_m_VymazRiadku()
        {
            try
            {
                ArrayList callaza_p_alRows = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
                if (callaza_p_alRows.Count > 0)
                {
                    DataTable callaza_p_dtSelectedRows = callaza_i_clsMatrix.CALLAZA_m_GetRecords(callaza_p_alRows);
                    // Deletion runs only if every selected row has Col3 = '0'. A single other row
                    // blocks the whole selection and the message below is shown instead.
                    if (callaza_p_dtSelectedRows.Select("Col3<>'0'").Length == 0)
                    {
                        // Marker written to rows that are flagged rather than deleted. It is added
                        // before the loop and added again before each flagged row.
                        CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");

                        String callaza_p_sValue = "";

                        //suvaha analytics
                        string callaza_p_sCheckKey = "";

                        foreach (DataRow callaza_p_Row in callaza_p_dtSelectedRows.Rows)
                        {
                            //povodny kluc - suvaha analytics
                            callaza_p_sValue = callaza_p_Row["Col1"].ToString();

                            //suvaha analytics
                            if (callaza_i_sPRT == "6")
                            {
                                // For "6" templates each row gets its own transaction, covering
                                // the main record and its part entries. The Col1 value is kept
                                // before CALLAZA_m_DoplnNaPocetZnakov is applied, because the
                                // analytics query receives the key in that form.
                                CALLAZA_p_SboCompany.StartTransaction();
                                callaza_p_sCheckKey = callaza_p_sValue;
                            }
                            //kluc doplneny na 8 pozicii - suvaha analytics
                            callaza_p_sValue = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_p_sValue, 8);

                            CALLAZA_RecordResult rRes;
                            // Rows whose Col7 is "CALLAZA" are not deleted. They are updated with
                            // U_CALLAZA_CALLAZA = "DFD" instead.
                            if (callaza_p_Row["Col7"].ToString() == "CALLAZA")
                            {
                                CALLAZA_p_AdditiveValues.Clear();
                                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
                                rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_p_sValue, null, CALLAZA_p_AdditiveValues);
                            }
                            else
                            {
                                // Other rows are removed by their key after
                                // CALLAZA_m_DoplnNaPocetZnakov has been applied with length 8.
                                rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, callaza_p_sValue);
                            }

                            // A failed write is reported and rolled back, and the loop continues
                            // with the next selected row. Rows handled earlier stay written.
                            if (rRes.CALLAZA_p_IsError)
                            {
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                //suvaha analytics
                                if (callaza_i_sPRT == "6")
                                {
                                    if (CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                    }
                                }
                            }

                            //suvaha analytics
                            else if (callaza_i_sPRT == "6")
                            {
                                // The part entries are removed only after the main record was
                                // deleted or flagged, and both are then committed together.
                                CALLAZA_m_SAB6VymazAnalytik(callaza_p_sCheckKey);

                                if (CALLAZA_p_SboCompany.InTransaction)
                                {
                                    CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                }
                            }
                        }
                        // The matrix is reloaded once after all rows are processed. The first
                        // selected position is selected and deselected again if it still exists.
                        // For example, deleting rows 3 and 4 out of 10 leaves 8 rows, and position
                        // 3 is handled; position 1, or a position past the new end, is skipped.
                        CALLAZA_m_RefreshMatrix(false);

                        int callaza_iRow = Int32.Parse(callaza_p_alRows[0].ToString());
                        if (callaza_iRow > 1 & callaza_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
                        {
                            callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_iRow, true, false);
                            callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_iRow, false, false);
                        }
                    }
                    else
                    {
                        // Nemožno vymazať záznam s ostrým pohybom.
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_VymazRiadku_01"), 1, CALLAZA_p_Bussiness.CALLAZA_p_MessageCancel, "", "");
                    }
                }
            }
            catch (Exception e)
            {
                //suvaha analytics
                if (CALLAZA_p_SboCompany.InTransaction)
                {
                    // An exception while a row's transaction is open undoes only that row. Rows
                    // committed before it remain.
                    CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }

                CALLAZA_p_SboApplication.MessageBox(CALLAZA_p_FormName + ".CALLAZA_m_VymazRiadku: " + e.Message, 1, "", "", "");
            }
            finally
            {
                // CALLAZA_p_AdditiveValues is shared with the other save methods, so it is emptied
                // on every exit, whether the method succeeded or failed.
                CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Saves the edit fields over the loaded record. A record marked "CALLAZA" is instead
        /// flagged "DFD" and saved again as a new record. For "6" templates the part entries are
        /// written under the resulting key in the same transaction. The matrix is reloaded
        /// afterwards.
        /// </summary>
        private void CALLAZA_m_UpdateRiadku()
        {
            string callaza_p_sEDFX = "";
            CALLAZA_RecordResult rRes = null;
            try
            {
                // The selected rows are read before saving, because the reload below rebuilds the
                // matrix. The first selected position is handled again after the reload.
                ArrayList callaza_alRows = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
                // Skontroluje správnosť vyplnenia formulára
                string callaza_p_sErrorMsg = "";
                // Three checks run in order, and each shows its own message on failure: mandatory
                // items, the AKT/PAS combination, and the analytics lists. Nothing is written
                // unless all three pass.
                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_p_sErrorMsg))
                {
                    // Kontrola správnosti vyplnenia AKT, PAS
                    if (CALLAZA_m_KontrolaSpravnostiVyplnenia())
                    {
                        callaza_p_sEDFX = CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value;

                        //suvaha analytics
                        if (CALLAZA_m_KontrolaSAB6UctyOverenie(callaza_p_sEDFX))
                        {
                            // Only "6" templates use a transaction, so that the main record and
                            // its part entries are committed or rolled back together. For other
                            // templates each write stands on its own.
                            if (callaza_i_sPRT == "6")
                            {
                                CALLAZA_p_SboCompany.StartTransaction();
                            }

                            // An existing row marked "CALLAZA" is not changed in place. It is
                            // flagged "DFD" first, and the edited values are then inserted as a
                            // new record further down, which returns a new key.
                            if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
                            {
                                CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_CALLAZA", callaza_i_sUserTableName, "U_CALLAZA_CALLAZA", "DFD");
                                rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_p_sEDFX, null, CALLAZA_p_AdditiveValues);
                                CALLAZA_p_AdditiveValues.Clear();
                                if (rRes.CALLAZA_p_IsError)
                                {
                                    if (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                    }
                                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                                    // This early return still runs the finally block, which
                                    // empties CALLAZA_p_AdditiveValues.
                                    return;
                                }
                                // Keeps the update button disabled in CALLAZA_m_HandleBAKT after
                                // this row has been replaced.
                                callaza_i_bAktualizaciaCALLAZA = true;
                            }
                            // Every saved row writes the template, the row numbers, the three
                            // account fields and the three flags. PZ, PZR and PZS are derived from
                            // CALLAZA_OPZ as described at the constructor.
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableName, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("OR", callaza_i_sUserTableName, "U_CALLAZA_OR", CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSR", callaza_i_sUserTableName, "U_CALLAZA_PSR", CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT1", callaza_i_sUserTableName, "U_CALLAZA_AKT1", CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT2", callaza_i_sUserTableName, "U_CALLAZA_AKT2", CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PAS5", callaza_i_sUserTableName, "U_CALLAZA_PAS5", CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZ", callaza_i_sUserTableName, "U_CALLAZA_PZ", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col8"].ToString() ? "Y" : "N");
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZR", callaza_i_sUserTableName, "U_CALLAZA_PZR", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col9"].ToString() ? "Y" : "N");
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZS", callaza_i_sUserTableName, "U_CALLAZA_PZS", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col11"].ToString() ? "Y" : "N");
                            if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
                            {
                                // callaza_p_sEDFX receives the key of the new record, so the
                                // analytics below attach to the new record and not to the old one.
                                rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out callaza_p_sEDFX, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                            }
                            else
                            {
                                // A normal row is updated in place under its existing key.
                                // CALLAZA_p_ItemsChanged is passed along with the additive values
                                // collected above.
                                rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableName, callaza_p_sEDFX, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                            }

                            if (!rRes.CALLAZA_p_IsError)
                            {
                                //suvaha analytics
                                if (callaza_i_sPRT == "6")
                                {
                                    // The part entries are written under the key now in use, and
                                    // CALLAZA_EPSU is set to that key. After a replacement, the
                                    // form therefore refers to the new record.
                                    CALLAZA_m_SAB6ZapisAnalytik(callaza_p_sEDFX);
                                    CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value = callaza_p_sEDFX;

                                    if (CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                }

                                // The reload comes after the commit for "6" templates, so the
                                // matrix shows what was stored.
                                CALLAZA_m_RefreshMatrix(false);

                                if (callaza_alRows.Count > 0)
                                {
                                    int callaza_iRow = Int32.Parse(callaza_alRows[0].ToString());
                                    if (callaza_iRow > 1 & callaza_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
                                    {
                                        callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_iRow, true, false);
                                        callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_iRow, false, false);
                                    }
                                }
                                // The update button is disabled after every successful save. The
                                // next edit enables it again through CALLAZA_m_HandleBAKT unless a
                                // lock flag is set.
                                CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
                            }
                            else
                            {
                                if (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
                                {
                                    CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                        } 
                    }
                }
                else
                {
                    // Neboli vyplnené všetky povinné položky
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_p_sErrorMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                // Any open transaction is rolled back, and the error is then rethrown with the
                // method name prepended rather than shown here.
                if (CALLAZA_p_AddOn.CALLAZA_p_SboCompany.InTransaction)
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }

                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_UpdateRiadku :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Saves the edit fields as a new record of the main table, with the same checks as
        /// CALLAZA_m_UpdateRiadku. For "6" templates the part entries are attached to the returned
        /// key in one transaction. The matrix is reloaded afterwards.
        /// </summary>
        private void CALLAZA_m_InsertRiadku()
        {
            string callaza_p_sEDFX = "";
            try
            {
                ArrayList callaza_p_alRows = callaza_i_clsMatrix.CALLAZA_m_GetSelectedRows();
                // Skontroluje správnosť vyplnenia formulára
                string callaza_p_sErrorMsg = "";

                if (CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_p_sErrorMsg))
                {
                    // Kontrola správnosti vyplnenia AKT, PAS
                    if (CALLAZA_m_KontrolaSpravnostiVyplnenia())
                    {
                        //suvaha analytics
                        if (CALLAZA_m_KontrolaSAB6UctyOverenie("-1"))
                        {
                            if (callaza_i_sPRT == "6")
                            {
                                CALLAZA_p_SboCompany.StartTransaction();
                            }

                            // The same ten values as in CALLAZA_m_UpdateRiadku are written, so
                            // both save paths store identical flag columns for the same
                            // CALLAZA_OPZ choice.
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableName, "U_CALLAZA_SAB", CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableName, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("OR", callaza_i_sUserTableName, "U_CALLAZA_OR", CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSR", callaza_i_sUserTableName, "U_CALLAZA_PSR", CALLAZA_p_Items["CALLAZA_CPSR"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT1", callaza_i_sUserTableName, "U_CALLAZA_AKT1", CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("AKT2", callaza_i_sUserTableName, "U_CALLAZA_AKT2", CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PAS5", callaza_i_sUserTableName, "U_CALLAZA_PAS5", CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value);
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZ", callaza_i_sUserTableName, "U_CALLAZA_PZ", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col8"].ToString() ? "Y" : "N");
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZR", callaza_i_sUserTableName, "U_CALLAZA_PZR", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col9"].ToString() ? "Y" : "N");
                            CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PZS", callaza_i_sUserTableName, "U_CALLAZA_PZS", CALLAZA_p_Items["CALLAZA_OPZ"].CALLAZA_p_Value == callaza_i_htMapovanieValue["Col11"].ToString() ? "Y" : "N");
                            // The new key comes back through callaza_p_sEDFX and is used to store
                            // the analytics.
                            CALLAZA_RecordResult rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableName, out callaza_p_sEDFX, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);

                            if (!rRes.CALLAZA_p_IsError)
                            {
                                //suvaha analytics
                                if (callaza_i_sPRT == "6")
                                {
                                    CALLAZA_m_SAB6ZapisAnalytik(callaza_p_sEDFX);
                                    // For "6" templates CALLAZA_EPSU now holds the new key, so a
                                    // following update through CALLAZA_BAKT targets the inserted
                                    // record.
                                    CALLAZA_p_Items["CALLAZA_EPSU"].CALLAZA_p_Value = callaza_p_sEDFX;

                                    if (CALLAZA_p_SboCompany.InTransaction)
                                    {
                                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                                    }
                                }

                                CALLAZA_m_RefreshMatrix(false);

                                if (callaza_p_alRows.Count > 0)
                                {
                                    int callaza_iRow = Int32.Parse(callaza_p_alRows[0].ToString());
                                    if (callaza_iRow > 1 & callaza_iRow <= callaza_i_clsMatrix.CALLAZA_m_RowsCount())
                                    {
                                        callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_iRow, true, false);
                                        callaza_i_clsMatrix.CALLAZA_p_SboMatrix.SelectRow(callaza_iRow, false, false);
                                    }
                                }
                                CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", false);
                                // A new row inserted while the loaded row is marked "CALLAZA"
                                // keeps the update button locked.
                                if (CALLAZA_p_Items["CALLAZA_EDFX"].CALLAZA_p_Value == "CALLAZA")
                                {
                                    callaza_i_bAktualizaciaCALLAZA = true;
                                }
                            }
                            else
                            {
                                if (CALLAZA_p_SboCompany.InTransaction)
                                {
                                    CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                                }
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                        }
                    }
                }
                else
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_p_sErrorMsg, 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                if (CALLAZA_p_SboCompany.InTransaction)
                {
                    CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                }
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_InsertRiadku :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Since &amp; binds tighter than | in C#, the condition fails when all three fields are
        /// empty, or when PAS5 is filled together with AKT1 or AKT2. For example, AKT1 = "x" with
        /// PAS5 empty passes, PAS5 alone passes, AKT2 = "x" with PAS5 = "y" fails, and all three
        /// empty fails. The non-short-circuit operators read every item, which has no side effects
        /// here.
        /// </summary>
        private Boolean CALLAZA_m_KontrolaSpravnostiVyplnenia()
        {
            Boolean callaza_bValidation = false;

            if (((CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value == "" &
                CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value == "" &
                CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value == "") |
                (CALLAZA_p_Items["CALLAZA_EAKT1"].CALLAZA_p_Value != "" |
                CALLAZA_p_Items["CALLAZA_EAKT2"].CALLAZA_p_Value != "") &
                CALLAZA_p_Items["CALLAZA_EPAS5"].CALLAZA_p_Value != ""))
            {
                // Musí byť buď AKT 1, AKT 2 alebo iba PAS 5 (plus podporné EDFX, ECR, OR, PSR alebo PZ).
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSpravnostiVyplnenia_01"), 1, "", "", "");
            }
            else
            {
                callaza_bValidation = true;
            }
            return callaza_bValidation;
        }

        /// <summary>
        /// Applies a newly chosen template. It stores the template code, reads U_CALLAZA_PRT and
        /// Stat from the template list, switches the Czech or non-Czech item layout, and shows the
        /// analytics buttons and prepares their tables for "6" templates. The edit fields are
        /// cleared at the end.
        /// </summary>
        private void CALLAZA_m_HandleCSAB()
        {
            callaza_i_sTemplateSuvaha = CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value;
            // The template is looked up by its code with quotes doubled. A code missing from the
            // list leaves callaza_i_sPRT and every item state as they were, and only the fields
            // are cleared at the end.
            if (callaza_i_dtZoznamSablon != null)
            {
                DataRow[] callaza_p_drRow = callaza_i_dtZoznamSablon.Select("Kod='" + callaza_i_sTemplateSuvaha.Replace("'", "''") + "'");
                if (callaza_p_drRow.GetLength(0) > 0)
                {
                    //suvaha analytics
                    callaza_i_sPRT = callaza_p_drRow[0]["U_CALLAZA_PRT"].ToString();

                    // Czech templates take the row number and label from the CALLAZA_COR combo.
                    // ECR is then read-only and EOR is mandatory.
                    if (callaza_p_drRow[0]["Stat"].ToString() == "CZ")
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_COR", true);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", false);
                        CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = true;
                        // The label combo is refilled for the chosen template on every change,
                        // from the label query with callaza_parameter1 replaced.
                        CALLAZA_m_SetItemValidValuesDB(CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_SboComboBox, callaza_i_sSelectOznacenie.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha.Replace("'", "''")), true);
                        foreach (String callaza_p_sItemName in callaza_i_aCZVisibleItems)
                        {
                            CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_SboItem.Visible = false;
                        }
                        // Only Czech templates whose description starts with "QUAMEZO" show the
                        // financial statement output buttons.
                        if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("QUAMEZO"))
                        {
                            CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = true;
                            foreach (String callaza_p_sItemName in callaza_i_aCZFinPredlVisibleItems)
                            {
                                CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_SboItem.Visible = true;
                            }
                        }
                        else
                        {
                            CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;
                            foreach (String callaza_p_sItemName in callaza_i_aCZFinPredlVisibleItems)
                            {
                                CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_SboItem.Visible = false;
                            }
                        }
                    }
                    else
                    {
                        CALLAZA_m_SwitchItemEnable("CALLAZA_ECR", true);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_COR", false);
                        CALLAZA_m_SwitchItemEnable("CALLAZA_BNNU", true);
                        CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Mandatory = false;
                        foreach (String callaza_p_sItemName in callaza_i_aCZVisibleItems)
                        {
                            CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_SboItem.Visible = true;
                        }
                        CALLAZA_p_Items["CALLAZA_TCZP1"].CALLAZA_p_SboItem.Visible = false;
                        foreach (String callaza_p_sItemName in callaza_i_aCZFinPredlVisibleItems)
                        {
                            // Non-Czech templates show every output button except CALLAZA_BZUR.
                            if (callaza_p_sItemName == "CALLAZA_BZUR")
                            {
                                CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_SboItem.Visible = false;
                            }
                            else
                            {
                                CALLAZA_p_Items[callaza_p_sItemName].CALLAZA_p_SboItem.Visible = true;
                            }
                        }
                    }

                    //suvaha analytics
                    if (callaza_i_sPRT != "6")
                    {
                        // Non-"6" templates hide the three analytics buttons. Tables created for
                        // an earlier template are kept and are only emptied by
                        // CALLAZA_m_VyprazdneniePoloziek.
                        CALLAZA_p_Items["CALLAZA_BAKT1"].CALLAZA_p_SboItem.Visible = false;
                        CALLAZA_p_Items["CALLAZA_BAKT2"].CALLAZA_p_SboItem.Visible = false;
                        CALLAZA_p_Items["CALLAZA_BPAS5"].CALLAZA_p_SboItem.Visible = false;
                    }
                    else
                    {
                        // The tables are created once per form. The first query result supplies
                        // the column layout, and DataTable.Clone copies only that layout without
                        // rows, so the three part lists start empty with the same columns,
                        // including U_CALLAZA_UCET.
                        if (callaza_i_dtSAB6Ucty == null)
                        {
                            callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectSAB6UctyTop0);
                        }
                        if (callaza_i_dtSAB6UctyAKT1 == null)
                        {
                            callaza_i_dtSAB6UctyAKT1 = callaza_i_dtSAB6Ucty.Clone();
                        }
                        if (callaza_i_dtSAB6UctyAKT2 == null)
                        {
                            callaza_i_dtSAB6UctyAKT2 = callaza_i_dtSAB6Ucty.Clone();
                        }
                        if (callaza_i_dtSAB6UctyPAS5 == null)
                        {
                            callaza_i_dtSAB6UctyPAS5 = callaza_i_dtSAB6Ucty.Clone();
                        }

                        CALLAZA_p_Items["CALLAZA_BAKT1"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_BAKT2"].CALLAZA_p_SboItem.Visible = true;
                        CALLAZA_p_Items["CALLAZA_BPAS5"].CALLAZA_p_SboItem.Visible = true;
                    }
                }
            }
            // The fields are cleared on every template change, even when the template was not
            // found in the list.
            CALLAZA_m_VyprazdneniePoloziek();
        }

        /// <summary>
        /// Returns false with a localized message when no template is selected. Otherwise it
        /// returns true and the message is an empty string.
        /// </summary>
        private Boolean CALLAZA_m_TestCSAB(out string callaza_a_sErrMessage)
        {
            Boolean callaza_bCSAB = true;
            callaza_a_sErrMessage = string.Empty;
            if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value == "")
            {
                callaza_a_sErrMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_TestCSAB_01");
                callaza_bCSAB = false;
            }
            return callaza_bCSAB;
        }

        /// <summary>
        /// Splits the chosen label at its first space. For example, "12 Label text" gives
        /// CALLAZA_ECR = "12" and CALLAZA_EOR = "Label text", with outer spaces trimmed from the
        /// label part. Both fields are emptied first, so an empty choice leaves them empty.
        /// </summary>
        private void CALLAZA_m_HandleCOR()
        {
            CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = "";
            CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = "";
            String callaza_p_sCOR = CALLAZA_p_Items["CALLAZA_COR"].CALLAZA_p_Value;
            if (callaza_p_sCOR != "")
            {
                int callaza_p_iSpace = callaza_p_sCOR.IndexOf(" ");
                CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value = callaza_p_sCOR.Substring(0, callaza_p_iSpace);
                CALLAZA_p_Items["CALLAZA_EOR"].CALLAZA_p_Value = callaza_p_sCOR.Substring(callaza_p_iSpace + 1).Trim();
            }
        }

        //suvaha analytics
        private Boolean CALLAZA_m_SAB6UcetAKontrola(String callaza_a_sItemUID)
        {
            // The field value and UID are stored before checking, so they are set even when the
            // check fails. The analytics form may open only when the value ends with "A" and a row
            // number is filled. For example, "211A" with CALLAZA_ECR = "5" passes, while "211"
            // shows the first message.
            Boolean callaza_bSAB6UcetA = false;
            try
            {
                callaza_i_sSAB6UcetA = CALLAZA_p_Items[callaza_a_sItemUID].CALLAZA_p_Value;
                callaza_i_sSAB6ItemA = callaza_a_sItemUID;
                if (callaza_i_sSAB6UcetA.EndsWith("A"))
                {
                    if (CALLAZA_p_Riadok == "")
                    {
                        // The message names the row-number field by putting the caption of
                        // CALLAZA_LCR in place of %par1%.
                        CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_02").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LCR"].CALLAZA_p_SboStaticText.Caption), 1, "", "", "");
                    }
                    else
                    {
                        callaza_bSAB6UcetA = true;
                    }
                }
                else
                {
                    CALLAZA_p_SboApplication.MessageBox(CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_SAB6UcetAKontrola_01"), 1, "", "", "");
                }
            }
            catch (Exception e)
            {
                // On an exception both stored values are cleared before rethrowing, so the
                // properties never expose a half-set state.
                callaza_i_sSAB6UcetA = "";
                callaza_i_sSAB6ItemA = "";
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SAB6UcetAKontrola :: " + e.Message);
            }
            return callaza_bSAB6UcetA;
        }

        /// <summary>
        /// Makes the stored part entries for callaza_a_sFKey match the three in-memory lists,
        /// reusing existing records in order. It reads the current records, deletes any beyond the
        /// new total starting from the end, then walks AKT1, AKT2 and PAS5 with one running index.
        /// Existing records are updated while they last and the remaining entries are inserted.
        /// Callers run it inside their open transaction.
        /// </summary>
        private void CALLAZA_m_SAB6ZapisAnalytik(String callaza_a_sFKey)
        {
            string callaza_sAnalytickyKod = "";
            CALLAZA_RecordResult rRes = null;
            try
            {
                String callaza_p_sSelect = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey.Replace("'", "''"));
                callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha.Replace("'", "''"));
                // callaza_parameter21 is replaced by "--" here, as in CALLAZA_m_SAB6VymazAnalytik,
                // and callaza_parameter22 is not replaced.
                callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter21", "--");
                callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_p_sSelect);

                Int32 callaza_iAnalUcty = callaza_i_dtSAB6UctyAKT1.Rows.Count +
                    callaza_i_dtSAB6UctyAKT2.Rows.Count +
                    callaza_i_dtSAB6UctyPAS5.Rows.Count;

                // Surplus records are removed from the end. For example, with 5 stored records and
                // 3 list entries, the rows at index 4 and 3 are deleted and indexes 0 to 2 are
                // kept for reuse. With 1 stored record and 3 entries nothing is deleted. A failed
                // delete is reported but not thrown.
                if (callaza_i_dtSAB6Ucty.Rows.Count > callaza_iAnalUcty)
                {
                    for (int i = callaza_i_dtSAB6Ucty.Rows.Count; i > callaza_iAnalUcty; i--)
                    {
                        callaza_sAnalytickyKod = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[i - 1]["U_CALLAZA_PNU"].ToString(), 8);
                        rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameUctyA, callaza_sAnalytickyKod);
                        if (rRes.CALLAZA_p_IsError)
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        }
                    }
                }

                // The count comes from the table as first read, which still includes the deleted
                // rows. The index never reaches them, because when rows were deleted the number of
                // list entries equals the number of rows kept.
                callaza_iAnalUcty = callaza_i_dtSAB6Ucty.Rows.Count;
                Int32 callaza_iIndex = 0;

                CALLAZA_p_AdditiveValues.Clear();
                foreach (DataRow callaza_drRow in callaza_i_dtSAB6UctyAKT1.Rows)
                {
                    // Each record gets the main row's key, the template, the current row number,
                    // the fixed value "SUV" in U_CALLAZA_VYK, its part code and its value. The
                    // values are added again for each entry because the collection is cleared
                    // after every write.
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", callaza_i_sTemplateSuvaha);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "SUV");
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "AKT1");
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", callaza_drRow["U_CALLAZA_UCET"].ToString());
                    if (callaza_iIndex < callaza_iAnalUcty)
                    {
                        callaza_sAnalytickyKod = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[callaza_iIndex]["U_CALLAZA_PNU"].ToString(), 8);
                        rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameUctyA, callaza_sAnalytickyKod, null, CALLAZA_p_AdditiveValues);
                        callaza_iIndex++;
                    }
                    else
                    {
                        rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableNameUctyA, out callaza_sAnalytickyKod, null, CALLAZA_p_AdditiveValues);
                    }
                    // A failed write is reported and thrown, so the caller rolls back instead of
                    // committing.
                    if (rRes.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        throw new Exception(rRes.CALLAZA_p_ErrorDescription);
                    }
                    CALLAZA_p_AdditiveValues.Clear();
                }

                // The AKT2 and PAS5 loops continue the same index, so reused records are taken in
                // list order across all three parts. For example, with 2 stored records and lists
                // of 1, 2 and 1 entries, AKT1 updates record 0 and the first AKT2 entry updates
                // record 1. The second AKT2 entry and the PAS5 entry are inserted.
                foreach (DataRow callaza_drRow in callaza_i_dtSAB6UctyAKT2.Rows)
                {
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", callaza_i_sTemplateSuvaha);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "SUV");
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "AKT2");
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", callaza_drRow["U_CALLAZA_UCET"].ToString());
                    if (callaza_iIndex < callaza_iAnalUcty)
                    {
                        callaza_sAnalytickyKod = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[callaza_iIndex]["U_CALLAZA_PNU"].ToString(), 8);
                        rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameUctyA, callaza_sAnalytickyKod, null, CALLAZA_p_AdditiveValues);
                        callaza_iIndex++;
                    }
                    else
                    {
                        rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableNameUctyA, out callaza_sAnalytickyKod, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                    }
                    if (rRes.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        throw new Exception(rRes.CALLAZA_p_ErrorDescription);
                    }
                    CALLAZA_p_AdditiveValues.Clear();
                }

                foreach (DataRow callaza_drRow in callaza_i_dtSAB6UctyPAS5.Rows)
                {
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("PSU", callaza_i_sUserTableNameUctyA, "U_CALLAZA_PSU", callaza_a_sFKey);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("SAB", callaza_i_sUserTableNameUctyA, "U_CALLAZA_SAB", callaza_i_sTemplateSuvaha);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CR", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CR", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value);
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("VYK", callaza_i_sUserTableNameUctyA, "U_CALLAZA_VYK", "SUV");
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CAST", callaza_i_sUserTableNameUctyA, "U_CALLAZA_CAST", "PAS5");
                    CALLAZA_p_AdditiveValues.CALLAZA_m_Add("UCET", callaza_i_sUserTableNameUctyA, "U_CALLAZA_UCET", callaza_drRow["U_CALLAZA_UCET"].ToString());
                    if (callaza_iIndex < callaza_iAnalUcty)
                    {
                        callaza_sAnalytickyKod = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_i_dtSAB6Ucty.Rows[callaza_iIndex]["U_CALLAZA_PNU"].ToString(), 8);
                        rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(callaza_i_sUserTableNameUctyA, callaza_sAnalytickyKod, null, CALLAZA_p_AdditiveValues);
                        callaza_iIndex++;
                    }
                    else
                    {
                        rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordInsert(callaza_i_sUserTableNameUctyA, out callaza_sAnalytickyKod, CALLAZA_p_ItemsChanged, CALLAZA_p_AdditiveValues);
                    }
                    if (rRes.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                        throw new Exception(rRes.CALLAZA_p_ErrorDescription);
                    }
                    CALLAZA_p_AdditiveValues.Clear();
                }
            }
            catch (Exception e)
            {
                throw new Exception(CALLAZA_p_FormName + ".CALLAZA_m_SAB6ZapisAnalytik :: " + e.Message);
            }
            finally
            {
                CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Deletes every stored part entry of the given key, read with the same query variant as
        /// CALLAZA_m_SAB6ZapisAnalytik. A failed single delete, or a failing query, is shown as a
        /// message and not thrown, and the loop continues with the next record.
        /// </summary>
        private void CALLAZA_m_SAB6VymazAnalytik(String callaza_a_sFKey)
        {
            string callaza_sAnalytickyKod = "";
            CALLAZA_RecordResult rRes = null;
            try
            {
                String callaza_p_sSelect = callaza_i_sSelectSAB6Ucty.Replace("callaza_parameterFK", callaza_a_sFKey.Replace("'", "''"));
                callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha.Replace("'", "''"));
                callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter21", "--");
                callaza_i_dtSAB6Ucty = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_p_sSelect);

                foreach (DataRow callaza_drRow in callaza_i_dtSAB6Ucty.Rows)
                {
                    callaza_sAnalytickyKod = CALLAZA_p_Bussiness.CALLAZA_m_DoplnNaPocetZnakov(callaza_drRow["U_CALLAZA_PNU"].ToString(), 8);
                    rRes = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableNameUctyA, callaza_sAnalytickyKod);
                    if (rRes.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(rRes.CALLAZA_p_ErrorDescription, 1, "", "", "");
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox (CALLAZA_p_FormName + ".CALLAZA_m_SAB6VymazAnalytik: " + e.Message, 1, "", "", "");
            }
            finally
            {
                CALLAZA_p_AdditiveValues.Clear();
            }
        }

        /// <summary>
        /// Checks each non-empty part list with the verification query, and every row the query
        /// returns is listed as UCET(CR). Messages for several parts are joined with line breaks.
        /// Returns true only when no part returned rows. Lists that are null or empty are skipped,
        /// so with no entries it returns true without running a query.
        /// </summary>
        private Boolean CALLAZA_m_KontrolaSAB6UctyOverenie(String callaza_a_sFKey)
        {
            Boolean callaza_bSAB6AnalyticsValidation = false;
            try
            {
                // The key, template and row number are filled once in the shared text. Each part
                // then fills callaza_parameter4 and callaza_parameter3 in its own copy.
                String callaza_p_sSelect = callaza_i_sSelectSAB6UctyOverenie.Replace("callaza_parameterFK", callaza_a_sFKey.Replace("'", "''"));
                callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter1", callaza_i_sTemplateSuvaha.Replace("'", "''"));
                callaza_p_sSelect = callaza_p_sSelect.Replace("callaza_parameter22", CALLAZA_p_Items["CALLAZA_ECR"].CALLAZA_p_Value.Replace("'", "''"));

                string callaza_sSelect = "";
                string callaza_sUcty = "";
                string callaza_sUctyCR = "";
                string callaza_sUcetErrorMessage = "";

                if (callaza_i_dtSAB6UctyAKT1 != null && callaza_i_dtSAB6UctyAKT1.Rows.Count > 0)
                {
                    // For each part the values are joined into a quoted list with quotes doubled.
                    // For example, the values A1 and B'2 give 'A1', 'B''2', which replaces
                    // callaza_parameter3.
                    callaza_sSelect = callaza_p_sSelect.Replace("callaza_parameter4", "AKT1");
                    foreach (DataRow callaza_drRow in callaza_i_dtSAB6UctyAKT1.Rows)
                    {
                        callaza_sUcty = callaza_sUcty + (callaza_sUcty == "" ? "" : ", ") + "'" + callaza_drRow["U_CALLAZA_UCET"].ToString().Replace("'", "''") + "'";
                    }
                    callaza_sUcty = callaza_sUcty == "" ? "''" : callaza_sUcty;
                    callaza_sSelect = callaza_sSelect.Replace("callaza_parameter3", callaza_sUcty);
                    DataTable callaza_dtRows = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_sSelect);
                    foreach (DataRow callaza_drRow in callaza_dtRows.Rows)
                    {
                        callaza_sUctyCR = callaza_sUctyCR + (callaza_sUctyCR == "" ? "" : ", ") + callaza_drRow["U_CALLAZA_UCET"].ToString() + "(" + callaza_drRow["U_CALLAZA_CR"].ToString() + ")";
                    }
                    if (callaza_sUctyCR != "")
                    {
                        callaza_sUcetErrorMessage = CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LAKT1"].CALLAZA_p_SboStaticText.Caption) +
                            callaza_sUctyCR + ".";
                    }
                }

                if (callaza_i_dtSAB6UctyAKT2 != null && callaza_i_dtSAB6UctyAKT2.Rows.Count > 0)
                {
                    // The list and message builders are reset, so one part's values do not enter
                    // the next part's query or result text.
                    callaza_sUctyCR = "";
                    callaza_sUcty = "";

                    callaza_sSelect = callaza_p_sSelect.Replace("callaza_parameter4", "AKT2");
                    foreach (DataRow callaza_drRow in callaza_i_dtSAB6UctyAKT2.Rows)
                    {
                        callaza_sUcty = callaza_sUcty + (callaza_sUcty == "" ? "" : ", ") + "'" + callaza_drRow["U_CALLAZA_UCET"].ToString().Replace("'", "''") + "'";
                    }
                    callaza_sUcty = callaza_sUcty == "" ? "''" : callaza_sUcty;
                    callaza_sSelect = callaza_sSelect.Replace("callaza_parameter3", callaza_sUcty);
                    DataTable callaza_dtRows = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_sSelect);
                    foreach (DataRow callaza_drRow in callaza_dtRows.Rows)
                    {
                        callaza_sUctyCR = callaza_sUctyCR + (callaza_sUctyCR == "" ? "" : ", ") + callaza_drRow["U_CALLAZA_UCET"].ToString() + "(" + callaza_drRow["U_CALLAZA_CR"].ToString() + ")";
                    }
                    if (callaza_sUctyCR != "")
                    {
                        callaza_sUcetErrorMessage = callaza_sUcetErrorMessage + (callaza_sUcetErrorMessage == "" ? "" : "\r\n") +
                            CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LAKT2"].CALLAZA_p_SboStaticText.Caption) +
                            callaza_sUctyCR + ".";
                    }
                }

                if (callaza_i_dtSAB6UctyPAS5 != null && callaza_i_dtSAB6UctyPAS5.Rows.Count > 0)
                {
                    callaza_sUctyCR = "";
                    callaza_sUcty = "";
                    callaza_sSelect = callaza_p_sSelect.Replace("callaza_parameter4", "PAS5");
                    foreach (DataRow callaza_drRow in callaza_i_dtSAB6UctyPAS5.Rows)
                    {
                        callaza_sUcty = callaza_sUcty + (callaza_sUcty == "" ? "" : ", ") + "'" + callaza_drRow["U_CALLAZA_UCET"].ToString().Replace("'", "''") + "'";
                    }
                    callaza_sUcty = callaza_sUcty == "" ? "''" : callaza_sUcty;
                    callaza_sSelect = callaza_sSelect.Replace("callaza_parameter3", callaza_sUcty);
                    DataTable callaza_dtRows = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_sSelect);
                    foreach (DataRow callaza_drRow in callaza_dtRows.Rows)
                    {
                        callaza_sUctyCR = callaza_sUctyCR + (callaza_sUctyCR == "" ? "" : ", ") + callaza_drRow["U_CALLAZA_UCET"].ToString() + "(" + callaza_drRow["U_CALLAZA_CR"].ToString() + ")";
                    }
                    if (callaza_sUctyCR != "")
                    {
                        callaza_sUcetErrorMessage = callaza_sUcetErrorMessage + (callaza_sUcetErrorMessage == "" ? "" : "\r\n") +
                            CALLAZA.Base.CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(CALLAZA_p_AddOn.CALLAZA_p_AddOnCode, CALLAZA_p_FormName, "CALLAZA_m_KontrolaSAB6UctyOverenie_01").Replace("%par1%", CALLAZA_p_Items["CALLAZA_LPAS5"].CALLAZA_p_SboStaticText.Caption) +
                            callaza_sUctyCR + ".";
                    }
                }

                // All conflicting parts are reported together in one message box before the save
                // is refused.
                if (callaza_sUcetErrorMessage != "")
                {
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_sUcetErrorMessage, 1, "", "", "");
                }
                else
                {
                    callaza_bSAB6AnalyticsValidation = true;
                }
            }
            catch (Exception e)
            {
                // A failing query shows its message and returns false, which stops the save.
                CALLAZA_p_SboApplication.MessageBox (CALLAZA_p_FormName + ".CALLAZA_m_KontrolaSAB6UctyOverenie: " + e.Message, 1, "", "", "");
            }
            return callaza_bSAB6AnalyticsValidation;
        }

        /// <summary>
        /// Refuses a template whose description starts with "uzmuj" when module "UZMUJ" is not
        /// permitted, and puts the combo back to callaza_i_sSablonaOld. Every other template is
        /// allowed without a module check, and an exception refuses it. During form load the old
        /// value is still empty, so a refused preset leaves the combo empty.
        /// </summary>
        private Boolean CALLAZA_m_HandleCSABPermitted()
        {
            Boolean callaza_bValidation = true;
            try
            {
                if (CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_ComboDescription.StartsWith("uzmuj") && !CALLAZA_p_Bussiness.CALLAZA_m_IsPermittedModul("UZMUJ", false, true))
                {
                    callaza_bValidation = false;
                    CALLAZA_p_Items["CALLAZA_CSAB"].CALLAZA_p_Value = callaza_i_sSablonaOld;
                }

            }
            catch (Exception e)
            {
                callaza_bValidation = false;
                CALLAZA_p_SboApplication.MessageBox (CALLAZA_p_FormName + ".CALLAZA_m_HandleCSABPermitted: " + e.Message, 1, "", "", "");
            }
            return callaza_bValidation;
        }

        /// <summary>
        /// Only ever enables the update button; disabling is left to the callers. The button stays
        /// disabled while either flag is set. callaza_i_bAktualizaciaCALLAZA is set after a
        /// "CALLAZA" row was replaced or a row was inserted from one, and
        /// callaza_i_bAktualizaciaCRorOR after the row number or label changed. A double-click on a
        /// row clears both.
        /// </summary>
        public void CALLAZA_m_HandleBAKT()
        {
            try
            {
                if (!(callaza_i_bAktualizaciaCALLAZA | callaza_i_bAktualizaciaCRorOR))
                {
                    CALLAZA_m_SwitchItemEnable("CALLAZA_BAKT", true);
                }
            }
            catch (Exception e)
            {
                CALLAZA_p_SboApplication.MessageBox (CALLAZA_p_FormName + ".CALLAZA_m_HandleBAKT: " + e.Message, 1, "", "", "");
            }
        }
        #endregion
    }
}
