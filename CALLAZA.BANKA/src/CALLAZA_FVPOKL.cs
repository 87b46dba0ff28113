/*
 * Shows the rows of a configured query in matrix CALLAZA_MPOKL and acts on the row the user picks.
 * Clicking column Col0 or the CALLAZA_KOD link stores that row's Col1 ID and CALLAZA_KOD code in
 * callaza_i_sIDPokl and callaza_i_sKodPokladny, and the buttons then use those two values.
 * CALLAZA_BADD and the link open form CALLAZA_FDPOKL with the ADD or MODIFY flag set. CALLAZA_BDEL
 * deletes the stored record and its operations inside one company transaction, while CALLAZA_BOP
 * loads lookup tables through CALLAZA_m_Init before activating a menu item. The Activated,
 * Selected and Completed flags have public setters, and the form activate handler uses them to
 * chain from the V mode to the P mode and back.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using SAPbobsCOM;
using SAPbouiCOM;
using DataTable = System.Data.DataTable;

namespace CALLAZA.BANKA
{
    /// <summary>
    /// CALLAZA_FVPOKL description.
    /// </summary>
    public partial class CALLAZA_FVPOKL : CALLAZA_Form
    {
        // Fields of the form (the state its constructor and event handlers keep).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// Wrapper for matrix CALLAZA_MPOKL, assigned only in CALLAZA_m_LoadForm, so every handler
        /// that reads cells depends on the form having loaded first.
        /// </summary>
        private CALLAZA_Matrix callaza_i_clsMatrix;
        /// <summary>
        /// Replaced by fresh query results in CALLAZA_m_Init on each successful CALLAZA_BOP press;
        /// the public getters return whichever table is current at the time they are read.
        /// </summary>
        private System.Data.DataTable callaza_i_dtCiselnikPokladen, callaza_i_dtPokladniOperace;
        /// <summary>
        /// The P and V triples drive the chaining in the form activate handler, and the Pressed
        /// pair records whether CALLAZA_FDPOKL was last opened for adding or for modifying; all of
        /// them are exposed through public properties.
        /// </summary>
        private bool callaza_i_bActivatedP, callaza_i_bActivatedV, callaza_i_bCompletedP, callaza_i_bCompletedV, callaza_i_bPressed_ADD, callaza_i_bPressed_MODIFY,
           callaza_i_bSelectedP, callaza_i_bSelectedV;
        /// <summary>
        /// The ID and code of the picked matrix row, empty when nothing is picked, plus SQL texts
        /// loaded once in the constructor; texts with placeholders are copied and filled on each
        /// use, so the stored versions keep their placeholders.
        /// </summary>
        private string callaza_i_sIDPokl, callaza_i_sKodPokladny, callaza_i_sSelectCisPokl, callaza_i_sSelectDeletePoklOper, callaza_i_sSelectExistUdaje,
           callaza_i_sSelectPokl, callaza_i_sSelectPoklOper;

        /// <summary>CALLAZA.BANKA.CALLAZA_FVPOKL constructor.</summary>
        /// <param name="callaza_a_clsAddOn">CALLAZA_AddOn Object</param>
        /// <param name="callaza_a_sFormName">Form's name</param>
        /// <param name="callaza_a_ParentObject">Object calling form</param>
        public CALLAZA_FVPOKL(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject) : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The form name is fixed here whatever name was passed in, and it serves as the key
            // when error messages are looked up.
            callaza_i_sFormName = "CALLAZA_FVPOKL";
            callaza_i_sErrMsg = string.Empty;
            
            //User tablename
            callaza_i_sUserTableName = "WELRILIO_BCISPOKL";

            // Empty strings mean no row has been picked; CALLAZA_BOP and CALLAZA_BDEL both check
            // the two values before acting.
            callaza_i_sIDPokl = "";
            callaza_i_sKodPokladny = "";

            // Empty tables so the public getters do not return null before CALLAZA_m_Init has run.
            callaza_i_dtCiselnikPokladen = new DataTable();
            callaza_i_dtPokladniOperace = new DataTable();

            callaza_i_clsAddOn = callaza_a_clsAddOn;

            callaza_i_sSelectPokl = "";
            callaza_i_sSelectExistUdaje = "";
            callaza_i_sSelectCisPokl = "";
            callaza_i_sSelectPoklOper = "";
            callaza_i_sSelectDeletePoklOper = "";

            
            // Each query is read from the form's SQL source file by index; index 1 fills the
            // matrix on load and on refresh.
            callaza_i_sSelectPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);

            // With account segmentation enabled, the CisPokl query is read from index 4 instead of
            // 3; CALLAZA_m_Init later replaces callaza_parameter1 and callaza_parameter2 in
            // whichever text was chosen.
            if (callaza_i_clsAddOn.CALLAZA_p_EnableAccountSegmentation)
            {
                callaza_i_sSelectCisPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            }
            else
            {
                callaza_i_sSelectCisPokl = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            }
            // Index 2 is the check run before deleting and index 6 deletes the operations of one
            // code; both take callaza_parameter1, which is filled with the escaped code. Index 5
            // is loaded unchanged by CALLAZA_m_Init.
            callaza_i_sSelectExistUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectPoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 5);
            callaza_i_sSelectDeletePoklOper = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 6);
        }

        /// <summary>CALLAZA_AddOn - CALLAZA.BANKA.CALLAZA_AddOn object</summary>
        public CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get
            {
                return callaza_i_clsAddOn;
            }
        }

        /// <summary>CALLAZA_Bussiness</summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get
            {
                // Resolved through the add-on on every access and never cached in this form.
                return CALLAZA_p_AddOn.CALLAZA_p_Bussiness;
            }
        }

        /// <summary>Remark</summary>
        public string CALLAZA_p_KodPokladny
        {
            get
            {
                return callaza_i_sKodPokladny;
            }
        }

        /// <summary>Remark</summary>
        public bool CALLAZA_p_ActivatedV
        {
            set { callaza_i_bActivatedV = value; }
            get { return callaza_i_bActivatedV; }
        }

        /// <summary>Remark</summary>
        public bool CALLAZA_p_ActivatedP
        {
            set { callaza_i_bActivatedP = value; }
            get { return callaza_i_bActivatedP; }
        }
        
        /// <summary>Remark</summary>
        public bool CALLAZA_p_SelectedV
        {
            set { callaza_i_bSelectedV = value; }
            get { return callaza_i_bSelectedV; }
        }

        /// <summary>Remark</summary>
        public bool CALLAZA_p_SelectedP
        {
            set { callaza_i_bSelectedP = value; }
            get { return callaza_i_bSelectedP; }
        }

        /// <summary>Remark</summary>
        public bool CALLAZA_p_CompletedV
        {
            set { callaza_i_bCompletedV = value; }
            get { return callaza_i_bCompletedV; }
        }

        /// <summary>Remark</summary>
        public bool CALLAZA_p_CompletedP
        {
            set { callaza_i_bCompletedP = value; }
            get { return callaza_i_bCompletedP; }
        }

        /// <summary>Remark</summary>
        public DataTable CALLAZA_p_CiselnikPokladen
        {
            get
            {
                return callaza_i_dtCiselnikPokladen;
            }
        }

        /// <summary>Remark</summary>
        public DataTable CALLAZA_p_PokladniOperace
        {
            get
            {
                return callaza_i_dtPokladniOperace;
            }
        }

        /// <summary>Remark</summary>
        public bool CALLAZA_p_PressedADD
        {
            set { callaza_i_bPressed_ADD = value; }
            get { return callaza_i_bPressed_ADD; }
        }

        /// <summary>Remark</summary>
        public bool CALLAZA_p_PressedMODIFY
        {
            set { callaza_i_bPressed_MODIFY = value; }
            get { return callaza_i_bPressed_MODIFY; }
        }

        /// <summary>Remark</summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            // The matrix is filled before the base load handler runs.
            CALLAZA_m_LoadForm();
            base.CALLAZA_m_FormLoadEvent();
        }

        /// <summary>Remark</summary>
        protected override void CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Marks this form as the add-on's current form each time it is activated.
            CALLAZA_p_AddOn.CALLAZA_p_CurrentFormName = callaza_i_sFormName;

            try
            {
                // When V has completed and P was activated, the Completed flag is cleared first so
                // the next activation does not start P again, and then P is started; the mirror
                // case starts V after P completes. If both conditions hold, only the first branch
                // runs.
                if (callaza_i_bCompletedV == true && callaza_i_bActivatedP == true)
                {
                    callaza_i_bCompletedV = false;
                    callaza_m_ActivatePrijemVydaj("P");
                }
                else if (callaza_i_bCompletedP == true && callaza_i_bActivatedV == true)
                {
                    callaza_i_bCompletedP = false;
                    callaza_m_ActivatePrijemVydaj("V");
                }
            }
            catch
            {
            }
           
           
            // The base handler still runs when the chaining above throws, because that exception
            // is swallowed.
            base.CALLAZA_m_FORM_ACTIVATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>Remark</summary>
        protected override void CALLAZA_m_CLICK_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Only a click in column Col0 of a data row (row above 0) records the selection;
                // clicks elsewhere leave the stored ID and code unchanged.
                if (pVal.ItemUID == "CALLAZA_MPOKL")
                {
                    if (pVal.Row > 0)
                    {
                        if (pVal.ColUID == "Col0")
                        {
                            // The matrix highlight is removed, so the picked row is remembered
                            // only in the two fields.
                            callaza_i_clsMatrix.CALLAZA_p_SboMatrix.ClearSelections();
                            
                            callaza_i_sIDPokl = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                            callaza_i_sKodPokladny = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KOD", pVal.Row);
                        }
                    }
                }
            }
            catch
            {
            }
           
            base.CALLAZA_m_CLICK_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        /// <summary>Remark</summary>
        protected override void CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (pVal.ItemUID == "CALLAZA_MPOKL")
                {
                    if (pVal.Row > 0)
                    {
                        // Pressing the CALLAZA_KOD link records the row and also opens
                        // CALLAZA_FDPOKL in modify mode, with this form as parent.
                        if (pVal.ColUID == "CALLAZA_KOD")
                        {
                            callaza_i_sIDPokl = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("Col1", pVal.Row);
                            callaza_i_sKodPokladny = callaza_i_clsMatrix.CALLAZA_m_GetCellValue("CALLAZA_KOD", pVal.Row);

                            callaza_i_bPressed_ADD = false;
                            callaza_i_bPressed_MODIFY = true;
                            callaza_i_clsAddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOKL", this);
                        }
                    }
                }
            }
            catch
            {
                // Ignore
            }
            
            base.CALLAZA_m_MATRIX_LINK_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        /// <summary>Remark</summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            // Set before the switch so that presses on other items still reach the base handler.
            BubbleEvent = true;

            switch (pVal.ItemUID)
            {
                case "CALLAZA_BOP":
                    // With an empty matrix the press is passed on without any message.
                    if (callaza_i_clsMatrix.CALLAZA_m_RowsCount() > 0)
                    {
                        if (callaza_i_sIDPokl != "" && callaza_i_sKodPokladny != "")
                        {
                            // CALLAZA_m_Init shows its own message when it fails, so a failed init
                            // shows two messages and disables CALLAZA_BOP until CALLAZA_m_Refresh
                            // enables it again for a non-empty matrix.
                            if (CALLAZA_m_Init(callaza_i_sKodPokladny))
                            {
                                // The caller form and the V flags are set before the menu item is
                                // activated, so the form activate handler can later chain from V
                                // to P.
                                CALLAZA_p_CallerForm = this;
                                callaza_i_bActivatedV = true; 
                                callaza_i_bSelectedV = false;
                                callaza_i_bCompletedV = false;
                                callaza_i_clsAddOn.CALLAZA_p_SboApplication.ActivateMenuItem("2818");
                            }
                            else
                            {
                                // A false BubbleEvent stops the event and also skips the base
                                // handler call at the end of this method.
                                BubbleEvent = false;
                                CALLAZA_p_Items["CALLAZA_BOP"].CALLAZA_p_SboItem.Enabled = false;
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_02");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                            }
                        }
                        else
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE_01");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "OK", "", "");
                        }
                    }
                    break;

                case "CALLAZA_BADD":
                    // The flags already hold add mode while CALLAZA_FDPOKL is being created.
                    callaza_i_bPressed_ADD = true;
                    callaza_i_bPressed_MODIFY = false;
                    callaza_i_clsAddOn.CALLAZA_m_CreateForm("CALLAZA_FDPOKL", this);
                    break;

                case "CALLAZA_BDEL":
                    // The delete ends with CALLAZA_m_Refresh unless it throws, and that refresh
                    // clears the stored selection.
                    CALLAZA_m_DELETE_Pokladna();
                    break;

               
            }

            if (BubbleEvent == true)
            {
                base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        private void CALLAZA_m_LoadForm()
        {
            
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                callaza_i_clsMatrix = CALLAZA_p_Matrixes["CALLAZA_MPOKL"];
                // The matrix wrapper is fetched and filled here, before any handler reads cells
                // from it.
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectPokl);

                // CALLAZA_BOP is enabled only when the query returned at least one row.
                CALLAZA_p_Items["CALLAZA_BOP"].CALLAZA_p_SboItem.Enabled = (callaza_i_clsMatrix.CALLAZA_m_RowsCount() > 0);

                CALLAZA_m_ModeOk();
            }
            catch (Exception ex)
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(ex.Message, 1, "OK", "", "");
            }
        }

        private bool CALLAZA_m_Init(string callaza_a_sKodPokladny)
        {
            bool callaza_l_bInited = false;

            try
            {
                string callaza_l_sTypyHistorieString = "";
                string callaza_l_sMena1String = "";
                Hashtable callaza_l_htMultiDimInfo = new Hashtable();

                // The two out strings and the hashtable all come from this one call and are passed
                // unchanged to CALLAZA_m_PokladnaInit.
                callaza_l_htMultiDimInfo = CALLAZA_p_Bussiness.CALLAZA_m_GetMultiDimInfo(out callaza_l_sTypyHistorieString, out callaza_l_sMena1String);

                // Placeholders are replaced in a local copy, so callaza_i_sSelectCisPokl keeps
                // them for the next press.
                string callaza_l_sSelectCisPokl = callaza_i_sSelectCisPokl.Replace("callaza_parameter1", callaza_i_clsAddOn.CALLAZA_p_LocalCurrency);
                callaza_l_sSelectCisPokl = callaza_l_sSelectCisPokl.Replace("callaza_parameter2", callaza_i_clsAddOn.CALLAZA_p_AccountSegmentsSeparator);
                callaza_i_dtCiselnikPokladen = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_l_sSelectCisPokl);

                callaza_i_dtPokladniOperace = CALLAZA_p_Bussiness.CALLAZA_m_GetDataTable(callaza_i_sSelectPoklOper);
                string callaza_l_sMesecTimer = CALLAZA_p_Bussiness.CALLAZA_m_GetOption("POKL", "MesecTimer");

                // An empty option value is normalized to "0".
                callaza_l_sMesecTimer = ((callaza_l_sMesecTimer == string.Empty) ? "0" : callaza_l_sMesecTimer);

                // The result is true only when this call and every query before it return without
                // throwing.
                CALLAZA_Pokladna.CALLAZA_m_PokladnaInit(callaza_i_clsAddOn, callaza_a_sKodPokladny, callaza_i_dtCiselnikPokladen, callaza_i_dtPokladniOperace, callaza_l_sTypyHistorieString, callaza_l_sMena1String, callaza_l_htMultiDimInfo);
                callaza_l_bInited = true;
            }
            catch (Exception)
            {
                // Any exception from the steps above ends here with a generic localized message
                // and a false result; the exception text itself is not shown.
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_Init_02");
                
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }

            return callaza_l_bInited;
        }

        /// <summary>
        /// For "P" or "V", sets the caller form, clears that mode's Selected and Completed flags,
        /// marks the mode Activated and activates its menu item; any other mode value only sets the
        /// caller form.
        /// </summary>
        private void callaza_m_ActivatePrijemVydaj(string callaza_a_sMode)
        {
            CALLAZA_p_CallerForm = this;

            if (callaza_a_sMode == "P")
            {
                callaza_i_bActivatedP = true;
                callaza_i_bSelectedP = false;
                callaza_i_bCompletedP = false;
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.ActivateMenuItem("2817");
            }
            else if (callaza_a_sMode == "V")
            {
                CALLAZA_p_CallerForm = this;
                callaza_i_bActivatedV = true;
                callaza_i_bSelectedV = false;
                callaza_i_bCompletedV = false;
                callaza_i_clsAddOn.CALLAZA_p_SboApplication.ActivateMenuItem("2818");
            }
        }

        private void CALLAZA_m_DELETE_Pokladna()
        {
            // The primary key item is cleared first, so a run without a selection leaves it empty.
            CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = "";

            if (callaza_i_sIDPokl != "" && callaza_i_sKodPokladny != "")
            {
                try
                {
                    CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value = callaza_i_sIDPokl;

                    bool bContinue = false;

                    // The code is escaped with callaza_m_SqlTextLiteral before it replaces
                    // callaza_parameter1.
                    string callaza_l_sSelectExistUdaje = callaza_i_sSelectExistUdaje.Replace("callaza_parameter1", callaza_m_SqlTextLiteral(callaza_i_sKodPokladny));
                    Base.DataSupply.CALLAZA_DataSupply callaza_l_DSExistUcetniUdaje = CALLAZA_p_Bussiness.CALLAZA_m_GetDataSupply(callaza_l_sSelectExistUdaje);

                    // If the first row's first column is something other than "0", message 01 is
                    // chosen; an empty result or "0" chooses message 02. Both messages ask Yes/No,
                    // and only the first button, return value 1, continues.
                    if (callaza_l_DSExistUcetniUdaje.CALLAZA_p_Rows.Count > 0 && callaza_l_DSExistUcetniUdaje.CALLAZA_p_Rows[0].CALLAZA_p_Columns[0].CALLAZA_p_Value != "0")
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETE_Pokladna_01");
                        
                        bContinue = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1); //first button
                    }
                    else
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETE_Pokladna_02");
                        
                        bContinue = (CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 2, CALLAZA_p_Bussiness.CALLAZA_p_MessageYes, CALLAZA_p_Bussiness.CALLAZA_p_MessageNo, "") == 1); //first button
                    }
                    
                    if (bContinue)
                    {
                        // The operation delete and the record delete share this transaction: both
                        // must succeed for a commit, and if either fails the transaction is rolled
                        // back.
                        CALLAZA_p_SboCompany.StartTransaction();

                        bool callaza_l_bRedo = true;

                        string callaza_l_sDeleteType3 = callaza_i_sSelectDeletePoklOper.Replace("callaza_parameter1", callaza_m_SqlTextLiteral(callaza_i_sKodPokladny));

                        // Operations are deleted first, then the record itself by the primary key
                        // set above; when the SQL command fails, callaza_i_sErrMsg holds the text
                        // shown below.
                        if (CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sDeleteType3, ref callaza_i_sErrMsg))
                        {
                            CALLAZA_RecordResult callaza_l_Result = CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, CALLAZA_p_PrimaryKeyItem.CALLAZA_p_Value);

                            if (callaza_l_Result.CALLAZA_p_IsError == true)
                            {
                                callaza_l_bRedo = false;
                                
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_Result.CALLAZA_p_ErrorDescription, 1, "", "", "");
                            }
                        }
                        else
                        {
                            callaza_l_bRedo = false;
                            
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
                        }

                        if (callaza_l_bRedo)
                        {
                            CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_Commit);
                        }
                        else if (CALLAZA_p_SboCompany.InTransaction)
                        {
                            CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Rolls back any open transaction and rethrows; CALLAZA_m_Refresh at the end
                    // is then skipped, so the stored selection stays.
                    if (CALLAZA_p_SboCompany.InTransaction)
                    {
                        CALLAZA_p_SboCompany.EndTransaction(BoWfTransOpt.wf_RollBack);
                    }
                    
                    throw ex;
                }
            }
            else
            {
                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_DELETE_Pokladna_03");
                
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg, 1, "", "", "");
            }
        
            // Runs after a delete, after a declined confirmation and after the missing-selection
            // message, reloading the matrix and clearing the selection.
            CALLAZA_m_Refresh();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL text, so a'b becomes
        /// a''b; null is returned as null.
        /// </summary>
        private static string callaza_m_SqlTextLiteral(string callaza_a_sValue)
        {
            return (callaza_a_sValue == null) ? callaza_a_sValue : callaza_a_sValue.Replace("'", "''");
        }

        public void CALLAZA_m_Refresh()
        {
            bool callaza_l_bFormFreezed = false;

            try
            {
                // Freeze suspends drawing while the matrix is cleared and refilled, and the flag
                // tells the finally block whether it still has to unfreeze.
                CALLAZA_p_SboForm.Freeze(true);
                callaza_l_bFormFreezed = true;

                callaza_i_clsMatrix.CALLAZA_m_Clear();
                callaza_i_clsMatrix.CALLAZA_m_SetMatrixFromDataSupply(callaza_i_sSelectPokl);

                CALLAZA_p_SboForm.Freeze(false);
                callaza_l_bFormFreezed = false;

                // Update runs after unfreezing so that the new rows are drawn.
                callaza_i_clsMatrix.CALLAZA_m_Update();

                CALLAZA_p_Items["CALLAZA_BOP"].CALLAZA_p_SboItem.Enabled = (callaza_i_clsMatrix.CALLAZA_m_RowsCount() > 0);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The form can only still be frozen here if clearing or refilling the matrix
                // threw.
                if (callaza_l_bFormFreezed)
                {
                    CALLAZA_p_SboForm.Freeze(false);
                    callaza_i_clsMatrix.CALLAZA_m_Update();
                }

                // The selection is cleared whether or not the reload succeeded, so a later
                // CALLAZA_BOP or CALLAZA_BDEL needs a new pick.
                callaza_i_sIDPokl = "";
                callaza_i_sKodPokladny = "";
                callaza_i_clsMatrix.CALLAZA_p_SboMatrix.ClearSelections();
            }
        }
    }
}
