/*
 * Drives a settings form that keeps one record in the user table CALLAZA_XXNAS: a login name, an
 * encrypted password and a Windows-account flag. Loading reads or creates that record, decrypts
 * the password into both password fields and fills the login combo. The UI event overrides then
 * enable fields, check entries and allow the test button only in OK mode. Pressing the update
 * button validates the login and, for non-Windows accounts, creates the database user or resets
 * its password, then updates the record with the password encrypted again through the additive
 * values. A test button opens a direct ODBC connection and probes table access, database rights
 * and a stored procedure.
 */
using System;
using System.Data.SqlClient;
using System.Data.Odbc;
using System.Collections;
using SAPbouiCOM;
using SAPbobsCOM;
using CALLAZA.Base;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;

namespace CALLAZA.QUAMEZO
{
    public partial class CALLAZA_FDNASXX : CALLAZA_Form
    {
        // Fields of this class (callaza_i_clsAddOn with this add-on's type).
        private CALLAZA_AddOn callaza_i_clsAddOn;
        /// <summary>
        /// callaza_i_bLoad stays true from the constructor until the end of CALLAZA_m_LoadForm, so
        /// the VALIDATE rules stay silent while code fills the fields. callaza_i_bUserEdited and
        /// callaza_i_bUserOK are set by each update-button press in the before phase and read in
        /// the after phase to decide whether the form goes back to update mode.
        /// </summary>
        private bool callaza_i_bLoad, callaza_i_bUserEdited, callaza_i_bUserOK;
        /// <summary>
        /// callaza_i_sNewUser holds the language text used as the combo entry for a new login. The
        /// select fields hold SQL texts that are read once from the XML source and reused on every
        /// load and every save.
        /// </summary>
        private string callaza_i_sNewUser, callaza_i_sSelectNastavenia, callaza_i_sSelectAlterPassword, callaza_i_sSelectVV_Logins, callaza_i_sSelectVV_LoginsSAP10;

        #region Constructors...

        public CALLAZA_FDNASXX(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
            // The same table name is the base of the "@CALLAZA_XXNAS" table probed by both
            // connection tests, and the target of the establish, update and delete calls.
            callaza_i_sUserTableName = "CALLAZA_XXNAS";
            callaza_i_sFormName = "CALLAZA_FDNASXX";
            callaza_i_sErrMsg = string.Empty;
            callaza_i_bLoad = true;

            callaza_i_sNewUser = "";
            callaza_i_sSelectNastavenia = "";
            callaza_i_sSelectAlterPassword = "";
            callaza_i_sSelectVV_Logins = "";
            callaza_i_sSelectVV_LoginsSAP10 = "";

            //addon object...
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            //selects for form...
            callaza_i_sSelectNastavenia = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 1);
            // These lookups go through CALLAZA_p_Bussiness, which reads through
            // callaza_i_clsAddOn. The add-on field must therefore be assigned above before any
            // select is fetched. Selects are taken by index 1 to 4 from
            // CALLAZA_p_SqlSourceFileName.
            callaza_i_sSelectAlterPassword = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 2);
            callaza_i_sSelectVV_Logins = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 3);
            callaza_i_sSelectVV_LoginsSAP10 = CALLAZA_p_Bussiness.CALLAZA_m_GetSelectFromXml(CALLAZA_p_SqlSourceFileName, 4);
            
            // Both combo fills read callaza_i_sSelectVV_Logins, so after this assignment the login
            // list always comes from the fourth select.
            callaza_i_sSelectVV_Logins = callaza_i_sSelectVV_LoginsSAP10;
        }

        #endregion

        #region Addon properties...

        public CALLAZA_AddOn CALLAZA_p_AddOn { get { return callaza_i_clsAddOn; } }
        /// <summary>
        /// Resolved through the add-on on every access, so it works only once callaza_i_clsAddOn
        /// has been assigned.
        /// </summary>
        public CALLAZA_Bussiness CALLAZA_p_Bussiness { get { return this.CALLAZA_p_AddOn.CALLAZA_p_Bussiness; } }

        #endregion        

        #region Events...

        #region ...Form Load...

        /// <summary>
        /// The form's own data and item state are prepared before the base load handler runs.
        /// </summary>
        protected override void CALLAZA_m_FormLoadEvent()
        {
            CALLAZA_m_LoadForm();
            
            base.CALLAZA_m_FormLoadEvent();
        }

        #endregion

        #region ...ITEM_EVENT...

        #region ...Ready...

        #region ...ITEM_PRESSED...

        #region ...BeforeActionTRUE...

        /// <summary>
        /// In this phase the test button runs the ODBC test only in OK mode, and the update button
        /// (UID "1") saves the settings only in update mode. Exceptions are swallowed, and the base
        /// call always runs and sets BubbleEvent. A failed save therefore does not cancel the
        /// press; its outcome reaches the after phase through callaza_i_bUserOK.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                switch (pVal.ItemUID)
                {
                    case "CALLAZA_BTST":
                        if (pVal.FormMode == (int)BoFormMode.fm_OK_MODE)
                        {
                            // OK mode is the only mode in which CALLAZA_m_SwitchTest enables this
                            // button, so the test reads the values currently shown, with no
                            // pending edits.
                            CALLAZA_m_TestConnection_H(true);
                        }
                        break;
                    case "1":
                        if (pVal.FormMode == (int)BoFormMode.fm_UPDATE_MODE)
                        {
                            CALLAZA_m_AktualizujNastavenie();
                        }
                        break;
                }
            }
            catch (Exception)
            {
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionTRUE(ref pVal, out BubbleEvent);
        }

        #endregion

        #region ...BeforeActionFALSE...

        /// <summary>
        /// Items whose UID starts with CALLAZA_H are flagged as changed on every press, even when
        /// pVal.ItemChanged is false. After that, the enabling is redone for CALLAZA_HRPTIS and for
        /// the update button.
        /// </summary>
        protected override void CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //mark changed items...
                if (pVal.ItemUID.StartsWith("CALLAZA_H") || pVal.ItemChanged)
                {
                    this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_HRPTIS":
                        CALLAZA_m_HandleItems();
                        break;
                    case "1":
                        // When the last save press was rejected (edited but not OK), the form goes
                        // back to update mode so the user can correct the entries and press again.
                        // Otherwise only the enabling is refreshed. Example: an empty user name
                        // with CALLAZA_HRPTIS not "Y" fails validation, callaza_i_bUserOK stays
                        // false and CALLAZA_m_ModeUpdate runs.
                        if (callaza_i_bUserEdited && !callaza_i_bUserOK)
                        {
                            CALLAZA_m_ModeUpdate();
                        }
                        else
                        {
                            CALLAZA_m_HandleItems();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            base.CALLAZA_m_ITEM_PRESSED_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #endregion

        #region ...COMBO_SELECT...

        #region ...BeforeActionTRUE...

        #endregion

        #region ...BeforeActionFALSE...

        /// <summary>
        /// For the login combo CALLAZA_CVYB, the selected value decides whether a new login is
        /// typed or an existing one is reused.
        /// </summary>
        protected override void CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //mark changed items...
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }

                if (pVal.ItemUID == "CALLAZA_CVYB")
                {
                    // The trimmed selection is compared with the trimmed new-user text set in
                    // CALLAZA_m_LoadForm, so padding in combo values does not matter. True means
                    // the new-login entry was chosen.
                    bool callaza_l_bTest = (this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted.Trim() == callaza_i_sNewUser.Trim());

                    ArrayList callaza_l_olNotModified = new ArrayList();
                    callaza_l_olNotModified.Add("CALLAZA_ERPTN");
                    // CALLAZA_ERPTN is passed to CALLAZA_m_SwitchItemsEnable with the test result.
                    // Both password fields are enabled directly below, whatever the selection.
                    CALLAZA_m_SwitchItemsEnable(callaza_l_olNotModified, callaza_l_bTest);

                    this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_SboItem.Enabled = true;
                    this.CALLAZA_p_Items.Item("CALLAZA_ERPTP1").CALLAZA_p_SboItem.Enabled = true;
                    
                    // For a new login, the name field is cleared and focused for typing. For an
                    // existing login, its name is copied from the combo into CALLAZA_ERPTN and
                    // focus moves to the password.
                    if (callaza_l_bTest)
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_ERPTN").CALLAZA_p_ValueConverted = "";
                        this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ERPTN";
                    }
                    else
                    {
                        this.CALLAZA_p_Items.Item("CALLAZA_ERPTN").CALLAZA_p_ValueConverted = this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueConverted;
                        this.CALLAZA_p_SboForm.ActiveItem = "CALLAZA_ERPTP";
                    }

                    // Both password fields are cleared on every selection. A password therefore
                    // never carries over to a different login, and the confirm rule in VALIDATE
                    // starts from two equal empty values.
                    this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted = "";
                    this.CALLAZA_p_Items.Item("CALLAZA_ERPTP1").CALLAZA_p_ValueConverted = "";

                    // The test button is re-gated here because the value changes above may have
                    // changed the form mode.
                    CALLAZA_m_SwitchTest();
                }
            }
            catch (Exception)
            {
            }

            base.CALLAZA_m_COMBO_SELECT_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #endregion

        #region ...GOT_FOCUS...

        #region ...BeforeActionTRUE...

        #endregion

        #region ...BeforeActionFALSE...

        /// <summary>
        /// Remembers the focused item in CALLAZA_p_FocusedItem, skipping any UID that contains
        /// CALLAZA_M anywhere. Nothing is stored while the item collection is empty, and lookup
        /// errors are ignored so the base handler still runs.
        /// </summary>
        protected override void CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_p_Items.Count > 0)
                {
                    if (pVal.ItemUID.IndexOf("CALLAZA_M") < 0)
                    {
                        //store aktive item on our form...
                        this.CALLAZA_p_FocusedItem = this.CALLAZA_p_Items.Item(pVal.ItemUID);
                    }
                }
            }
            catch
            { }

            base.CALLAZA_m_GOT_FOCUS_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion

        #endregion

        #region ...VALIDATE...

        #region ...BeforeActionTRUE...

        /// <summary>
        /// After loading has finished, and only while CALLAZA_HRPTIS is not "Y", leaving a field is
        /// blocked on three cases: an empty user name, an empty password, or a confirmation that
        /// differs from the password. A rejection sets BubbleEvent to false, shows the language
        /// message and skips the base handler.
        /// </summary>
        protected override void CALLAZA_m_VALIDATE_BeforeActionTRUE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;

            try
            {
                //mark changed items...
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }

                // Read once per event; the value "Y" turns all three field rules off.
                bool callaza_l_bWindowsAccount = (this.CALLAZA_p_Items.Item("CALLAZA_HRPTIS").CALLAZA_p_ValueConverted == "Y");

                switch (pVal.ItemUID)
                {
                    case "CALLAZA_ERPTN":
                        if (
                            !callaza_i_bLoad && 
                            !callaza_l_bWindowsAccount && this.CALLAZA_p_Items.Item("CALLAZA_ERPTN").CALLAZA_p_ValueConverted == ""
                            )
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_01");
                            this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        break;
                    case "CALLAZA_ERPTP":
                        if (
                            !callaza_i_bLoad &&
                            !callaza_l_bWindowsAccount && this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted == ""
                            )
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_03");
                            this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        break;
                    // Example: password "abc" with confirmation "abd" is rejected with message
                    // _02. With CALLAZA_HRPTIS "Y" the same pair passes.
                    case "CALLAZA_ERPTP1":
                        if (
                            !callaza_i_bLoad &&
                            !callaza_l_bWindowsAccount && 
                            this.CALLAZA_p_Items.Item("CALLAZA_ERPTP1").CALLAZA_p_ValueConverted != this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted
                            )
                        {
                            BubbleEvent = false;
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_VALIDATE_BeforeActionTRUE_02");
                            this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        break;
                }
            }
            catch
            {

            }

            // The base VALIDATE handler runs only when no rule above rejected the value.
            if (BubbleEvent)
            {
                base.CALLAZA_m_VALIDATE_BeforeActionTRUE(ref pVal, out BubbleEvent);
            }
        }

        #endregion

        #region ...BeforeActionFALSE...

        protected override void CALLAZA_m_VALIDATE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                //mark changed items...
                if (pVal.ItemChanged)
                {
                    this.CALLAZA_p_Items.Item(pVal.ItemUID).CALLAZA_p_ValueChanged = true;
                }

                // Typing into a field can take the form out of OK mode, so the test button is
                // re-gated after every validation.
                CALLAZA_m_SwitchTest();
            }
            catch
            {
                
            }

            base.CALLAZA_m_VALIDATE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }

        #endregion

        #endregion

        #region ...FORM_CLOSE...

        #region ...BeforeActionFALSE...
        /// <summary>
        /// On close, a record that the data process reports as only established is deleted by the
        /// primary key item's value. This covers the record CALLAZA_m_LoadForm creates when the
        /// table is empty. Errors are ignored, so the base close handler always runs.
        /// </summary>
        protected override void CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                if (this.CALLAZA_p_FormDataProcess.CALLAZA_p_RecordOnlyEstablished)
                {
                    this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordDelete(callaza_i_sUserTableName, this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted);

                }
            }
            catch
            { }            

            base.CALLAZA_m_FORM_CLOSE_BeforeActionFALSE(ref pVal, out BubbleEvent);
        }
        #endregion       

        #endregion

        #endregion

        #region ...USER_DEFINED...

        #endregion

        #endregion

        #endregion

        #region Methods...block

        #region Methods...Supports...

        /// <summary>
        /// Prepares the form in a fixed order: load the data, decrypt the password, fill the combo,
        /// set OK mode, redo the enabling, and only then clear callaza_i_bLoad. Any exception is
        /// rethrown to the caller.
        /// </summary>
        private void CALLAZA_m_LoadForm()
        {
            try
            {
                CALLAZA_m_SwitchToolBarIcons(false, false, false, false, false, false);

                //get supply...
                this.CALLAZA_p_FormDataSupply.CALLAZA_m_GetDataSupply(callaza_i_sSelectNastavenia);

                // When the first select returns no row, a new record is established in the user
                // table. Its generated key goes into the primary key item, so later updates and
                // the close handler address that record. An establish error is only shown, and
                // loading continues.
                if (this.CALLAZA_p_FormDataSupply.CALLAZA_p_RecordCount == 0)
                {
                    //establish the first record...
                    string callaza_l_sOutPrimaryValue = "";
                    CALLAZA_RecordResult callaza_l_rsOutPrimaryValue;
                    callaza_l_rsOutPrimaryValue = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordEstablish(callaza_i_sUserTableName, out callaza_l_sOutPrimaryValue, null, null);

                    if (!callaza_l_rsOutPrimaryValue.CALLAZA_p_IsError)
                    {
                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted = callaza_l_sOutPrimaryValue;
                    }
                    else
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsOutPrimaryValue.CALLAZA_p_ErrorDescription);
                    }
                }
                else
                {
                    // An existing row is loaded from position 0, so only the first row returned by
                    // the select is edited.
                    this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                }

                // The stored password is encrypted. It is decrypted through CALLAZA_m_DecryptDataG
                // into both password fields, so the confirm rule sees equal values right after
                // loading.
                string callaza_l_sRP = this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted;
                callaza_l_sRP = this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_l_sRP);
                this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted = callaza_l_sRP;
                this.CALLAZA_p_Items.Item("CALLAZA_ERPTP1").CALLAZA_p_ValueConverted = callaza_l_sRP;

                callaza_i_sNewUser = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_LoadForm_01");
                ComboBox callaza_l_cbC = this.CALLAZA_p_Items.Item("CALLAZA_CVYB").CALLAZA_p_SboComboBox;
                // The new-user text replaces callaza_parameter1 in the login select and the
                // company database name replaces callaza_parameter2. The same text is later
                // compared with the combo selection.
                this.CALLAZA_m_SetItemValidValuesDB(callaza_l_cbC, callaza_i_sSelectVV_Logins.Replace("callaza_parameter1", callaza_i_sNewUser).Replace("callaza_parameter2", this.CALLAZA_p_SboCompany.CompanyDB), false);
                
                if (!CALLAZA_p_SboForm.Selected)
                {
                    CALLAZA_p_SboForm.Select();
                }
                
                // The form is selected before the mode is set. CALLAZA_m_HandleItems runs after OK
                // mode is set, so the test button and the field enabling reflect that mode and the
                // loaded CALLAZA_HRPTIS value.
                this.CALLAZA_m_ModeOk();
                CALLAZA_m_HandleItems();

                // Cleared only at the end, so the VALIDATE rules stay off during everything above.
                // If an exception is thrown earlier, the flag stays true.
                callaza_i_bLoad = false;

            }
            catch (Exception e)
            {
                throw e;
            }


        }

        /// <summary>
        /// Re-derives the field enabling from CALLAZA_HRPTIS. CALLAZA_ERPTN is passed false on its
        /// own; the combo and both password fields are passed the negation of the Windows flag;
        /// then the test button is re-gated. CALLAZA_ERPTN gets true again only through a new-login
        /// selection in the combo handler. Exceptions are rethrown carrying only their message.
        /// </summary>
        private void CALLAZA_m_HandleItems()
        {
            try
            {
                ArrayList callaza_l_olNotModified = new ArrayList();
                callaza_l_olNotModified.Add("CALLAZA_ERPTN");
                this.CALLAZA_m_SwitchItemsEnable(callaza_l_olNotModified, false);

                // handle windows account
                bool callaza_l_bWindows = (this.CALLAZA_p_Items.Item("CALLAZA_HRPTIS").CALLAZA_p_ValueConverted == "Y");

                callaza_l_olNotModified.Clear();
                callaza_l_olNotModified.Add("CALLAZA_CVYB");
                callaza_l_olNotModified.Add("CALLAZA_ERPTP");
                callaza_l_olNotModified.Add("CALLAZA_ERPTP1");

                this.CALLAZA_m_SwitchItemsEnable(callaza_l_olNotModified, !callaza_l_bWindows);

                CALLAZA_m_SwitchTest();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

        }

        private void CALLAZA_m_SwitchTest()
        {
            try
            {
                // Enabled only in OK mode, which matches the mode check in the before-press
                // handler.
                this.CALLAZA_p_Items.Item("CALLAZA_BTST").CALLAZA_p_SboItem.Enabled = (this.CALLAZA_p_SboForm.Mode == BoFormMode.fm_OK_MODE);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);    
            }
        }

        /// <summary>
        /// Tests the login against SQL Server through SqlClient in three steps that add to a flag
        /// sum: reading the user table adds 1, creating, filling and dropping a scratch table adds
        /// 10, and running the add-on's batch procedure adds 100. A failing step only records its
        /// error text. Returns false without testing when CALLAZA_m_ValidateRptuser fails.
        /// </summary>
        private bool CALLAZA_m_TestConnection(bool callaza_a_bMsg)
        {
            bool callaza_l_bReturn = false;

            SqlConnection callaza_l_oConnection = null;

            try
            {
                if (CALLAZA_m_ValidateRptuser())
                {
                    SqlConnectionStringBuilder callaza_l_clsSqlConnectionString = new SqlConnectionStringBuilder();

                    callaza_l_clsSqlConnectionString.DataSource = this.CALLAZA_p_SboCompany.Server;
                    callaza_l_clsSqlConnectionString.InitialCatalog = this.CALLAZA_p_SboCompany.CompanyDB;

                    // "Y" selects integrated Windows security with blank credentials. Any other
                    // value uses the name and password typed in the form.
                    if (this.CALLAZA_p_Items.Item("CALLAZA_HRPTIS").CALLAZA_p_ValueConverted == "Y")
                    {
                        //windows account
                        callaza_l_clsSqlConnectionString.IntegratedSecurity = true;
                        callaza_l_clsSqlConnectionString.UserID = "";
                        callaza_l_clsSqlConnectionString.Password = "";
                    }
                    else
                    {
                        //SAP account
                        callaza_l_clsSqlConnectionString.IntegratedSecurity = false;
                        callaza_l_clsSqlConnectionString.UserID = this.CALLAZA_p_Items.Item("CALLAZA_ERPTN").CALLAZA_p_ValueConverted;
                        callaza_l_clsSqlConnectionString.Password = this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted;
                    }

                    callaza_l_oConnection = new SqlConnection(callaza_l_clsSqlConnectionString.ConnectionString);
                    // Opening happens outside the inner try. A refused login therefore goes
                    // straight to the outer catch, which shows the failure text with the exception
                    // message.
                    callaza_l_oConnection.Open();

                    int callaza_l_iFlags = 0;

                    string callaza_l_sError = "";
                    SqlCommand callaza_l_olCommand = null;
                    SqlDataReader callaza_l_clsReader = null;

                    try
                    {
                        string callaza_l_sSql;

                        if (callaza_l_iFlags == 0)
                        {
                            //1st step: test if the CALLAZA_XXNAS table exists in this company...
                            try
                            {
                                callaza_l_sSql = "SELECT COUNT(1) FROM \"@" + callaza_i_sUserTableName + "\"";
                                callaza_l_olCommand = new SqlCommand(callaza_l_sSql, callaza_l_oConnection);
                                // COUNT(1) yields one row whenever the query succeeds. Read
                                // returns true exactly when the table exists and this login can
                                // read it.
                                callaza_l_clsReader = callaza_l_olCommand.ExecuteReader();

                                if (callaza_l_clsReader.Read())
                                {
                                    callaza_l_iFlags++;
                                    callaza_l_clsReader.Dispose();
                                }
                            }
                            catch (Exception ex1)
                            {
                                callaza_l_sError = ex1.Message;
                            }
                        }

                        // Gated on step one, which is also the only place the command object is
                        // created. Steps two and three reuse that command with new command text.
                        if (callaza_l_iFlags > 0)
                        {
                            //2nd step: test if user has proper db rights...
                            try
                            {
                                // Any leftover CALLAZA_TST is dropped first, so the create
                                // succeeds even after an earlier test stopped partway.
                                callaza_l_sSql = "IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id=OBJECT_ID('[dbo].[CALLAZA_TST]') AND type='U') DROP TABLE [dbo].[CALLAZA_TST];";
                                callaza_l_sSql += "CREATE TABLE [dbo].[CALLAZA_TST] ([A] [int] NULL);";
                                callaza_l_sSql += "INSERT INTO [dbo].[CALLAZA_TST] ([A]) VALUES (1);";
                                callaza_l_sSql += "DROP TABLE [dbo].[CALLAZA_TST]";

                                callaza_l_olCommand.CommandText = callaza_l_sSql;
                                callaza_l_olCommand.ExecuteNonQuery();
                                callaza_l_iFlags += 10;
                            }
                            catch (Exception ex2)
                            {
                                callaza_l_sError = ex2.Message;
                            }
                        }


                        // Runs whether or not step two succeeded, so sums of 1, 11, 101 and 111
                        // are all possible.
                        if (callaza_l_iFlags > 0)
                        {
                            //3rd step: try execution of batch made action...
                            try
                            {                            
                                string callaza_l_sProcName = "sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +
                                CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +
                                "_BatchActionsX";
                                // Example: prefix "AB" and add-on code "CD" give
                                // sp_ABCD_BatchActionsX, called with 'AB', 'CD' and the global
                                // table prefix. Because of the IF EXISTS guard, when the procedure
                                // does not exist nothing runs and 100 is still added.
                                callaza_l_sSql = "IF EXISTS (SELECT 1 FROM sys.objects WHERE object_id=OBJECT_ID('[dbo].[" + callaza_l_sProcName + "]') AND type='P') " +
                                " EXECUTE [dbo].[" + callaza_l_sProcName + "] "
                                + "'" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + "'," + "'" + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "','" + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "'";

                                callaza_l_olCommand.CommandText = callaza_l_sSql;
                                callaza_l_olCommand.ExecuteNonQuery();
                                callaza_l_iFlags += 100;
                            }
                            catch (Exception ex3)
                            {
                                callaza_l_sError = ex3.Message;
                            }

                        }                        
                    
                    }
                    catch (Exception ex)
                    {
                        callaza_l_sError = ex.Message;
                    }
                    finally
                    {
                        // Disposes the reader and the command and closes the connection, whichever
                        // step failed.
                        if (callaza_l_clsReader != null)
                        {
                            callaza_l_clsReader.Dispose();
                            callaza_l_clsReader = null;
                        }
                        if (callaza_l_olCommand != null)
                        {
                            callaza_l_olCommand.Dispose();
                            callaza_l_olCommand = null;
                        }
                        callaza_l_oConnection.Close();
                    }

                    // Maps the sum to a language message. 0 gives the failure text with the last
                    // error appended; 1, 11, 101 and 111 each get their own text and return true.
                    // Example: table readable, scratch table refused, procedure run gives 1 + 100
                    // = 101 and message _05. No other sum can arise.
                    switch (callaza_l_iFlags)
                    {
                        case 0:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_02");
                            if (callaza_l_sError != "") callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + callaza_l_sError;
                            break;
                        case 1:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_03");
                            callaza_l_bReturn = true;
                            break;
                        case 11:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_04");
                            callaza_l_bReturn = true;
                            break;
                        case 101:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_05");
                            callaza_l_bReturn = true;
                            break;
                        case 111:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_01");
                            callaza_l_bReturn = true;
                            break;
                    }

                    // With callaza_a_bMsg false, the result text is only left in callaza_i_sErrMsg
                    // for the caller.
                    if (callaza_a_bMsg)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }

            }
            catch (Exception e)
            {
                // Exceptions from building or opening the connection land here. The message is
                // shown only when requested, and the connection is disposed.
                if (callaza_a_bMsg)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_02");
                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + e.Message);
                }
                if (callaza_l_oConnection != null)
                {
                    callaza_l_oConnection.Dispose();
                    callaza_l_oConnection = null;
                }
            }

            return callaza_l_bReturn;
        }

        /// <summary>
        /// Runs the same three-step test as CALLAZA_m_TestConnection, but over ODBC with the
        /// HDBODBC driver and with every object qualified by the company schema. The test button
        /// and CALLAZA_m_WriteToSql both use this variant. The connection is disposed in the outer
        /// finally on every path.
        /// </summary>
        private bool CALLAZA_m_TestConnection_H(bool callaza_a_bMsg)
        {
            bool callaza_l_bReturn = false;

            OdbcConnection callaza_l_oConnection = null;
            
            try
            {
                if (CALLAZA_m_ValidateRptuser())
                {
                    string callaza_l_sConnectionString;

                    string callaza_l_sServer = this.CALLAZA_p_SboCompany.Server;
                    string callaza_l_sTenant = "";
                    // A server value of the form tenant@node is split at the first '@':
                    // "TEN@srv:30013" gives tenant "TEN" and node "srv:30013". Without '@', the
                    // whole value is the node and the tenant stays empty.
                    int callaza_l_iTenantSeparator = callaza_l_sServer.IndexOf('@');
                    if (callaza_l_iTenantSeparator > -1)
                    {
                        callaza_l_sTenant = callaza_l_sServer.Substring(0, callaza_l_iTenantSeparator);
                        callaza_l_sServer = callaza_l_sServer.Substring(callaza_l_iTenantSeparator + 1);
                    }

                    // A non-empty tenant adds DATABASENAME to the string. The driver name follows
                    // the process bitness: HDBODBC for 64-bit, HDBODBC32 for 32-bit.
                    if (callaza_l_sTenant != "")
                    {
                        //requested tenant - multitenant...
                        if (Environment.Is64BitProcess)
                        {
                            callaza_l_sConnectionString =
                                "DRIVER={HDBODBC};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB);DATABASENAME=callaza_parameter(TENANTDB)";
                        }
                        else
                        {
                            callaza_l_sConnectionString =
                                "DRIVER={HDBODBC32};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB);DATABASENAME=callaza_parameter(TENANTDB)";
                        }
                    }
                    else
                    {
                        //no tenant - non multitenant...
                        if (Environment.Is64BitProcess)
                        {
                            callaza_l_sConnectionString =
                                "DRIVER={HDBODBC};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB)";
                        }
                        else
                        {
                            callaza_l_sConnectionString =
                                "DRIVER={HDBODBC32};UID=callaza_parameter(UID);PWD=callaza_parameter(PWD);SERVERNODE=callaza_parameter(SERVERNODE);DATABASE=callaza_parameter(DB)";
                        }
                    }

                    // The placeholders are filled by plain text replacement: user and password
                    // from the form, node and tenant from the split above, and the company
                    // database. CALLAZA_HRPTIS is not consulted here, so the typed credentials are
                    // always used.
                    callaza_l_sConnectionString = callaza_l_sConnectionString.Replace("callaza_parameter(UID)", this.CALLAZA_p_Items.Item("CALLAZA_ERPTN").CALLAZA_p_ValueConverted);
                    callaza_l_sConnectionString = callaza_l_sConnectionString.Replace("callaza_parameter(PWD)", this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted);
                    callaza_l_sConnectionString = callaza_l_sConnectionString.Replace("callaza_parameter(SERVERNODE)", callaza_l_sServer);
                    callaza_l_sConnectionString = callaza_l_sConnectionString.Replace("callaza_parameter(TENANTDB)", callaza_l_sTenant);
                    callaza_l_sConnectionString = callaza_l_sConnectionString.Replace("callaza_parameter(DB)", this.CALLAZA_p_SboCompany.CompanyDB);

                    callaza_l_oConnection = new OdbcConnection(callaza_l_sConnectionString);
                    // As in the SqlClient variant, a failed open skips the flag steps and reaches
                    // the outer catch directly.
                    callaza_l_oConnection.Open();

                    int callaza_l_iFlags = 0;

                    string callaza_l_sError = "";
                    OdbcCommand callaza_l_olCommand = null;
                    OdbcDataReader callaza_l_clsReader = null;

                    try
                    {
                        string callaza_l_sSql;
                        string callaza_l_sDatabase;

                        // The quoted company database name plus a dot is prefixed to every object
                        // below. Example: company DB1 gives "DB1"."@CALLAZA_XXNAS".
                        callaza_l_sDatabase = "\"" +  this.CALLAZA_p_SboCompany.CompanyDB + "\".";

                        if (callaza_l_iFlags == 0)
                        {
                            //1st step: test if the CALLAZA_XXNAS table exists in this company...
                            try
                            {
                                callaza_l_sSql = "SELECT COUNT(1) FROM " + callaza_l_sDatabase + "\"@" + callaza_i_sUserTableName + "\"";                              
                                callaza_l_olCommand = new OdbcCommand(callaza_l_sSql, callaza_l_oConnection);
                                callaza_l_clsReader = callaza_l_olCommand.ExecuteReader();
                                if (callaza_l_clsReader.Read())
                                {
                                    callaza_l_iFlags++;
                                    callaza_l_clsReader.Dispose();
                                }
                            }
                            catch (Exception ex1)
                            {
                                callaza_l_sError = ex1.Message;
                            }
                        }

                        if (callaza_l_iFlags > 0)
                        {
                            //2nd step: test if user has proper db rights...
                            try
                            {
                                // The create, insert and drop are wrapped in one anonymous DO
                                // BEGIN … END block, so they are sent as a single statement.
                                callaza_l_sSql = "DO BEGIN ";
                                callaza_l_sSql += "CREATE TABLE " + callaza_l_sDatabase + "CALLAZA_TST (A int NULL);";
                                callaza_l_sSql += "INSERT INTO " + callaza_l_sDatabase + "CALLAZA_TST (A) VALUES (1);";
                                callaza_l_sSql += "DROP TABLE " + callaza_l_sDatabase + "CALLAZA_TST;";                                
                                callaza_l_sSql += "END";

                                callaza_l_olCommand.CommandText = callaza_l_sSql;
                                callaza_l_olCommand.ExecuteNonQuery();
                                callaza_l_iFlags += 10;
                            }
                            catch (Exception ex2)
                            {
                                callaza_l_sError = ex2.Message;
                            }
                        }


                        if (callaza_l_iFlags > 0)
                        {
                            //3rd step: try execution of batch made action...
                            try
                            {
                                // The procedure name is quoted and schema-qualified, and nothing
                                // checks first whether it exists. If it does not exist, CALL
                                // raises an error and 100 is not added.
                                string callaza_l_sProcName = callaza_l_sDatabase + "\"sp_" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace +
                                    CALLAZA_p_AddOn.CALLAZA_p_AddOnCode +
                                    "_BatchActionsX\"";
                                callaza_l_sSql = "CALL " + callaza_l_sProcName + " "
                                    + "('" + CALLAZA_p_AddOn.CALLAZA_p_PrefixNamespace + "'," + "'" + CALLAZA_p_AddOn.CALLAZA_p_AddOnCode + "','" + CALLAZA_p_AddOn.CALLAZA_p_GlobalTablePrefix + "')";

                                callaza_l_olCommand.CommandText = callaza_l_sSql;
                                callaza_l_olCommand.ExecuteNonQuery();
                                callaza_l_iFlags += 100;
                            }
                            catch (Exception ex3)
                            {
                                callaza_l_sError = ex3.Message;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        callaza_l_sError = ex.Message;
                    }
                    finally
                    {
                        if (callaza_l_clsReader != null)
                        {
                            callaza_l_clsReader.Dispose();
                            callaza_l_clsReader = null;
                        }
                        if (callaza_l_olCommand != null)
                        {
                            callaza_l_olCommand.Dispose();
                            callaza_l_olCommand = null;
                        }
                        // Closes the connection whichever step failed. The outer finally still
                        // disposes it.
                        callaza_l_oConnection.Close();
                    }

                    // Same mapping as in CALLAZA_m_TestConnection: 0 is a failure with the last
                    // error appended, and every other reachable sum returns true.
                    switch (callaza_l_iFlags)
                    {
                        case 0:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_02");
                            if (callaza_l_sError != "") callaza_i_sErrMsg = callaza_i_sErrMsg + "\r\n" + callaza_l_sError;
                            break;
                        case 1:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_03");
                            callaza_l_bReturn = true;
                            break;
                        case 11:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_04");
                            callaza_l_bReturn = true;
                            break;
                        case 101:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_05");
                            callaza_l_bReturn = true;
                            break;
                        case 111:
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_01");
                            callaza_l_bReturn = true;
                            break;
                    }

                    if (callaza_a_bMsg)
                    {
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                }

            }
            catch (Exception e)
            {
                // The connection is not disposed here because the finally below disposes it on
                // every path.
                if (callaza_a_bMsg)
                {
                    callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_TestConnection_02");
                    this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg + "\r\n" + e.Message);
                }
            }
            finally
            {
                if (callaza_l_oConnection != null)
                {
                    callaza_l_oConnection.Dispose();
                    callaza_l_oConnection = null;
                }
            }


            return callaza_l_bReturn;
        }

        /// <summary>
        /// Makes sure a database user with the form's name and password exists. Returns true when
        /// the user was created, already works, or had its password reset. The int from
        /// CALLAZA_m_CreateDbUser is read as: 100 or more created, 0 to 99 already exists, -1 error
        /// with its message shown. Any other negative value returns false without a message.
        /// </summary>
        private bool CALLAZA_m_WriteToSql()
        {
            bool callaza_l_bOk = false;

            try
            {
                bool callaza_l_bDBCreatedSaved = false;

                string callaza_l_sUser = this.CALLAZA_p_Items.Item("CALLAZA_ERPTN").CALLAZA_p_ValueConverted;
                string callaza_l_sPass = this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted;
                int callaza_l_iCreateDbUser = CALLAZA_p_Bussiness.CALLAZA_m_CreateDbUser(callaza_l_sUser, callaza_l_sPass, out callaza_i_sErrMsg);
                if (callaza_l_iCreateDbUser >= 100)
                {
                    //created...
                    callaza_l_bDBCreatedSaved = true;
                }
                else if (callaza_l_iCreateDbUser > -1)
                {
                    //exists...
                    if (CALLAZA_m_TestConnection_H(false))
                    {
                        //ok...
                        callaza_l_bDBCreatedSaved = true;
                    }
                    else
                    {
                        //bad...
                        string callaza_l_sSql = callaza_i_sSelectAlterPassword.Replace("callaza_parameter1", callaza_l_sUser.Replace("\"", "\"\""));
                        // Reached only when the user exists but a silent
                        // CALLAZA_m_TestConnection_H failed. The alter-password select gets the
                        // user name with double quotes doubled and the password with single quotes
                        // doubled. Example: user a"b becomes a""b, and password x'y becomes x''y.
                        callaza_l_sSql = callaza_l_sSql.Replace("callaza_parameter2", callaza_l_sPass.Replace("'", "''"));

                        if (CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand(callaza_l_sSql, ref callaza_i_sErrMsg))
                        {
                            callaza_l_bDBCreatedSaved = true;
                        }
                        else
                        {
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                    }
                }
                else if (callaza_l_iCreateDbUser == -1)
                {
                    // Shows the error text that CALLAZA_m_CreateDbUser wrote into
                    // callaza_i_sErrMsg.
                    CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                }

                if (callaza_l_bDBCreatedSaved)
                {
                    callaza_l_bOk = true;
                }
            }
            catch (System.Exception ex)
            {

                throw ex;
            }

            return callaza_l_bOk;
        }

        /// <summary>
        /// Save path for the update button. It sets callaza_i_bUserEdited, clears
        /// callaza_i_bUserOK, checks mandatory items, validates and writes the login, then updates
        /// the record. callaza_i_bUserOK becomes true before the update, so only a failed mandatory
        /// check or validation makes the after-press handler return the form to update mode.
        /// </summary>
        private void CALLAZA_m_AktualizujNastavenie()
        {
            callaza_i_bUserEdited = true;
            callaza_i_bUserOK = false;

            string callaza_l_sErrMsg = "";
            if (this.CALLAZA_p_FormDataProcess.CALLAZA_m_TestMandatoryItems(out callaza_l_sErrMsg))
            {
                if (CALLAZA_m_ValidateNastavenie())
                {
                    callaza_i_bUserOK = true;

                    // The additive values must already hold the encrypted password, which
                    // CALLAZA_m_ValidateRptuser stores during validation. The update passes them
                    // together with the changed items.
                    CALLAZA_RecordResult callaza_l_rsUpdate = this.CALLAZA_p_FormDataProcess.CALLAZA_m_RecordUpdate(
                        this.callaza_i_sUserTableName,
                        this.CALLAZA_p_PrimaryKeyItem.CALLAZA_p_ValueConverted,
                        this.CALLAZA_p_ItemsChanged,
                        this.CALLAZA_p_AdditiveValues);
                    if (callaza_l_rsUpdate.CALLAZA_p_IsError)
                    {
                        CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_rsUpdate.CALLAZA_p_ErrorDescription);
                    }
                    else
                    {
                        // After a successful update, the record is reloaded from row 0 and the
                        // password is decrypted back into both fields, as on load. The login combo
                        // is then refilled from the login select.
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshDataSupply();
                        this.CALLAZA_p_FormDataSupply.CALLAZA_m_RefreshItemsValues(0);
                        string callaza_l_sRP = this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted;
                        callaza_l_sRP = this.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", callaza_l_sRP);
                        this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted = callaza_l_sRP;
                        this.CALLAZA_p_Items.Item("CALLAZA_ERPTP1").CALLAZA_p_ValueConverted = callaza_l_sRP;
                        ComboBox callaza_l_cbC = this.CALLAZA_p_Items.Item("CALLAZA_CVYB").CALLAZA_p_SboComboBox;
                        this.CALLAZA_m_SetItemValidValuesDB(callaza_l_cbC, callaza_i_sSelectVV_Logins.Replace("callaza_parameter1", callaza_i_sNewUser).Replace("callaza_parameter2", this.CALLAZA_p_SboCompany.CompanyDB), true);
                    }

                }
            }
            else
            {
                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_l_sErrMsg);
            }

        }

        /// <summary>
        /// Both paths first require CALLAZA_m_ValidateRptuser. A Windows account then passes
        /// without any database user work; otherwise the result is whatever CALLAZA_m_WriteToSql
        /// returns.
        /// </summary>
        private bool CALLAZA_m_ValidateNastavenie()
        {
            bool callaza_l_bReturn = false;

            try
            {
                if (CALLAZA_m_ValidateRptuser())
                {
                    bool callaza_l_bWindows = (this.CALLAZA_p_Items.Item("CALLAZA_HRPTIS").CALLAZA_p_ValueConverted == "Y");
                    bool callaza_l_bWrited = false;
                    if (!callaza_l_bWindows)
                    {
                        callaza_l_bWrited = CALLAZA_m_WriteToSql();
                    }
                    else
                    {
                        callaza_l_bWrited = true;
                    }

                    callaza_l_bReturn = callaza_l_bWrited;
                }


            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_bReturn;
        }

        /// <summary>
        /// Only when CALLAZA_HRPTIS is not "Y", checks in this order: user name filled,
        /// confirmation equal to password, password filled. The first failure shows its message and
        /// stops. Example: name "r" with both passwords empty passes the first two checks and fails
        /// the third with _03.
        /// </summary>
        private bool CALLAZA_m_ValidateRptuser()
        {
            bool callaza_l_bOk = true;

            try
            {
                string callaza_l_RPTU = this.CALLAZA_p_Items.Item("CALLAZA_ERPTN").CALLAZA_p_ValueConverted;
                string callaza_l_RPTP = this.CALLAZA_p_Items.Item("CALLAZA_ERPTP").CALLAZA_p_ValueConverted;
                string callaza_l_RPTP1 = this.CALLAZA_p_Items.Item("CALLAZA_ERPTP1").CALLAZA_p_ValueConverted;
                if (this.CALLAZA_p_Items.Item("CALLAZA_HRPTIS").CALLAZA_p_ValueConverted != "Y")
                {
                    callaza_l_bOk = callaza_l_bOk && (callaza_l_RPTU != "");
                    if (!callaza_l_bOk)
                    {
                        callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateRptuser_01");
                        this.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                    }
                    else
                    {
                        callaza_l_bOk = callaza_l_bOk && (callaza_l_RPTP1 == callaza_l_RPTP);
                        if (!callaza_l_bOk)
                        {
                            callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateRptuser_02");
                            CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                        }
                        else
                        {
                            callaza_l_bOk = callaza_l_bOk && (callaza_l_RPTP != "");
                            if (!callaza_l_bOk)
                            {
                                callaza_i_sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm(callaza_i_clsAddOn.CALLAZA_p_AddOnCode, callaza_i_sFormName, "CALLAZA_m_ValidateRptuser_03");
                                CALLAZA_p_AddOn.CALLAZA_p_SboApplication.MessageBox(callaza_i_sErrMsg);
                            }
                        }
                    }
                }

                // On success, as a side effect, the additive values are reset to one entry that
                // stores the encrypted password into U_CALLAZA_RPTP. For a Windows account,
                // whatever the password field holds is encrypted, possibly an empty value. Every
                // caller resets these values this way, including both connection tests.
                if (callaza_l_bOk)
                {
                    this.CALLAZA_p_AdditiveValues.Clear();
                    this.CALLAZA_p_AdditiveValues.CALLAZA_m_Add("CALLAZA_RPTP", callaza_i_sUserTableName, "U_CALLAZA_RPTP", CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("G", callaza_l_RPTP));
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return callaza_l_bOk;
        }
        
    
        #endregion

        #endregion
   }
}
